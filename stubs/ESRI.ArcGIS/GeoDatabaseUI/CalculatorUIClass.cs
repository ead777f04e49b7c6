// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.CalculatorUIClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public class CalculatorUIClass : ICalculatorUI2, ICalculatorUIJoinSettings
    {
    }
}
