using System;
using PelneLio.Transformation;
namespace PelneLio.Preparation {
	/// <summary>
	/// <c>LogCalibrator</c> calibrates data by applying the logarithmic transform. It is obtained by a composition a cut-off calibration and the logarithmic transformation of the cut-of value and value.
	/// </summary>
	[Serializable]
	public class LogCalibrator: CutOffCalibrator {
		/// <summary>
		/// Constructs a standard logarithm calibration.
		/// </summary>
		public LogCalibrator(): base(1, 1) {
		}

		/// <summary>
		/// Constructs a logarithm calibration with the specified cut-off value.
		/// </summary>
		/// <param name="cutoff">The cut-off value.</param>
		/// <remarks>
		/// The cut-off value should not be zero.
		/// </remarks>
		public LogCalibrator(double cutoff) {
			// Scale is set to 1/cutoff below, which would not be finite for zero.
			if (cutoff == 0)
				throw new ArgumentException("The cut-off value equals to zero");
			// Scale = 1/cutoff makes the result log(v / cutoff) beyond the cut-off and 0
			// otherwise. With cutoff 10, the value 100 becomes ln 10.
			Origin = cutoff;
			Scale = 1/cutoff;
		}

		/// <summary>
		/// Constructs a logarithm calibrator with the specified parameters.
		/// </summary>
		/// <param name="origin">The cut-off value.</param>
		/// <param name="scale">The scale coefficient.</param>
		public LogCalibrator(double origin, double scale): base(origin, scale) {
		}

		/// <summary>
		/// Constructs a logarithm calibrator by the origin and a given range
		/// </summary>
		/// <param name="origin">The cutoff value.</param>
		/// <param name="x">The arbitrary value.</param>
		/// <param name="y">The calibrated value.</param>
		/// <remarks>
		/// The cutoff value can not be equal to the arbitrary value.
		/// Otherwise an exception will be throw.
		/// </remarks>
		public LogCalibrator(double origin, double x, double y) {
			if (x == origin || y <= 0)
				throw new ArgumentException("Incorrect parameters of calibration");
			Origin = origin;
			// Solves log(1 + s*(x - origin)) = y for s, so that Calibrate(x) = y. y > 0 keeps e^y
			// - 1 positive, so the scale is never zero, and its sign follows x - origin. With
			// origin 0, x = 10 and y = ln 2 the scale is 0.1.
			Scale = (Math.Exp(y) - 1)/(x - origin);
		}
		/// <summary>
		/// Calibrates a double-precision value.
		/// </summary>
		/// <param name="v">The double-precision value to calibrate.</param>
		/// <returns>The calibrated value which is the logarithm of the 1 plus cut-off calibrated value.</returns>
		public override double Calibrate(double v) {
			// One plus the cut-off value is at least 1, so the result is never negative and is 0
			// at and below the cut-off.
			return Math.Log(1 + base.Calibrate(v));
		}

		/// <summary>
		/// Calculates a back calibrated double-precision value.
		/// </summary>
		/// <param name="v">The calibrated value to back calibrate.</param>
		/// <returns>The back calibrated value calculated according to the cut-off value and the scale coefficient.</returns>
		public override double BackCalibrate(double v) {
			// Inverts Calibrate for nonnegative v. Negative inputs count as 0 and give the origin.
			return Origin + (Math.Exp(Math.Max(v, 0)) - 1)/Scale;
		}
	}
}
