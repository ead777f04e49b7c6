// Stand-in for the host's API (ESRI.ArcGIS.Carto.ITableSelection): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface ITableSelection
    {
        ISelectionSet SelectionSet { get; set; }
        void Clear();
        void SelectRows(IQueryFilter Filter, esriSelectionResultEnum Method, bool justOne);
    }
}
