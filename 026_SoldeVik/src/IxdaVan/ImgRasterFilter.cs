using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI.GxObjectFilters.Base;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Raster Format Filter
    /// </summary>
    internal sealed class ImgRasterFilter : BaseSoldeVikGxObjectFilter, INamedItem
    {
        public const string ImgExtension = ".img";

        public string FileExtension
        {
            get { return ImgExtension; }
        }

        public bool Matches(string inPath)
        {
            return String.Equals(FileSystemNameChecker.GetExtension(inPath), FileExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImgRasterFilter"/> class.
        /// </summary>
        public ImgRasterFilter()
            : base(new RasterFormatImgFilterClass())
        {
        }

        /// <summary>
        /// Validates the name internal.
        /// </summary>
        /// <param name="finalLocation">The final location.</param>
        /// <param name="inputName">Name of the input.</param>
        /// <param name="validName">Name of the valid.</param>
        /// <returns></returns>
        protected override bool ValidateNameInternal(IGxObject finalLocation, string inputName, out string validName)
        {
            if (!string.Equals(FileSystemNameChecker.GetExtension(inputName), ImgExtension, StringComparison.OrdinalIgnoreCase))
            {
                inputName += ImgExtension;
            }

            return FileSystemNameChecker.ValidateFileName(finalLocation.FullName, inputName, out validName);
        }
    }
}
