/*
 * Splits a curve into a fixed number of equal-length subcurves and yields them lazily; input that
 * is not a curve, or is empty, yields nothing, and cancellation is checked before each piece is
 * produced.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using static SoldeVik.Utils.AL;

namespace IxdaVan
{
	sealed class CurveSplitter : GeometryConverter
	{
		private readonly int moQualityByReturnLength;

		public CurveSplitter(int partCount)
		{
			moQualityByReturnLength = partCount;
		}

		public override IEnumerable<IGeometry> ConvertGeometry(IGeometry geometry, TrackCancelHelper tracker)
		{
			ICurve cv = geometry as ICurve;
			if (GeometryUtils.IsNullOrEmpty(cv))
				yield break;

			// With 3 parts and a length of 12, stepSize is 4, giving pieces 0–4, 4–8 and 8–12; the
			// false argument to GetSubcurve makes these absolute distances rather than ratios.
			double stepSize = cv.Length / moQualityByReturnLength;
			for (int iStep = 0; iStep < moQualityByReturnLength; iStep++)
			{
				AttributeTableProcessor.ThrowIfCancelled(tracker);
				ICurve subcurve;
				cv.GetSubcurve(iStep * stepSize, (iStep + 1) * stepSize, false, out subcurve);
				yield return subcurve;
			}
		}
	}
}
