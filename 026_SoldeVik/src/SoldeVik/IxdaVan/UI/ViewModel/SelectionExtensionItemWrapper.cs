/*
 * Wraps one selection for a tree view, keeping one view-model per layer query that belongs to the
 * selection and an editable, validated name. Name edits record or clear an empty-name error in
 * Messages, and ending an edit puts back the previous name if the edit left it empty. As a drop
 * target it accepts dragged layer lists and turns their selected features into queries through
 * AddLayers; as a drag source it hands itself over keyed by its type's full name. Refresh re-reads
 * the selection through SelectionsUtilities and matches LayersQueryItems to the selection's query
 * IDs and the given layers, optionally recounting features and dropping queries whose count
 * reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using BriteTra;
using BriteTra.Selections;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class SelectionExtensionItemWrapper : INotifyPropertyChanged, ITreeModel, IXtNotifyDataErrors, INotifyDataErrorInfo, IDragSource, IDropTarget
    {
        private SelectionExtensionItem _selectionItem;
        private bool _isNameEditing;
        /// <summary>
        /// Name held before the latest Name assignment, which IsNameEditing puts back when an edit
        /// ends empty; every set overwrites it, including the restoring set itself.
        /// </summary>
        private string _oldName;

        public SelectionExtensionItemWrapper(SelectionExtensionItem selectionItem, IEnumerable<ActiveLayer> layers)
        {
            _selectionItem = selectionItem;
            _isNameEditing = false;
            // Each query found for this selection among the given layers gets a view-model that
            // keeps this wrapper as its parent.
            LayersQueryItems = new ObservableCollection<LayerQueryItemViewModel>(SelectionsUtilities.GetLayersQueryItems(selectionItem, layers).Select(a => new LayerQueryItemViewModel(a, this)));
            Messages = new XtViewModelMessages(this); 
        }

        #region Properties

        public string Name
        {
            get { return _selectionItem.Name; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Outside editing an empty value is ignored and the name stays as it is;
                    // during editing it is accepted but flagged with an error.
                    if (!IsNameEditing)
                        return;
                    Messages.SetErrors(global::IxdaVan.StringLookup.Decrypt("", 60445), new[] { Resources.SelectionManagerSelectionNameEmpty });
                }
                else
                {
                    Messages.ClearErrors(global::IxdaVan.StringLookup.Decrypt("", 60445));
                }

                // Example: name "A" cleared while editing sets _oldName to "A", the name to "" and
                // an error; ending the edit then assigns "A", which clears the error and leaves
                // _oldName as "".
                _oldName = _selectionItem.Name;
                _selectionItem.Name = value;
                NotifyPropertyChange(ReflectionUtils.GetName(() => Name));
            }
        }

        public XtViewModelMessages Messages { get; }

        public SelectionExtensionItem SelectionItem
        {
            get { return _selectionItem; }
        }

        public string SelectionUid
        {
            get { return _selectionItem.UID; }
            set { _selectionItem.UID = value; }
        }

        public ObservableCollection<LayerQueryItemViewModel> LayersQueryItems { get; set; }

        public bool IsNameEditing
        {
            get { return _isNameEditing; }
            set
            {
                _isNameEditing = value;
                NotifyPropertyChange(ReflectionUtils.GetName(() => IsNameEditing));

                if (_isNameEditing)
                    return;

                // Errors are cleared first so that no empty-name error is left once editing stops;
                // if _oldName is also empty, the restoring set returns early because editing is
                // already off, and the name stays empty.
                Messages.ClearErrors(global::IxdaVan.StringLookup.Decrypt("", 60445));

                // Restore the previous name when the edition ends with an empty name.
                if (string.IsNullOrEmpty(Name))
                    Name = _oldName;
            }
        }

        #endregion

        #region Private methods

        private void NotifyPropertyChange(string property)
        { 
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// UIDs match ignoring case; Refresh uses this to find the current instance of this
        /// selection.
        /// </summary>
        private bool IsItem(SelectionExtensionItem item)
        {
            return string.Equals(item.UID, _selectionItem.UID, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Event raised during a property change on any derived class
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDropTarget members

        public DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            // A dragged layer list allows Copy as soon as any of its layers has at least one
            // selected feature; otherwise the wrapper check below decides.
            if (dataObject.Values.TryGetValue("LayersList", out var things) && things != null)
            {
                var layers = DragLayers2SelectionWrapper.GetActiveLayersFromStream(things as MemoryStream);
                foreach (var layer in layers)
                {
                    // Allow copy if a dragged layer has selected features.
                    if (layer != null && layer.SelectedCount > 0)
                        return DragDropEffects.Copy;
                }
            }

            if (dataObject.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out var value) && value != null)
            {
                // A dragged wrapper allows Copy only when it is a different selection (UIDs
                // compared ignoring case) and both selections hold at least one query; dragging a
                // selection onto itself gives None.
                if (value is SelectionExtensionItemWrapper wrap && !string.Equals(wrap.SelectionUid, SelectionUid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (wrap.LayersQueryItems.Count != 0 && LayersQueryItems.Count != 0)
                        return DragDropEffects.Copy;
                }

                return DragDropEffects.None;
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// Called when the DragEffects are being completed on a drag and drop
        /// operation for all objects wishing to participate.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <param name="controlFlag"></param>
        /// <param name="isAboveElement"></param>
        public void Drop(IDraggedData dataObject, ControlDroping controlFlag, bool isAboveElement)
        {
            // When the license check fails the drop is ignored and nothing is added.
            if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
                return;
            if (dataObject.Values.TryGetValue("LayersList", out var things) && things != null)
            {
                // The payload is passed on only if it is a MemoryStream; any other object is given
                // as null.
                var layers = DragLayers2SelectionWrapper.GetActiveLayersFromStream(things as MemoryStream);
                if (layers != null)
                    AddLayers(layers);
            }
        }

        /// <summary>
        /// Gets the menu text for the dragged data.
        /// </summary>
        /// <param name="dataObject"></param>
        public string GetDropMenuName(IDraggedData dataObject)
        {
            // Menu text is offered only for a dragged wrapper with a non-null value; every other
            // payload gets an empty string.
            if (dataObject.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out var value))
            {
                if (value != null)
                    return Resources.QueryDropMenuMessage;
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets the drag effects that a IDragSource will support for its
        /// current drag data.
        /// </summary>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        public DragDropEffects GetDragEffects(object dataContext)
        {
            // Every effect is offered regardless of context; the target's GetDropEffects narrows
            // it.
            return DragDropEffects.All;
        }

        public IDictionary<string, object> GetData(object dataContext)
        {
            if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
                return null;
            var dataMap = new Dictionary<string, object>();
            // dataContext must be a TreeNode or the cast throws; a Tag that is not a wrapper is
            // stored as null, and GetDropEffects answers None for a null value.
            dataMap.Add(typeof(SelectionExtensionItemWrapper).FullName, ((TreeNode)dataContext).Tag as SelectionExtensionItemWrapper);
            return dataMap;
        }

        #endregion

        /// <summary>
        /// For each layer with selected features, either merges them into that layer's existing
        /// query or creates a new query for this selection; the document is marked dirty at the end
        /// even when no layer added anything.
        /// </summary>
        public void AddLayers(IEnumerable<ActiveLayer> layers)
        {
            foreach (var layer in layers)
            {
                var aLayer = layer;
                var exist = SelectionsUtilities.GetSelectionSetIds(aLayer);

                // Skip layers without selected features.
                if (exist.Count() == 0)
                    continue;

                // Layers are matched with ActiveLayer.Equals, so at most the first query for an
                // equal layer is merged.
                var exQuery = LayersQueryItems.FirstOrDefault(a => a.Model.ActiveLayer.Equals(aLayer));
                var expression = exQuery?.Model?.QueryItem;

                // Exists a query for the layer.
                if (expression is not null)
                {
                    // The view-model is removed and a new one inserted at the same index, so the
                    // entry keeps its position and the tree sees the change.
                    var index = LayersQueryItems.IndexOf(exQuery);
                    LayersQueryItems.RemoveAt(index);

                    // Add the latest select features to the selections query.
                    expression.AddListIDs(SelectionsUtilities.GetSelectionSetIds(aLayer));
                    // The count is the union of the explicit IDs and the IDs the query expression
                    // matches, so overlaps count once: IDs {1,2,3} and expression matches {3,4}
                    // give 4.
                    var queryIDs = expression.FeatureIDs.Union(SelectionsUtilities.GetFeatureIDsByQuery(aLayer, expression.Expression));
                    expression.FeaturesCount = queryIDs.Count();

                    var queryInfo = new LayerQueryItem(expression, aLayer, _selectionItem);
                    LayersQueryItems.Insert(index, new LayerQueryItemViewModel(queryInfo, this));
                    continue;
                }

                var current = SelectionsUtilities.CreateLayerSelectionQueriesItem(aLayer);
                var ids = SelectionsUtilities.GetSelectionSetIds(aLayer);
                current.AddListIDs(ids);
                current.FeaturesCount = ids.Count();
                // The new query's UID is registered in the selection so that Refresh keeps it
                // instead of removing it.
                SelectionsUtilities.AddToSelection(SelectionUid, new List<string> { current.UID });
                var queryInfo2 = new LayerQueryItem(current, aLayer, _selectionItem);
                LayersQueryItems.Add(new LayerQueryItemViewModel(queryInfo2, this));
            }
            SelectionsUtilities.SetDocumentDirty();
        }

        /// <summary>
        /// Brings the list into line with the stored selection: removes queries no longer in it or
        /// on a given layer, adds missing ones, then optionally recounts features.
        /// </summary>
        public void Refresh(IEnumerable<ActiveLayer> layers, bool updateQueryCount = false)
        {
            int oldCount;

            var item = SelectionsUtilities.GetSelectionExtensionItems().FirstOrDefault(IsItem);

            // Si la selección ya no existe , borrarla de la lista
            if (item == null)
            {
                LayersQueryItems.Clear();
                return;
            }

            // The stored instance replaces the held one so later steps read its current
            // LayersSelIDs.
            _selectionItem = item;

            // Obtener las querys de la selección
            var queryIDsByLayer = new Dictionary<string, List<string>>();

            if (layers != null)
            {
                foreach (var activeLayer in layers)
                {
                    var layerExt = SelectionsUtilities.FindActiveLayerSelectionsExtension(activeLayer);

                    if (layerExt != null)
                    {
                        var uid = layerExt.LayerUID;
                        // Maps each layer UID to its query UIDs; a later layer with the same UID
                        // replaces the earlier list.
                        queryIDsByLayer[uid] = layerExt.GetSelectionQueries().Select(q => q.UID)
                            .ToList();
                    }
                }
            }

            // Borrar las queries que ya no existen
            for (var qItemCount = LayersQueryItems.Count - 1; qItemCount >= 0; qItemCount--)
            {
                // Si la query ya no existe en la selecion borrarla de la colección 
                if (!_selectionItem.LayersSelIDs.Any(id =>
                    string.Equals(id, LayersQueryItems[qItemCount].LayerQueryItem.QueryItem.UID, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // The list is walked backwards so that removing at the current index does not
                    // shift the entries still to be visited.
                    LayersQueryItems.RemoveAt(qItemCount);
                    // continue is needed because after the removal the current index no longer
                    // points at the item just checked.
                    continue;
                }

                // Si la layer ya no existe en el mapa borrar la query correspondiente
                if (!layers.Any(a => a.Equals(LayersQueryItems[qItemCount].LayerQueryItem.ActiveLayer)))
                    LayersQueryItems.RemoveAt(qItemCount);
            }

            // Recorrer los id's de las query que contiene la selección querys para adicionar las que no estan en la lista
            foreach (var qID in _selectionItem.LayersSelIDs)
            {
                // Queries already shown are skipped, compared by UID ignoring case.
                if (LayersQueryItems.Any(a => string.Equals(a.LayerQueryItem.QueryItem.UID, qID, StringComparison.InvariantCultureIgnoreCase)))
                    continue;

                // Buscar la query para todas las capas a las que pertenece
                var layerID = queryIDsByLayer.Where(a => a.Value.Contains(qID)).Select(k => k.Key).FirstOrDefault();

                // A query ID not found among the given layers' queries is left out of the list.
                if (layerID is null)
                    continue;

                var layer = SelectionsUtilities.FindLayerByUID(layerID);
                // A null query list leaves query null, so nothing is added for that ID.
                var ext = SelectionsUtilities.GetLayerSelectionQueries(layer);

                // ReSharper disable once MergeIntoPattern
                var query = ext == null ? null : ext.FirstOrDefault(a => string.Equals(a.UID, qID, StringComparison.InvariantCultureIgnoreCase));

                // ReSharper disable once InvertIf
                if (query is not null)
                {
                    var queryItem = new LayerQueryItem(query, layer, _selectionItem);
                    LayersQueryItems.Add(new LayerQueryItemViewModel(queryItem, this));
                }
            }

            if (updateQueryCount)
            {
                // Actualizar la cantidad de elementos de cada query
                for (var qItemCount = LayersQueryItems.Count - 1; qItemCount >= 0; qItemCount--)
                {
                    var curQueryItem = LayersQueryItems[qItemCount].LayerQueryItem;
                    // The previous count is kept so the view-model is only updated when the
                    // recount differs.
                    oldCount = curQueryItem.QueryItem.FeaturesCount;

                    // Recontar los selecccionados del query
                    var recuentoItems = SelectionsUtilities.UpdateLayerQueryInfo(curQueryItem);

                    // A recount of 0 removes the query from the layer extension, from the
                    // selection and from the list; -1 leaves the count untouched; otherwise, with
                    // an old count of 5, a recount of 3 sets 3 and a recount of 5 changes nothing.
                    if (recuentoItems == 0)
                    {
                        // Query eliminada
                        SelectionsUtilities.RemoveQueryFromLayerExtension(curQueryItem);
                        _selectionItem.RemoveLayerSelByID(curQueryItem.QueryItem.UID);
                        LayersQueryItems.RemoveAt(qItemCount);
                    }
                    else
                    {
                        if (recuentoItems != -1 && recuentoItems != oldCount)
                        {
                            LayersQueryItems[qItemCount].FeaturesCount = recuentoItems;
                        }
                    }
                }
            }
        }

        #region ITreeModel members

        /// <summary>
        /// Gets the children of a parent object.
        /// </summary>
        /// <param name="parent"></param>
		public IEnumerable GetChildren(object parent)
        {
            // A null or non-wrapper parent yields this wrapper's own queries, so the root level
            // shows this selection's queries.
            if (parent == null)
                return LayersQueryItems;
            if (parent is SelectionExtensionItemWrapper item)
                return item.LayersQueryItems;
            else
                return LayersQueryItems;
        }

        /// <summary>
        /// Gets whether or not the object has children.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (children == null)
                return false;

            // The untyped sequence is cast to count it; any element at all counts as a child.
            return children.Cast<object>().Count() > 0;
        }

        #endregion

        #region IXTNotifyDataErrors Implementation

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Reports errors whenever Messages holds any message, not only the empty-name error.
        /// </summary>
        public bool HasErrors => Messages.HasMessages();
        
        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty property name yields no errors, so selection-wide errors are never
            // reported here.
            if (string.IsNullOrEmpty(propertyName))
                return Enumerable.Empty<XtViewModelMessage>();

            return Messages.GetMessages(propertyName);
        }

        /// <summary>
        /// An empty property name, the default, follows the INotifyDataErrorInfo convention for
        /// errors affecting the whole object.
        /// </summary>
        public void OnErrorsChanged(string propertyName = "")
        {
            var handler = ErrorsChanged;
            if (handler != null)
            {
                handler(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
