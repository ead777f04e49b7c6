/*
 * Lists the GeoRSS feed formats SIMPLE, GML and GEO, numbered 0 to 2, plus an Unknown value.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum GeoRssFeedFormat
	{
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_SIMPLE_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_SIMPLE_DisplayName")]
		SIMPLE,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_GML_DisplayName")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_GML_Description")]
		GML,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_GEO_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeoRssFeedFormat_GEO_DisplayName")]
		GEO,
		/// <summary>
		/// Unknown is implicitly 3 and has no localizable attributes, so it carries no EnumRes
		/// display name or description.
		/// </summary>
		Unknown,
	}
}
