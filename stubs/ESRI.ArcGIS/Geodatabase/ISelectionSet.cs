// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISelectionSet): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISelectionSet
    {
        int Count { get; }
        IEnumIDs IDs { get; }
        void Search(IQueryFilter QueryFilter, bool Recycling, out ICursor Cursor);
        void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet);
        void AddList(int Count, ref int OIDList);
        ISelectionSet Select(IQueryFilter QueryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        ITable Target { get; }
        void Add(int OID);
        void MakePermanent();
        void Refresh();
    }
}
