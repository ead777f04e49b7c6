// Stand-in for the host's API (ESRI.ArcGIS.Geometry.EnumFeatureGeometryClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geometry
{
    public class EnumFeatureGeometryClass : IEnumGeometry, IEnumGeometryBind
    {
        public IGeometry Next() { return default; }
        public void Reset() { }
        public void BindGeometrySource(IQueryFilter outputFilter, object source) { }
    }
}
