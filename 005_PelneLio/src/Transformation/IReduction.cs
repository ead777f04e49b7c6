using System;

namespace PelneLio.Transformation
{
  /// <summary><para>Provides dimension reduction of points of a given dataset
  /// (that means, n-dimensional real vectors under study) by projecting its
  /// points onto a linear space (usually of a lesser dimentsion) and
  /// calculating affine coordinates of those projections.</para>
  /// <para>Usually for reductions it is enough to prepare a classifier
  /// to a suitable form and afterards use it in single-thread applications
  /// only or, otherwise, always explicitly synchronize calls of all methods
  /// taht use source data (except for simple properties like
  /// <see cref="InitialDimension"/>).</para>
  /// <para>See an empty reduction <see cref="NullReduction"/> and so on.</para></summary>
  /// <remarks><para>Classes supporting this type of reduction may be
  /// thread-safe, since it depends on the implementation of particular
  /// classifiers, if any, that are supplied to constructors.</para>
  /// <para>Classes that are not thread-safe are specifically called so in
  /// their class comments.</para></remarks>
  /// <seealso cref="PelneLio.Transformation.IReduction.Stretch(RealPointer)"/>
  public interface IReduction: ICloneable
  {
    /// <summary>Gets dimension of vectors before the
    /// transformation.</summary>
    int InitialDimension
    {
      // Composites require the first reduction's ReducedDimension to equal the second's
      // InitialDimension. RealVectorSplitter requires it to equal the split vector dimension and
      // throws ArgumentException otherwise.
      get;
    }

    /// <summary>Gets dimension of vectors after the
    /// transformation.</summary>
    int ReducedDimension
    {
      // Callers use this to size output arrays and lay out consecutive parts. RealVectorSplitter
      // offsets each part by the sum of the preceding values. A composite uses in-place reduction
      // only when this equals InitialDimension.
      get;
    }

    /// <summary>Gets the total number of elements of the minimal dimension
    /// that can be represented by this instance.</summary>
    /// <remarks><para>If the implementation doesn't support that feature
    /// or can't provide such information for some another reason,
    /// zero is returned.</para></remarks>
    int Count
    {
      // Zero means unknown rather than empty. CompositeReduction takes the maximum of its two
      // counts, so one unknown side does not mask the other's value.
      get;
    }

    /// <summary>Reduce a point of an n-dimensional real space to a point
    /// of a target (m-dimensional) real space.</summary>
    /// <param name="x">Dimension of array <paramref name="x"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="y">Dimension of array <paramref name="y"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the first element of the projection of
    /// <paramref name="x"/> in array <paramref name="y"/>.</param>
    /// <remarks><para>For some implementing classes maximum allowed dimension
    /// of the <paramref name="x"/> array may be much greater due to advanced
    /// features like subspace extraction. Check that in the corresponding
    /// documentation.</para></remarks>
    void ReducePoint(RealPointer x, double[] y, int pos);

    /// <summary>Reduce a vector of an n-dimensional linear space to a
    /// vector of a target (m-dimensional) linear space.</summary>
    /// <param name="u">Dimension of array <paramref name="u"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="v">Dimension of array <paramref name="v"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the first element of the projection of
    /// <paramref name="u"/> in array <paramref name="v"/>.</param>
    /// <remarks><para>For some implementing classes maximum allowed dimension
    /// of the <paramref name="u"/> array may be much greater due to advanced
    /// features like subspace extraction. Check that in the corresponding
    /// documentation.</para></remarks>
    void ReduceVector(RealPointer u, double[] v, int pos);


    /// <summary>Tries to stretch this reduction to a new one by extending
    /// the current unit of measurement in the target space to the one given.
    /// </summary>
    /// <param name="p">A pointer to a vector in the target space.</param>
    /// <returns>A new reduction, defined by the formula:
    /// new = current(x) / stretch(current(x)) where "x" is a
    /// target object of interest and stretch(y) means extending the unit of
    /// measurement to the one defined by the object "y" (stretch operation).
    /// In particular, new = current(x) / stretch(current(x)) =
    /// current(x) / current(x) = 1 for any object x.</returns>
    /// <remarks><para>The concept of stretching usually makes sense only
    /// combined with another concept, extending subspaces.
    /// A subspace of a dataset is generated by cutting off specified
    /// variables from the dataset. That kind of reduction removes subspaces
    /// from datasets and thus is useful for extracting independent components
    /// of a multidimensional dataset, for example. See specific explanations
    /// in classes supporting subspaces.</para>
    /// <para>For instances of classes that support no subspaces, the only
    /// acceptable stretching operation is stretching to itself (as in the
    /// example above).</para></remarks>
    /// <exception cref="NotSupportedException">Stretching is not supported
    /// by that reduction.</exception>
    /// <exception cref="ArgumentException">The supplied vector has an
    /// incorrect dimension.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Stretching to the
    /// supplied vector is not supported by that reduction.</exception>
    IReduction Stretch(RealPointer p);
  }
}
