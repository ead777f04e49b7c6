// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDataGraphT): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IDataGraphT : IDataGraphBase
    {
        IDataGraphTGeneralProperties GeneralProperties { get; }
        ISeriesProperties AddSeries(string seriesType);
        void Update(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel);
        void DrawToDC(int hDC, ref ESRI.ArcGIS.Display.tagRECT deviceRect, ref ESRI.ArcGIS.Display.tagRECT drawRect);
    }
}
