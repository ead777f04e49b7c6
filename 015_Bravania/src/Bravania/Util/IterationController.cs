/*
 * Decides whether an iteration loop should start or stop by comparing the absolute accuracy with a
 * limit, and remembers the last value it was given.
 */
using System;

namespace Bravania.Util {
	public class IterationController : IIterationController {
		private double accuracyLimit;
		private double accuracy;

		/// <summary>
		/// The limit stays at zero, so iterations start for any nonzero accuracy and stop only once
		/// the accuracy is exactly zero.
		/// </summary>
		public IterationController() {
		}
		public IterationController(double accuracyLimit) {
			this.accuracyLimit = accuracyLimit;
		}

		public double AccuracyLimit {
			get { return accuracyLimit; }
			set { accuracyLimit = value; }
		}
		public double ReachedAccuracy {
			get { return accuracy; }
		}

		public virtual bool StartIterations(int count, double accuracy) {
			this.accuracy = accuracy;
			return Math.Abs(accuracy) > accuracyLimit;
		}
		public virtual bool NeedStopIterations(int count, double accuracy) {
			this.accuracy = accuracy;
			return Math.Abs(accuracy) <= accuracyLimit;
		}

		public virtual void FinishIterations() {
		}
	}
}
