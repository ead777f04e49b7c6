// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPersistVariant): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersistVariant
    {
        ESRI.ArcGIS.esriSystem.UID ID { get; }
        void Load(IVariantStream Stream);
        void Save(IVariantStream Stream);
    }
}
