using System;
using Bravania.Util;
using PelneLio.Mining;
namespace PelneLio.Approximation {
	/// <summary>
	/// <c>Solution</c> represents the solution of a least squares problem arising in an approximator construction.
	/// </summary>
	[Serializable]
	public sealed class Solution {
		private OrthonormalBase nullSpace;
		private double[] errors;
		private Approximator approximator;
		
		/// <summary>
		/// Constructs an instance of <c>Solution</c>.
		/// </summary>
		/// <param name="approximator">The approximator defined by the solution.</param>
		/// <param name="results">The results of solution of a system of linear equations.</param>
		public Solution(Approximator approximator, LeastSquares results) {
			// Count is the length of FittingErrors. PolynomialInfo.Regression.Complete passes a
			// null approximator when that length is zero.
			this.errors = results.FittingErrors;
			this.nullSpace = results.NullSpace;
			this.approximator = approximator;
		}
		/// <value>The kernel of the operator arising in by the least squares problem.</value>
		public OrthonormalBase NullSpace {
			get {
				return nullSpace;
			}
		}

		/// <value>An array defining the norm of residual vectors corresponding to each solution of the problem.</value>
		public double[] FittingErrors {
			get {
				return errors;
			}
		}

		/// <value>The number of computed solutions.</value>
		public int Count {
			get {
				return errors.Length;
			}
		}

		/// <value>The approximator defined by the solution.</value>
		public Approximator Approximator {
			get {
				return approximator;
			}
		}
	}
}
