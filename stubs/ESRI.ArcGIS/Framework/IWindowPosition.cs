// Stand-in for the host's API (ESRI.ArcGIS.Framework.IWindowPosition): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IWindowPosition
    {
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        esriWindowState State { get; set; }
    }
}
