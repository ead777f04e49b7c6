// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumSpatialReferenceInfo): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumSpatialReferenceInfo
    {
        ISpatialReference Next(out int SpatialReferenceID);
        void Reset();
    }
}
