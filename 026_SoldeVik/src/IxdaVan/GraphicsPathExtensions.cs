/*
 * Converts an ArcObjects segment collection into a GDI+ GraphicsPath, appending each segment in
 * collection order. Bezier curves are added through their four control points, circular arcs
 * through their bounding square and degree angles, and lines directly; an elliptic arc throws, and
 * any other segment type is skipped. Coordinates are cast to float with no transformation, so the
 * path is in the geometry's own units. The caller owns and disposes the returned path.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxdaVan
{
    internal static class GraphicsPathExtensions
    {
        internal static GraphicsPath ToGraphicsPath(this ISegmentCollection segColl)
        {
            GraphicsPath path = new GraphicsPath();
            AddSegColl(path, segColl);
            return path;
        }

        private static void AddSegColl(this GraphicsPath gpath, ISegmentCollection segColl)
        {
            // A null collection leaves the path empty rather than failing.
            if (segColl == null)
                return;

            var segCount = segColl.SegmentCount;
            var index = 0;
            while (index < segCount)
            {
                if (index == 0)
                    AddSegment(gpath, segColl.Segment[index]);
                else if (index > 0)
                    AddSegment(gpath, segColl.Segment[index]);
                index++;
            }
        }

        private static void AddSegment(this GraphicsPath gpath, ISegment seg)
        {
            if (seg == null)
                return;

            if (seg is IBezierCurve bezier)
            {
                // QueryCoord indices 0 to 3 give the start point, the two control points and the
                // end point, matching AddBezier's argument order.
                var pts = new List<PointF>(4);
                for (var i = 0; i < 4; i++)
                {
                    var pt = new PointClass();
                    bezier.QueryCoord(i, pt);
                    pts.Add(pt.ToGDIPoint());
                }
                gpath.AddBezier(pts[0], pts[1], pts[2], pts[3]);
            }
            else if (seg is ICircularArc arc)
            {
                // ArcObjects angles are in radians while GDI+ wants degrees, for example π/2
                // becomes 90.
                var angleStart = Convert.ToSingle(arc.FromAngle / Math.PI * 180);
                var angle = Convert.ToSingle(arc.CentralAngle / Math.PI * 180);
                var radius = arc.Radius;
                var diameter = Convert.ToSingle(radius * 2.0);
                // GDI+ takes the arc's bounding square, so center (10,20) with radius 5 gives a
                // rectangle at (5,15) with width and height 10.
                gpath.AddArc(Convert.ToSingle(arc.CenterPoint.X - radius), Convert.ToSingle(arc.CenterPoint.Y - radius), diameter, diameter, angleStart, angle);
            }
            else if (seg is IEllipticArc eArc)
            {
                // The elliptic check comes after the circular one, so circular arcs are handled
                // first and never reach this throw.
                throw new NotImplementedException("Elliptic arc isn't supported to add to Graphic Path. Use Bezier curve instead");
            }
            else if (seg is ILine line)
            {
                PointF ptFrom = line.FromPoint.ToGDIPoint();
                PointF ptTo = line.ToPoint.ToGDIPoint();
                gpath.AddLine(ptFrom, ptTo);
            }
        }

        private static PointF ToGDIPoint(this IPoint pt)
        {
            float x = Convert.ToSingle(pt.X);
            float y = Convert.ToSingle(pt.Y);
            return new PointF(x, y);
        }
    }
}
