using System;
using System.ComponentModel;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	/// <summary>
	/// Sets up a linear unit geoprocessing parameter. This is synonymous
	/// with a distance parameter.
	/// </summary>
	public sealed class SoldeVikGPLinearUnitParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPLinearUnitParameter()
			: this( "", "" )
		{ }

		public SoldeVikGPLinearUnitParameter( string name, string displayName )
			: this( name, displayName, esriUnits.esriUnknownUnits )
		{ }

		public SoldeVikGPLinearUnitParameter( string name, string displayName, esriUnits defaultUnit )
			: base( name, displayName )
		{
			if ( !Enum.IsDefined( typeof( esriUnits ), defaultUnit ) )
				throw new InvalidEnumArgumentException( "defaultUnit", (int)defaultUnit, typeof( esriUnits ) );

            var tempUnit = new GPLinearUnitClass();
			tempUnit.SetDefaultUnits( defaultUnit );
            DataType = tempUnit.DataType;
            GpValue = tempUnit;
		}

		#region Units

		/// <summary>
		/// Provides access to the appropriate units inside the
		/// <see cref="IGPLinearUnit"/> that is found in the underlying
		/// <see cref="GPValue"/>. If the gp value or the unit
		/// are not set then unknown units are returned.
		/// </summary>
		public esriUnits Units
		{
			get
			{
				var value = GpValue;
				if ( value == null || value.IsEmpty() || !( value is IGPLinearUnit ) )
					return esriUnits.esriUnknownUnits;

				return ( (IGPLinearUnit)value ).Units;
			}
			set
			{
				if ( !Enum.IsDefined( typeof( esriUnits ), value ) )
					value = esriUnits.esriUnknownUnits;

				// Units for the linear unit, object cast.
				var oUnits = GpValue;
				if ( oUnits == null || !( oUnits is IGPLinearUnit ) )
					return;
				if ( ( (IGPLinearUnit)oUnits ).Units == value )
					return;
				( (IGPLinearUnit)GpValue ).Units = value;
			}
		}

		/// <summary>
		/// Provides access to the appropriate value inside the
		/// <see cref="IGPLinearUnit"/> that is found in the underlying
		/// <see cref="GPValue"/>. If the gp value is not set
		/// then zero is returned.
		/// </summary>
		public double Value
		{
			get
			{
				var value = GpValue;
				if ( value == null || value.IsEmpty() ) 
					return 0;

				if ( value is IGPLinearUnit )
					return ( (IGPLinearUnit)value ).Value;
				if ( ( value is IGPLong ) )
					return ( (IGPLong)value ).Value;
				if ( ( value is IGPDouble ) )
					return ( (IGPDouble)value ).Value;

				return 0;
			}
			set
			{
				var gpValue = GpValue;
				if ( gpValue == null )
					return;
				if ( gpValue is IGPLinearUnit )
					( (IGPLinearUnit)gpValue ).Value = value;
				else if ( gpValue is IGPDouble )
					( (IGPDouble)gpValue ).Value = value;
				else if ( ( gpValue is IGPLong ) )
					( (IGPLong)gpValue ).Value = (int)value;
			}
		}

		#endregion
	}
}
