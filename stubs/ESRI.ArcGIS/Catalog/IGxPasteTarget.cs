// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxPasteTarget): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxPasteTarget
    {
        bool CanPaste(IEnumName names, ref bool moveOperation);
        bool Paste(IEnumName names, ref bool moveOperation);
    }
}
