/*
 * Base for extent sources offered in a combo box. Subclasses supply the source type, spatial
 * reference, envelope and item list. ExtentItems either rebuilds the list on every read or builds
 * it once into a read-only cache, depending on IsInternalExtentDataCached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox;

namespace SoldeVik.Common.UI.ExtentSources.Base
{
    public abstract class ExtentSourceItem
    {
        public abstract global::IxdaVan.SymbolStyle SourceType { get; }
        public abstract ISpatialReference CoordinateSystem { get; }
        protected abstract IEnvelope GetExtent();
        protected virtual bool IsInternalExtentDataCached { get { return true; } }
        /// <summary>
        /// Filled on the first read of ExtentItems and never cleared, so later CollectExtentItems
        /// output goes unseen while caching is on.
        /// </summary>
        ReadOnlyCollection<ComboBoxItem<ExtentData>> cachedExtentItems;
        public IList<ComboBoxItem<ExtentData>> ExtentItems
        {
            get
            {
                // With caching off, each read calls CollectExtentItems again and returns a new,
                // modifiable list.
                if (!IsInternalExtentDataCached)
                    return new List<ComboBoxItem<ExtentData>>(CollectExtentItems());
                if (cachedExtentItems == null)
                    cachedExtentItems = new ReadOnlyCollection<ComboBoxItem<ExtentData>>(CollectExtentItems());
                return cachedExtentItems;
            }
        }
        protected virtual List<ComboBoxItem<ExtentData>> CollectExtentItems()
        {
            return new List<ComboBoxItem<ExtentData>>();
        }
        ComboBoxItem<ExtentData> selectedExtentItem;
        public ComboBoxItem<ExtentData> SelectedExtentItem
        {
            set { selectedExtentItem = value; }
            get { return selectedExtentItem; }
        }
        public virtual bool CanUserSelectSpatialReference { get { return false; } }
        public virtual bool CanUserChangeExtent { get { return false; } }
        /// <summary>
        /// Reading ExtentItems here may trigger collection; with the default empty list, Valid is
        /// false.
        /// </summary>
        public virtual bool Valid { get { return ExtentItems.Any(); } }
        /// <summary>
        /// GetExtent runs on every read, and the result is not stored.
        /// </summary>
        public IEnvelope Extent { get { return GetExtent(); } }
    }
}
