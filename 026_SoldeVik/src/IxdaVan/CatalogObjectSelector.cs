/*
 * Gives subclasses a catalog, a parent container and a filter. Filter stores the first two in
 * read-only properties, then leaves the yes-or-no decision to the abstract MatchesFilter.
 */
using ESRI.ArcGIS.Catalog;

namespace IxdaVan
{
    internal abstract class CatalogObjectSelector : ICatalogFilterSource
    {
        private IGxCatalog catalog;

        private IEnumGxObject objects;

        protected abstract bool MatchesFilter(IGxObjectFilter objectFilter);

        protected CatalogObjectSelector()
        {
        }

        public IGxCatalog Catalog2
        {
            get
            {
                return catalog;
            }
            private set
            {
                catalog = value;
            }
        }

        public IEnumGxObject Objects2
        {
            get
            {
                return objects;
            }
            private set
            {
                objects = value;
            }
        }

        public bool Filter(IGxCatalog catalog, IGxObjectFilter objectFilter, IEnumGxObject parentContainer)
        {
            // These assignments must come before MatchesFilter, which can reach the arguments only
            // through Catalog2 and Objects2. Each call overwrites the values left by the previous
            // one.
            Catalog2 = catalog;
            Objects2 = parentContainer;
            return MatchesFilter(objectFilter);
        }
    }
}
