using System;
using static PelneLio.Mining.LeastSquares;
using Bravania.Util;

namespace PelneLio.Transformation {
  /// <summary>A model of removing some vectors from consideration</summary>
  /// <remarks>If vectors to remove form a base orthogonal in meaning of a constructed inner-product,
  /// then they will be effectively removed from consideration: original
  /// vectors will be replaced by their projection to orthogonal supplement to this basis</remarks>
  [Serializable]
  public sealed class OrthogonalReduction : Reduction, IInPlaceReduction {
    private OrthonormalBase orts;
    private int count;

    public OrthogonalReduction(OrthonormalBase orts, int count) {
      EnsureDimension(orts.Dimension);
      this.orts = orts;
      // count is only reported through Count.
      this.count = count;
    }

    /// <summary>The orthonormal base of the removed vectors</summary>
    public OrthonormalBase Orts { get { return orts; } }

    /// <summary>Initial dimension</summary>
    public override int InitialDimension { get { return orts.Dimension; } }

    /// <summary>Reduced dimension</summary>
    public override int ReducedDimension { get { return orts.Dimension; } }

    /// <summary>Number of processed objects</summary>
    public override int Count { get { return count; } }

    /// <summary>Composes a point with the orthogonalization of the domain</summary>
    /// <param name="x">The source point</param>
    /// <param name="y">The array to accomodate coordinates of the result</param>
    public override void ReducePoint(RealPointer x, double[] y, int pos) {
      var pointer = new RealPointer(y, pos, 1);
      // x is copied into y at pos and then projected in place. Initial and reduced dimensions are
      // equal.
      VectorAlgebra.Assign(pointer, x, orts.Dimension);
      orts.Orthogonalize(pointer);
    }

    /// <summary>Orthogonalizes the vector into the given array</summary>
    /// <param name="u">The vector to treat with the domain</param>
    public override void ReduceVector(RealPointer u, double[] v, int pos) {
      var pointer = new RealPointer(v, pos, 1);
      VectorAlgebra.Assign(pointer, u, orts.Dimension);
      // The projection is linear, so vectors are treated like points.
      orts.Orthogonalize(pointer);
    }

    public override object Clone() {
      OrthogonalReduction clone = (OrthogonalReduction)base.Clone();
      // The clone gets its own copy of the base.
      clone.orts = (OrthonormalBase)orts.Clone();
      return clone;
    }

    public void Reduce(double[] x, int pos, bool affine) {
      // Works in place; affine is ignored since the projection has no shift.
      orts.Orthogonalize(new RealPointer(x, pos, 1));
    }

    /// <summary>Sorts out nullspace from a non-composite reduction model</summary>
    /// <param name="vectors">A collection of vectors</param>
    /// <param name="reduction">A non-composite reduction model</param>
    /// <param name="reductionAccuracy">Eps-value to detect nullspace</param>
    /// <returns>The reduction composed with <see cref="OrthogonalReduction"/>,
    /// if it is possible</returns>
    public static IReduction Build(IRealVectorCollection vectors, IReduction reduction,
      double reductionAccuracy) {
      if(vectors.Dimension != reduction.InitialDimension)
        throw new ArgumentException("Incompatible dimensions of vectors and reduction");
      // Each reduced point becomes one row of the fitter's matrix. The solution's null space gives
      // the directions in which the points are degenerate within reductionAccuracy.
      Fitter fitter = new Fitter(reduction.ReducedDimension, 0);
      fitter.ReductionAccuracy = reductionAccuracy;
      foreach(RealVector v in vectors) {
        RealVector row = fitter.NextRow();
        // reduction must be non-composite, so
        reduction.ReducePoint(v.Pointer(), (double[])((RealArray)row.Body).Data, row.StartIndex);
        fitter.ProcessRow();
      }
      Mining.LeastSquares solution = fitter.Fit();
      OrthonormalBase nullspace = solution.NullSpace;
      // With no degenerate directions the original reduction is returned unchanged.
      if(nullspace.Count == 0) return reduction;
      // The original reduction runs first, and then the projection removes the null space.
      return new CompositeReduction(reduction, new OrthogonalReduction(nullspace, solution.Count));
    }
  }
}
