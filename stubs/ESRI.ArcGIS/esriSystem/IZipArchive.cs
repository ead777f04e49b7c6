// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IZipArchive): a plain interface written from the suite's calls.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IZipArchive
    {
        void OpenArchive(string archiveName);
        void CreateArchive(string archiveName);
        void AddFile(string filePath);
        void Extract(string destinationFolder);
        void CloseArchive();
    }
}
