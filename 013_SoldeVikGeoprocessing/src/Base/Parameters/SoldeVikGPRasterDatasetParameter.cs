/*
 * Defines a single raster input parameter whose value is a GP raster layer. Its two properties
 * resolve the value on demand through GPValueHelper. RasterLayer may return an existing map layer
 * or a new layer wrapped around the dataset, while RasterDataset opens or decodes only the
 * dataset. Both return null when the value is empty or cannot be resolved.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPRasterDatasetParameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPRasterDatasetParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPRasterDatasetParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPRasterDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            DataType = new GPRasterLayerTypeClass();
            GpValue = new GPRasterLayerClass();
            ParameterType = type;
            Direction = direction;
        }

        public IRasterLayer RasterLayer
        {
            get
            {
                IGPValue value = GpValue;
                if (!value.IsEmpty())
                    return GPValueHelper.GetRasterLayer(value);
                return null;
            }
        }

        public IRasterDataset RasterDataset
        {
            get
            {
                IGPValue value = GpValue;
                if (!value.IsEmpty())
                    return GPValueHelper.GetRasterDataset(value);
                return null;
            }
        }
    }
}
