/*
 * Geometry kind of a map layer, with Null as zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
	[Serializable]
	public enum LayerGeometryType
	{
		Null,
		Point,
		Multipoint,
		Line,
		Polygon,
		Multipatch
	}
}
