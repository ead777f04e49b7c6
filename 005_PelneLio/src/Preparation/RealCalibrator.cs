using System;
using System.Globalization;

namespace PelneLio.Preparation
{
	//***********************************************************
	/// <summary>
	/// A predefined real-valued calibrator
	/// </summary>
	/// <remarks>
	/// <para>
	///	xCal = Calibrate(xReal), xReal = BackCalibrate(xCal)
	/// </para>
	/// </remarks>
	[Serializable]
	public class RealCalibrator: IRealCalibrator, ICalibrator, System.ICloneable
	{
		private IFormatProvider provider;

		//............................................................
		/// <summary>
		/// String translation format
		/// </summary>
		public IFormatProvider FormatProvider
		{
			get
			{
				// Reading the property fixes the current culture. Until then, CalibrateObject
				// converts without a provider.
				if (provider == null)
					provider = CultureInfo.CurrentCulture;
				return provider;
			}

			set
			{
				provider = value;
			}
		}

		/// <summary>
		/// Make this instance independent from the initial one
		/// </summary>
		public object Clone()
		{
			RealCalibrator result = (RealCalibrator)MemberwiseClone();
			// A provider that is not cloneable is shared with the copy.
			ICloneable c = provider as ICloneable;
			if (c != null)
				result.provider = (IFormatProvider)c.Clone();
			return result;
		}

		// Calibration methods.......................................
		/// <summary>
		/// Convert the calibratable object value to double using
		/// this class ability to deal with strings, number handles,
		/// NULL's and other empty values
		/// </summary>
		public virtual double CalibrateObject(object v)
		{
			object d = (provider == null)
				? Convert.ChangeType(v, typeof(double))
				: Convert.ChangeType(v, typeof(double), provider);
			return Calibrate((double)d);
		}

		/// <summary>
		/// Calibrate logical value, for real calibrator is identical to 
		/// CalibrateObject
		/// </summary>
		public virtual double Calibrate(double v)
		{
			return v;
		}

		public virtual double BackCalibrate(double v)
		{
			return v;
		}
	}

	//***********************************************************
	/// <summary>
	/// Calibrate and back calibrate real equals to a segment
	/// to real from other segment
	/// </summary>
	/// <remarks>
	///	x' = (x-a)/(b-a)		If x is out of (a..b), x' bounded
	///		= s(x-a)			by either 0.0 or 1.0
	///	x = a + x'(b-a)
	/// </remarks>
	[Serializable]
	public class SegmentCalibrator: RealCalibrator
	{
		double a;
		double b;
		double scale;

		public SegmentCalibrator()
			:this(0.0, 1.0)
		{
		}

		public SegmentCalibrator(double a, double b)
		{
			SetBounds(a, b);
		}

		public double A
		{
			get{return a;}
		}

		public double B
		{
			get{return b;}
		}

		public double Scale
		{
			get{return scale;}
		}

		public void SetBounds(double a, double b)
		{
			if (a == b)
				throw new System.ArgumentException
					("Attempt to set the identical bounds of segment");
			// Equal bounds are rejected because the scale would divide by zero. a greater than b
			// is allowed and gives a negative scale.
			this.a = a; this.b = b; scale = 1.0/(b - a);
		}

		public override double Calibrate(double v)
		{
			v = scale*(v - a);
			// Clamped into [0, 1]. For example, with a = 10 and b = 20, 15 gives 0.5 and 25 gives
			// 1.
			return (v <= 0.0)? 0.0: (v >= 1.0)? 1.0: v;
		}

		public override double BackCalibrate(double v)
		{
			// Inputs outside [0, 1] return the bound itself, matching the clamping in Calibrate.
			return (v <= 0.0)? a: (v >= 1.0)? b: a + v*(b - a);
		}
	}
}
