// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ITable): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface ITable : IClass
    {
        string OIDFieldName { get; }
        bool HasOID { get; }
        int RowCount(IQueryFilter QueryFilter);
        IRowBuffer CreateRowBuffer();
        ICursor Insert(bool useBuffering);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        ISelectionSet Select(IQueryFilter QueryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
    }
}
