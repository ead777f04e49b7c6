/*
 * Holds a matrix's dimensions and an algebraic flag that Lock clears and Unlock restores.
 * Operations call EnsureAlgebraic to refuse locked matrices, and the other Ensure helpers throw
 * ArgumentException on shape mismatches.
 */
using System;

namespace Bravania.Matrices {
	
	[Serializable]
	public abstract class BaseMatrix : IMatrix, ICloneable {
		protected BaseMatrix (int nRows, int nColumns) {
			if (nRows < 0)
				throw new ArgumentException("Negative number of matrix rows " + nRows);
			if (nColumns < 0)
				throw new ArgumentException("Negative number of matrix columns " + nColumns);
			this.nRows = nRows;
			this.nColumns = nColumns;
		}

		// IMatrix implementation (BaseMatrix provides it entirely)
		public int NRows { 
			get { return nRows; }
		}

		public int NColumns {
			get { return nColumns; }
		}

		/// <summary>
		/// Makes a shallow copy that also carries the lock state, so subclasses that own storage
		/// must copy that storage themselves, as RealMatrix does.
		/// </summary>
		public virtual object Clone () {
			return MemberwiseClone();
		}

		/// <summary>
		/// Locking an already locked matrix throws; only the protected Unlock clears the lock.
		/// </summary>
		public void Lock () {
			if (!algebraic)
				throw new InvalidOperationException("Attempt to lock already locked matrix");
			algebraic = false;
		}

		protected void Unlock () {
			algebraic = true;
		}

		public void EnsureAlgebraic () {
			if (!algebraic)
				throw new NonAlgebraicException("Nonalgebraic matrix");
		}

		public void EnsureDimensions (IMatrix matrix) {
			EnsureDimensions(matrix.NRows, matrix.NColumns);
		}

		public void EnsureDimensions (int nRows, int nColumns) {
			if (nRows != this.nRows || nColumns != this.nColumns)
				throw new ArgumentException("Incompatible dimensions");
		}

		public void EnsureSquareMatrix () {
			if (nRows != nColumns)
				throw new ArgumentException("Non-square matrix");
		}

		#region Attributes

		private int nRows;
		private int nColumns;
		private bool algebraic = true;
		#endregion
	}
}
