// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterBand): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterBand
    {
        IRasterDataset RasterDataset { get; }

        ITable AttributeTable { get; }
        string Bandname { get; }
        bool CanCopy();
        void ComputeStatsAndHist();
        bool DirectlyOpened { get; set; }
        void HasColormap(out bool HasColormap);
        void HasStatistics(out bool HasStatistics);
        void HasTable(out bool HasTable);
        IRasterStatistics Statistics { get; }
    }
}
