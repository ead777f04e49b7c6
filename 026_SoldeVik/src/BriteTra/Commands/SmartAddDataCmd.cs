/*
 * Implements an ArcMap command that shows a multi-select catalog dialog for adding data to the map
 * and passes the user's choices to SmartAddDataExecutor. The dialog is built on the first run,
 * with its filters and option controls (five check boxes and an "add to" combo box); later runs
 * reuse it. Each run reloads the filters and option values from stored settings, shows the dialog,
 * runs the executor only if the dialog returns true, and then saves the options again. The "make
 * layers invisible" box is not persisted: its default comes from an ArcMap registry value until
 * the user changes it.
 */
namespace BriteTra.Commands
{
    using ObriNo.UI.Controls.SmartComboBox;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Framework;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using SoldeVik.Common;
    using SoldeVik.Common.AL;
    using SoldeVik.Common.UI;
    using SoldeVik.Common.UI.Actions;
    using SoldeVik.Utils;
    using SoldeVik.Utils.AL;
    using SoldeVik.Utils.ArcMap;
    using SoldeVik.Utils.Logging;
    using SoldeVik.Utils.UI;
    using BriteTra.Configuration;
    using BriteTra.Executors;
    using BriteTra.Properties;
    using BriteTra.Resources;
    using ComboBoxItem = ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<BriteTra.Executors.SmartAddDataExecutor.AddInGroup>;

    [Guid("7e7e7dd0-5b3c-4f2b-8275-1c084a4fa124")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BriteTra.Commands.SmartAddDataCmd")]
    [ComVisible(true)]
    public sealed partial class SmartAddDataCmd : SoldeVikBaseCommand
    {
        #region Fields
        /// <summary>
        /// Same text as the section name under which LoadSettings and SaveSettings store every
        /// option.
        /// </summary>
        public const string _NAME = "SoldeVik_SmartAddDataCmd";
        private UIElementsFactory _uiFactory;
        private IDocumentEvents_Event _docEvents;
        private SmartGxDialog _addDataDialog;
        private SmartAddDataExecutor _executor;
        private CheckBoxAction _cbZoomToAddedLayers;
        private CheckBoxAction _cbOnlySelectableFeatures;
        private ComboBoxAction _cmbAddTo;
        private CheckBoxAction _cbLabelFeatures;
        private CheckBoxAction _cbOpenAttributeTable;
        private CheckBoxAction _cbMakeLayersInvisible;
        /// <summary>
        /// Set by the first user toggle of the invisibility box and never cleared, so after that
        /// the registry-derived default no longer overwrites the user's choice.
        /// </summary>
        private bool _bMakeLayersInvisibleChanged;
        #endregion

        #region Constructors
        public SmartAddDataCmd()
        {
            _name = "SoldeVik_SmartAddDataCmd";
            _caption = Resource.SmartAddDataCmd_Caption;
            _toolTip = Resource.SmartAddDataCmd_ToolTip;
            _message = Resource.SmartAddDataCmd_Message;
            _bitmap = Resources.ddd;
        }

        /// <summary>
        /// Adds the option controls to the dialog, so _addDataDialog must already exist. The
        /// Checked values set here only last until LoadSettings overwrites them from stored
        /// settings.
        /// </summary>
        private void InitAddDataDialog()
        {
            _cbMakeLayersInvisible = new CheckBoxAction();
            _cbMakeLayersInvisible.Text = Resource.SmartAddDataCmd_LayersInvisible;
            // Sets the box from the registry and attaches MakeLayersInvisible_Changed; removing
            // the handler first does nothing here because none is attached yet.
            UpdateMakeLayersInvisibleState();
            _cbMakeLayersInvisible.AutoSize = true;
            _addDataDialog.AddAction(_cbMakeLayersInvisible);

            _cbZoomToAddedLayers = new CheckBoxAction();
            _cbZoomToAddedLayers.Text = Resource.SmartAddDataCmd_ZoomToLayer;
            _cbZoomToAddedLayers.Checked = true;
            _cbZoomToAddedLayers.AutoSize = true;
            _addDataDialog.AddAction(_cbZoomToAddedLayers);

            _cbLabelFeatures = new CheckBoxAction();
            _cbLabelFeatures.Text = Resource.SmartAddDataCmd_LabelFeatures;
            _cbLabelFeatures.Checked = true;
            _cbLabelFeatures.AutoSize = true;
            _addDataDialog.AddAction(_cbLabelFeatures);

            _cbOpenAttributeTable = new CheckBoxAction();
            _cbOpenAttributeTable.Text = Resource.SmartAddDataCmd_OpenAttributeTable;
            _cbOpenAttributeTable.Checked = true;
            _cbOpenAttributeTable.AutoSize = true;
            _addDataDialog.AddAction(_cbOpenAttributeTable);

            _cbOnlySelectableFeatures = new CheckBoxAction();
            _cbOnlySelectableFeatures.Text = Resource.SmartAddDataCmd_OnlySelectable;
            _cbOnlySelectableFeatures.Checked = true;
            _cbOnlySelectableFeatures.AutoSize = true;
            _addDataDialog.AddAction(_cbOnlySelectableFeatures);

            _cmbAddTo = new ComboBoxAction();
            _cmbAddTo.Text = Resource.SmartAddDataCmd_AddTo;
            _cmbAddTo.Items.Add(new ComboBoxItem(SmartAddDataExecutor.AddInGroup.Default, Resource.SmartAddDataCmd_ByDefault));
            _cmbAddTo.Items.Add(new ComboBoxItem(SmartAddDataExecutor.AddInGroup.First, Resource.SmartAddDataCmd_OnTop));
            _cmbAddTo.Items.Add(new ComboBoxItem(SmartAddDataExecutor.AddInGroup.Last, Resource.SmartAddDataCmd_AtTheBottom));
            // Index 0 is the Default group, the first item added.
            _cmbAddTo.SelectedIndex = 0;
            _cmbAddTo.Width = 230;
            _addDataDialog.AddAction(_cmbAddTo);
        }

        /// <summary>
        /// Creates the dialog, loads the default filters and then adds the controls. DoExecute
        /// calls it only while _addDataDialog is null.
        /// </summary>
        private void InitFilters()
        {
            SmartAddDataCmd cmd = this;
            SmartGxDialog dialog = new SmartGxDialog()
            {
                RememberLocation = true,
                AllowMultiSelect = true,
                AllowAllFilter = false,
                ButtonCaption = Resource.AddDialog_AddButtonCaption,
                Title = Resource.SmartAddDataCmd_ToolTip
            };
            cmd._addDataDialog = dialog;
            SetDefaultMapFilters();
            InitAddDataDialog();
        }

        /// <summary>
        /// Does nothing unless a factory exists and the stored "ANNOImplFormat" setting matches one
        /// of the two listed formats. If it matches, the command's GUID is added to the "Tools"
        /// position of three command bars found by UID.
        /// </summary>
        private void UpdateUIFactory()
        {
            if (_uiFactory == null)
            {
                return;
            }
            string valueOrDefault = Convert.ToString(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "ANNOImplFormat", ANNOImplFormat.LatestUpdateVersion));
            // The first comparison is ordinal and case-sensitive; the second ignores case.
            if (!string.Equals(valueOrDefault, ANNOImplFormat._1027)
                && !string.Equals(valueOrDefault, ANNOImplFormat._1028, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            // "B" formats the GUID in braces, the form used for the command ID.
            string commandId = typeof(SmartAddDataCmd).GUID.ToString("B");
            ICommandBar uIObjectByUID = (ICommandBar) _uiFactory.GetObjectByUID("{A5E3A22A-400B-47AD-A46C-4A4A3B7D4CCB}");
            UIElementsFactory.AddCommandInBar(uIObjectByUID, commandId, false, "Tools", true);
            uIObjectByUID = (ICommandBar) _uiFactory.GetObjectByUID("{A62036E2-A315-44B2-93A6-AF914DE4BD69}");
            UIElementsFactory.AddCommandInBar(uIObjectByUID, commandId, false, "Tools", true);
            ICommandBar commandBar = (ICommandBar) _uiFactory.GetObjectByUID("{95E7209A-FB20-4036-BE3A-142E6AC85446}");
            UIElementsFactory.AddCommandInBar(commandBar, commandId, false, "Tools", true);
        }

        private void SetDefaultMapFilters()
        {
            SetMapFilters(GxFilterCustomizerHelper.LoadDefaultGxFilters());
        }

        /// <summary>
        /// Adds one composite filter per dictionary entry, with the key as its name and the value
        /// list as its contents. Entries that produce an empty filter are skipped, so an empty list
        /// adds nothing to the dialog.
        /// </summary>
        private void SetMapFilters(Dictionary<string, IList<string>> mapFilters)
        {
            foreach (KeyValuePair<string, IList<string>> filter in mapFilters)
            {
                GxCompositeFilter gxFilter = GxCompositeFilter.Create(filter.Key, filter.Value);
                if (gxFilter.Count <= 0)
                {
                    continue;
                }
                this._addDataDialog.AddFilter(gxFilter, false);
            }
        }

        /// <summary>
        /// Reads the ArcMap "AutoVisibility" setting for the running version. Major version 9 maps
        /// to the 9.3 key, 10 with service pack 0 to 10.0, and 10 with service pack 1 to 10.1. Any
        /// other version, for example 10 with service pack 2, gets no key and returns true. A
        /// missing key makes regKey null, and the resulting exception is logged and also returns
        /// true.
        /// </summary>
        private bool CheckIfMakeLayersInvisible()
        {
            long majorVersion = 0L;
            long servicePack = 0L;
            ESRI.ArcGIS.Framework.IApplication application = this.Application;
            ArcGisUtils.GetArcGisVersion(ref majorVersion, ref servicePack, application);
            string key = null;
            if (majorVersion == 9L)
            {
                key = "Software\\ESRI\\ArcMap\\9.3\\Settings";
            }
            else if (majorVersion == 10L)
            {
                if (servicePack == 0L)
                {
                    key = @"Software\ESRI\ArcMap\10.0\Settings";
                }
                else if (servicePack == 1L)
                {
                    key = @"Software\ESRI\ArcMap\10.1\Settings";
                }
            }
            if (!string.IsNullOrEmpty(key))
            {
                try
                {
                    using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(key, false))
                    {
                        // true is the default when the value is absent.
                        object regValue = regKey.GetValue("AutoVisibility", true);
                        return Convert.ToBoolean(regValue);
                    }
                }
                catch (Exception e)
                {
                    Logger.Info(e, "An error occurred during reading value {1} in the registry key {0}", key, "AutoVisibility");
                }
            }
            return true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Keeps the application's UI factory and its document cast to the document events
        /// interface, then wires the event handlers.
        /// </summary>
        protected override void OnCreate()
        {
            _uiFactory = new UIElementsFactory(Application);
            _docEvents = (IDocumentEvents_Event) Application.Document;
            InitEventHandlers();
        }

        /// <summary>
        /// The executor and dialog are created on the first run and then reused. On later runs only
        /// the invisibility default is refreshed, because the other options are reloaded by
        /// LoadSettings just below.
        /// </summary>
        protected override void DoExecute()
        {
            if (this._executor == null)
            {
                this._executor = new SmartAddDataExecutor();
            }
            if (this._addDataDialog == null)
            {
                InitFilters();
            }
            else
            {
                UpdateMakeLayersInvisibleState();
            }
            LoadSettings();
            // The executor is set up and run only when the dialog returns true; objects holds the
            // selected items.
            if (this._addDataDialog.DoModalOpen(Application.hWnd, out var objects))
            {
                _executor.Application = Application;
                // Null when the document's context item is not a group layer.
                _executor.GroupLayer = ((IMxDocument) Application.Document).ContextItem as IGroupLayer;
                _executor.SelectedObjects = objects;
                _executor.ZoomToLayers = this._cbZoomToAddedLayers.Checked;
                _executor.LabelLayers = this._cbLabelFeatures.Checked;
                _executor.MarkAsOnlySelectable = this._cbOnlySelectableFeatures.Checked;
                _executor.OpenAttributeTable = this._cbOpenAttributeTable.Checked;
                _executor.AddLayerIn = ((ComboBoxItem) this._cmbAddTo.SelectedItem).Value;
                _executor.MakeLayersInvisible = this._cbMakeLayersInvisible.Checked;
                // A failure is logged and shown in a message box rather than rethrown, so
                // SaveSettings below still runs.
                try
                {
                    _executor.Execute();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Smart Add Data execution failed.");
                    MessageBox.Show(String.Format(Resource.SmartAddDataCmd_ErrorMessage, e.Message), Resource.IxdaVanName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Runs whether or not the dialog was confirmed, so option changes made in a cancelled
            // dialog are kept too.
            SaveSettings();
        }

        #region Private Members
        /// <summary>
        /// Removes all filters first, so filters added on earlier runs or by InitFilters do not
        /// pile up. Stored filters are used when there are any; otherwise the defaults are used.
        /// Because everything sits in one try block, an exception part way through leaves the
        /// remaining controls at their previous values.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                this._addDataDialog.RemoveAllFilters();
                Dictionary<string, IList<string>> mapFilters = GxFilterCustomizerHelper.LoadGxFilters("SoldeVik_SmartAddDataCmd");
                if ((mapFilters != null) && (mapFilters.Count > 0))
                {
                    SetMapFilters(mapFilters);
                }
                else
                {
                    SetDefaultMapFilters();
                }
                GuiSettingsManager.LoadSettings("SmartAddDataCmd_UI", this._addDataDialog);
                // History depth defaults to 10, and each check box defaults to false when nothing
                // is stored.
                this._addDataDialog.HistoryDeep = Convert.ToInt32(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "HistoryDeep", 10));
                this._cbZoomToAddedLayers.Checked = Convert.ToBoolean(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "ZoomToAddedLayers", false));
                this._cbLabelFeatures.Checked = Convert.ToBoolean(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "LabelFeatures", false));
                this._cbOnlySelectableFeatures.Checked = Convert.ToBoolean(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "MakeSelectable", false));
                this._cbOpenAttributeTable.Checked = Convert.ToBoolean(ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "OpenAttributeTable", false));
                // SaveSettings stores the group as an int, which this cast turns back into an
                // AddInGroup.
                this._cmbAddTo.SelectedItem = new ComboBoxItem((SmartAddDataExecutor.AddInGroup) ConfigurationManager.LoadSettings("SoldeVik_SmartAddDataCmd", "AddLayersIn",
                    SmartAddDataExecutor.AddInGroup.Default));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to load settings");
            }
        }

        /// <summary>
        /// Mirrors LoadSettings key for key. The invisibility box has no key, so it is not saved.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                GuiSettingsManager.SaveSettings("SmartAddDataCmd_UI", this._addDataDialog);
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "HistoryDeep", this._addDataDialog.HistoryDeep);
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "ZoomToAddedLayers", this._cbZoomToAddedLayers.Checked);
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "LabelFeatures", this._cbLabelFeatures.Checked);
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "MakeSelectable", this._cbOnlySelectableFeatures.Checked);
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "OpenAttributeTable", this._cbOpenAttributeTable.Checked);
                // The group is stored as its integer value.
                ConfigurationManager.SaveSettings("SoldeVik_SmartAddDataCmd", "AddLayersIn", (int) ((ComboBoxItem) this._cmbAddTo.SelectedItem).Value);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to save settings");
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Marks the box as changed by the user. UpdateMakeLayersInvisibleState detaches this
        /// handler while it sets the value itself, so only user changes reach it.
        /// </summary>
        private void MakeLayersInvisible_Changed(object sender, EventArgs e)
        {
            _bMakeLayersInvisibleChanged = true;
        }

        /// <summary>
        /// The box is checked when AutoVisibility is false. For example, a registry value of true
        /// gives an unchecked box. The handler is detached while Checked is set and attached again
        /// afterwards, so the change made here does not set _bMakeLayersInvisibleChanged.
        /// </summary>
        private void UpdateMakeLayersInvisibleState()
        {
            if (!this._bMakeLayersInvisibleChanged)
            {
                _cbMakeLayersInvisible.CheckedChanged -= new EventHandler(this.MakeLayersInvisible_Changed);
                _cbMakeLayersInvisible.Checked = !CheckIfMakeLayersInvisible();
                _cbMakeLayersInvisible.CheckedChanged += new EventHandler(this.MakeLayersInvisible_Changed);
            }
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// The command is enabled regardless of document state.
        /// </summary>
        public override bool Enabled => true;
        #endregion
    }
}
