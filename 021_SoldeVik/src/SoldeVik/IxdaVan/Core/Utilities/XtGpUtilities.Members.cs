using System.IO;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    public partial class XtGpUtilities
    {
        // The extensions of the files that a shapefile or dBASE output is kept in.
        private static readonly string[] KnownExtensions = { FileExtensions.Shp, FileExtensions.Dbf };

        private static readonly ESRI.ArcGIS.Geoprocessor.Geoprocessor geoprocessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();

        private static class Constants
        {
            public static class Settings
            {
                // The process environment variable that holds the default raster extension.
                public const string DefaultRasterExtension = "SOLDEVIK_DEFAULT_RASTER_EXTENSION";
            }
        }

        public static IDatasetName CreateTableName(string catalogPath)
        {
            return GpUtilities.CreateTableName(catalogPath) as IDatasetName;
        }

        private static bool IsWorkspaceAccessible(string path)
        {
            return Directory.Exists(path) || File.Exists(path);
        }
    }
}
