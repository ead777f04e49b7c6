// Stand-in for the host's API (ESRI.ArcGIS.Carto.ISeriesProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ISeriesProperties
    {
        object SourceData { get; set; }
        int CustomColor { get; set; }
        void SetField(int index, string fieldName);
    }
}
