using System;


namespace PelneLio.Transformation
{
  /// <summary><para>Represents a univariate affine mapping from
  /// <see cref="System.Double"/> to <see cref="System.Double"/>. An
  /// instance of this class is the particular case of
  /// <see cref="BravaniaNormalization"/> class when dimensions of vectors are
  /// always equal to 1.</para>
  /// <para>If a given value "x" is transformed by this mapping, the
  /// resulting value "y" is calculated according to the formula
  /// <code>y = scale * (x - origin)</code></para></summary>
  [Serializable]
  public sealed class UnivariateReduction: Reduction, IInPlaceReduction
  {
    /// <summary>
    /// Mapping is y = scale * (x - origin). Example: origin 2, scale 0.5, x 6 gives 2.
    /// </summary>
    double origin, scale;
    int count;

    /// <summary>Creates a new instance of this class with given origin and
    /// scale.</summary>
    /// <param name="origin">Origin of this mapping.</param>
    /// <param name="scale">Scale factor of this mapping.</param>
    /// <param name="count">Number of data objects under this transformation.
    /// Zero count means undefined.</param>
    public UnivariateReduction(double origin, double scale, int count)
    {
      this.origin = origin;
      this.scale = scale;
      this.count = count;
    }

    /// <summary>Origin of this mapping.</summary>
    public double Origin
    {
      get
      {
        return origin;
      }
    }

    /// <summary>Scale factor of this mapping.</summary>
    public double Scale
    {
      get
      {
        return scale;
      }
    }

    #region Implementation of Reduction

    /// <summary>Gets dimension of vectors before the
    /// transformation.</summary>
    /// <returns>1.</returns>
    public override int InitialDimension
    {
      get
      {
        return 1;
      }
    }

    /// <summary>Gets dimension of vectors after the
    /// transformation.</summary>
    /// <returns>1.</returns>
    public override int ReducedDimension
    {
      get
      {
        return 1;
      }
    }

    /// <summary>Number of data objects under this transformation. Zero count
    /// means undefined.</summary>
    public override int Count
    {
      get
      {
        return count;
      }
    }

    /// <summary>Reduce a point to a one-dimensional real value.</summary>
    /// <param name="x">Dimension of array <paramref name="x"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="y">Dimension of array <paramref name="y"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the element in array <paramref name="y"/>.
    /// </param>
    public override void ReducePoint(RealPointer x, double[] y, int pos)
    {
      // Points are affine, so the origin is subtracted before scaling.
      y[pos] = scale * (x.Value - origin);
    }

    /// <summary>Reduce a vector of a normed linear space to a one-dimensional
    /// real value.</summary>
    /// <param name="u">Dimension of array <paramref name="u"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="v">Dimension of array <paramref name="v"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the element in array <paramref name="v"/>.
    /// </param>
    public override void ReduceVector(RealPointer u, double[] v, int pos)
    {
      // Vectors are differences of points, so the origin cancels and only the scale applies.
      // Example: scale 0.5, u 4 gives 2.
      v[pos] = scale * u.Value;
    }


    /// <summary>Stretches this reduction to a new one by extending
    /// the current unit of measurement to the one given.</summary>
    /// <param name="p">A pointer to a one-dimensional data object.</param>
    /// <returns>A new reduction with the same origin and count, whose scale
    /// is the current scale multiplied by the value pointed to by
    /// <paramref name="p"/>.</returns>
    public override IReduction Stretch(RealPointer p)
    {
      // Only the scale changes. Example: scale 0.5 stretched by a value of 3 gives scale 1.5, with
      // the same origin.
      return new UnivariateReduction(origin, scale * p.Value, count);
    }
    #endregion

    #region Implementation of IInPlaceReduction
    /// <summary>Reduce a specified element of a given array or its
    /// subtraction from a specified value.</summary>
    /// <param name="x">Dimension of array <paramref name="x"/> must be
    /// greater than <paramref name="pos"/>.</param>
    /// <param name="pos">Number of the element in array <paramref name="x"/>.
    /// </param>
    /// <param name="affine">If true, it performs an ususal affine mapping.
    /// Otherwise, it sets x = scale * x.</param>
    public void Reduce(double[] x, int pos, bool affine)
    {
      // With affine true this matches ReducePoint, and with false it matches ReduceVector. That
      // lets a composite finish the second step inside the output array.
      x[pos] = scale * (affine ? x[pos] - origin : x[pos]);
    }
    #endregion
  }
}
