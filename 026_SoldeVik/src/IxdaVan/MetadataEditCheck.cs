/*
 * Treats metadata that does not support IMetadataEdit as editable, and an InvalidCastException
 * during the check as not editable.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal static class MetadataEditCheck
    {
        public static bool IsMetadataEditable(IMetadata metadata)
        {
            try
            {
                var metadataEdit = metadata as IMetadataEdit;

                return metadataEdit == null || metadataEdit.CanEditMetadata;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }
    }
}
