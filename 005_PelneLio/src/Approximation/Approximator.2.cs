using System;
using static PelneLio.Mining.LeastSquares;
using PelneLio.Transformation;
using Bravania.Matrices;
using Bravania.Util;

namespace PelneLio.Approximation {
  /// <summary>
  /// Describes a model by its coefficient count per function, its default reduction and its
  /// workspace factory.
  /// </summary>
  public partial interface IApproximatorInfo: IInfo {
    /// <summary>The number of coefficients for an approximator of this type</summary>
    /// <returns>Number of required coefficients per a one approximated vector-function to provide
    /// unique approximation of all approximated vector-functions simultaneously</returns>
    int DataSize { get; }

    /// <summary>The default soft reduction model for this type of approximation model</summary>
    /// <value>An instance of <see cref="IReduction"/> to apply as default transformation
    /// of the arguments</value>
    IReduction DefaultReduction { get; }

    /// <summary>The work space for approximation</summary>
    /// <returns>The new instance of the <see cref="ApproximatorWorkspace"/> according
    /// to defined model</returns>
    ApproximatorWorkspace NewWorkspace(IReduction reduction);
  }

  /// <summary>Auxiliary data to calculate points, functionals, etc on the approximators</summary>
  public abstract class ApproximatorWorkspace {
    private int index, size;
    private double[] point;
    private IReduction reduction;

    /// <summary>Prepares the workspace to calculate the given number of approximated functions;
    /// the workspace must be prepared by the evaluation point before</summary>
    public abstract void Prepare(int count);
    /// <summary>Calculates function, that was point-set by <see cref="PreparePoint(RealPointer)"/></summary>
    public abstract double Calculate(double[] data, int index, int step);
    
    /// <summary>Creates a workspace for a given dimension of approximator's domain</summary>
    protected ApproximatorWorkspace(IReduction reduction) {
      this.reduction = reduction;
      // point is sized by the reduced dimension and is overwritten by every PreparePoint.
      point = new double[reduction.ReducedDimension];
    }

    /// <summary>The start of significant area in the <see cref="Point">point</see>:
    /// elements of index less than this one can not affect the calculation</summary>
    public int StartIndex { get { return index; } set { index = value; } }

    /// <summary>The dimension of the below point array: the maximal dimension to affect the result</summary>
    public int Size { get { return size; } set { size = value; } }

    /// <summary>The required array of length <see cref="ReducedDimension"/></summary>
    public double[] Point { get { return point; } }

    /// <summary>Dimension of initial space, serviced by this approximator instance</summary>
    public int InitialDimension { get { return reduction.InitialDimension; } }

    /// <summary>Dimension of arguments</summary>
    public int ReducedDimension { get { return reduction.ReducedDimension; } }

    /// <summary>The reduction model of this approximator instance</summary>
    public IReduction Reduction { get { return reduction; } }

    /// <summary>Prepares the point to calculation, in the case of univariate approximation</summary>
    /// <param name="x">The initial value of the evaluation point</param>
    public virtual void PreparePoint(double x) {
      // Only valid for a one-dimensional initial space.
      if(InitialDimension != 1)
        throw new NotSupportedException("Cannot use this method for multivariate approximation");
      reduction.ReducePoint(new RealPointer(x), point, 0);
    }

    /// <summary>Prepares an initial point to calculation, in multivariable case</summary>
    /// <param name="p">An array of coordinates of the initial point</param>
    public void PreparePoint(params double[] p) {
      // The array must hold exactly the initial dimension.
      if(InitialDimension != p.Length)
        throw new ArgumentException("Incorrect dimension of point");
      reduction.ReducePoint(new RealPointer(p), point, 0);
    }

    /// <summary>Reduces the point, to prepare the calculation of the approximation</summary>
    /// <param name="p">The initial point itself</param>
    public virtual void PreparePoint(RealPointer p) { reduction.ReducePoint(p, point, 0); }
    /// <summary>Prepares the coefficients required for calculation of function</summary>
    public virtual void Prepare(object f, int count) { throw UnsupportedFunctionalException(); }
    /// <summary>
    /// The exception is returned, not thrown, so callers write "throw
    /// UnsupportedFunctionalException()" and the throw stays at the call site.
    /// </summary>
    public static NotSupportedException UnsupportedFunctionalException() {
      return new NotSupportedException("Unsupported functional");
    }
  }
}
