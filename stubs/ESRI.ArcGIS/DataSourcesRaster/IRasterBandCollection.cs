// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterBandCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterBandCollection
    {
        IEnumRasterBand Bands { get; }

        int Count { get; }
        IRasterBand Item(int Index);
        IRasterBand get_BandByName(string Name);
    }
}
