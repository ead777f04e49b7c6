using System;
using PelneLio;

namespace Bravania.Matrices.Solvers
{
	/// <summary>
	/// Exact methods for real dense linear systems.
	/// </summary>
	[Serializable]
	public abstract class RealDenseSolver: RealDirectSolver
	{
		/// <summary>
		/// With no matrix attached, SourceSize and TargetSize throw on the null reference.
		/// </summary>
		DenseMatrix matrix;       // the matrix of the solver
		bool squareMatrix;        // whether the matrix must be square 

        /// <summary>
        /// Creates dense solver with the no attalched matrix.
        /// </summary>
        /// <param name="squareMatrix">Whether the matrix must be square</param>
        protected RealDenseSolver(bool squareMatrix)
        {
            this.squareMatrix = squareMatrix;
        }
		// clearance
		public override void Clear() {
			// The base call drops the Factorized flag, so a detached solver is never reported as
			// factorized.
			base.Clear();
			matrix = null;
		}
		// attachment
		protected virtual void Attach(DenseMatrix matrix) {
			// Clear runs first and nulls the field, so attaching even the same matrix discards any
			// earlier factorization. The argument still holds the matrix after Clear.
			Clear();
			this.matrix = matrix;
			// Attaching null leaves the solver empty without error. Only a non-null matrix is
			// checked and told to reuse.
			if (matrix != null) {
				if (squareMatrix) 
					matrix.EnsureSquareMatrix();
				matrix.Reuse();
			}
		}
		/// <summary>
		/// Reuses the solver for the last attached matrix.
		/// </summary>
		public void Reuse() {
			// Reuse works because Attach clears before it stores, and the value is passed in
			// before Clear nulls the field.
			Attach(matrix);
		}
		/// <summary>
		/// Gets or sets the matrix of the solver.
		/// </summary>
		public DenseMatrix Matrix {
			get {
				return matrix;
			}
			set {
				Attach(value);
			}
		}
		/// <summary>
		/// Gets the dimension of the source vectors.
		/// </summary>
		public override int SourceSize {
			get {
				return matrix.NRows;
			}
		}
		/// <summary>
		/// Gets the dimension of the target vectors.
		/// </summary>
		public override int TargetSize {
			get {
				return matrix.NColumns;
			}
		}
		#region Lower triangular solver
		/// <summary>
		/// Solves the lower triangular matrix equation target= matrix^(-1) * source.
		/// </summary>
		/// <remarks>Memory areas of vectors <c>source</c> and <c>target</c> may overlap.</remarks>
		public static void SolveLowerTriangular(DenseMatrix matrix, bool hasUnitDiagonal, RealVector source, 
			RealVector target)
		{
			matrix.EnsureSquareMatrix();
			int dim = matrix.NRows; // actual dimension
			// An empty matrix returns before the vector lengths are checked.
			if (dim == 0) return;

			source.EnsureLength(dim);
			target.EnsureLength(dim);

			RealArray entries = matrix.Entries;
			int rowStep = matrix.RowStep;
			int colStep = matrix.ColumnStep;
			int startIndex = matrix.StartIndex;

			// Diagonal entries lie rowStep + colStep apart, one row and one column per step.
			// Example: rowStep 4 and colStep 1 give diagonal positions start, start+5, start+10.
			ForwardSubstitution(entries, startIndex, rowStep, colStep,
				hasUnitDiagonal ? new RealPointer(1) : entries.Pointer(startIndex, rowStep + colStep),
				source.Pointer(), 
				target.Pointer(), 
				dim);
		}
		/// <summary>
		/// Solves the upper triangular matrix equation target= matrix^(-1) * source.
		/// </summary>
		/// <remarks>Memory areas of vectors <c>source</c> and <c>target</c> may overlap.</remarks>
		public static void SolveUpperTriangular(DenseMatrix matrix, bool hasUnitDiagonal, RealVector source, 
			RealVector target)
		{
			matrix.EnsureSquareMatrix();
			int dim = matrix.NRows; // actual dimension
			if (dim == 0) return;

			source.EnsureLength(dim);
			target.EnsureLength(dim);

			RealArray entries = matrix.Entries;
			int rowStep = matrix.RowStep;
			int colStep = matrix.ColumnStep;
			int dim1 = dim-1;
			// The upper system is solved as a lower one read backwards. The run starts at entry
			// (dim-1, dim-1), uses negated steps, and moves the source and target from their last
			// component with step -1. Example: with dim 3 the rows are solved in the order 2, 1,
			// 0.
			int index = matrix.Pos(dim1,dim1);

			ForwardSubstitution(entries, index, -rowStep, -colStep,
				hasUnitDiagonal ? new RealPointer(1) : entries.Pointer(index, -rowStep-colStep),
				source.Pointer(dim1,-1), 
				target.Pointer(dim1,-1), 
				dim);
		}

		/// <summary>
		/// Solves the equation  target = matrix^{-1} * source. 
		/// </summary>
		/// <remarks>Source and target areas in memory wich the vectors <c>source</c> 
		/// and <c>target</c> refer to may overlap.</remarks>
		/// <param name="entries">Array containing entries of the coefficient matrix</param>
		/// <param name="startIndex">Pointer to the first entry to be used</param>
		/// <param name="rowStep">Offset between linear components of the matrix</param>
		/// <param name="columnStep">Offset between the subsequent entries of the matrix linear component</param>
		/// <param name="diag">Pointer to the diagonal entries</param>
		/// <param name="source">Vector to be solved</param>
		/// <param name="target">Output vector</param>
		/// <param name="size">Dimension of the matrix and vectors</param>
		public static void ForwardSubstitution(RealArray entries, int startIndex,
			int rowStep, int columnStep, RealPointer diag, RealPointer source, RealPointer target, int size) {
			
			target.Invert();
			// Adding the column step makes startIndex walk the diagonal, one row down and one
			// column right per pass.
			rowStep += columnStep;
			for (int i=0; i<size; i++) {
				// i is the number of components already solved, so row 0 subtracts nothing. Source
				// component i is read before target component i is written, which is what lets the
				// two vectors overlap. A zero diagonal divides by zero and gives an infinity or
				// NaN rather than an exception.
				target.Value = (source.Value - entries.PreProduct(startIndex, -columnStep, target, i))/diag.Value;
				startIndex += rowStep;
				target.Previous();
				source.Next();
				diag.Next();
			}
		}
		#endregion
	}
}
