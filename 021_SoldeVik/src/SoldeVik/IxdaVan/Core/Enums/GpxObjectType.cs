/*
 * Names the three GPX object kinds (waypoint, route and track), each with an icon key and
 * localized texts.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum GpxObjectType  
	{
		/// <summary>
		/// WAYPOINT and ROUTE take their values from GraphicsType (0 and 1), so casts between the
		/// two enums keep point and polyline aligned. TRACK is the literal 2, which casts to
		/// GraphicsType.Polygon.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GpxObjectType_WAYPOINT")]
		[IconResourceKey("SoldeVik_GPX_WayPoint")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GpxObjectType_WAYPOINT_Description")]
		WAYPOINT = GraphicsType.Point,
		[IconResourceKey("SoldeVik_GPX_Route")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GpxObjectType_ROUTE_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GpxObjectType_ROUTE")]
		ROUTE = GraphicsType.Polyline,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GpxObjectType_TRACK_Description")]
		[IconResourceKey("SoldeVik_GPX_Track")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GpxObjectType_TRACK")]
		TRACK = 2,
	}
}
