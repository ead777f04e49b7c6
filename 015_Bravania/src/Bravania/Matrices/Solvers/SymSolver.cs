using System;

using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
    /// <summary>
    /// Solver for symmetric positive defined dense matrices.
    /// </summary>
    [Serializable]
    public sealed class SymSolver: RealDenseSolver
    {   
        /// <summary>
        /// Default constructor
        /// </summary>
        public SymSolver(): base(true) {}
        
        /// <summary>
        /// Constructor with size assignment
        /// </summary>
        public SymSolver(int size): base(true)
        { this.Matrix = new DenseMatrix(size,size); }

        /// <summary>
        /// Constructor with size and entries assignment
        /// </summary>
        /// <param name="entries">underlying data array of a dense matrix</param>
        /// <param name="size">number of rows and columns in the dense matrix</param>
        public SymSolver(RealArray entries, int size): base(true)
        { this.Matrix = new DenseMatrix(entries,size,size); }

        /// <summary>
        /// Constructor with assignment
        /// </summary>
        /// <remarks>
        /// <para>For more clearing, the ctor processes any hard factorizing itself (the
		/// same as any public factorizing method). In contrast, manual assignment of the
		/// data matrix with <see cref="RealDenseSolver.Matrix"/>) does not matter something until
		/// some factorizing method would be called explicitly.</para>
        /// </remarks>
        public SymSolver(DenseMatrix matrix) : base(true)
        { this.Matrix = matrix; }

		/// <summary>
		/// LDL^T factorization of the dense matrix.
		/// </summary>
		/// <remarks>
		/// Implement from <see cref="RealDirectSolver.Factorize"/>.
		/// </remarks>
		public override RealDirectSolver Factorize() {
			if(Factorized)
				return this;

			// Commit possible modifications to matrix
			DenseMatrix matrix = Matrix;
			matrix.Lock();
			
			// Exact factorization
			int size = matrix.NRows;
			if(size == 0) {
				SetFactorized(true);
				return this;
			}

			int columnStep = matrix.ColumnStep;
			int rowStep = matrix.RowStep;
			int shift = columnStep+rowStep;
			// The pivot tolerance is eight machine epsilons relative to the original diagonal
			// entry.
			double eps = matrix.Epsilon*8;
			RealArray entries = matrix.Entries;
			
			double pivotVal,norm;
			int startIndex = matrix.StartIndex;
			int i,n,pos;
			int definite = 0;
			int sign;
			for(i = 0; i < size; i++) {
				pivotVal = entries[startIndex];
				norm = Math.Abs(pivotVal)*eps;
				// Removes the contribution of the i earlier columns from the diagonal.
				pivotVal -= entries.LDLProduct(startIndex,-shift,-columnStep,i);
				// A pivot lost to cancellation makes the matrix count as singular.
				if(Math.Abs(pivotVal) <= norm)
					throw IllPosedException();
				// The reciprocal is stored so that Solve and XYProduct multiply instead of divide.
				entries[startIndex] = 1/pivotVal;

				// definite stays ±1 only while all pivots share one sign; any change of sign
				// zeroes it.
				sign = Math.Sign(pivotVal);
				if(i == 0)
					definite = sign;
				else if(definite != sign)
					definite = 0;

                pos = startIndex;
				// Updates column i below the pivot, row by row, using the i entries left of each.
				for(n = i+1; n < size; n++) {
					pos += rowStep;
					entries.Add(pos,-entries.PreProduct(pos,-columnStep,startIndex,-columnStep,i));
				}

				startIndex += shift;
			}
			// Set before the throw, so the factors stay in place for a caller that catches the
			// exception.
			SetFactorized(true);
			if(definite == 0)
				throw NonDefiniteException();
			return this;
		}

		/// <summary>
		/// Solve the linear inverse problem by back substitution.
		/// </summary>
		/// <param name="source">input vector of length equals to the <see cref="RealDenseSolver.SourceSize"/></param>
		/// <param name="target">output vector of length equals to the <see cref="RealDenseSolver.SourceSize"/></param>
		/// <remarks>Implement from <see cref="RealDirectSolver.Solve"/></remarks>
		public override void Solve(RealVector source, RealVector target)
		{
			EnsureFactorized();
			DenseMatrix matrix = Matrix;
			int size = matrix.NRows;
			// For an empty system the target is left untouched.
			if(size == 0)
				return;
			source.EnsureLength(size);
			target.EnsureLength(size);

			// forward substitution
			int columnStep = matrix.ColumnStep;
			int rowStep = matrix.RowStep;
			int shift = columnStep+rowStep;
			int startIndex = matrix.StartIndex;
            RealArray massif = matrix.Entries;

            // Get references to array accessors
			massif.Pointer(startIndex,shift);
            RealPointer src = source.Pointer();
            RealPointer trg = target.Pointer();
            // Both triangular passes use a unit diagonal; the stored reciprocal pivots are applied
            // separately in between.
            RealPointer unit = new RealPointer(1);
            
            // go...
            ForwardSubstitution(massif,startIndex,
										rowStep,columnStep,
										unit,
										src,trg,size);

			// scale diagonal
			VectorAlgebra.Mul(trg,massif.Pointer(startIndex,shift),size);

			// backing substitution
			startIndex += (size-1)*shift;

			// The backward pass runs in place over target from its last entry up, reading the
			// lower triangle transposed.
			trg.Reset(size-1,-1);
			ForwardSubstitution(massif,startIndex,
								-columnStep,-rowStep,
								unit,
								trg,trg,size);
		}
		
        /// <summary>
        /// Cholesly factorization and forward substitution with auxiliary summarizing.
        /// </summary>
		/// <param name="x">input/output vector of length <see cref="RealDenseSolver.SourceSize"/></param>
		/// <param name="y">input vector of length <see cref="RealDenseSolver.SourceSize"/>. Taken to be equal to x if is null.</param>
		/// <remarks>Implement from <see cref="RealDirectSolver.XYProduct"/></remarks>   
		public override double XYProduct(RealVector x, RealVector y)
		{
			EnsureFactorized();
			DenseMatrix matrix = Matrix;
			int size = matrix.NRows;
			if(size == 0) return 0;
			x.EnsureLength(size);
			// When y is null it is x itself, so the forward substitution overwrites x.
			if(y == null) y = x; else y.EnsureLength(size);

			// forward substitution
			int columnStep = matrix.ColumnStep;
			int rowStep = matrix.RowStep;
			int shift = columnStep+rowStep;
			int startIndex = matrix.StartIndex;
			RealArray massif = matrix.Entries;
			ForwardSubstitution(massif,startIndex,rowStep,columnStep,new RealPointer(1),
				x.Pointer(),y.Pointer(),size);
			// Returns the sum of y's entries squared, each weighted by its stored reciprocal
			// pivot.
			return y.InnerProduct(y,massif.Pointer(startIndex,shift),size);
		}
  }
}
