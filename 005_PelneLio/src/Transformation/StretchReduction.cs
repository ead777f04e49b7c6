using System;

namespace PelneLio.Transformation {
  /// <summary>Linear transformation of arguments by the given stretch coefficients</summary>
  /// <remarks>This model is most simple linear transformation of the data arguments;
  /// each component is multiplied by its stretch coefficient</remarks>
  [Serializable]
  public sealed class StretchReduction : Reduction, IInPlaceReduction {
    /// <summary>coordinates of stretched vectors</summary>
    private double[] stretch;

    /// <summary>Creates new instance by the given stretch coefficients</summary>
    /// <param name="p">The stretch coefficients</param>
    /// <param name="dimension">Dimension of the initial arguments</param>
    public StretchReduction(RealPointer p, int dimension) {
      EnsureDimension(dimension);
      stretch = new double[dimension];
      // Reads dimension coefficients from p, at p's own index and step, into an array owned by
      // this instance.
      VectorAlgebra.Assign(stretch, 0, 1, p.Body, p.Index, p.Step, dimension);
    }

    /// <summary>The stretch coefficients</summary>
    public double[] StretchVector { get { return stretch; } }

    /// <summary>Source dimension, equals to <see cref="ReducedDimension"/></summary>
    public override sealed int InitialDimension { get { return stretch.Length; } }
    
    /// <summary>Number of components of the reduced vectors, equals to <see cref="InitialDimension"/> </summary>
    public override sealed int ReducedDimension { get { return stretch.Length; } }

    /// <summary>Transforms an arguments <b>x</b> into the stretched argument <paramref name="y"/></summary>
    /// <param name="y">Coordinates of a stretched argument</param>
    /// <param name="x">Coordinates of an argument</param>
    /// <param name="pos">Start indexing position for the vector <b>y</b></param>
    public override sealed void ReducePoint(RealPointer x, double[] y, int pos) {
      int size = stretch.Length;
      // Component i of y is stretch[i] times component i of x. x is advanced, so the caller's
      // pointer ends past the point.
      for(int i = 0; i < size; ++i) { y[pos++] = stretch[i] * x.Value; x.Next(); }
    }

    /// <summary>Transforms a vector <b>u</b> into the stretched vector <paramref name="v"/></summary>
    /// <param name="v">Coordinates of a stretched vector</param>
    /// <param name="u">Coordinates of an original vector</param>
    /// <param name="pos">Start indexing position for the vector <b>v</b></param>
    public override sealed void ReduceVector(RealPointer u, double[] v, int pos) {
      int size = stretch.Length;
      // Pure scaling has no offset, so vectors are transformed exactly like points.
      for(int i = 0; i < size; ++i) { v[pos++] = stretch[i] * u.Value; u.Next(); }
    }

    /// <summary>Composes the already defined reduction with the given point for stretching</summary>
    /// <param name="p">Coordinates of the stretching point</param>
    /// <returns>The composite reduction, in this case, another stretching reduction</returns>
    /// <remarks>The given point must be represented in the initial space</remarks>
    public override sealed IReduction Stretch(RealPointer p) {
      // The clone's coefficients are multiplied componentwise, and this instance is left
      // unchanged. For example, stretch (2, 3) with p (4, 0.5) gives (8, 1.5).
      StretchReduction clone = (StretchReduction)Clone();
      VectorAlgebra.Mul(clone.stretch, 0, 1, p.Body, p.Index, p.Step, stretch.Length);
      return clone;
    }

    /// <summary>Creates a clone of <b>this</b> reduction with the proper copy of stretch coefficients array</summary>
    public override object Clone() {
      StretchReduction clone = (StretchReduction)base.Clone();
      // The clone gets its own copy of the coefficients, so stretching it cannot change this
      // instance.
      clone.stretch = (double[])stretch.Clone();
      return clone;
    }

    /// <summary>Transforms a point in-place</summary>
    /// <param name="x">The coordinates of the argument</param>
    /// <param name="pos">The position to start from the coordinates array of <paramref name="x"/></param>
    /// <param name="affine">Determines either the domain is transformed in linear manner
    /// or affine-linear; both are the same for this reduction</param>
    public void Reduce(double[] x, int pos, bool affine) {
      // affine is ignored because scaling has no shift.
      VectorAlgebra.Mul(x, pos, 1, stretch, 0, 1, stretch.Length);
    }
  }
}
