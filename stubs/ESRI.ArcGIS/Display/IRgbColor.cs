// Stand-in for the host's API (ESRI.ArcGIS.Display.IRgbColor): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IRgbColor : IColor
    {
        int Blue { get; set; }
        int Green { get; set; }
        int Red { get; set; }
        new byte Transparency { get; set; }
    }
}
