// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPersistVariant): a plain interface written from the suite's calls; no GIS engine.
// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPersistVariant): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersistVariant
    {
        UID ID { get; }
        void Load(IVariantStream stream);
        void Save(IVariantStream stream);
    }
}
