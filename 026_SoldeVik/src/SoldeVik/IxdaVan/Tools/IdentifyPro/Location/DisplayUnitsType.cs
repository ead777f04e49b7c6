using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Location
{
	/// <summary>
	/// Units for showing locations; the enum has no explicit values, so new units must be appended
	/// after the existing ones to keep stored numbers.
	/// </summary>
	[Serializable]
	public enum DisplayUnitsType
	{
		/// <summary>
		/// Kilometres
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Kilometers")]
		Kilometers,
		/// <summary>
		/// Metres
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Meters")]
		Meters,
		/// <summary>
		/// Decimetres
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Decimeters")]
		Decimeters,
		/// <summary>
		/// Centimetres
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Centimeters")]
		Centimeters,
		/// <summary>
		/// Milimetres
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Millimeters")]
		Millimeters,
		/// <summary>
		/// Miles
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Miles")]
		Miles,
		/// <summary>
		/// Nautical miles
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_NauticalMiles")]
		NauticalMiles,
		/// <summary>
		/// Yards
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Yards")]
		Yards,
		/// <summary>
		/// Feet
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Feet")]
		Feet,
		/// <summary>
		/// Inches
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Inches")]
		Inches,
		/// <summary>
		/// Decimal degrees
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_DecimalDegrees")]
		DecimalDegrees,
		/// <summary>
		/// Degree Minute & Second
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_DegreesMinutesSeconds")]
		DegreesMinutesSeconds,
		/// <summary>
		/// Degree & Decimal Minutes
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_DegreesDecimalMinutes")]
		DegreesDecimalMinutes,
		/// <summary>
		/// MGRS
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_MGRS")]
		MGRS,
		/// <summary>
		/// US national grid
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_USNationalGrid")]
		USNationalGrid,
		/// <summary>
		/// UTM
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_UTM")]
		UTM,
		/// <summary>
		/// Uses the units of a spatial reference.
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_SpatialReference")]
		SpatialReference,
		/// <summary>
		/// Units for editing point
		/// </summary>
		[DisplayNameLocalizable(typeof(IdentifyProResources), "DisplayUnitsType_Unknown")]
		Unknown
	}
}
