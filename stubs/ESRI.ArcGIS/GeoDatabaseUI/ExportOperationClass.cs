// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ExportOperationClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public class ExportOperationClass : IExportOperation
    {
        public void ExportTable(IDatasetName pInDsName, IQueryFilter pQueryFilter, ISelectionSet pSelectionSet, IDatasetName pOutDsName, int hWnd) { }
        public IDatasetName GetOptions(IDatasetName inDatasetName, string inDataSetTypeName, bool canExportSelected, bool canExportAll, int hParentWnd, out bool addToMap, out esriExportTableOptions exportOptions) { addToMap = default; exportOptions = default; return default; }
    }
}
