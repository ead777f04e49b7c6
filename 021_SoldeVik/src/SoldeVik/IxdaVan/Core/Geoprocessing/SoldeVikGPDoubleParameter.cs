/*
 * Double parameter whose constructors call Initialize to install a double data type and value, and
 * can then attach a numeric domain and seed Value with the lower limit. Value reads and writes
 * through an IGPDouble cast of GpValue.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public sealed class SoldeVikGPDoubleParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPDoubleParameter() : this("", "")
		{
		}

		public SoldeVikGPDoubleParameter(string name, string displayName) : base(name, displayName)
		{
			this.Initialize();
		}

		public SoldeVikGPDoubleParameter(string name, string displayName, double value) : base(name, displayName)
		{
			this.Initialize();
			this.Value = value;
		}

		public SoldeVikGPDoubleParameter(string name, string displayName, double min, double max) : base(name, displayName)
		{
			// Equal limits pass; only min greater than max is rejected, before anything is
			// initialized.
			if (min > max)
			{
				throw new ArgumentOutOfRangeException(global::IxdaVan.StringLookup.GetMessage("", 57830));
			}
			this.Initialize();
			// Low limit exclusive, high limit inclusive, no empty value: with min 0 and max 10,
			// values above 0 up to and including 10 fit the domain.
			this.Domain = this.CreateNumericDomain(min, max, false, false, true);
			this.Value = min;
		}

		public SoldeVikGPDoubleParameter(string name, string displayName, bool allowEmpty, double min, bool minInclusive) : base(name, displayName)
		{
			this.Initialize();
			// The upper limit is double.MaxValue and exclusive, so in practice only the lower
			// bound, inclusive or not by argument, limits the value.
			this.Domain = this.CreateNumericDomain(min, 1.7976931348623157E+308, allowEmpty, minInclusive, false);
			this.Value = min;
		}

		public SoldeVikGPDoubleParameter(string name, string displayName, bool allowEmpty, double min, double max, bool minInclusive) : base(name, displayName)
		{
			if (min > max)
			{
				throw new ArgumentOutOfRangeException(global::IxdaVan.StringLookup.GetMessage("", 57830));
			}
			this.Initialize();
			// Same as the two-limit case, but empty values and the inclusiveness of the low limit
			// are chosen by the caller.
			this.Domain = this.CreateNumericDomain(min, max, allowEmpty, minInclusive, true);
			this.Value = min;
		}
		public double Value
		{
			get
			{
				return ((IGPDouble)this.GpValue).Value;
			}
			set
			{
				((IGPDouble)this.GpValue).Value = value;
			}
		}
		/// <summary>
		/// Must run before Domain or Value is set, since Value casts GpValue to IGPDouble.
		/// </summary>
		private void Initialize()
		{
			base.DataType = new GPDoubleTypeClass();
			this.GpValue = new GPDoubleClass();
		}
		/// <summary>
		/// The low limit and its inclusiveness are set as properties, while the high limit takes
		/// its inclusiveness in the same SetHighLimit call.
		/// </summary>
		private IGPDomain CreateNumericDomain(double lowLimit, double highLimit, bool allowEmpty, bool lowLimitInclusive, bool highLimitInclusive)
		{
			GPNumericDomainClass gPNumericDomainClass = new GPNumericDomainClass
			{
				AllowEmpty = allowEmpty,
				LowLimit = lowLimit,
				LowLimitInclusive = lowLimitInclusive
			};
			((IGPNumericDomain)gPNumericDomainClass).SetHighLimit(highLimitInclusive, highLimit);
			return gPNumericDomainClass;
		}
	}
}
