using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using System.Runtime.InteropServices;
using MetadataEditor.Common;
using System.Windows.Forms;
using ESRI.ArcGIS.CatalogUI;
using MetadataEditor.Common.AL;
using MetadataEditor.UI.Forms;
using MetadataEditor.Toolbar;
using ESRI.ArcGIS.esriSystem;
using MetadataEditor.Toolbar.Extensions;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A button command that edits the metadata of several maps, layers and tables at once
    /// </summary>
    [ComVisible(true)]
    [Guid("e79bc100-0cf1-49fc-a14c-6e24363e3452")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("MetadataEditor.Toolbar.BatchEditMetadataCommand")]
    public sealed class BatchEditMetadataCommand : SoldeVikPaidCommand
    {
        public const string _NAME = "SoldeVik_BatchEditMetadataCommand";
        private global::IxdaVan.MetadataStylesheetManager _settings;
        private MetadataSynchronizeExtension _synchronizer;

        #region Public member functions

        /// <summary>
        /// Constructor
        /// </summary>

        public BatchEditMetadataCommand()
            : base()
        {
            _name = _NAME;
            _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(_name);
            _caption = MetadataEditor.Toolbar.Resources.BatchMetadataEditingCmd_Caption;
            _toolTip = MetadataEditor.Toolbar.Resources.BatchMetadataEditingCmd_Tooltip;
            _message = MetadataEditor.Toolbar.Resources.BatchMetadataEditingCmd_Message;
            _helpContextId = 987;
            VideoId = "MAcOg9LsUg4";
        }

        public override bool Enabled
        {
            get
            {
                var mxDoc = this.Document as IMxDocument;
                return mxDoc != null && mxDoc.Maps.Count > 0;
            }
        }

        public override string StatisticsName { get { return "MetadataEditor"; } }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void DoExecute()
        {
            MetadataManagerBase manager = null;
            var owner = Owner;
            try
            {
                MetadataEditor.Toolbar.MetadataItemInfo templateMetadataItem = null;

                CustomSynchronizer customSynchronizer = MetadataManagerCreator.CreateMetadataCustomSynchronizer();
                var metadataItems = GetMetadataItems(customSynchronizer).ToArray();

                if (!metadataItems.Any()) return;

                var selectItemsForm = new SelectItemsToEditMetadataForm();
                try
                {
                    selectItemsForm.Items.AddRange(metadataItems);
                    global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, Statistics.StatisticsPropertyType.BatchMetadataEditingSelectorOpenTime);
                    var selectDialogResult = GuiSettingsManager.ShowDialog("IxdaVan.Metadata.BatchEdit.SelectItems", selectItemsForm, owner);
                    templateMetadataItem = (MetadataItemInfo)selectItemsForm.TemplateMetadataItem;
                    metadataItems = selectItemsForm.SelectedItems.OfType<MetadataItemInfo>().ToArray();
                    if (selectDialogResult != DialogResult.OK || !metadataItems.Any())
                        return;
                }
                finally
                {
                    if (selectItemsForm != null)
                        selectItemsForm.Dispose();
                }

                global::IxdaVan.StatisticsRegistry.ReleaseProperties(StatisticsName, false);
                var metadataEditor = new MetadataEditorForm { ToolName = StatisticsName };
                try
                {

                    metadataEditor.BeforeMetadataSave += this.BeforeMetadataSave;

                    metadataEditor.Stylesheets = _settings.AvailableStylesheets;
                    metadataEditor.DefaultStylesheet = _settings.SelectedStylesheet;
                    MetadataEditorCreator.InitializeSettings(metadataEditor);
                    manager = MetadataManagerCreator.CreateMetadataManager();
                    manager.SecurityManager = global::IxdaVan.SecurityManagerSingleton.Instance;
                    var initialMetadataItem = templateMetadataItem;
                    if (initialMetadataItem != null)
                    {
                        manager.ItemName = initialMetadataItem.Name;
                        if (Array.Exists(metadataItems, i => Equals(i, initialMetadataItem)))
                        {
                            initialMetadataItem.Initialize(manager);
                            manager.MetadataSaving += initialMetadataItem.SaveData;
                        }
                        manager.SetXml(initialMetadataItem.XmlContents);
                    }
                    else
                    {
                        var xmlParams = new XmlPropertySetClass();
                        xmlParams.InitGeneric(metadataItems[0].Name);
                        manager.SetXml(xmlParams.GetXml("FGDC_CSDGM-basic.xml"));
                    }
                    metadataEditor.Manager = manager;
                    foreach (var mii in metadataItems)
                    {
                        if (!Equals(mii, initialMetadataItem))
                        {
                            manager = manager.MakeFunctionalClone();
                            manager.ItemName = mii.Name;
                            mii.Initialize(manager);
                            manager.MetadataSaving += mii.SaveData;
                            manager.SecurityManager = global::IxdaVan.SecurityManagerSingleton.Instance;
                            manager.SetXml(mii.XmlContents);
                            metadataEditor.AddExtraManager(manager);
                        }
                        mii.OverwriteSyncAttribute = true;
                    }

                    metadataEditor.Caption = Caption;

                    var statisticsNmae = StatisticsName;
                    global::IxdaVan.StatisticsRegistry.SetJoinedValues(statisticsNmae, Statistics.StatisticsPropertyType.MetadataType, metadataItems.Select(i => i.Type));
                    global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, Statistics.StatisticsPropertyType.InputDataCount, metadataItems.Length);
                    global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, Statistics.StatisticsPropertyType.OpenTime);
                    GuiSettingsManager.ShowDialog("IxdaVan.Metadata.BatchEdit.Metadata", metadataEditor, owner);
                    _settings.SelectedStylesheet = metadataEditor.DefaultStylesheet;
                }
                finally
                {
                    metadataEditor.BeforeMetadataSave -= this.BeforeMetadataSave;
                    metadataEditor.Dispose();
                }
            }
            catch (InvalidAssemblyException ex)
            {
                MessageBox.Show(owner, string.Format(MetadataEditor.Toolbar.Resources.SR_ErrorLoadingLibrary_0, ex.Message), MetadataEditor.Toolbar.Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
                MessageBox.Show(owner, MetadataEditor.Toolbar.Resources.SR_UnexpectedErrorLoadingTemplate, MetadataEditor.Toolbar.Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Overrides the OnCreate event
        /// </summary>
        protected override void OnCreate()
        {
            _settings = global::IxdaVan.MetadataStylesheetManager.Instance;
            var esriApp = new global::IxdaVan.ExtensionLocator(Application);
            _synchronizer = esriApp.LoadSynchronizeExtension();
        }

        private void BeforeMetadataSave(object sender, MetadataEditor.Common.BeforeMetadataSaveEventArgs e)
        {
#if !SOLDEVIK_FREE
            if (!IxdaVanExtensionHelper.Enabled)
                return;
            if (global::IxdaVan.MetadataHistorySettings.HistoryEnabled
                && global::IxdaVan.MetadataHistorySettings.ChangesInMetadata
                && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true))
            {
                using (var historyCommentForm = new HistoryCommentForm { Caption = Caption })
                {
                    var metadataEditor = (MetadataEditorForm)sender;
                    IWin32Window owner = null;
                    if (metadataEditor.IsHandleCreated)
                        owner = metadataEditor;
                    if (SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog("IxdaVan.Metadata.BatchEdit.Changes", historyCommentForm, owner) == DialogResult.OK)
                    {
                        var historyComment = historyCommentForm.Entry;
                        foreach (var m in e.Managers)
                        {
                            var changeset = m.GetNewHistoryDataChangeset();
                            historyComment.Changeset = changeset.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            historyComment.ChangeType = "BATCHEDITING";
                            m.SetHistoryData(historyComment);
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
#endif
        }

        private IEnumerable<MetadataEditor.Toolbar.MetadataItemInfo> GetMetadataItems(MetadataEditor.Common.AL.CustomSynchronizer customSynchronizer)
        {
            if (Application == null)
                yield break;

            var mxApp = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
            if (mxApp == null)
                yield break;

            for (var i = 0; i < mxApp.Maps.Count; i++)
            {
                var map = mxApp.Maps[i];

                var metadata = global::IxdaVan.MetadataStylesheetManager.GetLayerMetadata(map);
                if (metadata != null && IsEnabledMetadataType(metadata))
                {
                    yield return new MetadataItemInfo(map, metadata, new KeyValuePair<object, string>(map, map.Name))
                    {
                        Type = MetadataEditor.Toolbar.Resources.BatchMetadataEditing_Map,
                        Synchronizer = this._synchronizer,
                        CustomSynchronizer = customSynchronizer
                    };
                }

                foreach (ESRI.ArcGIS.Carto.IDataLayer layer in map.GetDataLayers())
                {
                    metadata = global::IxdaVan.MetadataStylesheetManager.GetLayerMetadata(layer);
                    if (metadata != null && IsEnabledMetadataType(metadata))
                    {
                        yield return new MetadataItemInfo(layer, metadata, new KeyValuePair<object, string>(map, map.Name))
                        {
                            Type = MetadataEditor.Toolbar.Resources.BatchMetadataEditing_Layer,
                            Synchronizer = this._synchronizer,
                            CustomSynchronizer = customSynchronizer
                        };
                    }
                }
                foreach (ESRI.ArcGIS.Carto.IStandaloneTable table in map.GetStandaloneTables())
                {
                    metadata = global::IxdaVan.MetadataStylesheetManager.GetLayerMetadata(table);
                    if (metadata != null && IsEnabledMetadataType(metadata))
                    {
                        yield return new MetadataItemInfo(table, metadata, new KeyValuePair<object, string>(map, map.Name))
                        {
                            Type = MetadataEditor.Toolbar.Resources.BatchMetadataEditing_Table,
                            Synchronizer = this._synchronizer,
                            CustomSynchronizer = customSynchronizer
                        };
                    }
                }
            }
        }

        private static bool IsEnabledMetadataType(IMetadata metadata)
        {
            try
            {
                return global::IxdaVan.MetadataEditCheck.IsMetadataEditable(metadata);
            }
            catch
            {
                return false;
            }
        }

        #endregion


    }
}
