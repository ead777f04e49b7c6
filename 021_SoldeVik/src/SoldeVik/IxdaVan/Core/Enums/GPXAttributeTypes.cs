/*
 * Lists six GPX attributes: name, description, comment, symbol, time and elevation. They are
 * numbered implicitly, from NAME as 0 to ELEVATION as 5. Each member uses a plain key for its
 * display name and a key ending in _Description for its description.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{

	[Serializable]
	public enum GPXAttributeTypes
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_NAME")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_NAME_Description")]
		NAME,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_DESCRIPTION_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_DESCRIPTION")]
		DESCRIPTION,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_COMMENT_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_COMMENT")]
		COMMENT,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_SYMBOL")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_SYMBOL_Description")]
		SYMBOL,
		/// <summary>
		/// TIME takes its texts from the DATETIME keys, so the entries to edit for this member are
		/// GPXAttributeTypes_DATETIME and GPXAttributeTypes_DATETIME_Description.
		/// </summary>
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_DATETIME_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_DATETIME")]
		TIME,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_ELEVATION_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXAttributeTypes_ELEVATION")]
		ELEVATION,
	}
}
