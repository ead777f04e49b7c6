/*
 * Chooses polylines or polygons for fishnet output, each with an icon key and separate
 * _Description text. Values start at 3, so default 0 names neither member.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum FishnetGeometryType
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetGeometryType_POLYLINE")]
		[IconResourceKey("SoldeVik_Geometry_Polyline")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetGeometryType_POLYLINE_Description")]
		POLYLINE = 3,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetGeometryType_POLYGON")]
		[IconResourceKey("SoldeVik_Geometry_Polygon")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetGeometryType_POLYGON_Description")]
		POLYGON = 4
	}
}
