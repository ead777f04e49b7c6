using ESRI.ArcGIS.Catalog;

namespace IxdaVan
{
    /// <summary>
    /// Provides a simple object filter for enterprise geodatabase feature classes
    /// </summary>
    internal sealed class SdeFeatureClassFilter : SdeDatasetNameFilter
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SdeFeatureClassFilter()
            : base(new GxFilterSDEFeatureClassesClass())
        {
        }
    }
}
