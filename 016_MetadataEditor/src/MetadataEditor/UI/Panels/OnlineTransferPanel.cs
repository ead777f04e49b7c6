/*
 * Edits a list of online transfer options in a WinForms panel: each list view item holds one
 * OnlineTransfter in its Tag, and selecting an item copies its access instructions, computer text
 * and computers into the text boxes and grid. Each grid row carries an OnlineTransfter.Computer in
 * its Tag, and the row's combo value picks whether the network adapter or dial-up sub-panel is
 * shown for it. The shown sub-panel's save routine is parked as an Action in
 * pnlAdditionalParams.Tag and run before another row is shown or the item is written back, so
 * edits flow from sub-panel to Computer to OnlineTransfter. GetMetadata flushes the current edit
 * and returns the same objects that were edited in place. Programmatic filling of controls is
 * bracketed by the begin and end init hooks so a host can ignore the change events it raises.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.DigitalTransferInformationData;
using MetadataEditor.Common.Utils;
using MetadataEditor.UI.Panels;

namespace MetadataEditor.UI.Panels
{
    using Properties = Metadata.Standards.FGDC.Properties;
    /// <summary>
    /// See FGDC standard Online option
    /// </summary>
    public class OnlineTransferPanel : UserControl
    {
        /// <summary>
        /// Builds the designer controls, then creates the two reusable sub-panels; both must exist
        /// before InitHelpProvider or SubscribeToChangeData is called.
        /// </summary>
        public OnlineTransferPanel()
        {
            InitializeComponent();
            LoadControls();
        }

        /// <summary>
        /// Item currently bound to the controls; it is the same reference as the selected list
        /// item's Tag, so write-backs land directly in the list data. Null when nothing is
        /// selected, which makes UpdateTabControl skip writing back.
        /// </summary>
        private OnlineTransfter _transfer;
        /// <summary>
        /// Created once and reused for every network row; it sits inside pnlAdditionalParams only
        /// while such a row is selected.
        /// </summary>
        private NetworkAdapterPanel networkAdapterPanel;
        private DialupInstructionsPanel dialupInstructionsPanel;

        /// <summary>
        /// Replaces the list contents; selecting the first item raises SelectedIndexChanged, which
        /// loads that item into the controls. An empty list leaves the detail group and the remove
        /// button disabled.
        /// </summary>
        public void SetMetadata(IList<OnlineTransfter> onlinopt)
        {
            if (onlinopt == null)
                throw new ArgumentNullException(Properties.Resources.kju);

            lvSelection.Items.Clear();
            ClearControls();
            buttonRemove.Enabled = false;
            gbDetail.Enabled = false;

            //add new controls for new metadata
            foreach (OnlineTransfter transfer in onlinopt)
                lvSelection.AddNewItem(transfer);

            //we have item
            if (lvSelection.Items.Count > 0)
                lvSelection.Items[0].Selected = true;
        }

        /// <summary>
        /// UpdateTabControl first copies pending control values into the selected item; the
        /// returned list holds the Tag objects themselves, in list view order.
        /// </summary>
        public IList<OnlineTransfter> GetMetadata()
        {
            //get data from controls
            UpdateTabControl();

            var onlinopts = new List<OnlineTransfter>();
            foreach (ListViewItem item in lvSelection.Items)
                onlinopts.Add(item.Tag as OnlineTransfter);

            return onlinopts;
        }
        /// <summary>
        /// Add help information for each control
        /// Help text can create from many different sources
        /// This form use metadata standard text
        /// </summary>
        /// <param name="helper"></param> 
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException(Properties.Resources.kju);
            //We can use different help texts for controls

            Gui.InitHelpText(helper, labelSelectionInstructions, (Control) lvSelection, Properties.Resources.ResourceText62615);
            // The sub-panels register help text for their own controls.
            networkAdapterPanel.InitHelpProvider(helper);
            dialupInstructionsPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, dgvAddressInformation, Properties.Resources.ResourceText61258, new string[]{Properties.Resources.ResourceText58196});
            Gui.InitHelpText(helper, mlblAccInstr, (Control)mtbAccInstr, Properties.Resources.ResourceText58446);
            Gui.InitHelpText(helper, labelOnlineComputers, (Control)txtOnlineComputers, Properties.Resources.ResourceText61462);
            Gui.InitHelpText(helper,  buttonAdd, Properties.Resources.LocalizedText47);
            Gui.InitHelpText(helper,  buttonRemove, Properties.Resources.LocalizedText233);
        }

        /// <summary>
        /// Add event listener that dataset data was changed
        /// </summary>
        /// <param name="handler">Event handler</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            //we use TextChanged event for know that we must save new value
            mtbAccInstr.TextChanged += handler;
            networkAdapterPanel.SubscribeToChangeData(handler);
            dialupInstructionsPanel.SubscribeToChangeData(handler);
            txtOnlineComputers.TextChanged += handler;
            // handler.Invoke is passed as a method group because the row events use their own
            // delegate types, whose (sender, args) signature still fits the handler.
            dgvAddressInformation.RowsAdded += handler.Invoke; 
            dgvAddressInformation.CurrentCellDirtyStateChanged+=handler;
            dgvAddressInformation.RowsRemoved += handler.Invoke;
        }

        /// <summary>
        /// Hooks run around programmatic filling of controls; this class only invokes them, and the
        /// host assigns them.
        /// </summary>
        private Action _beginInitMetadata;

        internal Action BeginInitMetadataHandler
        {
            get { return _beginInitMetadata; }
            set { _beginInitMetadata = value; }
        }

        private Action _endInitMetadata;

        internal Action EndInitMetadataHandler
        {
            get { return _endInitMetadata; }
            set { _endInitMetadata = value; }
        }

        /// <summary>
        /// OnEndLoadMetadata occur after the metadata is loaded into the controls
        /// </summary>
        protected void OnEndInitMetadata()
        {
            if (EndInitMetadataHandler != null)
                EndInitMetadataHandler();
        }
        /// <summary>
        /// OnBeginLoadMetadata occur before the metadata is loaded into the controls
        /// </summary>
        protected void OnBeginInitMetadata()
        {
            if (BeginInitMetadataHandler != null)
                BeginInitMetadataHandler();
        }

        #region Private methods

        private void LoadControls()
        {
            networkAdapterPanel = new NetworkAdapterPanel();
            dialupInstructionsPanel = new DialupInstructionsPanel();

            networkAdapterPanel.Dock = DockStyle.Fill;
            dialupInstructionsPanel.Dock = DockStyle.Fill;

        }

        /// <summary>
        /// A combo cell normally commits its value only when the cell is left, so the edit is
        /// committed at once here and the sub-panel is swapped to match the new choice.
        /// </summary>
        private void dgvAddressInformation_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            dgvAddressInformation.CommitEdit(DataGridViewDataErrorContexts.CurrentCellChange);
            OnInitSelCheck(sender, e);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            lvSelection.AddNewItem(new OnlineTransfter());
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Nulling _transfer first keeps UpdateTabControl, run by the resulting selection
            // change, from writing the emptied controls back into any item.
            ClearControls();
            lvSelection.RemoveSelectedItem();
        }

        private void lvSelection_OnItemChanged(object sender, EventArgs e)
        {
            try
            {
                // The begin hook and the finally block wrap the whole reload, so the end hook
                // fires even on the early return below.
                OnBeginInitMetadata();
                //Update our values
                UpdateTabControl();
                // By now the previous item has been written back, so _transfer can be repointed to
                // the new selection.
                int cntSel = lvSelection.SelectedItems.Count;

                if (cntSel > 0)
                {
                    buttonRemove.Enabled = true;
                    gbDetail.Enabled = true;

                    //get variable as reference
                    //set data to control
                    _transfer = lvSelection.SelectedItems[0].Tag as OnlineTransfter;

                    if (_transfer == null)
                        return;

                    mtbAccInstr.Text = _transfer.Accinstr;
                    txtOnlineComputers.Text = _transfer.Oncomp;

                    dgvAddressInformation.Rows.Clear(); 
                    // A row still present at index 0 after Clear can only be the grid's new-row
                    // entry; it gets a fresh Computer just as user-added rows do.
                    dgvAddressInformation.Rows[0].Tag = new OnlineTransfter.Computer();
                    // Only computers flagged as network or dial-up get a row; one with neither
                    // flag is not shown, and the next UpdateTabControl rebuilds Computers from the
                    // rows without it.
                    foreach (OnlineTransfter.Computer a in _transfer.Computers)
                    {
                        if (a.IsNetwork)
                        { 
                            // Items[0] stands for network and Items[1] for dial-up; OnInitSelCheck
                            // compares cell values against the same two entries.
                            int rowIndex = dgvAddressInformation.Rows.Add(_cb_networkAdapteOption.Items[0]);
                            dgvAddressInformation.Rows[rowIndex].Tag = a;
                                
                        }
                        else if (a.IsDialinst)
                        { 
                            int rowIndex = dgvAddressInformation.Rows.Add(_cb_networkAdapteOption.Items[1]);
                            dgvAddressInformation.Rows[rowIndex].Tag = a;
                        }
                    }

                    if (dgvAddressInformation.Rows.Count > 0)
                        dgvAddressInformation.Rows[0].Selected = true;
                }
                else
                {
                    ClearControls();
                    buttonRemove.Enabled = false;
                    gbDetail.Enabled = false;
                }
            }
            finally
            {
                OnEndInitMetadata();
            }
        }
        /// <summary>
        /// Gives each row the user creates its own Computer, so OnInitSelCheck and UpdateTabControl
        /// find one in the Tag.
        /// </summary>
        void dgvAddressInformation_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            e.Row.Tag = new OnlineTransfter.Computer();
        }

        /// <summary>
        /// Swaps the sub-panel for the selected grid row. The panel is emptied and the previous
        /// row's parked Action is run first, so that row's values reach its Computer before the
        /// shared sub-panel is refilled for another row.
        /// </summary>
        private void OnInitSelCheck(object sender, EventArgs e)
        {
            pnlAdditionalParams.Controls.Clear();
            if (pnlAdditionalParams.Tag != null)
            {
                ((Action)pnlAdditionalParams.Tag).Invoke();
                pnlAdditionalParams.Tag = null;
            }
            if (dgvAddressInformation.SelectedCells.Count>0)
            {
                var cc = dgvAddressInformation.SelectedCells[0].OwningRow.Tag as OnlineTransfter.Computer;
                if (cc != null)
                {
                    // A cell still holding no value matches neither option and leaves the panel
                    // empty.
                    if (object.Equals(dgvAddressInformation.SelectedCells[0].Value, _cb_networkAdapteOption.Items[0]))
                    {
                        try
                        {
                            // Filling the sub-panel raises change events, so it happens inside the
                            // init bracket; the flags mark this Computer as network only.
                            OnBeginInitMetadata();
                            cc.IsDialinst = false;
                            networkAdapterPanel.SetMetadata(cc.Networkr);
                            cc.IsNetwork = true;
                        }
                        finally
                        {
                            OnEndInitMetadata();
                        }
                        // The sub-panel's Tag records which Computer the parked Action writes back
                        // to.
                        networkAdapterPanel.Tag = cc;
                        pnlAdditionalParams.Tag = new Action(UpdateNetworkAdapater);
                        pnlAdditionalParams.Controls.Add(networkAdapterPanel);
                    }
                    else if (object.Equals(dgvAddressInformation.SelectedCells[0].Value, _cb_networkAdapteOption.Items[1]))
                    {
                        try
                        {
                            OnBeginInitMetadata();
                            cc.IsNetwork=false;
                            cc.IsDialinst = true;
                            //now set
                            dialupInstructionsPanel.SetMetadata(cc);
                        }
                        finally
                        {
                            OnEndInitMetadata();
                        }
                        dialupInstructionsPanel.Tag = cc;
                        pnlAdditionalParams.Tag=new Action(UpdateDialUpInstructions);
                        pnlAdditionalParams.Controls.Add(dialupInstructionsPanel);
                    }
                }
            }
        }
        #endregion

        #region Update tab controls

        /// <summary>
        /// After this, UpdateTabControl does nothing until a new item is selected and assigned to
        /// _transfer.
        /// </summary>
        private void ClearControls()
        {
            _transfer = null;
            mtbAccInstr.Text = "";
            txtOnlineComputers.Text = "";
            dgvAddressInformation.Rows.Clear();
        }

        /// <summary>
        /// Writes the controls back into _transfer. The parked sub-panel Action runs first so each
        /// row's Computer is current, then Computers is cleared and rebuilt from the grid rows in
        /// display order, skipping the new-row entry; for example, three filled rows plus the new
        /// row yield three Computers.
        /// </summary>
        private void UpdateTabControl()
        {
            if (_transfer == null)
                return;
            
                var val= pnlAdditionalParams.Tag;
                if (val != null)
                {
                    pnlAdditionalParams.Controls.Clear();
                    ((Action)pnlAdditionalParams.Tag).Invoke();
                    pnlAdditionalParams.Tag = null;
                }
            _transfer.Accinstr = mtbAccInstr.Text;
            _transfer.Computers.Clear();
            _transfer.Oncomp = txtOnlineComputers.Text;
            foreach (DataGridViewRow row in dgvAddressInformation.Rows)
            {
                if (!row.IsNewRow)
                    _transfer.Computers.Add(row.Tag as OnlineTransfter.Computer);
            }
        }

        /// <summary>
        /// Replaces Networkr with what the network sub-panel returns, on the Computer stored in
        /// that panel's Tag.
        /// </summary>
        private void UpdateNetworkAdapater()
        { 
            var transfer = (OnlineTransfter.Computer) networkAdapterPanel.Tag;
            transfer.IsNetwork = true;
            transfer.IsDialinst = false;
            transfer.Networkr = networkAdapterPanel.GetMetadata();
        }

        private void UpdateDialUpInstructions()
        {
            // Copies each dial-up field into the existing Computer instead of replacing it, since
            // that object is the one referenced by the grid row's Tag and by _transfer.Computers.
            var transfer = (OnlineTransfter.Computer)dialupInstructionsPanel.Tag;
            var tmp = dialupInstructionsPanel.GetMetadata();
            transfer.IsNetwork = false;
            transfer.IsDialinst = true;
            //copy
            transfer.Compress = tmp.Compress;
            transfer.Highbps = tmp.Highbps;
            transfer.Lowbps = tmp.Lowbps;
            transfer.Numdata = tmp.Numdata;
            transfer.Numstop = tmp.Numstop;
            transfer.Parity = tmp.Parity;
            transfer.Dialtel = tmp.Dialtel;
            transfer.Dialfile = tmp.Dialfile;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
                // The sub-panels are not in components, and at most one of them is in the control
                // tree at a time, so they are disposed explicitly here.
                if (networkAdapterPanel != null)
                {
                    networkAdapterPanel.Dispose();
                    networkAdapterPanel = null;
                }
                if (dialupInstructionsPanel != null)
                {
                    dialupInstructionsPanel.Dispose();
                    dialupInstructionsPanel = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; it also wires the grid's UserAddedRow, CurrentCellDirtyStateChanged and
        /// SelectionChanged events and the list's SelectedIndexChanged, which drive the editing
        /// flow above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(OnlineTransferPanel));
            buttonRemove = new System.Windows.Forms.Button();
            buttonAdd = new System.Windows.Forms.Button();
            labelSelectionInstructions = new System.Windows.Forms.Label();
            mlblAccInstr = new System.Windows.Forms.Label();
            mtbAccInstr = new System.Windows.Forms.TextBox();
            labelOnlineComputers = new System.Windows.Forms.Label();
            txtOnlineComputers = new System.Windows.Forms.TextBox();
            gbDetail = new System.Windows.Forms.GroupBox();
            pnlAdditionalParams = new System.Windows.Forms.GroupBox();
            dgvAddressInformation = new System.Windows.Forms.DataGridView();
            _cb_networkAdapteOption = new System.Windows.Forms.DataGridViewComboBoxColumn();
            lvSelection = new MetadataEditor.UI.Controls.MEListView();
            gbDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvAddressInformation)).BeginInit();
            SuspendLayout();
            // 
            // buttonRemove
            // 
            buttonRemove.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(buttonRemove, "button3");
            buttonRemove.Name = "button3";
            buttonRemove.UseVisualStyleBackColor = false;
            buttonRemove.Click += new System.EventHandler(buttonRemove_Click);
            // 
            // buttonAdd
            // 
            buttonAdd.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(buttonAdd, "button2");
            buttonAdd.Name = "button2";
            buttonAdd.UseVisualStyleBackColor = false;
            buttonAdd.Click += new System.EventHandler(buttonAdd_Click);
            // 
            // labelSelectionInstructions
            // 
            resources.ApplyResources(labelSelectionInstructions, "label1");
            labelSelectionInstructions.Name = "label1";
            // 
            // mlblAccInstr
            // 
            resources.ApplyResources(mlblAccInstr, "externalIDLabel");
            mlblAccInstr.Name = "externalIDLabel";
            // 
            // mtbAccInstr
            // 
            mtbAccInstr.AcceptsReturn = true;
            resources.ApplyResources(mtbAccInstr, "mtbAccInstr");
            mtbAccInstr.Name = "mtbAccInstr";
            // 
            // labelOnlineComputers
            // 
            resources.ApplyResources(labelOnlineComputers, "label2");
            labelOnlineComputers.Name = "label2";
            // 
            // txtOnlineComputers
            // 
            txtOnlineComputers.AcceptsReturn = true;
            resources.ApplyResources(txtOnlineComputers, "txtOnlineComputers");
            txtOnlineComputers.Name = "txtOnlineComputers";
            // 
            // addressInformationGroupBox
            // 
            resources.ApplyResources(gbDetail, "addressInformationGroupBox");
            gbDetail.Controls.Add(pnlAdditionalParams);
            gbDetail.Controls.Add(dgvAddressInformation);
            gbDetail.Name = "addressInformationGroupBox";
            gbDetail.TabStop = false;
            // 
            // additionalParamsGroupBox
            // 
            resources.ApplyResources(pnlAdditionalParams, "additionalParamsGroupBox");
            pnlAdditionalParams.Name = "additionalParamsGroupBox";
            pnlAdditionalParams.TabStop = false;
            // 
            // addressInformationGridView
            // 
            resources.ApplyResources(dgvAddressInformation, "addressInformationGridView");
            dgvAddressInformation.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvAddressInformation.Columns.AddRange(new DataGridViewColumn[] { _cb_networkAdapteOption });
            dgvAddressInformation.MultiSelect = false;
            dgvAddressInformation.Name = "addressInformationGridView";
            dgvAddressInformation.UserAddedRow += new DataGridViewRowEventHandler(dgvAddressInformation_UserAddedRow);
            dgvAddressInformation.CurrentCellDirtyStateChanged+=new EventHandler(dgvAddressInformation_CurrentCellDirtyStateChanged);
            dgvAddressInformation.SelectionChanged += new System.EventHandler(OnInitSelCheck);
            // 
            // connectionTypeColumn
            // 
            _cb_networkAdapteOption.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _cb_networkAdapteOption.DisplayStyleForCurrentCellOnly = true;
            _cb_networkAdapteOption.FillWeight = 200F;
            resources.ApplyResources(_cb_networkAdapteOption, "connectionTypeColumn");
            _cb_networkAdapteOption.Items.AddRange(new object[] {
													resources.GetString("connectionTypeColumn.Items"),
													resources.GetString("connectionTypeColumn.Items1")});
            _cb_networkAdapteOption.Name = "connectionTypeColumn";
            // 
            // itemName
            // 
            resources.ApplyResources(lvSelection, "itemName");
            lvSelection.HideSelection = false;
            lvSelection.Name = "itemName";
            lvSelection.TextItemPattern = "{0}";
            lvSelection.UseCompatibleStateImageBehavior = false;
            lvSelection.View = View.List;
            lvSelection.SelectedIndexChanged += new System.EventHandler(lvSelection_OnItemChanged);
            // 
            // OnlineTransferPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(gbDetail);
            Controls.Add(labelOnlineComputers);
            Controls.Add(txtOnlineComputers);
            Controls.Add(mlblAccInstr);
            Controls.Add(mtbAccInstr);
            Controls.Add(buttonRemove);
            Controls.Add(buttonAdd);
            Controls.Add(labelSelectionInstructions);
            Controls.Add(lvSelection);
            Name = "transfer";
            gbDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dgvAddressInformation)).EndInit();
            ResumeLayout(false);
            PerformLayout();
		}

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label labelSelectionInstructions;
        private MetadataEditor.UI.Controls.MEListView lvSelection;
        private System.Windows.Forms.Label mlblAccInstr;
        private System.Windows.Forms.TextBox mtbAccInstr;
        private System.Windows.Forms.Label labelOnlineComputers;
        private System.Windows.Forms.TextBox txtOnlineComputers;
        private System.Windows.Forms.GroupBox gbDetail;
        private DataGridView dgvAddressInformation;
        private GroupBox pnlAdditionalParams;
        /// <summary>
        /// Combo column whose two items, in this order, mean network and dial-up.
        /// </summary>
        private DataGridViewComboBoxColumn _cb_networkAdapteOption;

        #endregion
	}
}
