/*
 * Breaks a segment-based geometry into separate one-segment polylines, produced lazily as the
 * caller enumerates. Each output keeps the source's spatial reference and Z awareness; for
 * example, a polyline of three segments yields three polylines, each holding one of those segments
 * in order.
 */
namespace IxdaVan
{
    using System;
    using System.Collections.Generic;

    using ESRI.ArcGIS.Geometry;
    using SoldeVik.Common.Converters;

    /// <summary>
    /// Splits a geometry into one polyline per segment
    /// </summary>
    internal sealed class PolylineSegmentSplitter : GeometryConverter
    {
        /// <summary>
        /// The ConvertGeometry
        /// </summary>
        /// <param name="geometry">The <see cref="IGeometry"/></param>
        /// <param name="trackCancel">The <see cref="TrackCancelHelper"/></param>
        /// <returns>The polylines, one for each segment</returns>
        public override IEnumerable<IGeometry> ConvertGeometry(IGeometry geometry, TrackCancelHelper trackCancel)
        {
            var segments = geometry as ISegmentCollection;
            // A geometry without a segment collection, or with zero segments, yields an empty
            // sequence rather than an error.
            if (segments == null)
                yield break;

            int segmentCount = segments.SegmentCount;
            if (segmentCount <= 0)
                yield break;

            bool zAware = false;
            var zAwareGeometry = geometry as IZAware;
            if (zAwareGeometry != null)
            {
                zAware = zAwareGeometry.ZAware;
            }

            for (int index = 0; index < segmentCount; index++)
            {
                // Cancellation is checked before each polyline is built, so a cancelled run stops
                // between yields.
                AttributeTableProcessor.ThrowIfCancelled(trackCancel);

                var polyline = new PolylineClass { SpatialReference = geometry.SpatialReference, ZAware = zAware };
                ISegment segment = segments.get_Segment(index);
                // Passing Type.Missing for both positions appends the segment to the empty
                // polyline.
                object before = Type.Missing;
                object after = Type.Missing;
                polyline.AddSegment(segment, ref before, ref after);

                yield return polyline;
            }
        }
    }
}
