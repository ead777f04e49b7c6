// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectContainer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectContainer
    {
        IEnumGxObject Children { get; }
        bool HasChildren { get; }
        bool AreChildrenViewable { get; }
        IGxObject AddChild(IGxObject child);
        void DeleteChild(IGxObject child);
    }
}
