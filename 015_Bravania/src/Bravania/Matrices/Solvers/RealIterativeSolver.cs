/*
 * Shared base for iterative solvers. It holds the matrix, an optional square-matrix rule and a
 * lazily created iteration controller. The two convenience Solve overloads set the initial guess
 * in target and then call the abstract Solve with that controller.
 */
using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers {
	[Serializable]
	public abstract class RealIterativeSolver : IRealSolver, ICloneable {

		public abstract void Solve (RealVector source, RealVector target, IIterationController controller);

		protected RealIterativeSolver (bool squareMatrix) {
			this.squareMatrix = squareMatrix;
		}

		/// <summary>
		/// The controller is created on first use; because the field is not serialized, a
		/// deserialized solver gets a fresh one here.
		/// </summary>
		public IIterationController Controller {
			get {
				if (controller == null)
					controller = new IterationController();
				return controller;
			}
			set { controller = value; }
		}

		public double AccuracyLimit {
			get { return Controller.AccuracyLimit; }
			set { Controller.AccuracyLimit = value; }
		}

		public double ReachedAccuracy {
			get { return Controller.ReachedAccuracy; }
		}

		protected virtual void Attach (IRealMatrix matrix) {
			this.matrix = matrix;
			if (matrix != null && squareMatrix && matrix.NRows != matrix.NColumns)
				throw new ArgumentException("Non-square matrix");
		}

		public IRealMatrix Matrix {
			get { return matrix; }
			set { Attach(value); }
		}

		public virtual void Clear () {
			matrix = null;
			controller = null;
		}

		/// <summary>
		/// Clear drops the copied references, so the clone builds its own controller; the matrix is
		/// then set back through Attach, which repeats the square check.
		/// </summary>
		public object Clone () {
			RealIterativeSolver clone = (RealIterativeSolver)MemberwiseClone();
			clone.Clear();
			clone.Matrix = matrix;
			return clone;
		}

		public int SourceSize {
			get { return matrix.NRows; }
		}

		public int TargetSize {
			get { return matrix.NColumns; }
		}

		public void Solve (RealVector source, RealVector target) {
			// Starts from the zero vector of TargetSize elements.
			target.Assign(0, TargetSize);
			Solve(source, target, Controller);
		}

		public void Solve (RealVector source, RealVector target, RealVector starting) {
			// When target is the starting vector, it already holds the guess.
			if (!ReferenceEquals(target, starting))
				target.Assign(starting, TargetSize);
			Solve(source, target, Controller);
		}

		#region Attributes

		private IRealMatrix matrix;
		private bool squareMatrix;
		[NonSerialized] private IIterationController controller;
		#endregion
	}
}
