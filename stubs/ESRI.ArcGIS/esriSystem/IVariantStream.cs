// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IVariantStream): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IVariantStream
    {
        object Read();
        void Write(object value);
    }
}
