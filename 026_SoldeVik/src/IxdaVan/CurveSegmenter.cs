/*
 * Cuts a curve into consecutive fixed-length pieces, yielded lazily, with a cancellation check
 * before each full piece; non-curves and empty curves yield nothing.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
	internal sealed class CurveSegmenter : GeometryConverter
	{
		private readonly double m_segmentLength;

		public CurveSegmenter( double segmentLength )
		{
			m_segmentLength = segmentLength;
		}

		public override IEnumerable<IGeometry> ConvertGeometry( IGeometry geometry, TrackCancelHelper tracker )
		{
			ICurve curve = geometry as ICurve;
			if ( curve == null || curve.IsEmpty )
				yield break;

			double length = curve.Length;
			// E.g. length 10, segment 3: pieces 0–3, 3–6, 6–9, then 9–10; a curve shorter than one
			// segment is yielded whole.
			double lastStart = length - m_segmentLength;
			double from = 0d;
			ICurve piece;

			while ( from < lastStart )
			{
				AttributeTableProcessor.ThrowIfCancelled( tracker );
				curve.GetSubcurve( from, from + m_segmentLength, false, out piece );
				yield return piece;
				from += m_segmentLength;
			}

			curve.GetSubcurve( from, length, false, out piece );
			yield return piece;
		}
	}
}
