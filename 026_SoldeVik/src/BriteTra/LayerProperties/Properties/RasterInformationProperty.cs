/*
 * Wraps an ArcGIS raster and exposes read-only descriptive properties for display: size, band
 * count, cell size, estimated file size, format, pixel type and depth, NoData, colormap, pyramids,
 * compression, mensuration and status. The constructor stores the raster and its IRawBlocks and
 * IRaster2 views, and every getter queries them again on each read, so nothing is computed up
 * front or kept. Hidden members such as Columns, Rows, NumberOfBands and Bits feed visible ones,
 * for example FileSize, which GetFileSizeString formats. Most getters fall back to an empty
 * string, zero or null when the interface they need is null.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.Utils;

using SoldeVik.Utils.Configurator;
using System.Linq;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties
{
    /// <summary>
    /// Members marked Browsable(false) are hidden from a property grid and only feed the others;
    /// members with DisplayNameLocalizable are shown under resource-based names.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.PowerFilterTypeConverter))]
    public sealed class RasterInformationProperty
    {
        #region Private Members

        static int[] s_Bytes = new int[] { 1, 1, 1, 1, 1, 2, 2, 4, 4, 4, 8, 8, 16, 4, 8 };
        /// <summary>
        /// Bits per pixel, indexed by the integer value of the pixel type enum, so each entry's
        /// position must match that value; for example, value 5 reads 16. A value of 15 or more
        /// would fall outside the array.
        /// </summary>
        static int[] _pixelTypeToBits = new int[] { 1, 2, 4, 8, 8, 16, 16, 32, 32, 32, 64, 64, 128, 32, 64 };
        /// <summary>
        /// Three resource strings that GetPyramidsInfo indexes by the integer value of the pyramid
        /// resampling method.
        /// </summary>
        static string[] resId = new string[] { IxdaVan.StringLookup.Decrypt("", 61403), IxdaVan.StringLookup.Decrypt("", 57667), IxdaVan.StringLookup.Decrypt("", 60184) };
        [Browsable(false)]
        public readonly IRaster Raster;
        [Browsable(false)]
        public readonly IRaster2 Raster2;
        [Browsable(false)]
        public readonly IRawBlocks RowBlocks;

        [Browsable(false)]
        public IRasterInfo RasterInfo
        {
            get { return RowBlocks == null ? null : RowBlocks.RasterInfo; }
        }

        [Browsable(false)]
        public IRasterProps RasterProps
        {
            get { return Raster as IRasterProps; }
        }

        /// <summary>
        /// A null raster leaves all three fields null, because casting null to an interface yields
        /// null, and the getters' null checks then return their fallbacks. A raster that lacks
        /// IRawBlocks or IRaster2 makes the explicit casts throw here.
        /// </summary>
        public RasterInformationProperty(IRaster raster)
        {
            Raster = raster;
            RowBlocks = (IRawBlocks)raster;
            Raster2 = (IRaster2)Raster;
        }

        #endregion

        #region Display Info

        #region General
        [Browsable(false)]
        public int Columns
        {
            get { return RasterProps == null ? 0 : RasterProps.Width; }
        }

        [Browsable(false)]
        public int Rows
        {
            get { return RasterProps == null ? 0 : RasterProps.Height; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_ColumnsRows_DisplayName")]
        public string ColumnsRowsString
        {
            // Renders width then height, for example "1000 x 500".
            get { return RasterProps == null ? string.Empty : string.Format("{0} x {1}", Columns, Rows); }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_NumberOfBands_DisplayName")]
        public int NumberOfBands
        {
            get { return RasterProps == null ? 0 : RasterInfo.BandCount; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_CellSize_DisplayName")]
        public string CellSizeString
        {
            // MeanCellSize is called once for each axis, so X and Y come from two separate calls.
            get { return RasterProps == null ? string.Empty : string.Format("{0} x {1}", RasterProps.MeanCellSize().X, RasterProps.MeanCellSize().Y); }
        }
        #endregion

        #region Compression
        [Browsable(false)]
        public int Bits
        {
            // Produces the bits per value used by FileSize: ASCII format forces 32 bits whatever
            // the pixel type, and an unknown pixel type gives 0, which makes the size estimate 0.
            get
            {
                if (string.Equals(Format, "ASCII", StringComparison.OrdinalIgnoreCase))
                    return 32;
                if (PixelType == rstPixelType.PT_UNKNOWN)
                    return 0;

                return _pixelTypeToBits[(int)PixelType];
            }
        }

        [Browsable(false)]
        public double FileSize
        {
            // An uncompressed size estimate in bytes. For 1000 columns, 500 rows, 3 bands and 8
            // bits: 12,000,000 bits plus 7 is 12,000,007, and dividing by 8 gives 1,500,000.875.
            // The division is in double, so the result is not truncated.
            get { return RasterProps == null ? 0.0 : ((double)Columns * Rows * NumberOfBands * Bits + 7.0) / 8; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_FileSize_DisplayName")]
        public string FileSizeString
        {
            get { return GetFileSizeString(); }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_Format_DisplayName")]
        public string Format
        {
            get { return RasterInfo == null ? string.Empty : RasterInfo.Format; }
        }
        
        #endregion
        
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_SourceType_DisplayName")]
        public string SourceType
        {
            // Passes the first band of the raster, together with the dataset, to
            // GetSourceTypeInfo.
            get { return Raster2 == null ? string.Empty : GetSourceTypeInfo(Raster2.RasterDataset, SoldeVik.Utils.AL.Rasters.AsEnumerable(((IRasterBandCollection)Raster).Bands).First()); }
        }



        #region Colors
        [Browsable(false)]
        public rstPixelType PixelType
        {
            get { return RasterInfo == null ? rstPixelType.PT_UNKNOWN : RasterInfo.PixelType; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_PixelType_DisplayName")]
        public string PixelTypeString
        {
            get { return PixelTypeToString(PixelType); }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_PixelDepth_DisplayName")]
        public string PixelDepth
        {
            // Shows the table value with a unit, for example "16 bit", and nothing for an unknown
            // pixel type.
            get { return PixelType == rstPixelType.PT_UNKNOWN ? string.Empty : (_pixelTypeToBits[(int) PixelType]) + " bit"; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_NoData_DisplayName")]
        public object NoData
        {
            get
            {
                // Shows only the first NoData value of the array, so for a multi-band raster it
                // reflects the first band alone.
                return RasterInfo == null || RasterInfo.NoData == null ? null : ((float[]) RasterInfo.NoData).FirstOrDefault();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_ColorMap_DisplayName")]
        public string Colormap
        {
            get
            {
                if (Raster == null)
                    return string.Empty;
                // Checks only the first band's colormap and picks one of two resource strings
                // depending on whether that colormap is null.
                return SoldeVik.Utils.AL.Rasters.AsEnumerable(((IRasterBandCollection)Raster).Bands).First().Colormap == null ? IxdaVan.StringLookup.Decrypt("", 57823) : IxdaVan.StringLookup.Decrypt("", 60389);
            }
        }
        #endregion

        #region Pyramids
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_Pyramids_DisplayName")]
        public string Pyramids
        {
            get { return Raster2 == null ? string.Empty : GetPyramidsInfo(Raster2.RasterDataset); }
        }
        #endregion

        #region Compression
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_Compression_DisplayName")]
        public string Comression
        {
            get { return Raster2 == null ? string.Empty : Raster2.RasterDataset.CompressionType; }
        }
        #endregion

        #region Measurable
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_MensurationCapabilities_DisplayName")]
        public string MensurationCapabilities
        {
            get { return Raster2 == null ? string.Empty : GetMensurationCapabilities(Raster2.RasterDataset); }
        }
        #endregion

        #region Status Info

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "RasterInformation_Status_DisplayName")]
        public string Status
        {
            // Labels the dataset "Temporary" or "Permanent" from its ITemporaryDataset view.
            get { return Raster2 == null ? string.Empty : (Raster2.RasterDataset as ITemporaryDataset).IsTemporary() ? "Temporary" : "Permanent"; }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Picks the largest unit the size strictly exceeds and formats it with one decimal. For
        /// example, 1,500,000.875 bytes is more than 1,048,576, so it shows "1.4 MB". Exactly 1024
        /// bytes stays in the bytes branch and shows "1024 bytes".
        /// </summary>
        public string GetFileSizeString()
        {
            if (RasterProps == null)
                return string.Empty;
            var fileSizeInBytes = FileSize;

            if (fileSizeInBytes > 1073741824.0)
                return string.Format("{0:F1} GB", fileSizeInBytes / 1073741824.0d);

            if (fileSizeInBytes > 1048576.0)
                return string.Format("{0:F1} MB", fileSizeInBytes / 1048576.0d);

            if (fileSizeInBytes > 1024)
                return string.Format("{0:F1} KB", fileSizeInBytes / 1024.0d);

            // Uses default number formatting, so the fraction can show, as in "100.875 bytes".
            return string.Format("{0} bytes", fileSizeInBytes);
        }

        /// <summary>
        /// Reports whether the dataset supports mensuration. A mosaic dataset returns its own
        /// "Measurable" property when that property is set. Otherwise a mensuration object is bound
        /// to a full raster of the dataset, and the result is built as "Yes..." with one suffix for
        /// each supported measurement, for example "Yes... (Base to Top) (3D)".
        /// </summary>
        String GetMensurationCapabilities(IRasterDataset pRasterDataset)
        {
            bool bIsMeasureAvaliable = false;

            IRasterDataset2 pRasterDs2 = pRasterDataset as IRasterDataset2;
            IFunctionRasterDataset pFunctionRasterDataset = pRasterDataset as IFunctionRasterDataset;

            if (pRasterDs2 == null && pFunctionRasterDataset == null)
                return "Unknown (not a recognized raster dataset)";

            if (pFunctionRasterDataset is IMosaicDataset)
            {
                IPropertySet pPropSet = pFunctionRasterDataset.Properties;

                if (pPropSet != null)
                {
                    object vProp = pPropSet.GetProperty("Measurable");

                    if (vProp != null)
                        return vProp.ToString();
                }
            }

            // Use the custom measure object when it is valid, otherwise the default one
            IMensuration pMensuraiton = new CustomMensurationClass();
            if (!pMensuraiton.Valid)
                pMensuraiton = new MensurationClass();
            // A function dataset without IRasterDataset2 gets this far but cannot create the full
            // raster the mensuration object needs.
            if (pRasterDs2 == null)
                return "Unknown (not a recognized raster dataset)";

            IRaster pRaster = pRasterDs2.CreateFullRaster();
            // Set the input raster
            pMensuraiton.Raster = pRaster;

            // Create the result string
            string pResult = "Yes...";

            // If we are not able to measure, the dataset is reported as unknown
            bIsMeasureAvaliable = pMensuraiton.CanMeasure;
            if (!bIsMeasureAvaliable)
                return "Unknown (not a recognized raster dataset)";
            if (pMensuraiton.CanMeasureHeightBaseToTop)
                pResult += " (Base to Top)";
            if (pMensuraiton.CanMeasureHeightBaseToTopShadow)
                pResult += " (Base to Shadow)";
            if (pMensuraiton.CanMeasureHeightTopToTopShadow)
                pResult += " (Top to Shadow)";
            // The 3D check runs only when the chosen mensuration object also implements
            // IMensuration3D.
            IMensuration3D pMensuration3D = pMensuraiton as IMensuration3D;
            if (pMensuration3D != null)
            {
                bIsMeasureAvaliable = pMensuration3D.CanMeasure3D;
                if (bIsMeasureAvaliable)
                    pResult += " (3D)";
            }


            return pResult;
        }

        /// <summary>
        /// Maps a pixel type to a display label and falls back to "Unknown" for any type without a
        /// case. The unsigned integer types share one resource entry, the signed ones share
        /// another, and the complex integer types share a third; the float, double and complex
        /// labels are literals.
        /// </summary>
        String PixelTypeToString(rstPixelType pType)
        {
            string retVal = "Unknown";

            switch (pType)
            {
                case rstPixelType.PT_U1:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_U2:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_U4:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_UCHAR:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_CHAR:
                    retVal = IxdaVan.StringLookup.Decrypt("", 61714);
                    break;
                case rstPixelType.PT_USHORT:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_SHORT:
                    retVal = IxdaVan.StringLookup.Decrypt("", 61714);
                    break;
                case rstPixelType.PT_ULONG:
                    retVal = IxdaVan.StringLookup.Decrypt("", 62016);
                    break;
                case rstPixelType.PT_LONG:
                    retVal = IxdaVan.StringLookup.Decrypt("", 61714);
                    break;
                case rstPixelType.PT_FLOAT:
                    retVal = "Float 32-bit";
                    break;
                case rstPixelType.PT_DOUBLE:
                    retVal = "Double 64-bit";
                    break;
                case rstPixelType.PT_COMPLEX:
                    retVal = "Compelx";
                    break;
                case rstPixelType.PT_DCOMPLEX:
                    retVal = IxdaVan.StringLookup.Decrypt("", 57611);
                    break;
                case rstPixelType.PT_CSHORT:
                    retVal = IxdaVan.StringLookup.Decrypt("", 59483);
                    break;
                case rstPixelType.PT_CLONG:
                    retVal = IxdaVan.StringLookup.Decrypt("", 59483);
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Decides the source type in order of precedence. First, a mosaic dataset's boolean
        /// "IsMosaic" property gives "Mosaic" or "Generic". Failing that, a "DataType" key property
        /// matching one of four names returns that name at once. Last, the band's representation
        /// type gives "Thematic" or "Generic".
        /// </summary>
        String GetSourceTypeInfo(IRasterDataset pRasterDataset, IRasterBand pBand)
        {
            string retVal = null;
            IMosaicDataset pMosaic = pRasterDataset as IMosaicDataset;

            #region Get The Mosaic Dataset Information First
            if (pMosaic != null)
            {
                IPropertySet pProps = ((IFunctionRasterDataset)pMosaic).Properties;

                if (pProps != null)
                {
                    object vIsMosaic = pProps.GetProperty("IsMosaic");

                    if (vIsMosaic is bool)
                        retVal = (bool)vIsMosaic ? "Mosaic" : "Generic";
                }
            }
            #endregion

            #region Get The Type From The Raster Dataset 
            // Reads the key properties from the Raster2 field rather than the parameter;
            // SourceType passes that same dataset.
            IRasterKeyProperties pKeyProps = Raster2.RasterDataset as IRasterKeyProperties;

            // A DataType value outside the four names, or one that is not a string, falls through
            // to the band check.
            if (string.IsNullOrEmpty(retVal) && pKeyProps != null)
            {
                object vKeyPropVal = pKeyProps.GetProperty("DataType");

                if (vKeyPropVal is string)
                {
                    string sKeyPropVal = vKeyPropVal as string;
                    if (sKeyPropVal.Equals("Generic", StringComparison.OrdinalIgnoreCase))
                        return "Generic";
                    if (sKeyPropVal.Equals("Elevation", StringComparison.OrdinalIgnoreCase))
                        return "Elevation";
                    if (sKeyPropVal.Equals("Thematic", StringComparison.OrdinalIgnoreCase))
                        return "Thematic";
                    if (sKeyPropVal.Equals("Mosaic", StringComparison.OrdinalIgnoreCase))
                        return "Mosaic";
                }
            }
            #endregion
            

            // When the first two steps produce nothing and there is no band, the else branch
            // returns retVal unchanged, which is null here.
            if (string.IsNullOrEmpty(retVal) && pBand != null)
            {
                retVal = "Generic";

                if (pBand.RepresentationType == rstRepresentationType.DT_ATHEMATIC)
                    retVal = "Thematic";
            }
            else return retVal;

            return retVal;
        }

        /// <summary>
        /// Builds the pyramid description. Presence comes from IRasterPyramid, reached either
        /// directly or through a band's dataset. A function dataset at pyramid level exactly 30 is
        /// treated as having none. When pyramids are present and IRasterPyramid2 is available, the
        /// result is the resampling method's resource string, formatted with the level unless the
        /// level is 42.
        /// </summary>
        String GetPyramidsInfo(IRasterDataset pRasterDataset)
        {
            bool bPresent = false;
            IRasterPyramid pPyramid = pRasterDataset as IRasterPyramid;

            if (pPyramid == null)
            {
                IRasterBand pBand = pRasterDataset as IRasterBand;
                if (pBand != null)
                    pPyramid = pBand.RasterDataset as IRasterPyramid;
            }

            if (pPyramid != null)
                bPresent = pPyramid.Present;

            IFunctionRasterDataset pFunctionRasterDataset = pRasterDataset as IFunctionRasterDataset;
            IRasterPyramid2 pPyramid2 = pRasterDataset as IRasterPyramid2;

            // The present flag is cleared only when the dataset is both a function dataset and an
            // IRasterPyramid2 reporting level 30.
            if (pFunctionRasterDataset != null && pPyramid2 != null && pPyramid2.PyramidLevel == 30)
                bPresent = false;

            // This value is always replaced by the if or else branch that follows.
            var result = bPresent ? IxdaVan.StringLookup.Decrypt("", 60389) : IxdaVan.StringLookup.Decrypt("", 57823);

            if (pPyramid2 != null && bPresent)
            {
                long pyramidLevel = pPyramid2.PyramidLevel;
                rstResamplingTypes resamplingMethod = pPyramid2.PyramidResamplingMethod;
                result = resId[(int)resamplingMethod];

                if (pyramidLevel == 42)
                    result = string.Format(IxdaVan.StringLookup.Decrypt("", 58436), result);
                else
                    result = string.Format(IxdaVan.StringLookup.Decrypt("", 63651), pyramidLevel, result);
            }
            else
                result = string.Empty;

            // Queries the dataset's COM IUnknown for the interface with this GUID. QueryInterface
            // returns 0 on success, and on success the method returns the same resource string
            // that marks pyramids as present, overriding the result built above.
            IntPtr original = Marshal.GetIUnknownForObject(pRasterDataset);
            Guid IID_IPyramid = new Guid("A4D46AE6-203C-44D8-845E-3426EDB898A0");
            IntPtr pRasterPyramid;
            var hasPyramids = Marshal.QueryInterface(original, ref IID_IPyramid, out pRasterPyramid) == 0;

            if (hasPyramids)
                return IxdaVan.StringLookup.Decrypt("", 60389);
            return result;
        }
        #endregion

        /// <summary>
        /// Returns an empty string, so anywhere the object is shown by its text displays nothing
        /// instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
