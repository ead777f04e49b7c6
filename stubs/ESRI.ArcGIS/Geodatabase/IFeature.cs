// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeature): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeature : IRow
    {
        IObjectClass Class { get; }
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        void Store();
    }
}
