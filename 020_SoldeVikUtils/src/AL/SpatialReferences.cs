/*
 * Supplies coordinate systems by well-known ID. Each static property builds a new factory and a
 * new system on every access. SpatialReferenceBuilder reuses one shared factory for any ID the
 * caller passes.
 */
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    public static class SpatialReferences
    {
        public static IGeographicCoordinateSystem NAD83 => SpatialReference.CreateFactory().CreateGeographicCoordinateSystem(4269);
        public static IGeographicCoordinateSystem WGS84 => SpatialReference.CreateFactory().CreateGeographicCoordinateSystem(4326);

        /// <summary>
        /// Passed as a raw integer ID, whereas the two properties below cast enum members to int.
        /// </summary>
        public static IProjectedCoordinateSystem WorldEquidistantConic => SpatialReference.CreateFactory().CreateProjectedCoordinateSystem(54027);

        public static IProjectedCoordinateSystem WorldRobinson => SpatialReference.CreateFactory().CreateProjectedCoordinateSystem((int)esriSRProjCSType.esriSRProjCS_World_Robinson);
        public static IProjectedCoordinateSystem WorldMercator => SpatialReference.CreateFactory().CreateProjectedCoordinateSystem((int)esriSRProjCSType.esriSRProjCS_World_Mercator);
    }
    public sealed class SpatialReferenceBuilder
    {

        /// <summary>
        /// Created once, when the class is first used, and shared by every CreateSpatialReference
        /// call.
        /// </summary>
        static ISpatialReferenceFactory2 factory = (ISpatialReferenceFactory2)SpatialReference.CreateFactory();
        public static ISpatialReference CreateSpatialReference(int wkid)
        {
            return factory.CreateSpatialReference(wkid);
        }
    }
}
