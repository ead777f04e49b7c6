// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectUI): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectUI
    {
        UID NewMenu { get; }
        UID ContextMenu { get; }
        int LargeSelectedImage { get; }
        int LargeImage { get; }
        int SmallSelectedImage { get; }
        int SmallImage { get; }
    }
}
