using System;
using Bravania.Util;
using Bravania.Matrices;
namespace PelneLio.Transformation {
	/// <summary>
	/// <c>AffineReduction</c> represents reduction via orthogonal projection on a space of lower dimension with respect to a linear operator with the translation mapping origin to a new origin.
	/// </summary>
	[Serializable]
	public sealed class AffineReduction: Reduction, IDecorateReduction {
		/// <summary>
		/// Matrix rows span the reduced space and columns the initial space, so a point x maps to
		/// Translation + M x.
		/// </summary>
		private DenseMatrix matrix;
		private double[] point;

		/// <summary>
		/// Constructs a reduction with the specified intitial point for translation and a dense matrix defining the matrix of linear operator.
		/// </summary>
		/// <param name="t">The starting point to subtract from any points on all operations.</param>
		/// <remark>
		/// One may pass <code>RealPointer.Null</code> as a value of <paramref name="t"></paramref>, in this case the operation is considered to be linear.
		/// </remark>
		/// <param name="matrix">The dense matrix defining linear operator.</param>
		public AffineReduction(RealPointer t, DenseMatrix matrix) {
			var dim = matrix.NRows;
			Reduction.EnsureDimensions(matrix.NColumns, dim);
			point = new double[dim];
			if (t != RealPointer.Null)
				VectorAlgebra.Assign(point, 0, 1, t.Body, t.Index, t.Step, dim);
			this.matrix = matrix;
		}

		/// <value>The matrix defining the reduction</value>
		public DenseMatrix Matrix {
			get {
				return matrix;
			}
		}
		/// <value>An array of doubles considered as starting point subtracted from argument vectors during all operations.</value>
		public double[] Translation {
			get {
				return point;
			}
		}
		/// <value>The dimension of vectors this reduction transforms.</value>
		public override int InitialDimension {
			get {
				return matrix.NColumns;
			}
		}
		/// <value>The dimension of target vectors the reduction gives.</value>
		public override int ReducedDimension {
			get {
				return matrix.NRows;
			}
		}
		/// <summary>
		/// Applies the dimensionality reduction to a point.
		/// </summary>
		/// <param name="x">The pointer to the point to reduce.</param>
		/// <param name="y">The array to store the reduced point.</param>
		/// <param name="pos">The position in <paramref name="y"></paramref> to start writing the result from.</param>
		public override void ReducePoint(RealPointer x, double[] y, int pos) {
			var length = matrix.NColumns;
			var nRows = matrix.NRows;
			// Row r starts at StartIndex + r * RowStep, and its entries lie ColumnStep apart. This
			// lets the matrix be a strided view into Entries.
			var rowStep = matrix.RowStep;
			var columnStep = matrix.ColumnStep;
			var vector = matrix.Entries;
			var u = x.Body;
			var index = x.Index;
			var step = x.Step;
			var start = matrix.StartIndex;
			int row = 0;
			while (row < nRows) {
				y[pos++] = point[row++] + vector.InnerProduct(start, columnStep, u, index, step, length);
				start += rowStep;
			}
		}
		/// <summary>
		/// Applies the dimensionality reduction to a vector in terms of a <c>RealPointer</c>.
		/// </summary>
		/// <param name="u">The vector of higher dimension.</param>
		/// <param name="v">The array to store the result vector of lower dimension.</param>
		/// <param name="pos">The position in <paramref name="v"></paramref> to start writing the result from.</param>
		public override void ReduceVector(RealPointer u, double[] v, int pos) {
			var length = matrix.NColumns;
			var nRows = matrix.NRows;
			var rowStep = matrix.RowStep;
			var columnStep = matrix.ColumnStep;
			var vector = matrix.Entries;
			var x = u.Body;
			var index = u.Index;
			var step = u.Step;
			var start = matrix.StartIndex;
			while (nRows-- > 0) {
				// Vectors are differences of points, so the translation is left out.
				v[pos++] = vector.InnerProduct(start, columnStep, x, index, step, length);
				start += rowStep;
			}
		}

		/// <summary>
		/// Clones the reduction.
		/// </summary>
		/// <returns>An independent reduction identical to this one.</returns>
		public override object Clone() {
			var r = (AffineReduction)base.Clone();
			r.matrix = new DenseMatrix(matrix, true);
			// The translation array is copied so the clone does not share it.
			r.point = (double[])point.Clone();
			return r;
		}

		/// <summary>
		/// Decorates a given reduction function.
		/// </summary>
		/// <param name="reduction">The reduction to apply.</param>
		/// <returns>A composite reduction which applies this reduction to arguments of the target reduction.</returns>
		public IReduction Decorate(IReduction reduction) {
			return new CompositeReduction(this, reduction);
		}
	}
}
