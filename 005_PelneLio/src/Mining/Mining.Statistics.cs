using System;
using Bravania.Matrices;
using Bravania.Util;

namespace PelneLio.Mining {
  /// <summary>A set of real vectors together with its mean, minimum and maximum values</summary>
  [Serializable]
  public sealed class BoundingBox : ICloneable {
    private int count;
    private double[] min;
    private double[] max;
    private double[] mean;
    private bool hasBounds;

    /// <summary>
    /// min and max exist only with bounds; Min, Max and Contains throw otherwise.
    /// </summary>
    public BoundingBox(int dimension, bool hasBounds) {
      mean = new double[dimension];
      if(hasBounds) {
        min = new double[dimension];
        max = new double[dimension];
        this.hasBounds = true;
      }
    }
    private void EnsureBounds() {
      if(!hasBounds) throw new InvalidOperationException("The box has no bounds");
    }

    /// <summary>Vector space dimension of the box content</summary>
    public int Dimension { get { return mean.Length; } }

    /// <summary>Number of vertices in the collection</summary>
    public int Count { get { return count; } }

    /// <summary>True if the minimum and maximum values defined compontentwise</summary>
    public bool HasBounds { get { return hasBounds; } }

    /// <summary>The mean value of the vectors in this collection</summary>
    /// <remarks>It always holds <b>min</b> &lt;=
    /// <b>mean</b> &lt;= <b>max</b>, componentwise</remarks>
    public double[] Mean { get { return mean; } }

    /// <summary>The vector of minimum components</summary>
    /// <returns>The vector containing the minimum component for the vector components
    /// of this collection; each element is defined as inf x[p][i] for
    /// respective i, over p = 0, ..., nPoints - 1</returns>
    public double[] Min {
      get {
        EnsureBounds();
        return min;
      }
    }

    /// <summary>The vector of maximum components</summary>
    /// <returns>The vector containing the maximum component for the vector components
    /// of this collection; each element is defined as sup x[p][i] for
    /// respective i, over p = 0, ..., nPoints - 1</returns>
    public double[] Max {
      get {
        EnsureBounds();
        return max;
      }
    }

    /// <summary>Size of the box i-th dimensions, or 0 if it has not bounds</summary>
    public double Width(int i) { return hasBounds ? max[i] - min[i] : 0d; }

    /// <summary>Returns true if the given vector is contained in this box</summary>
    public bool Contains(RealPointer p) {
      EnsureBounds();
      double v;
      int dimension = Dimension;
      for(int i = 0; i < dimension; ++i) {
        // Bounds are inclusive. The first component outside them returns false and leaves p partly
        // advanced.
        if((v = p.Value) < min[i] || v > max[i]) return false;
        p.Next();
      }
      return true;
    }

    public object Clone() {
      BoundingBox clone = (BoundingBox)MemberwiseClone();
      clone.mean = (double[])mean.Clone();
      // min and max are null without bounds, so they are copied only when present.
      if(hasBounds) {
        clone.min = (double[])min.Clone();
        clone.max = (double[])max.Clone();
      }
      return clone;
    }

    public static BoundingBox Build(IRealVectorCollection vectors) {
      return Build(vectors, true);
    }
    public static BoundingBox Build(IRealVectorCollection vectors, bool hasBounds) {
      Builder builder = new Builder(vectors.Dimension, hasBounds);
      builder.EnlargeBy(vectors);
      return builder.Build();
    }

    /// <summary>Specialized builder for <see cref="BoundingBox"/></summary>
    /// <remarks>This builder is serializable</remarks>
    [Serializable]
    public sealed class Builder {
      BoundingBox box;
      double[] mean;
      double[] min;
      double[] max;

      public Builder(int dimension, bool hasBounds) {
        box = new BoundingBox(dimension, hasBounds);
        // The builder writes straight into the box's arrays.
        mean = box.mean;
        min = box.min;
        max = box.max;
      }
      public void EnlargeBy(RealPointer p) {
        int dimension = box.Dimension;
        // mean holds the running sum until Build divides it.
        VectorAlgebra.Add(mean, 0, 1, p.Body, p.Index, p.Step, 1d, dimension);
        ++box.count;
        if(!box.hasBounds) return;
        if(box.count == 1) {
          // the first vector defines both bounds
          VectorAlgebra.Assign(box.min, 0, 1, mean, 0, 1, dimension);
          VectorAlgebra.Assign(box.max, 0, 1, mean, 0, 1, dimension);
          return;
        }
        double v;
        for(int i = 0; i < dimension; ++i) {
          v = p.Value;
          // Once min <= max, a value cannot be both below min and above max, so else-if is enough.
          if(v < min[i]) min[i] = v;
          else if(v > max[i]) max[i] = v;
          p.Next();
        }
      }
      public void EnlargeBy(IRealVectorCollection vectors) {
        if(vectors.Dimension != box.Dimension)
          throw new ArgumentException("Wrong dimension of vectors in this collection");
        foreach(RealVector v in vectors) EnlargeBy(v.Pointer());
      }
      public BoundingBox Build() {
        // The sums are divided by count. With 0 vectors the mean stays zero, and with 1 vector the
        // sum already is the vector. For example, sums (4, 6) over 2 vectors give (2, 3).
        if(box.count > 1) VectorAlgebra.Mul(mean, 0, 1, 1d / box.count, box.Dimension);
        BoundingBox result = box;
        // The result owns the arrays. Clearing the builder makes further use fail instead of
        // altering the built box.
        box = null; mean = null; min = null; max = null;
        return result;
      }
    }
  }
}
