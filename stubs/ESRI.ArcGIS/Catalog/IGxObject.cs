// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObject): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObject
    {
        string Name { get; }
        string Category { get; }
        string FullName { get; }
        IName InternalObjectName { get; }
        UID ClassID { get; }
        IGxObject Parent { get; }
        bool IsValid { get; }
        string BaseName { get; }
        void Attach(IGxObject parent, IGxCatalog pCatalog);
        void Detach();
        void Refresh();
    }
}
