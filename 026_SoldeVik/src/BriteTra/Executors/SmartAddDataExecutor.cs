/*
 * Adds the selected catalog items or dataset names to an ArcMap map, optionally behind a progress
 * dialog. Execute runs ExecuteInternal either on the worker or directly. ExecuteInternal turns the
 * selection into display-name and IName pairs and hands each name to a LayerHelper, which collects
 * layers and standalone tables. Nothing reaches the map until LayerHelper.Flush adds all collected
 * items in one batch. Flush then applies the selection, attribute-table, zoom and refresh options
 * taken from the executor's properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using ObriNo.UI.Controls.Dialogs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.AL;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    public sealed class SmartAddDataExecutor
    {
        #region " Constructors "

        #region " Default constructor "

        public SmartAddDataExecutor()
        { }

        #endregion

        #region " Constructor with the given parameters "

        /// <summary>
        /// The application is taken from the document's Parent, so both document and application
        /// are set without a separate Application assignment.
        /// </summary>
        public SmartAddDataExecutor(IMxDocument document, IEnumGxObject selectedObjects)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            if (selectedObjects == null)
                throw new ArgumentNullException("selectedObjects");

            this.mxDocument = document;
            this.application = ((IDocument)document).Parent;

            this.SelectedObjects = selectedObjects;
        }

        #endregion

        #endregion

        #region " Private fields "

        private IApplication application;
        private IMxDocument mxDocument;
        private IGroupLayer groupLayer;
        private IMap map;

        private bool showProgress;

        private IEnumGxObject selectedObjects;
        private IEnumName selectedNames;

        private bool zoomToLayers;
        private bool labelLayers;
        private bool openAttributeTable;
        private bool markAsOnlySelectable;
        private AddInGroup addLayerIn;
        private bool makeLayersInvisible;

        private string operationName;

        #endregion

        #region " Public Properties "

        /// <summary>
        /// Setting the application also replaces the document with the application's Document, so
        /// it overrides any document passed to the constructor.
        /// </summary>
        public IApplication Application
        {
            get { return this.application; }
            set
            {
                this.application = value;
                this.mxDocument = (IMxDocument)this.application.Document;
            }
        }

        public IGroupLayer GroupLayer
        {
            get { return this.groupLayer; }
            set { this.groupLayer = value; }
        }

        public IMap Map
        {
            get { return this.map; }
            set { this.map = value; }
        }

        public bool ShowProgress
        {
            get { return this.showProgress; }
            set { this.showProgress = value; }
        }

        public IEnumGxObject SelectedObjects
        {
            get { return this.selectedObjects; }
            set { this.selectedObjects = value; }
        }

        public IEnumName SelectedNames
        {
            get { return this.selectedNames; }
            set { this.selectedNames = value; }
        }

        public bool ZoomToLayers
        {
            get { return this.zoomToLayers; }
            set { this.zoomToLayers = value; }
        }

        public bool LabelLayers
        {
            get { return this.labelLayers; }
            set { this.labelLayers = value; }
        }

        public bool OpenAttributeTable
        {
            get { return this.openAttributeTable; }
            set { this.openAttributeTable = value; }
        }

        public bool MarkAsOnlySelectable
        {
            get { return this.markAsOnlySelectable; }
            set { this.markAsOnlySelectable = value; }
        }

        public AddInGroup AddLayerIn
        {
            get { return this.addLayerIn; }
            set { this.addLayerIn = value; }
        }

        public bool MakeLayersInvisible
        {
            get { return this.makeLayersInvisible; }
            set { this.makeLayersInvisible = value; }
        }

        public string OperationName
        {
            get { return this.operationName; }
            set { this.operationName = value; }
        }

        #endregion

        #region " Public methods "

        /// <summary>
        /// Both failure paths log the exception and rethrow it. With ShowProgress set,
        /// ExecuteInternal runs through worker.RunWork with the dialog as progress viewer.
        /// Otherwise it runs directly on the calling thread, and the worker still supplies the
        /// cancellation flag and description target.
        /// </summary>
        public void Execute()
        {
            using (ProgessableWorker worker = new ProgessableWorker())
            {
                SingleProgressDialog dialog = new SingleProgressDialog();

                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Caption = Resource.SmartAddDataCmd_Caption;
                dialog.ProgressStyle = ProgressBarStyle.Continuous;

                worker.ProgressViewer = dialog;

                try
                {
                    if (this.ShowProgress)
                    {
                        worker.RunWork(new SimpleWorkHandler(delegate { this.ExecuteInternal(worker); }));
                    }
                    else
                    {
                        this.ExecuteInternal(worker);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw;
                }
            }
        }

        #endregion

        #region " Private methods "

        /// <summary>
        /// SelectedObjects takes precedence, and SelectedNames is used only when SelectedObjects is
        /// null. If one item fails, the error is logged and the loop moves on to the next item. A
        /// warning box appears only in progress mode. A cancellation before the end skips Flush, so
        /// none of the items collected so far are added.
        /// </summary>
        private void ExecuteInternal(ProgessableWorker worker)
        {
            if (this.mxDocument == null)
                throw new RequiredParameterNullException("Application");

            if (this.SelectedObjects == null && this.SelectedNames == null)
                throw new RequiredParameterNullException("SelectedObjects & SelectedNames");

            // Each pair's key is only a display text for the progress description and the error
            // message. The value is the name that gets added.
            var selectedList = (this.SelectedObjects != null) ? GetEntryPairs(this.SelectedObjects) : GetEntryPairs(this.SelectedNames);

            var helper = new LayerHelper(this);

            foreach (var entry in selectedList)
            {
                if (worker.CancellationPending)
                    break;

                worker.ProgressViewer.Description = string.Format(Resource.SmartAddDataExecutor_Description2, entry.Key);
                try
                {
                    helper.AddLayer(entry.Value);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    if (this.ShowProgress)
                        MessageBox.Show(string.Format(Resource.SmartAddDataExecutor_ErrorDescription3, entry.Key), Resource.SmartAddDataExecutor_ErrorCaption3, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            if (!worker.CancellationPending)
                helper.Flush();

            worker.ProgressViewer.Description = Resource.OperationComplete;
        }

        /// <summary>
        /// Each catalog object is paired with its Name and its InternalObjectName. The sequence is
        /// built lazily as ExecuteInternal enumerates it.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IName>> GetEntryPairs(IEnumGxObject selectedObjects)
        {
            return selectedObjects.ToEnumerable().Select(delegate(IGxObject o) { return new KeyValuePair<string, IName>(o.Name, o.InternalObjectName); });
        }

        /// <summary>
        /// Only dataset, workspace, locator and file names are yielded, each keyed by its own name,
        /// browse name or path. Names of any other kind are silently dropped and never reach
        /// AddLayer.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IName>> GetEntryPairs(IEnumName selectedNames)
        {
            foreach (var name in selectedNames.ToEnumerable())
            {
                if (name is IDatasetName)
                {
                    yield return new KeyValuePair<string, IName>(((IDatasetName)name).Name, name);
                }
                else if (name is IWorkspaceName)
                {
                    yield return new KeyValuePair<string, IName>(((IWorkspaceName)name).BrowseName, name);
                }
                else if (name is ILocatorName)
                {
                    yield return new KeyValuePair<string, IName>(((ILocatorName)name).Name, name);
                }
                else if (name is IFileName)
                {
                    yield return new KeyValuePair<string, IName>(((IFileName)name).Path, name);
                }
            }
        }

        #endregion

        #region " Public enums "

        /// <summary>
        /// Default lets the add-layers operation arrange the new layers itself. First inserts them
        /// at index 0. Last appends them after the existing layers of the map or group.
        /// </summary>
        public enum AddInGroup
        {
            Default = 0,
            First = 1,
            Last = 2
        }

        #endregion

        /// <summary>
        /// Collects layers and standalone tables across AddLayer calls, together with the union of
        /// their extents. Flush then writes everything to the map in one step. The list named
        /// layers holds standalone tables and the list named tables holds layers, and the code
        /// below relies on that.
        /// </summary>
        private class LayerHelper
        {
            private readonly SmartAddDataExecutor executor;

            private readonly List<IStandaloneTable> layers = new List<IStandaloneTable>();
            private readonly List<ILayer> tables = new List<ILayer>();

            private IEnvelope mapEnvelope;
            private readonly ILayerFactoryHelper layerFactoryHelper;

            private readonly bool zoomToLayers;
            private readonly bool labelLayers;

            internal LayerHelper(SmartAddDataExecutor executor)
            {
                this.executor = executor;
                this.layerFactoryHelper = new LayerFactoryHelperClass();

                // Zoom and label flags are copied once here. MakeLayersInvisible and the Flush
                // settings are read from the executor when they are used.
                this.zoomToLayers = this.executor.ZoomToLayers;
                this.labelLayers = this.executor.LabelLayers;
            }

            /// <summary>
            /// A null name is ignored. A dataset name of table type is opened and wrapped in a
            /// standalone table. Everything else goes through the layer factory, which may create
            /// several layers from one name.
            /// </summary>
            internal void AddLayer(IName name)
            {
                if (name == null)
                    return;

                var datasetName = name as IDatasetName;
                if (datasetName != null)
                {
                    switch (datasetName.Type)
                    {
                        case esriDatasetType.esriDTTable:
                            var table = name.Open() as ITable;
                            IStandaloneTable layer = new StandaloneTableClass { Table = table };
                            this.layers.Add(layer);
                            return;
                    }
                }

                IEnumLayer layers = this.layerFactoryHelper.CreateLayersFromName(name);
                if (layers == null)
                    return;

                foreach (var layer in layers.ToEnumerable())
                {
                    layer.Visible = !this.executor.MakeLayersInvisible;

                    if (this.labelLayers)
                        layer.LabelLayer();

                    if (this.zoomToLayers)
                    {
                        // For the first non-empty extent, an empty envelope is created and unioned
                        // with it, so mapEnvelope takes that layer's spatial reference. Every
                        // later extent is cloned and projected into that reference before the
                        // union, so the layer's own envelope is not modified.
                        IEnvelope envelope = layer.AreaOfInterest;
                        if (!envelope.IsNullOrEmpty())
                        {
                            if (this.mapEnvelope == null)
                            {
                                this.mapEnvelope = new EnvelopeClass();
                            }
                            else
                            {
                                envelope = envelope.Clone<IEnvelope>();
                                envelope.Project(this.mapEnvelope.SpatialReference);
                            }

                            this.mapEnvelope.Union(envelope);
                        }
                    }

                    this.tables.Add(layer);
                }
            }

            /// <summary>
            /// Returns at once when nothing was collected. Without an explicit Map property, the
            /// document's focus map is used. The operation name falls back to a resource string
            /// when OperationName is null or empty.
            /// </summary>
            internal void Flush()
            {
                if (this.layers.Count == 0 && this.tables.Count == 0)
                    return;

                IApplication application = this.executor.application;
                IMxDocument document = this.executor.mxDocument;

                IMap map = this.executor.Map ?? document.FocusMap;

                var addLayerIn = this.executor.AddLayerIn;
                var group = this.executor.GroupLayer;

                var openAttributeTable = this.executor.OpenAttributeTable;
                var markAsOnlySelectable = this.executor.MarkAsOnlySelectable;

                var operationName = !string.IsNullOrEmpty(this.executor.OperationName) ? this.executor.OperationName : Resource.SmartAddDataExecutor_AddDataOperationName;

                try
                {
                    // Contents updates are held back while items are added and released in the
                    // finally block, even if adding fails.
                    document.DelayUpdateContents = true;

                    // standalone tables can't be group members so just add them to the map
                    var standaloneTableCollection = (IStandaloneTableCollection)map;
                    // Standalone tables are added straight to the collection and are not part of
                    // the add-layers operation pushed onto the operation stack.
                    this.layers.ForEach(standaloneTableCollection.AddStandaloneTable);

                    if (this.tables.Count > 0)
                    {
                        // This is called with false only when marking is requested and at least
                        // one new layer is a feature layer.
                        if (markAsOnlySelectable && this.tables.Any(LayerChecker.ExistsFeatureLayer))
                            map.MarkAllLayersAsOnlySelectable(false);

                        IAddLayersOperation addLayersOperation = new AddLayersOperationClass { ArrangeLayers = this.executor.AddLayerIn == AddInGroup.Default, Name = operationName };

                        int index;
                        if (group == null)
                        {
                            // Example: a map with 5 layers and AddInGroup.Last gives index 5. With
                            // a group, Count of the group is used instead. First gives 0 in both
                            // cases, and Default behaves like Last here.
                            index = addLayerIn == AddInGroup.First ? 0 : map.LayerCount;
                        }
                        else
                        {
                            index = addLayerIn == AddInGroup.First ? 0 : ((ICompositeLayer)group).Count;
                        }

                        addLayersOperation.SetDestinationInfo(index, map, group);
                        this.tables.ForEach(addLayersOperation.AddLayer);

                        // Running the operation through the document's operation stack is what
                        // actually inserts the layers, at the destination set above.
                        document.OperationStack.Do(addLayersOperation as IOperation); // Execute the add-layers operation

                        IContentsView contentsView = document.get_ContentsView(0);
                        if (contentsView != null)
                        {
                            // The existing selection is cleared so that only the newly added
                            // layers end up selected.
                            contentsView.SelectedItem = null;

                            try
                            {
                                contentsView.ProcessEvents = false; // Suspend notifications while we modify the contents view.
                                this.tables.ForEach(contentsView.AddToSelectedItems); // Select the new layers in the table of contents
                            }
                            finally
                            {
                                // Notifications are switched back on in finally, so a failure
                                // while selecting cannot leave the contents view suspended.
                                contentsView.ProcessEvents = true;
                            }
                        }
                    }

                    if (openAttributeTable)
                    {
                        // Layers come first and standalone tables after them. Only items that
                        // implement IAttributeTable get a table window.
                        IEnumerable<IAttributeTable> attributeTables = this.tables.OfType<IAttributeTable>().Concat(this.layers.OfType<IAttributeTable>());

                        foreach (IAttributeTable table in attributeTables)
                            TableUtils.ShowTableWindow(application, table);
                    }
                }
                finally
                {
                    document.DelayUpdateContents = false;
                    // Zooming and refreshing happen only when layers were added, so a batch of
                    // standalone tables alone causes no redraw. The full extent is recalculated
                    // before the view extent is set to the collected envelope.
                    document.UpdateContents();

                    if (this.tables.Count > 0)
                    {
                        if (this.zoomToLayers)
                        {
                            map.RecalcFullExtent();

                            if (!mapEnvelope.IsNullOrEmpty())
                                document.ActiveView.Extent = mapEnvelope;
                        }

                        ((IActiveView)map).Refresh();
                    }
                }
            }
        }
    }
}
