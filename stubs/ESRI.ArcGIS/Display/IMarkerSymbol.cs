// Stand-in for the host's API (ESRI.ArcGIS.Display.IMarkerSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IMarkerSymbol
    {
        double Size { get; set; }
        IColor Color { get; set; }
    }
}
