/*
 * Breaks a segmented geometry into consecutive polylines and yields them lazily. A new piece
 * starts whenever a segment does not begin at the previous segment's end. Depending on the chosen
 * method, a new piece also starts where Z changes or where the heading turns. Each piece keeps the
 * input's spatial reference and Z awareness, and cancellation is checked once per segment after
 * the first.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;


namespace IxdaVan
{
	internal sealed class PolylineSplitter : GeometryConverter
	{
		private readonly ChangeDirectionMethod directionMethod;

		public PolylineSplitter(ChangeDirectionMethod method)
		{
			directionMethod = method;
		}

		public override IEnumerable<IGeometry> ConvertGeometry(IGeometry selected, TrackCancelHelper progressor)
		{
			ISegmentCollection segmentCollection = selected as ISegmentCollection;
			// A geometry without segments, or with none, yields no pieces at all.
			if (segmentCollection == null || segmentCollection.SegmentCount <= 0)
			{
				yield break;
			}
			bool zAware = ((IZAware)selected).ZAware;
			object missing = Type.Missing;
			PolylineClass polyline = new PolylineClass()
			{
				SpatialReference = selected.SpatialReference,
				ZAware = zAware
			};
			ISegment segment = segmentCollection.Segment[0];
			polyline.AddSegment(segment, ref missing, ref missing);
			ISegment previous = segment;
			Point3DComparer point3DComparer = new Point3DComparer();
			for (int i = 1; i < segmentCollection.SegmentCount; i++)
			{
				AttributeTableProcessor.ThrowIfCancelled(progressor);
				segment = segmentCollection.Segment[i];
				bool disconnected = !point3DComparer.Equals(segment.FromPoint, previous.ToPoint);
				bool directionChanged = !this.IsSameDirection(segment, previous, zAware);
				// For example, a flat previous segment at Z 5 followed by one ending at Z 7 counts
				// as a Z change.
				bool zChanged = zAware && (previous.ToPoint.Z != previous.FromPoint.Z || previous.ToPoint.Z != segment.ToPoint.Z);
				// A gap splits the line under every method.
				if (disconnected || (zChanged && this.directionMethod == ChangeDirectionMethod.ZChange) || (directionChanged && this.directionMethod == ChangeDirectionMethod.DirectionChange))
				{
					// The current piece is handed out before the new one starts, and the current
					// segment goes into the new piece.
					yield return polyline;
					polyline = new PolylineClass()
					{
						SpatialReference = selected.SpatialReference,
						ZAware = zAware
					};
				}
				polyline.AddSegment(segment, ref missing, ref missing);
				previous = segment;
			}
			// The last piece is always yielded, so a single-segment line produces one polyline.
			yield return polyline;
		}

		private bool IsSameDirection(ISegment a, ISegment b, bool compareZ)
		{
			double dx1 = a.ToPoint.X - a.FromPoint.X;
			double dy1 = a.ToPoint.Y - a.FromPoint.Y;
			double dx2 = b.ToPoint.X - b.FromPoint.X;
			double dy2 = b.ToPoint.Y - b.FromPoint.Y;
			// A segment along an axis and one that is not, such as dy 0 against dy 3, are never
			// the same direction.
			if ((dx1 == 0) != (dx2 == 0) || (dy1 == 0) != (dy2 == 0))
			{
				return false;
			}
			bool sameDirection = true;
			// The angles come from Math.Atan2, so this tolerance is in radians.
			double tolerance = 0.0002;
			if (compareZ)
			{
				double dz1 = a.ToPoint.Z - a.FromPoint.Z;
				double dz2 = b.ToPoint.Z - b.FromPoint.Z;
				if ((dz1 == 0) != (dz2 == 0))
				{
					return false;
				}
				// With no Z unit on the spatial reference, Z differences are taken as meters.
				double metersPerUnit = (a.SpatialReference == null || a.SpatialReference.ZCoordinateUnit == null ? 1 : a.SpatialReference.ZCoordinateUnit.MetersPerUnit);
				dz1 = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(dz1 * metersPerUnit, esriUnits.esriMeters, (ISpatialReferenceInfo)a.SpatialReference);
				dz2 = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(dz2 * metersPerUnit, esriUnits.esriMeters, (ISpatialReferenceInfo)a.SpatialReference);
				// By the check above, a zero dz1 means both segments are flat in Z.
				if (dz1 == 0)
				{
					sameDirection = true;
				}
				else
				{
					sameDirection = this.AreClose(Math.Atan2(dz1, dx1), Math.Atan2(dz2, dx2), tolerance) && this.AreClose(Math.Atan2(dz1, dy1), Math.Atan2(dz2, dy2), tolerance);
				}
			}
			if (!sameDirection)
			{
				return false;
			}
			// Here both segments lie along the same axis, so even +X against −X counts as the same
			// direction.
			if (dx1 == 0 || dy1 == 0)
			{
				return true;
			}
			// For example, headings (1,1) and (2,2.0001) differ by about 0.000025 radians and
			// count as the same.
			return this.AreClose(Math.Atan2(dy1, dx1), Math.Atan2(dy2, dx2), tolerance);
		}

		private bool AreClose(double a, double b, double tolerance)
		{
			return Math.Abs(a - b) < tolerance;
		}
	}
}
