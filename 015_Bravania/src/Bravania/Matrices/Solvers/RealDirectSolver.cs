using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
	/// <summary>
	/// Abstract base class for direct solvers of real linear systems.
	/// </summary>
	[Serializable]
	public abstract class RealDirectSolver: IRealSolver, ICloneable
	{
		// factorization flag
		bool factorized = false;
		/// <summary>
		/// Gets the dimension of the source vectors.
		/// </summary>
		public abstract int SourceSize { get; }
		/// <summary>
		/// Gets the dimension of the target vectors.
		/// </summary>
		public abstract int TargetSize { get; }
		/// <summary>
		/// Clone the solver
		/// </summary>
		/// <returns>Cloned solver</returns>
		public virtual object Clone() {
            // MemberwiseClone copies fields by reference. Clear then resets the clone, so it must
            // be factorized again. Through the virtual Clear a dense solver's clone also loses its
            // matrix.
            RealDirectSolver clone = (RealDirectSolver)MemberwiseClone();
            clone.Clear();
            return clone;
		}
        /// <summary>
        /// Clears the solver for reuse with the same matrix and dimensions.
        /// </summary>
        public virtual void Clear()
        {
            factorized = false;
        }
        /// <summary>
        /// Exception thrown if a matrix is nonpositive.
        /// </summary>
        /// <returns>The exception must be thrown</returns>
        public static CalculationException NonPositiveException()
        {
            // These return the exception and do not throw it, so the caller must throw.
            return new CalculationException("Nonpositive matrix");
        }
        /// <summary>
        /// Exception thrown if a matrix is nondefinite.
        /// </summary>
        /// <returns>The exception must be thrown</returns>
        public static CalculationException NonDefiniteException()
        {
            return new CalculationException("Nondefinite matrix");
        }
        /// <summary>
        /// Exception thrown if a matrix is ill-posed
        /// </summary>
        /// <returns>The exception must be thrown</returns>
        public static CalculationException IllPosedException()
        {
            return new CalculationException("Ill-posed matrix");
        }

        #region IRealSolver members
        /// <summary>
        /// Solve matrix equation <c>target</c> = matrix<sup>-1</sup> * <c>source</c>.
        /// </summary>
        /// <remarks>Memory areas of vectors <c>source</c> and <c>target</c> may overlap.</remarks>
        /// <param name="source">Source vector.</param>
        /// <param name="target">Target vector.</param>
        public abstract void Solve(RealVector source, RealVector target);
        #endregion

		#region Factorization
		/// <summary>
		/// Shows if the solver is factorized.
		/// </summary>
		/// <remarks>
		/// Use the method <c>Reuse()</c> of <c>LinearSolver</c> class to reuse 
        /// the solver for the same matrix and dimensions. 
		/// </remarks>
		public bool Factorized {
			get {
				return factorized;
			}
		}
		/// <summary>
		/// Sets <c>Factorized</c> flag.
		/// </summary>
		protected void SetFactorized(bool val) {
			factorized = val;
		}

        /// <summary>
        /// Ensures that the solver is factorized.
        /// </summary>
        public void EnsureFactorized()
        {
            if (!factorized)
            {
                throw new NonFactorizedException("Nonfactorized matrix");
            }
        }
        /// <summary>
        /// Factorizes the solver if not done yet and returns factorized solver.
        /// </summary>
        public abstract RealDirectSolver Factorize();
        #endregion

		#region Iterative refinement
		/// <summary>
		/// Solves the system and refines the result in order to make residual as small as possible. 
		/// </summary>
		/// <returns><c>True</c> if the refinement was equal to the machine accuracy, 
		/// <c>false</c> otherwise.</returns>
		public bool SolveAndRefine(RealMatrix matrix, RealVector source, RealVector target) {
			// Residual and correction buffers are allocated on every call. ConstructRefinedInverse
			// uses the private overload to share one pair across columns.
			matrix.EnsureDimensions(SourceSize, TargetSize);
			return SolveAndRefine(matrix, source, target, new RealVector(SourceSize), new RealVector(TargetSize));
		}
		bool SolveAndRefine(RealMatrix matrix, RealVector source, RealVector target, 
			RealVector residual, RealVector correction) {
		
			int size = TargetSize;
			// The stopping threshold is twice the matrix epsilon, relative to the largest target
			// component.
			double epsilon = matrix.Epsilon*2;
			const double good_ratio = 3;
			// The first pass may have a correction up to 1.5 times the target norm (good_ratio /
			// 2). After that, each relative correction must be at most half the previous one.
			double largestRatio = good_ratio;
			Solve(source,target);
			while (true) {
				double targetNorm = target.NormMax(size);
				// A zero solution counts as converged. This also keeps the ratio below from
				// dividing by zero.
				if (targetNorm == 0) break;
				// residual = matrix*target - source, so the correction solved from it is
				// subtracted, not added.
				matrix.Multiply(target, residual);
				residual.Add(source, -1);
				Solve(residual, correction);
				target.Add(correction, -1, size);
				double correctionNorm = correction.NormMax();
				if (correctionNorm <= epsilon*targetNorm) break;
				double ratio = correctionNorm/targetNorm;
				// Example: ratios 0.1 then 0.04 keep refining, but 0.1 then 0.06 return false
				// because 0.06 > 0.05. The target keeps the last correction even on false.
				if (ratio > largestRatio/2) return false;
				largestRatio = ratio;
			}
			return true;
		}
		#endregion

        #region Work with inverse matrix
		DenseMatrix EnsureInversion(DenseMatrix target) {
			int m = TargetSize; int n = SourceSize;
			// The inverse has TargetSize rows and SourceSize columns. A supplied matrix must
			// already have exactly those dimensions.
			if (target == null) target = new DenseMatrix(m, n);
			else {
				target.EnsureAlgebraic();
				target.EnsureDimensions(m, n);
			}
			return target;
		}
		/// <summary>
		/// Constructs inverse matrix and stores it in <c>target</c> matrix.
		/// </summary>
		/// <param name="target">Target matrix.</param>
		/// <returns>Calculated inverse matrix</returns>
		public DenseMatrix ConstructInverse(DenseMatrix target) {
			target = EnsureInversion(target);
			// An empty inverse is returned as is, without calling Solve.
			if (target.NRows == 0 || target.NColumns == 0) return target;

			int ncols = target.NColumns;
			// The unit vector is as long as a column count, which equals SourceSize. The
			// RealVector wraps entries1 directly, so clearing the array resets the source.
			double[] entries1 = new double[ncols];
			RealVector source = new RealVector(entries1);

			System.Collections.IEnumerator targetColumns = target.Columns.GetEnumerator();
			int k = 0;
			while (targetColumns.MoveNext()) {
				// The whole array is cleared each pass to remove the 1 left by the previous
				// column.
				Array.Clear(entries1, 0, ncols);
				entries1[k] = 1;
				// k counts columns in enumeration order, so column k receives the solution for the
				// k-th unit vector.
				Solve(source, (RealVector)targetColumns.Current);
				k++;
			}
			return target;
		}
		/// <summary>
		/// Constructs refined inverse matrix and stores it in <c>target</c> matrix.
		/// </summary>
		/// <param name="matrix">The matrix of the solver</param>
		/// <param name="target">Target matrix.</param>
		/// <returns>Calculated inverse matrix</returns>
		public DenseMatrix ConstructRefinedInverse(RealMatrix matrix, DenseMatrix target) {
			matrix.EnsureDimensions(SourceSize, TargetSize);
			target = EnsureInversion(target);
			if (target.NRows == 0 || target.NColumns == 0) return target;

			int ncols = target.NColumns;
			double[] entries1 = new double[ncols];
			RealVector source = new RealVector(entries1);
			// One residual (SourceSize) and one correction (TargetSize) are allocated once and
			// shared by all columns.
			RealVector residual = new RealVector(ncols);
			RealVector correction = new RealVector(target.NRows);

			System.Collections.IEnumerator targetColumns = target.Columns.GetEnumerator();
			int k = 0;
			while (targetColumns.MoveNext()) {
				Array.Clear(entries1, 0, ncols);
				entries1[k] = 1;
				SolveAndRefine(matrix, source, (RealVector)targetColumns.Current, residual, correction);
				k++;
			}
			return target;
		}
        #endregion

        #region Bilinear Forms
		/// <summary>
		/// Calculates the square of induced norm <c>|x|= sqrt(A^-1*x*x)</c> 
		/// provided the coefficient matrix is positive definite.
		/// </summary>
		/// <remarks>Replaces the content of <c>y</c> with A^-1 * x.</remarks>
		/// <param name="x">Vector to calculate the norm of.</param>
		/// <param name="y">Temporary vector</param>
		/// <returns>The square of the norm (real nunmber)</returns>
		public virtual double XYProduct(RealVector x, RealVector y) {
			// The form x·A⁻¹x needs one vector length for both sides, so a non-square solver is
			// rejected.
			int size = SourceSize; // also TargetSize - the matrix is square
			if (size != TargetSize)
				throw new InvalidOperationException("Non-square matrix");
			
			x.EnsureLength(size);
			// A null y gets a temporary vector. Otherwise y is overwritten with A⁻¹x.
			if (y == null) y = new RealVector(size); else y.EnsureLength(size);
			Solve(x,y);
			return x.InnerProduct(y, size);
		}
        #endregion
    }
}
