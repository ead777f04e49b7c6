// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxCatalog): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxCatalog
    {
        string ConstructFullName(IGxObject pObject);
        void Close();
        IGxFolder ConnectFolder(string folderPath);
        void DisconnectFolder(string folderPath);
        void ObjectAdded(IGxObject gxObject);
        void ObjectDeleted(IGxObject gxObject);
        void ObjectChanged(IGxObject gxObject);
        void ObjectRefreshed(IGxObject gxObject);
        object GetObjectFromFullName(string fullName, out int numFound);
        IGxFileFilter FileFilter { get; }
        string Location { set; }
        IGxObject SelectedObject { get; }
        IGxSelection Selection { get; }
    }
}
