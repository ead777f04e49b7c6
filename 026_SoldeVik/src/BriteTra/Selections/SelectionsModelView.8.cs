/*
 * Keeps the selections panel's view model in step with the ArcMap document. It reorders the layer
 * list to match the map, reconciles stored selection items against the selection manager
 * extension, polls layer selectability on a timer, and reapplies stored queries and feature IDs to
 * the map's feature selections. It also acts as drag source and drop target for active layers: it
 * packs them under a drag ID and passes dropped layers to the add-layers command.
 * UpdateVisibleForm reloads Layers before syncing selections, and it reads
 * _selectionManagerExtension, which NewOrOpenDocument assigns just before calling it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using BriteTra.Core.Utils;
using BriteTra.UI.WinFormsControls.TreeList;
using BriteTra.UI.Common.DragAndDrop;
using ArcGisUtils = SoldeVik.Utils.AL.ArcGisUtils;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        #region Private Methods


        /// <summary>
        /// Moves the wrapper for featureLayer to the index the layer has in the document's
        /// feature-layer order. For example, with document order A,B,C and Layers C,A,B, syncing B
        /// gives layerIndex 1 and itemIndex 2, and Move(2,1) yields C,B,A.
        /// </summary>
        private void SyncronizeLayers(IFeatureLayer featureLayer)
        {
            var layerIndex = 0;
            foreach (var layer in SelectionHelpers.GetFeatureLayers(_mxDocument))
            {
                if (layer == featureLayer)
                    break;

                ++layerIndex;
            }

            var itemIndex = 0;
            foreach (var layer in Layers)
            {
                if (layer.Layer == featureLayer)
                    break;

                ++itemIndex;
            }

            // itemIndex equals Count when the layer has no wrapper, and then nothing moves.
            if (itemIndex < Layers.Count)
            {
                // A layerIndex at or past Layers.Count, including a layer missing from the
                // document, would be out of range for Move, so the call is skipped.
                if (layerIndex >= Layers.Count)
                    return;
                Layers.Move(itemIndex, layerIndex);
            }
        }

        void WireMapEvents()
        {
            var mxDocument = _mxDocument;
            if (mxDocument == null)
                return;
        }

        void UnwireMapEvents()
        {
        }

        void NewOrOpenDocument(object sender)
        {
            // The extension is fetched again for the new document before the form reloads, because
            // GetStoredSelections reads it.
            _selectionManagerExtension = SelectionHelpers.GetSelectionsManagerExtension();
            UpdateVisibleForm();
        }

        void CloseDocument(object sender)
        {
            FinishCommand.Execute(null);
        }

        void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var propertyChanged = propertyChangedHandler;
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        void TimerElapsed(object sender, EventArgs e)
        {
            try
            {
                // Copies each map layer's Selectable flag onto its wrapper, assigning only when
                // the two differ.
                foreach (var layer in Layers)
                {
                    if (layer.IsSelectable != ((IFeatureLayer) layer.Layer).Selectable)
                        layer.IsSelectable = ((IFeatureLayer) layer.Layer).Selectable;
                }
            }
            catch
            {
                // Any failure, such as a layer that is not an IFeatureLayer, stops polling until
                // UpdateVisibleForm starts the timer again.
                _timer.Enabled = false;
                _timer.Stop();
            }
        }

        void OnClose(object sender, EventArgs e)
        {
            UnwireDocumentEvents();
            UnwireActiveViewEvents();
        }

        private void SyncronizeSelections(IEnumerable<SelectionExtensionItemWrapper> newSelections)
        {
            // On the first sync, the incoming items become the collection as they are.
            if (Selections == null)
            {
                Selections = new ObservableCollection<SelectionExtensionItemWrapper>(newSelections);
                return;
            }

            // Runs backwards so that RemoveAt does not shift items that have not been checked yet.
            // Items are matched by UID, and newSelections is enumerated again for each item, so a
            // lazy source such as GetStoredSelections rebuilds its wrappers on every pass.
            for (var j = Selections.Count() - 1; j >= 0; j--)
            {
                if (!newSelections.Any(ni => ni.UID == Selections[j].UID))
                    Selections.RemoveAt(j);
            }

            // Existing items keep their current wrapper instances, and only UIDs not yet present
            // are added.
            foreach (var selection in newSelections)
            {
                if (!Selections.Any(s => s.UID == selection.UID))
                    Selections.Add(selection);
            }

            // Every item, old or new, is reconciled against the current layer list.
            foreach(var item in Selections)
                item.ReconcileLayers(Layers.Select(a=>a.Layer));
        }

        /// <summary>
        /// Lazily wraps each stored selection with the current layers. It yields nothing when the
        /// document has no first map, and a null Selections list is treated as empty.
        /// </summary>
        IEnumerable<SelectionExtensionItemWrapper> GetStoredSelections()
        {
            var map = AoUtils.GetMap(_mxDocument, 0);
            if (map == null)
                yield break;

            foreach (var selection in _selectionManagerExtension.Selections ?? Enumerable.Empty<SelectionsExtensionItem>())
                yield return new SelectionExtensionItemWrapper(selection, Layers.Select(a => a.Layer));
        }

        private void SetDocumentDirty()
        {
            // Only documents that implement IDocumentDirty are marked changed.
            if (_mxDocument is IDocumentDirty documentDirty)
                documentDirty.SetDirty();
        }

        /// <summary>
        /// Unions the extents of items that are IExtentProviders and skips empty or missing
        /// envelopes. It returns null when no item supplies an extent.
        /// </summary>
        private static IEnvelope GetItemsExtent(IEnumerable<object> items)
        {
            IEnvelope extent = null;
            foreach (var item in items)
            {
                IEnvelope layerExtent = (item is IExtentProvider) ? ((IExtentProvider)item).GetExtent() : null;

                if (GeometryUtils.IsNullOrEmpty(layerExtent))
                    continue;

                if (extent == null)
                    extent = layerExtent;
                else
                    extent.Union(layerExtent);
            }

            return extent;
        }

        /// <summary>
        /// Combines the draw phases into one flag value for refreshing the whole view.
        /// </summary>
        private static esriViewDrawPhase GetAllDrawPhases()
        {
            return (esriViewDrawPhase.esriViewBackground
                | esriViewDrawPhase.esriViewGeography
                | esriViewDrawPhase.esriViewGeoSelection
                | esriViewDrawPhase.esriViewGraphics
                | esriViewDrawPhase.esriViewGraphicSelection
                | esriViewDrawPhase.esriViewLabels
                | esriViewDrawPhase.esriViewForeground
                | esriViewDrawPhase.esriViewInitialized);
        }

        /// <summary>
        /// Removes the query from each layer's own extension by the query UID, then removes the
        /// item from the panel and from the manager extension by the item UID.
        /// </summary>
        void RemoveSelection(object param)
        {
            if (!(param is SelectionExtensionItemWrapper item))
                return;

            foreach (var layerQueryItem in item.LayersQueryItems)
            {
                var l = layerQueryItem.Layer;
                var selections = SelectionHelpers.GetLayerSelectionsExtension(layerQueryItem.Layer);
                selections.Remove(layerQueryItem.QueryItem.UID);
            }

            Selections.Remove(item);
            _selectionManagerExtension.Remove(item.UID);
        }

        void RemoveQuery(object param)
        {
            if(!(param is LayerQueryItem layerQueryItem))
                return;
            var layer = layerQueryItem.Layer;

            var selections = SelectionHelpers.GetLayerSelectionsExtension(layer);
            selections?.Remove(layerQueryItem.QueryItem.UID);


            // The owning selection is found by the query's name, not by UID, so the first item
            // with that name is the one changed.
            var item = Selections.FirstOrDefault(i => i.Name == layerQueryItem.QueryItem.Name);

            if(item?.LayersQueryItems == null)
                return;

            item.LayersQueryItems.Remove(layerQueryItem);
        }

        /// <summary>
        /// For each layer query, the stored where clause is added to the layer's selection and then
        /// the stored feature IDs are added. An empty expression leaves only the IDs.
        /// SelectionChanged is raised after both so that listeners see the combined result.
        /// </summary>
        void AddToCurrentSelection(SelectionExtensionItemWrapper selection)
        {
            if (selection == null)
                return;

            foreach (var layerQueryItem in selection.LayersQueryItems)
            {
                // Get the current feature selection.
                var featureSelection = layerQueryItem.Layer as IFeatureSelection;

                // The refresh is called before the selection changes, so the area of the old
                // selection is invalidated.
                _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);

                if (!string.IsNullOrEmpty(layerQueryItem.QueryItem.Expression))
                    featureSelection.SelectFeatures(new QueryFilterClass { WhereClause = layerQueryItem.QueryItem.Expression }, esriSelectionResultEnum.esriSelectionResultAdd, false);

                var ids = layerQueryItem.QueryItem.FeatureIDs.ToArray();
                GeodatabaseBridge.AddList(featureSelection.SelectionSet, ref ids);
                featureSelection.SelectionChanged();
            }
        }
        /// <summary>
        /// Does the same as AddToCurrentSelection, but for one layer query.
        /// </summary>
        void AddQueryToCurrentSelection(LayerQueryItem layerQueryItem)
        {
            if (layerQueryItem == null)
                return;

            // Get the current feature selection.
            var featureSelection = layerQueryItem.Layer as IFeatureSelection;

            _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);

            if (!string.IsNullOrEmpty(layerQueryItem.QueryItem.Expression))
                featureSelection.SelectFeatures(new QueryFilterClass { WhereClause = layerQueryItem.QueryItem.Expression }, esriSelectionResultEnum.esriSelectionResultAdd, false);

            var ids = layerQueryItem.QueryItem.FeatureIDs.ToArray();
            GeodatabaseBridge.AddList(featureSelection.SelectionSet, ref ids);
            featureSelection.SelectionChanged();
        }
        #endregion

        internal void LayerVisibilityChanged(bool currentState, IFeatureLayer layer)
        {
        }

        public DragDropEffects GetDragEffects(object dataContext)
        {
            return DragDropEffects.All;
        }

        /// <summary>
        /// Serializes the currently selected active layers into the dragged data under
        /// ActiveLayerDragID, which GetDropEffects and Drop look up.
        /// </summary>
        public IDictionary<string, object> GetData(object dataContext)
        {

            var dictionary = new Dictionary<string, object>();

            dictionary.Add(SelectionTreeListItem.ActiveLayerDragID, DragLayers2SelectionWrapper.CreateDragedDataFromLayers(this.SelectedActiveLayers.Select(x=>x.Layer)));

            return dictionary;
        }

        /// <summary>
        /// Allows Copy only if at least one dragged layer, resolved by its extension's LayerUID in
        /// the current document, has a non-empty selection set. Otherwise it returns None. A layer
        /// that cannot be found yields a null count, which does not pass the &gt; 0 test.
        /// </summary>
        public DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            DragDropEffects dropEffects = DragDropEffects.None;

            if (dataObject.Values.TryGetValue(SelectionTreeListItem.ActiveLayerDragID, out var obj) && obj != null)
            {
                var esriLayers = DragLayers2SelectionWrapper.GetEsriLayersFromStream((System.IO.MemoryStream)obj);
                foreach (var layer in esriLayers)
                {
                    var data = SelectionHelpers.GetLayerSelectionsExtension(layer);
                    var fLayer = SelectionHelpers.FindLayerByName((IMxDocument)ArcGisUtils.Application.Document, data.LayerUID) as IFeatureSelection;
                    if (fLayer?.SelectionSet.Count > 0)
                    {
                        dropEffects = DragDropEffects.Copy ;
                        break;
                    }
                }
            }

            return dropEffects;
        }

        /// <summary>
        /// Dropped layers are rebuilt from the stream and wrapped with a null first argument for
        /// AddLayersToSelectionCommand. The key state and drop position are not consulted.
        /// </summary>
        public void Drop(IDraggedData dataObject, ControlKeyState controlFlag, bool isAboveElement)
        {
            if (dataObject.Values.TryGetValue(SelectionTreeListItem.ActiveLayerDragID, out object obj) && obj != null)
            {
                IEnumerable<ILayer> layers = DragLayers2SelectionWrapper.GetEsriLayersFromStream((System.IO.MemoryStream)obj);
                var dropAction = new DragLayers2SelectionWrapper(null, layers);
                if (layers != null)
                {
                    AddLayersToSelectionCommand.Execute(dropAction);
                }
            }
        }

        public string GetDropMenuName(IDraggedData dataObject)
        {
            return string.Empty;
        }

        public void UpdateVisibleForm()
        {
            try
            {
                // Layers must be reloaded first, because stored selections are wrapped and
                // reconciled against them.
                Layers = SelectionHelpers.GetActiveLayers(_mxDocument);
                _timer.Start();
                SyncronizeSelections(GetStoredSelections());

            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so a failed refresh leaves whatever state
                // was set before the exception.
                Logger.Error(exception, "SelectionsUpError");
            }
        }
    }
}
