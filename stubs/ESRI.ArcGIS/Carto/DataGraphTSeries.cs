// Stand-in for a series of the host's graph (what ESRI.ArcGIS.Carto.DataGraphT.AddSeries gives): keeps what is set and the fields by index.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Carto
{
    public class DataGraphTSeries : ISeriesProperties, IHistogramSeriesProperties
    {
        private readonly Dictionary<int, string> _fields = new Dictionary<int, string>();
        public object SourceData { get; set; }
        public int CustomColor { get; set; }
        public int BinCount { get; set; }
        public void SetField(int index, string fieldName) { _fields[index] = fieldName; }
    }
}
