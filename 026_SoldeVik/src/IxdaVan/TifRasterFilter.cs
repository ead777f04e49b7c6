using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI.GxObjectFilters.Base;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Raster Tiff Format Filter
    /// </summary>
    internal sealed class TifRasterFilter : BaseSoldeVikGxObjectFilter, INamedItem
    {
        public const string TifExtension = ".tif";
        public const string TiffExtension = ".tiff";

        public string FileExtension
        {
            get { return TiffExtension; }
        }

        public bool Matches(string inPath)
        {
            string extension = FileSystemNameChecker.GetExtension(inPath);
            return (String.Equals(extension, TifExtension, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(extension, TiffExtension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TifRasterFilter"/> class.
        /// </summary>
        public TifRasterFilter()
            : base(new RasterFormatTifFilterClass())
        { }

        /// <summary>
        /// Validates the name internal.
        /// </summary>
        /// <param name="finalLocation">The final location.</param>
        /// <param name="inputName">Name of the input.</param>
        /// <param name="validName">Name of the valid.</param>
        /// <returns></returns>
        protected override bool ValidateNameInternal(IGxObject finalLocation, string inputName, out string validName)
        {
            var extension = FileSystemNameChecker.GetExtension(inputName);
            if (!(String.Equals(extension, TifExtension, StringComparison.OrdinalIgnoreCase) ||
                  String.Equals(extension, TiffExtension, StringComparison.OrdinalIgnoreCase)))
            {
                inputName += TifExtension;
            }

            return FileSystemNameChecker.ValidateFileName(finalLocation.FullName, inputName, out validName);
        }
    }
}
