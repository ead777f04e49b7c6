/*
 * Keeps an in-memory list of named selection sets, each holding a UID and the UIDs of per-layer
 * selection queries, and persists that list in the map document through IPersistVariant. Save and
 * Load share one stream layout that both must keep in step: a tag of 1, the item count, then for
 * each item its name, its UID, a layer-id count and that many ids. When a selection change or view
 * replacement arrives from the document event bridge, the list is cleared and SelectionsCleared is
 * raised, except for the first such event after a Load, which is skipped so that freshly loaded
 * items survive. Callers add items, extend them from a layer's current feature selection, and
 * remove them by UID.
 */
namespace BriteTra.Selections
{
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Logging;

    /// <summary>
    /// The COM attributes register the extension under a fixed GUID; the persistence ID below is
    /// built from this same GUID.
    /// </summary>
    [ComVisible(true)]
    [Guid("6602E851-3F7C-4D7B-A5E6-427E742B78CC")]
    [ProgId("BriteTra.Selections.SelectionsManagerExtension")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class SelectionsManagerExtension : SoldeVik.Common.Extensions.SoldeVikBaseExtension, IPersistVariant 
    {
        /// <summary>
        /// Set by Load and reset by the next clearing event, so the event that follows a document
        /// load leaves the loaded items in place.
        /// </summary>
        private bool _HasLoadedItems;

        private IxdaVan.DocumentEventBridge _LayerManager;
        /// <summary>
        /// Load replaces this list with a new instance, so a reference taken earlier through Items
        /// no longer tracks the stored items after a load.
        /// </summary>
        private List<SelectionExtensionItem> _SelectionItems = new List<SelectionExtensionItem>();

        public SelectionsManagerExtension() : base()
        {
        }

        public override string Name
        {
            get
            {
                return "IxdaVan Selections Manager";
            }
        }

        public override void Shutdown()
        {
            try
            {
                // Any failure here, including an unset bridge, is logged, and the shutdown message
                // is still written afterwards.
                IxdaVan.DocumentEventBridge mgr1 = this._LayerManager;

                //Remove Event Handler
                mgr1.SelectionChanged -= new IxdaVan.ItemRaiser(this.BootstrapLayers);
                mgr1.ViewReplaced -= new IxdaVan.ItemTrigger(this.BootstrapLayers);
                mgr1.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, this.Name + " shutdown failed.");
            }

            Logger.Info("{0} Shutdown", this.Name);
        }

        private void BootstrapLayers()
        {
            try
            {
                // If the document is not an IMxDocument, the bridge keeps whatever document it had
                // before, but the handlers are still attached.
                IMxDocument mxDocument = Application.Document as IMxDocument;
                if (mxDocument != null)
                {
                    this._LayerManager.SetDocument(mxDocument);
                }

                // Each handler is removed before it is added, so calling this more than once
                // leaves exactly one subscription per event.
                this._LayerManager.SelectionChanged -= new IxdaVan.ItemRaiser(this.BootstrapLayers);
                this._LayerManager.ViewReplaced -= new IxdaVan.ItemTrigger(this.BootstrapLayers);
                this._LayerManager.SelectionChanged += new IxdaVan.ItemRaiser(this.BootstrapLayers);
                this._LayerManager.ViewReplaced += new IxdaVan.ItemTrigger(this.BootstrapLayers);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, this.Name + " bootstrapping layers failed.");
            }
        }

        private void BootstrapLayers(object sender)
        {
            HandleClearSelection();
        }

        private void HandleClearSelection()
        {
            // Example: Load sets the flag to true, so the first event keeps the items and resets
            // the flag; the second event empties the list and raises SelectionsCleared.
            if (!this._HasLoadedItems)
            {
                this._SelectionItems.Clear();

                if (this.SelectionsCleared != null)
                {
                    this.SelectionsCleared(this, null);
                }
            }

            this._HasLoadedItems = false;
        }

        #region Custom Events
        /// <summary>
        /// Raised with null event arguments, and only from the event-driven clearing; Clear does
        /// not raise it.
        /// </summary>
        public event EventHandler SelectionsCleared;
        #endregion

        #region IPersistVariant
        UID IPersistVariant.ID
        {
            get
            {
                // The "B" format gives the GUID in braces, matching the class's Guid attribute.
                return new UIDClass() { Value = GetType().GUID.ToString("B") };
            }
        }

        void IPersistVariant.Load(IVariantStream stream)
        {
            Logger.Info("Loading {0} persistence...", this.Name);

            try
            {
                // A first value other than 1 leaves the current list unchanged, apart from setting
                // the loaded flag.
                if ((int)stream.Read() == 1) //Tag
                {
                    int count = (int)stream.Read();
                    this._SelectionItems = new List<SelectionExtensionItem>();
                    for (int i = 0; i < count; i++)
                    {
                        // The read order of name, UID, count and ids mirrors Save exactly; reading
                        // them in another order would misalign every later value.
                        SelectionExtensionItem lclSEI = new SelectionExtensionItem(stream.Read() as string);
                        int layerFieldIndex = 0;
                        int layerFieldCount = 0;
                        string layerName = null;

                        //Layer Selection Sets
                        lclSEI.UID = stream.Read() as string;
                        layerFieldCount = (int)stream.Read();
                        for (; layerFieldIndex < layerFieldCount; layerFieldIndex++)
                        {
                            layerName = stream.Read() as string;
                            lclSEI.AddLayersSelID(layerName);
                        }

                        this._SelectionItems.Add(lclSEI);
                    }
                }
            }
            catch (Exception ex)
            {
                //Trace
                Trace.WriteLine(ex);
                Logger.Error(ex, "Failed to load {0} persistence.", this.Name);
            }
            finally
            {
                // The flag is set even when loading fails partway through, so the next clearing
                // event is still skipped, and any items read before the failure are lost because
                // the list was already replaced.
                this._HasLoadedItems = true;

                //Release Memory
                Marshal.ReleaseComObject(stream);
            }

            Logger.Info("Finished loading {0} persistence...", this.Name);
        }

        void IPersistVariant.Save(IVariantStream stream)
        {
            Logger.Info("Saving {0} persistence...", this.Name);

            try
            {
                // The tag of 1 is what Load checks before it reads anything else.
                stream.Write(1); //Tag
                stream.Write(this._SelectionItems.Count);

                for (int i = 0; i < this._SelectionItems.Count; i++)
                {
                    // The id count is written ahead of the ids so that Load knows how many strings
                    // to read.
                    int layerFieldCount = this._SelectionItems[i].LayersSelIDs.Count();

                    //Record Selection Sets
                    stream.Write(this._SelectionItems[i].Name);

                    //Record Layer Selection Sets
                    stream.Write(this._SelectionItems[i].UID);
                    stream.Write(layerFieldCount);
                    foreach (string layerName in this._SelectionItems[i].LayersSelIDs)
                    {
                        stream.Write(layerName);
                    }
                }
            }
            catch (Exception ex)
            {
                //Trace
                Trace.WriteLine(ex);
                Logger.Error(ex, "Failed to save {0} persistence.", this.Name);
            }
            finally
            {
                //Release Memory
                Marshal.ReleaseComObject(stream);
            }

            Logger.Info("Finished saving {0} persistence...", this.Name);
        }
        #endregion

        #region FunctionThis
        public SelectionExtensionItem Add(string selectionName, IEnumerable<string> selectionUIDs)
        {
            // No duplicate check is made; adding the same name twice creates two separate items.
            SelectionExtensionItem lclSEI = new SelectionExtensionItem(selectionName);

            foreach (string layerName in selectionUIDs)
            {
                lclSEI.AddLayersSelID(layerName);
            }

            this._SelectionItems.Add(lclSEI);

            return lclSEI;
        }

        public void AddToSelection(string selectionUID, IEnumerable<string> selectionUIDs)
        {
            // UIDs are matched case-insensitively; if no item matches, the call does nothing.
            SelectionExtensionItem lclSEI = this._SelectionItems.FirstOrDefault(r => string.Equals(r.UID, selectionUID, StringComparison.InvariantCultureIgnoreCase));

            if (lclSEI != null)
            {
                foreach (string layerName in selectionUIDs)
                {
                    lclSEI.AddLayersSelID(layerName);
                }
            }
        }

        public void AddToSelection(string selectionUID, ILayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            // Only layers implementing IFeatureSelection are accepted; any other layer throws
            // before the item list is searched.
            IFeatureSelection featureSelection = layer as IFeatureSelection;
            if (featureSelection == null)
            {
                throw new ArgumentException("Layer is not a FeatureLayer", "layer");
            }

            SelectionExtensionItem lclSEI = this._SelectionItems.FirstOrDefault(r => string.Equals(r.UID, selectionUID, StringComparison.InvariantCultureIgnoreCase));

            if (lclSEI != null)
            {
                LayerSelectionsExtension ext = IxdaVan.SelectionHelpers.GetLayerSelectionsExtension(layer);

                SelectionQueryItem selQueryItem = null;
                // Reuses the first of the layer's queries whose UID already belongs to this item,
                // so repeated calls for one layer extend that query instead of adding new ones.
                for (int i = 0; i < ext.QueriesCount; i++)
                {
                    SelectionQueryItem temp = ext[i];
                    if (lclSEI.LayersSelIDs.Any(r => string.Equals(r,temp.UID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        selQueryItem = temp;
                        break;
                    }
                }

                if (selQueryItem == null)
                {
                    selQueryItem = ext.CreateSelectionQueryItem();
                }

                // The layer's current selected object IDs are added to the query.
                selQueryItem.AddListIDs(featureSelection.SelectionSet.IDs.AsEnumerable());


                // Example: if FeatureIDs holds {1,2,3} and the query's expression matches {3,4},
                // the union has four distinct IDs, so FeaturesCount becomes 4.
                IFeatureClass featureClass = ((IDisplayTable) layer).DisplayTable as IFeatureClass;

                //Setup List of Feature Ids existing in selection
                IEnumerable<int> featureIdsAggregate = selQueryItem.FeatureIDs.Union(IxdaVan.SelectionHelpers.GetObjectIdsWhere(featureClass, selQueryItem.Expression));

                //Update Feature Count
                int featCount = featureIdsAggregate.Count();
                selQueryItem.FeaturesCount = featCount;

                // The query's UID is recorded on the item whether the query was reused or newly
                // created.
                lclSEI.AddLayersSelID(selQueryItem.UID);
            }

        }

        public void Remove(string uid)
        {
            // Removes every item with a matching UID, ignoring case; a UID with no match is a
            // no-op.
            this._SelectionItems.RemoveAll(r => string.Equals(r.UID, uid, StringComparison.InvariantCultureIgnoreCase));
        }

        public void Clear()
        {
            // Empties the list without raising SelectionsCleared.
            this._SelectionItems.Clear();
        }
        #endregion

        #region Properties
        public IList<SelectionExtensionItem> Items
        {
            get
            {
                // Returns the live list and not a copy, so changes made through it are written out
                // by the next Save.
                return this._SelectionItems;
            }
        }
        #endregion

    }
}
