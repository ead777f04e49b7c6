// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IVariantStream): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IVariantStream
    {
    }
}
