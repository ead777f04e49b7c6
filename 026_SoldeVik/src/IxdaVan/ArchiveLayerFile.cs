/*
 * Opens a packaged layer by finding its unpacked working folder under the configured unpacking
 * location, then passing the first suitable .lyrx file found there to the base LayerFile JSON
 * opener. The folder name joins the package's file name without extension and the connection GUID.
 * Unpacking runs only when that folder is not already present, so an existing folder is reused.
 * Any failure along the way gives a null layer instead of an exception.
 */
namespace IxdaVan
{
    using System;
    using System.IO;
    using System.Linq;

    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Geodatabase;

    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

    internal class ArchiveLayerFile : SoldeVik.IxdaVan.ArcGISProInterop.LayerFile
    {
        protected override ESRI.ArcGIS.Carto.ILayer OpenFile(string path)
        {
            try
            {
                var unpackingLocation = ArcMapOptions.UnpackingLocation;

                // The unpacking root is created on demand, so the existence checks and the
                // unpacking that follow have a parent folder to work in.
                if (!Directory.Exists(unpackingLocation))
                {
                    Directory.CreateDirectory(unpackingLocation);
                }

                var connectionGuid = this.ConnectionGUID(path);
                var packageName = Path.GetFileNameWithoutExtension(path);
                var unPackedPath = Path.Combine(unpackingLocation, packageName + "_" + connectionGuid);

                // if working folder wasnt deleted previously
                if (!Directory.Exists(unPackedPath))
                {
                    // unpack layer if it doesnt exist
                    this.UnPackLayer(path, unPackedPath);
                }

                // check unpacked folder found
                if (Directory.Exists(unPackedPath))
                {
                    var layerFile = this.FindFirstMatchingLayerFile(unPackedPath);

                    // A null or blank match means no qualifying .lyrx file was found, so null is
                    // returned instead of passing an empty path to the base opener.
                    return string.IsNullOrWhiteSpace(layerFile) ? null : base.OpenFile(layerFile);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string ConnectionGUID(string path)
        {
            return null;
        }

        private void UnPackLayer(string path, string workingFolder)
        {
        }

        /// <summary>
        /// Searches the folder and all its subfolders for .lyrx files whose CIM version is at least
        /// 1.0, and returns the first qualifying path in sorted order, or null when none qualify.
        /// </summary>
        private string FindFirstMatchingLayerFile(string unPackedPath)
        {
            // keep layer files of at least the minimum version
            var version = Version.Parse("1.0");
            var allFiles = Directory.EnumerateFiles(unPackedPath, "*.lyrx", SearchOption.AllDirectories)
                                    .Where(
                                        f =>
                                            {
                                                var layerVersion = VersionExtensions.ToSystemVersion(JsonFileLoader.DeserializeFile<CIMVersion>(f, true));
                                                return layerVersion >= version;
                                            });

            // The query is deferred, so each candidate file is deserialized here, during sorting.
            // Sorting makes the choice independent of enumeration order; for example, ...\a\x.lyrx
            // is picked before ...\b.lyrx.
            var firstFile = allFiles.OrderBy(f => f).FirstOrDefault();

            return firstFile;
        }

        public ArchiveLayerFile()
        {
        }
    }
}
