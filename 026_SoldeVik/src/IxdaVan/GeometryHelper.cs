/*
 * Converts between ArcObjects geometry types (IEnvelope, WKSPoint, IPoint) and the SoldeVik
 * XtRectangle and XtWKSPoint types by copying coordinates, and measures how far apart two
 * rectangles are. EnvelopeDistance converts both envelopes and then defers to RectangleDistance,
 * which returns the squared gap rather than the gap itself.
 */
using SoldeVik.Algorithms.Core;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF;
using SoldeVik.Algorithms;

namespace IxdaVan
{
    static class GeometryHelper
    {
        #region Rectangle

        public static XtRectangle EnvelopeToRectangle(IEnvelope r)
        {
            return new XtRectangle(r.XMin, r.YMin, r.XMax, r.YMax);
        }

        #endregion

        #region XtWKSPoint

        public static XtWKSPoint WksPointToXtPoint(WKSPoint v)
        {
            XtWKSPoint c = new XtWKSPoint();
            c.X = v.X;
            c.Y = v.Y;
            return c;
        }

        public static WKSPoint XtPointToWksPoint(XtWKSPoint v)
        {
            WKSPoint c = new WKSPoint();
            c.X = v.X;
            c.Y = v.Y;
            return c;
        }

        public static XtWKSPoint PointToXtPoint(IPoint p)
        {
            XtWKSPoint v = new XtWKSPoint();
            // QueryCoords fills the struct's X and Y fields in place through its out parameters.
            p.QueryCoords(out v.X, out v.Y);
            return v;
        }

        public static IPoint XtPointToPoint(XtWKSPoint v)
        {
            // Only X and Y are copied onto the new point.
            return new PointClass() { X = v.X, Y = v.Y };
        }
        #endregion

        public static double EnvelopeDistance(IEnvelope a, IEnvelope b)
        {
            XtRectangle rc1 = GeometryHelper.EnvelopeToRectangle(a);
            XtRectangle rc2 = GeometryHelper.EnvelopeToRectangle(b);

            // The result is a squared distance, so compare it against a squared threshold.
            return RectangleDistance(rc1, rc2);
        }

        public static double RectangleDistance(XtRectangle a, XtRectangle b)
        {
            // Holds the sum of squared gaps per axis; an axis whose ranges overlap adds nothing.
            double num = 0;
            double num2;
            double num3;

            //do they intersect?
            if (XtRectangle.Intersect(a, b))
                return 0;

            //Check if a is to the left or right of b and 
            // sum the squares of the x distances
            if (a.XMax < b.XMin)
            {
                num2 = b.XMin - a.XMax;
                num = num + num2 * num2;
            }
            else if (a.XMin > b.XMax)
            {
                num2 = a.XMin - b.XMax;
                num = num + num2 * num2;
            }

            if (a.YMax < b.YMin)
            {
                //a is below b                    
                num3 = b.YMin - a.YMax;
                num = num + num3 * num3;
            }
            else if (a.YMin > b.YMax)
            {
                //a is above b                    
                num3 = a.YMin - b.YMax;
                num = num + num3 * num3;
            }

            // No square root is taken: with a spanning 0..1 on both axes and b from (4,5) to
            // (6,6), the x gap 3 and y gap 4 give 25, not 5.
            return num;
        }
    }
}
