// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectEdit
    {
        bool CanRename();
        void Rename(string newShortName);
        bool CanDelete();
        void Delete();
        void EditProperties(int hParent);
        bool CanCopy();
    }
}
