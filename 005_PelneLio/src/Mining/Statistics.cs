using System;
using Bravania.Matrices;

namespace PelneLio.Mining {
  /// <summary>Brief statistics of a collection of real vectors</summary>
  /// <remarks>The first component is so-called <b>mean value</b>, dual to the expectation on
  /// the set of all objects represented by the collection.
  /// The second component is the <b>standard deviation</b> (or <b>mean deviation</b>),
  /// representing the <i>scatter</i> of the set of objects.
  /// Also, the statistics may include the data of <b>cross-correlation</b>,
  /// being the array of the mean values of all possible products of two selected components
  /// of vectors from the collection.</remarks>
  [Serializable]
  public sealed class Statistics : ICloneable {
    private double[] mean;
    private double[] deviation;
    private DenseMatrix correlation;
    private int count;

    /// <summary>
    /// The correlation values form a flat row-major m by n array, and the matrix is built over that
    /// array with those shapes.
    /// </summary>
    private Statistics(double[] mean, double[] deviation, double[] correlation,
    int m, int n, int count) {
      this.mean = mean;
      this.deviation = deviation;
      this.correlation = new DenseMatrix(correlation, m, n);
      this.count = count;
    }

    ///<summary>The dimension of observed vectors</summary>
    public int Dimension { get { return deviation.Length; } }

    ///<summary>The number processed vectors</summary>
    public int Count { get { return count; } }

    ///<summary>The estimation of expectation of vectors, component-wise</summary>
    ///<returns>The array of the mean values, being the estimation of expectation of
    ///each vector component; The returned array is not a clone, do not modify it</returns>
    public double[] Mean { get { return mean; } }

    /// <summary>The estimation of a standard varaition of each component of vectors</summary>
    /// <returns>The array of the standard deviations; the returned array is not a clone,
    /// do not modify it</returns>
    public double[] Deviation { get { return deviation; } }

    /// <summary>The estimations of pairs variations of components of the observed vectors</summary>
    /// <returns>The matrix of the cross-correlations of the components;
    /// the returned object is not a clone, do not modify it</returns>
    public DenseMatrix Correlation { get { return correlation; } }

    /// <summary>
    /// mean stays null when the builder was given no mean. Build always sets deviation and
    /// correlation, so they are cloned without a check.
    /// </summary>
    public object Clone() {
      Statistics clone = (Statistics)MemberwiseClone();
      if(mean != null) clone.mean = (double[])mean.Clone();
      clone.deviation = (double[])deviation.Clone();
      clone.correlation = (DenseMatrix)correlation.Clone();
      return clone;
    }

    /// <summary>
    /// With m = n = 0 no cross-correlation is gathered, only means and deviations.
    /// </summary>
    public static Statistics Build(IRealVectorCollection vectors) {
      return Build(vectors, 0, 0);
    }
    /// <summary>
    /// Rows are the first m components and columns are the rest. For example, dimension 5 with m =
    /// 2 gives n = 3.
    /// </summary>
    public static Statistics Build(IRealVectorCollection vectors, int m) {
      return Build(vectors, m, vectors.Dimension - m);
    }
    public static Statistics Build(IRealVectorCollection vectors, int m, int n) {
      // Values are centered on the component means of the same collection. Those means come from a
      // separate pass that gathers no bounds.
      return Build(vectors, m, n, BoundingBox.Build(vectors, false).Mean);
    }
    public static Statistics Build(IRealVectorCollection vectors, int m, int n,
    RealVector mean) {
      Builder builder = new Builder(vectors.Dimension, m, n, mean);
      builder.Process(vectors);
      return builder.Build();
    }

    ///<summary>Building process for the <see cref="Statistics"/></summary>
    [Serializable]
    public sealed class Builder {
      private double[] store, mean, correlation, deviation;
      private int count, m, n;

      public Builder(int dimension, int m, int n, RealVector mean) {
        string message =
          dimension < 0 ? "Negative dimension of vectors" :
          m < 0 || m > dimension ? "Incorrect number of rows" :
          n < 0 || n > dimension ? "Incorrect number of columns" : null;
        if(message != null) throw new ArgumentException(message);

        store = new double[dimension];
        correlation = new double[m * n];
        deviation = new double[dimension];
        this.m = m;
        this.n = n;
        // Without a mean the values are not centered, so Deviation becomes a root of raw squares
        // rather than a spread about the mean.
        if(mean == null) return;
        mean.EnsureLength(dimension);
        // The mean is copied into an array owned by the builder.
        this.mean = new double[dimension];
        VectorAlgebra.Assign(this.mean, 0, 1, mean.Body, mean.StartIndex, mean.IncrementStep, dimension);
      }
      public void Process(RealPointer p) {
        int resultDimension = deviation.Length;
        bool noMean = mean == null;
        int i = 0;
        double v;
        while(i < resultDimension) {
          // store keeps the current vector for the correlation pass, and deviation sums the
          // squares until Build.
          v = store[i] = noMean ? p.Value : p.Value - mean[i];
          deviation[i] += v * v;
          ++i; p.Next();
        }
        ++count;

        if(correlation.Length == 0) return;
        // we assume (correlation.Length == m * n)

        resultDimension -= n;
        int k;
        int j = i = 0;
        for(; i < m; ++i) {
          v = store[i];
          // Columns are the last n components, starting at dimension - n. When row i is itself one
          // of these column components, its entries up to and including the diagonal are skipped,
          // and j jumps past them. PrepareCorrelation later fills those entries by symmetry and
          // puts 1 on the diagonal. For example, dimension 4 with m = n = 4 makes row 2 accumulate
          // column 3 only.
          k = Math.Max(i - resultDimension + 1, 0);
          j += k;
          while(k < n) {
            correlation[j] += v * store[resultDimension + k];
            ++k; ++j;
          }
        }
      }

      ///<summary>Processes a collection of vectors to gather their statistics</summary>
      public void Process(IRealVectorCollection vectors) {
        if(vectors.Dimension != deviation.Length)
          throw new ArgumentException("Wrong dimension of vectors in this collection");
        foreach(RealVector v in vectors) Process(v.Pointer());
      }

      /// <summary>Builds statistics for the collection of vectors,
      /// collected by the <see cref="Statistics.Builder"/> instance;
      /// the instance is no more valid after this method is called</summary>
      public Statistics Build() {
        // With no vectors the sums stay zero and are returned as they are.
        if(count != 0) {
          // PrepareCorrelation must run first. It turns the sums of squares into their roots and
          // divides the product sums by them. Dividing the roots by sqrt(count - 1) beforehand
          // would change that ratio.
          PrepareCorrelation();
          PrepareDeviation();
        }
        Statistics statistics = new Statistics(mean, deviation, correlation, m, n, count);
        // The arrays now belong to the result. Clearing them makes any further Process or Build
        // fail instead of altering the result.
        store = null; mean = null; correlation = null; deviation = null;
        return statistics;
      }

      private void PrepareCorrelation() {
        int sumDimension = deviation.Length;
        int i = 0;
        for(; i < sumDimension; ++i) deviation[i] = Math.Sqrt(deviation[i]);
        
        // we assume (correlation.Length == m * n)

        if(correlation.Length == 0) return;
        sumDimension -= n;
        int j = i = 0;
        double ivalue;
        for(; i < m; ++i) {
          ivalue = deviation[i];
          // diff = i - (dimension - n) is the column of row i's own component, or -1 when row i is
          // not among the columns.
          int diff = Math.Max(i - sumDimension, -1);
          // Entries left of the diagonal are taken from column diff of the earlier rows, starting
          // at row dimension - n. The diagonal itself is then set to 1.
          if(diff >= 0) {
            // columns of the left triangle by expectations from already defined dependencies
            VectorAlgebra.Assign(correlation, j, 1, correlation, n * sumDimension + diff, n, diff);
            j += diff;
            correlation[j++] = 1;
          }
          while(++diff < n) {
            double t = deviation[sumDimension + diff] * ivalue;
            // A component with zero spread gets correlation 0 rather than a division by zero.
            if(t == 0d) correlation[j] = 0;
            else correlation[j] /= t;
            ++j;
          }
        }
      }
      private void PrepareDeviation() {
        int resultDimension = deviation.Length;
        // For example, centered values -1 and 1 have a sum of squares of 2. Its root is 1.414, and
        // dividing by sqrt(1) leaves 1.414, the sample standard deviation.
        double factor = Math.Sqrt(count - 1);
        // A single vector gives factor 0, so deviations are set to zero instead of being divided
        // by it.
        if(factor == 0) {
          Array.Clear(deviation, 0, resultDimension);
          return;
        }
        for(int i = 0; i < resultDimension; ++i) deviation[i] /= factor;
      }
    }
  }
}
