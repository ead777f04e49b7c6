/*
 * Serves as a tree node for one layer inside a selection query: it reports the map extent of the
 * query's features, takes part in drag and drop, and never has children. GetExtent passes the
 * layer, the query's feature IDs and its where-clause expression to the private GetFeaturesExtent.
 * That method reads features from up to two cursors, one over the listed object IDs fetched
 * through a lazily created geodatabase bridge and one over an expression search, and unions their
 * envelopes. Layers dropped onto the item are handed to the extension wrapper for a refresh, and
 * dragging the item out is gated by a licence check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using static SoldeVik.Common.Licensing.License;

using IxdaVan;
using BriteTra.UI.Common;
using BriteTra.UI.Common.DragAndDrop;
using BriteTra.UI.Controls;

namespace BriteTra.Selections {

    internal class LayerQueryItem : IExtentProvider, ITreeModel, IDragSource2, IDropTarget2 {

        /// <summary>
        /// Cached bridge, created on first use by _GeodatabaseBridgeNew and reused for every later
        /// extent query on this item.
        /// </summary>
        private IGeoDatabaseBridge2 _geodatabaseBridge;

        public LayerQueryItem(SelectionQueryItem selectionQueryItem, ILayer layer,
            SelectionExtensionItemWrapper selectionWrapper) {

            this.Layer = layer;
            this.QueryItem = selectionQueryItem;
            this.ExtensionItem = selectionWrapper;
        }


        public ILayer Layer { get; set; }
        public SelectionQueryItem QueryItem { get; set; }
        public SelectionExtensionItemWrapper ExtensionItem { get; set; }

        #region ITreeModel

        /// <summary>
        /// Returns Copy as soon as one dragged layer matches, through the LayerUID in its
        /// selections extension, a document layer that has at least one selected feature; otherwise
        /// returns None.
        /// </summary>
        public DragDropEffects GetDropEffects(IDraggedData dataObject) {

            DragDropEffects effect = DragDropEffects.None;

            if (dataObject.Values.TryGetValue(ModelTags.DraggedLayers, out object DraggedLayers)) {
                if (DraggedLayers != null) {
                    foreach (ILayer draggedLayer in DragLayers2SelectionWrapper.GetEsriLayersFromStream((MemoryStream)DraggedLayers)) {

                        LayerSelectionsExtension wrapper = SelectionHelpers.GetLayerSelectionsExtension(draggedLayer);
                        // The selection count is read from the layer found in the open map
                        // document, not from the layer rebuilt from the drag stream.
                        ILayer docLayer = SelectionHelpers.FindLayerByName((IMxDocument)SoldeVik.Utils.AL.ArcGisUtils.Application.Document, wrapper.LayerUID);
                        if (docLayer != null && docLayer is IFeatureSelection featureSelection) {
                            if (featureSelection.SelectionSet.Count > 0) {
                                effect = DragDropEffects.Copy;
                                break;
                            }
                        }
                    }
                }
            }

            return effect;
        }

        /// <summary>
        /// Nothing happens when the DraggedLayers entry is missing or null, or when ExtensionItem
        /// is null; controlFlag and isAboveElement are not used.
        /// </summary>
        public void Drop(IDraggedData dataObject, ControlKeyState controlFlag, bool isAboveElement) {

            if (dataObject.Values.TryGetValue(ModelTags.DraggedLayers, out object DraggedLayers)) {
                IList<ILayer> DraggedLayersEsri = !(DraggedLayers is null) ? DragLayers2SelectionWrapper.GetEsriLayersFromStream((MemoryStream)DraggedLayers) : (IList<ILayer>)null;
                if (DraggedLayersEsri != null) {
                    this.ExtensionItem?.RefreshFromLayers((IEnumerable<ILayer>)DraggedLayersEsri);
                }
            }
        }

        public string GetDropMenuName(IDraggedData dataObject) {
            return string.Empty;
        }
        public DragDropEffects GetDragEffects(object dataContext) {
            return DragDropEffects.All;
        }
        /// <summary>
        /// A failed time-limited licence check returns null instead of drag data.
        /// </summary>
        public IDictionary<string, object> GetData(object dataContext) {

            if (!TimeLimitedLicense.Check(false, false)) {
                return null;
            }
            // The node's Tag becomes null here if it is not a LayerQueryItem, and the dictionary
            // then holds null under the type's full name.
            LayerQueryItem selectedLayer = ((TreeNode)dataContext).Tag as LayerQueryItem;
            var dataObject = new Dictionary<string, object> { { typeof(LayerQueryItem).FullName, selectedLayer } };
            return dataObject;
        }

        private IGeoDatabaseBridge2 _GeodatabaseBridgeNew {
            get {
                // The bridge is created through COM from the CLSID of GeoDatabaseHelperClass only
                // when the cache field is still null.
                return this._geodatabaseBridge ??
                       (this._geodatabaseBridge = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID)));
            }
        }

        /// <summary>
        /// Layer items are leaves: no child enumeration and HasChildren always false.
        /// </summary>
        public IEnumerable GetChildren(object parent) {
            return null;
        }

        public bool HasChildren(object parent) {
            return false;
        }
        #endregion

        /// <summary>
        /// Get the extent envelope for the features of the query
        /// </summary>
        public IEnvelope GetExtent() {
            // Layer is cast to IFeatureLayer, so any other layer kind throws InvalidCastException
            // here.
            return this.GetFeaturesExtent((IFeatureLayer)this.Layer, this.QueryItem.FeatureIDs, this.QueryItem.Expression);
        }

        /// <summary>
        /// Get the extent for the features for the specific layer
        /// </summary>
        private IEnvelope GetFeaturesExtent(IFeatureLayer layer, IEnumerable<int> featureIDs, string expression = null) {

            IFeatureClass featureClass;
            IFeatureCursor featureCursor = null;
            IEnvelope result = null;
            int[] oidArray;

            // The ID branch runs only for a non-empty ID list. For example, IDs {3, 7} with
            // expression "X > 0" produce one envelope per cursor, and those envelopes are then
            // unioned.
            if ((oidArray = featureIDs.ToArray()).Length != 0) {
                if ((featureClass = ((IDisplayTable)layer).DisplayTable as IFeatureClass) != null) {
                    // The recycling flag is true, so each cursor is read and released within this
                    // method.
                    featureCursor = (IFeatureCursor)this._GeodatabaseBridgeNew.GetFeatures(featureClass, ref oidArray, true);
                }
                if (featureCursor != null) {
                    try {
                        result = GetFeaturesExtent(featureCursor);
                    } finally {
                        Marshal.ReleaseComObject(featureCursor);
                        featureCursor = null;
                    }
                }
            }
            if (!string.IsNullOrEmpty(expression)) {
                // The search is skipped for a null or empty expression, or when the display table
                // is not a feature class.
                if ((featureClass = ((IDisplayTable)layer).DisplayTable as IFeatureClass) != null && (featureCursor = featureClass.Search((IQueryFilter)new QueryFilterClass() { WhereClause = expression }, true)) != null) {
                    IEnvelope envelope;
                    try {
                        envelope = GetFeaturesExtent(featureCursor);
                        if (envelope != null) {
                            if (result == null) {
                                result = envelope;
                            } else {
                                // Union enlarges result in place, so the ID-based envelope object
                                // is modified rather than replaced.
                                result.Union(envelope);
                            }
                        }
                    } finally {
                        Marshal.ReleaseComObject(featureCursor);
                        featureCursor = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the extent envelope for the features for a specific feature cursor
        /// </summary>
        /// <param name="featureCursor">Feature cursor</param>
        private static IEnvelope GetFeaturesExtent(IFeatureCursor featureCursor) {

            IEnvelope result = null;

            // A null cursor gives a null result, and reading stops when NextFeature returns null.
            for (IFeature features = featureCursor?.NextFeature(); features != null; features = featureCursor.NextFeature()) {
                IGeometry shape = features.Shape;
                // Null or empty shapes are skipped, so a cursor with no usable geometry returns
                // null rather than an empty envelope.
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(shape)) {
                    continue;
                }
                IEnvelope two = shape.Envelope;
                if (result is null) {
                    result = two;
                }
                else {
                    // The first feature's envelope becomes the accumulator and grows with each
                    // later feature.
                    result.Union(two);
                }
            }

            return result;
        }

    }
}
