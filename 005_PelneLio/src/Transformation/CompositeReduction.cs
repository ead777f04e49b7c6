using System;


namespace PelneLio.Transformation
{
  /// <summary><para>Represents a reduction consisting of several given
  /// reductions that are applied consequently to transform a dataset. Thus,
  /// this class supports limited kinds of algebraic calculations.</para>
  /// <para>This type of reduction can be used as
  /// <see cref="Approximation.IApproximationConstructor.Reduction"/>
  /// property.</para></summary>
  [Serializable]
  public sealed class CompositeReduction: Reduction
  {
    IReduction first, second;
    [NonSerialized]
    IInPlaceReduction inPlace;
    [NonSerialized]
    double[] work;
    bool useInPlace;

    /// <summary>Creates a new instance of this class with the given
    /// reductions.</summary>
    public CompositeReduction(IReduction firstReduction, IReduction secondReduction)
    {
      first = firstReduction;
      second = secondReduction;
      // Only the second reduction needs in-place support, because the first one already writes
      // into the caller's output array.
      inPlace = second as IInPlaceReduction;
      // Inplace calculations can be used only when the second reduction
      // keeps the dimension unchanged
      useInPlace = inPlace != null && second.InitialDimension == second.ReducedDimension;
      // The output of the first reduction must fit the input of the second exactly.
      if (first.ReducedDimension != second.InitialDimension)
      {
        throw new ArgumentException("Incompatible dimensions of reductions");
      }
    }

    /// <summary>The first (executed first) reduction.</summary>
    public IReduction FirstReduction
    {
      get
      {
        return first;
      }
    }

    /// <summary>The second (executed after the first reduction) reduction.
    /// </summary>
    public IReduction SecondReduction
    {
      get
      {
        return second;
      }
    }

    /// <summary>Provides access to the work array. It is
    /// initialized only if needed for reduction.</summary>
    double[] Work
    {
      get
      {
        if (work == null)
        {
          // The buffer holds the intermediate result, so its size is the first reduction's output
          // dimension.
          work = new double[first.ReducedDimension];
        }
        return work;
      }
    }
    /// <summary>Gets dimension of vectors before the
    /// transformation.</summary>
    /// <returns>The result of <see cref="FirstReduction"/>.
    /// <see cref="InitialDimension"/>.</returns>
    public override int InitialDimension
    {
      get
      {
        return first.InitialDimension;
      }
    }

    /// <summary>Gets dimension of vectors after the
    /// transformation.</summary>
    /// <returns>The result of <see cref="SecondReduction"/>.
    /// <see cref="ReducedDimension"/>.</returns>
    public override int ReducedDimension
    {
      get
      {
        return second.ReducedDimension;
      }
    }
    /// <summary>Gets the total number of elements of the minimal dimension
    /// that can be represented by this instance.</summary>
    public override int Count
    {
      get
      {
        // A zero, meaning unknown, from one side does not hide the other side's count.
        return Math.Max(first.Count, second.Count);
      }
    }


    /// <summary>Reduce a point of some n-dimensional real space to a point
    /// of a target (m-dimensional) real space.</summary>
    /// <param name="x">Dimension of array <paramref name="x"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="y">Dimension of array <paramref name="y"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the first element of the projection of
    /// <paramref name="x"/> in array <paramref name="y"/>.</param>
    public override void ReducePoint(RealPointer x, double[] y, int pos)
    {
      if (useInPlace)
      {
        // The first reduction writes straight into y at pos, and the second then transforms those
        // cells in place. No work buffer is touched.
        first.ReducePoint(x, y, pos);
        inPlace.Reduce(y, pos, true);
      }
      else
      {
        double[] work = Work;
        // One work buffer is shared by every call on this instance. The lock keeps concurrent
        // calls from overwriting each other's intermediate values.
        lock (work)
        {
          first.ReducePoint(x, work, 0);
          second.ReducePoint(new RealPointer(work), y, pos);
        }
      }
    }

    /// <summary>Reduce a vector of some n-dimensional linear space to a
    /// vector of a target (m-dimensional) linear space.</summary>
    /// <param name="u">Dimension of array <paramref name="u"/> must be
    /// greater or equal to <see cref="InitialDimension"/>.</param>
    /// <param name="v">Dimension of array <paramref name="v"/> must be
    /// greater or equal to <see cref="ReducedDimension"/>.</param>
    /// <param name="pos">Number of the first element of the projection of
    /// <paramref name="u"/> in array <paramref name="v"/>.</param>
    public override void ReduceVector(RealPointer u, double[] v, int pos)
    {
      if (useInPlace)
      {
        first.ReduceVector(u, v, pos);
        // The affine flag is false because vectors ignore the origin, matching ReduceVector.
        inPlace.Reduce(v, pos, false);
      }
      else
      {
        double[] work = Work;
        lock (work)
        {
          first.ReduceVector(u, work, 0);
          second.ReduceVector(new RealPointer(work), v, pos);
        }
      }
    }


    /// <summary>Stretches this reduction to a new one by extending
    /// the current unit of measurement in the target space to the one given.
    /// </summary>
    /// <param name="p">A pointer to a vector in the target space.</param>
    /// <returns>A new reduction, defined by the formula:
    /// new = FirstReduction | SecondReduction.Stretch(p) <br/>
    /// Where "$a|b$" is the composition "b(a(x))" and "c.Stretch(y)" is
    /// the result of <see cref="IReduction.Stretch"/> method called against
    /// the object "c" with the argument "y".</returns>
    public override IReduction Stretch(RealPointer p)
    {
      // The first reduction is shared with this instance rather than cloned.
      return new CompositeReduction(first, second.Stretch(p));
    }
    #region ICloneable Members

    /// <summary>Creates a new instance of this class that is a deep copy
    /// of this one. Special attention is paid to coping of nested reductions.
    /// </summary>
    public override object Clone()
    {
      CompositeReduction clone = (CompositeReduction)base.Clone();
      // Deep copy
      clone.first = (IReduction)first.Clone();
      clone.second = (IReduction)second.Clone();
      clone.inPlace = null;
      // The clone's buffer is cleared so that it allocates its own and does not share the
      // original's buffer and lock.
      clone.work = null;
      return clone;
    }
    #endregion
  }
}
