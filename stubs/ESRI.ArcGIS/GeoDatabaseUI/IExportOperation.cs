// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.IExportOperation): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface IExportOperation
    {
        IDatasetName GetOptions(IDatasetName inDatasetName, string inDataSetTypeName, bool canExportSelected, bool canExportAll, int hParentWnd, out bool addToMap, out esriExportTableOptions exportOptions);
        void ExportTable(IDatasetName pInDsName, IQueryFilter pQueryFilter, ISelectionSet pSelectionSet, IDatasetName pOutDsName, int hWnd);
    }
}
