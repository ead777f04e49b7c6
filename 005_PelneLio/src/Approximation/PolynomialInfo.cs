using System;
using Bravania.Util;
using Bravania.Matrices;
using PelneLio.Transformation;
namespace PelneLio.Approximation {
	/// <summary>
	/// <c>PolynomialInfo</c> represents information about multivariate polynomial approximation.
	/// </summary>
	[Serializable]
	public sealed class PolynomialInfo : IApproximatorInfo {
		/// <summary>
		/// Coefficients and basis values follow the monomial order of NextIndex: the constant term
		/// first, then all degree 1 terms, then degree 2, and so on.
		/// </summary>
		private IReduction reduction;
		private int degree;
		private int size;

		/// <summary>
		/// Constructs an instance of <c>PolynomialInfo</c>.
		/// </summary>
		/// <param name="reduction">The reduction.</param>
		/// <param name="degree">The degree of the polynomial.</param>
		public PolynomialInfo(IReduction reduction, int degree) {
			this.reduction = reduction;
			this.degree = degree;
			// One slot per monomial of degree up to degree in ReducedDimension variables; DataSize
			// and WindowSize both return this number.
			size = Count(reduction.ReducedDimension, degree);
		}

		/// <value>The polynomial degree used for regression and counted from zero.</value>
		public int Degree {
			get {
				return degree;
			}
		}

		/// <value>The reduction applied to all points for their orthogonalization and the dimension reduction.</value>
		public IReduction DefaultReduction {
			get {
				return reduction;
			}
		}

		/// <value>The number of doubles accompanying each coordinate.</value>
		public int DataSize {
			get {
				return size;
			}
		}

		/// <value>The window size used in calculation of data.</value>
		public int WindowSize {
			get {
				return size;
			}
		}

		/// <summary>
		/// Creates a workspace to use in approximator calculations.
		/// </summary>
		/// <param name="reduction">The reduction to apply before calculations. If it is <c>null</c>, then <c>DefaultReduction</c> is used.</param>
		/// <returns>A new instance of <c>ApproximatorWorkspace</c>.</returns>
		public ApproximatorWorkspace NewWorkspace(IReduction reduction) {
			return new Workspace(this, reduction);
		}

		private sealed class Workspace: ApproximatorWorkspace {
			private PolynomialInfo info;
			private double[] valueBase;
			private int[] indexer;

			public Workspace(PolynomialInfo info, IReduction reduction): base(reduction) {
				this.info = info;
				valueBase = new double[info.DataSize];
				// ValueBase touches the indexer only when there are more than dimension + 1 terms,
				// which takes degree 2 or more. For degree 0 or 1 the indexer stays null.
				if (info.degree > 1)
					indexer = new int[Point.Length];
				StartIndex = 0;
				Size = info.DataSize;
			}

			public override void Prepare(int count) {
				// The count argument is not used. The basis is evaluated once at Point with
				// multiple 1, so Calculate reduces to an inner product.
				ValueBase(Point, 0, Point.Length, valueBase, 0, 1, indexer, 1, valueBase.Length);
			}

			public override double Calculate(double[] data, int index, int step) {
				// The value is the sum of each monomial value times its coefficient, with the
				// coefficients read from data at the given stride.
				return VectorMetrics.InnerProduct(valueBase, 0, 1, data, index, step, valueBase.Length);
			}
		}

		/// <summary>
		/// Represents an incremental algorithm of calculation of the best approximator depending on given points and values
		/// </summary>
		/// <remarks>
		/// The main method is <a href="#Process">Process</a>. User data are loaded into the algorithm by a couple of calls
		/// <pre>
		/// NextRow() -&gt; store elements of a row vector in this vector -&gt; ProcessRow()
		/// </pre>
		/// See also details in the description of <a href="../Mining/LEASTSQUARES.html">LeastSquares</a>
		/// </remarks>
		[Serializable]
		public sealed class Regression: Approximation.Regression {
			private PolynomialInfo info;
			private int[] indexer;

			/// <summary>
			/// Constructs a regression algorithm.
			/// </summary>
			/// <param name="reduction">The reduction used for orthogonalization of points and dimension reduction.</param>
			/// <param name="degree">The polynomial degree used for regression.</param>
			/// <param name="nSolutions">The total number of vector-valued function arising in the solution.</param>
			public Regression(IReduction reduction, int degree, int nSolutions): this(new PolynomialInfo(reduction, degree), nSolutions) {
			}
			/// <summary>
			/// Constructs a regression algorithm.
			/// </summary>
			/// <param name="info">The information required by PolynomialInfo.Regression.</param>
			/// <param name="nSolutions">The total number of vector-valued function arising in the solution.</param>
			public Regression(PolynomialInfo info, int nSolutions): base(info.DefaultReduction.ReducedDimension) {
				this.info = info;
				// As in Workspace, the indexer is only needed from degree 2 on.
				if (info.degree > 1)
					indexer = new int[ReducedDimension];
				this.Fitter = new PelneLio.Mining.LeastSquares.Fitter(info.DataSize, nSolutions);
			}

			public override IApproximatorInfo Info {
				get {
					return info;
				}
			}
			public override void Process(double[] reducedPoint, int pos, RealPointer values, double weight) {
				var row = NextRow();
				var data = (double[])((RealArray)row.Body).Data;
				var index = row.StartIndex;
				// A row holds DataSize basis values followed by NSolutions target values, all
				// scaled by weight.
				ValueBase(reducedPoint, pos, ReducedDimension, data, index, 1, indexer, weight, info.DataSize);
				if (Fitter.NSolutions > 0)
					VectorAlgebra.Assign(data, index + info.DataSize, 1, values.Body, values.Index, values.Step, weight, Fitter.NSolutions);
				ProcessRow();
			}
			public override Solution Complete() {
				// Fitter is cleared after fitting, so Process must not be called on this instance
				// after Complete.
				var roots = Fitter.Fit();
				Fitter = null;
				indexer = null;
				var n = roots.FittingErrors.Length;
				// No fitting errors means no solutions, and then the returned Solution carries a
				// null Approximator.
				var approximator = n == 0 ? null : new Approximator(info, (double[])roots.Solutions.Body.Data, n, true);
				return new Solution(approximator, roots);
			}
		}
		/// <summary>
		/// Calculates the dimension of space of a multivariate polynomial with fixed degree.
		/// </summary>
		/// <param name="dimension">The dimension of space created by variables of the polynomial.</param>
		/// <param name="degree">The degree of the polynomial.</param>
		/// <returns>The number of monomials of degree up to <c>degree</c> with nonzero coefficients.</returns>
		/// <remarks>
		/// If <paramref name="dimension"></paramref> is zero or <paramref name="degree"></paramref> is negative, then the result is zero.
		/// </remarks>
		public static int Count(int dimension, int degree) {
			if (dimension < 0)
				throw new ArgumentException("Negative dimension");
			if (degree < 0 || dimension == 0)
				return 0;
			// Builds the binomial coefficient C(dimension + degree, dimension). Step i yields
			// C(degree + i, i), so every division is exact. For dimension 2 and degree 2: 1*3/1 =
			// 3, then 3*4/2 = 6.
			var count = 1;
			for (var i = 1; i <= dimension; ++i)
				count = count*(degree + i)/i;
			return count;
		}
		/// <summary>
		/// Generates the ascending sequence of polynomial multi-indices.
		/// </summary>
		/// <param name="indexer">The array to store the multi-indices. The array length is the polynomial dimension.</param>
		/// <param name="dimension">The length of valid part of <c>indexer</c>.</param>
		/// <remarks>
		/// A polynomial multi-index is a vector of nonnegative integers. The sequence of indices is generated so that a degree of corresponding monomial is smaller than or equal to the degree of the next monomial.
		/// </remarks>
		public static void NextIndex(int[] indexer, int dimension) {
			// Advances to the next multi-index in graded order; within one total degree, weight
			// moves from earlier to later coordinates. For three variables the degree 2 run is
			// [2,0,0], [1,1,0], [1,0,1], [0,2,0], [0,1,1], [0,0,2], followed by [3,0,0].
			if (dimension <= 0)
				return;
			dimension--;
			// The last coordinate is emptied. Its value plus one goes to the slot right after the
			// rightmost earlier coordinate that can give up one unit, so [1,0,1] becomes [0,2,0].
			var degree = indexer[dimension] + 1;
			if (dimension > 0) {
				var i = dimension;
				indexer[i] = 0;
				while (i-- > 0)
					if (indexer[i] > 0) {
						indexer[i]--;
						indexer[i + 1] = degree;
						return;
					}
			}
			// Reached when no earlier coordinate is nonzero. The current degree is then exhausted,
			// and the next degree starts with everything on the first coordinate. With one
			// variable this gives x, x^2, x^3 and so on.
			indexer[0] = degree;
		}
		/// <summary>
		/// Calculates the value of multivariate power monomial with the specified multi-index.
		/// </summary>
		/// <param name="point">The point in dimension <c>dimension</c> used for monomial calculations.</param>
		/// <param name="pos">The beginning of coordinates of the point.</param>
		/// <param name="indexer">The polynomial multi-index.</param>
		/// <param name="dimension">The number of meaningful indices.</param>
		/// <param name="multiple">The multiple of the monomial.</param>
		/// <returns>The value of the specified monomial with the specified multiple at the given point.</returns>
		public static double Monomial(double[] point, int pos, int[] indexer, int dimension, double multiple) {
			if (dimension <= 0 || multiple == 0)
				return 0;
			int degree;
			for (var i = 0; i < dimension; ++i)
				if ((degree = indexer[i]) != 0)
					multiple *= RealMath.Pow(point[pos + i], degree);
			return multiple;
		}

		/// <summary>
		/// Calculates polynomial values in given point containing the specified number of polynomial terms defined by a sequence of multi-indices.
		/// </summary>
		/// <param name="point">The point to calculate values in.</param>
		/// <param name="pos">The beginning of coordinates of the point.</param>
		/// <param name="dimension">The dimension of the point.</param>
		/// <param name="data">The array of doubles to receive the values.</param>
		/// <param name="index">The position to store the values in the array.</param>
		/// <param name="step">The step of moving in the array.</param>
		/// <param name="indexer">An array of integers with length equal to <c>dimension</c> used for exponents calculation.</param>
		/// <param name="multiple">The multiple of each element of the basis.</param>
		/// <param name="count">The number of values to calculate.</param>
		/// <remarks>
		/// The calculation follows the sequence of multi-indices returned by <a href="#NextIndex">NextIndex</a>.
		/// </remarks>
		public static void ValueBase(double [] point, int pos, int dimension, double[] data, int index, int step, int[] indexer, double multiple, int count) {
			if (count <= 0)
				return;
			// Only the constant term receives multiple directly. Every other term is a product
			// built from it, so each value carries exactly one factor of multiple.
			data[index] = multiple;
			if (count == 1)
				return;
			if (count <= dimension + 1) {
				// Up to dimension + 1 terms means only the constant and linear terms. The first
				// count - 1 coordinates times multiple fill the rest, and the indexer is not
				// touched.
				VectorAlgebra.Assign(data, index + step, step, point, pos, 1, multiple, count - 1);
				return;
			}
			// A degree d monomial whose lowest variable is i equals x_i times a degree d - 1
			// monomial that uses only variables i and later. Those monomials form a tail of the
			// previous degree block starting at indexer[i], so each term costs one multiplication
			// of an earlier term.
			Array.Clear(indexer, 0, dimension);
			var i = dimension - 1;
			int j = 1, min = 0;
			while (j < count) {
				// Wrapping past the last variable starts a new degree, and min marks where the
				// previous degree block ends.
				if (++i == dimension) {
					i = 0;
					min = j;
				}
				int k = indexer[i];
				// Copies the tail of the previous block from indexer[i] up to min, cut short when
				// count is reached. For two variables and count 6 this yields 1, x0, x1, x0^2,
				// x0*x1, x1^2.
				var l = Math.Min(count - j, min - k);
				VectorAlgebra.Assign(data, index + j * step, step, data, index + k * step, step, point[pos + i], l);
				// Records where this degree's x_i block begins; the next degree takes its tail
				// from here.
				indexer[i] = j;
				j += l;
			}
		}
		/// <summary>
		/// Calculates the first derivative of polynomial values in given point containing the specified number of polynomial terms.
		/// </summary>
		/// <param name="point">The point to calculate values in.</param>
		/// <param name="pos">The beginning of coordinates of the point.</param>
		/// <param name="dimension">The dimension of the point.</param>
		/// <param name="data">The array of doubles to receive the values.</param>
		/// <param name="index">The position to store the values in the array.</param>
		/// <param name="step">The step of moving in the array.</param>
		/// <param name="indexer">An array of integers with length equal to <c>dimension</c> used for exponents calculation.</param>
		/// <param name="derivativeIndex">The index of the polynomial variable to calculate the derivative at.</param>
		/// <param name="multiple">The multiple of each element of the basis.</param>
		/// <param name="count">The number of values to calculate.</param>
		/// <remarks>
		/// The calculation follows the sequence of multi-indices returned by <a href="#NextIndex">NextIndex</a>. The values of derivative are added to the values in <c>data</c>.
		/// </remarks>
		public static void AddFirstDerivative(double [] point, int pos, int dimension, double[] data, int index, int step, int[] indexer, int derivativeIndex, double multiple, int count) {
			if (derivativeIndex < 0 || derivativeIndex >= dimension)
				throw new ArgumentException("Incorrect derivative index");
			// After the decrement, count is the number of non-constant terms. The constant term
			// has a zero derivative, so its slot is skipped.
			if (count-- <= 1 || multiple == 0)
				return;
			index += step;
			if (count <= dimension) {
				// The derivative of x_d is 1, so only slot d changes, and only if it lies within
				// the requested terms.
				if (derivativeIndex < count)
					data[index + derivativeIndex * step] += multiple;
				return;
			}
			Array.Clear(indexer, 0, dimension);
			while (count-- > 0) {
				NextIndex(indexer, dimension);
				int degree;
				// The derivative of x^a along x_d is a_d times x^(a - e_d). The exponent is
				// lowered for the Monomial call and restored before NextIndex reads the indexer
				// again.
				if ((degree = indexer[derivativeIndex]) != 0) {
					indexer[derivativeIndex]--;
					data[index] += Monomial(point, pos, indexer, dimension, multiple * degree);
					indexer[derivativeIndex]++;
				}
				index += step;
			}
		}
		/// <summary>
		/// Calculates the first derivative of polynomial values in given point containing the specified number of polynomial terms.
		/// </summary>
		/// <param name="point">The point to calculate values in.</param>
		/// <param name="pos">The beginning of coordinates of the point.</param>
		/// <param name="dimension">The dimension of the point.</param>
		/// <param name="data">The array of doubles to receive the values.</param>
		/// <param name="index">The position to store the values in the array.</param>
		/// <param name="step">The step of moving in the array.</param>
		/// <param name="indexer">An array of integers with length equal to <c>dimension</c> used for exponents calculation.</param>
		/// <param name="multiples">The linear operator applied to gradient for calculation of derivatives, its length is equal to <c>dimension</c>.</param>
		/// <param name="count">The number of values to calculate.</param>
		/// <remarks>
		/// The calculation follows the sequence of multi-indices returned by <a href="#NextIndex">NextIndex</a>. The values of derivative are added to the values in <c>data</c>.
		/// </remarks>
		public static void AddFirstDerivative(double[] point, int pos, int dimension, double[] data, int index, int step, int[] indexer, double[] multiples, int count) {
			// The multiples form a linear combination of partial derivatives, so each term
			// receives the sum over i of multiples[i] times the i-th partial derivative.
			if (count-- <= 1)
				return;
			index += step;
			if (count <= dimension) {
				// Linear terms have constant partial derivatives, so slot i just gains
				// multiples[i].
				VectorAlgebra.Add(data, index, step, multiples, 0, 1, 1, count);
				return;
			}
			Array.Clear(indexer, 0, dimension);
			while (count-- > 0) {
				NextIndex(indexer, dimension);
				var sum = 0.0;
				for (var i = 0; i < dimension; ++i) {
					double m;
					if ((m = multiples[i]) != 0) {
						int degree;
						if ((degree = indexer[i]) != 0) {
							// Lowered and restored as in the other overload, so NextIndex
							// continues from an unchanged multi-index.
							indexer[i]--;
							sum += Monomial(point, pos, indexer, dimension, m*degree);
							indexer[i]++;
						}
					}
				}
				data[index] += sum;
				index += step;
			}
		}
		/// <summary>
		/// Computes the least squares solution defining the regression approximation in terms of a <a href="REDUCEDMESH.html">ReducedMesh</a>.
		/// </summary>
		/// <param name="reduction">The reduction used for dimension reduction.</param>
		/// <param name="points">The points to use for approximation.</param>
		/// <param name="values">The values at the specified points.</param>
		/// <param name="degree">The polynomial degree.</param>
		/// <param name="reductionAccuracy">The parameter controlling the dimensionality of the solution; the more <c>reductionAccuracy</c>, the greater dimensionality.</param>
		/// <returns>The solution of the corresponding least squares problem.</returns>
		public static Solution BuildRegression(IReduction reduction, ReducedMesh points, RealVectorCollection values, int degree, double reductionAccuracy) {
			// The dimension of values sets how many solutions are fitted together.
			var regression = new Regression(reduction, degree, values.Dimension);
			regression.ReductionAccuracy = reductionAccuracy;
			return regression.Build(points, values);
		}
		/// <summary>
		/// Computes the least squares solution defining the regression approximation.
		/// </summary>
		/// <param name="reduction">The reduction used for mesh orthogonalization.</param>
		/// <param name="points">The points to use for approximation.</param>
		/// <param name="values">The values at the specified points.</param>
		/// <param name="degree">The polynomial degree.</param>
		/// <param name="reductionAccuracy">The parameter controlling the dimensionality of the solution; the more <c>reductionAccuracy</c>, the greater dimensionality.</param>
		/// <returns>The solution of the corresponding least squares problem.</returns>
		public static Solution BuildRegression(IReduction reduction, IRealVectorCollection points, IRealVectorCollection values, int degree, double reductionAccuracy) {
			var regression = new Regression(reduction, degree, values.Dimension);
			regression.ReductionAccuracy = reductionAccuracy;
			return regression.Build(points, values);
		}
		/// <summary>
		/// Computes the least squares solution defining the regression approximation.
		/// </summary>
		/// <param name="reduction">The reduction used for mesh orthogonalization.</param>
		/// <param name="vectors">The vectors with defined properly splitter.</param>
		/// <param name="splitter">The splitter to split the specified vectors into subsets of points and values.</param>
		/// <param name="degree">The polynomial degree.</param>
		/// <param name="reductionAccuracy">The parameter controlling the dimensionality of the solution; the more <c>reductionAccuracy</c>, the greater dimensionality.</param>
		/// <returns>The solution of the corresponding least squares problem.</returns>
		public static Solution BuildRegression(IReduction reduction, IRealVectorCollection vectors, RealVectorSplitter splitter, int degree, double reductionAccuracy) {
			var regression = new Regression(reduction, degree, splitter.Dimension(1));
			regression.ReductionAccuracy = reductionAccuracy;
			return regression.Build(vectors, splitter);
		}
	}
}
