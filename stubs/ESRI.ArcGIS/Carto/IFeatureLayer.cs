// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureLayer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool Selectable { get; set; }
        IFeatureCursor Search(IQueryFilter QueryFilter, bool Recycling);
        string DisplayField { get; set; }
    }
}
