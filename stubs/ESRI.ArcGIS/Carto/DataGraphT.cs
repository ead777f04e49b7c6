// Stand-in for the host's API (ESRI.ArcGIS.Carto.DataGraphT): the host's graph renderer is not rebuilt: it keeps its series and properties and draws nothing.
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class DataGraphT : IDataGraphT
    {
        private readonly List<ISeriesProperties> _series = new List<ISeriesProperties>();
        public IDataGraphTGeneralProperties GeneralProperties { get; } = new DataGraphTGeneralProperties();
        public ISeriesProperties AddSeries(string seriesType)
        {
            var series = new DataGraphTSeries();
            _series.Add(series);
            return series;
        }
        public void Update(ITrackCancel trackCancel) { }
        public void DrawToDC(int hDC, ref tagRECT deviceRect, ref tagRECT drawRect) { }
    }
}
