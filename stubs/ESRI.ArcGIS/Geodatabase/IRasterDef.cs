// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterDef): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterDef
    {
        string Description { get; set; }
        bool IsManaged { get; set; }
        ISpatialReference SpatialReference { get; set; }
    }
}
