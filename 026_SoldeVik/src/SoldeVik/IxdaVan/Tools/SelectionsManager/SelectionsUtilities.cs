/*
 * Keeps named selections, each a list of query UIDs held by an application extension, and
 * per-layer saved queries of a where-clause plus stored object IDs, held by a
 * LayerSelectionsExtension attached to each feature layer. Layers come from the focus map or from
 * every map, filtered by IsAppropriateLayer. Each layer's extension is found, with duplicate
 * extensions merged into the first, or created on demand. Query items are then applied to the
 * layer's feature selection (add, subtract or intersect), exported, turned into selection layers,
 * zoomed or panned to, or pruned when their features are gone. Three static fields cache the
 * manager extension, the helper and a geodatabase bridge between calls. Many actions first check
 * the time-limited license and the helper's Enabled flag, and count usage in try/finally blocks
 * that release the "Selections" statistics.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.GeoDatabaseUI;
using System.Windows.Forms;
using System.Drawing;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.Selections;

namespace SoldeVik.IxdaVan.Tools.SelectionsManager
{
    /// <summary>
    /// Utilities methods for runing and editing Expression (Query) Selections in Layers
    /// </summary>
    public static class SelectionsUtilities
    {
        /// <summary>
        /// Created on first read of the IxdaVanExtensionHelper property and never reset, so it
        /// stays bound to the application object current at that first read.
        /// </summary>
        private static IxdaVanExtensionHelper _soldeVik;
        /// <summary>
        /// Filled on first read of the GeoDatabaseBridge property; the COM object is then reused by
        /// every later AddList and RemoveList call.
        /// </summary>
        private static IGeoDatabaseBridge2 _geoDatabaseBridge2;
        /// <summary>
        /// Holds the lookup result even when it is null; GetSelectionsManagerExtension only skips
        /// the lookup when this is non-null, so a failed lookup is retried on the next call.
        /// </summary>
        private static SelectionsManagerExtension _manager;

        /// <summary>
        /// Gets the layers queries items.
        /// </summary>
        /// <param name="selectionItem">The selection item.</param>
        /// <param name="layers">The layers.</param>
        /// <returns></returns>
        public static ObservableCollection<LayerQueryItem> GetLayersQueryItems(this SelectionExtensionItem selectionItem, IEnumerable<ActiveLayer> layers)
        {
            // The result is never null: with null layers an empty collection is returned.
            var items = new ObservableCollection<LayerQueryItem>();
            if (layers != null)
            {
                // Keyed by extension object, so an extension reached through two layers is listed
                // once and maps to the last of those layers.
                var layerSelections = new Dictionary<LayerSelectionsExtension, ActiveLayer>();
                foreach (ActiveLayer layer in layers)
                {
                    // Besides finding the extension, this merges any duplicate extensions on the
                    // layer into the first one, so scanning layers can change them; a null element
                    // in layers throws ArgumentNullException.
                    var layerSelectionExtension = FindActiveLayerSelectionsExtension(layer);
                    if (layerSelectionExtension != null)
                    {
                        layerSelections[layerSelectionExtension] = layer;
                    }
                }

                // The outer loop runs over the selection's IDs, so items come out in the
                // selection's ID order, and an ID found in two layers yields two items. Example:
                // IDs [A, B], with B stored on layer L1 and A on L2, gives items (A, L2) then (B,
                // L1).
                foreach (string id in selectionItem.LayersSelIDs)
                {
                    foreach (var item in layerSelections)
                    {
                        // UIDs are compared without regard to case; only the first matching query
                        // of each extension is taken.
                        var queryItem = item.Key.GetSelectionQueries().FirstOrDefault(aq => aq.UID.Equals(id, StringComparison.InvariantCultureIgnoreCase));
                        if (queryItem != null)
                        {
                            items.Add(new LayerQueryItem(queryItem, item.Value, selectionItem));
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Creates the layer selection queries.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static SelectionQueryItem CreateLayerSelectionQueriesItem(ActiveLayer layer)
        {
            // GetLayerSelectionsExtension attaches a new extension when the layer has none, so
            // this call can add an extension to the layer as a side effect.
            var selectionExtension = GetLayerSelectionsExtension(layer.Layer);
            return selectionExtension.CreateSelectionQueryItem();
        }

        /// <summary>
        /// Gets the layer selection queries.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static IEnumerable<SelectionQueryItem> GetLayerSelectionQueries(ActiveLayer layer)
        {
            // Unlike CreateLayerSelectionQueriesItem this attaches nothing, and it returns null
            // rather than an empty sequence when the layer has no extension.
            var selectionExtension = FindActiveLayerSelectionsExtension(layer);
            if (selectionExtension == null)
            {
                return null;
            }
            return selectionExtension.GetSelectionQueries();
        }

        /// <summary>
        /// Gets the layer selections extension UID.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static string GetLayerSelectionsExtensionUID(ActiveLayer layer)
        {
            // Null means the layer carries no selections extension yet; the UID exists only once
            // an extension is attached.
            var selectionExtension = FindActiveLayerSelectionsExtension(layer);
            if (selectionExtension == null)
            {
                return null;
            }
            return selectionExtension.LayerUID;
        }

        /// <summary>
        /// Gets the layer selection queries extension.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static LayerSelectionsExtension FindActiveLayerSelectionsExtension(ActiveLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            // Checking the wrapper here keeps the null test in front of the layer.Layer access;
            // the inner layer is checked again by FindLayerSelectionsExtension.
            return FindLayerSelectionsExtension(layer.Layer);
        }


        /// <summary>
        /// Finds the layer selections extension.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static LayerSelectionsExtension FindLayerSelectionsExtension(ILayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            // Stays null when the layer has no LayerSelectionsExtension; the first one found
            // becomes the target and absorbs any later ones.
            LayerSelectionsExtension targetExtension = null;
            // The cast throws InvalidCastException for a layer without ILayerExtensions;
            // IsAppropriateLayer screens layers for this before they reach here.
            var layerExtensions = (ILayerExtensions)layer;
            // ExtensionCount is read again on each pass, so the bound shrinks as duplicates are
            // removed below.
            for (int i = 0; i < layerExtensions.ExtensionCount; i++)
            {
                var extensionSelections = layerExtensions.get_Extension(i) as LayerSelectionsExtension;
                if (extensionSelections != null)
                {
                    if (targetExtension == null)
                    {
                        targetExtension = extensionSelections;
                    }
                    else
                    {
                        for (int q = 0; q < extensionSelections.QueriesCount; q++)
                        {
                            // The name, expression and UID of each query in the duplicate are
                            // passed to the target; the duplicate extension itself is then
                            // detached.
                            targetExtension.Add(extensionSelections.get_Name(q), extensionSelections.get_Expression(q), extensionSelections.get_UID(q));
                        }
                        // Removing extension i shifts the later extensions down one place, so i is
                        // stepped back to look at the same index again. Example: extensions [X,
                        // S1, S2, Y]: S1 becomes the target at index 1, S2 at index 2 is merged
                        // and removed, i goes back to 1 and then on to 2, where Y now sits, and
                        // the loop ends with a count of 3.
                        layerExtensions.RemoveExtension(i);
                        i--;
                    }
                }
            }
            return targetExtension;
        }

        /// <summary>
        /// Gets the layer selection queries extension.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static LayerSelectionsExtension GetLayerSelectionsExtension(ILayer layer)
        {
            // Looking up first keeps one extension per layer; a new one is only attached when none
            // is found.
            var selectionsExtension = FindLayerSelectionsExtension(layer);
            if (selectionsExtension == null)
            {
                // Attaching the new extension to the layer lets later Find calls on the same layer
                // return this instance instead of null.
                selectionsExtension = new LayerSelectionsExtension();
                ((ILayerExtensions)layer).AddExtension(selectionsExtension);
            }
            return selectionsExtension;
        }

        /// <summary>
        /// Gets the small image.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static Bitmap GetSmallImage(ActiveLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            // The image is taken from the wrapped ILayer, so the null check above runs before
            // layer.Layer is dereferenced.
            return ImageUtils.GetSmallImage(layer.Layer);
        }

        /// <summary>
        /// Gets the selections manager extension.
        /// </summary>
        /// <value>
        /// The selections manager extension.
        /// </value>
        public static SelectionsManagerExtension GetSelectionsManagerExtension()
        {
            // Returns the cached instance without asking the application again.
            if (_manager != null)
            {
                return _manager;
            }
            // The class GUID is formatted with "B", the braced registry form, to build the UID
            // that FindExtensionByCLSID expects.
            var uid = new UIDClass();
            uid.Value = typeof(SelectionsManagerExtension).GUID.ToString("B");
            _manager = ArcGisUtils.Application.FindExtensionByCLSID(uid) as SelectionsManagerExtension;
            // A missing extension is logged at Info level only; null is returned and the next call
            // tries the lookup again.
            if (_manager == null)
            {
                Logging.Logger.Info("We can't find the Expression Selections Manager Extension");
            }
            return _manager;
        }

        /// <summary>
        /// Gets the selection extension items.
        /// </summary>
        /// <returns></returns>
        public static IList<SelectionExtensionItem> GetSelectionExtensionItems()
        {
            return GetSelectionsManagerExtension().Items;
        }

        /// <summary>
        /// Finds the layer by UID.
        /// </summary>
        /// <param name="mxDoc">The mx document.</param>
        /// <param name="layerUid">The layer uid.</param>
        /// <returns></returns>
        public static ILayer FindLayerByUID(IMxDocument mxDoc, string layerUid)
        {
            // Searches only the focus map's appropriate layers and compares UIDs with ==, so the
            // match is ordinal and case-sensitive; scanning also merges duplicate extensions on
            // each layer.
            foreach (var layer in GetAppropriateLayers(mxDoc))
            {
                var extension = FindLayerSelectionsExtension(layer);
                if (extension != null && extension.LayerUID == layerUid)
                {
                    return layer;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the layer by UID.
        /// </summary>
        /// <param name="layerUid">The layer uid.</param>
        /// <returns></returns>
        public static ActiveLayer FindLayerByUID(string layerUid)
        {
            // A null or empty UID returns null before the application document is touched.
            if (string.IsNullOrEmpty(layerUid))
            {
                return null;
            }
            // If the application document is not an IMxDocument, the cast gives null and
            // GetAppropriateLayers throws ArgumentNullException.
            foreach (var layer in GetAppropriateLayers(ArcGisUtils.Application.Document as IMxDocument))
            {
                var extension = FindLayerSelectionsExtension(layer);
                if (extension != null)
                {
                    if (extension.LayerUID == layerUid)
                    {
                        // Each successful call wraps the layer in a new ActiveLayer rather than
                        // reusing an earlier one.
                        var activeLayer = new ActiveLayer(layer);
                        return activeLayer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether [is layer has selection] [the specified active layer].
        /// </summary>
        /// <param name="activelayer">The active layer.</param>
        /// <returns></returns>
        public static bool IsLayerHasSelection(ActiveLayer activelayer)
        {
            // False when the wrapper or its layer is null, when the layer has no
            // IFeatureSelection, or when its selection set has zero rows.
            if (activelayer != null && activelayer.Layer != null)
            {
                var featureSelection = activelayer.Layer as IFeatureSelection;
                if (featureSelection != null && featureSelection.SelectionSet.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the appropriate layers.
        /// </summary>
        /// <param name="mxDocument">The mx document.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IFeatureLayer> GetAppropriateLayers(IMxDocument mxDocument)
        {
            if (mxDocument == null)
            {
                throw new ArgumentNullException("mxDocument");
            }

            // Only the focus map is searched; GetAllGoodLayers covers every map of the document.
            return GetGoodMapLayers(mxDocument.FocusMap);
        }

        /// <summary>
        /// Gets all layers.
        /// </summary>
        /// <param name="mxDocument">The mx document.</param>
        public static IEnumerable<IFeatureLayer> GetAllGoodLayers(IMxDocument mxDocument)
        {
            if (mxDocument == null)
            {
                throw new ArgumentNullException("mxDocument");
            }

            // Range reads Maps.Count now, but each map is fetched lazily, only when the returned
            // sequence is enumerated.
            var maps = Enumerable.Range(0, mxDocument.Maps.Count).Select(i => mxDocument.Maps[i]);
            // SelectMany flattens the per-map results in map order, so the layers of map 0 come
            // first.
            return maps.SelectMany(map => GetGoodMapLayers(map));
        }

        /// <summary>
        /// Gets the good map layers.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <returns></returns>
        public static IEnumerable<IFeatureLayer> GetGoodMapLayers(IMap map)
        {
            // The UID names the IFeatureLayer interface in braced form; GetLayers is called with
            // true and IsAppropriateLayer as a filter, and OfType keeps only items typed as
            // IFeatureLayer.
            var featureLayersUIDs = new UIDClass { Value = typeof(IFeatureLayer).GUID.ToString("B") };
            return map.GetLayers(featureLayersUIDs, true, IsAppropriateLayer).OfType<IFeatureLayer>();
        }

        /// <summary>
        /// Gets the appropriate active layers.
        /// </summary>
        /// <param name="xtDocument">The xt document.</param>
        /// <returns></returns>
        public static IEnumerable<ActiveLayer> GetAppropriateActiveLayers(IXtDocument xtDocument)
        {
            if (xtDocument == null)
            {
                throw new ArgumentNullException("xtDocument");
            }

            // A direct cast, so an OriginalObject that is not an IMxDocument throws
            // InvalidCastException here, whereas GetXtActiveLayers uses as and ends in
            // ArgumentNullException instead.
            var layers = GetAppropriateLayers((IMxDocument)xtDocument.OriginalObject);
            // The sequence is lazy: the map is searched and new ActiveLayer wrappers are built
            // each time the result is enumerated.
            return layers.Select(layer => new ActiveLayer(layer));
        }

        /// <summary>
        /// Gets the active layers.
        /// </summary>
        /// <param name="mxDocument">The mx document.</param>
        /// <returns></returns>
        public static ObservableCollection<ActiveLayer> GetActiveLayers(IMxDocument mxDocument)
        {
            if (mxDocument == null)
            {
                throw new ArgumentNullException("mxDocument");
            }

            var featureLayersUIDs = new UIDClass { Value = typeof(IFeatureLayer).GUID.ToString("B") };
            IEnumerable<IFeatureLayer> layers = GetAppropriateLayers(mxDocument);
            // Enumerated once into the collection, so the result is a snapshot of the focus map's
            // layers at call time.
            return new ObservableCollection<ActiveLayer>(layers.Select(fl => new ActiveLayer(fl)));
        }

        /// <summary>
        /// Gets the xt active layers.
        /// </summary>
        /// <param name="xtDocument">The xt document.</param>
        /// <returns></returns>
        public static ObservableCollection<ActiveLayer> GetXtActiveLayers(IXtDocument xtDocument)
        {
            if (xtDocument == null)
            {
                throw new ArgumentNullException("xtDocument");
            }

            var featureLayersUIDs = new UIDClass { Value = typeof(IFeatureLayer).GUID.ToString("B") };
            // With as, a non-IMxDocument OriginalObject becomes null and GetAppropriateLayers
            // throws ArgumentNullException.
            IEnumerable<IFeatureLayer> layers = GetAppropriateLayers(xtDocument.OriginalObject as IMxDocument);
            return new ObservableCollection<ActiveLayer>(layers.Select(fl => new ActiveLayer(fl)));
        }

        /// <summary>
        /// Gets the ixdavan extension helper.
        /// </summary>
        /// <value>
        /// The ixdavan extension helper.
        /// </value>
        public static IxdaVanExtensionHelper IxdaVanExtensionHelper
        {
            // Created on first access with the current application and cached in _soldeVik for
            // every later call.
            get { return _soldeVik ?? (_soldeVik = new IxdaVanExtensionHelper(ArcGisUtils.Application)); }
        }

        /// <summary>
        /// Activates the layer query selections.
        /// </summary>
        /// <param name="layerQueryItems">The layer query items.</param>
        /// <param name="doc">The document.</param>
        public static void ActivateLayerQuerySelections(IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument doc)
        {
            try
            {
                // Counts one activation; the finally block releases the statistics properties even
                // when the steps below throw.
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.ActivateSelection, 1);

                ((IMxDocument)doc.OriginalObject).FocusMap.ClearSelection();
                // Because the whole map selection was cleared just before, activation replaces the
                // selection instead of adding to it: afterwards only the features matched by these
                // queries are selected.
                AddQueriesToCurrentSelection(layerQueryItems, doc);
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Adds to selection.
        /// </summary>
        /// <param name="selectionUID">The selection UID.</param>
        /// <param name="selectionUIDs">The selection UI ds.</param>
        public static void AddToSelection(string selectionUID, IEnumerable<string> selectionUIDs)
        {
            // Forwards to the manager extension, which receives both the target selection UID and
            // the UIDs to add.
            GetSelectionsManagerExtension().AddToSelection(selectionUID, selectionUIDs);
        }

        /// <summary>
        /// Adds the queries To Current Selection.
        /// </summary>
        /// <param name="layerQueryItems">The layer query items.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void AddQueriesToCurrentSelection(IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument doc)
        {
            try
            {
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.ActivateSelection, 1);

                // Checked inside the try so the statistics properties are still released when this
                // throws.
                if (layerQueryItems == null)
                {
                    throw new ArgumentNullException("selectionQueries");
                }

                // Without a valid license or with the helper disabled, the method returns without
                // touching any layer.
                if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }

                var mxDocument = (IMxDocument)doc.OriginalObject;
                foreach (LayerQueryItem layerQueryItem in layerQueryItems)
                {
                    // This assumes each item's layer supports IFeatureSelection, since the result
                    // is used without a null check.
                    IFeatureSelection featureSelection = layerQueryItem.Layer as IFeatureSelection;
                    // The refresh covers only the geo-selection phase for this layer and runs
                    // before the selection changes, so the area of the old selection is redrawn.
                    mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
                    // An empty expression is skipped, since an empty where clause would match
                    // every feature; Add keeps features that are already selected.
                    if (!String.IsNullOrEmpty(layerQueryItem.QueryItem.Expression))
                    {
                        featureSelection.SelectFeatures(new QueryFilterClass { WhereClause = layerQueryItem.QueryItem.Expression }, esriSelectionResultEnum.esriSelectionResultAdd, false);
                    }
                    // The stored IDs are added after the expression results, so the layer ends
                    // with its previous selection plus the expression matches plus the stored IDs;
                    // IDs already present stay selected once.
                    int[] featuresIds = layerQueryItem.QueryItem.FeatureIDs.ToArray();
                    GeoDatabaseBridge.AddList(featureSelection.SelectionSet, ref featuresIds);
                    // The set was edited directly through the bridge, so the layer is told its
                    // selection changed so that listeners see the new rows.
                    featureSelection.SelectionChanged();
                }
                ((IDocumentDirty)mxDocument).SetDirty();
                // One full redraw after all layers were updated, rather than one per layer.
                mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Exports the layer query feature to a existing or new feature class.
        /// </summary>
        /// <param name="layerQueryItem">The layer query item.</param>
        public static void ExportToDataset(LayerQueryItem layerQueryItem)
        {
            if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
            // A layer whose display table is not a feature class cannot be exported this way, so
            // the method quietly returns.
            var featureClass = ((layerQueryItem.Layer as IDisplayTable).DisplayTable as IFeatureClass);
            if (featureClass == null)
            {
                return;
            }

            GxDialogProvider dialog = new GxDialogProvider
            {
                ButtonText = Resources.ResourceText143,
                Title = Resources.ResourceText173,
                Multiselect = false,
            };
            // The defaults are cleared so the dialog shows only the three feature class filters
            // added next, the first one with true.
            dialog.Filters.RemoveAllFilters();
            dialog.Filters.AddFilter(new FeatureClassFilter(), true);
            dialog.Filters.AddFilter(new ShapefileFilter(), false);
            dialog.Filters.AddFilter(new SdeFeatureClassFilter(), false);

            var iobject = new GxDatasetSaveResult();
            var parent = Win32Window.From(ArcGisUtils.Application);

            // A cancelled dialog ends the export with nothing written.
            if (dialog.ShowSaveDialog(parent, iobject, "") == false)
            {
                return;
            }

            // Overwriting an existing object is refused with a warning box; a result without a
            // workspace is dropped silently.
            if (iobject.ReplacingObject)
            {
                MessageBox.Show(parent, Resources.ResourceString17, Resources.LocalizedString336, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            else if (iobject.Workspace == null)
            {
                return;
            }

            // The output is described by a name object: trimmed name, target workspace name and,
            // when one was chosen, the feature dataset name.
            FeatureClassNameClass pFCName = new FeatureClassNameClass();
            pFCName.Name = iobject.Name.Trim();

            IDataset inDataset = (IDataset)iobject.Workspace;
            pFCName.WorkspaceName = inDataset.FullName as IWorkspaceName;

            if ((iobject.FeatureDataset != null))
            {
                pFCName.FeatureDatasetName = iobject.FeatureDataset.FullName as IDatasetName;
            }


            // The selection set comes from the layer object returned by CopyPersistStream, not
            // from layerQueryItem.Layer itself.
            var pSSelection = ((IFeatureSelection)(ArcGisExtensions.CopyPersistStream((IPersistStream)layerQueryItem.Layer) as IFeatureLayer)).SelectionSet;
            int[] selectedIds = pSSelection.IDs.AsEnumerable().ToArray();
            // Every currently selected ID is removed first, so the set holds only this query's
            // features when the export runs.
            GeoDatabaseBridge.RemoveList(pSSelection, ref selectedIds);

            // Union removes duplicates. Example: stored IDs {3, 5} and expression hits {5, 8} give
            // {3, 5, 8}.
            int[] featuresIds = layerQueryItem.QueryItem.FeatureIDs.Union(GetFeatureIDsByQuery_(featureClass, layerQueryItem.QueryItem.Expression)).ToArray();
            GeoDatabaseBridge.AddList(pSSelection, ref featuresIds);

            ExportOperation pExportOperation = new ESRI.ArcGIS.GeoDatabaseUI.ExportOperationClass();
            IDataset inputDataset = (IDataset)(layerQueryItem.Layer as IDisplayTable).DisplayTable;
            // Passing the selection set limits the export to those rows; the application window
            // handle, narrowed to Int32, serves as the parent window.
            pExportOperation.ExportFeatureClass(inputDataset.FullName as IDatasetName, null, pSSelection, null, pFCName, parent.Handle.ToInt32());
        }

        /// <summary>
        /// Creates the new layer by selection.
        /// </summary>
        /// <param name="layerQueryItem">The layer query item.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void CreateLayer(LayerQueryItem layerQueryItem, IXtDocument doc)
        {
            if (layerQueryItem == null)
            {
                throw new ArgumentNullException("layerQueryItem");
            }

            // The braces only scope the null check; the cast itself throws if OriginalObject is
            // some other type.
            IMxDocument mxDocument = (IMxDocument)doc.OriginalObject;
            {
                if (mxDocument == null)
                {
                    throw new ArgumentNullException("mxDocument");
                }
            }

            if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
            {
                return;
            }

            // A missing layer or a non-feature-class source makes the method return without adding
            // anything.
            ILayer layer = layerQueryItem.Layer;
            if (layer == null)
            {
                return;
            }

            var featureClass = ((layer as IDisplayTable).DisplayTable as IFeatureClass);
            if (featureClass == null)
            {
                return;
            }
            // Candidate names are checked case-insensitively against every feature layer name in
            // the focus map, with GetLayers called with true.
            string name = GenerateNextName(mxDocument.FocusMap.GetLayers(UIDs.FeatureLayer, true).Select(fl => fl.Name), layer.Name + Resources.ResourceText153);

            IFeatureLayer pNewLayer = null;

            // The new layer is built from the object returned by CopyPersistStream, so the
            // selection edits below act on that object's selection set.
            IFeatureLayer featureLayer = ArcGisExtensions.CopyPersistStream((IPersistStream)layer) as IFeatureLayer;

            //Selections
            var pSSelection = ((IFeatureSelection)featureLayer).SelectionSet;
            int[] ids = pSSelection.IDs.AsEnumerable().ToArray();
            // The copy's selection is emptied first so that only this query's features define the
            // new layer.
            GeoDatabaseBridge.RemoveList(pSSelection, ref ids);
            // Example: stored IDs {2, 4} and expression hits {4, 6} give the selection {2, 4, 6}.
            int[] featuresIds = layerQueryItem.QueryItem.FeatureIDs.Union(GetFeatureIDsByQuery_(featureClass, layerQueryItem.QueryItem.Expression)).ToArray();

            GeoDatabaseBridge.AddList(pSSelection, ref featuresIds);

            // With true, the selection layer is built from the selection set just prepared; no
            // join tables and no extra expression are passed.
            pNewLayer = ((IFeatureLayerDefinition2)featureLayer).CreateSelectionLayer(name, true, string.Empty, string.Empty);

            // In data view the activated view is the map itself; in layout view it is not an IMap,
            // so the layer goes to the focus map instead.
            if (mxDocument.ActivatedView is IMap)
            {
                ((IMap)mxDocument.ActivatedView).AddLayer(pNewLayer);
            }
            else
            {
                mxDocument.FocusMap.AddLayer(pNewLayer);
            }

            mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
        }

        /// <summary>
        /// Creates the selection.
        /// </summary>
        /// <param name="selectionName">Name of the selection.</param>
        /// <param name="queriesIDs">The queries I ds.</param>
        /// <returns></returns>
        public static SelectionExtensionItem CreateSelection(string selectionName, IEnumerable<string> queriesIDs)
        {
            // Returns null instead of throwing when the manager extension cannot be found.
            var ext = GetSelectionsManagerExtension();
            if (ext != null)
            {
                return ext.Add(selectionName, queriesIDs);
            }
            return null;
        }

        /// <summary>
        /// Creates the selection queries from current layers.
        /// </summary>
        /// <param name="layers">The layers.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<string> CreateSelectionQueriesFromCurrentLayers(IEnumerable<ActiveLayer> layers)
        {
            // Without a valid license or with the helper disabled, an empty list is returned and
            // no layer is changed.
            var selectionQueriesIDs = new List<string>();
            if (License.TimeLimitedLicense.Check() && IxdaVanExtensionHelper.Enabled)
            {
                var changed = false;
                // Only IFeatureLayer objects are considered; other layer types in the input are
                // skipped.
                foreach (IFeatureLayer layer in layers.Select(x => x.Layer).OfType<IFeatureLayer>())
                {
                    IFeatureSelection featureSelection = layer as IFeatureSelection;
                    // Layers with nothing selected add no query, so one UID is returned per layer
                    // that has a selection.
                    if (featureSelection.SelectionSet.Count > 0)
                    {
                        // This may attach a new extension to the layer, which is one reason the
                        // document is marked dirty afterwards.
                        var layerExtension = GetLayerSelectionsExtension(layer);
                        layerExtension.GetSelectionQueries();
                        var selectionQueryItem = layerExtension.CreateSelectionQueryItem();
                        // The new query stores the current selection as explicit IDs with no
                        // expression; its count is the selection set's row count.
                        selectionQueryItem.AddListIDs(featureSelection.SelectionSet.IDs.AsEnumerable());
                        selectionQueryItem.FeaturesCount = featureSelection.SelectionSet.Count;
                        // The caller receives the new query UIDs in layer order, for example to
                        // group them with CreateSelection.
                        selectionQueriesIDs.Add(selectionQueryItem.UID);
                        changed = true;
                    }
                }
                // The document is marked dirty only when at least one query was created.
                if (changed)
                {
                    SetDocumentDirty();
                }
            }
            return selectionQueriesIDs;
        }

        /// <summary>
        /// Deactivates the layer queries.
        /// </summary>
        /// <param name="layerQueryItems"></param>
        /// <param name="doc">The document.</param>
        public static void DeactivateLayerQueries(IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument doc)
        {
            try
            {
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.DeactivateSelection, 1);

                if (layerQueryItems == null)
                {
                    // Thrown inside the try so the statistics release in finally still runs.
                    throw new ArgumentNullException("selectionQueries");
                }

                IMxDocument mxDocument = (IMxDocument)doc.OriginalObject;
                {
                    if (mxDocument == null)
                    {
                        throw new ArgumentNullException("mxDocument");
                    }
                }

                // Without a license or with the helper disabled, nothing is deselected.
                if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }

                foreach (LayerQueryItem layerQueryItem in layerQueryItems)
                {
                    IFeatureSelection featureSelection = (layerQueryItem.Layer as IFeatureSelection);
                    mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
                    if (!String.IsNullOrEmpty(layerQueryItem.QueryItem.Expression))
                    {
                        // Subtract removes every feature the expression matches, even ones
                        // selected by other means. Example: selection {1, 2, 3} with expression
                        // hits {2} and stored IDs {3} leaves {1}.
                        featureSelection.SelectFeatures(new QueryFilterClass { WhereClause = layerQueryItem.QueryItem.Expression }, esriSelectionResultEnum.esriSelectionResultSubtract, false);
                    }
                    int[] featuresIds = layerQueryItem.QueryItem.FeatureIDs.ToArray();
                    // The stored IDs are removed directly from the selection set, which is why
                    // SelectionChanged is raised next.
                    GeoDatabaseBridge.RemoveList(featureSelection.SelectionSet, ref featuresIds);
                    featureSelection.SelectionChanged();
                }
                // SetDocumentDirty marks the application's current document, not the mxDocument
                // obtained above.
                SetDocumentDirty();
                mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Pans to query items.
        /// </summary>
        /// <param name="layerQueryItems">The layer query items.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">mxDocument</exception>
        public static void PanToQueryItems(IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument doc)
        {
            try
            {
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.PanSelection, 1);

                if (layerQueryItems == null)
                {
                    throw new ArgumentNullException("selectionQueries");
                }

                IMxDocument mxDocument = (IMxDocument)doc.OriginalObject;
                {
                    if (mxDocument == null)
                    {
                        throw new ArgumentNullException("mxDocument");
                    }
                }

                if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }
                // Stays null until an item returns an extent; the first extent becomes the
                // accumulator and each later one is merged into it with Union.
                IEnvelope envelope = null;
                foreach (LayerQueryItem layerQueryItem in layerQueryItems)
                {
                    var ext = layerQueryItem.GetExtent();
                    if (ext != null)
                    {
                        if (envelope == null)
                        {
                            envelope = ext;
                        }
                        else
                        {
                            envelope.Union(ext);
                        }
                    }
                }
                // An absent or empty envelope leaves the view unchanged; PanTo moves to the
                // envelope without changing the scale.
                if (!GeometryUtils.IsNullOrEmpty(envelope))
                {
                    mxDocument.ActiveView.PanTo(envelope);
                }
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Refreshes the selection.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <param name="xtDocument">The xt document.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void RefreshSelection(SelectionExtensionItem selection, IXtDocument xtDocument)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            var ext = selection;
            var changed = false;
            // Only the UID of the passed selection is used, matched without regard to case, to
            // fetch the stored selection.
            var currentSelection = GetSelectionsManagerExtension().Items.FirstOrDefault(item => string.Equals(item.UID, ext.UID, StringComparison.InvariantCultureIgnoreCase));
            // Items are rebuilt from the stored selection against the focus map's current layers.
            ObservableCollection<LayerQueryItem> queryItems = GetLayersQueryItems(currentSelection, GetXtActiveLayers(xtDocument));

            // The loop runs backwards so RemoveAt(i) does not shift items that have not been
            // visited yet.
            for (int i = queryItems.Count - 1; i >= 0; i--)
            {
                var item = queryItems[i];
                var pathCount = item.QueryItem.FeaturesCount;
                // UpdateLayerQueryInfo returns -1 when the layer has no feature class, 0 when no
                // feature matches any more, and the matched count otherwise.
                var count = UpdateLayerQueryInfo(item);
                if (count == 0)
                {
                    // A query with no remaining features is dropped from its layer extension, from
                    // the stored selection and from the local list.
                    RemoveQueryFromLayerExtension(item);
                    currentSelection.RemoveLayerSelByID(item.QueryItem.UID);
                    queryItems.RemoveAt(i);
                }
                else
                {
                    if (count != -1)
                    {
                        if (count != pathCount)
                        {
                            queryItems.RemoveAt(i);
                            queryItems.Insert(i, item);
                        }
                    }
                }
            }

            if (changed)
            {
                SetDocumentDirty();
            }
        }

        /// <summary>
        /// Removes the query from layer extension.
        /// </summary>
        /// <param name="layerQueryItem">The layer query item.</param>
        public static void RemoveQueryFromLayerExtension(LayerQueryItem layerQueryItem)
        {
            // Scans from the last extension backwards and stops at the first
            // LayerSelectionsExtension found, so only that one extension is changed.
            var layerExtensions = layerQueryItem.Layer as ILayerExtensions;
            for (int q = layerExtensions.ExtensionCount - 1; q >= 0; q--)
            {
                var extensionSelections = layerExtensions.get_Extension(q) as LayerSelectionsExtension;
                if (extensionSelections != null)
                {
                    extensionSelections.Remove(layerQueryItem.QueryItem.UID);

                    // An extension left with no queries is detached, so the layer has none until
                    // GetLayerSelectionsExtension attaches a new one.
                    if (extensionSelections.QueriesCount == 0)
                    {
                        layerExtensions.RemoveExtension(q);
                    }
                    // Returning right after RemoveExtension means the index q is never used again
                    // after the list has shifted.
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the layer query information.
        /// </summary>
        /// <param name="layerQueryItem">The layer query item.</param>
        public static int UpdateLayerQueryInfo(LayerQueryItem layerQueryItem)
        {
            // -1 signals that the layer's source is not a feature class and nothing could be
            // checked; the item is left unchanged.
            var featureClass = ((layerQueryItem.Layer as IDisplayTable).DisplayTable as IFeatureClass);
            if (featureClass == null)
            {
                return -1;
            }
            // Keeps only the stored IDs whose features still exist in the class, so deleted
            // features drop out.
            var existingIds = GetExistingFeatureIDs(featureClass, layerQueryItem.QueryItem.FeatureIDs);
            IEnumerable<int> ids = GetFeatureIDsByQuery_(featureClass, layerQueryItem.QueryItem.Expression);
            // Example: stored IDs {1, 2, 3} with feature 3 deleted, and expression hits {2, 7}:
            // existing {1, 2}, union {1, 2, 7}, count 3.
            int count = existingIds.Union(ids).Count();
            // When the count matches the stored FeaturesCount, nothing is rewritten.
            if (count == layerQueryItem.QueryItem.FeaturesCount)
            {
                return count;
            }
            // At zero the item is left as it is; RefreshSelection removes such queries.
            if (count != 0)
            {
                // The stored ID list is replaced by the surviving IDs; the expression hits are not
                // stored, since they are found again by query.
                layerQueryItem.QueryItem.ClearFeaturesIDs();
                layerQueryItem.QueryItem.AddListIDs(existingIds);
                // FeaturesCount is set to the number of surviving stored IDs plus the number of
                // expression hits.
                layerQueryItem.QueryItem.FeaturesCount = existingIds.Count() + ids.Count();
            }
            return count;
        }

        /// <summary>
        /// Removes the query.
        /// </summary>
        /// <param name="layerQueryItem">The layer query item.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void RemoveQuery(LayerQueryItem layerQueryItem, IXtDocument doc)
        {
            if (layerQueryItem == null)
            {
                throw new ArgumentNullException("layerQueryItem");
            }

            // Without a license or with the helper disabled, the query stays in place.
            if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
            // Only the saved query is removed; the map's current feature selection is not changed
            // here.
            RemoveQueryFromSelection(layerQueryItem);
            IMxDocument mxDocument = (IMxDocument)doc.OriginalObject;
            ((IDocumentDirty)mxDocument).SetDirty();
            mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
        }

        private static void RemoveQueryFromSelection(LayerQueryItem layerQueryItem)
        {
            if (layerQueryItem == null)
            {
                return;
            }
            RemoveQueryFromLayerExtension(layerQueryItem);
            // Only the first selection holding this query UID is updated.
            var selection = GetParentSelectionForQuery(layerQueryItem);
            if (selection != null)
            {
                selection.RemoveLayerSelByID(layerQueryItem.QueryItem.UID);
                // A selection left with no query UIDs is deleted from the manager.
                if (selection.LayersSelIDs.Count == 0)
                {
                    GetSelectionsManagerExtension().Remove(selection.UID);
                }
            }
        }

        /// <summary>
        /// Gets the parent selection for query.
        /// </summary>
        /// <param name="layerQuery">The layer query.</param>
        /// <returns></returns>
        public static SelectionExtensionItem GetParentSelectionForQuery(LayerQueryItem layerQuery)
        {
            foreach (var selection in GetSelectionExtensionItems())
            {
                // UIDs are compared ordinally without regard to case; the first selection listing
                // the UID wins.
                if (selection.LayersSelIDs.Any(id => String.Equals(id, layerQuery.QueryItem.UID, StringComparison.OrdinalIgnoreCase)))
                {
                    return selection;
                }
            }
            return null;
        }
        /// <summary>
        /// Removes the selection.
        /// </summary>
        /// <param name="selectionExtensionItem">The selection extension item.</param>
        /// <param name="layerQueryItems">The layer query items.</param>
        /// <param name="xtDocument">The xt document.</param>
        /// <exception cref="System.ArgumentNullException">selectionExtensionItem</exception>
        public static void RemoveSelection(SelectionExtensionItem selectionExtensionItem, IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument xtDocument)
        {
            if (selectionExtensionItem == null)
            {
                throw new ArgumentNullException("selectionExtensionItem");
            }
            if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
            // Each listed query is removed from its layer and from this selection; queries not in
            // the list stay in the selection.
            foreach (LayerQueryItem layerQueryItem in layerQueryItems)
            {
                RemoveQueryFromLayerExtension(layerQueryItem);
                selectionExtensionItem.RemoveLayerSelByID(layerQueryItem.QueryItem.UID);
            }
            // The selection itself is deleted only once no query UIDs remain in it.
            if (selectionExtensionItem.LayersSelIDs.Count == 0)
            {

                GetSelectionsManagerExtension().Remove(selectionExtensionItem.UID);
            }
            IMxDocument mxDocument = (IMxDocument)xtDocument.OriginalObject;
            ((IDocumentDirty)mxDocument).SetDirty();
            mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
        }

        /// <summary>
        /// Selects the queries from current selection.
        /// </summary>
        /// <param name="layerQueriesItems">The layer queries items.</param>
        /// <param name="xtDocument">The xt document.</param>
        public static void SelectQueriesFromCurrentSelection(IEnumerable<LayerQueryItem> layerQueriesItems, IXtDocument xtDocument)
        {
            try
            {
                // No license check is made here, unlike the other selection actions.
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.SelectFromSelection, 1);
                // Count() enumerates the items once before the foreach enumerates them again.
                if ((layerQueriesItems != null)
                    && (layerQueriesItems.Count() > 0))
                {
                    IMxDocument mxDocument = (IMxDocument)xtDocument.OriginalObject;
                    foreach (LayerQueryItem layerQueryItem in layerQueriesItems)
                    {
                        IFeatureClass featureClass = ((layerQueryItem.Layer as IDisplayTable).DisplayTable as IFeatureClass);
                        IFeatureSelection featureSelection = layerQueryItem.Layer as IFeatureSelection;
                        mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
                        if (featureClass == null)
                        {
                            // Thrown inside the loop, so items handled before this one keep their
                            // changed selection; finally still releases the statistics.
                            throw new ArgumentNullException("feautureClass");
                        }

                        // The query's features are its stored IDs plus the current expression
                        // hits.
                        IEnumerable<int> ids = layerQueryItem.QueryItem.FeatureIDs.Union(GetFeatureIDsByQuery_(featureClass, layerQueryItem.QueryItem.Expression));

                        // The intersection is taken before Clear, because Clear empties the
                        // selection set. Example: selection {1, 4, 9}, stored {4} and hits {9, 12}
                        // keep {4, 9}.
                        int[] featuresIds = featureSelection.SelectionSet.IDs.AsEnumerable().Where(id => ids.Contains(id)).ToArray();

                        // After clearing, only the intersected IDs are put back.
                        featureSelection.Clear();

                        GeoDatabaseBridge.AddList(featureSelection.SelectionSet, ref featuresIds);
                        featureSelection.SelectionChanged();
                    }
                }
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Zooms to query items.
        /// </summary>
        /// <param name="layerQueryItems">The layer query items.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">mxDocument</exception>
        public static void ZoomToQueryItems(IEnumerable<LayerQueryItem> layerQueryItems, IXtDocument doc)
        {
            try
            {
                StatisticsRegistry.IncrementValue("Selections", StatisticsPropertyType.ZoomSelection, 1);

                if (layerQueryItems == null)
                {
                    throw new ArgumentNullException("selectionQueries");
                }

                IMxDocument mxDocument = (IMxDocument)doc.OriginalObject;
                {
                    if (mxDocument == null)
                    {
                        throw new ArgumentNullException("mxDocument");
                    }
                }

                if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }

                // Built the same way as in PanToQueryItems; the first non-null extent is the
                // accumulator for the rest.
                IEnvelope envelope = null;
                foreach (LayerQueryItem layerQueryItem in layerQueryItems)
                {
                    var ext = layerQueryItem.GetExtent();
                    if (ext != null)
                    {
                        if (envelope == null)
                        {
                            envelope = ext;
                        }
                        else
                        {
                            envelope.Union(ext);
                        }
                    }
                }
                // ZoomTo is called with true when the envelope exists and is not empty.
                if (!GeometryUtils.IsNullOrEmpty(envelope))
                {
                    mxDocument.ActiveView.ZoomTo(envelope, true);
                }
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("Selections", false);
            }
        }

        /// <summary>
        /// Unites the selection.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <param name="xtDocument">The xt document.</param>
        public static void UniteSelection(SelectionExtensionItem selection, IXtDocument xtDocument)
        {
            if (!License.TimeLimitedLicense.Check() || !IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
        }

        public static System.Collections.Generic.IEnumerable<int> GetFeatureIDsByQuery(this ActiveLayer activeLayer, string expression)
        {
            // A layer whose display table is not a feature class yields null here, and the helper
            // then returns an empty list.
            var featureClass = ((activeLayer.Layer as IDisplayTable).DisplayTable as IFeatureClass);
            return GetFeatureIDsByQuery_(featureClass, expression);
        }

        public static System.Collections.Generic.IEnumerable<int> GetSelectionSetIds(this ActiveLayer layer)
        {
            // Read from the layer's live selection set and returned as an enumerable of IDs.
            return (layer.Layer as IFeatureSelection).SelectionSet.IDs.AsEnumerable();
        }

        public static IEnumerable<int> GetFeatureIDsByQuery_(IFeatureClass featureClass, string expression)
        {
            var list = new List<int>();
            // No search runs for a null class or an empty expression, since an empty where clause
            // would return every feature; in both cases the result is empty.
            var cursor = featureClass != null && !string.IsNullOrEmpty(expression) ?
                                featureClass.Search(new QueryFilterClass { WhereClause = expression }, true)
                                : null;

            if (cursor != null)
            {
                try
                {
                    IFeature pFeature;
                    while ((pFeature = cursor.NextFeature()) != null)
                    {
                        list.Add(pFeature.OID);
                    }
                }
                finally
                {
                    // Releasing the COM cursor right away frees its database resources instead of
                    // leaving them until the garbage collector finalizes it.
                    Marshal.ReleaseComObject(cursor);
                }
            }
            return list;
        }

        public static IEnumerable<int> GetExistingFeatureIDs(this IFeatureClass featureClass, IEnumerable<int> ids)
        {
            // GetFeatures takes the IDs as a ref array, so the sequence is copied into one first.
            int[] featuresIds = ids.ToArray();
            IFeatureCursor featClassOrFeatClassCursor = featureClass != null ?
                 (new ESRI.ArcGIS.Geodatabase.GeoDatabaseHelperClass() as IGeoDatabaseBridge2).GetFeatures(featureClass, ref featuresIds, true) :
                                                       null;
            List<int> list = new List<int>();
            // A null feature class gives no cursor and an empty list.
            if (featClassOrFeatClassCursor != null)
            {
                try
                {
                    IFeature pFeature;
                    while ((pFeature = featClassOrFeatClassCursor.NextFeature()) != null)
                    {
                        list.Add(pFeature.OID);
                    }
                }
                finally
                {
                    // The cursor is released in finally so it is freed even if reading a feature
                    // throws.
                    Marshal.ReleaseComObject(featClassOrFeatClassCursor);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the geo database bridge2.
        /// </summary>
        /// <value>
        /// The geo database bridge2.
        /// </value>
        private static IGeoDatabaseBridge2 GeoDatabaseBridge
        {
            get
            {
                // Created once from the COM class ID of GeoDatabaseHelperClass and cached in
                // _geoDatabaseBridge2.
                return _geoDatabaseBridge2 ?? (_geoDatabaseBridge2 = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID)));
            }
        }
        /// <summary>
        /// Determines whether [is appropriate layer] [the specified layer].
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static bool IsAppropriateLayer(ILayer layer)
        {
            var selectionLayer = layer as IFeatureSelection;
            // The && order matters: the cast to IFeatureLayer only runs after both interface
            // checks pass, and layers whose feature class is null are excluded.
            return selectionLayer != null && layer is ILayerExtensions && ((IFeatureLayer)layer).FeatureClass != null;
        }
        /// <summary>
        /// Determines whether [is appropriate active layer] [the specified layer].
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static bool IsAppropriateActiveLayer(ActiveLayer layer)
        {
            // Applies the same test to the wrapped ILayer.
            return IsAppropriateLayer(layer.Layer);
        }

        /// <summary>
        /// Generates the next layer query item name
        /// </summary>
        /// <param name="layerExtensionSelectionQueries">The layer extension selection queries.</param>
        /// <param name="prefixName">Name of the prefix.</param>
        /// <returns></returns>
        public static string GenerateNextName(IEnumerable<string> layerExtensionSelectionQueries, string prefixName)
        {
            // The resource text is used as a format string with the counter as argument {0}.
            var nameFormat = prefixName + Resources.ResourceText153;
            string nextName;
            int i = 1;
            // The counter starts at 1 and rises until a formatted name matches none of the
            // existing names, compared without regard to case. Example: if the names for 1 and 2
            // exist, the name for 3 is returned.
            do
            {
                nextName = string.Format(nameFormat, i);
                i++;
            } while (layerExtensionSelectionQueries.Any(name => string.Equals(name, nextName, StringComparison.InvariantCultureIgnoreCase)));
            return nextName;
        }

        /// <summary>
        /// Sets the document dirty.
        /// </summary>
        public static void SetDocumentDirty()
        {
            // Uses the application's current document rather than any document the caller holds;
            // if it is not IDocumentDirty, nothing happens.
            var mxDocument = ArcGisUtils.Application.Document as IDocumentDirty;
            if (mxDocument != null)
            {
                mxDocument.SetDirty();
            }
        }

        /// <summary>
        /// Gives the layer selections extension a new UID and clears its queries when another layer shares the same UID.
        /// </summary>
        /// <param name="activeLayer">The active layer.</param>
        /// <param name="xtDocument">The xt document.</param>
        public static void UpdateLayerExtension(ActiveLayer activeLayer, IXtDocument xtDocument)
        {
            // Does nothing when the layer has no selections extension.
            var layerSelections = FindLayerSelectionsExtension(activeLayer.Layer);
            if (layerSelections == null)
            {
                return;
            }

            // Counts matching layers across every map, not just the focus map, and the count
            // includes the layer itself; scanning also merges duplicate extensions on each layer.
            var sameUidLayersCount = GetAllGoodLayers((IMxDocument)xtDocument.OriginalObject).Count(featureLayer =>
            {
                var extension = FindLayerSelectionsExtension(featureLayer);
                return extension != null && extension.LayerUID.Equals(layerSelections.LayerUID, StringComparison.OrdinalIgnoreCase);
            });
            // A count of 1 means only this layer carries the UID, so nothing changes.
            if (sameUidLayersCount <= 1)
            {
                return;
            }

            // A new braced GUID gives the layer its own identity, and Clear empties its queries so
            // that none are shared with the other layer.
            layerSelections.LayerUID = Guid.NewGuid().ToString("B");
            layerSelections.Clear();
        }
    }
}
