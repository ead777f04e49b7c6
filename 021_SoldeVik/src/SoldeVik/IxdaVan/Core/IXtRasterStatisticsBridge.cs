/*
 * Bridge-side copy of IXtRasterStatistics with identical members and the same read-only Median and
 * Mode.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterStatisticsBridge {
        object IgnoredValues { get; set; }
        bool IsValid { get; set; }
        double Maximum { get; set; }
        double Mean { get; set; }
        double Median { get; }
        double Minimum { get; set; }
        double Mode { get; }
        int SkipFactorX { get; set; }
        int SkipFactorY { get; set; }
        double StandardDeviation { get; set; }
        void Recalculate();
    }
}
