/*
 * Names five kinds of GPX geometry: waypoints, route points, routes, track points and tracks. They
 * are numbered implicitly 0 to 4 in that order, so WAYPOINT is the default.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum GPXGeometryTypes
	{
		/// <summary>
		/// Member names are singular while their resource keys are plural; for example, WAYPOINT
		/// reads GPXGeometryTypes_WAYPOINTS and GPXGeometryTypes_WAYPOINTS_Description.
		/// </summary>
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_WAYPOINTS_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_WAYPOINTS")]
		WAYPOINT,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_ROUTEPOINTS_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_ROUTEPOINTS")]
		ROUTEPOINT,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_ROUTES")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_ROUTES_Description")]
		ROUTE,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_TRACKPOINTS_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_TRACKPOINTS")]
		TRACKPOINT,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_TRACKS_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GPXGeometryTypes_TRACKS")]
		TRACK
	}
}
