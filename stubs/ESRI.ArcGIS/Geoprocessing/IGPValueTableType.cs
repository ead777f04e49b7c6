// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPValueTableType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPValueTableType : IGPDataType
    {
        void AddDataType(IGPDataType dataType, string name, int width, IGPDomain domain);
        IGPDataType get_DataType(int index);
    }
}
