/*
 * Names five geometry measures: LENGTH, PERIMETER, AREA, ACRES and HECTARES. Each uses one EnumRes
 * key for both its display name and its description.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Values are implicit, from 0 for LENGTH up to 4 for HECTARES, so inserting a member in the
	/// middle would shift the integers of every member after it.
	/// </summary>
	[Serializable]
	public enum GeometryParameter
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryParameter_LENGTH")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryParameter_LENGTH")]
		LENGTH,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryParameter_PERIMETER")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryParameter_PERIMETER")]
		PERIMETER,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryParameter_AREA")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryParameter_AREA")]
		AREA,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryParameter_ACRES")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryParameter_ACRES")]
		ACRES,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryParameter_HECTARES")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryParameter_HECTARES")]
		HECTARES
	}
}
