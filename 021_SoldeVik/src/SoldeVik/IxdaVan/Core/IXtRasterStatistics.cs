/*
 * Raster statistics: minimum, maximum, mean, standard deviation and IsValid are settable, while
 * median and mode are read-only. Skip factors, ignored values and Recalculate complete it.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterStatistics {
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
