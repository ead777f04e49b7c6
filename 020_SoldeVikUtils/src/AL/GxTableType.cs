using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Enumeration of Geodatabase table types
    /// </summary>
    [Serializable]
    public enum GxTableType
    {
        /// <summary>
        /// Types of feature class not supported.
        /// </summary>
        GxUnsupportedTableType = 0,

        /// <summary>
        /// Shapefile table type
        /// </summary>
        [DescriptionLocalizable(typeof(Configurator.Resource), "GxTableType_GxShapefileTableType")]
        GxShapefileTableType = 1,

        /// <summary>
        /// Personal Geodatbase table type
        /// </summary>
        [DescriptionLocalizable(typeof(Configurator.Resource), "GxTableType_GxPGDBTableType")]
        GxPGDBTableType = 2,

        /// <summary>
        /// File Geodatabase table type
        /// </summary>
        GxFGDBTableType = 3,

        /// <summary>
        /// SDE table type
        /// </summary>
        [DescriptionLocalizable(typeof(Configurator.Resource), "GxTableType_GxSDETableType")]
        GxSDETableType = 4
    }
}
