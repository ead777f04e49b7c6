// Stand-in for the host's API (ESRI.ArcGIS.Display.IColorRamp): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IColorRamp
    {
        int Size { get; set; }
        IColor get_Color(int Index);
    }
}
