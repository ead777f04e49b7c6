// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ZipArchiveClass): a zip archive on System.IO.Compression that opens,
// extracts, creates, takes files and closes, as the suite's calls ask.
using System.IO;
using System.IO.Compression;

namespace ESRI.ArcGIS.esriSystem
{
    public class ZipArchiveClass : IZipArchive
    {
        private ZipArchive archive;

        public void OpenArchive(string archiveName) { CloseArchive(); archive = ZipFile.OpenRead(archiveName); }
        public void CreateArchive(string archiveName) { CloseArchive(); archive = ZipFile.Open(archiveName, ZipArchiveMode.Create); }
        public void AddFile(string filePath) { archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath)); }
        public void Extract(string destinationFolder) { archive.ExtractToDirectory(destinationFolder); }
        public void CloseArchive() { archive?.Dispose(); archive = null; }
    }
}
