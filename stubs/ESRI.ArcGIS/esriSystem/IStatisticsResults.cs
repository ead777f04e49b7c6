// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IStatisticsResults): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IStatisticsResults
    {
        int Count { get; }
        double Minimum { get; }
        double Maximum { get; }
        double Sum { get; }
        double Mean { get; }
        double StandardDeviation { get; }
    }
}
