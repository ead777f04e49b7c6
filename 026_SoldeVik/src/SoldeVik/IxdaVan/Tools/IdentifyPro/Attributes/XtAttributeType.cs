/*
 * Field data types for identified attributes, each tagged with a localizable display name that can
 * differ from the member, such as "Short integer" for SmallInteger and "Long integer" for Integer.
 * Unknown is the zero default.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
	[Serializable]
	public enum XtAttributeType
	{
		[DisplayNameLocalizable("Unknown")]
		Unknown,
		[DisplayNameLocalizable("Short integer")]
		SmallInteger,
		[DisplayNameLocalizable("Long integer")]
		Integer,
		/// <summary>
		/// Shown to users as "Float" rather than by the member name.
		/// </summary>
		[DisplayNameLocalizable("Float")]
		Single,
		[DisplayNameLocalizable("Double")]
		Double,
		[DisplayNameLocalizable("Text")]
		String,
		[DisplayNameLocalizable("Date")]
		Date,
		[DisplayNameLocalizable("OID")]
		OID,
		[DisplayNameLocalizable("Geometry")]
		Geometry,
		[DisplayNameLocalizable("BLOB")]
		Blob,
		[DisplayNameLocalizable("Raster")]
		Raster,
		[DisplayNameLocalizable("GUID")]
		GUID,
		[DisplayNameLocalizable("Global ID")]
		GlobalID,
		[DisplayNameLocalizable("XML")]
		XML
	}
}
