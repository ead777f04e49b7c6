using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesGDB;
using System.IO;
using SoldeVik.IxdaVan.Logging;


namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Provides helper methods for dealing with raster layer geoprocessing parameters.
    /// </summary>
    public sealed class SoldeVikGPRasterLayerParameter : SoldeVikGPParameterBase
    {
        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPRasterLayerParameter"/> class.</summary>
        public SoldeVikGPRasterLayerParameter()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPRasterLayerParameter"/> class.</summary>        
        public SoldeVikGPRasterLayerParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPRasterLayerParameter"/> class.</summary>        
        public SoldeVikGPRasterLayerParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPRasterLayerParameter"/> class.</summary>        
        public SoldeVikGPRasterLayerParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            this.DataType = new GPRasterLayerTypeClass();
            this.GpValue = new GPRasterLayerClass();
            this.ParameterType = type;
            this.Direction = direction;
        }

        /// <summary>
        /// Gets the raster layer.
        /// </summary>
        /// <value>The raster layer.</value>
        public IRasterLayer RasterLayer
        {
            get
            {
                IGPValue GPValue = this.GpValue;
                return GPValue.IsEmpty() ? null : GpUtils.ExtractRasterLayer(GPValue) as IRasterLayer;
            }
        }

        /// <summary>
        /// Gets the raster dataset.
        /// </summary>
        /// <value>The raster dataset.</value>
        public IRasterDataset RasterDataset
        {
            get
            {
                IGPValue GPValue = this.GpValue;
                return GPValue.IsEmpty() ? null : GpUtils.ExtractRasterDataset(GPValue);
            }
        }

        /// <summary>
        /// Gets the raster band.
        /// </summary>
        /// <value>The raster band.</value>
        public IRasterBand RasterBand => SoldeVikGPRasterLayerParameter.UnpackGpValue(this.GpValue);

        private static IRasterBand UnpackGpValue(IGPValue value)
        {
            if (value != null && !value.IsEmpty() && GpUtils.ExtractRaster(value) is IRasterAnalysisProps props && props.RasterDataset != null)
            {
                IRasterBand rasterBand = props.RasterDataset as IRasterBand;
                if (rasterBand != null)
                    return rasterBand;
                IRasterBandCollection bandCollection = (IRasterBandCollection)props.RasterDataset;
                string fileName = Path.GetFileName(value.GetAsText());
                try
                {
                    rasterBand = bandCollection.get_BandByName(fileName);
                }
                catch
                {
                }
                return rasterBand;
            }
            return (IRasterBand)null;
        }

        /// <summary>
        /// Extracts a raster band from a parameter values array based on the parameter at the given index
        /// </summary>
        /// <param name="paramValues">The parameter values.</param>
        /// <returns>The raster band, or null.</returns>
        public IRasterBand UnpackRasterBand(IArray paramValues)
        {
            return SoldeVikGPRasterLayerParameter.UnpackGpValue(this.UnpackValue(paramValues, null));
        }
    }
}
