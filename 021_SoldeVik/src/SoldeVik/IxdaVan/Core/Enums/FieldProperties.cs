/*
 * Names fourteen properties a field can have, from NAME, ALIAS and TYPE through size settings such
 * as LENGTH, PRECISION and SCALE to geometry details such as GEOMETRY_TYPE, SPATIAL_REFERENCE,
 * HAS_Z and HAS_M. Each member carries a DisplayNameLocalizable and a DescriptionLocalizable
 * attribute. Both attributes point at the same key in Properties.EnumRes, so a member's display
 * name and description come from the same resource entry.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Values are set explicitly from 1 to 14 with no gaps. As a result, default(FieldProperties),
	/// which is 0, matches no named member: an unset value of this type shows as 0 rather than
	/// NAME. Renumbering a member changes the integer it converts to and from.
	/// </summary>
	[Serializable]
	public enum FieldProperties
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_NAME")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_NAME")]
		NAME = 1,
		[DisplayNameLocalizable(typeof(Properties.EnumRes),"FieldProperties_ALIAS")]
		[DescriptionLocalizable(typeof(Properties.EnumRes),"FieldProperties_ALIAS")]
		ALIAS = 2,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_TYPE")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_TYPE")]
		TYPE = 3,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_LENGTH")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_LENGTH")]
		LENGTH =  4,
		/// <summary>
		/// PRECISION looks up both its texts under the FieldProperties_DECIMALS key rather than a
		/// PRECISION key, so wording changes for this member belong in that resource entry.
		/// </summary>
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_DECIMALS")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_DECIMALS")]
		PRECISION = 5,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_SCALE")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_SCALE")]
		SCALE = 6,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_DEFAULT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_DEFAULT")]
		DEFAULT = 7,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_EDITABLE")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_EDITABLE")]
		EDITABLE = 8,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_REQUIRED")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_REQUIRED")]
		REQUIRED = 9,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_NULLABLE")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_NULLABLE")]
		NULLABLE = 10,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_GEOMETRY_TYPE")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_GEOMETRY_TYPE")]
		GEOMETRY_TYPE = 11,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_SPATIAL_REFERENCE")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_SPATIAL_REFERENCE")]
		SPATIAL_REFERENCE = 12,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_HAS_Z")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_HAS_Z")]
		HAS_Z = 13,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldProperties_HAS_M")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldProperties_HAS_M")]
		HAS_M = 14,
	}
}
