// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterStatistics): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterStatistics
    {
        object IgnoredValues { get; set; }
        bool IsValid { get; set; }
        double Maximum { get; set; }
        double Mean { get; set; }
        double Median { get; set; }
        double Minimum { get; set; }
        double Mode { get; set; }
        void Recalculate();
        int SkipFactorX { get; set; }
        int SkipFactorY { get; set; }
        double StandardDeviation { get; set; }
    }
}
