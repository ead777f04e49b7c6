// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxPasteTargetHelper): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxPasteTargetHelper
    {
        bool CanPaste(IName name, IGxObject target, out bool moveOperation);
        bool Paste(IName name, IGxObject target, ref bool moveOperation);
    }
}
