// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPValueTableTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPValueTableTypeClass : GPDataTypeBase, IGPValueTableType
    {
        private readonly List<IGPDataType> _dataTypes = new List<IGPDataType>();

        public override string Name => "GPValueTable";
        public void AddDataType(IGPDataType dataType, string name, int width, IGPDomain domain) => _dataTypes.Add(dataType);

        public override IGPValue CreateValue(string text)
        {
            var value = new GPValueTableClass();
            return value.SetAsText(text) == null ? value : null;
        }

        public IGPDataType get_DataType(int index) => _dataTypes[index];
    }
}
