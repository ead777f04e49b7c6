// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxFile): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxFile
    {
        string Path { get; set; }
        void New();
        void Open();
        void Close(bool saveChanges);
        void Edit();
        void Save();
    }
}
