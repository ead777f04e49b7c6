/*
 * Counts vertices and parts of ArcObjects geometries and writes per-ring or per-patch vertex
 * counts into a long array that the caller sizes; each Fill method returns the next free index, so
 * calls can be chained.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    static class GeometryCounter
    {
        public static int CountPoints(IGeometry value)
        {
            // A lone point counts 1; any other non-collection counts 0.
            if (!(value is IPointCollection points))
                return value.GeometryType == esriGeometryType.esriGeometryPoint ? 1 : 0;

            return points.PointCount;
        }

        public static int CountGeometries(IGeometry value)
        {
            // Only polylines, polygons and multipatches report their part count; every other
            // geometry, including multipoints, counts as one.
            esriGeometryType type = value.GeometryType;
            int count = 1;
            if (value is IGeometryCollection geometries
                && (type == esriGeometryType.esriGeometryPolyline
                    || type == esriGeometryType.esriGeometryPolygon
                    || type == esriGeometryType.esriGeometryMultiPatch))
            {
                count = geometries.GeometryCount;
            }
            return count;
        }

        public static int CountPoints(List<IGeometry> values)
        {
            // Sums CountGeometries over the list, so one three-part polyline plus one point gives
            // 4.
            var data = 0;
            foreach (IGeometry value in values)
            {
                data += CountGeometries(value);
            }
            return data;
        }

        public static void FillPointCounts(List<IGeometry> values, long[] data, int datas)
        {
            // Chains the index: each polygon's rings start where the previous one ended, and every
            // item is cast to a polygon.
            foreach (IGeometry value in values)
            {
                var add = FillRingCounts(value, data, datas);
                datas = add;
            }
        }

        public static int FillRingCounts(IGeometry value, long[] data, int datas, int parityRule = 1)
        {
            var poly = (IPolygon4)value;

            IEnumGeometry exteriors = (IEnumGeometry)poly.ExteriorRingBag;
            exteriors.Reset();
            IGeometry exterior;
            // Each exterior ring is written followed directly by its own interior rings, with
            // interior counts multiplied by parityRule: a 5-vertex shell with a 4-vertex hole,
            // start 1, parity -1, fills 5 and -4 and returns 3.
            while ((exterior = exteriors.Next()) != null)
            {
                data[datas++] = ((IPointCollection)exterior).PointCount;
                IRing interior;
                IEnumGeometry interiors = (IEnumGeometry)poly.get_InteriorRingBag((IRing)exterior);
                interiors.Reset();
                while ((interior = (IRing)interiors.Next()) != null)
                {
                    data[datas++] = ((IPointCollection)interior).PointCount * parityRule;
                }
            }
            return datas;
        }

        public static int FillPatchCounts(IGeometry value, long[] data, int datas, int parityRule = 1)
        {
            var patches = (IGeometryCollection)(IMultiPatch)value;

            int patchCount;
            int index;
            // Every patch count, rings included, is multiplied by parityRule.
            for (patchCount = patches.GeometryCount, index = 0; index < patchCount; index++)
            {
                data[datas++] = ((IPointCollection)patches.get_Geometry(index)).PointCount * parityRule;
            }
            return datas;
        }
    }
}
