// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ITable): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;

using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ITable : IClass
    {
        string OIDFieldName { get; }
        bool HasOID { get; }
        int RowCount(IQueryFilter QueryFilter);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        ISelectionSet Select(IQueryFilter QueryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        UID CLSID { get; }
        UID EXTCLSID { get; }
        object Extension { get; }
        IPropertySet ExtensionProperties { get; }
        IRow CreateRow();
        IRowBuffer CreateRowBuffer();
        void DeleteIndex(IIndex Index);
        void DeleteSearchedRows(IQueryFilter QueryFilter);
        IRow GetRow(int OID);
        ICursor GetRows(object oids, bool Recycling);
        ICursor Insert(bool useBuffering);
        ICursor Update(IQueryFilter QueryFilter, bool Recycling);
        void UpdateSearchedRows(IQueryFilter QueryFilter, IRowBuffer buffer);
    }
}
