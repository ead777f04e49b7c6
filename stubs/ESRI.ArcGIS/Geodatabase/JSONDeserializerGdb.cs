// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.JSONDeserializerGdb): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface JSONDeserializerGdb
    {
        void InitDeserializer(IJSONReader reader, object options);
        IGeometry ReadGeometry(esriGeometryType geometryType);
        ISpatialReference ReadSpatialReference();
    }
}
