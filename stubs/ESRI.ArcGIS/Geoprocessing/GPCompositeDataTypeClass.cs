// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPCompositeDataTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPCompositeDataTypeClass : GPDataTypeBase, IGPCompositeDataType
    {
        private readonly List<IGPDataType> _dataTypes = new List<IGPDataType>();

        public override string Name => "GPComposite";
        public void AddDataType(IGPDataType dataType) => _dataTypes.Add(dataType);

        /// <summary>
        /// The value of the first of its types that takes the text.
        /// </summary>
        public override IGPValue CreateValue(string text) => _dataTypes.ConvertAll(t => t.CreateValue(text)).Find(v => v != null);
        public int Count => _dataTypes.Count;
        public IGPDataType get_DataType(int index) => _dataTypes[index];
    }
}
