// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPCompositeDataType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPCompositeDataType : IGPDataType
    {
        void AddDataType(IGPDataType dataType);
        int Count { get; }
        IGPDataType get_DataType(int index);
    }
}
