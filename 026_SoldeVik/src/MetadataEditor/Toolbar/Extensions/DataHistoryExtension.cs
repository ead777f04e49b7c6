/*
 * Records user-entered history entries in the metadata of the current map document and its layers,
 * acting as an ArcGIS extension. Requests enter through the document save hook, the public layer
 * and metadata methods, or a layer picker, and each is gated by IsAvailable. Each request ends in
 * the private UpdateLayerHistory, which validates the license and then passes the metadata XML
 * through a metadata manager that attaches the entry. On save, that manager's callback writes the
 * XML back and resynchronizes. Startup sets the owner window and the synchronize extension, which
 * the dialogs and the save callback share afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IxdaVan;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using MetadataEditor.AL.Data.HistoryData;
using MetadataEditor.Common.AL;
using MetadataEditor.UI.Forms;
using SoldeVik.Utils.AL;

namespace MetadataEditor.Toolbar.Extensions
{
    /// <summary>
    /// Data History extension
    /// </summary>
    [Guid("ae6b521f-3812-4ae4-8d5b-6d904fe2e247")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("MetadataEditor.Toolbar.Extensions.DataHistoryExtension")]
    [ComVisible(true)]
    public sealed partial class DataHistoryExtension : SoldeVik.Common.Extensions.SoldeVikBaseExtension, IPersistVariant, IDataHistory
    {
        //***************************************************************
        #region Fields

        private ESRI.ArcGIS.Editor.IEditor editor;
        private ESRI.ArcGIS.Editor.IEditEvents_Event editEvents;
        /// <summary>
        /// Loaded at startup. When it is not null, the save callback turns automatic
        /// synchronization off around its own Synchronize call and then restores it using the value
        /// the turn-off call returned.
        /// </summary>
        private MetadataSynchronizeExtension synchronizeExtension;
        /// <summary>
        /// Owner window for every dialog and message box shown here. It stays null if Application
        /// was null at startup.
        /// </summary>
        private IWin32Window parentWindow;

        #endregion

        //***************************************************************
        #region Properties

        /// <summary>
        /// Extension Name
        /// </summary>
        public override String Name
        {
            get
            {
                // This resource text also fills the placeholder in every log message this class
                // writes.
                return Resources.SR_DataHistory;
            }
        }

        #endregion

        //***************************************************************
        #region Private Methods

        /// <summary>
        /// Start up code
        /// </summary>
        protected override void Startup()
        {
            {
                // With no application, Startup returns before loading the synchronize extension or
                // subscribing to edit events, so both stay unset.
                if (Application == null)
                {
                    return;
                }
                parentWindow = SoldeVik.Common.UI.Win32Window.From(Application);
            }
            // A null result is tolerated, because the save callback then synchronizes directly.
            synchronizeExtension = new IxdaVan.ExtensionLocator(Application).LoadSynchronizeExtension();
            SubscribeEditEvents();
            SoldeVik.IxdaVan.Logging.Logger.Info(Resources.SR_ExtensionStartup_0, Name);
        }

        /// <summary>
        /// Shutdown code
        /// </summary>
        protected override void Shutdown()
        {
            // Unsubscribing runs even when Startup returned early and never subscribed.
            UnsubscribeEditEvents();
            SoldeVik.IxdaVan.Logging.Logger.Info(Resources.SR_ExtensionShutdown_0, Name);
        }

        #endregion

        //***************************************************************
        #region IPersist Members

        UID IPersistVariant.ID
        {
            get
            {
                // The class's Guid attribute in braced "B" format, so the persisted ID matches the
                // COM registration.
                return new UIDClass { Value = GetType().GUID.ToString("B") };
            }
        }

        [Obsolete("This method is obsolete and it is the case only inherit IPersistVariant interface.", false)]
        void IPersistVariant.Load(IVariantStream stream)
        {
            //saving is implemented on the Save event, nothing to load...
            System.Runtime.InteropServices.Marshal.ReleaseComObject(stream);
        }

        /// <summary>
        /// Runs when the document is saved and may prompt for a history comment on the document
        /// file itself. It writes nothing to the stream, which is released in the finally block
        /// whether or not the prompt succeeds.
        /// </summary>
        void IPersistVariant.Save(IVariantStream stream)
        {
            IMetadata metadata = null;
            string[] layerstatus = null;
            SoldeVik.IxdaVan.Logging.Logger.Info(Resources.SR_SavingExtension_0, Name);
            try
            {
                // Prompting happens only when the in-document changes setting is on and auto-save
                // is off, so auto-saves do not raise a dialog.
                if (IsAvailable(IxdaVan.MetadataHistorySettings.ChangesInMxd == true && !IsAutoSaveEnabled))
                {
                    var templates = Application.Templates;
                    // The last entry of Application.Templates is used as the document's path.
                    var path = templates[templates.Count - 1];
                    if (path != null)
                    {
                        // Only the final path segment becomes the dialog caption, so a path ending
                        // in \maps\city.mxd gives "city.mxd".
                        layerstatus = path.Split(new[] { '\\' });
                        // A GxMap pointed at the document path serves as the IMetadata target for
                        // the document's own metadata.
                        var mapDoc = new GxMapClass();
                        ((IGxFile)mapDoc).Path = path;
                        metadata = mapDoc;
                        AddHistory(metadata, layerstatus[layerstatus.Length - 1]);
                    }
                }
            }
            catch (Exception excep)
            {
                // Errors are traced and logged but not rethrown, so a failed history prompt or
                // license check cannot abort the document save.
                System.Diagnostics.Trace.WriteLine(excep.ToString());
                SoldeVik.IxdaVan.Logging.Logger.Error(excep, Resources.SR_SavingExtension_Error_0, Name);
            }
            finally
            {
                if (stream != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(stream);
                }
            }
            SoldeVik.IxdaVan.Logging.Logger.Info(Resources.SR_SavingExtension_End_0, Name);
        }

        /// <summary>
        /// Public entry for a single layer, gated by the setting for changes made with the identify
        /// tool. GetLayerMetadata may yield null, in which case AddHistory returns without showing
        /// the dialog.
        /// </summary>
        public void UpdateLayerHistory(ILayer layer)
        {
            IMetadata metadata = null;
            string caption = null;
            if (IsAvailable(layer != null && IxdaVan.MetadataHistorySettings.ChangesMadeWithIdentifyPro == true))
            {
                metadata = IxdaVan.MetadataStylesheetManager.GetLayerMetadata(layer);
                caption = IxdaVan.MetadataStylesheetManager.GetLayerName(layer);
                AddHistory(metadata, caption);
            }
        }

        /// <summary>
        /// Returns true whenever the gate passes, even if the save inside then failed and reported
        /// itself in a message box. License exceptions from UpdateLayerHistory are not caught here
        /// and reach the caller.
        /// </summary>
        public bool TrySaveDataHistory(IMetadata metadata, Entry entry)
        {
            if (IsAvailable(metadata != null && entry != null))
            {
                UpdateLayerHistory(metadata, entry);
                return true;
            }
            return false;
        }

        #endregion

        //***************************************************************
        #region Private Static Methods

        private static bool IsAutoSaveEnabled
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.AutoSave.EnableAutoSave;
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when there is no application, the document is not an
        /// IMxDocument, or there is no focus map.
        /// </summary>
        private System.Collections.Generic.List<ILayer> GetActiveLayers()
        {
            IMap map = null;
            if (Application != null)
            {
                IMxDocument mapDocument = Application.Document as IMxDocument;
                if (mapDocument != null)
                {
                    map = mapDocument.FocusMap;
                }
            }

            if (map != null)
            {
                return GetLayersImpl(map);
            }
            return new System.Collections.Generic.List<ILayer>();
        }

        /// <summary>
        /// Keeps only layers that LayerChecker.IsLayerValid accepts and that are feature layers or
        /// data layers, so other layer types never appear in the picker.
        /// </summary>
        private static System.Collections.Generic.List<ILayer> GetLayersImpl(IMap map)
        {
            return new System.Collections.Generic.List<ILayer>(
                map.GetLayers(null, true, (lyr) =>
                {
                    if (SoldeVik.Utils.AL.LayerChecker.IsLayerValid(lyr, true))
                    {
                        return ((lyr as IFeatureLayer) != null || (lyr as IDataLayer) != null);
                    }
                    return false;
                }));
        }

        #endregion

        //***************************************************************
        #region Private Methods

        private void AddHistory(bool searchLayer)
        {
            // Runs only when the caller requests a layer search and the edit-sessions setting is
            // on.
            if (IsAvailable(searchLayer == true && IxdaVan.MetadataHistorySettings.EditSessions == true))
            {
                System.Collections.Generic.List<ILayer> layers = GetActiveLayers();
                AddHistory(layers);
            }
        }

        /// <summary>
        /// Null metadata returns before any dialog opens. Cancelling the dialog saves nothing. On
        /// OK, the entry is tagged as a comment, and the IsAvailable gate is checked again inside
        /// TrySaveDataHistory.
        /// </summary>
        private void AddHistory(IMetadata metadata, string caption)
        {
            if (metadata == null)
            {
                return;
            }

            using (HistoryCommentForm hsf = new HistoryCommentForm())
            {
                Entry entry;
                hsf.Caption = caption;

                if (SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(Resources.SR_DataHistory, hsf, parentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    entry = hsf.Entry;
                    entry.ChangeType = Resources.SR_Comment;
                    TrySaveDataHistory(metadata, entry);
                }
            }
        }

        private void AddHistory(System.Collections.Generic.ICollection<ILayer> layers)
        {
            // An empty collection returns before the form is created.
            if (layers.Count <= 0)
            {
                return;
            }

            System.Collections.Generic.SortedList<string, ILayer> layerInformation = new System.Collections.Generic.SortedList<string, ILayer>(layers.Count);
            string layerFullName;
            int counter;
            foreach (ILayer layer in layers)
            {
                layerFullName = layer.Name;
                // Duplicate layer names get a numbered suffix until the key is free. With three
                // layers named Roads, the keys are Roads, Roads + SR_SingleOpenBracket + 1, and
                // Roads + SR_SingleOpenBracket + 2.
                for (counter = 1; layerInformation.ContainsKey(layerFullName); ++counter)
                {
                    layerFullName = layer.Name + Resources.SR_SingleOpenBracket + counter;
                }
                layerInformation.Add(layerFullName, layer);
            }

            using (DataHistoryForm dhf = new DataHistoryForm())
            {
                // The form sees only these unique keys, already sorted by the SortedList's default
                // string comparer, and hands entries back keyed the same way.
                dhf.InitLayers(layerInformation.Keys);
                if (SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(Resources.SR_DataHistory, dhf, parentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    ILayer layer;
                    foreach (var percol in dhf.RawdataHistory)
                    {
                        // Entries whose key does not match a listed layer are skipped.
                        if (layerInformation.TryGetValue(percol.Key, out layer))
                        {
                            UpdateLayerHistory(IxdaVan.MetadataStylesheetManager.GetLayerMetadata(layer), percol.Value);
                        }
                    }
                }
            }
        }

        private void UpdateLayerHistory(IMetadata metadata, Entry entry)
        {
            DateTime creation, now;
            TimeSpan diferencia;

            // A license bound to a host must carry a host ID equal to this machine's code,
            // otherwise EditorNotSupportedException is thrown.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.HasValue ||
                    SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != IxdaVan.MachineIdentity.MachineCode)
                    throw new EditorNotSupportedException();
            }

            switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // A missing protection date becomes DateTime's minimum, so it never raises
                        // the earliest allowed date.
                        creation = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(0001, 1, 1);
                        DateTime valMax = DateTime.MinValue;
                        DateTime lastDate = DateTime.MaxValue; ;
                        // valMax becomes the latest of the protection, creation and activation
                        // dates.
                        if (valMax < creation)
                            valMax = creation;
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null &&
                            valMax < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                            valMax = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;

                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (valMax < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                valMax = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            // lastDate starts at DateTime.MaxValue and is lowered to the earliest
                            // applicable limit: activation plus ActivationLimit days, the
                            // expiration date when UseExpirationDate is set, and protection date
                            // plus DayLimit days. Zero or missing limits add no bound.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null)
                                if ((SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0) &&
                                    (lastDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value)))
                                    lastDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null)
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate == true)
                                if (lastDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    lastDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null)
                            if ((SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0) &&
                                (lastDate > creation.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))) lastDate = creation.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);

                        // One day of tolerance: valMax may be up to one day ahead of the current
                        // UTC time and still pass.
                        diferencia = new TimeSpan(1, 0, 0, 0);

                        now = DateTime.Now;
                        // creation is reused to hold the current UTC time. With activation on day
                        // 0 and a 30-day limit, lastDate is day 30, so a call on day 31 throws
                        // EditorInvalidOperationException.
                        creation = now.ToUniversalTime();
                        if (valMax > creation + diferencia || lastDate < creation)
                            throw new EditorInvalidOperationException();

                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None) throw new NotSupportedException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A missing remaining-time value passes. When the remaining time has run out,
                    // the extra time must still be positive, otherwise
                    // EditorNullReferenceException is thrown.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        TimeSpan dts = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        if (dts.TotalSeconds <= 0)
                        {
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                            {
                                dts = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                                if (dts.TotalSeconds <= 0) throw new EditorNullReferenceException();
                            }
                            else throw new EditorNullReferenceException();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new OutOfMemoryException();
                default:
                    throw new EditorSystemException();
            }

            // This null check runs only after the license checks, so license exceptions are raised
            // even when there is nothing to save.
            if (entry == null || metadata == null)
            {
                return;
            }

            IXmlPropertySet2 mdManager = null;

            if (metadata != null)
            {
                mdManager = metadata.Metadata as IXmlPropertySet2;
            }

            // The current metadata XML is captured before the manager is created, and the manager
            // edits a copy loaded from this string.
            string xml = mdManager.GetXml("");
            // Callback for when the manager saves. It writes the new XML into the property set,
            // assigns it back to the object's metadata, then forces a full synchronization.
            EventHandler<MetadataSavingEventArgs> handler = new EventHandler<MetadataSavingEventArgs>(
                (sender, e) =>
            {
                mdManager.SetXml(e.Metadata);
                if (metadata != null)
                {
                    metadata.Metadata = mdManager as ESRI.ArcGIS.esriSystem.IPropertySet;
                }

                if (synchronizeExtension != null)
                {
                    // Automatic synchronization is suspended during the explicit Synchronize, and
                    // TurnOnAutoSynchronization receives the earlier state.
                    var turnedOff = synchronizeExtension.TurnOffAutoSynchronization();
                    {
                        metadata.Synchronize(ESRI.ArcGIS.Geodatabase.esriMetadataSyncAction.esriMSAAlways, 0);
                    }
                    synchronizeExtension.TurnOnAutoSynchronization(turnedOff);
                }
                else
                {
                    metadata.Synchronize(ESRI.ArcGIS.Geodatabase.esriMetadataSyncAction.esriMSAAlways, 0);
                }
            });

            {
                try
                {
                    var mm_obj = MetadataEditor.Common.MetadataManagerCreator.CreateMetadataManager();
                    mm_obj.MetadataSaving += handler;
                    // The handler and security manager are set before SetXml and Save so the
                    // manager has them when it loads and saves.
                    mm_obj.SecurityManager = IxdaVan.SecurityManagerSingleton.Instance;
                    mm_obj.SetXml(xml);
                    var history_changeset = mm_obj.GetNewHistoryDataChangeset();
                    // The changeset number is stored as an invariant-culture string so it reads
                    // the same under any locale.
                    entry.Changeset = history_changeset.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    mm_obj.SetHistoryData(entry);
                    mm_obj.Save();
                }
                catch (MetadataEditor.Common.InvalidAssemblyException ex)
                {
                    // Failures inside this block are shown to the user and not rethrown, so
                    // callers cannot tell the save failed.
                    MessageBox.Show(parentWindow, string.Format(Resources.SR_ErrorLoadingLibrary_0, ex.Message), Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception)
                {
                    MessageBox.Show(parentWindow, Resources.SR_UnexpectedErrorLoadingTemplate, Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        //***************************************************************
        #region Private Methods

        private bool IsAvailable(bool precondition)
        {
            // All checks short-circuit, so the license check runs only when the precondition, the
            // history setting and the helper's Enabled flag are all true. Otherwise the result is
            // false.
            return precondition && IxdaVan.MetadataHistorySettings.HistoryEnabled && IxdaVanExtensionHelper.Enabled
                ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true)
                : false;
        }

        #endregion
    }
}
