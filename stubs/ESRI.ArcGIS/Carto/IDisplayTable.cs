// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDisplayTable): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IDisplayTable
    {
        ITable DisplayTable { get; }
        ISelectionSet DisplaySelectionSet { get; }
        ICursor SearchDisplayTable(IQueryFilter pQueryFilter, bool Recycling);
    }
}
