using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	/// <summary>
	/// Creates a geoprocessing parameter to accept or return a 32-bit
	/// (4-byte) signed integer.
	/// </summary>
	public sealed class SoldeVikGPInt32Parameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPInt32Parameter()
			: this( "", "" )
		{
		}

		public SoldeVikGPInt32Parameter( string name,
		                               string displayName )
			: base( name, displayName )
		{
			EnsureValues();
		}

		public SoldeVikGPInt32Parameter( string name,
		                               string displayName,
		                               int value )
			: base( name, displayName )
		{
			EnsureValues();
			Value = value;
		}

		public SoldeVikGPInt32Parameter( string name,
		                               string displayName,
		                               int value,
		                               int min,
		                               int max )
			: base( name, displayName )
		{
			if ( value >= min && value <= max )
			{
				if ( min <= max )
				{
					EnsureValues();
					Domain = CreateDomain( min, max );
					Value = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException( "min" );
				}
			}
			else
				throw new ArgumentOutOfRangeException( "value" );
		}

		public SoldeVikGPInt32Parameter( string name,
		                               string displayName,
		                               bool allowEmpty,
		                               int min,
		                               bool minInclusive )
			: base( name, displayName )
		{
			EnsureValues();
			Domain = CreateDomain( min, int.MaxValue, allowEmpty, minInclusive, false );

			if ( !allowEmpty )
			{
				// Go ahead and configure the default value.
				Value = minInclusive ? min : min + 1;
			}
		}

		public SoldeVikGPInt32Parameter( string name,
		                               string displayName,
		                               bool allowEmpty,
		                               int min,
		                               int max,
		                               bool minInclusive )
			: base( name, displayName )
		{
			if ( min > max )
				throw new ArgumentOutOfRangeException( "min" );

			EnsureValues();
			Domain = CreateDomain( min, max, allowEmpty, minInclusive, true );

			if ( !allowEmpty )
			{
				// Go ahead and configure the default value.
				if ( minInclusive )
				{
					Value = min;
				}
				else if ( max - min <= 1 )
				{
					// Just set the value to the max, because min is out of range.
					Value = max;
					return;
				}
				else
				{
					Value = max;
				}
			}
		}

		/// <summary>
		/// Provides access to the 4-byte integer value for this parameter
		/// </summary>
		public int Value
		{
			get { return ( GpValue as IGPLong ).Value; }
			set { ( GpValue as IGPLong ).Value = value; }
		}

		/// <summary>
		/// Makes certain that a value is always setup, for properties and
		/// methods that access the value, regardless of context.
		/// </summary>
		private void EnsureValues()
		{
			DataType = new GPLongTypeClass();
			GpValue = new GPLongClass();
		}

		/// <summary>
		/// Creates the domain that is used for this integer range. The range
		/// is inclusive.
		/// </summary>
		/// <param name="min">Minimum, low number in the range.</param>
		/// <param name="max">Maximum, high number in the range.</param>
		/// <returns>
		/// The new geoprocessor range domain that encapsulates the width
		/// of the integer.
		/// </returns>
		private IGPDomain CreateDomain( int min, int max )
		{
			return new GPRangeDomainClass { MinValue = min, MaxValue = max };
		}

		/// <summary>
		/// Creates the domain that is used for this integer numeric range. 
		/// The numeric domain provides extended options, such as whether to 
		/// inclusively include either high or low values, whether to allow
		/// empty values, etc.
		/// </summary>
		/// <param name="min">Minimum, low value in the range of numbers.</param>
		/// <param name="max">Maximum, high value in the range of numbers.</param>
		/// <param name="allowEmpty">Allow this parameter to be empty?</param>
		/// <param name="lowInclusive">
		/// Whether to inclusively include (if <c>true</c>) otherwise exclude (if <c>false</c>)
		/// the low value in the range.
		/// </param>
		/// <param name="hasHighClause">
		/// Whether the high clause for a range is valid. If <c>false</c> then
		/// the parameter <paramref name="max"/> is ignored and the high
		/// value is essentially not present in the range.
		/// </param>
		/// <returns>
		/// </returns>
		private IGPDomain CreateDomain( int min, int max, bool allowEmpty, bool lowInclusive, bool hasHighClause )
		{
			var numericDomain = new GPNumericDomainClass
				{
					AllowEmpty = allowEmpty,
					LowLimit = min,
					LowLimitInclusive = lowInclusive
				};

			( numericDomain as IGPNumericDomain ).SetHighLimit( hasHighClause, max );

			return numericDomain;
		}
	}
}
