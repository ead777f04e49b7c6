/*
 * Writes a spatial reference's name, alias, abbreviation and authority details into a metadata
 * document. When the reference also exposes a vertical coordinate system, the same group of values
 * is written for it. Every element key is produced by StringDecryptor.DecodeString.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using MetadataEditor.Common.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace IxdaVan
{
    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
        private static void WriteSpatialReference(ISpatialReference spatialReference, MetadataDocument document)
        {
            // A null reference leaves the document untouched.
            if (spatialReference == null)
            {
                return;
            }
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 62580), spatialReference.Name);
            // Alias is written only when non-empty. Otherwise its element is removed, so no alias
            // from an earlier write stays behind.
            if (!string.IsNullOrEmpty(spatialReference.Alias))
            {
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 59050), spatialReference.Alias);
            }
            else
            {
                document.RemoveElement(StringDecryptor.DecodeString("", 59050));
            }
            // Abbreviation follows the same write-or-remove rule, with the branches in the
            // opposite order.
            if (string.IsNullOrEmpty(spatialReference.Abbreviation))
            {
                document.RemoveElement(StringDecryptor.DecodeString("", 60058));
            }
            else
            {
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 60058), spatialReference.Abbreviation);
            }
            string authority;
            string code;
            string version;
            // The explicit cast throws InvalidCastException if the object does not implement
            // ISpatialReferenceInfo. The three results are written unconditionally, unlike alias
            // and abbreviation.
            GetAuthorityInfo((ISpatialReferenceInfo)spatialReference, out authority, out code, out version);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 60981), authority);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 63075), code);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 60936), version);
            // Only ISpatialReference3 exposes a vertical coordinate system. For other references
            // the method ends here, after the horizontal values are written.
            if (!(spatialReference is ISpatialReference3))
            {
                return;
            }
            IVerticalCoordinateSystem vertCoordSys = ((ISpatialReference3)spatialReference).VerticalCoordinateSystem;
            // With no vertical system, any vertical elements already in the document are left as
            // they were.
            if (vertCoordSys == null)
            {
                return;
            }
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61563), vertCoordSys.Name);
            if (!string.IsNullOrEmpty(vertCoordSys.Alias))
            {
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 62072), vertCoordSys.Alias);
            }
            else
            {
                document.RemoveElement(StringDecryptor.DecodeString("", 62166));
            }
            if (string.IsNullOrEmpty(vertCoordSys.Abbreviation))
            {
                document.RemoveElement(StringDecryptor.DecodeString("", 62489));
            }
            else
            {
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61119), vertCoordSys.Abbreviation);
            }
            // The out locals are reused. The horizontal values were already written, so
            // overwriting them here loses nothing.
            GetAuthorityInfo((ISpatialReferenceInfo)vertCoordSys, out authority, out code, out version);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 59179), authority);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61604), code);
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 62078), version);
        }
    }
}
