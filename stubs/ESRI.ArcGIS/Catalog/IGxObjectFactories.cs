// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectFactories): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectFactories
    {
        void EnableGxObjectFactory(int index, bool enabled);
        int Count { get; }
        bool get_IsEnabled(int index);
        UID get_GxObjectFactoryCLSID(int index);
        IGxObjectFactory get_GxObjectFactory(int index);
        IEnumGxObjectFactory EnabledGxObjectFactories { get; }
    }
}
