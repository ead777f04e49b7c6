using System;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Util;


namespace LanviLin.Polynomial
{
	/// <summary>
	/// Base info for B-splines with extrapolation support.
	/// </summary>
	[Serializable]
	public sealed class BSplineInfo : PolynomialSplineInfo
	{

		/// <summary>
		/// Creates a B-spline info
		/// consisting of cardinal B-splines of given degree
		/// on the specified mesh.
		/// </summary>
		/// <remarks>
		/// This is common way to specify the spline basis.
		/// </remarks>
		/// <param name="mesh">mesh to use</param>
		/// <param name="degree">nonnegative spline degree</param>
		public BSplineInfo(OrderedMesh mesh, int degree)
			: this(mesh, degree + 1,
				   (degree + 1) / 2, true) { }

		/// <summary>
		/// Creates a B-spline info
		/// consisting of cardinal B-splines of given degree
		/// on the specified mesh
		/// with optional extrapolation.
		/// </summary>
		/// <remarks>
		/// This is common way to specify the spline basis.
		/// </remarks>
		/// <param name="mesh">mesh to use</param>
		/// <param name="degree">nonnegative spline degree</param>
		/// <param name="extrapolate">extrapolation flag</param>
		public BSplineInfo(OrderedMesh mesh, int degree, bool extrapolate)
			: this(mesh, degree + 1,
				   (degree + 1) / 2, extrapolate) { }

		/// <summary>
		/// Creates a B-spline info
		/// consisting of cardinal B-splines of given base order
		/// and polynomials of given degree
		/// on the specified mesh.
		/// </summary>
		/// <param name="mesh">mesh to use</param>
		/// <param name="baseOrder">B-spline order</param>
		/// <param name="kernelOrder">polynomial kernel order</param>
		public BSplineInfo(OrderedMesh mesh, int baseOrder, int kernelOrder)
			: this(mesh, baseOrder, kernelOrder, true) { }

		/// <summary>
		/// Creates a B-spline info
		/// consisting of cardinal B-splines of given base order
		/// and polynomials of given degree
		/// on the specified mesh
		/// with optional extrapolation.
		/// </summary>
		/// <param name="mesh">mesh to use</param>
		/// <param name="baseOrder">B-spline order</param>
		/// <param name="kernelOrder">polynomial kernel order</param>
		/// <param name="extrapolate">extrapolation flag</param>
		public BSplineInfo(
			OrderedMesh mesh, int baseOrder,
			int kernelOrder, bool extrapolate)
			: base(baseOrder, kernelOrder)
		{
			// The mesh is wrapped once here. All later calculations use extendedMesh, while Mesh
			// exposes only its inner ordered mesh.
			this.extendedMesh = new ExtendedMesh(mesh);
			// Without extrapolation the end polynomial blocks get no coefficients, so DataSize and
			// every index offset leave them out. With the degree constructors, degree 3 gives base
			// order 4 and kernel order 2.
			this.extrapolationOrder = extrapolate ? kernelOrder : 0;
			this.extrapolate = extrapolate;
		}

		private ExtendedMesh extendedMesh;

		/// <inheritdoc />
		public override OrderedMesh Mesh
		{
			get { return extendedMesh.InnerMesh; }
		}

		/// <summary>
		/// The underlying extended mesh.
		/// The type of this mesh is reduced to ordered mesh
		/// in the <see cref="Mesh"/> protperty.
		/// </summary>
		public ExtendedMesh ExtendedMesh
		{
			get { return extendedMesh; }
		}

		private int extrapolationOrder;
		private bool extrapolate;

		/// <summary>
		/// Returns kernel extrapolation order,
		/// which is equal to the polynomial kernel degree and
		/// the number of flanking cells through which
		/// the extrapolation is possible.
		/// </summary>
		/// <remarks>
		/// If this info does not extrapolate the spline value,
		/// the extrapolation order is zero.
		/// </remarks>
		public int ExtrapolationOrder
		{
			get { return extrapolationOrder; }
		}

		/// <inheritdoc />
		public override PolynomialSplineInfo NewInfo(int delta)
		{
			BSplineInfo bSplineInfo = (BSplineInfo)base.NewInfo(delta);
			// The compound assignment runs only when extrapolate is true, because ||
			// short-circuits. A non-extrapolating info keeps order zero, and a negative result is
			// clamped to zero.
			if (!bSplineInfo.extrapolate
				|| (bSplineInfo.extrapolationOrder += delta) < 0)
			{
				bSplineInfo.extrapolationOrder = 0;
			}
			return bSplineInfo;
		}

		/// <inheritdoc />
		public override int DataSize
		{
			get
			{
				// Data layout: extrapolationOrder left polynomial coefficients, then Count +
				// BaseOrder - 2 B-spline coefficients, then extrapolationOrder right polynomial
				// coefficients. Example: 10 nodes, base order 4 and order 2 give 10 + 2 + 4 = 16.
				return extendedMesh.Count
					+ BaseOrder - 2 + extrapolationOrder * 2;
			}
		}

		/// <inheritdoc />
		public override ApproximatorWorkspace
			NewWorkspace(IReduction reduction)
		{
			return new Workspace(this, reduction);
		}

		/// <inheritdoc />
		protected override void CalculateDerivative(
			double[] source, int index1, int step1,
			double[] target, int index2, int step2)
		{
			ExtendedMesh mesh = extendedMesh;
			double scale = mesh.Reduction.Scale;
			// The left polynomial block of degree + 1 coefficients becomes degree coefficients. A
			// negative degree means there is no end block at all.
			int degree = extrapolationOrder - 1;
			if (degree > 0)
			{
				RealMath.DifferentiatePolynomial(source, index1, step1,
					target, index2, step2, scale, degree);
				index1 += (degree + 1) * step1;
				index2 += degree * step2;
			}
			else if (degree == 0)
			{
				// A constant end polynomial has an empty derivative, so its single coefficient is
				// only skipped.
				index1 += step1;
			}
			degree = BaseOrder - 1;
			// Reads Count + BaseOrder - 2 coefficients and writes one fewer. The two offset
			// updates below advance by exactly these amounts.
			Differentiate(mesh, 0, mesh.Count, source, index1, step1,
				target, index2, step2, scale, degree);
			degree += mesh.Count - 2;
			index1 += (degree + 1) * step1;
			index2 += degree * step2;
			degree = extrapolationOrder - 1;
			if (degree > 0)
			{
				RealMath.DifferentiatePolynomial(source, index1, step1,
					target, index2, step2, scale, degree);
			}
		}

		/// <inheritdoc />
		protected override void CalculateAntiderivative(
			double[] source, int index1, int step1,
			double[] target, int index2, int step2, double a0)
		{
			// One cell of the integrated spline needs BaseOrder + 1 coefficients.
			double[] work = new double[BaseOrder + 1];
			ExtendedMesh mesh = extendedMesh;
			double scale = mesh.Reduction.Scale;
			int count = mesh.Count;
			int order;
			if (extrapolate)
			{
				order = extrapolationOrder;
				// Integrates the left polynomial with a0 as its constant: order coefficients in,
				// order + 1 out.
				RealMath.IntegratePolynomial(source, index1, step1,
					target, index2, step2, a0, scale, order);
				index1 += order * step1;
				index2 += (order + 1) * step2;
			}
			order = BaseOrder;
			// Produces Count + BaseOrder - 1 coefficients, the first of them zero.
			Integrate(mesh, 0, count, source, index1, step1,
				target, index2, step2, scale, order);
			// The value is taken from a copy, because CalculateValue overwrites its array.
			VectorAlgebra.Assign(work, 0, 1, target, index2, step2, order + 1);
			a0 -= CalculateValue(mesh, 1, 0, order, work);
			order += count - 1;
			// Adding one constant to every B-spline coefficient shifts the whole function by that
			// constant, since B-splines sum to one. This makes the antiderivative equal a0 at the
			// start of cell 1.
			VectorAlgebra.Add(target, index2, step2, a0, order);
			index1 += (order - 1) * step1;
			index2 += order * step2;
			if (!extrapolate)
			{
				return;
			}
			order = BaseOrder;
			// Copies the last BaseOrder + 1 coefficients. Both sides walk backwards, so their
			// order is kept.
			VectorAlgebra.Assign(work, order, -1,
				target, index2 - step2, -step2, order + 1);
			// The right polynomial starts from the value at the end of the last inner cell, so the
			// pieces join continuously.
			a0 = CalculateValue(mesh, count - 1,
				mesh.Distance(count - 1, count - 2), order, work);
			RealMath.IntegratePolynomial(source, index1, step1,
				target, index2, step2, a0, scale, extrapolationOrder);
		}

		/// <summary>
		/// Sample workspace for B-spline calculation.
		/// </summary>
		private sealed class Workspace : PolynomialSplineInfo.Workspace
		{

			/// <summary>
			/// Creates a new workspace
			/// with the given spline info and reduction.
			/// </summary>
			/// <param name="info">info to represent</param>
			/// <param name="reduction">reduction to use for approximation</param>
			public Workspace(BSplineInfo info, IReduction reduction)
				: base(reduction)
			{
				this.info = info;
				// Holds BaseOrder basis values in mode 2, or a scratch copy of coefficients in
				// mode 1.
				work = new double[info.BaseOrder];
			}


			private BSplineInfo info;


			/// <inheritdoc />
			public override PolynomialSplineInfo Info
			{
				get { return info; }
			}


			private double[] work;
			/// <summary>
			/// -1 until Prepare runs. Mode 0 is an end polynomial, 1 runs De Boor on each call, and
			/// 2 takes an inner product with precomputed basis values.
			/// </summary>
			private int calculationMode = -1;


			public override void Prepare(int count)
			{
				int cellIndex = CellIndex;
				// Cells 0 and count lie outside the mesh and use the end polynomial blocks.
				if (cellIndex == 0)
				{
					Size = info.extrapolationOrder;
					StartIndex = 0;
					calculationMode = 0;
				}
				else if (cellIndex == count)
				{
					Size = info.extrapolationOrder;
					StartIndex = info.DataSize - Size;
					calculationMode = 0;
				}
				else
				{
					Size = info.BaseOrder;
					// The BaseOrder coefficients that affect cell i start i - 1 places past the
					// left block.
					StartIndex = info.extrapolationOrder + CellIndex - 1;
					// When count > 1 the basis is computed once here, so each Calculate is only an
					// inner product.
					if (count > 1)
					{
						CalculateBase(info.extendedMesh, CellIndex,
							CellPoint, Size - 1, work);
						calculationMode = 2;
					}
					else
					{
						calculationMode = 1;
					}
				}
			}


			public override void Prepare(object f, int count)
			{
				// Only functional 0 is accepted, and it must be a boxed int. A zero of another
				// numeric type also throws.
				if (!(f is int && (int)f == 0))
				{
					throw UnsupportedFunctionalException();
				}
				Prepare(count);
			}


			public override double Calculate(
				double[] data, int index, int step)
			{
				switch (calculationMode)
				{
					case 0:
						return RealMath.PolynomialValue(
							data, index, step, CellPoint, Size - 1);
					case 1:
						// Copied because CalculateValue overwrites its array.
						VectorAlgebra.Assign(work, 0, 1,
							data, index, step, Size);
						return CalculateValue(info.extendedMesh,
							CellIndex, CellPoint, Size - 1, work);
					default:
						return VectorMetrics.InnerProduct(
							data, index, step, work, 0, 1, Size);
				}
			}

			public override void CalculateData(
				RealVector source, RealVector target, RealVector lambda)
			{
				int count = info.DataSize;
				// Writes straight into the target's backing array when it has one. Otherwise a
				// temporary array is filled and then assigned.
				if (target.Body is DoubleArray)
				{
					target.EnsureLength(count);
					CalculateData(source, (double[])((DoubleArray)target.Body).Data,
						target.StartIndex, target.IncrementStep, lambda);
				}
				else
				{
					double[] data = new double[count];
					CalculateData(source, data, 0, 1, lambda);
					target.Assign(data, count);
				}
			}

			private void CalculateData(
				RealVector source, double[] data, int index, int step, RealVector lambda)
			{
				ExtendedMesh mesh = info.extendedMesh;
				int count = mesh.Count;
				int baseOrder = info.BaseOrder;
				// Example: base order 4 gives m2 = 2 and m = 1, base order 3 gives m2 = 1 and m =
				// 1, base order 2 gives m2 = 1 and m = 0.
				int m2 = baseOrder / 2;
				int m = baseOrder - m2 - 1;
				double[] point = new double[3 * m + 1];
				double[] coef = new double[2 * (m + 1)];
				index += info.extrapolationOrder * step;
				// Lambda is padded with m zeros on each side. The index then steps back to the
				// first zero.
				VectorAlgebra.Assign(data, index, step, 0, m);
				index += m * step;
				VectorAlgebra.Assign(data, index, step,
					lambda.Body, lambda.StartIndex, lambda.IncrementStep,
					lambda.Length);
				VectorAlgebra.Assign(data,
					index + lambda.Length * step, step, 0, m);
				index -= m * step;
				if (m2 > 0)
				{
					for (int i = 0; i < m2; i++)
					{
						// Each pass integrates in place, raising the degree by one and adding one
						// coefficient. After the loop m = baseOrder - 1. In-place use works
						// because each source value is read before its slot is written.
						Integrate(mesh, 0, count, data, index, step,
							data, index, step, 1, ++m);
					}
					if (baseOrder == 2 * m2)
					{
						// An even base order takes ModifyOdd. Here point serves as the coefficient
						// buffer and coef as the work buffer.
						ModifyOdd(source.Pointer(), mesh, data, index, step,
							point, coef);
					}
					else
					{
						ModifyEven(source.Pointer(), mesh, data, index, step,
							point, coef);
					}
				}
				// m2 is reused as the extrapolation order.
				m2 = info.extrapolationOrder;
				if (m2 > 0)
				{
					if (baseOrder == 2)
					{
						// For linear B-splines each end polynomial is the constant copied from the
						// first or last coefficient. Only one slot per side is written.
						data[index - step] = data[index];
						index += count * step;
						data[index] = data[index - step];
					}
					else
					{
						VectorAlgebra.Assign(
							point, 0, 1, data, index, step, baseOrder);
						// Writes the Taylor coefficients at the start of cell 1 into the left
						// block.
						Extrapolate(mesh, 1, 0, m2,
							data, index - m2 * step, step, point, coef);
						// Moves index to the first slot of the right block.
						index += (count + baseOrder - 2) * step;
						VectorAlgebra.Assign(point, 0, 1,
							data, index - baseOrder * step, step, baseOrder);
						Extrapolate(mesh, count - 1, mesh.Distance(count - 1, count - 2), m2,
							data, index, step, point, coef);
					}
				}
			}

			private void ModifyOdd(RealPointer f, ExtendedMesh mesh,
								   double[] data, int index, int step,
								   double[] coef, double[] work)
			{
				int cardinality = info.BaseOrder / 2;
				// With cardinality 1, base order 2, the coefficients are simply the function
				// values at the nodes.
				if (cardinality == 1)
				{
					VectorAlgebra.Assign(data, index, step,
						f.Body, f.Index, f.Step, mesh.Count);
				}
				else
				{
					int m = coef.Length;
					int n = mesh.Count + info.BaseOrder - 2;
					// The first block takes (n - 1) % m + 1 entries so that the rest splits into
					// full blocks of m. Example: n = 10 and m = 4 give 2, 4, 4.
					int j = (n - 1) % m + 1;
					int offset = 0;
					while (n > 0)
					{
						VectorAlgebra.Assign(coef, 0, 1,
							data, index, step, m);
						// The correction is computed from m coefficients, but only j of them are
						// added.
						CalculateCorrection(f, mesh, offset, cardinality,
							coef, work);
						VectorAlgebra.Add(data, index, step,
							coef, 0, 1, 1, j);
						offset += j;
						f.Shift(j);
						index += j * step;
						n -= j;
						j = m;
					}
				}
			}

			private void ModifyEven(RealPointer f, ExtendedMesh mesh,
									double[] data, int index, int step,
									double[] coef, double[] work)
			{
				int m = coef.Length - 1;
				int degree = info.BaseOrder;
				int cardinality = (degree + 1) / 2;
				int n = mesh.Count + degree - 2;
				int j = (n - 1) % m + 1;
				int offset = 0;
				while (n > 0)
				{
					VectorAlgebra.Assign(coef, 0, 1, data, index, step, m);
					// The block is raised to degree BaseOrder before the correction and
					// differentiated back after it.
					Integrate(mesh, offset, cardinality, coef, 0, 1, coef, 0, 1,
							  1, degree);
					CalculateCorrection(f, mesh, offset, cardinality,
						coef, work);
					Differentiate(mesh, offset, cardinality, coef, 0, 1, coef, 0, 1,
								  1, degree);
					VectorAlgebra.Add(data, index, step,
						coef, 0, 1, 1, j);
					offset += j;
					f.Shift(j);
					index += j * step;
					n -= j;
					j = m;
				}
			}

			private void Extrapolate(
				ExtendedMesh mesh, int cell, double point,
				int count, double[] data, int index, int step,
				double[] coef, double[] work)
			{
				int m = info.BaseOrder - 1;
				double scale = 1;
				int k = 0;
				for (; ; )
				{
					// Copied each time because CalculateValue overwrites work.
					VectorAlgebra.Assign(work, 0, 1, coef, 0, 1, m + 1);
					// Coefficient k is the k-th derivative divided by k!, and scale runs 1, 1, 2,
					// 6. Example: count 3 writes the value, the first derivative and half the
					// second derivative.
					data[index] = CalculateValue(mesh,
						cell, point, m, work) / scale;
					if (++k == count)
					{
						break;
					}
					// Turns m + 1 coefficients into m, so the degree falls by one per step.
					Differentiate(mesh, cell - 1, 2,
						coef, 0, 1, coef, 0, 1, 1, m--);
					scale *= k;
					index += step;
				}
			}

			private void CalculateCorrection(
				RealPointer f, ExtendedMesh mesh,
				int index, int m, double[] coef, double[] work)
			{
				OrderedMesh inner = mesh.InnerMesh;
				// coef and work need at least 2m entries. Values are evaluated with degree 2m - 1.
				int d = 2 * m;
				for (int i = 0; i < m - 1; i++)
				{
					VectorAlgebra.Assign(work, 0, 1, coef, i, 1, d);
					// Residuals are taken at the starts of cells index + 1 through index + m - 1.
					coef[i] = f.Value - CalculateValue(mesh,
						index + i + 1, 0, d - 1, work);
					f.Next();
				}
				VectorAlgebra.Assign(work, 0, 1, coef, m - 2, 1, d);
				// The last residual is taken at the end of cell index + m - 1.
				coef[m - 1] = f.Value - CalculateValue(mesh,
					index + m - 1,
					inner.Distance(index + m - 1, index + m - 2),
					d - 1, work);
				// Expansion point: m = 2 gives c = index + 1 with t at that cell's midpoint. m = 3
				// gives c = index + 2 with t = 0, the node itself.
				int c = index + (m - 1) / 2 + 1;
				double t = (m % 2 == 0) ? inner.Distance(c, c - 1) / 2 : 0;
				PSplineInfo.ToNewton(inner, index, coef,
					m - 1, coef);
				PSplineInfo.ToTaylor(inner, index, coef,
					m - 1, coef, t + inner.Distance(c - 1, index));
				VectorAlgebra.Assign(work, d - 1, -1, coef, 0, 1, m);
				int offset = c - index - 1;
				int n = m;
				VectorAlgebra.Assign(coef, 0, 1, work[d - n], d - 1);
				while (--n > 0)
				{
					Integrate(mesh, index, d - n + 1,
						coef, 0, 1, coef, 0, 1, 1, m - 1);
					double value = work[d - n];
					VectorAlgebra.Assign(work, 0, 1,
						coef, offset, 1, d - n + 1);
					value -= CalculateValue(mesh, c, t, d - n, work);
					VectorAlgebra.Add(coef, 0, 1, value, d - n + m - 1);
				}
			}
		}

		#region Privates

		/// <summary>
		/// Calculates the B-spline value
		/// from the vector containing its constants.
		/// </summary>
		/// <remarks>
		/// The <paramref name="data"/> array is overwritten during calculation.
		/// The multiplier <paramref name="cellIndex"/> of the last De Boor formula
		/// is not included in the result which thus is incomplete.
		/// </remarks>
		/// <param name="mesh">related extended mesh</param>
		/// <param name="cellIndex">cell index</param>
		/// <param name="cellPoint">point in the cell</param>
		/// <param name="degree">spline degree</param>
		/// <param name="data">array of spline constants</param>
		/// <returns>incomplete B-spline value</returns>
		public static double CalculateValue(IOrderedMesh mesh, int cellIndex,
											double cellPoint, int degree,
											double[] data)
		{
			if (mesh.Uniform)
			{
				// On a uniform mesh all distances are multiples of the average step.
				return CalculateValue(mesh.AverageStep, cellPoint, degree, data);
			}
			else
			{
				int pos1 = cellIndex - 1;
				for (int m = degree; m > 0; m--)
				{
					for (int i = 0, pos2 = cellIndex - m; i < m; i++, pos2++)
					{
						// On a uniform mesh this ratio is (k·step + cellPoint)/(m·step), which the
						// uniform overload uses directly.
						double d = (mesh.Distance(pos1, pos2) + cellPoint)
							/ mesh.Distance(pos2 + m, pos2);
						// De Boor step. It needs degree + 1 entries, and data[0] ends with the
						// result.
						data[i] = (1 - d) * data[i] + d * data[i + 1];
					}
				}
				return data[0];
			}
		}

		/// <summary>
		/// Calculates the B-spline value
		/// from the vector containing its constants
		/// for constant cell size.
		/// </summary>
		/// <remarks>
		/// The <paramref name="data"/> array is overwritten during calculation.
		/// The multiplier <paramref name="cellIndex"/> of the last De Boor formula
		/// is not included in the result which thus is incomplete.
		/// </remarks>
		/// <param name="step">cell size</param>
		/// <param name="cellPoint">point in the cell</param>
		/// <param name="degree">spline degree</param>
		/// <param name="data">array of spline constants</param>
		/// <returns>incomplete B-spline value</returns>
		private static double CalculateValue(double step, double cellPoint,
											 int degree, double[] data)
		{
			for (int m = degree; m > 0; m--)
			{
				int i, k;
				double d, w = step * m;
				for (i = 0, k = m; i < m; i++)
				{
					// k starts at m - 1, matching Distance(cellIndex - 1, cellIndex - m + i) in
					// the general overload.
					d = (step * (--k) + cellPoint) / w;
					data[i] = (1 - d) * data[i] + d * data[i + 1];
				}
			}
			return data[0];
		}

		/// <summary>
		/// Calculates the B-spline basis
		/// for arbitrary mesh.
		/// </summary>
		/// <remarks>
		/// The B-spline vector starts with spine index <paramref name="cellIndex"/>.
		/// </remarks>
		/// <param name="mesh">spline mesh</param>
		/// <param name="cellIndex">spline cell index</param>
		/// <param name="cellPoint">point in spline cell</param>
		/// <param name="degree">spline degree</param>
		/// <param name="data">array for B-splines values</param>
		public static void CalculateBase(IOrderedMesh mesh, int cellIndex,
										 double cellPoint, int degree, double[] data)
		{
			if (mesh.Uniform)
			{
				CalculateBase(mesh.AverageStep, cellPoint, degree, data);
				return;
			}
			// cellPoint becomes the distance to the cell's right node.
			cellPoint = -cellPoint + mesh.Distance(cellIndex, cellIndex - 1);
			// Fills degree + 1 values.
			data[0] = 1;
			for (int m = 1; m <= degree; m++)
			{
				data[m] = 0;
				double r, e;
				r = cellPoint / mesh.Distance(cellIndex, cellIndex - m);
				e = r * data[0];
				for (int i = 0, j = cellIndex; i < m; i++)
				{
					double s = (1 - r) * data[i];
					data[i] = e;
					j++;
					r = (cellPoint + mesh.Distance(j, cellIndex)) / mesh.Distance(j, j - m);
					e = s + r * data[i + 1];
				}
				data[m] = e;
			}
		}

		/// <summary>
		/// Calculates the B-spline basis
		/// for uniform mesh.
		/// </summary>
		/// <remarks>
		/// The B-spline vector starts with spine index <paramref name="cellIndex"/>.
		/// </remarks>
		/// <param name="step">mesh step</param>
		/// <param name="cellPoint">point in spline cell</param>
		/// <param name="degree">spline degree</param>
		/// <param name="data">array for B-splines values</param>
		private static void CalculateBase(double step, double cellPoint,
										  int degree, double[] data)
		{
			cellPoint = -cellPoint + step;
			data[0] = 1;
			for (int m = 1; m <= degree; m++)
			{
				data[m] = 0;
				double t, r, e, w;
				w = step * m;
				r = cellPoint / w;
				e = r * data[0];
				for (int i = 0; i < m; i++)
				{
					t = (1 - r) * data[i];
					data[i] = e;
					r = (cellPoint + step * (i + 1)) / w;
					e = t + r * data[i + 1];
				}
				data[m] = e;
			}
		}

		/// <summary>
		/// Calculates coefficients of the derivative B-splines series
		/// for arbitrary-cell mesh.
		/// The new polynomial base degree is equal to the old one minus 1. 
		/// </summary>
		/// <param name="mesh">spline mesh</param>
		/// <param name="startNode">starting mesh node index</param>
		/// <param name="count">number of derivative coefficients to calculate</param>
		/// <param name="source">source vector</param>
		/// <param name="index1">starting position in array <paramref name="source"/></param>
		/// <param name="step1">shift of index1 in array <paramref name="source"/></param>
		/// <param name="target">target vector</param>
		/// <param name="index2">starting position in array <paramref name="target"/></param>
		/// <param name="step2">shift of index2 in array <paramref name="target"/></param>
		/// <param name="scale">scaling factor</param>
		/// <param name="oldDegree">polynomial base degree</param>
		public static void Differentiate(IOrderedMesh mesh, int startNode, int count,
										   double[] source, int index1, int step1,
										   double[] target, int index2, int step2,
										   double scale, int oldDegree)
		{
			if (mesh.Uniform)
			{
				Differentiate(mesh.AverageStep, count,
							  source, index1, step1, target, index2, step2,
							  scale, oldDegree);
				return;
			}
			// The loop runs count + oldDegree - 2 times and reads one more source value than it
			// writes.
			count += startNode + oldDegree - 2;
			while (startNode++ < count)
			{
				double v0 = source[index1];
				index1 += step1;
				// oldDegree divided by the span of oldDegree cells equals 1/step on a uniform
				// mesh, which the uniform overload uses.
				target[index2] = (source[index1] - v0) * scale * oldDegree /
					mesh.Distance(startNode, startNode - oldDegree);
				index2 += step2;
			}
		}

		/// <summary>
		/// Calculates coefficients of the derivative B-splines series
		/// for constant-cell mesh.
		/// The new polynomial base degree is equal to the old one minus 1. 
		/// </summary>
		/// <param name="step">mesh step</param>
		/// <param name="count">number of derivative coefficients to calculate</param>
		/// <param name="source">source vector</param>
		/// <param name="index1">starting position in array <paramref name="source"/></param>
		/// <param name="step1">shift of index1 in array <paramref name="source"/></param>
		/// <param name="target">target vector</param>
		/// <param name="index2">starting position in array <paramref name="target"/></param>
		/// <param name="step2">shift of index2 in array <paramref name="target"/></param>
		/// <param name="scale">scaling factor</param>
		/// <param name="oldDegree">polynomial base degree</param>
		private static void Differentiate(double step, int count,
										  double[] source, int index1, int step1,
										  double[] target, int index2, int step2,
										  double scale, int oldDegree)
		{
			count += oldDegree - 2;
			while (count-- > 0)
			{
				double v0 = source[index1];
				index1 += step1;
				target[index2] = (source[index1] - v0) * scale / step;
				index2 += step2;
			}
		}


		/// <summary>
		/// Calculates coefficients of the derivative B-splines series
		/// for arbitrary-cell mesh.
		/// The new polynomial base degree is equal to the old one plus 1.
		/// An integration constant is assigned to zero for each derivative component.
		/// Also the output data are shifted, so the array <paramref name="target"/>
		/// should contain one more spare cell.
		/// </summary>
		/// <param name="mesh">spline mesh</param>
		/// <param name="startNode">starting mesh node index</param>
		/// <param name="count">number of derivative coefficients to calculate</param>
		/// <param name="source">source vector</param>
		/// <param name="index1">starting position in array <paramref name="source"/></param>
		/// <param name="step1">shift of index1 in array <paramref name="source"/></param>
		/// <param name="target">target vector</param>
		/// <param name="index2">starting position in array <paramref name="target"/></param>
		/// <param name="step2">shift of index2 in array <paramref name="target"/></param>
		/// <param name="scale">scaling factor</param>
		/// <param name="newDegree">new polynomial base degree</param>
		public static void Integrate(IOrderedMesh mesh, int startNode, int count,
										   double[] source, int index1, int step1,
										   double[] target, int index2, int step2,
										   double scale, int newDegree)
		{
			if (mesh.Uniform)
			{
				Integrate(mesh.AverageStep, count, source, index1, step1,
					target, index2, step2, scale, newDegree);
				return;
			}
			double v0, v1 = 0d;
			// Reads count + newDegree - 2 values and writes one more. The first output is zero.
			count += startNode + newDegree - 2;
			while (startNode++ < count)
			{
				// On a uniform mesh the span divided by newDegree is exactly step.
				v0 = source[index1] * mesh.Distance(startNode, startNode - newDegree) / newDegree;
				target[index2] = v1 / scale;
				v1 += v0;
				index1 += step1;
				index2 += step2;
			}
			target[index2] = v1 / scale;
		}

		/// <summary>
		/// Calculates coefficients of the derivative B-splines series
		/// for constant-cell mesh.
		/// The new polynomial base degree is equal to the old one plus 1.
		/// An integration constant is assigned to zero for each derivative component.
		/// Also the output data are shifted, so the array <paramref name="target"/>
		/// should contain one more spare cell.
		/// </summary>
		/// <param name="step">mesh step</param>
		/// <param name="count">number of derivative coefficients to calculate</param>
		/// <param name="source">source vector</param>
		/// <param name="index1">starting position in array <paramref name="source"/></param>
		/// <param name="step1">shift of index1 in array <paramref name="source"/></param>
		/// <param name="target">target vector</param>
		/// <param name="index2">starting position in array <paramref name="target"/></param>
		/// <param name="step2">shift of index2 in array <paramref name="target"/></param>
		/// <param name="scale">scaling factor</param>
		/// <param name="newDegree">new polynomial base degree</param>
		private static void Integrate(double step, int count,
									  double[] source, int index1, int step1,
									  double[] target, int index2, int step2,
									  double scale, int newDegree)
		{
			double v0, v1 = 0d;
			count += newDegree - 2;
			while (count-- > 0)
			{
				v0 = source[index1] * step;
				target[index2] = v1 / scale;
				v1 += v0;
				index1 += step1;
				index2 += step2;
			}
			target[index2] = v1 / scale;
		}

		#region Factories

		/// <summary>
		/// Creates a cardinal B-spline from given source for the given mesh
		///	with extrapolation.
		///</summary>
		/// <param name="degree">B-spline degree</param>
		/// <param name="mesh">ordered mesh</param>
		/// <param name="source">giving spline data</param>
		/// <returns>B-spline</returns>
		public static Spline
			CreateSpline(int degree, OrderedMesh mesh, RealVector source)
		{
			// Epsilon 0 and no weights.
			return CreateSpline(new BSplineInfo(mesh, degree), source,
								0, null);
		}

		/// <summary>
		/// Creates scaled cardinal B-spline from given source
		/// for the given mesh with extrapolation.
		///</summary>
		/// <param name="degree">B-spline degree</param>
		/// <param name="mesh">ordered mesh</param>
		/// <param name="source">giving spline data</param>
		/// <param name="epsilon">singular part scaling factor</param>
		/// <returns>scaled B-spline</returns>
		public static Spline
			CreateSpline(int degree, OrderedMesh mesh, RealVector source, double epsilon)
		{
			return CreateSpline(new BSplineInfo(mesh, degree),
								source, epsilon, null);
		}

		/// <summary>
		/// Creates weighted cardinal B-spline from given source
		/// for the given mesh with extrapolation.
		///</summary>
		/// <param name="degree">B-spline degree</param>
		/// <param name="mesh">ordered mesh</param>
		/// <param name="source">giving spline data</param>
		/// <param name="epsilon">singular part scaling factor</param>
		/// <param name="weights">approximation weights</param>
		/// <returns>weighted B-spline</returns>
		public static Spline
			CreateSpline(int degree, OrderedMesh mesh,
						 RealVector source, double epsilon, RealVector weights)
		{
			return CreateSpline(new BSplineInfo(mesh, degree),
								source, epsilon, weights);
		}

		#endregion

		#endregion
	}
}
