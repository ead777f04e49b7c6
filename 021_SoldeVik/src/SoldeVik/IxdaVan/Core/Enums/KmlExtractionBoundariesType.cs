/*
 * Limits what KML extraction covers: no boundary, the extent, or the selected features. The
 * choices are the int values 0 to 2. Each member names EnumRes display-name keys and keys ending
 * in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlExtractionBoundariesType Enum

    /// <summary>
    /// Types of KML extraction boundaries
    /// </summary>
    [Serializable]
    public enum KmlExtractionBoundariesType
    {
        /// <summary>
        /// NO_BOUNDARIES is 0, so the default is the no-boundary choice.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_NO_BOUNDARIES_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_NO_BOUNDARIES")]
        NO_BOUNDARIES = 0,
        /// <summary>
        /// EXTENT is 1. Every value is written out, so adding a member between these would not
        /// shift the later numbers.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_EXTENT")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_EXTENT_Description")]
        EXTENT = 1,
        /// <summary>
        /// SELECTED_FEATURES is 2, the highest value.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_SELECTED_FEATURES_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtractionBoundariesType_SELECTED_FEATURES")]
        SELECTED_FEATURES = 2,
    }

    #endregion KmlExtractionBoundariesType Enum
}
