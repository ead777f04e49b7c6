// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGeoFeatureLayer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IGeoFeatureLayer : IFeatureLayer
    {
        bool DisplayAnnotation { get; set; }
        IFeatureClass DisplayFeatureClass { get; }
        IFeatureRenderer Renderer { get; set; }
    }
}
