using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
    internal static class PlaneInterpolator
    {
        /// <summary>
        /// This function returns the elevation at the point x, y 
        /// from a triangle with vertices v0, v1 and v2.
        /// </summary>
        public static double InterpolateHeight(IReadOnlyList<Point3D> triangle, SoldeVik.Algorithms.Core.Point2D point)
        {
            if (triangle.Count < 3)
                throw new ArgumentException(StringLookup.Decrypt("", 59124), StringLookup.Decrypt("", 57903));
            // Triangle vertices //
            var v0 = triangle[0];
            var v1 = triangle[1];
            var v2 = triangle[2];

            // Two edge vectors representing the triangle planes //
            var e1 = new Point3D
            {
                X = v1.X - v0.X,
                Y = v1.Y - v0.Y,
                Z = v1.Z - v0.Z,
            };

            var e2 = new Point3D
            {
                X = v2.X - v0.X,
                Y = v2.Y - v0.Y,
                Z = v2.Z - v0.Z,
            };

            // Cross product gives a vector normal to the plane of the triangle //
            var n = new Point3D
            {
                X = e1.Y * e2.Z - e1.Z * e2.Y,
                Y = -e1.X * e2.Z + e1.Z * e2.X,
                Z = e1.X * e2.Y - e1.Y * e2.X,
            };

            // In the unlikely case that the triangle is vertical (its normal
            // has no z component), we can just return the average z of the triangle vertices //
            if (n.Z == 0)
            {
                return (v0.Z + v1.Z + v2.Z)/3;
            }

            // This is the plane equation (r-r0).n = 0, 
            // solved for z when x and y are the argument //
            return v0.Z - (n.X*(point.X - v0.X) + n.Y*(point.Y - v0.Y))/n.Z;
        }
    }
}
