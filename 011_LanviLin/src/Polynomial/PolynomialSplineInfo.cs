using System;
using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;
using Bravania.Matrices;
using Bravania.Matrices.Solvers;
using Bravania.Util;

namespace LanviLin.Polynomial
{
    /// <summary>
    /// A base class for spline approximators represented by combinations of piecewise polynomials.
    /// </summary>
    /// <see cref="Spline"/>
    [Serializable]
    public abstract class PolynomialSplineInfo : ISplineInfo, IApproximatorInfo
    {
        /// <summary>
        /// Constructs the spline composed of pieces of polynomials
        /// </summary>
        /// <param name="baseOrder">Order of spline pieces</param>
        /// <param name="kernelOrder">Order of kernel used to construct spline</param>
        protected PolynomialSplineInfo(int baseOrder, int kernelOrder)
        {
            // Valid orders satisfy 0 <= kernelOrder < baseOrder; anything else throws.
            this.baseOrder = baseOrder;
            this.kernelOrder = kernelOrder;
            if (baseOrder <= kernelOrder || kernelOrder < 0 )
                throw new ArgumentException("Incorrect spline or kernel order parameters");
        }

        /// <summary> Mode of spline approximation matrix calculation</summary>
        private static CalculationMode mode;

        /// <summary>
        /// Defines default mode of spline approximation matrices calculation
        /// </summary>
        public static CalculationMode DefautCalculationMode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary> Maximal allowed order of the spline pieces </summary>
        private int baseOrder;
        /// <summary> Maximal allowed order of the kernel used to contruct spline</summary>
        private int kernelOrder;

        /// <summary>
        /// Gets the underlying mesh over which the given spline has been constructed
        /// </summary>
        public abstract OrderedMesh Mesh { get; }

        /// <summary>
        /// Gets the required capacity of source and target vectors for the given spline
        /// </summary>
        public abstract int DataSize { get; }

        /// <summary>
        /// Creates a new workspace of the approximator for the given mesh reduction method
        /// </summary>
        /// <param name="reduction">Mesh reduction method to be used</param>
        /// <returns>The workspace created</returns>
        public abstract ApproximatorWorkspace NewWorkspace(IReduction reduction);

        /// <summary>
        /// Calculates the data of the derivative of one spline component
        /// </summary>
        /// <param name="source">Source data array</param>
        /// <param name="index1">Start index in the source array</param>
        /// <param name="step1">Step in the source array</param>
        /// <param name="target">Target data array</param>
        /// <param name="index2">Start index in the target array</param>
        /// <param name="step2">Step in the target array</param>
        protected abstract void CalculateDerivative(double[] source, int index1, int step1,
            double[] target, int index2, int step2);

        /// <summary>
        /// Calculates the data of the antiderivative of one spline component
        /// </summary>
        /// <param name="source">Source data array</param>
        /// <param name="index1">Start index in the source array</param>
        /// <param name="step1">Step in the source array</param>
        /// <param name="target">Target data array</param>
        /// <param name="index2">Start index in the target array</param>
        /// <param name="step2">Step in the target array</param>
        /// <param name="a0">Undefinite constant of integration</param>
        protected abstract void CalculateAntiderivative(double[] source, int index1, int step1,
            double[] target, int index2, int step2, double a0);
       
        /// <summary>
        /// Gets the spline order (=spline pieces order)
        /// </summary>
        public int BaseOrder { get { return baseOrder; } }
       
        /// <summary>
        /// Gets the order of B-spline kernel used to contruct spline
        /// </summary>
        public int KernelOrder { get { return kernelOrder; } }
       
        /// <summary>
        /// Constructs a new information about derived spline
        /// </summary>
        /// <param name="delta">Differnence between "derived" and original spline orders</param>
        /// <returns>Information about spline derived from the given one</returns>
        public virtual PolynomialSplineInfo NewInfo(int delta)
        {
            // MemberwiseClone makes a shallow copy. Both orders shift by delta, so their
            // difference is kept unless kernelOrder is clamped at zero.
            PolynomialSplineInfo info = (PolynomialSplineInfo)MemberwiseClone();
            if ((info.baseOrder += delta) <= 0)
                throw new ArgumentException("Attempt to make spline with nonpositive order");
            if ((info.kernelOrder += delta) < 0)
                info.kernelOrder = 0;
            return info;
        }
       
        /// <summary>
        /// Gets a reduction method that is appropriate for the spline defined by the given approximation information
        /// </summary>
        public IReduction DefaultReduction
        {
            get { return Mesh.Reduction; }
        }

        /// <summary>
        /// Calculates spline derivative,
        /// </summary>
        /// <param name="spl">The spline to differentiate</param>
        /// <returns>The spline containing the first derivative of the given spline</returns>
        public static Spline CreateDerivative(Spline spl)
        {
            PolynomialSplineInfo info = spl.Info as PolynomialSplineInfo;
            if (info == null)
                throw new ArgumentException("Cannot differentiate non-polynomial spline");
            // The derivative is one order lower. NewInfo throws when the order would drop to zero
            // or below.
            PolynomialSplineInfo derInfo = (PolynomialSplineInfo)info.NewInfo(-1);
            int count = spl.Count;
            Spline der = new Spline(derInfo, count);
            double[] data = spl.Data, derData = der.Data;
            int step = spl.ComponentStep, derStep = der.ComponentStep;
            for (int pos = 0; pos < count; pos++)
                info.CalculateDerivative(data, spl.Pos(pos, 0), step, derData, der.Pos(pos, 0), derStep);
            return der;
        }

        /// <summary>
        /// Calculates spline antiderivative
        /// </summary>
        /// <param name="spl">The spline to be integrated</param>
        /// <returns>The spline containing the antiderivative of the given spline</returns>
        public static Spline CreateAntiderivative(Spline spl)
        {
            return CreateAntiderivative(spl, new RealPointer(0));
        }

        /// <summary>
        /// Calculates all antiderivatives of the spline
        /// </summary>
        /// <remarks>Value 'a0' defines the undefinite constant of integration
        /// for the first spline component. For any othe component
        /// this constant is zero.
        /// </remarks>
        /// <param name="spl">The spline to be integrated</param>
        /// <param name="a0">Undefinite constant of integration </param>
        /// <returns>The spline containing one of the partucular antiderivatives for the given spline</returns>
        public static Spline CreateAntiderivative(Spline spl, double a0)
        {
            return CreateAntiderivative(spl, new RealPointer(a0));
        }

        /// <summary>
        /// Calculates the antiderivative for the spline obtained by the given values of the
        /// undefinite constants of integration for spline components
        /// </summary>
        /// <remarks>Value 'a0' defines the undefinite constant of integration
        /// on each spline component.
        /// </remarks>
        /// <param name="spl">The spline to be integrated</param>
        /// <param name="a0">Undefinite constants of integration </param>
        /// <returns>The spline containing the first antiderivative of the given spline</returns>
        public static Spline CreateAntiderivative(Spline spl, RealPointer a0)
        {
            PolynomialSplineInfo info = spl.Info as PolynomialSplineInfo;
            if (info == null)
                throw new ArgumentException("Cannot differentiate non-polynomial spline");
            PolynomialSplineInfo adInfo = (PolynomialSplineInfo)info.NewInfo(1);
            int count = spl.Count;
            Spline intg = new Spline(adInfo, count);
            double[] data = spl.Data, intgData = intg.Data;
            int step = spl.ComponentStep, intgStep = intg.ComponentStep;
            for (int pos = 0; pos < count; pos++)
            {
                info.CalculateAntiderivative(data, spl.Pos(pos, 0), step, intgData, intg.Pos(pos, 0), intgStep, a0.Value);
                // The pointer moves on after each component, so each component takes its own
                // constant.
                a0.Next();
            }
            return intg;
        }

        /// <summary>
        /// Gets the window size of the approximator
        /// </summary>
        public int WindowSize { get { return baseOrder; } }
                
        /// <summary>
        /// Gets a value indicating whether this approximation information has all implementations
        /// necessary to create a spline factory
        /// </summary>
        public bool IsSplineFactorySupported
        {
            get { return true; }
        }

        /// <summary>
        /// Calculates the polynomial spline that fits given data
        /// </summary>
        /// <param name="info">Information about the polynomial spline to be constructed</param>
        /// <param name="source">Source real vector of appropriate size</param>
        /// <returns>The polynomial spline calculated</returns>
        public static Spline CreateSpline(PolynomialSplineInfo info, RealVector source)
        {
            return CreateSpline(info, source, 0d, null);
        }

        /// <summary>
        /// Calculates the polynomial spline that inperpolates given data with prescribed accuracy
        /// </summary>
        ///<param name="info">Information about the polynomial spline to be constructed</param>
        ///<param name="source">Source real vector of appropriate size</param>
        ///<param name="epsilon">Largest admissible deviation of the spline constructed</param>
        ///<returns>The polynomial spline calculated</returns>
        public static Spline CreateSpline(PolynomialSplineInfo info, RealVector source, double epsilon)
        {
            return CreateSpline(info, source, epsilon, null);
        }

        /// <summary>
        /// Calculates the polynomial spline that inperpolates the given data with prescribed accuracy
        /// </summary>
        /// <remarks>The weight of i-th nodal value of the spline being fitted is given by 
        /// i-th entry in the vector 'weights'.
        /// </remarks>
        ///<param name="info">Information about the polynomial spline to be constructed</param>
        ///<param name="source">Source real vector of appropriate size</param>
        ///<param name="epsilon">Largest admissible deviation of the spline constructed</param>
        ///<param name="weights">Vector of weights at the nodes of the mesh</param>
        ///<returns>The polynomial spline calculated</returns>
        public static Spline CreateSpline(PolynomialSplineInfo info, RealVector source, 
            double epsilon, RealVector weights)
        {
            return new Factory(info).ConstructSpline(source, epsilon, weights);
        }

        #region Spline approximator factory
        /// <summary>
        /// Standard spline approximator factory
        /// </summary>
        [Serializable]
        public sealed class Factory : SplineFactory
        {
            private PolynomialSplineInfo.Fitter fitter;

            /// <summary>
            /// Constructs factory for the given spline info
            /// </summary>
            /// <param name="info">Spline approximation factory information</param>
            public Factory(PolynomialSplineInfo info)
            {
                fitter = new Fitter(info);
            }

            /// <summary>
            /// Gets fitter attached to the factory
            /// </summary>
            public override SplineFitter Fitter
            {
                get { return fitter; }
            }

            /// <summary>
            /// Gets calculation mode of spline approximation matrix
            /// </summary>
            public CalculationMode Mode
            {
                get { return fitter.Mode; }
                set { fitter.Mode = value; }
            }

            /// <summary>
            /// Gets solver used to solve the last normal equation (matrix equation for adjusting
            /// the kernel expansion coefficients/adjusting the spline nodal values).
            /// If the last normal, or matrix, equation was not prepared then 'null' is returned.
            /// </summary>
            public SymBandSolver Solver
            {
                get { return fitter.Solver; }
            }

            /// <summary>
            /// Calculates the piecewise polynomial spline for the current smoothing parameters
            /// </summary>
            /// <remarks>To approximate the given data with the required precision,
            /// <see cref="Calculate(RealVector,RealVector,double)"/> method shall be used instead.</remarks>
            /// <param name="source">Source data array of size at least DataSize</param>
            /// <param name="target">Target data array of size at least DataSize</param> 
            public override void Calculate(RealVector source, RealVector target)
            {
                // Solves for the current smoothing parameters, then turns the result into spline
                // data in target.
                fitter.Solve(source, fitter.Lambda, fitter.ResidualVector);
                fitter.Calculate(source, target, fitter.Lambda, fitter.ResidualVector);
            }

            /// <summary>
            /// Calculates the spline with the specified precision,
            /// if possible.
            /// </summary>
            /// <param name="source">Source data array of size at least DataSize</param>
            /// <param name="target">Target data array of size at least DataSize</param> 
            /// <param name="epsilon">Desired precision of spline approximation</param>
            /// <returns>The smoothing parameter selected</returns>
            public override double Calculate(RealVector source, RealVector target, double epsilon)
            {
                double lambda = fitter.SelectSmoothingParameter(source, fitter.Lambda, epsilon, 1, Fitter.ResidualVector);
                fitter.Calculate(source, target, fitter.Lambda, fitter.ResidualVector);
                return lambda;
            }
        }
        #endregion

        #region Fitter

        [Serializable]
        private sealed class Fitter : SplineFitter
        {
            PolynomialSplineInfo info;
            SymBandSolver solver;
            CalculationMode mode;
           
            [NonSerialized]
            Workspace workspace;
            [NonSerialized] 
            RealVector lambda;

            public Fitter(PolynomialSplineInfo info)
                : base(info.Mesh.Count - info.BaseOrder % 2, info.Mesh.Count)
            {
                this.info = info;
                solver = new SymBandSolver();
                // The static default is copied here, so changing it later does not affect existing
                // fitters.
                this.mode = PolynomialSplineInfo.DefautCalculationMode;
            }

            #region Public members
            public override IApproximatorInfo Info
            {
                get { return info; }
            }
            public CalculationMode Mode
            {
                get { return mode; }
                set { mode = value; }
            }
            #endregion

            Workspace Workspace
            {
                get
                {
                    // workspace and lambda are not serialized. They are rebuilt on first use, and
                    // Flush drops them so they are rebuilt the same way.
                    if (workspace == null)
                        workspace = (Workspace)info.NewWorkspace(info.DefaultReduction);
                    return workspace;
                }
            }
            public RealVector Lambda
            {
                get
                {
                    if (lambda == null)
                        lambda = new RealVector(info.Mesh.Count - (info.BaseOrder + 1) / 2);
                    return lambda;
                }
            }

            public override void Flush()
            {
                base.Flush();
                workspace = null;
                lambda = null;
            }

            public SymBandSolver Solver
            {
                // Null until the fitter has been prepared.
                get { return Prepared ? solver : null; }
            }

            #region Protected methods

            protected override void DoPrepareSolver()
            {
                // The previous matrix is passed in so its storage can be reused, and the weights
                // are copied into a new vector. Factorization must follow every refill, since
                // Solve and CalculateOmega use the solver.
                solver.Matrix = Workspace.PrepareMatrix(solver.Matrix,
                    MatrixMultiple, WeightMultiple,
                    Weights == null ? null : new RealVector(Weights), mode);
                solver.Factorize();
            }

            public override void Solve(RealVector source, RealVector data, RealVector residual)
            {
                BandedMatrix H = Workspace.MatrixH;
                // data = H·source, and then the normal system is solved in place in data.
                H.Multiply(source, data);
                solver.Solve(data, data);
                if (residual != null)
                {
                    int count = H.NColumns;
                    RealPointer rp = residual.Pointer();
                    double multiple = WeightMultiple;
                    // With no weight term the residual is all zero.
                    if (multiple > 0)
                    {
                        H.MultiplyT(data, residual);
                        double[] weights = Weights;
                        if (weights != null)
                            for (int i = 0; i < count; i++)
                            {
                                // Each residual entry is scaled by the weight multiple times its
                                // node's weight.
                                rp.Mul(multiple * weights[i]);
                                rp.Next();
                            }
                        else
                            if (multiple != 1)
                                VectorAlgebra.Mul(rp, multiple, count);
                    }
                    else
                        VectorAlgebra.Assign(rp, 0, count);
                }
                // Scaling by MatrixMultiple comes after the residual, so the residual is computed
                // from the unscaled solution.
                if (MatrixMultiple != 1)
                    VectorAlgebra.Mul(data.Pointer(), MatrixMultiple, H.NRows);
            }

            protected override double CalculateOmega(RealVector residual, RealVector work)
            {
                Workspace.MatrixH.Multiply(residual, work);
                return solver.XYProduct(work, null) * WeightMultiple;

            }

            public void Calculate(RealVector source, RealVector target, RealVector data, RealVector residual)
            {
                OrderedMesh mesh = info.Mesh;
                int count = mesh.Count;
                // Even order: the residual becomes source minus residual, node by node.
                if ((info.BaseOrder % 2) == 0)
                {
                    RealPointer pt1 = source.Pointer(), pt2 = residual.Pointer();
                    while (count-- > 0)
                    {
                        pt2.Value = pt1.Value - pt2.Value;
                        pt1.Next();
                        pt2.Next();
                    }
                }
                else
                {
                    // Odd order: the walk runs from the last node backwards. The last entry is
                    // zero, and each earlier one is a running sum of source minus residual,
                    // weighted by cell length.
                    count--;
                    RealPointer pt1 = source.Pointer(count, -1), pt2 = residual.Pointer(count, -1);
                    double a1 = 0;
                    pt2.Value = 0;
                    while (count-- > 0)
                    {
                        a1 += mesh.Distance(count, count + 1) *
                             (pt1.Next().Value - pt2.Next().Value);
                        pt2.Value = a1;
                    }
                }
                Workspace.CalculateData(residual, target, data);
            }
            #endregion
        }
        #endregion

        #region Auxiliary classes

        /// <summary>
        /// Workspace for the general polynomial spline based approximator
        /// </summary>
        public abstract class Workspace : ApproximatorWorkspace
        {
            /// <summary>
            /// Creates a new empty instance of polynomial spline based approximator 
            /// specified by mesh reduction method
            /// </summary>
            /// <param name="reduction">Mesh reduction method to be used</param>
            protected Workspace(IReduction reduction)
                : base(reduction)
            { }

            /// <summary> Caches the latest argument transformed into the mesh cell</summary>
            private double cellPoint;
            /// <summary> Caches the inernal mesh cell index that is related to the latest argument</summary>
            private int cellIndex;

            /// <summary>
            /// Gets the approximator information for which the workspace was created
            /// </summary>
            public abstract PolynomialSplineInfo Info { get; }
            /// <summary>
            /// Gets the current internal 'cell' index.
            /// </summary>
            /// <remarks>The initial index is always set to -1. Arguments outside the main interval are
            /// related to special cells with indexes -1 and "MeshSize".</remarks>
            public int CellIndex { get { return cellIndex; } }

            /// <summary>
            /// Gets the current argumant transformed into internal mesh cell
            /// </summary>
            /// <remarks> This property gives the argument transformed into the range [0,1] of the 
            /// mesh cell identified by the current value <see cref="CellIndex"/>.
            /// </remarks>
            public double CellPoint { get { return cellPoint; } }

            /// <summary>
            /// Sets the approximator argument at which subsequent calculations shall be performed
            /// as double precision value
            /// </summary>
            /// <param name="x">Approximator argument</param>
            public override void PreparePoint(double x)
            {
                base.PreparePoint(x);
                // Only the first coordinate of the point is used. The cached cell index is passed
                // by ref and updated by the lookup, so CellIndex and CellPoint refer to the last
                // prepared point.
                cellPoint = Info.Mesh.FindCell(Point[0], ref cellIndex);
            }

            /// <summary>
            /// Sets the approximator argument at which subsequent calculations shall be performed
            /// as real vector
            /// </summary>
            /// <param name="p">Approximator argument</param>
            public override void PreparePoint(RealPointer p)
            {
                base.PreparePoint(p);
                cellPoint = Info.Mesh.FindCell(Point[0], ref cellIndex);
            }

            /// <summary>
            /// Calculates the approximation based on given data vector 
            /// with respect to the given  lambda
            /// </summary>
            /// <param name="source">Data vector to be approximated</param>
            /// <param name="target">Vector where normal equation is to be placed</param>
            /// <param name="lambda">Lambda value vector</param>
            public abstract void CalculateData(RealVector source, RealVector target, RealVector lambda);

            /// <summary>
            /// Gets H matrix for the approximator
            /// This matrix returns the spline nodal values provided the kernel expansion coefficients.
            /// </summary>
            public BandedMatrix MatrixH
            {
                get
                {
                    if (H == null)
                        PrepareBH();
                    return H;
                }
            }

            /// <summary>
            /// Gets B matrix of finite difference operator for the approximator
            /// This matrix returns the uniform divided difference approximation of the given order to
            /// the derivative of the function.
            /// </summary>
            public BandedMatrix MatrixB
            {
                get
                {
                    if (B == null)
                        PrepareBH();
                    return B;
                }
            }

            /// <summary>
            /// Forms the spline approximation normal matrix of linear system
            /// </summary>
            /// <param name="matrix">The matrix to be filled with entries of normal matrix</param>
            /// <param name="matrixMultiple">Multiple for the main <see cref="MatrixH">H </see>matrix of spline</param>
            /// <param name="weightMultiple">Multiple for the weight</param>
            /// <param name="weights">The weights vector</param>
            /// <param name="mode">Calculation mode</param>
            /// <returns>The normal matrix formed</returns>
            public SymBandedMatrix PrepareMatrix(SymBandedMatrix matrix,
                double matrixMultiple, double weightMultiple, RealVector weights, CalculationMode mode)
            {
                BandedMatrix H = MatrixH;
                if (matrix == null)
                    matrix = new SymBandedMatrix(H.NRows, H.BandWidth - ((Info.BaseOrder % 2 == 0 && weightMultiple == 0) ? 1 : 0), Info.Mesh.Uniform);
                else
                {
                    matrix.Entries.Clear();
                    matrix.Reuse(Info.Mesh.Uniform);
                }

                if (matrixMultiple != 0)
                    PrepareA(matrix, mode);

                // Compose writes its result back into the same matrix, combining the A part
                // already there with the weighted H term.
                if (weightMultiple != 0)
                    H.Compose(matrixMultiple, weightMultiple, matrix, weights, matrix);

                return matrix;
            }

            #region Private routines
            private void PrepareBH()
            {
                int order = Info.BaseOrder;
                // Matrices exist only when KernelOrder equals BaseOrder / 2 in integer division:
                // BaseOrder 3 needs kernel 1, BaseOrder 4 needs kernel 2.
                if (Info.KernelOrder != order / 2)
                    throw new InvalidOperationException("Construction of spline-approximation matrix " +
                        "forbidden for this spline");
                OrderedMesh mesh = Info.Mesh;
                // order becomes the half-order: BaseOrder 3 and 4 both give 2. B then has
                // Mesh.Count - order rows. Equal counts give zero rows, which PrepareA accepts.
                order = (order + 1) / 2;
                if (mesh.Count < order)
                    throw new InvalidOperationException("Not enough mesh nodes to construct a spline");
                if (mesh.Uniform)
                    PrepareUniformBH(mesh, order);
                else
                    PrepareNonuniformBH(mesh, order);
            }

            private BandedMatrix H, B;

            private void PrepareUniformBH(OrderedMesh mesh, int order)
            {
                double step = mesh.AverageStep;
                double[] b = new double[order + 1];
                // b holds the order-th difference with alternating-sign binomial coefficients,
                // divided by step^(order - 1). Order 2 with step h gives {1/h, -2/h, 1/h}; order 1
                // gives {-1, 1}.
                double m = ((order % 2 != 0 ? -1 : 1) / RealMath.Pow(step, order - 1));
                int j;
                for (j = 0; j <= order; j++)
                {
                    b[j] = m;
                    m *= (double)(j - order) / (j + 1);
                }
                B = new BandedMatrix(b, mesh.Count - order, order + 1, true);
                if (Info.BaseOrder % 2 == 0)
                    H = B;
                else
                {
                    // H's coefficients are the negated step times running sums of b. Order 2 gives
                    // {-1, 1}; order 1 gives {step}.
                    step = -step;
                    double bk = 0;
                    double[] a = new double[order];
                    for (j = 0; j < order; j++)
                        a[j] = step * (bk += b[j]);
                    H = new BandedMatrix(a, mesh.Count - order, order, true);
                }
            }

            private void PrepareNonuniformBH(OrderedMesh mesh, int order)
            {
                int count = mesh.Count;
                int bandWidth = order + 1;
                // B
                double[] a;
                if (order == 1)
                {
                    a = new double[] { -1, 1 };
                    B = new BandedMatrix(a, count - 1, bandWidth, true);
                }
                else
                {
                    a = new double[bandWidth * (count - 1)];
                    int pa = 0, k = 0;
                    for (; k < count - 1; k++)
                    {
                        // First level: row k holds the first divided difference of cell k, -1/d
                        // and 1/d with d = Distance(k + 1, k). Rows lie bandWidth = order + 1
                        // apart, so a[pa + order] is entry j - 1 of row k + 1.
                        a[pa] = -(a[pa + 1] = 1 / mesh.Distance(k + 1, k));
                        pa += bandWidth;
                    }
                    int step;
                    // Each level replaces row k by the difference of rows k + 1 and k, scaled by
                    // step over the span of the nodes involved. Rows are updated in place in
                    // ascending k, so row k + 1 is still at the previous level when row k reads
                    // it. Reversing the loop would mix levels.
                    for (step = 2; step < order; step++)
                    {
                        pa = k = 0;
                        for (; k < count - step; k++)
                        {
                            double m = step / mesh.Distance(k + step, k);
                            a[pa++] *= -m;
                            for (int j = 1; j < step; j++)
                            {
                                a[pa] = (a[pa + order] - a[pa]) * m;
                                pa++;
                            }
                            a[pa] = a[pa + order] * m;
                            pa += bandWidth - step;
                        }
                    }
                    // The last level takes a plain difference without dividing by a distance. This
                    // matches the uniform branch, which divides by step^(order - 1) rather than
                    // step^order. For order 2 and equal cells h the rows come out as 1/h, -2/h,
                    // 1/h, the same as there.
                    pa = k = 0;
                    for (; k < count - order; k++)
                    {
                        a[pa] = -a[pa];
                        pa++;
                        for (int j = 1; j < order; j++)
                        {
                            a[pa] = a[pa + order] - a[pa];
                            pa++;
                        }
                        a[pa] = a[pa + order];
                        pa++;
                    }
                    B = new BandedMatrix(a, count - order, bandWidth, false);
                }

                if (Info.BaseOrder % 2 == 0)
                    H = B;
                else
                {
                    count -= order;
                    double[] h = new double[count * order];
                    // With order 1, B is the single shared row {-1, 1}, so a zero step keeps pb on
                    // that row for every k.
                    int ph = 0, pb = 0, step = (order == 1) ? 0 : bandWidth;
                    for (int k = 0; k < count; k++)
                    {
                        double m = 0;
                        for (int j = 0; j < order; j++)
                            h[ph++] = mesh.Distance(k + j, k + j + 1) * (m += a[pb + j]);
                        pb += step;
                    }
                    H = new BandedMatrix(h, count, order, false);
                }
            }

            private void PrepareA(SymBandedMatrix A, CalculationMode mode)
            {
                // A must have H's row count and at least H.BandWidth - 1 bands. An empty A has
                // nothing to fill.
                if (A.NRows != H.NRows || A.BandWidth < H.BandWidth - 1)
                    throw new ArgumentException("Incorrect matrix dimensions");
                if (A.NRows == 0)
                    return;
                if (Info.Mesh.Uniform)
                    PrepareUniformA(A);
                else
                    PrepareNonuniformA(A, mode);
            }

            private void PrepareUniformA(SymBandedMatrix A)
            {
                int order = H.BandWidth - 1;
                int order2 = 2 * order - 1;
                // Here order is H.BandWidth - 1, which for odd BaseOrder is one less than for
                // even. scale = (-1)^order/(2·order - 1)!. For order 2 and step h, scale is 1/6
                // and the sampled values are (2h)^3/6 and h^3/6.
                double scale = (1 - 2 * (order & 1)) / RealMath.Factorial(order2);
                double step = Info.Mesh.AverageStep;
                RealPointer pt1 = A.Entries.Pointer(), pt2 = H.Entries.Pointer(0, -1);
                int j;
                for (j = 0; j < order; j++)
                {
                    VectorAlgebra.Add(pt1, pt2, RealMath.Pow((order - j) * step, order2) * scale, j + 1);
                    pt2.Previous();
                }
                for (j = order; j > 0; j--)
                {
                    pt1.Value = VectorMetrics.InnerProduct(pt1, pt2, j);
                    pt1.Next();
                }
            }

            private void PrepareNonuniformA(SymBandedMatrix A, CalculationMode mode)
            {
                int order = B.BandWidth - 1;
                switch (order)
                {
                    case 1:
                        // Orders 1 and 2 use closed forms. Higher orders depend on the mode, and
                        // any mode other than Gauss or Recursive takes the fast path.
                        Calculate1(A); break;
                    case 2:
                        Calculate2(A); break;
                    default:
                        switch (mode)
                        {
                            case CalculationMode.Gauss:
                                if (!CalculateGauss(A, order))
                                    CalculateRecursive(A, order);
                                break;
                            case CalculationMode.Recursive:
                                CalculateRecursive(A, order); break;
                            default:
                                CalculateFast(A, order); break;
                        }
                        break;
                }
            }

            private void Calculate1(SymBandedMatrix A)
            {
                OrderedMesh mesh = Info.Mesh;
                int count = B.NRows;
                RealPointer pa = A.Entries.Pointer(0, A.BandWidth);
                for (int i = 0; i < count; i++)
                {
                    // For order 1, A is diagonal with the cell lengths; nodes 0, 1, 3 give 1 and
                    // 2. Rows are BandWidth entries apart, diagonal first.
                    pa.Value = mesh.Distance(i + 1, i);
                    pa.Next();
                }
            }

            private void Calculate2(SymBandedMatrix A)
            {
                OrderedMesh mesh = Info.Mesh;
                int shift = A.BandWidth - 1;
                int count = B.NRows;
                double b1, b2;
                RealPointer pa = A.Entries.Pointer();
                b1 = mesh.Distance(1, 0) / 6;
                for (int i = 1; i <= count; i++)
                {
                    b2 = mesh.Distance(i + 1, i) / 6;
                    // The diagonal is (d_{i-1} + d_i)/3 and the off-diagonal is d_i/6, with d_i
                    // the length of cell i. Equal cells h give 2h/3 and h/6.
                    pa.Value = (b1 + b2) * 2;
                    pa.Next();
                    pa.Value = b2;
                    pa.Shift(shift);
                    b1 = b2;
                }
            }

            private void CalculateFast(SymBandedMatrix A, int m)
            {
                OrderedMesh mesh = Info.Mesh;
                int aBandWidth = A.BandWidth;
                // A Toeplitz B stores a single row, so a zero stride reuses it for every row.
                int bBandWidth = B.Toeplitz ? 0 : m + 1;
                int m2 = (2 * m) - 1;
                int count = B.NColumns;
                int hCount = B.NRows;
                // premul = (-1)^m/(2m - 1)!; for m = 3 it is -1/120.
                double premul = (1 - 2 * (m & 1)) / RealMath.Factorial(m2);
                RealPointer pa = A.Entries.Pointer(), pb = B.Entries.Pointer();
                int j = 1, k, p = 0, pda;
                pda = 0;
                // The first phase adds B's coefficients into A, weighted by premul·Distance(j, i +
                // shift)^(2m - 1). The second phase replaces A's entries by inner products with
                // B's rows.
                for (; j < count; j++)
                {
                    int shift = Math.Max(j - m, 0);
                    k = j - shift;
                    if (shift > 0)
                    {
                        p += bBandWidth;
                        pda += aBandWidth;
                    }
                    pb.Reset(p + k, m);
                    int i = 0;
                    for (; i < k; i++)
                    {
                        pa.Reset(pda + i, aBandWidth - 1);
                        VectorAlgebra.Add(pa, pb, RealMath.Pow(mesh.Distance(j, i + shift), m2) * premul,
                            Math.Min(i + 1, hCount - shift));
                    }
                }
                j = hCount;
                pda = p = 0;
                while (j > 0)
                {
                    pa.Reset(pda, 1);
                    pb.Reset(p, 1);
                    int m2e = Math.Min(m, j);
                    int i = 0;
                    while (i < m2e)
                    {
                        pa.Value = VectorMetrics.InnerProduct(pa, pb, m - i);
                        i++;
                        pa.Next();
                        pb.Shift(bBandWidth);
                    }
                    j--;
                    pda += aBandWidth;
                    p += bBandWidth;
                }
            }

            private bool CalculateGauss(SymBandedMatrix A, int m)
            {
                GaussQuadrature quad;
                try
                {
                    // Degree 2m - 2 covers the product of two pieces of degree m - 1. An
                    // ArgumentException here means no rule could be built, and the caller then
                    // falls back to the recursive method.
                    quad = new GaussQuadrature(2 * m - 2);
                }
                catch (ArgumentException)
                {
                    return false;
                }

                OrderedMesh mesh = Info.Mesh;
                int cno = quad.NodesNumber;
                int meshSize = mesh.Count - 1;
                int hCount = B.NRows;
                int m2 = 2 * m;
                double[] nodes = new double[m2];
                double[] values = new double[m + 1];
                int k, l, r, j;
                double a1, a2, a3;
                RealPointer pa;
                pa = A.Entries.Pointer();
                for (k = 1 - m; k < hCount; k++)
                {
                    l = k + m - 1;
                    for (j = 0; j < m2; j++)
                        nodes[j] = mesh.Distance(Math.Min(Math.Max(k + j, 0), meshSize), l);
                    quad.SetInterval(nodes[m - 1], nodes[m]);
                    a3 = 1 / (quad.Scale * 2);
                    for (r = 0; r < cno; r++)
                    {
                        a1 = quad.Node(r);
                        // The values come from a two-term recursion over the knots, starting from
                        // a single nonzero entry. values[m] is never written, so it stays zero and
                        // acts as the zero term past the last function.
                        values[m - 1] = a3;
                        for (j = 2; j <= m; j++)
                        {
                            values[m - j] = 0;
                            l = m - j;
                            for (; l < m; l++)
                            {
                                a2 = values[l + 1];
                                values[l] = a2 + (a1 - nodes[l]) * (values[l] - a2) / (nodes[l + j] - nodes[l]);
                            }
                        }
                        // Calculate the inner product
                        // and accumulate it to A matrix
                        a1 = quad.Weight(r);
                        // Only functions that have a row in A, from max(k, 0) to hCount - 1, are
                        // accumulated. Writing starts at the diagonal, so only the upper triangle
                        // is filled.
                        int hLimit = Math.Min(k + m, hCount);
                        l = Math.Max(k, 0);
                        for (; l < hLimit; l++)
                        {
                            a2 = a1 * values[l - k];
                            pa.Reset(A.Pos(l, l), 1);
                            j = l;
                            while (j < hLimit)
                            {
                                pa.Add(a2 * values[j - k]);
                                j++;
                                pa.Next();
                            }
                        }
                    }
                    // Row k gets its last contribution from the cell handled in this iteration,
                    // because later k only touch rows from k + 1 on. Only now can its entries be
                    // scaled by the support widths. Negative k have no row of their own.
                    if (k >= 0)
                    {
                        a2 = nodes[m] - nodes[0];
                        int hLimit = Math.Min(k + m, hCount);
                        pa.Reset(A.Pos(k, k), 1);
                        l = k;
                        while (l < hLimit)
                        {
                            pa.Mul(a2 * (nodes[l - k + m] - nodes[l - k]));
                            l++;
                            pa.Next();
                        }
                    }
                }
                return true;
            }

            private void CalculateRecursive(SymBandedMatrix A, int m)
            {
                OrderedMesh mesh = Info.Mesh;
                int meshSize = mesh.Count - 1;
                // Arrays to store intermediate data
                double[] rscale = new double[(meshSize - 1) * m];
                // resulting divided differences
                int k, j, l, band, r;
                double a1, a2;
                BandedMatrix w, w1;         // Divided difference matrices
                double[] values, values1;   // Data from these matrices
                int pos, pos1, pa, pa0, pos2, pos3;
                // Create store matrix for divided differences
                BandedMatrix[] store = new BandedMatrix[m];
                store[0] = new BandedMatrix(meshSize, meshSize, 0, m - 1);
                for (j = 1; j < m; j++)
                    store[j] = new BandedMatrix(meshSize - j + 1, meshSize - j + 1, j, m - 1);
                // Calculate accumulative multiple 
                double scale = m;
                // scale = m·C(2m - 1, m - 1); for m = 3 it is 3·4·5/2 = 30.
                for (j = 1; j < m; j++)
                    scale = scale * (m + j) / j;
                // Bring all divided differences in the form f[x,x_{k+1}] of intermediate memory
                w = store[0];
                values = (double[])w.Entries.Data;
                band = w.BandWidth;
                pos = w.LowerWidth;
                w1 = store[1];
                values1 = (double[])w1.Entries.Data;
                pos1 = w1.BandWidth;
                pos2 = w1.LowerWidth;
                for (k = 0; k < meshSize; k++)
                {
                    a2 = 1 / (mesh.Distance(k + 1, k) * scale);
                    values[pos] = values1[pos2] = a2;
                    pos += band;
                    pos2 += pos1;
                }
                // next units
                for (int step = 2; ; step++)
                {
                    for (k = 0; k <= meshSize - step; k++)
                    {
                        pa0 = (k * m) - 1;
                        w1 = store[0];
                        values1 = (double[])w1.Entries.Data;
                        pos3 = w1.BandWidth;
                        pos2 = k * pos3 + w1.LowerWidth;
                        values1[pos2] = a2 = values1[pos2 + --pos3];
                        for (j = 1; j < step; j++)
                        {
                            // rscale keeps, for start node k, the ratio of the distance to node k
                            // + j over the distance to node k + step, at slot k·m - 1 + j. The
                            // ratios are read again below, in the pass for the next store.
                            rscale[pa0 + j] = a1 = mesh.Distance(k + j, k) / mesh.Distance(k + step, k);
                            pos2++;
                            values1[pos2] = (a2 = values1[pos2 + pos3]) + a1 * (values1[pos2] - a2);
                        }
                        for (l = 1; l < step; l++)
                        {
                            r = Math.Min(l - 1, k);
                            w = store[l - 1];
                            values = (double[])w.Entries.Data;
                            band = w.BandWidth;
                            pos = k * band + w.LowerWidth - r;
                            w1 = store[l];
                            values1 = (double[])w1.Entries.Data;
                            pos3 = w1.BandWidth;
                            pos2 = k * pos3 + w1.LowerWidth - r;
                            pos3--;
                            pa = pa0 + l;

                            for (j = -r; j <= 0; j++)
                            {
                                values1[pos2] = (a2 = values1[pos2 + pos3]) +
                                    values[pos] + rscale[pa + j] * (values1[pos2] - a2);
                                pos++;
                                pos2++;
                            }
                            pos++;
                            r = Math.Min(step - 1, (meshSize - l) - k);
                            for (j = 1; j <= r; j++)
                            {
                                values1[pos2] = (a2 = values1[pos2 + pos3]) +
                                    values[pos] + rscale[pa0 + j] * (values1[pos2] - a2);
                                pos++;
                                pos2++;
                            }
                        }
                    }
                    // There is no store[m], so on the last step the propagation into the next
                    // store is skipped.
                    if (step == m)
                        break;
                    w = store[step - 1];
                    values = (double[])w.Entries.Data;
                    band = w.BandWidth;
                    pos = w.LowerWidth;
                    w1 = store[step];
                    values1 = (double[])w1.Entries.Data;
                    pos1 = w1.BandWidth;
                    pos2 = w1.LowerWidth;
                    for (k = 0; k <= meshSize - step; k++)
                    {
                        pa0 = k * m - 1;
                        values1[pos2] = values[pos] + values[pos];
                        r = Math.Min(step - 1, (meshSize - step) - k);
                        for (j = 1; j <= r; j++)
                        {
                            a1 = values[pos + j * band - j + 1];
                            values1[pos2 + j] = (a2 = values[pos + j + 1] +
                                a1 + rscale[pa0 + j] * (values[pos + j * band - j] - a1));
                            values1[pos2 + j * pos1 - j] = a2;
                        }
                        pos += band;
                        pos2 += pos1;
                    }
                }
                // For the finale kernel the parent store matrix is already 
                // formed in the intermediate case, so...
                w = store[m - 1];
                values = (double[])w.Entries.Data;
                band = w.BandWidth;
                pos = w.LowerWidth;
                // This method is reached only for m >= 3, so store[m - 1] is a different matrix
                // from store[0]. store[0] is no longer read, and its storage is reused here for
                // the support widths x_{j+m} - x_j.
                values1 = (double[])store[0].Entries.Data;
                r = meshSize - m;
                for (j = 0; j <= r; j++)
                    values1[j] = mesh.Distance(j + m, j);
                // All data for matrix A have been prepaired,
                // so...
                RealPointer pa1 = A.Entries.Pointer();
                for (k = 0; k <= r; k++)
                {
                    pa0 = k * m - 1;
                    a1 = values1[k];
                    pa1.Reset(A.Pos(k, k), 1);
                    // The diagonal entry is twice the stored value times the squared width of
                    // support k. Off-diagonal entries use the widths of both supports.
                    pa1.Value = 2 * values[pos] * a1 * a1;
                    l = Math.Min(m - 1, (meshSize - m) - k);
                    for (j = 1; j <= l; j++)
                    {
                        a2 = values[pos + j * band - j + 1];
                        pa1.Next();
                        pa1.Value = (values[pos + j + 1] + a2 + rscale[pa0 + j] *
                            (values[pos + j * band - j] - a2)) * a1 * values1[k + j];
                    }
                    pos += band;
                }
            }
            #endregion
        }
        #endregion
    }
}
