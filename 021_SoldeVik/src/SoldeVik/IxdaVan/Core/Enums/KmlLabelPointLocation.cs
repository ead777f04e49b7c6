/*
 * Where KML label points go: file, folder or feature, as the int values 0 to 2. Each member has an
 * icon key from the SoldeVik_ExportKML_LabelPoints_ family. It also names EnumRes display-name
 * keys and keys ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlLabelPointLocation Enum

    /// <summary>
    /// Locations of KML label points
    /// </summary>
    [Serializable]
    public enum KmlLabelPointLocation
    {
        /// <summary>
        /// FILE is 0 and so the default location.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FILE_Description")]
        [IconResourceKey("SoldeVik_ExportKML_LabelPoints_File")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FILE")]
        FILE = 0,
        /// <summary>
        /// FOLDER is 1. The values run from file to folder to feature as they rise.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FOLDER_Description")]
        [IconResourceKey("SoldeVik_ExportKML_LabelPoints_Folder")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FOLDER")]
        FOLDER = 1,
        /// <summary>
        /// FEATURE is 2, the last value. Its attributes are in a different order from the others,
        /// but it still carries all three kinds.
        /// </summary>
        [IconResourceKey("SoldeVik_ExportKML_LabelPoints_Feature")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FEATURE_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelPointLocation_FEATURE")]
        FEATURE = 2,
    }

    #endregion KmlLabelPointLocation Enum
}
