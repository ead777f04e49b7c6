/*
 * A dialog that lists layers with checkboxes and keeps one history Entry per layer, each holding a
 * change type, the current Windows user, a timestamp and a comment. InitLayers must be called
 * before showing the form: it gives every list item its own Entry in the item's Tag. Selecting an
 * item copies its Entry into the user, date and comment boxes, and comment edits are written back
 * to that same Entry through _selectedEntry. On OK, the entries of checked layers only are
 * gathered into RawdataHistory, keyed by layer name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MetadataEditor.AL.Data.HistoryData;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.UI.Forms {
    public class DataHistoryForm : System.Windows.Forms.Form {
        public const string _NAME = "DataHistoryForm";
        /// <summary>
        /// The Entry whose comment the comment box currently edits, or null when no item is
        /// selected.
        /// </summary>
        private Entry _selectedEntry;
        /// <summary>
        /// Stays null until btClose_Click runs, so readers must check DialogResult before using
        /// RawdataHistory.
        /// </summary>
        private Dictionary<string, Entry> _rawdataHistory;

        public DataHistoryForm() {
            InitializeComponent();
            InitInterface();
        }

        public IDictionary<string, Entry> RawdataHistory {
            get { return _rawdataHistory; }
        }

        /// <summary>
        /// The list sorts in ascending order, so item 0 is the alphabetically first layer.
        /// Selecting it fires SelectedIndexChanged, which fills the detail boxes. Every Entry is
        /// created here, so its user is fixed when the list is built.
        /// </summary>
        public void InitLayers(IList<string> layers) {
            Entry entry;
            ListViewItem item;
            lvLayers.BeginUpdate();
            try {
                lvLayers.Items.Clear();
                foreach (string layer in layers) {
                    entry = CreateEntry();
                    item = new ListViewItem {
                        Name = layer,
                        Tag = entry,
                        Text = layer
                    };
                    lvLayers.Items.Add(item);
                }
                if (lvLayers.Items.Count > 0) {
                    lvLayers.Items[0].Selected = true;
                }
            } finally {
                lvLayers.EndUpdate();
            }
        }

        private void InitInterface() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataEditor.UI.Forms.DataHistoryForm));
            Gui.InitHelpText(this.spHelpProvider, this.lChangeComment, this.tbChangeComment, resources.GetString("lChangeComment.HelpText"));
            Gui.InitHelpText(this.spHelpProvider, this.btClose, resources.GetString("btClose.HelpText"));
            Gui.InitHelpText(this.spHelpProvider, this.lDate, this.tbDate, resources.GetString("lDate.HelpText"));
            Gui.InitHelpText(this.spHelpProvider, this.lUser, this.tbUser, resources.GetString("lUser.HelpText"));
            Gui.InitHelpText(this.spHelpProvider, this.btCancel, resources.GetString("btCancel.HelpText"));
            Gui.InitHelpText(this.spHelpProvider, this.lChangeType, this.lvLayers, resources.GetString("lLayers.HelpText"));
        }

        /// <summary>
        /// GetCurrent can throw SecurityException. In that case the error is logged and the
        /// anonymous identity supplies the user name. The date is a DateTime.Now string in the
        /// current culture.
        /// </summary>
        private static Entry CreateEntry() {
            System.Security.Principal.WindowsIdentity identity = null;
            try {
                identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            }
            catch (System.Security.SecurityException se) {
                Logger.Error(se, "DataHistoryForm.CreateEntry: no user name");
            }
            if (identity == null)
                identity = System.Security.Principal.WindowsIdentity.GetAnonymous();
            return new Entry {
                ChangeType = "Edited",
                User = identity.Name,
                Date = DateTime.Now.ToString(),
                Comment = String.Empty
            };
        }

        #region event handlers
        
        private void lvLayers_SelectedIndexChanged(object sender, EventArgs e) {
			if (lvLayers.SelectedItems.Count > 0)
            {
                // The comment box is editable only when the selected layer is checked.
                tbChangeComment.Enabled = lvLayers.SelectedItems[0].Checked;
                // _selectedEntry must be set before UpdateEntry fills the comment box. That fill
                // raises TextChanged, which writes into _selectedEntry, so the old order would
                // copy this entry's comment into the previously selected one.
                _selectedEntry = lvLayers.SelectedItems[0].Tag as Entry; 
                UpdateEntry(_selectedEntry);
			}
			else
			{
                _selectedEntry = null;
                tbChangeComment.Text = String.Empty;
                tbChangeComment.Enabled = false;
                tbUser.Text = String.Empty;
                tbDate.Text = String.Empty;
			}
        }

        /// <summary>
        /// Checking an unselected item selects it, and the selection handler then sets the comment
        /// box's state. An item that is already selected fires no selection change, so the state is
        /// set here directly.
        /// </summary>
        private void lvLayers_ItemChecked(object sender, ItemCheckedEventArgs e) {
            var isselected = e.Item.Selected;
            if (!isselected)
                e.Item.Selected = true;
            else
                tbChangeComment.Enabled = e.Item.Checked;
            UpdateChBSelectAll();
        }

        private void UpdateEntry(Entry currEntry) {
            // Each time an entry is selected, its Date is reset to the current time. The shown
            // date is therefore the last viewing time, not the creation time.
            currEntry.Date = DateTime.Now.ToString();
            tbUser.Text = currEntry.User;
            tbDate.Text = currEntry.Date;
            tbChangeComment.Text = currEntry.Comment;
        }

        private void tbChangeComment_TextChanged(object sender, EventArgs e) {
			if (_selectedEntry != null)
			{
				_selectedEntry.Comment = tbChangeComment.Text;
			}
        }

        /// <summary>
        /// Builds a fresh dictionary from checked items only and returns DialogResult.OK. If two
        /// layers share the same text, Dictionary.Add throws ArgumentException.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e) {
            _rawdataHistory = new Dictionary<string, Entry>();
            foreach (ListViewItem item in lvLayers.Items) {
                if (item.Checked) {
                    _rawdataHistory.Add(item.Text, item.Tag as Entry);
                }
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btCancel_Click(object sender, EventArgs e) {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Setting each item's Checked raises ItemChecked per item. Because MultiSelect is off,
        /// this moves the selection through the items and recomputes the select-all state each
        /// time.
        /// </summary>
        private void chbSelectAll_Click(object sender, EventArgs e) {
            var newState = chbSelectAll.Checked;
            foreach (ListViewItem layer in lvLayers.Items)
                layer.Checked = newState;
        }

        /// <summary>
        /// Sets a three-way state. With 3 items and 1 checked it gives Indeterminate, with 3 of 3
        /// checked it gives Checked, and with 0 checked, including an empty list, it gives
        /// Unchecked.
        /// </summary>
        private void UpdateChBSelectAll() {
            var isitemschecked = lvLayers.CheckedItems.Count > 0;
            var isnotallitemschecked = lvLayers.Items.Count != lvLayers.CheckedItems.Count;
            if (isitemschecked && isnotallitemschecked)
                chbSelectAll.CheckState = CheckState.Indeterminate;
            else {
                chbSelectAll.CheckState = isitemschecked ? CheckState.Checked : CheckState.Unchecked;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DataHistoryForm));
            this.btClose = new System.Windows.Forms.Button();
            this.tbChangeComment = new System.Windows.Forms.TextBox();
            this.tbDate = new System.Windows.Forms.TextBox();
            this.tbUser = new System.Windows.Forms.TextBox();
            this.lChangeComment = new System.Windows.Forms.Label();
            this.lDate = new System.Windows.Forms.Label();
            this.lUser = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.lChangeType = new System.Windows.Forms.Label();
            this.lvLayers = new System.Windows.Forms.ListView();
            this.chLayer = new System.Windows.Forms.ColumnHeader();
            this.spHelpProvider = new SoldeVik.IxdaVan.UI.WinFormsControls.SmartHelpProvider();
            this.chbSelectAll = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btClose
            // 
            resources.ApplyResources(this.btClose, "btClose");
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.MaximumSize = new System.Drawing.Size(75, 23);
            this.btClose.MinimumSize = new System.Drawing.Size(75, 23);
            this.btClose.Name = "btClose";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // tbChangeComment
            // 
            resources.ApplyResources(this.tbChangeComment, "tbChangeComment");
            this.tbChangeComment.Name = "tbChangeComment";
            this.tbChangeComment.TextChanged += new System.EventHandler(this.tbChangeComment_TextChanged);
            // 
            // tbDate
            // 
            resources.ApplyResources(this.tbDate, "tbDate");
            this.tbDate.Name = "tbDate";
            this.tbDate.ReadOnly = true;
            // 
            // tbUser
            // 
            resources.ApplyResources(this.tbUser, "tbUser");
            this.tbUser.Name = "tbUser";
            this.tbUser.ReadOnly = true;
            // 
            // lChangeComment
            // 
            resources.ApplyResources(this.lChangeComment, "lChangeComment");
            this.lChangeComment.Name = "lChangeComment";
            // 
            // lDate
            // 
            resources.ApplyResources(this.lDate, "lDate");
            this.lDate.Name = "lDate";
            // 
            // lUser
            // 
            resources.ApplyResources(this.lUser, "lUser");
            this.lUser.Name = "lUser";
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.MaximumSize = new System.Drawing.Size(75, 23);
            this.btCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btClose_Click);
            // 
            // lChangeType
            // 
            resources.ApplyResources(this.lChangeType, "lChangeType");
            this.lChangeType.Name = "lChangeType";
            // 
            // lvLayers
            // 
            this.lvLayers.CheckBoxes = true;
            this.lvLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chLayer});
            resources.ApplyResources(this.lvLayers, "lvLayers");
            this.lvLayers.HideSelection = false;
            this.lvLayers.MultiSelect = false;
            this.lvLayers.Name = "lvLayers";
            this.lvLayers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvLayers.UseCompatibleStateImageBehavior = false;
            this.lvLayers.View = System.Windows.Forms.View.Details;
            this.lvLayers.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvLayers_ItemChecked);
            this.lvLayers.SelectedIndexChanged += new System.EventHandler(this.lvLayers_SelectedIndexChanged);
            // 
            // chLayer
            // 
            resources.ApplyResources(this.chLayer, "chLayer");
            // 
            // chbSelectAll
            // 
            resources.ApplyResources(this.chbSelectAll, "chbSelectAll");
            this.chbSelectAll.Name = "chbSelectAll";
            this.chbSelectAll.UseVisualStyleBackColor = true;
            this.chbSelectAll.Click += new System.EventHandler(this.chbSelectAll_Click);
            // 
            // DataHistoryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chbSelectAll);
            this.Controls.Add(this.lvLayers);
            this.Controls.Add(this.lChangeType);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.tbChangeComment);
            this.Controls.Add(this.tbDate);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.lChangeComment);
            this.Controls.Add(this.lDate);
            this.Controls.Add(this.lUser);
            this.Controls.Add(this.btCancel);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataHistoryForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.TextBox tbChangeComment;
        private System.Windows.Forms.TextBox tbDate;
        private System.Windows.Forms.TextBox tbUser;
        private System.Windows.Forms.Label lChangeComment;
        private System.Windows.Forms.Label lDate;
        private System.Windows.Forms.Label lUser;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Label lChangeType;
        private System.Windows.Forms.ListView lvLayers;
        private System.Windows.Forms.ColumnHeader chLayer;
        private System.Windows.Forms.HelpProvider spHelpProvider;
        private System.Windows.Forms.CheckBox chbSelectAll;

    }
}
