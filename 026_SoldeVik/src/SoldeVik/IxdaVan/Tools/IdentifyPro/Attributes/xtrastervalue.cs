/*
 * Wraps an ArcObjects IRasterValue as an attribute value, either around an existing value or built
 * from a dataset's underlying object with a storage definition whose compression comes from the
 * app's own enum. SaveAsSource looks for something that implements ISaveAs, trying the raster
 * dataset before the raster itself, and CanSave just reports whether it found one. Equality and
 * hashing go by reference of the wrapped value.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class XtRasterValue : IXtAttributeValue
    {
        private readonly IRasterValue _value;


        internal XtRasterValue(IRasterValue value)
        {
            _value = value;
        }

        public XtRasterValue(IXtRasterDataset dataset, RasterCompressionType? compressionType = null, int? compressionQuality = null)
        {
            // With no compressionType the storage definition keeps Unknown; passing None gives
            // Uncompressed instead, which is a different setting.
            var esriCompressionType = esriRasterCompressionType.esriRasterCompressionUnknown;
            if (compressionType.HasValue)
                esriCompressionType = GetEsriCompressionType(compressionType.Value);

            var storageDef = new RasterStorageDefClass
            {
                CompressionType = esriCompressionType
            };
            // Quality is set only when given; otherwise the storage definition keeps its own
            // default.
            if (compressionQuality != null)
                storageDef.CompressionQuality = compressionQuality.Value;

            _value = new RasterValueClass
            {
                RasterStorageDef = storageDef,
                RasterDataset = (IRasterDataset) dataset.OriginalObject
            };
        }

        public object Value
        {
            get { return _value; }
        }

        public object Dataset
        {
            get
            {
                var value = _value;
                if (value == null) return null;
                return value.RasterDataset;
            }
        }

        internal ISaveAs SaveAsSource
        {
            get
            {
                var value = _value;
                var rasterDataset = value == null ? null : value.RasterDataset;
                // The as cast yields null when the dataset is missing or not an ISaveAs, and only
                // then is the raster tried as a fallback.
                var saveAs =  rasterDataset as ISaveAs;
                if (saveAs == null)
                {
                    value = _value;
                    var raster = value == null ? null : value.Raster;
                    saveAs = raster as ISaveAs;
                }
                return saveAs;
            }
        }

        public bool CanSave()
        {
            return SaveAsSource != null;
        }

        public override bool Equals(object obj)
        {
            var other = obj as XtRasterValue;
            return other != null && _value == other._value;
        }

        public override int GetHashCode()
        {
            var o = _value;
            return o == null ? 0 : o.GetHashCode();
        }

        /// <summary>
        /// Any enum value without a case falls to Unknown, the same result as passing no
        /// compressionType.
        /// </summary>
        private static esriRasterCompressionType GetEsriCompressionType(RasterCompressionType compressionType)
        {
            switch (compressionType)
            {
                case RasterCompressionType.None:
                    return esriRasterCompressionType.esriRasterCompressionUncompressed;
                case RasterCompressionType.LZ77:
                    return esriRasterCompressionType.esriRasterCompressionLZ77;
                case RasterCompressionType.JPEG:
                    return esriRasterCompressionType.esriRasterCompressionJPEG;
                case RasterCompressionType.JPEG2000:
                    return esriRasterCompressionType.esriRasterCompressionJPEG2000;
                default:
                    return esriRasterCompressionType.esriRasterCompressionUnknown;
            }
        }
    }
}
