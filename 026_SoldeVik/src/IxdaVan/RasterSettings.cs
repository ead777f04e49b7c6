using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>Parameters controlling output raster.</summary>
    internal sealed class RasterSettings
    {
        private readonly string name;
        private readonly SoldeVik.IxdaVan.Core.Enums.XtRasterType rasterType = (SoldeVik.IxdaVan.Core.Enums.XtRasterType)3;
        private readonly string rasterTemplatePath;
        private readonly bool setStatistics = true;
        private readonly double blockSize = 50.0;

        /// <summary>Gets the type of the raster format.</summary>
        public SoldeVik.IxdaVan.Core.Enums.XtRasterType RasterType
        {
            get
            {
                return rasterType;
            }
        }

        /// <summary>Gets the name of the raster dataset.</summary>
        public string SourceName
        {
            get
            {
                return name;
            }
        }

        /// <summary>Gets the raster template path.</summary>
        public string SourcePath
        {
            get
            {
                return rasterTemplatePath;
            }
        }

        /// <summary>Gets a value that is always true.</summary>
        public bool SupportsOverviews
        {
            get
            {
                return setStatistics;
            }
        }

        /// <summary>Gets the raster pixel type.</summary>
        public rstPixelType PixelType
        {
            get
            {
                return rstPixelType.PT_FLOAT;
            }
        }

        /// <summary>Gets the tolerance value passed on creation.</summary>
        public double Tolerance
        {
            get
            {
                return blockSize;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="RasterSettings"/> class.</summary>
        /// <param name="name">The raster dataset name.</param>
        /// <param name="rasterTemplatePath">The raster template path.</param>
        /// <param name="rasterType">Type of the raster format.</param>
        /// <param name="blockSize">The tolerance value.</param>
        public RasterSettings(string name, string rasterTemplatePath, SoldeVik.IxdaVan.Core.Enums.XtRasterType rasterType, double blockSize)
        {
            this.name = name;
            this.rasterTemplatePath = rasterTemplatePath;
            this.rasterType = rasterType;
            this.blockSize = blockSize;
        }
    }
}
