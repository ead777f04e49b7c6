// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxFolderClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    /// <summary>A folder in the catalog: keeps its path and the parent it is attached to.</summary>
    public class GxFolderClass : IGxFolder, IGxFile, IGxObject
    {
        public string Path { get; set; }
        public string Name => System.IO.Path.GetFileName(Path);
        public string BaseName => Name;
        public string Category => "Folder";
        public string FullName => Path;
        public IName InternalObjectName => null;
        public UID ClassID => null;
        public IGxObject Parent { get; private set; }
        public bool IsValid => System.IO.Directory.Exists(Path);
        public void Attach(IGxObject parent, IGxCatalog pCatalog) { Parent = parent; }
        public void Detach() { Parent = null; }
        public void Refresh() { }
        public void New() { }
        public void Open() { }
        public void Close(bool saveChanges) { }
        public void Edit() { }
        public void Save() { }
    }
}
