using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// Filter only raster datasets stored in a geodatabase that support Raster Format.
    /// </summary>
    internal sealed class SdeRasterFilter : SdeDatasetNameFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdeRasterFilter"/> class.
        /// </summary>
        public SdeRasterFilter()
            : base(new RasterFormatSDEFilterClass())
        {
        }
    }
}
