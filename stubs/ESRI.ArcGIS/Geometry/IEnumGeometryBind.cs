// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IEnumGeometryBind): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geometry
{
    public interface IEnumGeometryBind
    {
        void BindGeometrySource(IQueryFilter outputFilter, object source);
    }
}
