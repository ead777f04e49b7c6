/*
 * Shows a read-only change log in a Windows Forms panel. GetRelatedDataFrom takes the history data
 * from the manager, and InitMetadata fills the list with one row per log entry, keeping each entry
 * in its row's Tag. When a row is selected, its fields are copied into the read-only boxes in the
 * properties group; with no selection those boxes are cleared. After loading, the last row is
 * selected and scrolled into view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AL = MetadataEditor.AL;
using ALData = MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.Utils;
using SoldeVik.Utils.Configurator.Configs;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
	[MetadataPanel("History")]
	public class HistoryPanel : MetadataPanel
    {
        public HistoryPanel()
        {
            
            this.InitializeComponent();
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// With an empty list nothing is scrolled, so the index below is never negative.
			if (listViewChanges.Items.Count > 0) listViewChanges.Items[listViewChanges.Items.Count - 1].EnsureVisible();
		}

		/// <summary>
		/// Both flags are fixed to false, and the detail text boxes are set ReadOnly in
		/// InitializeComponent.
		/// </summary>
		public override bool CanEncrypt { get { return false; } }

		public override bool CanEdit { get { return false; } }

		#region implemented abstract members of MetadataPanel
		protected override Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
		{
			return manager.GetHistoryData();
		}
		public override void InitMetadata(Common.AL.Data.AbstractData data)
		{
			// If data is null or of another type, the cast yields null and the list is left empty
			// after clearing.
			ALData.HistoryData history = data as ALData.HistoryData;

			try
			{
				// BeginUpdate pauses redrawing while rows are added, and the finally block makes
				// sure EndUpdate runs even if adding an entry throws.
				listViewChanges.BeginUpdate();

				listViewChanges.Items.Clear();

				if (history != null)
				{
					// Rows follow Log order, so the last row is the last log entry.
					foreach (ALData.HistoryData.Entry e in history.Log) AddEntryToListView(e);
				}
			}
			finally
			{
				listViewChanges.EndUpdate();
			}

			//pre-select last one
			if (listViewChanges.Items.Count > 0)
			{
				// Selects and reveals the last row, the final entry in Log order.
				listViewChanges.Items[listViewChanges.Items.Count - 1].Selected = true;
				listViewChanges.Items[listViewChanges.Items.Count - 1].EnsureVisible();
			}
		}

		public override void InitHelpProvider(HelpProvider helper)
		{
            // Fails at once, before any help text is set.
            if (helper == null) throw new ArgumentNullException("helper");

			Gui.InitHelpText(helper, this.labelChanges, this.listViewChanges, Resources.LocalizedString45);
			Gui.InitHelpText(helper, this.labelComment, this.textBoxComment, Resources.LocalizedString49);
			Gui.InitHelpText(helper, this.labelDate, this.textBoxDate, Resources.LocalizedString47);
			Gui.InitHelpText(helper, this.labelUser, this.textBoxUser, Resources.LocalizedString46);
			Gui.InitHelpText(helper, this.labelType, this.textBoxType, Resources.LocalizedString48);

		}
		#endregion

		#region private methods
		//update properties when selection changes
		private void listViewChanges_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listViewChanges.SelectedItems.Count > 0)
			{
				// MultiSelect is off, so at most one item is selected, and its Tag holds the entry
				// stored by AddEntryToListView.
				ALData.HistoryData.Entry entry = (ALData.HistoryData.Entry)listViewChanges.SelectedItems[0].Tag;
				// The group title is formatted with the changeset value, using the configured UI
				// culture.
				groupBoxProperties.Text = string.Format(Configs.Instance.Language.UICulture, Resources.LocalizedText10, entry.Changeset);

				textBoxType.Text = entry.ChangeType;
				textBoxUser.Text = entry.User;
				textBoxComment.Text = entry.Comment;
				textBoxDate.Text = entry.Date;
			}
			else
			{
				// No selection restores the default title and empties every detail box.
				groupBoxProperties.Text = Resources.LocalizedText09;

				textBoxType.Text = "";
				textBoxUser.Text = "";
				textBoxComment.Text = "";
				textBoxDate.Text = "";
			}
		}

		private void AddEntryToListView(ALData.HistoryData.Entry e)
		{
			// Sub-items must stay in the column order set in InitializeComponent: changeset, type,
			// user, date, comment.
			ListViewItem item = new ListViewItem() { Text = e.Changeset };
			item.SubItems.AddRange(new ListViewItem.ListViewSubItem[] 
				{
					new ListViewItem.ListViewSubItem(item, e.ChangeType),
					new ListViewItem.ListViewSubItem(item, e.User), 
					new ListViewItem.ListViewSubItem(item, e.Date),
					new ListViewItem.ListViewSubItem(item, e.Comment)
				});

			item.Tag = e;

			listViewChanges.Items.Add(item);
		}
		#endregion

		#region designer
		private IContainer components;
		private Label labelChanges;
		private ListView listViewChanges;
		private ColumnHeader columnHeaderChangeset;
		private ColumnHeader columnHeaderUser;
		private ColumnHeader columnHeaderDate;
		private ColumnHeader columnHeaderComment;
		private GroupBox groupBoxProperties;
		private TextBox textBoxComment;
		private TextBox textBoxDate;
		private TextBox textBoxUser;
		private Label labelComment;
		private Label labelDate;
		private Label labelUser;
		private ColumnHeader columnHeaderType;
		private Label labelType;
		private TextBox textBoxType;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list uses the detail view with full-row, single selection, and HideSelection is off
		/// so the chosen row stays highlighted after focus moves away.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(HistoryPanel));
			this.labelChanges = new Label();
			this.listViewChanges = new ListView();
			this.columnHeaderChangeset = new ColumnHeader();
			this.columnHeaderType = new ColumnHeader();
			this.columnHeaderUser = new ColumnHeader();
			this.columnHeaderDate = new ColumnHeader();
			this.columnHeaderComment = new ColumnHeader();
			this.groupBoxProperties = new GroupBox();
			this.labelType = new Label();
			this.textBoxType = new TextBox();
			this.textBoxComment = new TextBox();
			this.textBoxDate = new TextBox();
			this.textBoxUser = new TextBox();
			this.labelComment = new Label();
			this.labelDate = new Label();
			this.labelUser = new Label();
			this.groupBoxProperties.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this.labelChanges, StringLookup.bkk("", 58598));
			this.labelChanges.Name = StringLookup.bkk("", 58598);

			resources.ApplyResources(this.listViewChanges, StringLookup.bkk("", 62977));
			this.listViewChanges.Columns.AddRange(new ColumnHeader[]
				{
					this.columnHeaderChangeset,
					this.columnHeaderType,
					this.columnHeaderUser,
					this.columnHeaderDate,
					this.columnHeaderComment
				});
			this.listViewChanges.FullRowSelect = true;
			this.listViewChanges.HideSelection = false;
			this.listViewChanges.MultiSelect = false;
			this.listViewChanges.Name = StringLookup.bkk("", 62977);
			this.listViewChanges.UseCompatibleStateImageBehavior = false;
			this.listViewChanges.View = View.Details;
			this.listViewChanges.SelectedIndexChanged += new EventHandler(this.listViewChanges_SelectedIndexChanged);

			resources.ApplyResources(this.columnHeaderChangeset, StringLookup.bkk("", 58992));
			resources.ApplyResources(this.columnHeaderType, StringLookup.bkk("", 58358));
			resources.ApplyResources(this.columnHeaderUser, StringLookup.bkk("", 60998));
			resources.ApplyResources(this.columnHeaderDate, StringLookup.bkk("", 60129));
			resources.ApplyResources(this.columnHeaderComment, StringLookup.bkk("", 57491));

			resources.ApplyResources(this.groupBoxProperties, StringLookup.bkk("", 61550));
			this.groupBoxProperties.Controls.Add(this.labelType);
			this.groupBoxProperties.Controls.Add(this.textBoxType);
			this.groupBoxProperties.Controls.Add(this.textBoxComment);
			this.groupBoxProperties.Controls.Add(this.textBoxDate);
			this.groupBoxProperties.Controls.Add(this.textBoxUser);
			this.groupBoxProperties.Controls.Add(this.labelComment);
			this.groupBoxProperties.Controls.Add(this.labelDate);
			this.groupBoxProperties.Controls.Add(this.labelUser);
			this.groupBoxProperties.Name = StringLookup.bkk("", 61550);
			this.groupBoxProperties.TabStop = false;

			resources.ApplyResources(this.labelType, StringLookup.bkk("", 61957));
			this.labelType.Name = StringLookup.bkk("", 61957);

			resources.ApplyResources(this.textBoxType, StringLookup.bkk("", 59486));
			this.textBoxType.Name = StringLookup.bkk("", 59486);
			this.textBoxType.ReadOnly = true;

			resources.ApplyResources(this.textBoxComment, StringLookup.bkk("", 59144));
			this.textBoxComment.Name = StringLookup.bkk("", 59144);
			this.textBoxComment.ReadOnly = true;

			resources.ApplyResources(this.textBoxDate, StringLookup.bkk("", 58183));
			this.textBoxDate.Name = StringLookup.bkk("", 58183);
			this.textBoxDate.ReadOnly = true;

			resources.ApplyResources(this.textBoxUser, StringLookup.bkk("", 57854));
			this.textBoxUser.Name = StringLookup.bkk("", 57854);
			this.textBoxUser.ReadOnly = true;

			resources.ApplyResources(this.labelComment, StringLookup.bkk("", 62318));
			this.labelComment.Name = StringLookup.bkk("", 62318);

			resources.ApplyResources(this.labelDate, StringLookup.bkk("", 63700));
			this.labelDate.Name = StringLookup.bkk("", 63700);

			resources.ApplyResources(this.labelUser, StringLookup.bkk("", 63077));
			this.labelUser.Name = StringLookup.bkk("", 63077);

			resources.ApplyResources(this, StringLookup.bkk("", 62249));
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxProperties);
			this.Controls.Add(this.listViewChanges);
			this.Controls.Add(this.labelChanges);
			this.Name = StringLookup.bkk("", 59303);
			this.groupBoxProperties.ResumeLayout(false);
			this.groupBoxProperties.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
