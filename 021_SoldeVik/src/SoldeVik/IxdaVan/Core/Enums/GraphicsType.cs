/*
 * Names the three graphic shapes Point, Polyline and Polygon, with explicit values 0 to 2, each
 * with an icon key and localized texts.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// GpxObjectType copies Point and Polyline for WAYPOINT and ROUTE, so renumbering these two
	/// changes those GPX values as well.
	/// </summary>
	public enum GraphicsType
	{
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryType_Point_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryType_Point")]
		[IconResourceKey("SoldeVik_Point")]
		Point = 0,
		[IconResourceKey("SoldeVik_Polyline")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryType_Polyline")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryType_Polyline_Description")]
		Polyline = 1,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryType_Polygon_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryType_Polygon")]
		[IconResourceKey("SoldeVik_Polygon")]
		Polygon = 2
	}
}
