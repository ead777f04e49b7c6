using System;
using static PelneLio.Mining.LeastSquares;
using PelneLio.Transformation;
using Bravania.Matrices;
using Bravania.Matrices.Solvers;

namespace PelneLio.Approximation {
  /// <summary>Provides approximation of function by the least squares method</summary>
  [Serializable]
  public abstract class Regression {
    private Fitter fitter;
    private double[] reducedPoint;
    private DenseMatrix constraints;

    ///<summary>The model of approximation to instantiate</summary>
    public abstract IApproximatorInfo Info { get; }

    /// <summary>Processes the next pair of the given argument and function value</summary>
    /// <param name="reducedPoint">The coordinates of the argument, in the reduced space</param>
    /// <param name="pos">Indexer position of <paramref name="reducedPoint">reducedPoint</paramref></param>
    /// <param name="values">An array to calculate the values of approximations</param>
    /// <param name="weight">Weight of the equation</param>
    public abstract void Process(double[] reducedPoint, int pos, RealPointer values, double weight);

    /// <summary>Completes calculations and builds a solution for the least squares problem according
    /// to accumulated data</summary>
    /// <returns>The solution of the least squares problem</returns>
    public abstract Solution Complete();

    /// <summary>
    /// Buffer for Process(RealPointer, ...), reused for every equation.
    /// </summary>
    protected Regression(int reducedDimension) { reducedPoint = new double[reducedDimension]; }

    #region Constraints fittings
    /// <summary>Adds constraints for the least squares usage</summary>
    /// <param name="matrix">Constraints of the least squares instance</param>
    public void AddConstraints(DenseMatrix matrix) {
      // Appends the rows of matrix below any constraints already added.
      EnlargeConstraints(matrix.NRows, matrix.NColumns).Assign(matrix);
    }

    /// <summary>Gets the instance, containing the matrix of constraints for
    /// the subsequent approximations</summary>
    /// <returns>The position to fill the matrix of constraints, to be applied</returns>
    public DenseMatrix EnlargeConstraints(int nRows, int nColumns) {
      // Constraints are fixed once fitting has started.
      if(fitter.Started)
        throw new InvalidOperationException("Cannot add constraints after start fitting");
      fitter.EnsureValidConstraints(nRows, nColumns);
      int oldRows = constraints == null ? 0 : constraints.NRows;
      // For example, existing 2 by 5 constraints plus a 3 by 4 block give a 5 by 5 matrix. The old
      // rows go to the top left, and the returned view covers rows 2 to 4, columns 0 to 3, for the
      // caller to fill.
      DenseMatrix result = oldRows == 0 ?
        new DenseMatrix(nRows, nColumns, false) :
        new DenseMatrix(oldRows + nRows, Math.Max(constraints.NColumns, nColumns), false);
      if(oldRows != 0) {
        result.Submatrix(0, 0, oldRows, constraints.NColumns).Assign(constraints);
      }
      constraints = result;
      return result.Submatrix(oldRows, 0, nRows, nColumns);
    }

    /// <summary>Defines certain equations, that shuold be accurately fitted on the
    /// approximator's creation</summary>
    /// <remarks>The aproximator must have match dimension of domain and range of its
    /// approximated data; the rows of the constraint matrix define the conditions.
    /// The columns define domain, range handlers of each condition are simultaneously considered</remarks>
    /// <param name="reductionAccuracy">The accuracy of nullspace detection, if the problem
    /// to be fitted is clusteres</param>
    public virtual void ApplyConstraints(double reductionAccuracy) {
      // Constraints are handed to the fitter and cleared, so any added afterwards start a new
      // matrix.
      fitter.ApplyConstraints(constraints, reductionAccuracy);
      constraints = null;
    }
    /// <summary>Fits the constrained solution under a weak constraint, determined
    /// by given matrix transform</summary>
    /// <param name="transformer">A linear transformation of the optimized functional</param>
    public virtual void ApplyConstraints(RealTransformer transformer) {
      // Cleared after use, as with the accuracy overload.
      fitter.ApplyConstraints(constraints, transformer);
      constraints = null;
    }
    #endregion

    /// <summary>The underlying least squares fitter</summary>
    /// <remarks>The fittet instance cannot be shared between regressions</remarks>
    protected Fitter Fitter {
      get { return fitter; }
      set {
        fitter = value;
        // Clearing the fitter also drops the reduced point buffer.
        if(fitter == null) reducedPoint = null;
      }
    }

    /// <summary>Number of least squares solutions to take into account;
    /// indicator of dimension of range of an approximation</summary>
    /// <remarks>The result corresponds to <see cref="Fitter.NSolutions"/></remarks>
    public int NSolutions { get { return fitter.NSolutions; } }

    /// <summary>Number of functions, to fit; unique for all queries to approximate</summary>
    public int NColumns { get { return fitter.NColumns; } }

    /// <summary>Dimension of reduced space (the domain of the approximation)</summary>
    public int ReducedDimension { get { return reducedPoint.Length; } }

    /// <summary>The array to store the coordinates of the reduced point</summary>
    public double[] ReducedPoint { get { return reducedPoint; } }

    /// <summary>The accuracy to detect degeneration of the least squares matrix</summary>
    /// <remarks>Accuracy defines a value eps used by the fitter's processing: a values |x| &lt;= eps
    /// of the squared matrix assumed as zero</remarks>
    public double ReductionAccuracy { get { return fitter.ReductionAccuracy; } set { fitter.ReductionAccuracy = value; } }

    #region Equation processing
    /// <summary>Processes the next pair of arguments: the initial and function value</summary>
    /// <param name="point">The coordinates of the argument</param>
    /// <param name="values">Coordinates of values, corresponding to the argument</param>
    public void Process(RealPointer point, RealPointer values) { Process(point, values, 1d); }

    /// <summary>Processes the next pair of the given argument, function value and weight</summary>
    /// <param name="point">The coordinates of the argument</param>
    /// <param name="values">Coordinates of values, corresponding to the argument</param>
    /// <param name="weight">Weight of the given equation</param>
    public void Process(RealPointer point, RealPointer values, double weight) {
      // The point is reduced by the model's default reduction into the shared buffer, which
      // overwrites the previous equation.
      Info.DefaultReduction.ReducePoint(point, reducedPoint, 0);
      Process(reducedPoint, 0, values, weight);
    }

    /// <summary>Processes the next pair of arguments, the second one is already reduced</summary>
    /// <param name="reducedPoint">The coordinates of the argument, in the reduced space</param>
    /// <param name="pos">Indexer position of <paramref name="reducedPoint">reducedPoint</paramref></param>
    /// <param name="values">Coordinates of values, corresponding to the argument</param>
    public void Process(double[] reducedPoint, int pos, RealPointer values) {
      Process(reducedPoint, pos, values, 1d);
    }

    /// <summary>Gets the iterator into the next row to fill in the left-hand side</summary>
    /// <returns>The instance containing the undefined row, to be filled with data</returns>
    /// <remarks>This instance cannot be discarded or changed until <see cref="ProcessRow"/>
    /// has been called</remarks>
    public RealVector NextRow() {
      // The first row implicitly applies any pending constraints with accuracy 0.
      if(!fitter.Started) ApplyConstraints(0d);
      return fitter.NextRow();
    }

    /// <summary>Processes the current matrix's row (see <see cref="NextRow"/>)</summary>
    public void ProcessRow() { fitter.ProcessRow(); }
    #endregion

    #region Finite set approximation
    /// <summary>Builds a solution by fitting all vectors from the collections</summary>
    /// <param name="points">The collection of the initial reduced poitns</param>
    /// <param name="values">The collection of values at these points</param>
    /// <returns>A solution of the aggregated least squares problem</returns>
    public Solution Build(ReducedMesh points, RealVectorCollection values) {
      IRealMesh pts = points.Mesh;
      // Points and values are paired by index, so their counts must agree.
      if(pts.Count != values.Count)
        throw new ArgumentException("Different number of vectors in the points and values collections");
      if(pts.Dimension != ReducedDimension)
        throw new ArgumentException("Incorrect reduced dimension of points to fit");
      EnsureDimension(values.Dimension);
      // A local buffer of the reduced dimension is used here, not the field buffer.
      double[] reducedPoint = new double[pts.Dimension];
      for(int count = pts.Count, i = 0; i < count; ++i) {
        pts.AssignTo(i, reducedPoint, 0);
        Process(reducedPoint, 0, values.Pointer(i), 1d);
      }
      return Complete();
    }

    /// <summary>Builds a solution by fitting all vectors from the collections</summary>
    /// <param name="points">The collection of the initial constrained poitns</param>
    /// <param name="values">The collection of values at these points</param>
    /// <returns>A solution of the aggregated least squares problem</returns>
    public Solution Build(IRealVectorCollection points, IRealVectorCollection values) {
      if(points.Dimension != Info.DefaultReduction.InitialDimension)
        throw new ArgumentException("Incorrect initial dimension of points to fit");
      EnsureDimension(values.Dimension);
      // Values are consumed in step with points. Extra values are ignored, and too few throw.
      var valuesEnumerator = values.GetEnumerator();
      foreach(RealVector point in points) {
        if(!valuesEnumerator.MoveNext())
          throw new InvalidOperationException("Not enough vectors in the values collection");
        Process(point.Pointer(), ((RealVector)valuesEnumerator.Current).Pointer());
      }
      return Complete();
    }

    /// <summary>Builds an approximator, using specified vectors as input and output points</summary>
    /// <param name="vectors">A set of vectors</param>
    /// <param name="splitter">A specified splitter, defining how the vectors will be treated by
    /// the function being approximated, in-place</param>
    /// <returns>A solution describing the fitting process by the vectors</returns>
    public Solution Build(IRealVectorCollection vectors, RealVectorSplitter splitter) {
      // Part 0 of each vector is the argument, and part 1 holds the values.
      string message =
        splitter.Dimension(0) != Info.DefaultReduction.InitialDimension ? "Incorrect dimension of 0th subvector of the splitter" :
        splitter.Dimension(1) < Fitter.NSolutions ? "Not enough dimensionality of 1st subvector of the splitter" : null;
      if(message != null) throw new ArgumentException(message);
      var points = splitter.Pointer(0);
      var values = splitter.Pointer(1);
      foreach(RealVector point in vectors) {
        splitter.Split(point.Pointer());
        Process(points, values);
      }
      return Complete();
    }
    #endregion

    private void EnsureDimension(int valuesDimension) {
      // Values need at least NSolutions components.
      if(valuesDimension < Fitter.NSolutions)
        throw new ArgumentException("Not enough dimension of values collection");
    }
  }
}
