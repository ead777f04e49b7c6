/*
 * Holds the active layers as an observable list that can also be a drag source. A drag from it
 * offers every drop effect. Its payload is built from all layers in the collection and stored
 * under a single layer-drag key. When the time-limited license check fails, no payload is given at
 * all.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Collections.Generic;
    using SoldeVik.IxdaVan.Core;
    using System.Collections.ObjectModel;
    using SoldeVik.IxdaVan.Tools.SelectionsManager;
    using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
    using System.Windows;
    using SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Utilities;

    /// <summary>
    /// ObservableCollection of ActiveLayer
    /// </summary>
    public sealed class ActiveLayers : ObservableCollection<ActiveLayer>, IDragSource
    {
        /// <summary>
        /// Inherits all constructors
        /// </summary>
        public ActiveLayers() { }
        /// <summary>
        /// Inherits all constructors
        /// </summary>
        public ActiveLayers(IEnumerable<ActiveLayer> collection) : base(collection) { }

        public DragDropEffects GetDragEffects(object dataContext)
        {
            return DragDropEffects.All;
        }

        public IDictionary<string, object> GetData(object dataContext)
        {
            // A failed license check returns null, so the drag carries no data.
            if (License.TimeLimitedLicense.Check(false, false) == false)
                return null;

            // The payload covers every item in this collection, whatever dataContext holds.
            var layers = DragLayers2SelectionWrapper.CreateDragedDataFromLayers( this.Items );

            IDictionary<string, object> data = new Dictionary<string, object>();
            // LayerQueryItemViewModel looks up this same key when layers are dropped on a query
            // item.
            data.Add(QueryExpLayer.LayerDragType, layers);
            return data;
        }
    }
}
