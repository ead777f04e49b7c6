/*
 * Chooses how geometries are aggregated: not at all, into a multipart geometry, into a convex
 * hull, into a polyline or into a polygon. Each member has a display-name key and a separate
 * _Description key in Properties.EnumRes.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum GeometryAggregationType
	{
		/// <summary>
		/// NO is implicitly 0, so an unset value of this type is NO and leaves geometries
		/// unaggregated.
		/// </summary>
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_NO_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_NO")]
		NO,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_MULTIPART")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_MULTIPART_Description")]
		MULTIPART,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_CONVEX_HULL_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_CONVEX_HULL")]
		CONVEX_HULL,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_POLYLINE_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_POLYLINE")]
		POLYLINE,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_POLYGON_Description")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GeometryAggregationType_POLYGON")]
		POLYGON
	}
}
