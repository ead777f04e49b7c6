/*
 * Base for real matrices whose entries live in a RealArray addressed through the subclass's Pos.
 * The four static Multiply methods write products into a DenseMatrix: EnsureMultiply checks shapes
 * and allocates or clears the result, and SelectCase picks an algorithm based on which operands
 * are dense. Transposed forms use transposed dense matrices, TransposedMatrix wrappers, or the
 * reversed product written into C's transpose. Non-dense operands are accessed only through
 * Multiply, MultiplyT and the indexer.
 */
using System;
using System.Collections;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices {
	[Serializable]
	public abstract class RealMatrix : BaseMatrix, IRealMatrix, IRealTable {
		protected RealMatrix (RealArray entries, int nRows, int nColumns) : base(nRows, nColumns) {
			this.entries = entries;
		}

		#region Standard functionality

		public abstract void Multiply (RealVector source, RealVector target);
		public abstract void MultiplyT(RealVector source, RealVector target);
		public abstract int Pos (int i, int j);

		public RealArray Entries {
			get { return entries; }
		}

		/// <summary>
		/// Positions outside the stored pattern, where Pos returns -1, read as 0.
		/// </summary>
		public double this [int i, int j] {
			get {
				int pos = Pos(i, j);
				if (pos < 0)
					return 0;
				return entries[pos];
			}
			set { entries[Pos(i, j)] = value; }
		}

		/// <summary>
		/// The entry array is cloned, so the copy does not share storage with the original.
		/// </summary>
		public override object Clone () {
			RealMatrix clone = (RealMatrix)base.Clone();
			clone.entries = (RealArray)entries.Clone();
			return clone;
		}

		// Optimized algebra
		public double Add (int i, int j, double val) {
			return entries.Add(Pos(i, j), val);
		}

		public double Mul (int i, int j, double val) {
			return entries.Mul(Pos(i, j), val);
		}

		public double Epsilon {
			get { return entries.Epsilon; }
		}

		// Matrix Multiply Algorithms
		public static DenseMatrix MultiplyNN (RealMatrix A, RealMatrix B, DenseMatrix C) {
			// If the inner dimension or either result dimension is zero, there is nothing to
			// compute; EnsureMultiply has already zeroed a reused C when the inner dimension is
			// zero.
			C = EnsureMultiply(A.NRows, A.NColumns, B.NRows, B.NColumns, A, B, C);
			if (A.NColumns == 0 || C.NRows == 0 || C.NColumns == 0) return C;
			switch (SelectCase(A, B)) {
			case 0 : DoMultiply((DenseMatrix)A, (DenseMatrix)B, C); break;
			case 1 : DoMultiply((DenseMatrix)A, (IRealMatrix)B, C); break;
			case 2 : DoMultiply((IRealMatrix)A, (DenseMatrix)B, C); break;
			case 3 : DoMultiplyNN(A, B, C); break;
			}
			return C;
		}

		public static DenseMatrix MultiplyTN (RealMatrix A, RealMatrix B, DenseMatrix C) {
			// Computes C = A^T * B, so A's column and row counts take the place of rows and inner
			// size.
			C = EnsureMultiply(A.NColumns, A.NRows, B.NRows, B.NColumns, A, B, C);
			if (A.NRows == 0 || C.NRows == 0 || C.NColumns == 0) return C;
			switch (SelectCase(A, B)) {
			case 0 : DoMultiply(((DenseMatrix)A).Transpose(), (DenseMatrix)B, C); break;
			case 1 : DoMultiply(((DenseMatrix)A).Transpose(), (IRealMatrix)B, C); break;
			case 2 : DoMultiply((IRealMatrix)new TransposedMatrix(A), (DenseMatrix)B, C); break;
			case 3 : DoMultiplyNN(new TransposedMatrix(A), B, C); break;
			}
			return C;
		}

		/// <summary>
		/// Computes C = A * B^T; in case 3 the rows of B are read directly as the columns of B^T.
		/// </summary>
		public static DenseMatrix MultiplyNT (RealMatrix A, RealMatrix B, DenseMatrix C) {
			C = EnsureMultiply(A.NRows, A.NColumns, B.NColumns, B.NRows, A, B, C);
			if (A.NColumns == 0 || C.NRows == 0 || C.NColumns == 0) return C;
			switch (SelectCase(A, B)) {
			case 0 : DoMultiply((DenseMatrix)A, ((DenseMatrix)B).Transpose(), C); break;
			case 1 : DoMultiply((DenseMatrix)A, (IRealMatrix)new TransposedMatrix(B), C); break;
			case 2 : DoMultiply((IRealMatrix)A, ((DenseMatrix)B).Transpose(), C); break;
			case 3 : DoMultiplyNT(A, B, C); break;
			}
			return C;
		}

		/// <summary>
		/// Uses A^T B^T = (B A)^T: B A is written into C's transpose, so the operands swap roles
		/// and the routine is chosen to match.
		/// </summary>
		public static DenseMatrix MultiplyTT (RealMatrix A, RealMatrix B, DenseMatrix C) {
			C = EnsureMultiply(A.NColumns, A.NRows, B.NColumns, B.NRows, A, B, C);
			if (A.NRows == 0 || C.NRows == 0 || C.NColumns == 0) return C;
			switch (SelectCase(A, B)) {
			case 0 : DoMultiply((DenseMatrix)B, (DenseMatrix)A, C.Transpose()); break;
			case 1 : DoMultiply((IRealMatrix)B, (DenseMatrix)A, C.Transpose()); break;
			case 2 : DoMultiply((DenseMatrix)B, (IRealMatrix)A, C.Transpose()); break;
			case 3 : DoMultiplyNN(B, A, C.Transpose()); break;
			}
			return C;
		}

		#region Attributes

		private RealArray entries;
		#endregion

		// Multiplication algorithms

		private static DenseMatrix EnsureMultiply (int m, int ka, int kb, int n, RealMatrix A, RealMatrix B, DenseMatrix C) {
			// Checks that the inner sizes ka and kb agree, then reuses C after checking it is m x
			// n, or allocates a new one. A reused C is zeroed when the inner size is 0, because
			// callers then return without writing to it.
			A.EnsureAlgebraic();
			B.EnsureAlgebraic();
			if (ka != kb)
				throw new ArgumentException("Incompatible dimensions");
			if (C != null) {
				C.EnsureAlgebraic();
				C.EnsureDimensions(m, n);
				if (ka == 0)
					C.Assign(0);
			}
			else {
				C = new DenseMatrix(m, n);
			}
			return C;
		}

		private static int SelectCase (RealMatrix A, RealMatrix B) {
			// Case 0 means both operands are dense, 1 only A, 2 only B, 3 neither. For example, a
			// banded A times a dense B gives 2 + 0 = 2.
			return (A is DenseMatrix ? 0 : 2) + (B is DenseMatrix ? 0 : 1);
		}

		/// <summary>
		/// Each entry of C is the inner product of a row of A with a column of B over A.NColumns
		/// elements. B's column enumerator is reset for every row.
		/// </summary>
		private static void DoMultiply (DenseMatrix A, DenseMatrix B, DenseMatrix C) {
			int l = A.NColumns;
			IEnumerator rar = A.Rows.GetEnumerator();
			IEnumerator rbc = B.Columns.GetEnumerator();
			IEnumerator rcr = C.Rows.GetEnumerator();
			while (rcr.MoveNext() && rar.MoveNext()) {
				RealVector va = (RealVector)rar.Current;
				RealPointer pc = ((RealVector)rcr.Current).Pointer();
				rbc.Reset();
				while (rbc.MoveNext()) {
					RealVector vb = (RealVector)rbc.Current;
					pc.Value = VectorMetrics.InnerProduct(
						va.Body, va.StartIndex, va.IncrementStep,
					    vb.Body, vb.StartIndex, vb.IncrementStep, l);
					pc.Next();
				}
			}
		}

		/// <summary>
		/// Column j of C is A applied to column j of B.
		/// </summary>
		private static void DoMultiply (IRealMatrix A, DenseMatrix B, DenseMatrix C) {
			IEnumerator rbc = B.Columns.GetEnumerator();
			IEnumerator rcc = C.Columns.GetEnumerator();
			while (rbc.MoveNext() && rcc.MoveNext())
				A.Multiply((RealVector)rbc.Current, (RealVector)rcc.Current);
		}

		/// <summary>
		/// Row r of C is B^T applied to row r of A, because (A B)[r, :] = A[r, :] B.
		/// </summary>
		private static void DoMultiply (DenseMatrix A, IRealMatrix B, DenseMatrix C) {
			IEnumerator rar = A.Rows.GetEnumerator();
			IEnumerator rcr = C.Rows.GetEnumerator();
			while (rar.MoveNext() && rcr.MoveNext())
				B.MultiplyT((RealVector)rar.Current, (RealVector)rcr.Current);
		}

		/// <summary>
		/// A single scratch vector is refilled with column j of B through the indexer, which gives
		/// zeros outside B's stored pattern. A then multiplies it into column j of C.
		/// </summary>
		private static void DoMultiplyNN (IRealMatrix A, RealMatrix B, DenseMatrix C) {
			// Column of B
			int m = B.NRows;
			double[] body;
			RealVector vb = new RealVector(body = new double[m]);

			IEnumerator rcc = C.Columns.GetEnumerator();
			int j = 0;
			while (rcc.MoveNext()) {
				for (int i = 0; i < m; i++)
					body[i] = B[i, j];
				A.Multiply(vb, (RealVector)rcc.Current);
				j++;
			}
		}

		/// <summary>
		/// Works like DoMultiplyNN, but fills the scratch vector from row j of B, which is column j
		/// of B^T.
		/// </summary>
		private static void DoMultiplyNT (IRealMatrix A, RealMatrix B, DenseMatrix C) {
			// Row of B
			int m = B.NColumns;
			double[] body;
			RealVector vb = new RealVector(body = new double[m]);

			IEnumerator rcc = C.Columns.GetEnumerator();
			int j = 0;
			while (rcc.MoveNext()) {
				for (int i = 0; i < m; i++)
					body[i] = B[j, i];
				A.Multiply(vb, (RealVector)rcc.Current);
				j++;
			}
		}
		#endregion
	}
}
