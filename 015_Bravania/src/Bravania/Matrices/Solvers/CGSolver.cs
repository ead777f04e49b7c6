using System;

using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers {
	//
	// Implements a conjugate gradient SPD-solver.
	//
	[Serializable]
	public sealed class CGSolver : RealIterativeSolver {
		public CGSolver () : base(true) { }
		public CGSolver (IRealMatrix matrix) : base(true) {
			this.Matrix = matrix;
		}

		public override void Solve (RealVector source, RealVector target, IIterationController controller) {
			IRealMatrix matrix = Matrix;
			int n = matrix.NRows;
			double b2n = source.Norm(n);
			// A zero right-hand side gives the zero solution, and the controller is never
			// consulted.
			if (b2n == 0) {
				target.Assign(0, n);
				return;
			}
			double[] rArr, pArr, AxArr;
			RealVector r, p, Ax;
			r = new RealVector(rArr = new double[n]);
			p = new RealVector(pArr = new double[n]);
			Ax = new RealVector(AxArr = new double[n]);
			RealPointer bp = source.Pointer();

			// The residual is kept as r = A x - b, the opposite sign to b - A x, hence the negated
			// step a below.
			matrix.Multiply(target, r);
			r.Add(source, -1);
			VectorAlgebra.Assign(pArr, 0, 1, rArr, 0, 1, n);
			double e = RealMath.Dot(rArr, rArr);
			// w scales the drift limit; after m corrections it is exp(m*m/n). For n = 100 that
			// gives exp(0.01), exp(0.04), exp(0.09).
			double w = 1;
			double xi = Math.Exp(1.0 / n);
			double xn = xi * xi;
			double rd = 0;
			// Opposed to common CGM for n defined by the particular equation,
			// we repeat accurate calculation of residual after test for
			// termination approximately every sqrt(n) steps.
			// Such periodical correction helps us to diminish impact of
			// accumulated roundoff errors.
			double t = Math.Sqrt(n);
			double res = t;
			int k = 0;
			try {
				if (!controller.StartIterations(0, Math.Sqrt(e) / b2n))
					return;
				while (true) {
					if (k >= res) {
						res += t;
						w *= xi;
						xi *= xn;
						matrix.Multiply(target, Ax);
						// rd is the squared gap between the true residual and the recurrence r.
						// Until the first correction it is 0, so the second stop test holds only
						// at e <= 0.
						rd = Rfe(AxArr, bp, rArr);
					}
					matrix.Multiply(p, Ax);
					double a, ep;
					ep = RealMath.Dot(pArr,AxArr);
					if (ep <= 0)
						// This is possible if matrix is not SPD
						throw new CalculationException("Nonpositive matrix!");
					a = -e / ep;
					target.Add(p, a, n);
					RealMath.Axpy(rArr, a, AxArr, rArr);
					ep = e;
					e = RealMath.Dot(rArr, rArr);
					k += 1;
					// The second test stops once the recursive residual has fallen to the level of
					// accumulated rounding drift.
					if (controller.NeedStopIterations(k, Math.Sqrt(e) / b2n) || e <= w * rd)
						break;
					RealMath.Axpy(pArr, e / ep, pArr, rArr);
				}
			} finally {
				// Runs even when the nonpositive-matrix exception leaves the loop.
				controller.FinishIterations();
			}
		}

		// Evaluates rounding free estimator of |Ay - b|^2
		private static double Rfe (double[] Ax, RealPointer b, double[] r) {
			// n comes from Ax, so b must have at least n entries; each term is (Ax - b) - r.
			int n = Ax.Length;
			double res = 0;
			int i = 0;
			while (i < n) {
				double d = Ax[i] - b.Value - r[i];
				res += d * d;
				i++;
				b.Next();
			}
			return res;
		}
	}
}
