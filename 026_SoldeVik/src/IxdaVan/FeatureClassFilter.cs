using ESRI.ArcGIS.Catalog;

namespace IxdaVan
{
    /// <summary>
    /// Provides a simple object filter for personal geodatabase feature classes
    /// </summary>
    internal sealed class FeatureClassFilter : GeodatabaseFilterBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FeatureClassFilter() : base(new GxFilterPGDBFeatureClassesClass())
        {
        }
    }
}
