/*
 * Kinds of map-document property values, from plain scalars to extents and references.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
	[Serializable]
	public enum MxdInfoPropertyType
	{
		String,
		Bool,
		Int,
		Double,
		DefinitionQuery,
		GeomtryType,
		Extent,
		EsriUnits,
		Scale,
		SpatialReference,
		JoinOrRelate,
		Rastering,
		Custom
	}
}
