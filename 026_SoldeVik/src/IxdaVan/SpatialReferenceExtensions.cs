/*
 * Maps a spatial reference to the coordinate system property wrapper that matches its kind:
 * geographic, projected or unknown.
 */
using System;
using ESRI.ArcGIS.Geometry;
using BriteTra.LayerProperties.Properties.CoordinateSystem;


namespace IxdaVan
{
    internal static class SpatialReferenceExtensions
    {
        public static BaseCoordinateSystemProperty ToCoordinateSystemProperty(ESRI.ArcGIS.Geometry.ISpatialReference sref)
        {
            ISpatialReference s = sref;
            // A null reference throws ArgumentNullException before any type test runs.
            if (s == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 58629));

            // The tests run in order, so the first interface the reference implements picks the
            // wrapper.
            if (sref is IGeographicCoordinateSystem)
                return new GeographicCoordinateSystemProperty(sref);
            
            if (sref is IProjectedCoordinateSystem)
                return new ProjectedCoordinateSystemProperty(sref);

            if (sref is IUnknownCoordinateSystem)
                return new UnknownCoordinateSystemProperty(sref);
            // Any other kind of spatial reference yields null, so callers must handle a null
            // result.
            return null;
        }
    }
}
