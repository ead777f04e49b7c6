// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ICalculatorCallback): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ICalculatorCallback
    {
    }
}
