// Stand-in for the host's API (ESRI.ArcGIS.Display.IScreenDisplay): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IScreenDisplay
    {
        object DisplayTransformation { get; }
    }
}
