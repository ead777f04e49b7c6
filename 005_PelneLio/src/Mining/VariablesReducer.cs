using System;
using Bravania.Matrices;

namespace PelneLio.Mining
{
  /// <summary>Performs common reduction of given source variables into
  /// compound variables.</summary>
  [Serializable]
  public sealed class VariablesReducer
  {
    /// <summary>
    /// Packed upper triangle, row by row, of length n(n-1)/2. Example for n=4:
    /// (0,1),(0,2),(0,3),(1,2),(1,3),(2,3).
    /// </summary>
    double[] sourceCorrelation;
    double[] targetCorrelation;
    CompoundVariable[] variables;
    int count;
    /// <summary>
    /// The value -1 marks a cached value as stale. Any change to the data resets it to -1.
    /// </summary>
    double maxCorrelation = -1, minCorrelation = -1;
    int rowIndex, colIndex, targetIndex;

    /// <summary>Creates a new instance of this class with the given
    /// source correlation data.</summary>
    /// <param name="correlation">Correlation dense matrix. Its last
    /// column stores correlation of corresponding variables with
    /// the target one.</param>
    public VariablesReducer(DenseMatrix correlation)
    {
      int n = correlation.NRows;
      if (correlation.NColumns != n + 1)
      {
        throw new ArgumentException("Incorrect dimensions of correlation matrix");
      }
      // Column n, which is the last one, holds the correlation with the target.
      PrepareCorrelation(correlation, correlation.Column(n), null, n);
    }

    /// <summary>Creates a new instance of this class with the given
    /// around-the-corner mutual correlation matrix
    /// and correlation of source variables with the target one.</summary>
    /// <param name="mutualCorrelation">Around-the-corner mutual correlation
    /// dense matrix.
    /// Its diagonal elements aren't used and may be arbitrary.</param>
    /// <param name="targetCorrelation">Correlation of source variables with
    /// the target one.</param>
    public VariablesReducer(RealMatrix mutualCorrelation, RealVector targetCorrelation): this(mutualCorrelation, targetCorrelation, null)
    {
    }

    /// <summary>Creates a new instance of this class with the given
    /// around-the-corner mutual correlation matrix
    /// and correlation of source variables with the target one.</summary>
    /// <param name="mutualCorrelation">Around-the-corner mutual correlation
    /// dense matrix.
    /// Its diagonal elements aren't used and may be arbitrary.</param>
    /// <param name="targetCorrelation">Correlation of source variables with
    /// the target one.</param>
    /// <param name="sourceVariables">Source variables to be reduced. If null,
    /// simple variables with indices from 0 to correlation.NRows-1 are chosen
    /// as the source ones.</param>
    public VariablesReducer(RealMatrix mutualCorrelation, RealVector targetCorrelation, CompoundVariable[] sourceVariables)
    {
      int n = mutualCorrelation.NRows;
      mutualCorrelation.EnsureSquareMatrix();
      targetCorrelation.EnsureLength(n);
      // Initialize all work fields
      PrepareCorrelation(mutualCorrelation, targetCorrelation, sourceVariables, n);
    }

    /// <summary>Initializes all work fields having arguments already
    /// validated.</summary>
    void PrepareCorrelation(RealMatrix mutualCorrelation, RealVector targetCorrelation, CompoundVariable[] sourceVariables, int n)
    {
      count = n;
      if (count == 0)
      {
        throw new ArgumentException("Zero number of source variables");
      }
      this.targetCorrelation = new double[n];
      VectorAlgebra.Assign(this.targetCorrelation, 0, 1, targetCorrelation.Body,
        targetCorrelation.StartIndex, targetCorrelation.IncrementStep, n);
      // Initialize all variables
      variables = new CompoundVariable[n];
      if (sourceVariables != null)
      {
        if (sourceVariables.Length < n)
        {
          throw new ArgumentException("Not enough entries in sourceVariables array");
        }
        for (int i = 0; i < n; i++)
        {
          if ((variables[i] = sourceVariables[i]) == null)
          {
            throw new ArgumentException("Null entry in sourceVariables array");
          }
        }
      }
      else
      {
        for (int i = 0; i < n; i++)
        {
          variables[i] = new CompoundVariable(i);
        }
      }
      // Store all mutual correlation in compact form (only non-diagonal
      // entries above the diagonal)
      sourceCorrelation = new double[n*(n - 1)/2];
      int number = 0;
      // After the decrement, i runs to n-2 and j to n-1, so only entries above the diagonal are
      // read.
      n--;
      for (int i = 0; i < n; i++)
      {
        for (int j = i + 1; j <= n; j++)
        {
          sourceCorrelation[number++] = mutualCorrelation[i, j];
        }
      }
    }

    /// <summary>Number of given source variables.</summary>
    public int Count
    {
      get
      {
        return count;
      }
    }

    /// <summary>Maximum absolute value of correlation between source variables
    /// (not counting diagonal entries).</summary>
    public double MaxCorrelation
    {
      get
      {
        UpdateMaxCorrelation();
        return maxCorrelation;
      }
    }

    /// <summary>Minumum absolute value of correlation between source variables
    /// and the target one.</summary>
    public double MinTargetCorrelation
    {
      get
      {
        UpdateMinCorrelation();
        return minCorrelation;
      }
    }

    /// <summary>Index of the variable where the minimum absolute value of
    /// correlation with the target is reached.</summary>
    public int MinTargetIndex
    {
      get
      {
        UpdateMinCorrelation();
        return targetIndex;
      }
    }

    /// <summary>Validates the maxCorrelation field.</summary>
    void UpdateMaxCorrelation()
    {
      // With fewer than two variables, the cache is reset and maxCorrelation stays -1, with both
      // indices -1.
      if (count > 1 && maxCorrelation != -1)
      {
        return;
      }
      maxCorrelation = -1;
      rowIndex = -1;
      colIndex = -1;
      if (count < 2)
      {
        return;
      }
      int number = 0;
      int next = count - 1;
      double value;
      for (int i = 0; i < next; i++)
      {
        for (int j = i + 1; j <= next; j++)
        {
          value = Math.Abs(sourceCorrelation[number++]);
          // Strict comparison means the first pair in packed order wins a tie.
          if (value > maxCorrelation)
          {
            maxCorrelation = value;
            rowIndex = i;
            colIndex = j;
          }
        }
      }
    }

    /// <summary>Validates the minCorrelation field.</summary>
    void UpdateMinCorrelation()
    {
      if (minCorrelation != -1)
      {
        return;
      }
      minCorrelation = Math.Abs(targetCorrelation[0]);
      targetIndex = 0;
      double value;
      for (int i = 1; i < count; i++)
      {
        value = Math.Abs(targetCorrelation[i]);
        if (value < minCorrelation)
        {
          minCorrelation = value;
          targetIndex = i;
        }
      }
    }

    /// <summary>Reduce two variables connected by maximum correlation
    /// (selecting the one having less correlation with target as being
    /// reduced).</summary>
    /// <param name="makeCompound">Whether a compound variable must be
    /// formed instead of the two ones.</param>
    public void ReduceVariable(bool makeCompound)
    {
      EnsureReduceable();
      // Validate maxCorrelation and related indices
      UpdateMaxCorrelation();
      int index, index2;
      // The variable with the larger absolute target correlation is kept. On a tie, the column
      // variable is kept and the row variable is dropped.
      double cor = Math.Abs(targetCorrelation[rowIndex]), cor2 = Math.Abs(targetCorrelation[colIndex]);
      if (cor > cor2)
      {
        index = rowIndex;
        index2 = colIndex;
      }
      else
      {
        cor = cor2;
        index = colIndex;
        index2 = rowIndex;
      }
      // A nonzero cor keeps the division by corrMax valid. A maxCorrelation below 1 keeps 1 -
      // corr12^2, and so aux, above zero.
      if (makeCompound && cor != 0 && maxCorrelation < 1)
      {
        MakeCompoundVariable(index, index2, cor);
      }
      // The weaker variable is always removed, whether or not a compound variable was formed.
      DoReduceVariable(index2);
    }

    /// <summary>Reduce the variable with a given index.</summary>
    /// <param name="index">Index of variable to be reduced.</param>
    public void ReduceVariable(int index)
    {
      EnsureReduceable();
      if (index < 0 || index >= count)
      {
        throw new ArgumentException("Incorrect index of variable to reduce");
      }
      DoReduceVariable(index);
    }

    void EnsureReduceable()
    {
      if (count == 1)
      {
        throw new InvalidOperationException("Cannot reduce an alone variable");
      }
    }

    /// <summary>Reduces the variable with given index.</summary>
    /// <param name="index">Index of variable to be deleted.</param>
    void DoReduceVariable(int index)
    {
      int start = 0, j = 0, k = 0;
      for (int i = 0; i < count; i++)
      {
        if (i == index)
        {
          // The whole row of the removed variable is skipped, which is count-i-1 entries.
          start += count - i - 1;
        }
        else
        {
          for (int l = i + 1; l < count; l++)
          {
            // In the other rows, only the column of the removed variable is dropped.
            if (l != index)
            {
              // Compaction works in place because j never exceeds start, so reads stay ahead of
              // writes.
              sourceCorrelation[j++] = sourceCorrelation[start];
            }
            start++;
          }
          targetCorrelation[k] = targetCorrelation[i];
          variables[k++] = variables[i];
        }
      }
      count--;
      maxCorrelation = -1;
      minCorrelation = -1;
    }

    void MakeCompoundVariable(int index1, int index2, double corrMax)
    {
      // Correlation of the first component with all variables
      double[] partCorr = new double[count];
      this.AddCorrelation(index1, partCorr, 1);
      // Dividing by corrMax, the kept variable's absolute target correlation, makes ind1 equal to
      // +1 or -1.
      double ind1 = targetCorrelation[index1] / corrMax;
      double ind2 = targetCorrelation[index2] / corrMax;
      double corr12 = partCorr[index2];
      // aux^2 equals mult-free variance, (1-r^2)(ind1^2 - 2r ind1 ind2 + ind2^2). So mult1^2 + 2r
      // mult1 mult2 + mult2^2 = 1, and the compound has unit variance. Example: r=0, ind1=ind2=1
      // gives mult1 = mult2 = 1/sqrt2.
      double aux = Math.Sqrt((1 - corr12*corr12)*(ind1*ind1 - 2*corr12*ind1*ind2 + ind2*ind2));
      double mult1 = (ind1 - corr12*ind2)/aux;
      double mult2 = (ind2 - corr12*ind1)/aux;
      // Count the correlation of the compound variable with the other ones
      VectorAlgebra.Mul(partCorr, 0, 1, mult1, count);
      AddCorrelation(index2, partCorr, mult2);
      // Assign new correlation values
      SetCorrelation(index1, partCorr);
      targetCorrelation[index1] = mult1*targetCorrelation[index1] + mult2*targetCorrelation[index2];
      variables[index1] = new CompoundVariable(new CompoundVariable[]{variables[index1], variables[index2]},
        new double[]{mult1, mult2}, 2);
    }

    /// <summary>Adds the multiplied row mutualCorrelation[index, 0 : count-1]
    /// to the correlation array.</summary>
    void AddCorrelation(int index, double[] corr, double multiple)
    {
      int k = 0, number = 0;
      for (int i = 0; i < count; i++)
      {
        if (i != index)
        {
          // For i < index, the pair (i,index) sits at offset index-i-1 from the start of row i.
          corr[k++] += sourceCorrelation[number + index - i - 1]*multiple;
          number += count - i - 1;
        }
        else
        {
          // The diagonal is taken as 1, since it is not stored.
          corr[k++] += multiple;
          for (int j = i + 1; j < count; j++)
          {
            corr[k++] += sourceCorrelation[number++]*multiple;
          }
          return;
        }
      }
    }

    /// <summary>Assigns the correlation array to the row
    /// mutualCorrelation[index, 0 : count-1].</summary>
    void SetCorrelation(int index, double[] corr)
    {
      int k = 0, number = 0;
      for (int i = 0; i < count; i++)
      {
        if (i != index)
        {
          sourceCorrelation[number + index - i - 1] = corr[k++];
          number += count - i - 1;
        }
        else
        {
          // The diagonal entry is skipped because it is never stored.
          ++k;
          for (int j = i + 1; j < count; j++)
          {
            sourceCorrelation[number++] = corr[k++];
          }
          return;
        }
      }
    }

    /// <summary>Reports final reduced variables.</summary>
    /// <returns>An array with length equal to <see cref="Count"/>, containing
    /// actual variables. There may be common components between them (collisions) that
    /// can or even must be taken into account in some cases.</returns>
    public CompoundVariable[] PrepareVariables()
    {
      CompoundVariable[] result = new CompoundVariable[count];
      // Only the first count entries are valid, because the array is never shrunk after
      // reductions.
      Array.Copy(variables, 0, result, 0, count);
      return result;
    }

    /// <summary>Reports the final correlation matrix of reduced variables.
    /// </summary>
    public DenseMatrix PrepareMutualCorrelation()
    {
      DenseMatrix result = new DenseMatrix(count, count);
      int number = 0;
      for (int i = 0; i < count; i++)
      {
        result[i, i] = 1;
        for (int j = i + 1; j < count; j++)
        {
          result[i, j] = result[j, i] = sourceCorrelation[number++];
        }
      }
      return result;
    }

    /// <summary>Reports the final correlation vector of reduced variables.
    /// </summary>
    public double[] PrepareTargetCorrelation()
    {
      double[] result = new double[count];
      Array.Copy(targetCorrelation, 0, result, 0, count);
      return result;
    }
  }
}
