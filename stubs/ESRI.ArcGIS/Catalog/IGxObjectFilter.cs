// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectFilter): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectFilter
    {
        string Description { get; }
        string Name { get; }
        bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result);
        bool CanDisplayObject(IGxObject obj);
        bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists);
    }
}
