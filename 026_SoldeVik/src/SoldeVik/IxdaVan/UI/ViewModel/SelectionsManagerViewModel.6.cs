/*
 * Keeps the view model's Layers and Selections collections in step with the document and with the
 * selections stored in settings, and exposes commands and drag-and-drop handling over them. The
 * zoom and remove commands first check the time-limited license (storing the result in
 * IsLicenseGood) and whether the extension is enabled, and they log exceptions instead of letting
 * them escape. UpdateVisibleForm replaces Layers from the document and then merges stored
 * selections through SyncronizeSelections. ItemAdded, ItemDeleted and SyncronizeLayers adjust both
 * collections one layer at a time. A drop hands the dragged layers to AddLayersToSelectionCommand,
 * and removing a layer query waits for a yes/no confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Common.DataModels;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        #region Properties

        #region Selections

        /// <summary>
        /// Gets the zoom selection command.
        /// </summary>
        /// <value>
        /// The zoom selection command.
        /// </value>
        public ICommand ZoomSelectionCommand
        {
            // The command is built on the first get and cached in the backing field, so every
            // later get returns the same instance.
            get =>
                _zoomSelectionCommand ?? (_zoomSelectionCommand = new RelayCommand(param =>
                {
                    Logging.Logger.Info(UI.Properties.Resources.InfoLogCommandZoomSelection);
                    try
                    {
                        // The assignment inside the condition updates IsLicenseGood even when the
                        // command returns early. The condition short-circuits, so the extension
                        // flag is read only when the license check passes.
                        if (!(IsLicenseGood = TimeLimitedLicense.Check(justCheck: true))
                            || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }

                        // The parameter is cast directly. Any other type throws
                        // InvalidCastException, which the catch below logs.
                        var selectionsCollection = ((SelectionExtensionItemWrapper)param).LayersQueryItems;

                        // Each wrapped query item is unwrapped to its Model before the zoom.
                        SelectionsUtilities.ZoomToQueryItems(selectionsCollection.Select(s => s.Model), _xtDocument);
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so a failed zoom does not
                        // propagate to the caller of Execute.
                        Logging.Logger.Error(ex, UI.Properties.Resources.ErrorLogCommandZoomSelection);
                    }
                }));
        }

        /// <summary>
        /// Gets the zoom to selected items command.
        /// </summary>
        /// <value>
        /// The zoom to selected items command.
        /// </value>
        public ICommand ZoomToSelectedItemsCommand
        {
            // This command is also created lazily and cached, like ZoomSelectionCommand.
            get =>
                _zoomToSelectedItemsCommand ?? (_zoomToSelectedItemsCommand = new RelayCommand(param =>
                {
                    Logging.Logger.Info(UI.Properties.Resources.InfoLogCommandZoomToSelection);
                    try
                    {
                        if (!(IsLicenseGood = TimeLimitedLicense.Check(justCheck: true))
                            || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }
                        // GetSelectedItemsCollection is an iterator, so Selections is walked only
                        // when the sequence is enumerated, not when this line runs.
                        SelectionsUtilities.ZoomToQueryItems(GetSelectedItemsCollection(), _xtDocument);
                    }
                    catch (Exception ex)
                    {
                        Logging.Logger.Error(ex, UI.Properties.Resources.ErrorLogCommandZoomToSelection);
                    }
                }));
        }

        #endregion

        #endregion

        #region Methods

        #region Events

        #region Selections: Event handler of SelectionsManagerCleared
        /// <summary>
        /// Clearing the selections manager is handled like a document reload. A null sender goes
        /// through NewOrOpenDocument to rebuild Layers and Selections.
        /// </summary>
        private void SelectionsManagerCleared(object sender, EventArgs e)
        {
            NewOrOpenDocument(null);
        }
        #endregion


        #endregion

        #region Public methods

        #region Selections

        #region NewOrOpenDocument
        /// <summary>
        /// Only forwards to UpdateVisibleForm, which does not read sender.
        /// </summary>
        public void NewOrOpenDocument(object sender)
        {
            UpdateVisibleForm(sender);
        }
        #endregion

        #region ItemAdded
        /// <summary>
        /// The layer extension is always updated. Layers and Selections change only when the layer
        /// belongs to the same map, and then stored selections are merged again so those that use
        /// the new layer can appear.
        /// </summary>
        public void ItemAdded(ActiveLayer activeLayer, bool toTheSameMap)
        {
            SelectionsUtilities.UpdateLayerExtension(activeLayer, _xtDocument);
            if (toTheSameMap)
            {
                Layers.Add(activeLayer);
                SyncronizeSelections(GetStoredSelections());
            }
        }
        #endregion

        #region ItemDeleted
        public void ItemDeleted(ActiveLayer activeLayer, bool fromTheSameMap)
        {
            // Null layers, layers the utilities reject, and layers from another map are ignored.
            if (activeLayer == null || !SelectionsUtilities.IsAppropriateActiveLayer(activeLayer) || !fromTheSameMap)
            {
                return;
            }

            // Find the layer
            var foundLayer = Layers.FirstOrDefault(l => l.Equals(activeLayer));
            // Matching uses Equals, so the instance removed is the one held in Layers, which need
            // not be the argument itself.
            if (foundLayer == null)
            {
                return;
            }

            // Remove the layer
            Layers.Remove(foundLayer);

            // Synchronize the selections
            for (var i = Selections.Count - 1; i >= 0; --i)
            {
                // The loop runs from the end so that RemoveAt(i) does not shift selections not yet
                // visited. At most one query item per selection is removed: the first one on this
                // layer.
                var foundQueryItem = Selections[i].LayersQueryItems.FirstOrDefault(s => s.Model.ActiveLayer.Equals(foundLayer));
                if (foundQueryItem == null)
                {
                    continue;
                }
                Selections[i].LayersQueryItems.Remove(foundQueryItem);
                // A selection left with no query items is dropped. For example, a selection whose
                // only item was on the deleted layer disappears entirely.
                if (Selections[i].LayersQueryItems.Count == 0)
                {
                    Selections.RemoveAt(i);
                }
            }
        }
        #endregion

        #region SyncronizeLayers
        /// <summary>
        /// Moves activeLayer within Layers to the position it holds in the document's filtered
        /// layer order.
        /// </summary>
        public void SyncronizeLayers(ActiveLayer activeLayer)
        {
            // newIndex counts the filtered layers before the match. If there is no match, it ends
            // equal to the number of filtered layers.
            var newIndex = 0;
            foreach (var filteredLayer in SelectionsUtilities.GetAppropriateActiveLayers(_xtDocument))
            {
                if (filteredLayer.Equals(activeLayer))
                {
                    break;
                }
                ++newIndex;
            }
            // oldIndex likewise ends at Layers.Count when activeLayer is not in Layers.
            var oldIndex = 0;
            foreach (var layer in Layers)
            {
                if (layer.Equals(activeLayer))
                {
                    break;
                }
                ++oldIndex;
            }
            // The move is skipped when the layer is missing from Layers or its new position is
            // outside Layers. Example: filtered order is A, B, C; Layers holds C, A; activeLayer
            // is C. This gives newIndex 2 and oldIndex 0, and 2 < 2 fails, so nothing moves.
            if (oldIndex < Layers.Count && newIndex < Layers.Count)
            {
                Layers.Move(oldIndex, newIndex);
            }
        }
        #endregion

        #region UpdateVisibleForm
        public void UpdateVisibleForm(object sender)
        {
            try
            {
                // Without a good license or an enabled extension, Layers and Selections are left
                // as they were.
                if (!(IsLicenseGood = TimeLimitedLicense.Check(justCheck: true))
                    || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }

                // Layers is replaced before the merge because SyncronizeSelections refreshes every
                // selection against Layers.
                Layers = SelectionsUtilities.GetXtActiveLayers(_xtDocument);
                SyncronizeSelections(GetStoredSelections());
            }
            catch (Exception ex)
            {
                // A failure is logged, leaving whatever state was reached before it.
                Logging.Logger.Error(ex, UI.Properties.Resources.ErrorLogNewOrOpenDocument);
            }
        }
        #endregion

        #endregion

        #endregion

        #region Private methods

        #region Selections

        #region SyncronizeTrees
        /// <summary>
        /// Merges by selection name, ignoring case. newSelections comes from an iterator, so each
        /// Any call and the foreach enumerate it again.
        /// </summary>
        private void SyncronizeSelections(IEnumerable<SelectionExtensionItemWrapper> newSelections)
        {
            if (Selections == null)
            {
                Selections = new SelectionsTreeModel(newSelections);
                return;
            }
            // First pass, run backward so removals do not skip items: drop existing selections
            // whose names no longer occur in newSelections.
            for (var i = Selections.Count() - 1; i >= 0; --i)
            {
                if (!newSelections.Any(item => item.Name.Equals(Selections[i].Name, StringComparison.OrdinalIgnoreCase)))
                {
                    Selections.RemoveAt(i);
                }
            }

            // Second pass: add only selections whose names are new. An existing "Roads" keeps its
            // instance, and a stored "roads" is not taken.
            foreach (var item in newSelections)
            {
                if (!Selections.Any(selection => selection.Name.Equals(item.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    Selections.Add(item);
                }
            }

            // Third pass: refresh each selection against the current Layers and drop any selection
            // with no children left.
            for (var i = Selections.Count - 1; i >= 0; --i)
            {
                var selectionItem = Selections[i];
                selectionItem.Refresh(Layers);
                if (!selectionItem.HasChildren(null))
                {
                    Selections.RemoveAt(i);
                }
            }
            // Assigns a new SelectionsTreeModel built from the pruned collection rather than
            // keeping the same instance.
            Selections = new SelectionsTreeModel(Selections);
        }
        #endregion

        #region GetStoredSelections
        /// <summary>
        /// Lazily deserializes each stored selection from its XML in settings and yields only those
        /// with a query item whose layer currently has a selection.
        /// </summary>
        private IEnumerable<SelectionExtensionItemWrapper> GetStoredSelections()
        {
            foreach (var selectionDataModel in ((IEnumerable<SelectionWrapper>)SoldeVik.IxdaVan.Tools.SelectionsManager.Properties.Settings.Default.Selections).Select(
                    w => SerializationUtility.ReturnObjectFromXml<SelectionDataModel>(w.SelectionXmlData, new XmlIgnoreStreamingContext())))
            {
                // Query items whose layer has no selection are filtered out. A model with three
                // items, only one of them on a layer with a selection, is yielded with that one
                // item.
                selectionDataModel.LayersQueryItems =
                    selectionDataModel.LayersQueryItems.Where(item => SelectionsUtilities.IsLayerHasSelection(item.ActiveLayer)).ToList();
                // A model left with no items is skipped rather than yielded empty.
                if (!selectionDataModel.LayersQueryItems.Any())
                {
                    continue;
                }
                yield return SelectionExtensionItemWrapper.CreateFromDataModel(selectionDataModel, _xtDocument);
            }
        }
        #endregion

        #endregion

        #region Helpers
        #region OnPropertyChanged

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber, no event is raised.
            if (propertyChangedHandler == null)
            {
                return;
            }
            propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region OnRequestYesNoMessage

        /// <summary>
        /// Called when [request yes no message].
        /// </summary>
        /// <param name="yesAction">The yes action.</param>
        /// <param name="message">The message.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="noAction">The no action.</param>
        /// <param name="parameter">The parameter.</param>
        private void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction,
            Action<object> noAction, object parameter)
        {
            // If no dialog delegate is set, no dialog is shown and neither action runs.
            yesNoMessageDialog?.Invoke(message, caption, yesAction, noAction, parameter);
        }
        #endregion

        #region GetSelectedItemsCollection
        /// <summary>
        /// Yields the Model of every query item marked selected. Within one selection, items come
        /// from last to first.
        /// </summary>
        private IEnumerable<LayerQueryItem> GetSelectedItemsCollection()
        {
            foreach (var item in Selections)
            {
                for (var i = item.LayersQueryItems.Count - 1; i >= 0; --i)
                {
                    if (item.LayersQueryItems[i].IsItemSelected)
                    {
                        yield return item.LayersQueryItems[i].Model;
                    }
                }
            }
        }
        #endregion
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #region IDropTarget Members

        /// <summary>
        /// Returns Copy as soon as one dragged layer has a selection. Otherwise it returns None,
        /// including when the Serializable format is absent or null.
        /// </summary>
        public System.Windows.DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            if (dataObject.Values.TryGetValue(System.Windows.DataFormats.Serializable, out var dataformats))
            {
                if (dataformats != null)
                {
                    // The stored value is cast to MemoryStream. A value of any other type throws
                    // here.
                    foreach (var activeLayer in DragLayers2SelectionWrapper.GetActiveLayersFromStream((System.IO.MemoryStream)dataformats))
                    {
                        if (SelectionsUtilities.IsLayerHasSelection(activeLayer))
                        {
                            return System.Windows.DragDropEffects.Copy;
                        }
                    }
                }
            }
            return System.Windows.DragDropEffects.None;
        }

        /// <summary>
        /// All dragged layers are passed on, with no selection check here. controlFlag and
        /// isAboveElement are not read.
        /// </summary>
        public void Drop(IDraggedData dataObject, ControlDroping controlFlag, bool isAboveElement)
        {
            if (dataObject.Values.TryGetValue(System.Windows.DataFormats.Serializable, out var o) && o != null)
            {
                var activeLayers = DragLayers2SelectionWrapper.GetActiveLayersFromStream((System.IO.MemoryStream)o);
                AddLayersToSelectionCommand.Execute(activeLayers);
                // The drag-and-drop statistic is counted after the command runs and then released.
                StatisticsRegistry.IncrementValue(UI.Properties.Resources.SelectionsManagerIdStatistic,
                    StatisticsPropertyType.CreateSelectionByDragDrop, 1);
                StatisticsRegistry.ReleaseProperties(UI.Properties.Resources.SelectionsManagerIdStatistic, false);
            }
        }

        /// <summary>
        /// Drops offer no menu name.
        /// </summary>
        public string GetDropMenuName(IDraggedData dataObject)
        {
            return string.Empty;
        }

        #endregion



        /// <summary>
        /// Removes the query from the selections collection
        /// </summary>
        /// <param name="param">The <code>LayerQueryItemViewModel</code> object to get the query for deleting from the selection collection</param>
        private void RemoveLayerQueryItem(object param)
        {
            // The statistic is incremented before the license check, so it is counted even when
            // the method returns early. The finally block releases it on every path.
            Logging.Logger.Info(UI.Properties.Resources.InfoLogRemoveLayerFromSelection);
            try
            {
                StatisticsRegistry.IncrementValue(UI.Properties.Resources.SelectionsManagerIdStatistic,
                    StatisticsPropertyType.RemoveSelection, 1);

                if (!(IsLicenseGood = TimeLimitedLicense.Check(justCheck: true))
                    || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }

                // param is cast to the item view model. Any other type throws, and the catch block
                // logs it.
                var index = (LayerQueryItemViewModel)param;
                var message = UI.Properties.Resources.SelectionsManagerRemoveLayerQueryConfirmation;
                var caption = UI.Properties.Resources.IxdaVanName;

                // _xtDocument is given to the dialog as its parameter. The Yes action forwards
                // whatever object it receives to RemoveLayerQuery for the item's layer, and the No
                // action does nothing.
                OnRequestYesNoMessage(
                    message,
                    caption,
                    obj =>
                    {
                        _xtDocument.SelectionsManager.RemoveLayerQuery(index.Model.ActiveLayer, obj);
                    },
                    obj => { }, _xtDocument);
            }
            catch (Exception ex)
            {
                Logging.Logger.Error(ex, UI.Properties.Resources.ErrorLogRemoveLayerFromSelection);
            }
            finally
            {
                // Runs after a normal return, an early return or a logged exception alike.
                StatisticsRegistry.ReleaseProperties(UI.Properties.Resources.SelectionsManagerIdStatistic, false);
            }
        }

        #endregion

        #endregion
    }
}
