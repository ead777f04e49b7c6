// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IEnumPrinterNames): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IEnumPrinterNames
    {
        void Reset();
        string Next();
    }
}
