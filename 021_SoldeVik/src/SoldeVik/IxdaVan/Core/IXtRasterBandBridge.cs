/*
 * Bridge-side raster band matching IXtRasterBand member for member. Its attribute table and
 * statistics are bridge types.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterBandBridge {
        IXtTableBridge AttributeTable { get; }
        string Bandname { get; }
        bool DirectlyOpened { get; set; }
        IXtRasterStatisticsBridge Statistics { get; }
        bool CanCopy { get; }
        void ComputeStatsAndHist();

        bool HasColormap { get; }
        bool HasStatistics { get; }
        bool HasTable { get; }

        object OriginalObject { get; }
    }
}
