// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureLayer2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureLayer2 : IFeatureLayer
    {
        esriGeometryType ShapeType { get; }
    }
}
