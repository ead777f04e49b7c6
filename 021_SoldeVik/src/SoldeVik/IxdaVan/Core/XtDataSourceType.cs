using System;

namespace SoldeVik.IxdaVan.Core
{
    #region XtDataSourceType

    /// <summary>
    /// Defines common data sources types
    /// </summary>
    [Serializable]
    public enum XtDataSourceType
    {
        /// <summary>
        /// A vector type data  source
        /// </summary>
        FeatureLayer = 0,

        /// <summary>
        /// A raster type data source
        /// </summary>
        RasterLayer = 1
    } 
    #endregion
}
