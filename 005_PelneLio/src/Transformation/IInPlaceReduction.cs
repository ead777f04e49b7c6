namespace PelneLio.Transformation
{
  /// <summary><para>Provides in-place reduction of one element of a given
  /// array or its subtraction from a specified value.</para>
  /// <para>It is not usually implemented by common reduction classes but may
  /// be useful in performance-critical tasks becauses it avoids double
  /// boxing/unboxing when such reductions are included into larger compound
  /// reductions. However, it is not useful when dimensions of input and
  /// output parameters don't exactly match because it can't change sizes of
  /// arrays used.</para></summary>
  public interface IInPlaceReduction
  {
    /// <summary>Reduce a specified element of a given array or its
    /// subtraction from a specified value.</summary>
    /// <param name="x">Dimension of array <paramref name="x"/> must be
    /// greater than <paramref name="pos"/>.</param>
    /// <param name="pos">Number of the element in array <paramref name="x"/>.
    /// </param>
    /// <param name="affine">If true, it performs an ususal affine mapping.
    /// Otherwise, it sets x = scale * x.</param>
    void Reduce(double[] x, int pos, bool affine);
  }
}
