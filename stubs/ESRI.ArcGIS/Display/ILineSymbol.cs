// Stand-in for the host's API (ESRI.ArcGIS.Display.ILineSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface ILineSymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }
}
