// Stand-in for the host's API (ESRI.ArcGIS.Geometry.GeometryEnvironmentClass): a plain class written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class GeometryEnvironmentClass : IGeometryBridge, IGeometryFactory3
    {
        public void AddGeometries(IGeometryCollection pGeometryCollection, ref IGeometry[] newGeometries) { }
        public void CreateEmptyGeometryByType(esriGeometryType Type, out IGeometry outGeometry) { outGeometry = default; }

        public IGeometry CreateGeometryFromEnumerator(IEnumGeometry Geometries) { return default(IGeometry); }
    }
}
