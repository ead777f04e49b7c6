/*
 * Both properties are iterators, so their bodies run again on each enumeration. One wraps each
 * selection extension item with the view model's Layers. The other flattens the selected tree
 * nodes into layer query models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        /// <summary>
        /// Every enumeration builds new wrapper objects, so two passes give distinct instances.
        /// </summary>
        public IEnumerable<SelectionExtensionItemWrapper> SelectionWrappers
        {
            get
            {
                var getSelections = SelectionsUtilities.GetSelectionExtensionItems();

                foreach (var s in getSelections)
                    yield return new SelectionExtensionItemWrapper(s, Layers);
            }
        }

        private IEnumerable<LayerQueryItem> SelectedLayerQueryItems
        {
            get
            {
                var selectedNodes = SelectedItems;
                foreach (var node in selectedNodes)
                {
                    var tn = node as TreeNode;
                    // Selected items that are not TreeNode instances are skipped.
                    if (tn == null) continue;

                    // A selection node yields the models of all its layer queries. A node tagged
                    // with neither type yields nothing. Nothing is deduplicated, so a model
                    // reachable from two selected nodes appears twice.
                    var sel = tn.Tag as SelectionExtensionItemWrapper;
                    if (sel != null)
                        foreach (var l in sel.LayersQueryItems.Select(s => s.Model))
                            yield return l;
                    else
                    {
                        var lay = tn.Tag as LayerQueryItemViewModel;
                        if (lay != null)
                            yield return lay.Model;
                    }
                }
            }
        }
    }
}
