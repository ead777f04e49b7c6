/*
 * Breaks a polyline into smaller polylines, each with the source's spatial reference, and returns
 * them lazily through iterators. ConnectedParts works on whole parts and keeps adding each one to
 * the current group while it has a point contact with that group. ContiguousRuns works on segments
 * and keeps a run going while each segment starts exactly where the previous one ended. In both
 * methods, a break closes the current polyline and starts a new one.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal static class PolylineExtensions
    {
        /// <summary>
        /// Because this is an iterator, the null check runs on the first MoveNext, not when the
        /// method is called.
        /// </summary>
        public static IEnumerable<ISegmentCollection> ConnectedParts(this IPolyline p)
        {
            if (p == null)
            {
                throw new ArgumentNullException();
            }

            var m = p as IGeometryCollection;

            ISegmentCollection output = null;
            // Each part is tested only against the current group, so with parts A, B, C where A
            // touches only C, the result is three groups.
            for (int i = 0, m1 = m.GeometryCount; i < m1; i++)
            {
                var s = m.Geometry[i] as ISegmentCollection;

                if (output == null)
                {
                    output = new PolylineClass { SpatialReference = p.SpatialReference };
                    output.AddSegmentCollection(s);
                    continue;
                }

                // A null zero-dimensional intersection counts as no contact and closes the group.
                if ((((ITopologicalOperator)output).Intersect((IGeometry)s, esriGeometryDimension.esriGeometry0Dimension) == null))
                {
                    yield return output;
                    output = new PolylineClass { SpatialReference = p.SpatialReference };
                    output.AddSegmentCollection(s);
                }
                else
                {
                    output.AddSegmentCollection(s);
                }
            }
            // Still null only when the polyline has no parts, so that case yields nothing.
            if (output != null)
            {
                yield return output;
            }
        }

        /// <summary>
        /// Example: segments (0,0)-(1,0), (1,0)-(2,0), (5,0)-(6,0) give two runs, the first two
        /// segments and then the last.
        /// </summary>
        public static IEnumerable<ISegmentCollection> ContiguousRuns(this IPolyline p)
        {
            var segments = (p as ISegmentCollection).GetSegments();

            ISegmentCollection output = null;
            IPoint point = null;

            foreach (var s in segments)
            {
                if (point == null)
                {
                    point = s.ToPoint;
                    output = new PolylineClass { SpatialReference = p.SpatialReference };
                    output.AddSegment(s);
                }
                else
                {
                    // Spatial equality of the points, not reference identity, decides continuity.
                    if ((((IRelationalOperator)s.FromPoint).Equals(point)))
                    {
                        output.AddSegment(s);
                        point = s.ToPoint;
                    }
                    else
                    {
                        yield return output;

                        output = new PolylineClass { SpatialReference = p.SpatialReference };
                        output.AddSegment(s);
                        point = s.ToPoint;
                    }
                }
            }
            // Null only when there were no segments.
            if (output != null)
            {
                yield return output;
            }
        }

    }
}
