// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeature): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
        void Store();
    }
}
