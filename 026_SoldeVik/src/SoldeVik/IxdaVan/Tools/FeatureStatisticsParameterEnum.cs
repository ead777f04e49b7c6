/*
 * Names the per-feature statistics that can be reported: id, extent, counts, center and endpoint
 * coordinates, area, length, Z and M summaries, and direction measures.
 */
namespace SoldeVik.IxdaVan.Tools
{
	public enum FeatureStatisticsParameterEnum
	{
		FeatureId,
		ExtentXMin,
		ExtentXMax,
		ExtentYMin,
		ExtentYMax,
		VerticesCount,
		PartsCount,
		InteriorRingCount,
		ExteriorRingCount,
		CenterX,
		CenterY,
		NearestToCenterX,
		NearestToCenterY,
		FromX,
		FromY,
		ToX,
		ToY,
		LabelX,
		LabelY,
		Area,
		Length,
		Z,
		ZMin,
		ZMax,
		ZAvg,
		M,
		MMin,
		MMax,
		MAvg,
		Azimuth,
		Rhumb,
		DirAngle
	}
}
