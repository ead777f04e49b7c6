/*
 * Solves linear systems whose matrix has no more rows than columns by splitting it into a left
 * square block and a right block. Factorize gives the right block to a transformer and applies
 * that transformer to both sides of the left block in place. It then factorizes the trailing
 * square part of the left block with an inner solver. Both Solve overloads make sure a
 * factorization exists, then work in place on a target vector of length NColumns.
 */
using System;
using Bravania.Util;
using PelneLio;

using DenseVector = PelneLio.RealVector;
using DenseMatrix = Bravania.Matrices.DenseMatrix;
using DirectSolver = Bravania.Matrices.Solvers.RealDirectSolver;

namespace Bravania.Matrices.Solvers {
	[Serializable]
	public sealed class GeneralGreenSolver : RealDenseSolver {
		#region Attributes

		/// <summary>
		/// Inner solver for the trailing square block left after the transform. Clone replaces it
		/// with a copy, so clones never share its factorization state.
		/// </summary>
		private RealDenseSolver solver;
		private RealTransformer transformer;

		#endregion

		#region Constructors

		public GeneralGreenSolver() : base(false) {
			solver = new CrautSolver();
			transformer = new ReflectionSolver();
		}

		/// <summary>
		/// Clones both arguments, so later changes to the caller's objects do not reach this
		/// solver.
		/// </summary>
		public GeneralGreenSolver(RealDenseSolver solver, 
			RealTransformer transformer) : base(false) {
			this.solver = (RealDenseSolver) solver.Clone();
			this.transformer = (RealTransformer) transformer.Clone();
		}

		public GeneralGreenSolver(int nRows, 
				int nColumns) : this() {
			Matrix = new DenseMatrix(nRows, nColumns);
		}

		public GeneralGreenSolver(RealArray entries, int nRows, 
				int nColumns) : this() {
			Matrix = new DenseMatrix(entries, nRows, nColumns);
		}

		public GeneralGreenSolver(DenseMatrix matrix) : this() {
			Matrix = matrix;
		}

		#endregion

		#region Solver

		public override int SourceSize {
			get { return Matrix.NColumns; }
		}

		public override object Clone() {
			GeneralGreenSolver result = (GeneralGreenSolver) base.Clone();
			result.solver = (RealDenseSolver) this.solver.Clone();
			result.transformer = (RealTransformer) this.transformer.Clone();
			return result;
		}

		public override void Clear() {
			base.Clear();
			solver.Clear();
			transformer.Clear();
		}

		/// <summary>
		/// Requires NRows &lt;= NColumns. A 3×5 matrix leaves a 3×2 right block for the
		/// transformer, while a 5×3 matrix throws.
		/// </summary>
		protected override void Attach(DenseMatrix matrix) {
			base.Attach(matrix);
			if(matrix != null && matrix.NRows > matrix.NColumns) {
				throw new ArgumentException("The rows number " + 
					matrix.NRows + " exceeds columns number " + 
					matrix.NColumns);
			}
		}

		#region Transformer characteristics

		public double ReductionAccuracy {
			get { return transformer.ReductionAccuracy; }
			set { transformer.ReductionAccuracy = value; }
		}

		public OrthonormalBase TransformationNullSpace {
			get { return transformer.NullSpace; }
		}

		public int TransformationDefect {
			get { return transformer.NullSpace.Count; }
		}

		public bool TransformationBalanced {
			get { return transformer.Balanced; }
			set { transformer.Balanced = value; }
		}

		#endregion

		#region Factorization

		public override DirectSolver Factorize() {
			if(Factorized) return this;
			DenseMatrix matrix = Matrix;
			matrix.Lock();
			int mr = matrix.NRows;
			int nc = matrix.NColumns;
			// The right block covers all mr rows and the columns from mr to nc-1.
			transformer.Matrix = matrix.Submatrix(0, mr, mr, 
					nc - mr);
			transformer.Factorize();

			// z is the transformer's Range. The inner solver receives only the last mr-z rows and
			// columns of the transformed left block.
			int z = transformer.Range;
			DenseMatrix c = matrix.Submatrix(0, 0, mr, mr);
			// c is a view into matrix, so transforming it from both sides rewrites the left block
			// of the stored matrix itself.
			transformer.TransformT(c);
			transformer.Transform(c);
			solver.Matrix = matrix.Submatrix(z, z, mr - z, mr - z);
			// The finally records the inner solver's factorized state even when its factorization
			// throws.
			try {
				solver.Factorize();
			} finally { SetFactorized(solver.Factorized); }
			return this;
		}

		#endregion

		#region Conditional SLAE solving

		public override void Solve(DenseVector source, 
				DenseVector target) {
			EnsureFactorized();
			if(!ReferenceEquals(source, target)) {
				// Copies the first TargetSize entries of source. When source and target are the
				// same vector, it only makes sure the length is enough.
				target.Assign(source, TargetSize);
			} else {
				target.EnsureLength(TargetSize);
			}
			DoSolve(target, true, true);
		}

		public void Solve(DenseVector source1, DenseVector source2,
				DenseVector target) {
			EnsureFactorized();
			int mr = Matrix.NRows;
			int nc = Matrix.NColumns;
			target.EnsureLength(nc);
			// A null part counts as zeros, and its flag lets DoSolve skip the matching transform
			// step. With mr=3, nc=5 and source1 null, entries 0-2 are set to zero and the initial
			// Transform is skipped.
			bool first = (source1 != null);
			if(first) {
				target.Assign(source1, mr);
			} else {
				target.Assign(0.0, mr);
			}
			DenseVector subtarget = target.Subvector(mr, 1, nc - mr);
			
			bool last = (source2 != null);
			if(last) {
				subtarget.Assign(source2);
			} else {
				subtarget.Assign(0.0);
			}
			DoSolve(target, first, last);
		}

		private void DoSolve(DenseVector target, bool first,
				bool last) {
			DenseMatrix matrix = Matrix;
			int mr = matrix.NRows;
			int nc = matrix.NColumns;
			int z = transformer.Range;
			// Both are views on target: subtarget holds entries z to mr-1 and y holds entries mr
			// to nc-1, so every step below works in place.
			DenseVector subtarget = target.Subvector(z, 1, mr - z);
			DenseVector y = target.Subvector(mr, 1, nc - mr);
			if(first) transformer.Transform(target);
			if(last) {
				transformer.BackSubstitutionT(y, y);
				// Subtracts this block's product with y from subtarget, so the right part's
				// contribution is in place before the inner solve.
				matrix.Submatrix(z, 0, mr - z, z).AddMul(-1.0, 
					y, subtarget);
			}
			target.Swap(y, z);
			// The inner solve must come after the corrections above and before the update of y,
			// which reads the solved target.
			solver.Solve(subtarget, subtarget);
			matrix.Submatrix(0, 0, z, mr).AddMul(-1.0, target, y);
			// Applies TransformT to target and BackSubstitution to y to finish the result in
			// place.
			transformer.TransformT(target);
			transformer.BackSubstitution(y, y);
		}

		#endregion

		#endregion
	}
}
