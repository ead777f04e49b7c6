/*
 * Raster band with a name, attribute table, statistics, and flags for colormap, statistics, table
 * and copying. ComputeStatsAndHist is its only method.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterBand {
        IXtTable AttributeTable { get; }
        string Bandname { get; }
        bool DirectlyOpened { get; set; }
        IXtRasterStatistics Statistics { get; }
        void ComputeStatsAndHist();

        bool CanCopy { get; }
        bool HasColormap { get; }
        bool HasStatistics { get; }
        bool HasTable { get; }

        object OriginalObject { get; }
    }
}
