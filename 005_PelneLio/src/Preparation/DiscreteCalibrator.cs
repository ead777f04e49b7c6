using System;
namespace PelneLio.Preparation {
	/// <summary>
	/// <c>DiscreteCalibrator</c> calibrates data by subtracting an origin value and dividing by a nonzero step value. The resulting calibrated value is an integer.
	/// </summary>
	[Serializable]
	public class DiscreteCalibrator: RealCalibrator {
		private double origin;
		private double scale;
		private double step;

		/// <summary>
		/// Constructs a standard unit step calibrator.
		/// </summary>
		public DiscreteCalibrator() : this(0, 1) {
		}

		/// <summary>
		/// Constructs a unit step calibrator with the specified parameters.
		/// </summary>
		/// <param name="origin">The origin value.</param>
		/// <param name="step">A nonzero step value.</param>
		public DiscreteCalibrator(double origin, double step) {
			this.origin = origin;
			// Goes through the property, so zero is rejected and scale stays equal to 1/step.
			Step = step;
		}

		/// <value>The origin value.</value>
		public double Origin {
			get {
				return origin;
			}
			set {
				origin = value;
			}
		}

		/// <value>A nonzero step value.</value>
		/// <remarks>
		/// Setting this property also modifies the <c>Scale</c> property.
		/// </remarks>
		public double Step {
			get {
				return step;
			}
			set {
				if (value == 0)
					throw new ArgumentException("Attempt to set the zero step");
				step = value;
				// Scale has no setter of its own, so this keeps it equal to 1/step on every
				// change.
				scale = 1/value;
			}
		}

		/// <value>The multiplier for a corrected value which is equal to <c>1/Step</c>.</value>
		public double Scale {
			get {
				return scale;
			}
		}
		/// <summary>
		/// Calibrates a double-precision value.
		/// </summary>
		/// <param name="v">The double-precision value to calibrate.</param>
		/// <returns>The calibrated value which is the rounded value of the ratio of the difference between the value and the origin value to the step value.</returns>
		public override double Calibrate(double v) {
			// Math.Round rounds midpoints to the even integer. With origin 0 and step 1, 2.5 gives
			// 2 and 3.5 gives 4.
			return Math.Round(scale*(v - origin));
		}

		/// <summary>
		/// Calculates a back calibrated double-precision value.
		/// </summary>
		/// <param name="v">The calibrated value to back calibrate.</param>
		/// <returns>The back calibrated value calculated according to the origin value and the step value.</returns>
		public override double BackCalibrate(double v) {
			// The input is rounded again, so non-integer values snap to the grid. With origin 10
			// and step 0.5, 3 maps back to 11.5.
			return origin + Math.Round(v)*step;
		}
	}
}
