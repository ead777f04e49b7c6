// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.rstPixelType): a plain enum written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum rstPixelType
    {
        PT_FLOAT = 9
    }
}
