using System;

using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Matrices;

namespace LanviLin.Analytic {
    /// <summary>
    /// The analytic spline info provides fitting for analytic splines.
    /// </summary>
    [Serializable]
    public abstract class AnalyticSplineInfo : ISplineInfo {
        private IReduction reduction;
        private int baseCount, kernelCount;

        /// <summary>
        /// Creates an <tt>AnalyticSplineInfo</tt>.
        /// </summary>
        /// <param name="reduction">The default reduction.</param>
        /// <param name="baseCount">The number of basis functions.</param>
        /// <param name="kernelCount">The number of analytic kernels.</param>
        protected AnalyticSplineInfo(IReduction reduction, int baseCount, int kernelCount) {
            this.reduction = reduction; this.baseCount = baseCount; this.kernelCount = kernelCount;
        }

        /// <summary>
        /// Creates an approximator workspace for calculations with splines.
        /// </summary>
        public abstract ApproximatorWorkspace NewWorkspace(IReduction reduction);

        /// <summary>
        /// The number of expansion functions.
        /// </summary>
        public int BaseCount { get { return baseCount; } }

        /// <summary>
        /// The maximum number of analytic kernels.
        /// </summary>
        public int KernelCount { get { return kernelCount; } }

        /// <summary>
        /// Provides the default linear transformation to preprocess reduced data.
        /// </summary>
        public IReduction DefaultReduction { get { return reduction; } }

        /// <summary>
        /// The number of values to prepare for a spline evaluation.
        /// </summary>
        public int DataSize { get { return baseCount + kernelCount; } }

        /// <summary>
        /// The number of values to prepare for one dimension of a vector-valued evaluation.
        /// </summary>
        public int WindowSize { get { return baseCount + kernelCount; } }

        /// <summary>
        /// Indicates whether the standard factory can fit a spline for given information.
        /// </summary>
        public abstract bool IsSplineFactorySupported { get; }

        /// <summary>
        /// Provides a spline fitter for this spline information.
        /// </summary>
        public abstract class Workspace : ApproximatorWorkspace {
            private int baseCount, kernelCount;
            private double[] work;

            /// <summary>
            /// Prepares values of basis functions for the specified coordinate value.
            /// </summary>
            public abstract void PrepareBase(int i, double[] data, int index, int step);

            /// <summary>
            /// Prepares values of basis functions for the specified point.
            /// </summary>
            public abstract void PrepareBase(double[] point, int pos, double[] data, int index, int step);

            /// <summary>
            /// Prepares analytic kernels for the specified coordinate value.
            /// </summary>
            public abstract void PrepareKernel(int i, double[] data, int index, int step);

            /// <summary>
            /// Prepares analytic kernels for the specified point.
            /// </summary>
            public abstract void PrepareKernel(double[] point, int pos, double[] data, int index, int step);

            protected Workspace(IReduction reduction, int baseCount, int kernelCount) : base(reduction) {
                this.baseCount = baseCount; this.kernelCount = kernelCount;
                StartIndex = 0; Size = baseCount + kernelCount;
            }

            /// <summary>
            /// Provides a work buffer to use for operations with data.
            /// </summary>
            public double[] Work {
                get {
                    // Sized for one row: base function values first, then kernel values.
                    if (work == null) work = new double[baseCount + kernelCount];
                    return work;
                }
            }

            /// <summary>
            /// Prepares an additional matrix to be added to the normal or least squares matrix.
            /// </summary>
            public virtual DenseMatrix PrepareMatrix(DenseMatrix matrix, double multiple) {
                // Fitter.DoPrepareSolver calls this, so fitting through the spline factory throws
                // unless a subclass overrides it.
                throw new NotSupportedException("Interpolation matrix calculations not supported");
            }

            /// <summary>
            /// Only the plain value (null operator) is handled here; any other operator throws.
            /// </summary>
            public virtual void PrepareBase(PointOperator d, double[] point, int pos, double[] data, int index, int step) {
                if (d == null) PrepareBase(point, pos, data, index, step);
                else throw UnsupportedFunctionalException();
            }
            public virtual void PrepareKernel(PointOperator d, double[] point, int pos, double[] data, int index, int step) {
                if (d == null) PrepareKernel(point, pos, data, index, step);
                else throw UnsupportedFunctionalException();
            }

            public void PrepareData(int i, double[] data, int index, int step) {
                PrepareBase(i, data, index, step);
                // Layout rule: kernels start baseCount positions (scaled by step) after the base
                // values. Size and Calculate depend on this order.
                PrepareKernel(i, data, index + step * baseCount, step);
            }
            public void PrepareData(double[] point, int pos, double[] data, int index, int step) {
                PrepareBase(point, pos, data, index, step);
                PrepareKernel(point, pos, data, index + step * baseCount, step);
            }
            public void PrepareData(PointOperator d, double[] point, int pos, double[] data, int index, int step) {
                PrepareBase(d, point, pos, data, index, step);
                PrepareKernel(d, point, pos, data, index + step * baseCount, step);
            }

            public sealed override void Prepare(int count) {
                PrepareData(Point, 0, Work, 0, 1);
            }
            /// <summary>
            /// A null functional means plain values; anything other than a PointOperator is
            /// rejected.
            /// </summary>
            public override void Prepare(Object f, int count) {
                if (f == null) Prepare(count);
                else {
                    PointOperator d = f as PointOperator;
                    if (d == null) throw UnsupportedFunctionalException();
                    PrepareData(d, Point, 0, Work, 0, 1);
                }
            }
            public sealed override double Calculate(double[] data, int index, int step) {
                // Reads the work field directly, so Prepare must have run first to allocate and
                // fill it.
                return VectorMetrics.InnerProduct(work, 0, 1, data, index, step, Size);
            }
        }

        /// <summary>
        /// Calculates the regression spline representing discrete data in the least squares sense.
        /// </summary>
        /// <param name="info">The spline information of the same dimension as the reduced set of points.</param>
        /// <param name="points">The coordinates of data to fit.</param>
        /// <param name="values">The values of data to fit.</param>
        /// <param name="reductionAccuracy">
        /// The accuracy of the regression solutions.
        /// </param>
        /// <returns>The built regression solution which use the default constraints.</returns>
        public static PelneLio.Approximation.Solution BuildRegression(AnalyticSplineInfo info,
            ReducedMesh points, RealVectorCollection values, double reductionAccuracy) {
            // values.Dimension sets the number of right-hand sides; each gets its own coefficient
            // vector.
            Regression rg = new Regression(info, values.Dimension);
            rg.ReductionAccuracy = reductionAccuracy;
            return rg.Build(points, values);
        }
        /// <summary>
        /// Calculates the regression spline representing discrete data in the least squares sense.
        /// </summary>
        /// <param name="info">The spline information of the same dimension as the reduced set of points.</param>
        /// <param name="points">The coordinates of data to fit.</param>
        /// <param name="values">The values of data to fit.</param>
        /// <param name="reductionAccuracy">The accuracy of the regression solutions.</param>
        /// <returns>The built regression solution which use the default constraints.</returns>
        public static PelneLio.Approximation.Solution BuildRegression(AnalyticSplineInfo info,
            IRealVectorCollection points, IRealVectorCollection values, double reductionAccuracy) {
            Regression rg = new Regression(info, values.Dimension);
            rg.ReductionAccuracy = reductionAccuracy;
            return rg.Build(points, values);
        }
        /// <summary>
        /// Calculates the regression spline representing discrete data in the least squares sense.
        /// </summary>
        /// <param name="info">The spline information of the same dimension as the reduced set of points.</param>
        /// <param name="splitter">The splitter of input vectors into points and values.</param>
        /// <param name="vectors">The vectors to build a regression for.</param>
        /// <param name="reductionAccuracy">The accuracy of the regression solutions.</param>
        /// <returns>The built regression solution which use the default constraints.</returns>
        public static PelneLio.Approximation.Solution BuildRegression(AnalyticSplineInfo info,
            IRealVectorCollection vectors, RealVectorSplitter splitter, double reductionAccuracy) {
            // The dimension of the second split part sets the number of right-hand sides.
            Regression rg = new Regression(info, splitter.Dimension(1));
            rg.ReductionAccuracy = reductionAccuracy;
            return rg.Build(vectors, splitter);
        }

        /// <summary>
        /// Calculates an interpolation spline over the source information with default accuracy.
        /// </summary>
        /// <param name="info">
        /// The approximation information used to fit the spline.
        /// </param>
        /// <param name="source">
        /// The real vector to be interpolated by the spline.
        /// </param>
        /// <returns>
        /// The interpolation spline over the specified information.
        /// </returns>
        public static Spline CreateSpline(AnalyticSplineInfo info, RealVector source) {
            // Epsilon 0 means interpolation with no weights.
            return CreateSpline(info, source, 0, null);
        }

        /// <summary>
        /// Calculates an interpolation or approximation spline over the source information
        /// using the specified accuracy.
        /// </summary>
        /// <param name="info">
        /// The approximation information used to fit the spline.
        /// </param>
        /// <param name="source">
        /// The real vector to be interpolated or approximated using the spline.
        /// </param>
        /// <param name="epsilon">
        /// The smoothing parameter for the spline: zero for interpolation, positive value for ridge approximation.
        /// </param>
        /// <returns>
        /// The approximation or interpolation spline over the specified information.
        /// </returns>
        public static Spline CreateSpline(AnalyticSplineInfo info, RealVector source, double epsilon) {
            return CreateSpline(info, source, epsilon, null);
        }

        /// <summary>
        /// Calculates an approximation spline over the source information using the specified accuracy.
        /// </summary>
        /// <param name="info">
        /// The approximation information used to fit the spline.
        /// </param>
        /// <param name="source">
        /// The real vector to be approximated using the spline.
        /// </param>
        /// <param name="epsilon">
        /// The smoothing parameter for the spline.
        /// </param>
        /// <param name="weights">
        /// The weights of interpolated data in the diagonal matrix used to smooth the spline.
        /// </param>
        /// <returns>
        /// The approximation or interpolation spline over the specified information.
        /// </returns>
        public static Spline CreateSpline(AnalyticSplineInfo info, RealVector source, double epsilon, RealVector weights) {
            // The Factory constructor throws NotSupportedException when the info does not support
            // the spline factory.
            return new Factory(info).ConstructSpline(source, epsilon, weights);
        }

        /// <summary>
        /// Provides regression analysis for analytic splines.
        /// </summary>
        [Serializable]
        public sealed class Regression : PelneLio.Approximation.Regression {
            private AnalyticSplineInfo info;
            [NonSerialized]
            private Workspace workspace;
            private bool useDefaultConstraints = true;

            /// <summary>
            /// Creates a <tt>Regression</tt> to fit splines with the specified information.
            /// </summary>
            /// <param name="info">The spline information.</param>
            /// <param name="nSolutions">The number of systems of linear equations.</param>
            public Regression(AnalyticSplineInfo info, int nSolutions) : base(info.DefaultReduction.ReducedDimension) {
                this.info = info;
                // One column per base function and kernel, matching the row written by
                // PrepareData.
                Fitter = new PelneLio.Mining.LeastSquares.Fitter(info.DataSize, nSolutions);
            }

            private void PrepareWorkspace() {
                // The workspace is not serialized and Complete drops it, so it is rebuilt on
                // demand.
                if (workspace == null) workspace = (Workspace)info.NewWorkspace(info.DefaultReduction);
            }

            /// <summary>
            /// Indicates whether to use the default analytic kernel constraints.
            /// </summary>
            public bool UseDefaultConstraints { get { return useDefaultConstraints; } set { useDefaultConstraints = value; } }

            /// <summary>
            /// The number of expansion functions.
            /// </summary>
            public int BaseCount { get { return info.BaseCount; } }

            /// <summary>
            /// The maximum number of analytic kernels.
            /// </summary>
            public int KernelCount { get { return info.KernelCount; } }

            public Workspace Workspace { get { PrepareWorkspace(); return workspace; } }

            /// <summary>
            /// Adds constraints on analytic kernels to the approximation matrix.
            /// </summary>
            /// <param name="classifier">
            /// <para>
            /// Matching of nodes to classes of constraints, that is, to the dimensions given by <tt>counts</tt>.
            /// If this argument is null, all nodes are matched with the first class.
            /// </para>
            /// <para>
            /// Nodes matched with negative values of the classifier and nodes with positive values but outside
            /// the required range do not participate in the constraints.
            /// </para>
            /// </param>
            /// <param name="indices">
            /// <para>
            /// The indices of the first kernels to take into account in each dimension.
            /// </para>
            /// <para>
            /// If this argument is null, it is processed as if all its elements are zero, 
            /// and the first <tt>counts[d]</tt> kernels are taken into consideration in the d-th dimension.
            /// </para>
            /// </param>
            /// <param name="counts">
            /// The numbers of kernels taken into account in each dimension.
            /// </param>
            /// <exception cref="System.ArgumentException">Incorrect indices or counts</exception>
            public Bravania.Matrices.DenseMatrix AddSplineConstraints(Indexer classifier, Indexer indices, params int[] counts) {
                int dimension = counts.Length;
                int nkernels = info.KernelCount;
                int nequations = 0;
                Indexer covers = Indexer.NewIndexer(dimension * nkernels - 1, dimension);
                for (int d = 0; d < dimension; ++d) {
                    // covers[d] is the first equation row of class d. Example: counts {2, 3} give
                    // covers {0, 2} and 5 equations.
                    covers[d] = nequations;
                    int kc = counts[d];
                    // The index range is checked for every class before any matrix is touched, so
                    // bad arguments leave the constraints unchanged.
                    if (RealVector.TestVectorIndices(nkernels, indices == null ? 0 : indices[d], 1, kc) != 0)
                        throw new ArgumentException("Incorrect indices or counts");
                    nequations += kc;
                }

                PrepareWorkspace();
                int nnodes = info.BaseCount;
                DenseMatrix result = EnlargeConstraints(nequations, nnodes);
                System.Collections.IEnumerator m = result.Columns.GetEnumerator();
                double[] kernels = new double[nkernels];
                DoubleArray kernel = new DoubleArray(kernels);
                for (int i = 0; i < nnodes; ++i) {
                    int d = classifier == null ? 0 : classifier[i];
                    if (d >= 0 && d < dimension) {
                        workspace.PrepareKernel(i, kernels, 0, 1);
                        // Only participating nodes consume a column, taken in node order; skipped
                        // nodes get none.
                        m.MoveNext();
                        RealVector u = (RealVector)m.Current;
                        VectorAlgebra.Assign(u.Body, u.Pos(covers[d]), 1,
                            kernel, indices == null ? 0 : indices[d], 1, counts[d]);
                    }
                }
                // Explicit constraints replace the defaults: ApplyConstraints no longer adds its
                // own.
                useDefaultConstraints = false;
                return result;
            }
            public override void ApplyConstraints(double reductionAccuracy) {
                // The default is one class with all kernels of every node.
                if (useDefaultConstraints) AddSplineConstraints(null, null, info.KernelCount);
                base.ApplyConstraints(reductionAccuracy);
            }
            public override void ApplyConstraints(Bravania.Matrices.Solvers.RealTransformer transformer) {
                if (useDefaultConstraints) AddSplineConstraints(null, null, info.KernelCount);
                base.ApplyConstraints(transformer);
            }
            public override IApproximatorInfo Info { get { return info; } }
            public override void Process(double[] reducedPoint, int pos, RealPointer values, double weight) {
                Process(null, reducedPoint, pos, values, weight);
            }
            public void Process(PointOperator d, RealPointer point, RealPointer values) {
                Process(d, point, values, 1);
            }
            public void Process(PointOperator d, RealPointer point, RealPointer values, double weight) {
                IReduction reduction = Info.DefaultReduction;
                // The point and the operator are both reduced, so the workspace sees reduced
                // coordinates only.
                reduction.ReducePoint(point, ReducedPoint, 0);
                Process(d == null ? null : d.Reduce(reduction),
                    ReducedPoint, 0, values, weight);
            }
            public void Process(PointOperator d, double[] reducedPoint, int pos, RealPointer values) {
                Process(d, reducedPoint, pos, values, 1);
            }
            public void Process(PointOperator d, double[] reducedPoint, int pos, RealPointer values, double weight) {
                RealVector row = NextRow();
                // A row holds NColumns coefficient entries followed by NSolutions data values.
                double[] rowData = (double[])((RealArray)row.Body).Data;
                int rowIndex = row.StartIndex;
                PrepareWorkspace();
                int npoints = Fitter.NColumns, nfunctions = Fitter.NSolutions;
                workspace.PrepareData(d, reducedPoint, pos, rowData, rowIndex, 1);
                if (nfunctions > 0)
                    VectorAlgebra.Assign(rowData, rowIndex + npoints, 1, values.Body, values.Index, values.Step, nfunctions);
                // The whole row, values included, is scaled, so this row's squared residual grows
                // by weight²; weight 2 counts four times.
                if (weight != 1) VectorAlgebra.Mul(rowData, rowIndex, 1, weight, npoints + nfunctions);
                ProcessRow();
            }
            public override PelneLio.Approximation.Solution Complete() {
                PelneLio.Mining.LeastSquares ls = Fitter.Fit();
                // The fitter is released here, so no further rows can be processed after Complete.
                Fitter = null;
                workspace = null;
                int nfunctions = ls.FittingErrors.Length;
                // Without value columns no spline is built; the solution carries only the least
                // squares result.
                Spline approx = nfunctions == 0 ? null
                    : new Spline(info, (double[])ls.Solutions.Body.Data, nfunctions, true);
                return new PelneLio.Approximation.Solution(approx, ls);
            }
        }

        /// <summary>
        /// Provides a spline fitter for analytic splines.
        /// </summary>
        [Serializable]
        public sealed class Factory : SplineFactory {
            private Fitter fitter;

            /// <summary>
            /// Creates an analytic spline fitter.
            /// </summary>
            public Factory(AnalyticSplineInfo info) {
                if (!info.IsSplineFactorySupported) throw new NotSupportedException("The spline factory is not supported.");
                fitter = new Fitter(info);
            }
            public override SplineFitter Fitter { get { return fitter; } }
            public double ReductionAccuracy {
                get { return fitter.ReductionAccuracy; } set { fitter.ReductionAccuracy = value; }
            }
            public Bravania.Matrices.Solvers.GreenSolver Solver { get { return fitter.Solver; } }
            public override void Calculate(RealVector source, RealVector target) {
                fitter.Solve(source, target, null);
            }
            public override double Calculate(RealVector source, RealVector target, double epsilon) {
                // The smoothing parameter selection works on the fitter's own residual vector.
                return fitter.SelectSmoothingParameter(source, target, epsilon, 1, fitter.ResidualVector);
            }
        }

        [Serializable]
        private sealed class Fitter : SplineFitter {
            private AnalyticSplineInfo info;
            private Bravania.Matrices.Solvers.GreenSolver solver;
            [NonSerialized]
            private Workspace workspace;

            /// <summary>
            /// A square system: one equation and one unknown per base function.
            /// </summary>
            public Fitter(AnalyticSplineInfo info) : base(info.BaseCount, info.BaseCount) {
                this.info = info;
                solver = new Bravania.Matrices.Solvers.GreenSolver(
                    new Bravania.Matrices.Solvers.SymSolver(), new Bravania.Matrices.Solvers.ReflectionSolver());
            }
            public override IApproximatorInfo Info { get { return info; } }
            private Workspace Workspace { get { if (workspace == null) workspace = (Workspace)info.NewWorkspace(info.DefaultReduction); return workspace; } }
            public override void Flush() {
                base.Flush();
                workspace = null;
            }
            public double ReductionAccuracy {
                get { return solver.ReductionAccuracy; } set { solver.ReductionAccuracy = value; }
            }
            /// <summary>
            /// Null until the solver has been prepared and factorized.
            /// </summary>
            public Bravania.Matrices.Solvers.GreenSolver Solver { get { return Prepared ? solver : null; } }
            protected override void DoPrepareSolver() {
                DenseMatrix matrix = Workspace.PrepareMatrix(solver.Matrix, MatrixMultiple);
                double multiple = WeightMultiple;
                if (multiple != 0) {
                    int count = SourceSize;
                    double[] weights = Weights;
                    // RowStep + ColumnStep walks the diagonal. Example: row step 5 and column step
                    // 1 touch every sixth entry.
                    int step = matrix.RowStep + matrix.ColumnStep;
                    // Without weights the same multiple goes on every diagonal entry; a zero
                    // multiple leaves the interpolation matrix unchanged.
                    if (weights == null) matrix.Entries.Add(matrix.StartIndex, step, multiple, count);
                    else matrix.Entries.Add(matrix.StartIndex, step, new RealPointer((RealArray)weights), multiple, count);
                }
                solver.Matrix = matrix;
                // Factorized once here; every later Solve reuses it.
                solver.Factorize();
            }

            public override void Solve(RealVector source, RealVector target, RealVector residual) {
                solver.Solve(source, target);
                int n = SourceSize;
                double multiple = WeightMultiple;
                // The residual is the smoothing term: multiple times the (weighted) coefficients.
                // Without a positive multiple it is zero, as for interpolation.
                if (residual != null) {
                    RealPointer rp = residual.Pointer();
                    if (multiple > 0) {
                        double[] weights = Weights;
                        RealPointer tp = target.Pointer();
                        if (weights == null) VectorAlgebra.Assign(rp, tp, multiple, n);
                        else for (int i = 0; i < n; ++i) {
                                rp.Value = multiple * weights[i] * tp.Value;
                                rp.Next();
                                tp.Next();
                            }
                    } else VectorAlgebra.Assign(rp, 0, n);
                }
                // Scaling comes after the residual, so the residual uses the solution as solved;
                // moving it earlier changes the residual.
                multiple = MatrixMultiple;
                if (multiple != 1) VectorAlgebra.Mul(target.Body, target.StartIndex, target.IncrementStep, multiple, n);
            }
            protected override double CalculateOmega(RealVector residual, RealVector work) {
                return solver.XYProduct(residual, work) * WeightMultiple;
            }
        }
    }
}
