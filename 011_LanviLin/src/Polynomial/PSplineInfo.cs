using System;
using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;
using Bravania.Matrices;
using Bravania.Util;

namespace LanviLin.Polynomial 
{
	/// <summary>
	/// Contructor information for polynomial splines.
	/// </summary>
	[Serializable]
	public sealed class PSplineInfo : PolynomialSplineInfo
	{
        /// <summary>
        /// The spline's grid type.
        /// </summary>
		private OrderedMesh mesh;

        /// <summary>
        /// Constructs a classical polynomial spline dependent on a grid of a specified type.
        /// </summary>
        /// <param name="mesh">The spline grid.</param>
        /// <param name="degree">The common degree that the spline cells share. Use (degree + 1) for the cell order;</param>
        /// <remarks><paramref name="degree"/> must be odd and two times the <b>kernelOrder</b>.</remarks>
		public PSplineInfo(OrderedMesh mesh, int degree)
			: this(mesh, degree + 1, (degree + 1) / 2)
		{ }
        /// <summary>
        /// Constructs a polynomial spline information with specified configuration.
        /// </summary>
        /// <param name="mesh">The spline grid.</param>
        /// <param name="baseOrder">The cell bas eorder.</param>
        /// <param name="kernelOrder">The kernel order.</param>
        /// <remarks><paramref name="kernelOrder"/> must be a divisor of <paramref name="baseOrder"/>.</remarks>
		public PSplineInfo(OrderedMesh mesh, int baseOrder, int kernelOrder)
			: base(baseOrder, kernelOrder)
		{
			this.mesh = mesh;
		}

        /// <summary>
        /// The ordered spline grid.
        /// </summary>
		public override OrderedMesh Mesh
		{
			get { return mesh; }
		}

        /// <summary>
        /// The size of the polynomial data array.
        /// </summary>
		public override int DataSize
		{
			// Each of the Count - 1 intervals holds BaseOrder coefficients, and a final block
			// holds KernelOrder. For 5 nodes and degree 3 (BaseOrder 4, KernelOrder 2) the size is
			// 4 * 4 + 2 = 18.
			get { return (mesh.Count - 1) * BaseOrder + KernelOrder; }
		}
        /// <summary>
        /// Creates a new approximation workspace for this <b>SplineInfo</b>.
        /// </summary>
        public override ApproximatorWorkspace NewWorkspace(IReduction reduction)
        {
            return new Workspace(this, reduction);
        }

        /// <summary>
        /// Method used to generate the norm derivative matrix.
        /// </summary>
        /// <remarks>
        /// If source and target overlap, make sure index1 lies between index2 and 
        /// index2 + size - degree - 1 where size is the number of source entries related 
        /// to a single divided difference and degree is the degree of the spline.
        /// </remarks>
        protected override void CalculateDerivative(double[] source, int index1, int step1, double[] target, int index2, int step2)
        {
            OrderedMesh mesh = Mesh;
            int sections = mesh.Count - 1;
            double scale = mesh.Reduction.Scale;
            int degree = BaseOrder - 1;
            // Differentiating drops one coefficient per section. The source therefore advances
            // BaseOrder entries and the target BaseOrder - 1, for example 4 and 3 for cubic cells.
            for (int i = 0; i < sections; i++)
            {
                RealMath.DifferentiatePolynomial(source, index1, step1, target, index2, step2, scale, degree);
                index1 += (degree + 1) * step1;
                index2 += degree * step2;
            }
            // The trailing KernelOrder block is differentiated too, unless it is a constant
            // (KernelOrder 1), which leaves no coefficients.
            if ((degree = KernelOrder - 1) > 0)
                RealMath.DifferentiatePolynomial(source, index1, step1, target, index2, step2, scale, degree);
        }
        /// <summary>
        /// Method used to generate the norm antiderivative matrix.
        /// </summary>
        protected override void CalculateAntiderivative(double[] source, int index1, int step1, double[] target, int index2, int step2, double a0)
        {
            OrderedMesh mesh = Mesh;
            int sections = mesh.Count - 1;
            double scale = mesh.Reduction.Scale;
            int degree = BaseOrder;
            // Integrating adds one coefficient per section, so the source advances BaseOrder
            // entries and the target BaseOrder + 1.
            for (int i = 0; i < sections; i++)
            {
                RealMath.IntegratePolynomial(source, index1, step1, target, index2, step2, a0, scale, degree);
                // The next section starts its antiderivative at this section's value at its right
                // node, so the pieces join continuously.
                a0 = RealMath.PolynomialValue(target, index2, step2, mesh.Distance(i + 1, i), degree);
                index1 += degree * step1;
                index2 += (degree + 1) * step2;
            }
            // The trailing block takes the integration constant left by the last section.
            RealMath.IntegratePolynomial(source, index1, step1, target, index2, step2, a0, scale, KernelOrder);
        }

        /// <summary>
        /// Converts a polynomial stored as array in the monomial basis to this norm.
        /// </summary>
        /// <remarks>This method will have <i>worst case</i> complexity <b>Theta(n^2)</b>, where <i>n</i> is the
        /// spline degree. In the <i>best case</i> the complexity is <b>Omega(n)</b>.</remarks>
        public static void ToNewton(IOrderedMesh mesh, int startNode, double[] data, int degree, double[] newton)
        { if (newton != data) Array.Copy(data, 0, newton, 0, degree + 1);
            // When data and newton are the same array the copy above is skipped, and the
            // conversion runs in place.
            if (mesh.Uniform)
                ToNewton(mesh.AverageStep, degree, newton);
            else
                for (int i = 1; i <= degree; i++)
                {
                    // j runs downward so that newton[j - 1] still holds the lower-order difference
                    // when entry j is updated. After pass i, entry j is the order-i divided
                    // difference over nodes startNode + j - i to startNode + j.
                    for (int j = degree; j >= i; j--)
                    {
                        int col = startNode + j;
                        newton[j] = (newton[j] - newton[j - 1]) / mesh.Distance(col, col - i);
                    }
                }
        }
        /// <summary>
        /// Converts a polynomial stored as array in the monomial basis to this norm at a uniform grid.
        /// </summary>
        /// <param name="step">The grid step size.</param>
        /// <param name="degree">The polynomial's global degree.</param>
        /// <param name="newton">The polynomial basis array.</param>
        private static void ToNewton(double step, int degree, double[] newton)
        {
            // On a uniform grid with step h, nodes j and j - i are i * h apart. Example with
            // degree 2 and values (1, 2, 4): pass 1 gives (1, 1/h, 2/h), and pass 2 gives (1, 1/h,
            // 1/(2h²)).
            for (int i = 1; i <= degree; i++)
            {
                int j;
                double dt = step * i;
                for (j = degree; j >= i; j--)
                    newton[j] = (newton[j] - newton[j - 1]) / dt;
            }
        }
        /// <summary>
        /// Converts a polynomial stored in the Newton basis to Taylor coefficients at a given point.
        /// </summary>
        /// <param name="mesh">The spline grid.</param>
        /// <param name="startNode">The first node of the polynomial.</param>
        /// <param name="newton">The polynomial basis array.</param>
        /// <param name="degree">The polynomial's global degree.</param>
        /// <param name="teilor">The array for the Taylor coeffs.</param>
        /// <param name="x">The expansion point relative to the first node.</param>
        public static void ToTaylor(IOrderedMesh mesh, int startNode, double[] newton, int degree, double[] teilor, double x)
        {
            // This is a Horner-style expansion from the highest Newton coefficient down. u is the
            // offset of node n from x.
            teilor[degree] = newton[degree];
            int n = degree;
            while (n-- > 0)
            {
                int k;
                double u = mesh.Distance(startNode + n, startNode) - x;
                teilor[n] = newton[n] - u * teilor[n + 1];
                for (k = n + 1; k < degree; k++)
                    teilor[k] = (k - n) * teilor[k] - u * teilor[k + 1];
                // The factor (k - n) accumulates k!, so teilor[k] ends as the k-th derivative at x
                // rather than the k-th Taylor coefficient. For degree 2, teilor[2] = 2 *
                // newton[2].
                teilor[degree] *= degree - n;
            }
        }
        /// <summary>
        /// Recalculates Taylor coefficients at a point shifted by a given distance.
        /// </summary>
        /// <param name="degree">The polynomial's global degree.</param>
        /// <param name="p">The array for the given coeffs.</param>
        /// <param name="q">The array of Taylor coeffs.</param>
        /// <param name="count">The number of 1st generation Taylor coeffs.</param>
        /// <param name="x">The shift distance.</param>
        public static void RecalculateTaylor(double[] p, int degree, double[] q, int count, double x)
        {
            // q[i] is the sum over j >= i of p[j] * x^(j - i) / (j - i)!, so p and q hold
            // derivatives at two points x apart. Example with p = (1, 2, 3), degree 2, x = 1: q[0]
            // = 1 + 2 + 1.5 = 4.5 and q[1] = 2 + 3 = 5.
            for (int i = 0; i < count; i++)
            {
                int j;
                double u = 1.0, v = 0.0;
                j = i;
                while (j <= degree)
                {
                    v += p[j] * u;
                    j++;
                    // u is built up step by step as x^(j - i) / (j - i)!.
                    u *= x / (j - i);
                }
                // q[i] is written only after p[i..degree] was read, and later passes read only p[i
                // + 1..]. Because of this, p and q may be the same array, as CalcLocalDFL uses
                // them.
                q[i] = v;
            }
        }


        /// <summary>
        /// Creates a polynomial interpolation spline with respect to another spline grid.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <param name="mesh">The spline gridt.</param>
        /// <param name="source">The source vector.</param>
        /// <returns></returns>
        public static Spline CreateSpline(int degree, OrderedMesh mesh, RealVector source)
        {
            return CreateSpline(new PSplineInfo(mesh, degree), source, 0.0, null);
        }
        /// <summary>
        /// Creates a polynomial spline.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <param name="mesh">The spline gridt.</param>
        /// <param name="source">The source vector.</param>
        /// <param name="epsilon">The regularization parameter.</param>
        /// <returns></returns>
        public static Spline CreateSpline(int degree, OrderedMesh mesh, RealVector source, double epsilon)
        {
            return CreateSpline(new PSplineInfo(mesh, degree), source, epsilon, null);
        }
        /// <summary>
        /// Creates a polynomial spline.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <param name="mesh">The spline gridt.</param>
        /// <param name="source">The source vector.</param>
        /// <param name="epsilon">The regularization parameter.</param>
        /// <param name="weights">The norm weights.</param>
        /// <returns></returns>
        public static Spline CreateSpline(int degree, OrderedMesh mesh, RealVector source, double epsilon, RealVector weights)
        {
            return CreateSpline(new PSplineInfo(mesh, degree), source, epsilon, weights);
        }

        /// <summary>
        /// Private class that encapsulates the polynomial spline approximation workspace functionality.
        /// </summary>
        private sealed class Workspace : PolynomialSplineInfo.Workspace
        {
            /// <summary>
            /// Radial basis function information.
            /// </summary>
            private PSplineInfo info;
            /// <summary>
            /// Staorge for the positional coefficients in the Taylor basis.
            /// </summary>
            private double[] work;
            /// <summary>
            /// The derivative index to calculate. Zero for value.
            /// </summary>
            private int derivative;
            /// <summary>
            /// Specifies whether derivatives can be calculated.
            /// </summary>
            /// <remarks>
            /// <b>true</b> if the given reduction is a UnivariateDimensionReduction.
            /// </remarks>
            private bool derivativeAllowed;
            /// <summary>
            /// scale stays 1 when the reduction is not univariate; derivatives are refused in that
            /// case anyway.
            /// </summary>
            private double scale = 1.0;

            /// <summary>
            /// Creates an approximation workspace for a <nobr><b>PSplineInfo</b></nobr>.
            /// </summary>
            /// <param name="info">Radial basis function information.</param>
            /// <param name="reduction">The multivariate reduction in use.</param>
            public Workspace(PSplineInfo info, IReduction reduction)
                : base(reduction)
            {
                this.info = info;
                // work holds factors for derivative orders 1 and up. Order 1 needs the most
                // entries, BaseOrder - 1 (indices 0 to BaseOrder - 2).
                this.work = new double[info.BaseOrder - 1];
                this.derivativeAllowed = reduction is UnivariateReduction;
                if (derivativeAllowed)
                    scale = ((UnivariateReduction)reduction).Scale;
            }
            /// <summary>
            /// The information object describing the approximator.
            /// </summary>
            public override PolynomialSplineInfo Info
            {
                get { return info; }
            }

            /// <summary>
            /// Prepares for function evaluation at a given cell.
            /// </summary>
            /// <param name="count">The total number of cells in the mesh.</param>
            public override void Prepare(int count)
            {
                // derivative is reset before positioning because PreparePosition shifts the window
                // by it.
                derivative = 0;
                PreparePosition();
            }
            /// <summary>
            /// Prepares for calculation of a global functional.
            /// Must be called after the point is shifted to its unshifted position.
            /// </summary>
            /// <param name="f">Additional information object.</param>
            /// <param name="count">The total number of cells in the mesh.</param>
            public override void Prepare(object f, int count)
            {
                // The functional must be a boxed int giving the derivative order.
                if (!(f is int)) throw UnsupportedFunctionalException();
                PrepareDerivative((int)f);
                PreparePosition();
            }
            /// <summary>
            /// Selects a derivative specified by a given partial derivative index.
            /// </summary>
            /// <param name="index">
            /// Differential index to specify the partial derivaative.
            /// Zero <nobr>(0)</nobr> is function value.
            /// </param>
            private void PrepareDerivative(int index)
            {
                // If the order is unchanged, the factors already in work are reused.
                if (index == derivative) return;
                if (index == 0)
                {
                    derivative = 0;
                    return;
                }
                int degree = info.BaseOrder - 1;
                if (index < 0 || index > degree) throw new ArgumentException("Derivative index is out of range");
                if (!derivativeAllowed) throw new NotSupportedException("Incompatible reduction for derivative calculation");
                int i;
                // work[i] = scale^index * (index + i)! / i!, the factor the index-th derivative
                // puts on coefficient index + i. For index 2 and scale 1 this gives 2, 6, 12, ...
                double dx = scale;
                for (i = 2; i <= index; i++)
                    dx *= i * scale;
                work[0] = dx;
                for (i = 1; i <= degree - index; i++)
                    work[i] = dx = dx * (index + i) / i;
                derivative = index;
            }
            /// <summary>
            /// Selects an interval in the Taylor basis corresponding to a uniform n-grid mesh.
            /// </summary>
            private void PreparePosition()
            {
                // Cell 0 and cell Count take KernelOrder coefficients, and inner cells take
                // BaseOrder starting at BaseOrder * (node - 1). With 5 nodes, BaseOrder 4 and
                // KernelOrder 2, cell 0 covers [0, 2), cell 3 covers [8, 12), and cell 5 covers
                // [16, 18).
                int node = CellIndex;
                if (node == 0)
                {
                    StartIndex = 0;
                    Size = info.KernelOrder;
                }
                else
                {
                    int cs = info.BaseOrder;
                    StartIndex = cs * (node - 1);
                    Size = node == info.Mesh.Count ? info.KernelOrder : cs;
                }
                // The lowest coefficients vanish under differentiation, so the window skips that
                // many.
                if (derivative != 0)
                {
                    StartIndex += derivative;
                    Size -= derivative;
                }
            }

            /// <summary>
            /// Calculates the value of the polynomial in its cell.
            /// </summary>
            /// <param name="data">The polynomial basis array.</param>
            /// <param name="index">Index of the first entry corresponding to a given cell.</param>
            /// <param name="step">The step between consecutive cell entries.</param>
            /// <returns>The value of the polynomial in its cell.</returns>
            public override double Calculate(double[] data, int index, int step)
            {
                double v = CellPoint;
                int n = Size - 1;
                if (derivative == 0)
                    return RealMath.PolynomialValue(data, index, step, v, n);
                // This is Horner's scheme from the highest remaining coefficient, with each
                // coefficient weighted by its factor in work.
                index += n * step;
                double f = data[index] * work[n];
                while (n-- > 0)
                    f = f * v + data[index -= step] * work[n];
                return f;
            }

            /// <summary>
            /// Calculates the polynomial data array.
            /// </summary>
            /// <param name="source">The positional array.</param>
            /// <param name="target">The polynomial data array.</param>
            /// <param name="lambda">The Lagrange multipliers.</param>
            public override void CalculateData(RealVector source, RealVector target, RealVector lambda)
            {
                int size = info.DataSize;
                target.Assign(0.0, size);
                // CalcDFL reads and overwrites entries that CalcDFG has accumulated, so DFG must
                // run first on the cleared array.
                CalcDFG(lambda, target);
                CalcDFL(source, target);

                int degree = info.BaseOrder;
                double dy = 1.0;
                RealPointer dataPtr = target.Pointer();
                // This divides entry i of every block by i!; entries 0 and 1 stay as they are
                // since 0! = 1! = 1. The count covers positions i, i + BaseOrder, ... below size.
                // For example, size 18, BaseOrder 4 and i = 2 touch positions 2, 6, 10 and 14.
                for (int i = 2; i < degree; i++)
                {
                    dy /= i;
                    dataPtr.Reset(i, degree);
                    VectorAlgebra.Mul(dataPtr, dy, (size + degree - i - 1) / degree);
                }
            }
            /// <summary>
            /// Calculates the DFG part of the data array.
            /// </summary>
            /// <param name="lambda">The Lagrange multipliers.</param>
            /// <param name="target">The polynomial data array.</param>
            private void CalcDFG(RealVector lambda, RealVector target)
            {
                OrderedMesh mesh = info.Mesh;
                BandedMatrix a = MatrixB;
                RealArray body = a.Entries;
                int woff = a.Toeplitz ? 0 : a.BandWidth;

                int degree = info.BaseOrder;
                // Here kernelOrder means BaseOrder - KernelOrder, not the KernelOrder property.
                int kernelOrder = degree - info.KernelOrder;
                int count = mesh.Count - 1;

                RealPointer target_index = target.Pointer(degree - 1, -1);
                RealPointer multiplier_index = lambda.Pointer();

                int start, col, diag, test, bodydex;
                int maxDiag = a.NRows;
                double product, dt;
                int minusone = kernelOrder % 2 == 0 ? 1 : -1;
                for (start = 0, bodydex = 0; start < count; start++)
                {
                    // The first rows have fewer than kernelOrder preceding nodes, so fewer
                    // multipliers contribute.
                    diag = Math.Min(start + 1, kernelOrder);
                    for (col = 0; col < diag; col++)
                    {
                        product = body.InnerProduct(bodydex - col, woff - 1, multiplier_index, Math.Min(diag - col, maxDiag)) * minusone;
                        dt = mesh.Distance(start, start - col);
                        // This adds product * dt^test / test! for test = 0 to kernelOrder - 1. For
                        // example, dt = 2 adds product, 2 product, 2 product.
                        for (test = 0; test < kernelOrder; test++)
                        {
                            target_index.Add(product);
                            product *= dt / (test + 1);
                            target_index.Next();
                        }
                        target_index.Shift(-kernelOrder);
                    }
                    // Once the full band is reached, each row starts one multiplier later, and one
                    // fewer row remains in the band.
                    if (diag == kernelOrder)
                    {
                        bodydex += woff - 1;
                        maxDiag--;
                        multiplier_index.Next();
                    }
                    target_index.Shift(-degree);
                    bodydex++;
                }
            }
            /// <summary>
            /// Calculates the DFL part of the data array.
            /// </summary>
            /// <param name="source">The source vector.</param>
            /// <param name="target">The polynomial data array.</param>
            private void CalcDFL(RealVector source, RealVector target)
            {
                OrderedMesh mesh = info.Mesh;
                int degree = info.BaseOrder;
                int kernelOrder = degree - info.KernelOrder;
                // taylor needs 2 * kernelOrder entries because RecalculateTaylor reads up to index
                // 2 * kernelOrder - 1.
                double[] taylor = new double[2 * kernelOrder];
                double[] b = new double[kernelOrder];
                int count = mesh.Count;
                RealPointer sdest = source.Pointer();

                // With at least 2 * kernelOrder coefficients per block, the source values go
                // straight to entry BaseOrder - 2 * kernelOrder of each block.
                if (degree >= 2 * kernelOrder)
                    VectorAlgebra.Assign(target.Pointer(degree - 2 * kernelOrder, degree), sdest, count);
                // A window of one node needs no local correction.
                if (kernelOrder == 1) return;
                RealPointer tdest = target.Pointer(degree - kernelOrder, 1);
                int k, start = 1;
                // The windows have kernelOrder nodes, and the last step is shortened so the final
                // window ends at the last node. With 7 nodes and kernelOrder 3, windows start at
                // 0, 3 and 4.
                for (k = 0; start > 0; k += start)
                {
                    CalcLocalDFL(sdest, tdest, kernelOrder, degree, mesh, k, taylor, b);
                    start = Math.Min(kernelOrder, count - kernelOrder);
                    sdest.Shift(start);
                    tdest.Shift(start * degree);
                    count -= start;
                }
            }
            /// <summary>
            /// Local building block of a data array for a given kernel degree.
            /// </summary>
            /// <param name="pf">The positional array.</param>
            /// <param name="df">The polynomial data array (UPPER CASE).</param>
            /// <param name="m">The kernel polynomia degree.</param>
            /// <param name="mm">The spline degree.</param>
            /// <param name="mesh">The spline grid.</param>
            /// <param name="node">The starting node.</param>
            /// <param name="p">Auxiliary storage buffer.</param>
            /// <param name="r">Auxiliary storage buffer.</param>
            private void CalcLocalDFL(RealPointer pf, RealPointer df, int m, int mm, OrderedMesh mesh, int node, double[] p, double[] r)
            {
                // This loads the m - 1 entries before df, in reverse order, into p[m - 1] down to
                // p[1]. p[0] then takes the source value.
                VectorAlgebra.Assign(p, m - 1, -1, df.Body, df.Index - df.Step, -df.Step, m - 1);
                p[0] = pf.Value;
                // The first node's value is taken exactly, so its residual is zero.
                r[0] = 0.0;
                int i, j;
                for (i = 1; i < m; i++)
                {
                    VectorAlgebra.Assign(p, m, 1, df.Body, df.Index, df.Step, m);
                    // This shifts the local expansion to the next node in place. r[i] is then the
                    // mismatch between the source value there and the shifted value p[0].
                    RecalculateTaylor(p, 2 * m - 1, p, m, mesh.Distance(node + i, node + i - 1));
                    r[i] = pf.Next().Value - p[0];
                    df.Shift(mm - m + 1);
                    for (j = 1; j < m; j++)
                    {
                        df.Value = p[j];
                        df.Next();
                    }
                }
                df.Shift(-mm * (m - 1));
                // The residuals are turned into divided differences in place over the window's
                // nodes.
                ToNewton(mesh, node, r, m - 1, r);
                p[m] = 0.0;
                int k, l;
                for (k = 0; k < m; k++)
                {
                    // This evaluates the residual polynomial's derivatives at node k and adds
                    // orders m - 1 down to 1 into the entries just before df.
                    ToTaylor(mesh, node, r, m - 1, p, mesh.Distance(node + k, node));
                    for (l = m - 1; l > 0; l--)
                        df.Previous().Add(p[l]);
                    df.Shift(mm + m - 1);
                }
            }
        }
    }
}
