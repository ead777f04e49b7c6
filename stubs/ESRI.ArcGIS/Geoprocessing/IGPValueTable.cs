// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPValueTable): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPValueTable : IGPValue
    {
        int RecordCount { get; }
        IGPValue GetValue(int row, int column);
        void SetValue(int row, int column, IGPValue value);
        IArray GetRecord(int row);
        void AddRecord(IArray record);
        void InsertRecord(int row, IArray record);
        void RemoveRecord(int row);
        void AddDataType(IGPDataType dataType);
    }
}
