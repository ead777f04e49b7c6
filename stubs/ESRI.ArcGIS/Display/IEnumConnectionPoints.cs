// Stand-in for the host's API (ESRI.ArcGIS.Display.IEnumConnectionPoints): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IEnumConnectionPoints
    {
    }
}
