using ESRI.ArcGIS.Catalog;

namespace IxdaVan
{
    /// <summary>
    /// Provides a simple object filter for personal geodatabase tables
    /// </summary>
    internal sealed class TableFilter : GeodatabaseFilterBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public TableFilter() : base(new GxFilterPGDBTablesClass())
        {
        }
    }
}
