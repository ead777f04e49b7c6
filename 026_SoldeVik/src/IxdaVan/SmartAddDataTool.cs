/*
 * Adds a batch of catalog items or names to an ArcMap map as layers and standalone tables, behind
 * a progress dialog. The caller supplies the document through the constructor or the Application
 * setter, sets options through the properties, then calls Execute. Execute runs the work either
 * through the worker's RunWork or inline. The work turns the input enumeration into label/name
 * pairs and feeds each pair to LayerAdder, which builds and collects layers without touching the
 * map. Unless the run is cancelled, CommitLayers then checks the license and inserts everything as
 * one undoable add-layers operation, selects the new items in the table of contents and zooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using System.Windows.Forms;
using SoldeVik.Common;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.UI.WinFormsControls.Dialogs;
using Resources = BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// Holds the options for one add-data run; LayerAdder copies ZoomToLayers and LabelLayers when
    /// it is built and reads the remaining fields when it commits.
    /// </summary>
    sealed class SmartAddDataTool
    {
        private IApplication app_;
        private IMxDocument doc_;
        /// <summary>
        /// When set, new layers go into this group layer instead of the map's top level, and the
        /// insertion index is counted within the group.
        /// </summary>
        private IGroupLayer groupLayer_;
        /// <summary>
        /// When null, CommitLayers falls back to the document's FocusMap.
        /// </summary>
        private IMap map_;
        private bool runInBackground_;
        /// <summary>
        /// Takes precedence over enumNames_ when both are set; enumNames_ is only read if this is
        /// null.
        /// </summary>
        private IEnumGxObject enumGxObjects_;
        private IEnumName enumNames_;
        private bool zoomToLayers_;
        private bool labelLayers_;
        private bool showTables_;
        private bool markSelectableOnly_;
        /// <summary>
        /// Top inserts at index 0, Arrange turns on the operation's ArrangeLayers, and any other
        /// value appends at the end.
        /// </summary>
        private AddInGroup targetGroup_;
        private bool hideLayers_;
        /// <summary>
        /// Used as the undo-stack label; null or empty falls back to the resource name.
        /// </summary>
        private string operationName_;

        /// <summary>
        /// Leaves doc_ null, so Application must be set before Execute or the work throws
        /// RequiredParameterNullException.
        /// </summary>
        public SmartAddDataTool() { }

        public SmartAddDataTool(IMxDocument aDoc, IEnumGxObject gxEnum)
        {
            if (aDoc == null) throw new ArgumentNullException("aDoc");
            if (gxEnum == null) throw new ArgumentNullException("gxEnum");

            this.doc_ = aDoc;
            this.enumGxObjects_ = gxEnum;
            // The hosting application is needed later to open table windows when ShowTables is on.
            this.app_ = (aDoc as IDocument).Parent;
            return;
        }

        public IApplication Application
        {
            get
            {
                return this.app_;
            }
            set
            {
                this.app_ = value;
                // Setting Application also replaces doc_, so whichever of this setter and the
                // constructor runs last decides the document; the cast throws if the document is
                // not an IMxDocument.
                this.doc_ = (IMxDocument)this.app_.Document;
                return;
            }
        }

        public IGroupLayer GroupLayer
        {
            get
            {
                return this.groupLayer_;
            }
            set
            {
                this.groupLayer_ = value;
            }
        }

        public IMap Map
        {
            get
            {
                return this.map_;
            }
            set
            {
                this.map_ = value;
            }
        }

        public bool RunInBackground
        {
            get
            {
                return this.runInBackground_;
            }
            set
            {
                this.runInBackground_ = value;
            }
        }

        public IEnumGxObject EnumGxObjects
        {
            get
            {
                return this.enumGxObjects_;
            }
            set
            {
                this.enumGxObjects_ = value;
            }
        }

        public IEnumName EnumNames
        {
            get
            {
                return this.enumNames_;
            }
            set
            {
                this.enumNames_ = value;
            }
        }

        public bool ZoomToLayers
        {
            get
            {
                return this.zoomToLayers_;
            }
            set
            {
                this.zoomToLayers_ = value;
            }
        }

        public bool LabelLayers
        {
            get
            {
                return this.labelLayers_;
            }
            set
            {
                this.labelLayers_ = value;
            }
        }

        public bool ShowTables
        {
            get
            {
                return this.showTables_;
            }
            set
            {
                this.showTables_ = value;
            }
        }

        public bool MarkSelectableOnly
        {
            get
            {
                return this.markSelectableOnly_;
            }
            set
            {
                this.markSelectableOnly_ = value;
            }
        }

        public AddInGroup TargetGroup
        {
            get
            {
                return this.targetGroup_;
            }
            set
            {
                this.targetGroup_ = value;
            }
        }

        public bool HideLayers
        {
            get
            {
                return this.hideLayers_;
            }
            set
            {
                this.hideLayers_ = value;
            }
        }

        public string OperationName
        {
            get
            {
                return this.operationName_;
            }
            set
            {
                this.operationName_ = value;
            }
        }

        public void Execute()
        {
            // The dialog is attached as ProgressViewer before any work starts, because the private
            // Execute writes item descriptions to it on both paths.
            using (var progressor = new ProgessableWorker())
            {
                var pProgDlg = new SingleProgressDialog();
                pProgDlg.ProgressStyle = ProgressBarStyle.Continuous;
                pProgDlg.StartPosition = FormStartPosition.CenterParent;
                pProgDlg.Caption = Resources.Resource.SmartAddDataCmd_Caption;
                progressor.ProgressViewer = pProgDlg;
                try
                {
                    // The lambda captures the same progressor, so background and inline runs
                    // report progress and check cancellation through one worker.
                    if (this.RunInBackground)
                        progressor.RunWork(() => Execute(progressor));
                    else
                        this.Execute(progressor);
                }
                catch (Exception ex)
                {
                    // Errors are logged and rethrown, and the using block still disposes the
                    // worker.
                    Logger.Error(ex);
                    throw;
                }
            }
        }

        private void Execute(ProgessableWorker progressor)
        {
            var doc = doc_;
            if (doc == null)
                throw new RequiredParameterNullException("doc");

            var gxObjects = this.EnumGxObjects;
            var names = this.EnumNames;
            if (gxObjects == null && names == null)
                throw new RequiredParameterNullException("gxObjects and names");

            // The pairs are produced lazily, so the underlying enumeration is consumed item by
            // item inside the loop below.
            var namesToProcess = gxObjects != null ? AsNameKeyValuePair(gxObjects) : AsNameKeyValuePair(names);
            var namesProcessor = new LayerAdder(this);

            foreach (var nameKeyValue in namesToProcess)
            {
                // Checked before each item; once cancelled, nothing collected so far reaches the
                // map, because the commit below is skipped.
                if (progressor.CancellationPending)
                    break;

                progressor.ProgressViewer.Description = string.Format(Resources.Resource.SmartAddDataExecutor_Description2, nameKeyValue.Key);

                try
                {
                    namesProcessor.Add(nameKeyValue.Value);
                }
                catch (Exception ex)
                {
                    // A failing item is logged and skipped so the rest of the batch continues; the
                    // warning box appears only in background mode, while inline mode only logs.
                    Logger.Error(ex);
                    if (this.RunInBackground)
                        MessageBox.Show(string.Format(Resources.Resource.SmartAddDataExecutor_ErrorDescription3, nameKeyValue.Key),
                            Resources.Resource.SmartAddDataExecutor_ErrorCaption3,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // Commits only when the loop was not cancelled, so a cancelled run leaves the map
            // unchanged.
            if (!progressor.CancellationPending)
                namesProcessor.CommitLayers();

            progressor.ProgressViewer.Description = Resources.Resource.OperationComplete;
        }

        private static IEnumerable<KeyValuePair<string, IName>> AsNameKeyValuePair(IEnumGxObject gxObjects)
        {
            // The gx object's Name becomes the progress label and its InternalObjectName is the
            // name that is later opened.
            return gxObjects.AsEnumerable().Select(gxObject => new KeyValuePair<string, IName>(gxObject.Name, gxObject.InternalObjectName));
        }

        private static IEnumerable<KeyValuePair<string, IName>> AsNameKeyValuePair(IEnumName names)
        {
            // The checks run in order, so a name implementing several of these interfaces is
            // labelled by the first match; names matching none of the four are skipped silently.
            foreach (var name in names.AsEnumerable())
            {
                if (name is IDatasetName)
                {
                    var datasetName = name as IDatasetName;

                    yield return new KeyValuePair<string, IName>(datasetName.Name, name);
                }
                else if (name is IWorkspaceName)
                {
                    var workspaceName = name as IWorkspaceName;

                    yield return new KeyValuePair<string, IName>(workspaceName.BrowseName, name);
                }
                else if (name is ILocatorName)
                {
                    var locatorName = name as ILocatorName;

                    yield return new KeyValuePair<string, IName>(locatorName.Name, name);
                }
                else if (name is IFileName)
                {
                    var fileName = name as IFileName;

                    yield return new KeyValuePair<string, IName>(fileName.Path, name);
                }
            }
        }

        /// <summary>
        /// Works in two phases: Add builds and buffers layers and tables for each name, and
        /// CommitLayers writes the whole buffer to the document in one step.
        /// </summary>
        private class LayerAdder
        {
            private readonly List<IStandaloneTable> standaloneTables = new List<IStandaloneTable>();
            private readonly List<ILayer> layers = new List<ILayer>();
            private readonly SmartAddDataTool pSmartAddData_;
            private readonly ILayerFactoryHelper layerFactoryHelper_;
            /// <summary>
            /// Union of the new layers' areas of interest, kept in the spatial reference of the
            /// accumulated envelope; it stays null when no layer has a non-empty area.
            /// </summary>
            private IEnvelope aoi_;
            private readonly bool autoDetectAoi;
            private readonly bool labelLayers;

            internal LayerAdder(SmartAddDataTool pSmartAddData)
            {
                this.pSmartAddData_ = pSmartAddData;
                this.layerFactoryHelper_ = new LayerFactoryHelperClass();
                this.autoDetectAoi = pSmartAddData.ZoomToLayers;
                this.labelLayers = pSmartAddData.LabelLayers;
            }

            internal void Add(IName name)
            {
                // Null names are ignored rather than reported as failures.
                if (name == null)
                    return;

                var vDSName = name as IDatasetName;
                // Table datasets are opened and wrapped as standalone tables; every other name
                // goes to the layer factory, which can return several layers for one name.
                if (vDSName != null && vDSName.Type == esriDatasetType.esriDTTable)
                {
                    var item = new StandaloneTableClass { Table = (name.Open() as ITable) };
                    standaloneTables.Add(item);
                    return;
                }

                var layers = this.layerFactoryHelper_.CreateLayersFromName(name);
                if (layers == null)
                    return;

                foreach (var layer in layers.AsEnumerable())
                {
                    // Visibility is read from the tool for each layer, not captured at
                    // construction.
                    layer.Visible = !pSmartAddData_.HideLayers;

                    if (labelLayers)
                        LayerUtils.LabelLayer(layer);

                    if (autoDetectAoi)
                    {
                        var layerAoi = layer.AreaOfInterest;

                        if (!layerAoi.IsNullOrEmpty())
                        {
                            // The first non-empty area starts a new envelope and is unioned in
                            // directly; later areas go through the else branch.
                            if (aoi_ == null)
                                aoi_ = new EnvelopeClass();
                            else
                            {
                                // Cloning first means the projection acts on a separate envelope,
                                // and projecting into the accumulated reference keeps the union in
                                // one coordinate system.
                                layerAoi = layerAoi.Clone<IEnvelope>();
                                layerAoi.Project(aoi_.SpatialReference);
                            }

                            aoi_.Union(layerAoi);
                        }
                    }

                    this.layers.Add(layer);
                }

                return;
            }

            internal void CommitLayers()
            {
                // Runs before the empty check, so an invalid license throws even when nothing was
                // collected and before the document is changed.
                ValidateLicense();

                if (standaloneTables.Count == 0 && this.layers.Count == 0)
                    return;

                var app = pSmartAddData_.app_;
                var doc = pSmartAddData_.doc_;

                var map = pSmartAddData_.map_ ?? doc.FocusMap;
                var group = pSmartAddData_.groupLayer_;
                var showTables = pSmartAddData_.showTables_;
                var markSelectableOnly = pSmartAddData_.markSelectableOnly_;
                var groupArrangement = pSmartAddData_.targetGroup_;

                var opName = string.IsNullOrEmpty(pSmartAddData_.operationName_) ? 
                    Resources.Resource.SmartAddDataExecutor_AddDataOperationName : pSmartAddData_.operationName_;

                try
                {
                    if (standaloneTables.Count > 0)
                    {
                        //active catalog view
                        var cView = doc.GetContentsViews().FirstOrDefault(x => UIDs.GetClassId((IPersist)x) == TocViewIds.CatalogViewGuid);
                        if (cView != null && !ReferenceEquals(cView, doc.CurrentContentsView))
                            doc.CurrentContentsView = cView;
                    }

                    // Holds back table-of-contents refreshes while items are added; the finally
                    // block resets this and updates once, even if adding throws.
                    doc.DelayUpdateContents = true;

                    if (standaloneTables.Count > 0)
                    {
                        var pTableCollection = (ITableCollection)map;
                        standaloneTables.ForEach(item => pTableCollection.AddTable(item.Table));
                    }

                    if (layers.Count > 0)
                    {
                        // Runs before the new layers are added, and only when at least one new
                        // layer is a feature layer.
                        if (markSelectableOnly && layers.Any(LayerChecker.ExistsFeatureLayer))
                            LayerUtils.MarkAllLayersAsOnlySelectable(map, false);

                        var pAddLayersOper = new AddLayersOperationClass
                        {
                            ArrangeLayers = groupArrangement == AddInGroup.Arrange,
                            Name = opName
                        };

                        // Without a group, Top gives 0 and anything else gives map.LayerCount, so
                        // a map with 5 layers appends at index 5; with a group, the group's own
                        // count is used in the same way.
                        var insertPos = group == null
                            ? (groupArrangement == AddInGroup.Top ? 0 : map.LayerCount)
                            : (groupArrangement == AddInGroup.Top ? 0 : ((ICompositeLayer)group).Count);
                        pAddLayersOper.SetDestinationInfo(insertPos, map, group);

                        foreach (var item in layers)
                        {
                            //set the layer name only for getting right label of the new layer
                            try
                            {
                                // Fills an empty layer name from its dataset name; any exception
                                // is swallowed so naming never blocks adding the layer.
                                if (string.IsNullOrEmpty(item.Name))
                                {
                                    var pDataLayer = item as IDataLayer;
                                    if (pDataLayer != null)
                                    {
                                        var pDSName = pDataLayer.DataSourceName as IDatasetName;
                                        if (pDSName != null)
                                            item.Name = pDSName.Name;
                                    }
                                }
                            }
                            catch (Exception) { }

                            pAddLayersOper.AddLayer(item);
                        }

                        // A single Do on the operation stack makes the whole batch one undoable
                        // step.
                        doc.OperationStack.Do(pAddLayersOper as IOperation);
                    }

                    if (showTables)
                    {
                        // Opens windows for new layers that implement IAttributeTable and for
                        // every added standalone table.
                        foreach (var table in layers.OfType<IAttributeTable>().Concat(standaloneTables.OfType<IAttributeTable>()))
                        {
                            TableUtils.ShowTableWindow(app, table);
                        }
                    }
                }
                finally
                {
                    doc.DelayUpdateContents = false;
                    doc.UpdateContents();

                    var pContentsView = doc.CurrentContentsView;
                    if (pContentsView != null)
                    {
                        // The current selection is cleared first, so afterwards only the newly
                        // added items are selected.
                        var pContentsViewSelectionSupport = pContentsView as IContentsViewSelection;
                        if (pContentsViewSelectionSupport != null)
                            pContentsViewSelectionSupport.SelectedItems = new SetClass();

                        try
                        {
                            // Events are switched off while the selection is rebuilt, and the
                            // inner finally turns them back on even if a selection call fails.
                            pContentsView.ProcessEvents = false;

                            if (standaloneTables.Count > 0)
                            {
                                // Finds the map's standalone-table entries whose Table is one of
                                // the added tables and selects those; layers are selected only
                                // when no tables were added, so a mixed batch selects just the
                                // tables.
                                var addedTables = standaloneTables.Select(x => x.Table).ToArray();
                                var pStandaloneTableCollection = (IStandaloneTableCollection)map;
                                var vAddedTables =
                                    Enumerable.Range(0, pStandaloneTableCollection.StandaloneTableCount)
                                        .Select(i => pStandaloneTableCollection.get_StandaloneTable(i))
                                        .Where(x => addedTables.Contains(x.Table)).ToList();
                                vAddedTables.ForEach(pContentsView.AddToSelectedItems);
                            }
                            else
                            {
                                layers.ForEach(pContentsView.AddToSelectedItems);
                            }
                        }
                        finally
                        {
                            pContentsView.ProcessEvents = true;
                        }
                    }
                    
                    // The refresh and zoom happen only when layers were added; with zooming on,
                    // the full extent is recalculated and the view moves to aoi_ when that
                    // envelope is non-empty.
                    if (this.layers.Count > 0)
                    {
                        if (this.autoDetectAoi)
                        {
                            map.RecalcFullExtent();
                            if (!this.aoi_.IsNullOrEmpty())
                            {
                                doc.ActiveView.Extent = aoi_;
                            }
                        }
                        ((IActiveView)map).Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Returns normally when the license passes and otherwise throws, with a different
        /// exception type for each kind of failure.
        /// </summary>
        private static void ValidateLicense()
        {
            var license = TimeLimitedLicense.Lic;

            // A license bound to a host passes only when it stores a host id equal to this
            // machine's code.
            if (license.NeedHostID)
            {
                if (!license.HostID.HasValue || license.HostID.Value != MachineIdentity.MachineCode)
                    throw new MemberAccessException();
            }

            switch (license.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // Builds a validity window: notBefore becomes the latest of protection date,
                    // creation date and activation date, and notAfter the earliest of activation
                    // plus ActivationLimit, the expiration date when UseExpirationDate is set, and
                    // start plus DayLimit. A missing protection date falls back to the minimum
                    // date, so it never raises notBefore on its own.
                    var protectionDate = license.ProtectionData.ProtectionDate;
                    var startDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    var notBefore = DateTime.MinValue;
                    var notAfter = DateTime.MaxValue;

                    if (notBefore < startDate)
                        notBefore = startDate;

                    if (license.CreationDate.HasValue && notBefore < license.CreationDate.Value)
                        notBefore = license.CreationDate.Value;

                    if (license.ActivationDate.HasValue)
                    {
                        if (notBefore < license.ActivationDate.Value)
                            notBefore = license.ActivationDate.Value;

                        // A license activated at time A with ActivationLimit 30 gets notAfter A
                        // plus 30 days, unless an earlier expiration or day limit lowers it
                        // further.
                        if (license.ActivationLimit.HasValue && license.ActivationLimit.Value > 0 &&
                            notAfter > license.ActivationDate.Value.AddDays(license.ActivationLimit.Value))
                            notAfter = license.ActivationDate.Value.AddDays(license.ActivationLimit.Value);
                    }

                    if (license.ExpirationDate.HasValue && license.UseExpirationDate &&
                        notAfter > license.ExpirationDate.Value)
                        notAfter = license.ExpirationDate.Value;

                    if (license.DayLimit.HasValue && license.DayLimit.Value > 0 &&
                        notAfter > startDate.AddDays(license.DayLimit.Value))
                        notAfter = startDate.AddDays(license.DayLimit.Value);

                    // The one-day tolerance applies only to the start: now may be up to a day
                    // before notBefore, but any time past notAfter fails.
                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();

                    if (!(notBefore <= now + tolerance) || !(now <= notAfter))
                        throw new MemberAccessException();

                    if (license.UsageType == 0)
                        throw new InvalidLicenseException();
                    break;

                case LicenseUsageType.Subscription:
                    // A subscription passes while its remaining time is positive or unknown; once
                    // that reaches zero or below, positive extra days are required.
                    var daysLeft = license.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                    {
                        var extraDaysLeft = license.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                            throw new InvalidOperationException();
                    }
                    break;

                case LicenseUsageType.None:
                    // A license with no usage type fails, and any value outside the listed cases
                    // throws UnsupportedLicenseTypeException.
                    throw new SystemException();

                default:
                    throw new UnsupportedLicenseTypeException();
            }
        }
    }
}
