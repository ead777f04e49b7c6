/*
 * Edits a list of digital transfer information records. Each record sits in a list view as an
 * item's Tag. The selected record's general fields are edited in a group box. Its offline and
 * online parts are edited in two modal dialogs, each built once in the constructor around an
 * offline or online panel. The selected record is held in _inner, and control values are copied
 * back into it before the selection changes and before GetMetadata reads the list. The
 * BeginInit/EndInit actions wrap every programmatic fill of the controls and are also handed to
 * both nested panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.UI.Controls;
using MetadataEditor.Common.Utils;
using MetadataEditor.AL.Data;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Colledt information about Digital Transfer Information.
    /// </summary>
    public class DigitalFormPanel : UserControl
    {
        /// <summary>
        /// Store reference to Offline panel.
        /// </summary>
        private Form _offlineform;
        /// <summary>
        /// Built once by create_offline_form and hosted inside _offlineform, so the same panel
        /// instance is reused each time the offline dialog is shown.
        /// </summary>
        private OfflineTransferPanel _offlinepanel;

        /// <summary>
        /// Store reference to Online panel.
        /// </summary>
        private Form _onlineform;
        private OnlineTransferPanel _onlinepanel;

        /// <summary>
        /// Currently edited Digital Transfer Information.
        /// </summary>
        private DigitalTransferInformationData _inner;

        /// <summary>
        /// Backing field for BeginInitMetadata; read through the property by OnBeginInitMetadata.
        /// </summary>
        private Action _startDataBind;
        internal Action BeginInitMetadata
        {
            get { return _startDataBind; }
            set
            {
                _startDataBind = value;
                // The nested panels already exist here because the constructor creates them, so
                // these assignments reach both panels. Setting null clears the action on both
                // panels too.
                _onlinepanel.BeginInitMetadataHandler = value;
                _offlinepanel.BeginInitAction = value;
            }
        }

        private Action _endDataBind;
        internal Action EndInitMetadata
        {
            get { return _endDataBind; }
            set
            {
                // Mirrors the begin setter: the same end action is stored here and forwarded to
                // both nested panels.
                _endDataBind = value;
                _onlinepanel.EndInitMetadataHandler = value;
                _offlinepanel.EndInitAction = value;
            }
        }

        /// <summary>
        /// Class construstor.
        /// </summary>
        public DigitalFormPanel()
        {
            // Must run before the form helpers below, because they copy the online and offline
            // button captions into the dialog titles.
            InitializeComponent();

            // Create offline/online panel
            create_offline_form();
            create_online_form();

            // Disable controls
            _offlineButton.Enabled = false;
            // Every editing control stays disabled until a list item is selected;
            // ListView_SelectedIndexChanged enables them.
            _onlineButton.Enabled = false;
            _removeItemButton.Enabled = false;
            _generalInfoGroup.Enabled = false;
        }

        /// <summary>
        /// Set Distribution Information to panel controls.
        /// </summary>
        /// <param name="digform">Collection of Digital Transfer Information.</param>
        public void SetMetadata(IList<DigitalTransferInformationData> digform)
        {
            if (digform == null)
                throw new ArgumentNullException("metadata");

            // Clear listview control
            _digtalFromList.Items.Clear();
            // Nulls _inner, so the selection change raised when the first item is selected below
            // cannot copy these emptied controls into any record.
            clear_controls();
            _removeItemButton.Enabled = false;
            _offlineButton.Enabled = _onlineButton.Enabled = false;
            _generalInfoGroup.Enabled = false;

            // Fill listview controls DigitalTransferInformationData items
            foreach (DigitalTransferInformationData item in digform)
            {
                // Each record becomes a list item whose Tag is read back by GetMetadata and by the
                // selection handler.
                _digtalFromList.AddNewItem(item);
            }
            // Selecting the first item raises SelectedIndexChanged, which loads that record and
            // enables the controls. An empty list leaves everything disabled.
            if (_digtalFromList.Items.Count > 0)
                _digtalFromList.Items[0].Selected = true;
        }

        /// <summary>
        /// Get all Distribution Information from panel controls.
        /// </summary>
        /// <returns>Collection of Digital Transfer Information.</returns>
        public IList<DigitalTransferInformationData> GetMetadata()
        {
            List<DigitalTransferInformationData> dt =
                new List<DigitalTransferInformationData>();

            // Flushes the controls into the selected record first; without this, edits made since
            // the last selection change would be missing from the result.
            get_inner_data();

            // Fetch metadata from listview controls DigitalTransferInformationData items
            foreach (ListViewItem item in _digtalFromList.Items)
            {
                // Records are returned in list order, read straight from each item's Tag.
                dt.Add(item.Tag as DigitalTransferInformationData);
            }
            return dt;
        }

        /// <summary>
        /// Set Help Provider to panel data entry controls.
        /// </summary>
        /// <param name="helper">Instance of Help Provider</param>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            // Set help text to panel controls
            Gui.InitHelpText(helper, _help, _digtalFromList, Resources.LocalizedString01);
            Gui.InitHelpText(helper, _removeItemButton, Resources.LocalizedText233);
            Gui.InitHelpText(helper, _fornameLabel, _fornameCombo, Resources.LocalizedString05);
            Gui.InitHelpText(helper, _formspecRadio, Resources.LocalizedString08);
            Gui.InitHelpText(helper, formcontLabel, _formcontText, Resources.LocalizedString11);
            Gui.InitHelpText(helper, _formvernameRadio, Resources.LocalizedString07);
            Gui.InitHelpText(helper, filedecLabel, _filedecText, Resources.LocalizedString03);
            // The data set size field gets an empty help string, unlike the other fields.
            Gui.InitHelpText(helper, _dssizeLabel, _dssizeText, "");
            Gui.InitHelpText(helper, _formverdLabel, _formverdText, Resources.LocalizedString06);
            Gui.InitHelpText(helper, transizeLabel, _transizeText, Resources.LocalizedString09);
            Gui.InitHelpText(helper, _formspecLabel, _formspecText, Resources.LocalizedString10);
            Gui.InitHelpText(helper, _offlineButton, Resources.LocalizedString04);
            Gui.InitHelpText(helper, _onlineButton, Resources.LocalizedString02);
            Gui.InitHelpText(helper, _newItemButton, Resources.LocalizedText47);

            // Init dialoges panel help text
            _onlinepanel.InitHelpProvider(helper);
            _offlinepanel.InitHelpProvider(helper);
        }

        /// <summary>
        /// Subscribe to the TextChanged events of the panel controls
        /// </summary>
        /// <param name="handler">EventHandler of changed controls</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            // _formspecRadio is not subscribed. Because it shares the group box with
            // _formvernameRadio, checking it unchecks the other radio, which raises CheckedChanged
            // there.
            _fornameCombo.TextChanged += handler;
            _formspecText.TextChanged += handler;
            _formcontText.TextChanged += handler;
            _filedecText.TextChanged += handler;
            _dssizeText.TextChanged += handler;
            _transizeText.TextChanged += handler;
            _formvernameRadio.CheckedChanged += handler;
            _formverdText.TextChanged += handler;
            _onlinepanel.SubscribeToChangeData(handler);
            _offlinepanel.SubscribeToChangeData(handler);
        }

        /// <summary>
        /// Call BeginInitMetadata delegate.
        /// </summary>
        protected void OnBeginInitMetadata()
        {
            // Reads the property, so this does nothing when no action has been assigned.
            if (this.BeginInitMetadata != null)
                this.BeginInitMetadata();
        }

        /// <summary>
        /// Call EndInitMetadata delegate.
        /// </summary>
        protected void OnEndInitMetadata()
        {
            if (this.EndInitMetadata != null)
                this.EndInitMetadata();
        }

        #region Private Methods.

        /// <summary>
        /// Helper method, create instance of offline panel.
        /// </summary>
        private void create_offline_form()
        {
            _offlinepanel = new OfflineTransferPanel();
            _offlineform = new Form();
            // Fixed-size dialog with no minimize or maximize box; the hosted panel is docked to
            // fill it.
            _offlineform.Size = new Size(460, 528);
            _offlineform.FormBorderStyle = FormBorderStyle.FixedDialog;
            _offlineform.MinimizeBox = false;
            _offlineform.MaximizeBox = false;
            // The title-bar help button shows because the minimize and maximize boxes are turned
            // off.
            _offlineform.HelpButton = true;
            _offlineform.ShowInTaskbar = false;
            _offlineform.Controls.Add(this._offlinepanel);
            _offlinepanel.Dock = DockStyle.Fill;
            _offlineform.Text = _offlineButton.Text;
        }

        /// <summary>
        /// Helper method, create instance of online panel.
        /// </summary>
        private void create_online_form()
        {
            _onlinepanel = new OnlineTransferPanel();
            _onlineform = new Form();
            // Same dialog setup as the offline form, but taller, at 704 pixels instead of 528.
            _onlineform.Size = new Size(460, 704);
            _onlineform.FormBorderStyle = FormBorderStyle.FixedDialog;
            _onlineform.MinimizeBox = false;
            _onlineform.MaximizeBox = false;
            _onlineform.HelpButton = true;
            _onlineform.ShowInTaskbar = false;
            _onlineform.Controls.Add(this._onlinepanel);
            _onlinepanel.Dock = DockStyle.Fill;
            _onlineform.Text = _onlineButton.Text;
        }

        /// <summary>
        /// Handles the Click event for the New add button.
        /// </summary>
        private void new_item_button_Click(object sender, EventArgs e)
        {
            // Appends a record with default contents. The current selection and _inner are not
            // changed here.
            this._digtalFromList.AddNewItem(new DigitalTransferInformationData());
        }

        /// <summary>
        /// Handles the Click event for the Remove button.
        /// </summary>
        private void remove_item_button_Click(object sender, EventArgs e)
        {
            // Nulling _inner first means the selection change raised by the removal finds no
            // record to save into. Unsaved edits to the removed record are dropped.
            clear_controls();
            _digtalFromList.RemoveSelectedItem();
        }

        /// <summary>
        /// Handles the Click event for show online options dialog.
        /// </summary>
        private void online_dialog(object sender, EventArgs e)
        {
            // No record is selected, so there is nothing to edit.
            if (_inner == null) return;

            // The finally block ensures EndInit runs even if loading the panel throws, so begin
            // and end stay paired.
            try
            {
                // Set online option data object.
                this.OnBeginInitMetadata();
                _onlinepanel.SetMetadata(_inner.OnlineInfo);
            }
            finally
            {
                this.OnEndInitMetadata();
            }

            // The dialog result is ignored, so whatever the panel holds after the dialog closes is
            // written back, however it was closed.
            _onlineform.ShowDialog();

            // Get online option data object
            _inner.OnlineInfo = _onlinepanel.GetMetadata();
        }

        /// <summary>
        /// Handles the Click event for show office options dialog.
        /// </summary>
        private void offline_dialog(object sender, EventArgs e)
        {
            if (_inner == null) return;

            try
            {
                this.OnBeginInitMetadata();
                _offlinepanel.SetMetadata(_inner.OfflineInfo);
            }
            finally
            {
                this.OnEndInitMetadata();
            }

            _offlineform.ShowDialog();
            // Writes the offline panel's state back into the record regardless of how the dialog
            // was closed.
            _inner.OfflineInfo = _offlinepanel.GetMetadata();
        }

        /// <summary>
        /// Handles the ListView_SelectedIndexChanged event for the listview. 
        /// Helper method, Set value to control when item has been changed.
        /// </summary>
        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The finally block also runs on the early return below, so EndInit always follows
            // BeginInit.
            try
            {
                this.OnBeginInitMetadata();

                // Store values of the previous item
                get_inner_data();

                // MultiSelect is off, so the count is either 0 or 1.
                int count = _digtalFromList.SelectedItems.Count;

                if (count > 0)
                {
                    _offlineButton.Enabled = true;
                    _onlineButton.Enabled = true;
                    _removeItemButton.Enabled = true;
                    _generalInfoGroup.Enabled = true;

                    _inner = _digtalFromList.SelectedItems[0].Tag as DigitalTransferInformationData;

                    if (_inner == null)
                        return;

                    var general = _inner.GeneralInfo;

                    _fornameCombo.Text = general.Formname;
                    _formspecText.Text = general.Formspec;
                    _formcontText.Text = general.Formcont;
                    _filedecText.Text = general.Filedec;
                    _dssizeText.Text = general.Dssize;
                    _transizeText.Text = general.Transize;

                    // One text box serves both version kinds. IsDataVersion checks _formspecRadio
                    // and shows Formverd, while IsNumberVersion checks _formvernameRadio and shows
                    // Formvern.
                    if (general.IsDataVersion)
                    {
                        _formspecRadio.Checked = true;
                        _formverdText.Text = general.Formverd;
                    }
                    else if (general.IsNumberVersion)
                    {
                        _formvernameRadio.Checked = true;
                        _formverdText.Text = general.Formvern;
                    }
                    else
                    {
                        // With neither flag set, the text is blanked and the radio buttons keep
                        // their current state.
                        _formverdText.Text = "";
                    }
                }
                else
                {
                    // Nothing is selected: the fields are blanked and every editing control is
                    // disabled.
                    clear_controls();
                    _offlineButton.Enabled = false;
                    _onlineButton.Enabled = false;
                    _removeItemButton.Enabled = false;
                    _generalInfoGroup.Enabled = false;
                }
            }
            finally
            {
                this.OnEndInitMetadata();
            }
        }

        /// <summary>
        /// Helper method, set inner value to null.
        /// </summary>
        private void clear_controls()
        {
            // Detaching the record first stops a later get_inner_data from copying the blanked
            // values into it.
            _inner = null;
            _dssizeText.Text = "";
            _filedecText.Text = "";
            _formcontText.Text = "";
            _fornameCombo.Text = "";
            _formspecText.Text = "";
            _transizeText.Text = "";
            _formverdText.Text = "";
            // Resets the radio pair to the version-name choice, the same default the designer
            // sets.
            _formvernameRadio.Checked = true;
        }

        /// <summary>
        /// Helper method, get value from control to inner control.
        /// </summary>
        private void get_inner_data()
        {
            // No record is selected, so there is nothing to save.
            if (_inner == null) return;

            var general = _inner.GeneralInfo;

            general.Formcont = _formcontText.Text;
            general.Dssize = _dssizeText.Text;
            general.Filedec = _filedecText.Text;
            general.Formname = _fornameCombo.Text;
            general.Formspec = _formspecText.Text;
            general.Transize = _transizeText.Text;

            // The radio decides which flag is set and which field takes the shared text. For
            // example, with _formspecRadio checked and text "X", IsDataVersion becomes true,
            // IsNumberVersion false and Formverd "X", while Formvern keeps its old value.
            if (_formspecRadio.Checked)
            {
                general.IsDataVersion = true;
                general.IsNumberVersion = false;
                general.Formverd = _formverdText.Text;
            }
            else
            {
                general.IsDataVersion = false;
                general.IsNumberVersion = true;
                general.Formvern = _formverdText.Text;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Dispose the panel.
        /// </summary>
        /// <param name="disposing">True if the managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is disposed once and then nulled, so a second Dispose call skips it.
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }

                // The dialog forms are not children of this panel, so base.Dispose would not reach
                // them. Disposing each form also disposes the panel docked inside it.
                if (_offlineform != null)
                {
                    _offlineform.Dispose();
                    _offlineform = null;
                }

                if (_onlineform != null)
                {
                    _onlineform.Dispose();
                    _onlineform = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalFormPanel));
            this._help = new System.Windows.Forms.Label();
            this._removeItemButton = new System.Windows.Forms.Button();
            this._newItemButton = new System.Windows.Forms.Button();
            this._digtalFromList = new MetadataEditor.UI.Controls.MEListView();
            this._generalInfoGroup = new System.Windows.Forms.GroupBox();
            this._formverdLabel = new System.Windows.Forms.Label();
            this._formverdText = new System.Windows.Forms.TextBox();
            this._formspecLabel = new System.Windows.Forms.Label();
            this._formspecText = new System.Windows.Forms.TextBox();
            this._dssizeLabel = new System.Windows.Forms.Label();
            this._dssizeText = new System.Windows.Forms.TextBox();
            this._transizeText = new System.Windows.Forms.TextBox();
            this._fornameLabel = new System.Windows.Forms.Label();
            this._fornameCombo = new System.Windows.Forms.ComboBox();
            this._formspecRadio = new System.Windows.Forms.RadioButton();
            this._formvernameRadio = new System.Windows.Forms.RadioButton();
            this.transizeLabel = new System.Windows.Forms.Label();
            this._formcontText = new System.Windows.Forms.TextBox();
            this.formcontLabel = new System.Windows.Forms.Label();
            this._filedecText = new System.Windows.Forms.TextBox();
            this.filedecLabel = new System.Windows.Forms.Label();
            this._offlineButton = new System.Windows.Forms.Button();
            this._onlineButton = new System.Windows.Forms.Button();
            this._generalInfoGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _help
            // 
            resources.ApplyResources(this._help, "_help");
            this._help.Name = "_help";
            // 
            // _removeItemButton
            // 
            this._removeItemButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._removeItemButton, "_removeItemButton");
            this._removeItemButton.Name = "_removeItemButton";
            this._removeItemButton.UseVisualStyleBackColor = false;
            this._removeItemButton.Click += new System.EventHandler(this.remove_item_button_Click);
            // 
            // _newItemButton
            // 
            this._newItemButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._newItemButton, "_newItemButton");
            this._newItemButton.Name = "_newItemButton";
            this._newItemButton.UseVisualStyleBackColor = false;
            this._newItemButton.Click += new System.EventHandler(this.new_item_button_Click);
            // 
            // _digtalFromList
            // 
            resources.ApplyResources(this._digtalFromList, "_digtalFromList");
            this._digtalFromList.HideSelection = false;
            this._digtalFromList.MultiSelect = false;
            this._digtalFromList.Name = "_digtalFromList";
            this._digtalFromList.TextItemPattern = "Digital Form - {2}";
            this._digtalFromList.UseCompatibleStateImageBehavior = false;
            this._digtalFromList.View = System.Windows.Forms.View.List;
            this._digtalFromList.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
            // 
            // _generalInfoGroup
            // 
            this._generalInfoGroup.Controls.Add(this._filedecText);
            this._generalInfoGroup.Controls.Add(this.filedecLabel);
            this._generalInfoGroup.Controls.Add(this._formcontText);
            this._generalInfoGroup.Controls.Add(this.formcontLabel);
            this._generalInfoGroup.Controls.Add(this._formspecText);
            this._generalInfoGroup.Controls.Add(this._formspecLabel);
            this._generalInfoGroup.Controls.Add(this._dssizeText);
            this._generalInfoGroup.Controls.Add(this._dssizeLabel);
            this._generalInfoGroup.Controls.Add(this._transizeText);
            this._generalInfoGroup.Controls.Add(this.transizeLabel);
            this._generalInfoGroup.Controls.Add(this._formspecRadio);
            this._generalInfoGroup.Controls.Add(this._formvernameRadio);
            this._generalInfoGroup.Controls.Add(this._formverdText);
            this._generalInfoGroup.Controls.Add(this._formverdLabel);
            this._generalInfoGroup.Controls.Add(this._fornameCombo);
            this._generalInfoGroup.Controls.Add(this._fornameLabel);
            resources.ApplyResources(this._generalInfoGroup, "_generalInfoGroup");
            this._generalInfoGroup.Name = "_generalInfoGroup";
            this._generalInfoGroup.TabStop = false;
            // 
            // _formverdLabel
            // 
            resources.ApplyResources(this._formverdLabel, "_formverdLabel");
            this._formverdLabel.Name = "_formverdLabel";
            // 
            // _formverdText
            // 
            resources.ApplyResources(this._formverdText, "_formverdText");
            this._formverdText.Name = "_formverdText";
            // 
            // _formspecLabel
            // 
            resources.ApplyResources(this._formspecLabel, "_formspecLabel");
            this._formspecLabel.Name = "_formspecLabel";
            // 
            // _formspecText
            // 
            resources.ApplyResources(this._formspecText, "_formspecText");
            this._formspecText.Name = "_formspecText";
            // 
            // _dssizeLabel
            // 
            resources.ApplyResources(this._dssizeLabel, "_dssizeLabel");
            this._dssizeLabel.Name = "_dssizeLabel";
            // 
            // _dssizeText
            // 
            resources.ApplyResources(this._dssizeText, "_dssizeText");
            this._dssizeText.Name = "_dssizeText";
            // 
            // _transizeText
            // 
            resources.ApplyResources(this._transizeText, "_transizeText");
            this._transizeText.Name = "_transizeText";
            // 
            // _fornameLabel
            // 
            resources.ApplyResources(this._fornameLabel, "_fornameLabel");
            this._fornameLabel.Name = "_fornameLabel";
            // 
            // _fornameCombo
            // 
            resources.ApplyResources(this._fornameCombo, "_fornameCombo");
            this._fornameCombo.FormattingEnabled = true;
            this._fornameCombo.Items.AddRange(new object[] {
            resources.GetString("_fornameCombo.Items"),
            resources.GetString("_fornameCombo.Items1"),
            resources.GetString("_fornameCombo.Items2"),
            resources.GetString("_fornameCombo.Items3"),
            resources.GetString("_fornameCombo.Items4"),
            resources.GetString("_fornameCombo.Items5"),
            resources.GetString("_fornameCombo.Items6"),
            resources.GetString("_fornameCombo.Items7"),
            resources.GetString("_fornameCombo.Items8"),
            resources.GetString("_fornameCombo.Items9"),
            resources.GetString("_fornameCombo.Items10"),
            resources.GetString("_fornameCombo.Items11"),
            resources.GetString("_fornameCombo.Items12"),
            resources.GetString("_fornameCombo.Items13"),
            resources.GetString("_fornameCombo.Items14"),
            resources.GetString("_fornameCombo.Items15"),
            resources.GetString("_fornameCombo.Items16"),
            resources.GetString("_fornameCombo.Items17"),
            resources.GetString("_fornameCombo.Items18"),
            resources.GetString("_fornameCombo.Items19"),
            resources.GetString("_fornameCombo.Items20")});
            this._fornameCombo.Name = "_fornameCombo";
            // 
            // _formspecRadio
            // 
            resources.ApplyResources(this._formspecRadio, "_formspecRadio");
            this._formspecRadio.Name = "_formspecRadio";
            this._formspecRadio.UseVisualStyleBackColor = true;
            // 
            // _formvernameRadio
            // 
            resources.ApplyResources(this._formvernameRadio, "_formvernameRadio");
            this._formvernameRadio.Checked = true;
            this._formvernameRadio.Name = "_formvernameRadio";
            this._formvernameRadio.TabStop = true;
            this._formvernameRadio.UseVisualStyleBackColor = true;
            // 
            // transizeLabel
            // 
            resources.ApplyResources(this.transizeLabel, "transizeLabel");
            this.transizeLabel.Name = "transizeLabel";
            // 
            // _formcontText
            // 
            resources.ApplyResources(this._formcontText, "_formcontText");
            this._formcontText.Name = "_formcontText";
            // 
            // formcontLabel
            // 
            resources.ApplyResources(this.formcontLabel, "formcontLabel");
            this.formcontLabel.Name = "formcontLabel";
            // 
            // _filedecText
            // 
            resources.ApplyResources(this._filedecText, "_filedecText");
            this._filedecText.Name = "_filedecText";
            // 
            // filedecLabel
            // 
            resources.ApplyResources(this.filedecLabel, "filedecLabel");
            this.filedecLabel.Name = "filedecLabel";
            // 
            // _offlineButton
            // 
            resources.ApplyResources(this._offlineButton, "_offlineButton");
            this._offlineButton.Name = "_offlineButton";
            this._offlineButton.UseVisualStyleBackColor = true;
            this._offlineButton.Click += new System.EventHandler(this.offline_dialog);
            // 
            // _onlineButton
            // 
            resources.ApplyResources(this._onlineButton, "_onlineButton");
            this._onlineButton.Name = "_onlineButton";
            this._onlineButton.UseVisualStyleBackColor = true;
            this._onlineButton.Click += new System.EventHandler(this.online_dialog);
            // 
            // DigitalFormPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._offlineButton);
            this.Controls.Add(this._onlineButton);
            this.Controls.Add(this._generalInfoGroup);
            this.Controls.Add(this._digtalFromList);
            this.Controls.Add(this._removeItemButton);
            this.Controls.Add(this._newItemButton);
            this.Controls.Add(this._help);
            this.Name = "DigitalFormPanel";
            this._generalInfoGroup.ResumeLayout(false);
            this._generalInfoGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Controls members

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The list is an MEListView whose items each carry one record in their Tag.
        /// </summary>
        private MEListView _digtalFromList;
        private GroupBox _generalInfoGroup;
        
        private Label _formspecLabel;
        private TextBox _formspecText;
        
        private Label _dssizeLabel;
        private TextBox _dssizeText;
        private TextBox _transizeText;

        private Label _fornameLabel;        
        private ComboBox _fornameCombo;

        /// <summary>
        /// These two radios share _generalInfoGroup, so exactly one is checked, and get_inner_data
        /// reads only _formspecRadio.
        /// </summary>
        private RadioButton _formspecRadio;
        private RadioButton _formvernameRadio;
        private Label transizeLabel;
        private TextBox _formcontText;
        private Label formcontLabel;
        private TextBox _filedecText;
        private Label filedecLabel;
        private Label _formverdLabel;
        private TextBox _formverdText;
        
        /// <summary>
        /// Panel caption help set.
        /// </summary>
        private Label _help;

        /// <summary>
        /// Button send metadata into Offline dialog.
        /// </summary>
        private Button _offlineButton;

        /// <summary>
        /// Button add new item into listview.
        /// </summary>
        private Button _newItemButton;

        /// <summary>
        /// Button remove item from listvied. 
        /// </summary>
        private Button _removeItemButton;
        
        /// <summary>
        /// Button send metadata into Online dialog.
        /// </summary>
        private Button _onlineButton;

        #endregion
    }
}
