// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.DEFileClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.IO;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// A file's data element: its text is the file's catalog path, and the path's parts are read from it.
    /// </summary>
    public class DEFileClass : IDEFile
    {
        public string CatalogPath { get; set; }
        public string Name { get; set; }
        public string GetBaseName() => Path.GetFileNameWithoutExtension(CatalogPath);
        public string GetExtension() => Path.GetExtension(CatalogPath)?.TrimStart('.');
        public string GetFile() => Path.GetFileName(CatalogPath);
        public string GetPath() => Path.GetDirectoryName(CatalogPath);

        public IGPDataType DataType => new DEFileTypeClass();
        public void Empty() => CatalogPath = Name = null;
        public bool IsEmpty() => string.IsNullOrEmpty(CatalogPath);
        public string GetAsText() => CatalogPath ?? string.Empty;

        public IGPMessage SetAsText(string text)
        {
            CatalogPath = text;
            Name = GetFile();
            return null;
        }
    }
}
