// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.EnumFeatureGeometry): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geodatabase
{
    public class EnumFeatureGeometry : IEnumGeometry
    {
        public IGeometry Next() { return default(IGeometry); }
        public void Reset() { }
    }
}
