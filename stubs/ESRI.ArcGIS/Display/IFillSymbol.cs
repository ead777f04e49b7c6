// Stand-in for the host's API (ESRI.ArcGIS.Display.IFillSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IFillSymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }
}
