/*
 * Presents one stored selection as a tree node whose children are per-layer query items, and lets
 * layers or other selection nodes be dragged onto it. The constructor builds the children by
 * matching the selection's LayersSelIDs against the query lists of the given layers' selection
 * extensions. A layer drop goes through Drop into RefreshFromLayers, which folds each layer's
 * current feature selection into an existing query item or registers a new one with the selections
 * manager. ReconcileLayers later re-syncs the children with the manager's copy of the selection
 * and the current layers, and GetExtent unions the children's extents for zooming. Notifying
 * setters and RefreshFromLayers mark the map document dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using BriteTra.UI.Common.DragAndDrop;
using BriteTra.UI.Controls;
using IxdaVan;


namespace BriteTra.Selections
{
    /// <summary>
    /// Adapter between a SelectionExtensionItem and the tree, drag-and-drop and extent interfaces;
    /// it owns the child collection but writes names and UIDs straight through to the wrapped item.
    /// </summary>
    class SelectionExtensionItemWrapper : INotifyPropertyChanged, IExtentProvider, ITreeModel, IDragSource2, IDropTarget2
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Replaced by the manager's instance in ReconcileLayers, so later reads of Name and UID go
        /// to that object.
        /// </summary>
        SelectionExtensionItem selectionItem;
        IMxDocument mxDocument;
        bool isEditing = false;

        ObservableCollection<LayerQueryItem> layersQueryItems;
        
        
        /// <summary>
        /// Children follow the order of LayersSelIDs; a null layers argument leaves the collection
        /// empty, and an ID found in the query lists of several layers adds one child per layer.
        /// </summary>
        public SelectionExtensionItemWrapper(SelectionExtensionItem selectionItem, IEnumerable<ILayer> layers, IMxDocument mxDocument)
        {
            this.selectionItem = selectionItem;
            LayersQueryItems = new ObservableCollection<LayerQueryItem>();
            if (layers != null)
            {
                // Keyed by extension so each extension's queries are searched once; if two layers
                // give an equal extension key, the later layer replaces the earlier one.
                Dictionary<LayerSelectionsExtension, ILayer> layerSelectionExtens = new Dictionary<LayerSelectionsExtension, ILayer>();
                foreach (ILayer layer in layers)
                {
                    LayerSelectionsExtension layerSelectionsExtension1 = SelectionHelpers.GetLayerSelectionsExtension(layer);
                    layerSelectionExtens[layerSelectionsExtension1] = layer;
                }
                foreach (string layerSelID in selectionItem.LayersSelIDs)
                {
                    foreach (KeyValuePair<LayerSelectionsExtension, ILayer> kvp in layerSelectionExtens)
                    {
                        var item = kvp.Key.GetSelectionQueries().FirstOrDefault(a => a.UID.Equals(layerSelID, StringComparison.InvariantCultureIgnoreCase));
                        if (item != null)
                        {
                            LayersQueryItems.Add(new LayerQueryItem(item, kvp.Value, this));
                        }
                    }
                }
            }
            this.mxDocument = mxDocument;
            isEditing = false;
        }

        /// <summary>
        /// Listeners are notified before the document is dirtied, so every setter routed through
        /// here also flags the map document as changed.
        /// </summary>
        private void OnChange(string prop)
        {
            PropertyChangedEventHandler eh = PropertyChanged;

            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(prop));
            }
            setMxDocDirty();
        }

        
        public string Name
        {
            get
            {
                return selectionItem.Name;
            }
            set
            {
                selectionItem.Name = value;
                OnChange(ReflectionUtils.GetName(() => Name));
            }
        }

        public SelectionExtensionItem SelectionItem
        {
            get
            {
                return selectionItem;
            }
        }

        /// <summary>
        /// Unlike Name, this setter raises no change notification and does not dirty the document.
        /// </summary>
        public string UID
        {
            get
            {
                return selectionItem.UID;
            }
            set
            {
                selectionItem.UID = value;
            }
        }

        /// <summary>
        /// Assigning a new collection raises no notification, so a bound tree keeps showing the old
        /// collection.
        /// </summary>
        public ObservableCollection<LayerQueryItem> LayersQueryItems
        {
            get
            {
                return layersQueryItems;
            }
            set
            {
                layersQueryItems = value;
            }
        }

        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                isEditing = value;
                OnChange(ReflectionUtils.GetName(() => IsEditing));
            }
        }

        #region IDropTarget2 Members

        /// <summary>
        /// Two payload kinds are recognised: a serialized layer stream under Constants.DataFormat
        /// and a dragged wrapper keyed by this type's full name; anything else gives None.
        /// </summary>
        public System.Windows.DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            DragDropEffects retEffect = DragDropEffects.None;
            object dragObject;
            // Copy is offered as soon as one dropped layer resolves, through its extension's
            // LayerUID, to a layer in the application's current document that has at least one
            // selected feature; otherwise the wrapper check below still runs.
            if (dataObject.Values.TryGetValue(Constants.DataFormat, out dragObject))
            {
                if (dragObject != null)
                {
                    IEnumerable<ILayer> layers = DragLayers2SelectionWrapper.GetEsriLayersFromStream((MemoryStream)dragObject);
                    foreach (ILayer layer in layers)
                    {
                        LayerSelectionsExtension layerSelectionsExtension1 = SelectionHelpers.GetLayerSelectionsExtension(layer);

                        ILayer fl = SelectionHelpers.FindLayerByName((IMxDocument)ArcGisUtils.Application.Document, layerSelectionsExtension1.LayerUID);
                        if (fl != null)
                        {
                            IFeatureSelection fSel = (fl as IFeatureSelection);
                            if (fSel != null)
                            {
                                if (fSel.SelectionSet.Count > 0)
                                {
                                    return DragDropEffects.Copy;
                                }
                            }
                        }
                        
                    }
                }
            }
            // A wrapper cannot be dropped on itself: equal UIDs, compared case-insensitively, give
            // None, and Copy also needs both wrappers to have at least one child.
            if (dataObject.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out dragObject))
            {
                if (dragObject == null)
                {
                    return retEffect;
                }
                SelectionExtensionItemWrapper selExitem = dragObject as SelectionExtensionItemWrapper;
                if (selExitem == null || string.Equals(selExitem.UID, this.UID, StringComparison.InvariantCultureIgnoreCase))
                {
                    return retEffect;
                }
                if (selExitem.LayersQueryItems.Count > 0 && LayersQueryItems.Count > 0)
                {
                    return DragDropEffects.Copy;
                }
            }
            return retEffect;
        }

        /// <summary>
        /// The license check runs before any payload is read; only the layer-stream payload is
        /// acted on here, and every other payload returns without changes.
        /// </summary>
        public void Drop(IDraggedData dataObject, ControlKeyState controlFlag, bool isAboveElement)
        {
            if (!TimeLimitedLicense.Check(false, false))
                return;
            object dragObject;
            if (dataObject.Values.TryGetValue(Constants.DataFormat, out dragObject))
            {
                if (dragObject == null)
                {
                    return;
                }
                IEnumerable<ILayer> layers = DragLayers2SelectionWrapper.GetEsriLayersFromStream((MemoryStream)dragObject);
                if (layers == null)
                {
                    return;
                }
                RefreshFromLayers(layers);
                return;
            }
        }

        /// <summary>
        /// The label is returned only for a non-null wrapper payload, so layer drops get an empty
        /// menu name.
        /// </summary>
        public string GetDropMenuName(IDraggedData dataObject)
        {
            object dragObject;
            if (dataObject.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out dragObject))
            {
                if (dragObject != null)
                {
                    return "Add to selection";
                }
            }
            return string.Empty;
        }

        #endregion

        #region IDragSource2 Members

        public DragDropEffects GetDragEffects(object dataContext)
        {
            return DragDropEffects.All;
        }

        /// <summary>
        /// The payload key matches the one GetDropEffects and GetDropMenuName look up; dataContext
        /// must be a TreeNode or the cast throws, and a Tag that is not a wrapper yields a null
        /// value that the drop side treats as no payload.
        /// </summary>
        public IDictionary<string, object> GetData(object dataContext)
        {
            if (!TimeLimitedLicense.Check(false, false))
                return null;
            
            return new Dictionary<string, object>() { { typeof(SelectionExtensionItemWrapper).FullName, ((TreeNode)dataContext).Tag as SelectionExtensionItemWrapper } };
        }

        #endregion

        #region ITreeModel Members

        /// <summary>
        /// A null parent, or any parent that is not a wrapper, receives this instance's own
        /// children.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (parent == null || (!(parent is SelectionExtensionItemWrapper)))
            {
                return LayersQueryItems;
            }
            return ((SelectionExtensionItemWrapper)parent).LayersQueryItems; 
        }

        public bool HasChildren(object parent)
        {
            IEnumerable collection = GetChildren(parent);
            if (collection == null)
            {
                return false;
            }
            // Counts by enumerating the whole collection, since the non-generic IEnumerable offers
            // no count.
            return collection.Cast<object>().Count() > 0;
        }

        #endregion

        /// <summary>
        /// The first non-null child envelope becomes the accumulator and each later one is unioned
        /// into it; for children with extents null, A and B the result is A ∪ B, and with no
        /// extents at all the result is null.
        /// </summary>
        public IEnvelope GetExtent()
        {
            IEnvelope retValue = null;
            foreach (LayerQueryItem queryItem in LayersQueryItems)
            {
                IEnvelope queryExtent = queryItem.GetExtent();
                if (queryExtent == null)
                {
                    continue;
                }
                if (retValue == null)
                {
                    retValue = queryExtent;
                    continue;
                }
                retValue.Union(queryExtent);
            }
            return retValue;
        }

        /// <summary>
        /// Each dropped layer is resolved to the document layer named by its extension's LayerUID;
        /// layers that do not resolve, or that have nothing selected, are skipped. The cast to
        /// IFeatureSelection throws for a layer that does not support feature selection.
        /// </summary>
        public void RefreshFromLayers(IEnumerable<ILayer> layers)
        {
            IFeatureClass fc = null;
            SelectionsManagerExtension manager = SelectionHelpers.GetSelectionsManagerExtension();
            foreach (ILayer layer in layers)
            {
                LayerSelectionsExtension layerSelExt = SelectionHelpers.GetLayerSelectionsExtension(layer);
                ILayer fl = SelectionHelpers.FindLayerByName(mxDocument, layerSelExt.LayerUID);
                if (fl != null)
                {
                    LayerSelectionsExtension flSelectionsExt = SelectionHelpers.GetLayerSelectionsExtension(fl);
                    IFeatureSelection fSel = (IFeatureSelection)fl;
                    if (fSel.SelectionSet.Count > 0)
                    {
                        // Children are matched to the layer by reference, so a child holding a
                        // different instance of the same layer is not found and a new query item
                        // is created instead.
                        LayerQueryItem currentItem = LayersQueryItems.FirstOrDefault(a => a.Layer == fl);
                        SelectionQueryItem item = currentItem != null ? currentItem.QueryItem : null;
                        if (item != null)
                        {
                            // Removing and reinserting at the same index keeps the child order
                            // while making the observable collection report a change for that row.
                            int index = LayersQueryItems.IndexOf(currentItem);
                            LayersQueryItems.RemoveAt(index);
                            item.AddListIDs(fSel.SelectionSet.IDs.AsEnumerable());
                            fc = (((IDisplayTable)fl).DisplayTable as IFeatureClass);
                            if (fc != null)
                            {
                                // The count is the distinct union of the stored IDs and the IDs
                                // matched by the query's expression; stored {1,2,5} and expression
                                // result {2,7} give 4. Without a feature class the count is left
                                // unchanged.
                                var fids = item.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(fc, item.Expression));
                                item.FeaturesCount = fids.Count();
                            }
                            LayersQueryItems.Insert(index, new LayerQueryItem(item, fl, this));
                        }
                        else
                        {
                            // A new query item counts only the current selection and is registered
                            // with the manager under this selection's UID before being shown as a
                            // child.
                            SelectionQueryItem clone = flSelectionsExt.CreateSelectionQueryItem();
                            clone.AddListIDs(fSel.SelectionSet.IDs.AsEnumerable());
                            clone.FeaturesCount = fSel.SelectionSet.Count;
                            manager.AddToSelection(UID, new List<string> { clone.UID });
                            LayersQueryItems.Add(new LayerQueryItem(clone, fl, this));
                        }
                    }
                }
            }
            // Runs once after all layers, even when no layer produced a change.
            setMxDocDirty();
        }

        /// <summary>
        /// When the manager no longer holds a selection with this UID, the children are cleared and
        /// the old wrapped item is kept.
        /// </summary>
        public void ReconcileLayers(IEnumerable<ILayer> layers)
        {
            int? lastRemoveIndex;
            SelectionExtensionItem item = SelectionHelpers.GetSelectionsManagerExtension().Items.FirstOrDefault(itemMatched);
            if (item == null)
            {
                LayersQueryItems.Clear();
                return;
            }
            selectionItem = item;
            Dictionary<string, List<string>> layerSelIds = new Dictionary<string, List<string>>();

            if (layers != null)
            {
                foreach (ILayer layer in layers)
                {
                    LayerSelectionsExtension layerSelExtension = SelectionHelpers.GetLayerSelectionsExtension(layer);
                    // Maps each layer's UID to the UIDs of its stored queries; a repeated LayerUID
                    // keeps the last layer's list.
                    layerSelIds[layerSelExtension.LayerUID] = layerSelExtension.GetSelectionQueries().Select(q => q.UID).ToList();
                }
            }

            // Walking backward lets RemoveAt run without shifting the indices still to be visited;
            // a child is dropped if its query UID is no longer listed or its layer is not, by
            // reference, among the given layers.
            lastRemoveIndex = LayersQueryItems.Count() - 1;
            while (lastRemoveIndex >= 0)
            {
                if (selectionItem.LayersSelIDs.Any(a => String.Equals(a, LayersQueryItems[(int)lastRemoveIndex].QueryItem.UID, StringComparison.InvariantCultureIgnoreCase)) == false || layers.Any(a => a == LayersQueryItems[(int)lastRemoveIndex].Layer) == false)
                {
                    LayersQueryItems.RemoveAt((int)lastRemoveIndex);
                }
                lastRemoveIndex = lastRemoveIndex - 1;
            }

            // Listed IDs with no child are added at the end, so after a reconcile the order can
            // differ from LayersSelIDs; IDs found on no given layer are ignored.
            foreach (string layerSelId in selectionItem.LayersSelIDs)
            {
                if (LayersQueryItems.Any(a => String.Equals(a.QueryItem.UID, layerSelId, StringComparison.InvariantCultureIgnoreCase)) == false)
                {
                    // Takes the first layer, in dictionary enumeration order, whose query list
                    // holds the ID.
                    String matchedLayer = layerSelIds.Where(a => a.Value.Contains(layerSelId)).Select(k => k.Key).FirstOrDefault();
                    if (matchedLayer != null)
                    {
                        ILayer fl = SelectionHelpers.FindLayerByName(mxDocument, matchedLayer);
                        LayerSelectionsExtension layerSelExtension = SelectionHelpers.GetLayerSelectionsExtension(fl);
                        SelectionQueryItem queryItem = (layerSelExtension != null) ? layerSelExtension.GetSelectionQueries().FirstOrDefault(a => String.Equals(a.UID, layerSelId, StringComparison.InvariantCultureIgnoreCase)) : null;
                        if (queryItem != null)
                        {
                            LayersQueryItems.Add(new LayerQueryItem(queryItem, fl, this));
                        }
                    }     
                }
            }
        }

        /// <summary>
        /// Does nothing when the document does not implement IDocumentDirty.
        /// </summary>
        private void setMxDocDirty()
        {
            IDocumentDirty dirty = mxDocument as IDocumentDirty;
            if (dirty != null)
            {
                dirty.SetDirty();
            }
        }

        /// <summary>
        /// Predicate used by ReconcileLayers to find this selection in the manager by
        /// case-insensitive UID.
        /// </summary>
        private bool itemMatched(SelectionExtensionItem item)
        {
            return string.Equals(item.UID, this.selectionItem.UID, StringComparison.InvariantCultureIgnoreCase);
        }
      
    }
}
