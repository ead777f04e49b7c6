// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.JSONDeserializerGdbClass): keeps the reader it is given; with no GIS engine it builds no geometry or spatial reference.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class JSONDeserializerGdbClass : JSONDeserializerGdb
    {
        public IJSONReader Reader { get; private set; }

        public void InitDeserializer(IJSONReader reader, object options) { Reader = reader; }
        public IGeometry ReadGeometry(esriGeometryType geometryType) { return null; }
        public ISpatialReference ReadSpatialReference() { return null; }
    }
}
