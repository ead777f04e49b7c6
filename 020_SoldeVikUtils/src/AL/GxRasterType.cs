/*
 * Enumerates raster kinds; System.ComponentModel Description attributes give display text to three
 * members, while the unsupported and SDE members have none.
 */
using System.ComponentModel;

namespace SoldeVik.Utils.AL
{
    #region Raster
    public enum GxRasterType
    {
        GxUnsupportedRasterType = 0,        
        [Description("Esri GRID")]
        GxEsriGridRasterType = 1,
        [Description("TIFF")]
        GxTiffRasterType = 2,
        [Description("ERDAS IMAGINE")]
        GxErdasImagineRasterType = 3,
        GxSDERasterType = 4
    }
    #endregion
}
