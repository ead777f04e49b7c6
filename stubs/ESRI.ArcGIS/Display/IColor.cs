// Stand-in for the host's API (ESRI.ArcGIS.Display.IColor): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IColor
    {
        bool NullColor { get; set; }
        int RGB { get; set; }
        byte Transparency { get; set; }
        bool UseWindowsDithering { get; set; }
    }
}
