// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureSelection): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureSelection
    {
        ISelectionSet SelectionSet { get; set; }
        void SelectionChanged();
        void Clear();
        void SelectFeatures(IQueryFilter Filter, esriSelectionResultEnum Method, bool justOne);
    }
}
