using System;
using Bravania.Util;
namespace PelneLio.Preparation {
	/// <summary>
	/// <c>BooleanCalibrator</c> calibrates data of <c>System.Boolean</c> type or string representations of boolean vaues (which may be <c>System.Boolean.TrueString</c> fields) within a specified tolerance, to double values in the interval [0, 1]. Values outside of the specified boolean tolerance and cut off by this interval, are considered as <c>TRUE</c> or <c>FALSE</c>.
	/// </summary>
	[Serializable]
	public class BooleanCalibrator: RealCalibrator {
		private string trueString = Boolean.TrueString;
		private string falseString = Boolean.FalseString;
		private string unknownString = String.Empty;
		private double tolerance = 0.5;
		private bool allowDBNull;

		/// <summary>
		/// Constructs standard boolean calibrator which works only with System.Boolean type.
		/// </summary>
		public BooleanCalibrator() {
		}

		/// <value>If <c>true</c> then <c>System.DBNull</c> values are calibrated to 0.5 which means "unknown".</value>
		public bool AllowDBNull {
			get {
				return allowDBNull;
			}
			set {
				allowDBNull = value;
			}
		}
		/// <value>String representation of <c>TRUE</c> values, by default equal to <c>System.Boolean.TrueString</c>.</value>
		public string TrueString {
			get {
				return trueString;
			}
			set {
				trueString = value;
			}
		}
		/// <value>String representation of <c>FALSE</c> values, by default equal to <c>System.Boolean.FalseString</c>.</value>
		public string FalseString {
			get {
				return falseString;
			}
			set {
				falseString = value;
			}
		}
		/// <value>String representation of unknown values, by default it is empty string.</value>
		public string UnknownString {
			get {
				return unknownString;
			}
			set {
				unknownString = value;
			}
		}

		/// <value>Special boolean tolerance. Values greater than <c>1 - tolerance</c> are considered as <c>TRUE</c>. Values less than <c>tolerance</c> are considered as <c>FALSE</c>. The values within <c>[tolerance, 1 - tolerance]</c> are considered as unknown. For zero tolerance all values except exact 0 and 1 are unknown.</value>
		public double Tolerance {
			get {
				return tolerance;
			}
			set {
				tolerance = value;
			}
		}
		/// <summary>
		/// Conversor of types to doubles.
		/// </summary>
		/// <param name="v">The object to calibrate.</param>
		/// <returns>The value of 0 or 1 for boolean values. The value of |0.5| for string representations of boolean values and <c>System.DBNull</c> values (if <c>AllowDBNull</c> is set to <code>true</code>). In all other cases <c>double.NaN</c> or exception is returned.</returns>
		///<exception cref="CalibrationException">This exception is thrown in the case of illegitimate type of a calibrated object or invalid value of property. </exception>
		public override double CalibrateObject(Object v) {
			if (v != null) {
				// A DBNull with AllowDBNull off falls through to the base calibrator.
				if (v is DBNull && allowDBNull)
					return 0.5;
				if (v is Boolean)
					return (Boolean)v ? 1 : 0;
				var s = v as String;
				if (s != null) {
					// Surrounding whitespace is ignored, but the comparison is ordinal and
					// case-sensitive, so by default only "True" and "False" match.
					s = s.Trim();
					// False is tested before true, and unknown last, so if two of the strings are
					// set equal the earlier test wins.
					if (s.Equals(falseString))
						return 0;
					if (s.Equals(trueString))
						return 1;
					if (s.Equals(unknownString))
						return 0.5;
				}
			}
			// Null, other types and unmatched strings go to the base calibrator.
			return base.CalibrateObject(v);
		}
		/// <summary>
		/// Calibrates a double-precision value to the interval [0, 1].
		/// </summary>
		/// <param name="v">The double-precision value to calibrate.</param>
		/// <returns>The value cut off by the interval [0, 1].</returns>
		public override double Calibrate(double v) {
			// Any double is clamped to [0, 1]. NaN fails both comparisons and passes through
			// unchanged.
			return v < 0 ? 0 : (v > 1 ? 1 : v);
		}
		/// <summary>
		/// Back calibrates a double-precision value.
		/// </summary>
		/// <param name="v">The value to back calibrate.</param>
		/// <returns>The original value returned by a calibrator.</returns>
		public override double BackCalibrate(Double v) {
			return v < 0 ? 0 : (v > 1 ? 1 : v);
		}

		/// <summary>
		/// Checks whether the specified value corresponds to TRUE.
		/// </summary>
		/// <param name="v">The double-precision value to check.</param>
		/// <returns><c>true</c> if the specified value corresponds to TRUE.</returns>
		public bool IsTrue(double v) {
			// With the default tolerance 0.5, values above 0.5 are true, values below 0.5 are
			// false, and exactly 0.5 is unknown.
			return 1 - v < tolerance;
		}

		/// <summary>
		/// Checks whether the specified value corresponds to FALSE.
		/// </summary>
		/// <param name="v">The double-precision value to check.</param>
		/// <returns><c>true</c> if the specified value corresponds to FALSE.</returns>
		public bool IsFalse(double v) {
			return v < tolerance;
		}

		/// <summary>
		/// Checks whether the specified value corresponds to unknown value.
		/// </summary>
		/// <param name="v">The double-precision value to check.</param>
		/// <returns><c>true</c> if the specified value corresponds to unknown value.</returns>
		public bool IsUnknown(double v) {
			// Holds exactly when neither IsTrue nor IsFalse holds.
			return v >= tolerance && 1 - v >= tolerance;
		}
		/// <summary>
		/// Return the string representation of the specified value with respect to the given boolean tolerance.
		/// </summary>
		/// <param name="v">A double-precision value to make string representation of.</param>
		/// <returns><c>FalseString</c> if <c>IsFalse(v)</c>, <c>TrueString</c> if <c>IsTrue(v)</c> and <c>UnknownString</c> in all other situations.</returns>
		public string ToString(double v) {
			// A tolerance above 0.5 can make a value both true and false, for instance 0.5 with
			// tolerance 0.6. The false test comes first, so FalseString is returned.
			return IsFalse(v) ? falseString : (IsTrue(v) ? trueString : unknownString);
		}
	}
}
