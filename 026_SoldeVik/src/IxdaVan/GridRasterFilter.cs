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
    internal sealed class GridRasterFilter : BaseSoldeVikGxObjectFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridRasterFilter"/> class.
        /// </summary>
        public GridRasterFilter()
            : base(new RasterFormatGridFilterClass())
        {
        }

        /// <summary>
        /// Validates the name internal.
        /// </summary>
        /// <param name="finalLocation">The final location.</param>
        /// <param name="inputName">Name of the input.</param>
        /// <param name="validName">Name of the valid.</param>
        /// <returns></returns>
        protected override bool ValidateNameInternal(
         IGxObject finalLocation, String inputName, out String validName)
        {
            return FileSystemNameChecker.ValidateDirectoryName(finalLocation.FullName, inputName, out validName);
        }
    }
}
