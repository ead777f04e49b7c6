// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterStatistics): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterStatistics
    {
        object IgnoredValues { get; set; }
        bool IsValid { get; }
        double Maximum { get; }
        double Mean { get; }
        double Median { get; }
        double Minimum { get; }
        double Mode { get; }
        void Recalculate();
        int SkipFactorX { get; set; }
        int SkipFactorY { get; set; }
        double StandardDeviation { get; }
    }
}
