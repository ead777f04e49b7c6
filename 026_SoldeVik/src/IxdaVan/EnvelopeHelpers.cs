/*
 * Envelope and spatial-reference helpers for ArcObjects geometry. They give an empty envelope side
 * a fallback size, make an envelope square, measure the per-axis gap between two envelopes, accept
 * feature classes whose shape type is a polyline, a single segment type or a ring, and choose an
 * XY search tolerance. Every method works only on its arguments, so no state is shared and calls
 * may come in any order.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan {
	internal static class EnvelopeHelpers {
		/// <summary>
		/// Changes the envelope returned by geometry.Envelope and returns it; for a point geometry
		/// both sides start at 0 and both become parameter.
		/// </summary>
		public static IEnvelope WithDefaultSize(IGeometry geometry, double parameter) {
			IEnvelope envelope = geometry.Envelope;

			//When envelope width is 0, the calculations cannot be performed, so we set it to the assigned 'parameter':
			if (envelope.Width <= 0) envelope.Width = parameter;
			if (envelope.Height <= 0) envelope.Height = parameter;

			return envelope;
		}


		/// <summary>
		/// Grows the shorter side to match the longer one; for example, 4 by 10 becomes 10 by 10.
		/// </summary>
		public static void SquareEnvelope(IEnvelope envelope) {
			double max = Math.Max(envelope.Width, envelope.Height);

			envelope.Width = max;
			envelope.Height = max;
		}


		/// <summary>
		/// Each distance is the gap between the facing edges and stays 0 when the ranges overlap or
		/// touch on that axis; for example, from.XMin 10 and to.XMax 7 give xDistance 3.
		/// </summary>
		public static void GetEnvelopeGap(IEnvelope envelopeFrom, IEnvelope envelopeTo, out double xDistance, out double yDistance) {
			xDistance = yDistance = 0;

			if (envelopeFrom.XMin > envelopeTo.XMax) {
				xDistance = Math.Abs(envelopeFrom.XMin - envelopeTo.XMax);
			} else if (envelopeFrom.XMax < envelopeTo.XMin) {
				xDistance = Math.Abs(envelopeFrom.XMax - envelopeTo.XMin);
			}

			if (envelopeFrom.YMin > envelopeTo.YMax) {
				yDistance = Math.Abs(envelopeFrom.YMin - envelopeTo.YMax);
			} else if (envelopeFrom.YMax < envelopeTo.YMin) {
				yDistance = Math.Abs(envelopeFrom.YMax - envelopeTo.YMin);
			}
		}

		/// <summary>
		/// Polylines, the segment types and rings return true; polygons, points and any other shape
		/// type return false.
		/// </summary>
		public static bool IsSupportedShapeType(IFeatureClass featureClass) {
			switch(featureClass.ShapeType) {
				case esriGeometryType.esriGeometryPolyline:
				case esriGeometryType.esriGeometryLine:
				case esriGeometryType.esriGeometryBezier3Curve:
				case esriGeometryType.esriGeometryCircularArc:
				case esriGeometryType.esriGeometryEllipticArc:
					return true;
				case esriGeometryType.esriGeometryRing:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Uses the stored XY tolerance only when the spatial reference reports it as valid.
		/// </summary>
		public static double GetSearchTolerance(this ISpatialReference spatialReference)
		{
			ISpatialReferenceTolerance tolerance = (ISpatialReferenceTolerance) spatialReference;
			
			if (tolerance.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceOK) return tolerance.XYTolerance;
			
			// Otherwise fall back to twice the XY resolution of the spatial reference
			ISpatialReferenceResolution resolution = (ISpatialReferenceResolution) spatialReference;
			
			return (2 * resolution.get_XYResolution(false));
		}
	}
}
