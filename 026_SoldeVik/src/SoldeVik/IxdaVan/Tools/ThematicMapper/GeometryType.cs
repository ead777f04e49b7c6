/*
 * Geometry kinds the thematic mapper distinguishes, serializable and marked NotInternalized. Each
 * member passes the same Resources key to both its localizable display name and its description,
 * so the two resolve to the same text; each key is the member name prefixed with
 * ThemeManagerGeometryType.
 */
using System;
using SoldeVik.Utils.Attributes;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
	[Serializable]
	[NotInternalized]
	public enum GeometryType
	{
		/// <summary>
		/// Point is zero, the value an unset field of this type holds.
		/// </summary>
		[DisplayNameLocalizable(typeof(Resources), "ThemeManagerGeometryTypePoint")]
		[DescriptionLocalizable(typeof(Resources), "ThemeManagerGeometryTypePoint")]
		Point,
		[DisplayNameLocalizable(typeof(Resources), "ThemeManagerGeometryTypeMultipoint")]
		[DescriptionLocalizable(typeof(Resources), "ThemeManagerGeometryTypeMultipoint")]
		Multipoint,
		[DisplayNameLocalizable(typeof(Resources), "ThemeManagerGeometryTypeLine")]
		[DescriptionLocalizable(typeof(Resources), "ThemeManagerGeometryTypeLine")]
		Line,
		[DisplayNameLocalizable(typeof(Resources), "ThemeManagerGeometryTypePolygon")]
		[DescriptionLocalizable(typeof(Resources), "ThemeManagerGeometryTypePolygon")]
		Polygon,
		[DisplayNameLocalizable(typeof(Resources), "ThemeManagerGeometryTypeMultipatch")]
		[DescriptionLocalizable(typeof(Resources), "ThemeManagerGeometryTypeMultipatch")]
		Multipatch
	}
}
