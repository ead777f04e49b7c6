/*
 * Reports whether one attribute field of an identified row has a raster definition marked as
 * managed.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace IxdaVan
{
    class ManagedRasterIdentifier : XtTableAttribute, IEditableFlag
    {
        public ManagedRasterIdentifier(XtRowIdentifyObject identifyObject, int fieldIndex)
            : base(identifyObject, fieldIndex)
        {
        }

        public bool IsManagedRaster


        {
            get
            {
                IField2 asField2 = _field as IField2;
                if (asField2 == null)
                    return false;

                IRasterDef rasterDef = asField2.RasterDef;
                // With no raster definition the nullable stays null, and null compared with true
                // is false, so non-raster fields report false instead of throwing.
                bool? result = (rasterDef != null) ? (bool?)rasterDef.IsManaged : null;
                return result == true;
            }
        }

    }
}
