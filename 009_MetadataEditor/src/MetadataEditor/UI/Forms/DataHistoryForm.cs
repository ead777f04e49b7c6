/*
 * Shows a dialog in which the user ticks layers and types a change comment for each, then returns
 * the ticked layers' history entries. InitLayers gives every layer its own new entry, stored in
 * the list item's Tag. Selecting an item makes its entry the currentEntry, and comment edits are
 * written straight into that entry. OK copies the ticked entries into RawdataHistory, keyed by
 * layer name. The "all layers" box and the item ticks keep each other in step.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.Utils.Logging;

namespace MetadataEditor.UI.Forms
{
    public partial class DataHistoryForm : Form
    {
        public const string _NAME = "DataHistoryForm";

        /// <summary>
        /// Entry of the selected item. It is null when nothing is selected, so comment edits then
        /// go nowhere.
        /// </summary>
        private HistoryData.Entry currentEntry;
        /// <summary>
        /// Stays null until OK is clicked, so callers should read RawdataHistory only after an OK
        /// result.
        /// </summary>
        Dictionary<string, HistoryData.Entry> _rawdataHistory;

        public DataHistoryForm()
        {
            InitializeComponent();
            //
            // Context help
            InitHelp();
        }

        public IDictionary<string, HistoryData.Entry> RawdataHistory
        {
            get { return _rawdataHistory; }
        }

        public void InitLayers(IList<string> layers)
        {
            // BeginUpdate and EndUpdate in try/finally let redrawing resume even if adding an item
            // throws.
            listLayers.BeginUpdate();
            try
            {
                listLayers.Items.Clear();
                foreach (string layer in layers)
                {
                    HistoryData.Entry history = NewEntry();
                    ListViewItem item = new ListViewItem
                    {
                        Name = layer,
                        Tag = history,
                        Text = layer,
                    };
                    listLayers.Items.Add(item);
                }
                if (listLayers.Items.Count > 0)
                {
                    // Selecting the first item raises SelectedIndexChanged, which fills the date,
                    // user and comment boxes for it.
                    listLayers.Items[0].Selected = true;
                }
            }
            finally
            {
                listLayers.EndUpdate();
            }
        }

        private void InitHelp()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataHistoryForm));
            //
            Gui.InitHelpText(helpProvider, buttOk, resources.GetString("buttOk.HelpText"));
            Gui.InitHelpText(helpProvider, buttCancel, resources.GetString("buttCancel.HelpText"));
            //
            Gui.InitHelpText(helpProvider, labLayers, listLayers, resources.GetString("listLayers.HelpText"));
            //
            Gui.InitHelpText(helpProvider, labDate, edtDate, resources.GetString("edtDate.HelpText"));
            Gui.InitHelpText(helpProvider, labUser, edtUser, resources.GetString("edtUser.HelpText"));
            Gui.InitHelpText(helpProvider, labComment, edtComment, resources.GetString("edtComment.HelpText"));
        }

        private static HistoryData.Entry NewEntry()
        {
            System.Security.Principal.WindowsIdentity currentUser = null;
            try
            {
                // If the identity can't be read, the error is logged and the anonymous identity is
                // used, so User is always filled.
                currentUser = System.Security.Principal.WindowsIdentity.GetCurrent();
            }
            catch (System.Security.SecurityException ex)
            {
                Logger.Error(ex, Constants.ENVIRONMENT_PROBLEM);
            }

            if (currentUser == null) currentUser = System.Security.Principal.WindowsIdentity.GetAnonymous();

            HistoryData.Entry resNew = new HistoryData.Entry
            {
                ChangeType = Constants._CHANGE,
                User = currentUser.Name,
                Date = System.DateTime.Now.ToString(),
                Comment = string.Empty
            };

            return resNew;
        }

        private void OnLayerSelectionChanged(object sender, System.EventArgs e)
        {
            if (listLayers.SelectedItems.Count > 0)
            {
                edtComment.Enabled = listLayers.SelectedItems[0].Checked;
                // currentEntry must be set before ShowHistoryEntry. Setting edtComment.Text raises
                // OnCommentChanged, which then writes the comment back into this same entry.
                currentEntry = listLayers.SelectedItems[0].Tag as HistoryData.Entry;
                if (currentEntry != null)
                {
                    ShowHistoryEntry(currentEntry);
                }
                // The early return keeps the boxes filled. Only the no-selection path reaches the
                // clearing below.
                return;
            }
            else
            {
                // currentEntry is cleared first, so emptying edtComment below does not erase a
                // stored comment.
                currentEntry = null;

                edtComment.Enabled = false;
            }
            edtComment.Text = string.Empty;
            edtDate.Text = string.Empty;
            edtUser.Text = string.Empty;
        }

        private void OnLayerChecked(object sender, ItemCheckedEventArgs e)
        {
            // Selecting the item runs OnLayerSelectionChanged, which enables the comment box from
            // the tick state. An item that is already selected needs that done here.
            if (!e.Item.Selected) e.Item.Selected = true;
            else edtComment.Enabled = e.Item.Checked;
            this.CheckAllLayersCheckBox();
        }

        private void ShowHistoryEntry(HistoryData.Entry entry)
        {
            HistoryData.Entry current = entry;
            //
            current.Date = System.DateTime.Now.ToString();
            edtDate.Text = entry.Date;
            edtUser.Text = entry.User;
            edtComment.Text = entry.Comment;
        }

        private void OnCommentChanged(object sender, System.EventArgs e)
        {
            if (currentEntry != null) currentEntry.Comment = edtComment.Text;
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            _rawdataHistory = new Dictionary<string, HistoryData.Entry>();
            //
            // Only those with changes selected
            //
            foreach (ListViewItem item in listLayers.Items)
            {
                if (!item.Checked) continue;
                // Keys are layer names, so two ticked items with the same text would make Add
                // throw.
                _rawdataHistory.Add(item.Text, (HistoryData.Entry)item.Tag);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnAllLayersClicked(object sender, System.EventArgs e)
        {
            bool checkAll = chkboxAllLayers.Checked;

            foreach (ListViewItem item in listLayers.Items)
            {
                // Each change raises ItemChecked, so OnLayerChecked selects every item in turn and
                // updates the tri-state box.
                item.Checked = checkAll;
            }
        }

        private void CheckAllLayersCheckBox()
        {
            // Unchecked when no item is ticked, including an empty list. Checked when every item
            // is ticked, and Indeterminate otherwise. For example, 2 of 3 ticked gives
            // Indeterminate.
            int nonetedLayers = listLayers.CheckedItems.Count;
            if (nonetedLayers == 0)
            {
                chkboxAllLayers.CheckState = CheckState.Unchecked;
                return;
            }

            bool checkedAll = true;
            foreach (ListViewItem item in listLayers.Items)
            {
                checkedAll = (listLayers.Items.Count == listLayers.CheckedItems.Count) ? true : false;
                if (checkedAll) break;
            }
            if (checkedAll) { chkboxAllLayers.CheckState = CheckState.Checked; return; }
            chkboxAllLayers.CheckState = CheckState.Indeterminate;
        }
    }
}
