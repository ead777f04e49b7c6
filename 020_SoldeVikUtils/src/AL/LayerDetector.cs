/*
 * Classifies a layer by the geometry type of its feature class, as extension methods on ILayer.
 * Each check gets the class from GetTypeOfFeatureClass and compares its ShapeType with one
 * esriGeometryType, so anything that is not a valid feature layer yields false.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    public static class LayerDetector
    {
        public static bool IsPointLayer(this ILayer layer)
        {
            var ctype = GetTypeOfFeatureClass(layer);
            return ctype != null && ctype.ShapeType == esriGeometryType.esriGeometryPoint;
        }

        public static bool IsPolylineLayer(this ILayer layer)
        {
            var ctype = GetTypeOfFeatureClass(layer);
            return ctype != null && ctype.ShapeType == esriGeometryType.esriGeometryPolyline;
        }

        public static bool IsPolygonLayer(this ILayer layer)
        {
            var ctype = GetTypeOfFeatureClass(layer);
            return ctype != null && ctype.ShapeType == esriGeometryType.esriGeometryPolygon;
        }

        public static bool IsMultipointLayer(this ILayer layer)
        {
            var ctype = GetTypeOfFeatureClass(layer);
            return ctype != null && ctype.ShapeType == esriGeometryType.esriGeometryMultipoint;
        }

        /// <summary>
        /// A null or non-feature layer returns null before IsLayerValid could throw. With the
        /// default catchException, a throwing Valid check is logged and treated as invalid, and
        /// FeatureClass may still be null, which callers guard against.
        /// </summary>
        private static IFeatureClass GetTypeOfFeatureClass(ILayer layer)
        {
            var flayer = layer as IFeatureLayer;
            if (flayer == null || !LayerChecker.IsLayerValid(flayer)) return null;
            return flayer.FeatureClass;
        }
    }
}
