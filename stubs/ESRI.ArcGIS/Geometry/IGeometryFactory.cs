// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeometryFactory): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryFactory
    {
        void CreateEmptyGeometryByType(esriGeometryType Type, out IGeometry outGeometry);
        IGeometry CreateGeometryFromEnumerator(IEnumGeometry Geometries);
    }
}
