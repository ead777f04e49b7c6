using System;
namespace PelneLio.Preparation {
	/// <summary>
	/// <c>CutOffCalibrator</c> calibrates data by subtracting a cut-off value and multiplying by a scale coefficient. Negative values are cut off by zero.
	/// </summary>
	[Serializable]
	public class CutOffCalibrator: RealCalibrator {
		private double origin;
		private double scale;

		/// <summary>
		/// Constructs a standard cut-off calibrator.
		/// </summary>
		public CutOffCalibrator() : this(0, 1) {
		}
		/// <summary>
		/// Constructs a cut-off calibrator with the specified parameters.
		/// </summary>
		/// <param name="origin">The cut-off value.</param>
		/// <param name="scale">The scale coefficient.</param>
		public CutOffCalibrator(double origin, double scale) {
			this.origin = origin;
			// Goes through the property, so a zero scale is rejected in the constructor too.
			Scale = scale;
		}

		/// <value>The cut-off value.</value>
		public double Origin {
			get {
				return origin;
			}
			set {
				origin = value;
			}
		}

		/// <value>The scale coefficient.</value>
		/// <remarks>
		/// Scale should be not equal to zero.
		/// </remarks>
		public double Scale {
			get {
				return scale;
			}
			set {
				if (value == 0)
					throw new ArgumentException("Attempt to set the zero scale");
				scale = value;
			}
		}
		/// <summary>
		/// Calibrates a double-precision value.
		/// </summary>
		/// <param name="v">The double-precision value to calibrate.</param>
		/// <returns>The calibrated value which is the difference between given value and the cut-off value times the scale coefficient. If the resulting value is negative, then zero is returned instead.</returns>
		public override double Calibrate(double v) {
			// With origin 2 and scale 0.5, the value 6 becomes 2 and anything below 2 becomes 0.
			// With a negative scale, it is the values above the origin that are cut to 0.
			return Math.Max(scale * (v - origin), 0);
		}
		/// <summary>
		/// Calculates a back calibrated double-precision value.
		/// </summary>
		/// <param name="v">The calibrated value to back calibrate.</param>
		/// <returns>The back calibrated value calculated according to the cut-off value and the scale coefficient.</returns>
		public override double BackCalibrate(double v) {
			// Negative inputs count as 0 and map back to the origin, so every value cut off by
			// Calibrate comes back as the origin. With the numbers above, 2 maps back to 6.
			return origin + Math.Max(v, 0)/scale;
		}
	}
}
