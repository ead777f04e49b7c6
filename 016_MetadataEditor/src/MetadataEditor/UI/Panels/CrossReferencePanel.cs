/*
 * Edits a list of cross-reference entries in a grid, where each row keeps its
 * CrossReferenceData.Entry in Tag and cell edits write straight into that entry object.
 * SetMetadata rebuilds the rows from the supplied data. GetMetadata collects the row tags into a
 * new CrossReferenceData in row order. Citation details are edited in a modal dialog that hosts a
 * CitationFullInfoPanel, which is built once and reused. Row additions and removals, committed
 * cell edits and changes in the dialog panel are all forwarded to the base ControlContentChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.FGDC.Properties;
using IxdaVan;

namespace MetadataEditor.UI.Panels
{
	[MetadataPanel("Cross references")]
	public class CrossReferencePanel: MetadataPanel
	{
		/// <summary>
		/// The citation dialog is created once in the constructor and shown again for every edit.
		/// It is not a child control of this panel, so Dispose releases it.
		/// </summary>
		private Form publicationForm;
		private CitationFullInfoPanel publicationInfo;
		private System.ComponentModel.IContainer components;
		private DataGridView dgvEntries;
		private Label lblCrossReferences;
		private DataGridViewTextBoxColumn colTitle;
		private DataGridViewTextBoxColumn colDescription;
		private Button btnAdd;
		private ToolTip toolTip;
		private Button btnDelete;
		private Button btnEditInfo;

		/// <summary>
		/// InitializeEvents must run after InitializeComponent, because it subscribes to
		/// dgvEntries. Delete and Edit stay disabled until SelectionChanged reports a selected row.
		/// </summary>
		public CrossReferencePanel()
		{
			InitializeComponent();
			InitializeInfoPanel();

			btnDelete.Enabled = false;
			btnEditInfo.Enabled = false;
			InitializeEvents();
		}

		public override Type DataType
		{
			get { return typeof(CrossReferenceData); }
		}

		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetCrossReferenceData();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			manager.SetCrossReferenceData(data as CrossReferenceData);
		}

		public override void SetMetadata(AbstractData data)
		{
			CrossReferenceData item = data as CrossReferenceData;
			// A null input, or one that is not CrossReferenceData, leaves the grid untouched.
			if(item == null)
			{
				return;
			}
			try
			{
				base.BeginInitMetadata();
				// Clearing first stops repeated calls from stacking duplicate rows. The finally
				// block resets IsDataDirty even if loading an entry throws.
				this.dgvEntries.Rows.Clear();
				foreach(CrossReferenceData.Entry entry in item.Items)
				{
					this.AddEntryUIToTable(entry);
				}
			}
			finally
			{
				base.IsDataDirty = false;
				base.EndInitMetadata();
			}
		}

		public override AbstractData GetMetadata()
		{
			CrossReferenceData crossReferenceData = new CrossReferenceData();
			foreach(DataGridViewRow dataGridViewRow in this.dgvEntries.Rows)
			{
				// The entries added here are the same objects held in the row tags, so the result
				// shares them with the grid.
				crossReferenceData.Items.Add((CrossReferenceData.Entry)dataGridViewRow.Tag);
			}
			return crossReferenceData;
		}

		public override void InitHelpProvider(HelpProvider helper)
		{
			if(helper == null)
			{
				throw new ArgumentNullException("helper");
			}
			this.publicationInfo.InitHelpProvider(helper);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.dgvEntries, Resources.LocalizedText58119, new string[]
			{
				Resources.LocalizedText61301,
				Resources.LocalizedText62757
			});
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.btnAdd, Resources.LocalizedText47);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.btnDelete, Resources.LocalizedText233);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.btnEditInfo, Resources.LocalizedText63716);
		}

		private void InitializeInfoPanel()
		{
			this.publicationForm = new Form();
			this.publicationInfo = new CitationFullInfoPanel();
			// The form takes the panel's width and the panel's height plus extra room.
			this.publicationForm.Size = new System.Drawing.Size(this.publicationInfo.Size.Width, this.publicationInfo.Size.Height + 28);
			this.publicationForm.Text = Resources.LocalizedText11;
			this.publicationForm.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.publicationForm.MinimizeBox = false;
			this.publicationForm.MaximizeBox = false;
			this.publicationForm.HelpButton = true;
			this.publicationInfo.Dock = DockStyle.Fill;
			this.publicationInfo.MetadataChanged += new EventHandler<MetadataChangedEventArgs>(this.ControlContentChanged);
			this.publicationForm.Controls.Add(this.publicationInfo);
		}

		private void InitializeEvents()
		{
			this.dgvEntries.RowsAdded += new DataGridViewRowsAddedEventHandler(base.ControlContentChanged);
			this.dgvEntries.RowsRemoved += new DataGridViewRowsRemovedEventHandler(base.ControlContentChanged);
			this.dgvEntries.CurrentCellDirtyStateChanged += new EventHandler(this.dgvEntries_CurrentCellDirtyStateChanged);
		}

		private void dgvEntries_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			DataGridView dataGridView = sender as DataGridView;
			// Only acts once the current cell is no longer dirty and its edited value matches its
			// stored value, which means the edit was committed. Keystrokes during an edit are
			// ignored.
			if(dataGridView == null || dataGridView.IsCurrentCellDirty || dataGridView.CurrentCell == null || !object.Equals(dataGridView.CurrentCell.EditedFormattedValue, dataGridView.CurrentCell.Value))
			{
				return;
			}
			base.ControlContentChanged(sender, e);
		}

		private void AddEntryUIToTable(CrossReferenceData.Entry entry)
		{
			// Tag must be set before the cell values. Writing a cell raises CellValueChanged, and
			// that handler casts Tag to find the entry.
			int index = this.dgvEntries.Rows.Add();
			this.dgvEntries.ClearSelection();
			this.dgvEntries.Rows[index].Selected = true;
			this.dgvEntries.Rows[index].Tag = entry;
			this.dgvEntries.Rows[index].Cells[0].Value = entry.CitationInfo.Title;
			this.dgvEntries.Rows[index].Cells[1].Value = entry.Description;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			CrossReferenceData.Entry entry = new CrossReferenceData.Entry();
			this.AddEntryUIToTable(entry);
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			// The loop runs backwards because each removal shrinks SelectedRows. Once a row is
			// deleted, the first remaining row is selected.
			for(int i = this.dgvEntries.SelectedRows.Count - 1; i >= 0; i--)
			{
				this.dgvEntries.Rows.Remove(this.dgvEntries.SelectedRows[i]);
			}
			if(this.dgvEntries.Rows.Count > 0)
			{
				this.dgvEntries.Rows[0].Selected = true;
			}
		}

		private void btnEditInfo_Click(object sender, EventArgs e)
		{
			int count = this.dgvEntries.SelectedRows.Count;
			if(count > 0)
			{
				// MultiSelect is off, so only the first selected row is edited.
				DataGridViewRow dataGridViewRow = this.dgvEntries.SelectedRows[0];
				CitationFullInfoData citationFullInfoData = ((CrossReferenceData.Entry)dataGridViewRow.Tag).CitationInfo;
				try
				{
					base.BeginInitMetadata();
					this.publicationInfo.SetMetadata(citationFullInfoData);
				}
				finally
				{
					base.EndInitMetadata();
				}
				// The result is read back however the dialog was closed, and it replaces the
				// entry's CitationInfo.
				this.publicationForm.ShowDialog();
				CitationFullInfoData citationFullInfoData2 = (CitationFullInfoData)this.publicationInfo.GetMetadata();
				// The title cell is written only when it differs, which avoids a needless
				// CellValueChanged and change notification.
				if(!object.Equals(dataGridViewRow.Cells[0].Value, citationFullInfoData2.Title))
				{
					dataGridViewRow.Cells[0].Value = citationFullInfoData2.Title;
				}
				((CrossReferenceData.Entry)dataGridViewRow.Tag).CitationInfo = citationFullInfoData2;
			}
		}

		private void dgvEntries_SelectionChanged(object sender, EventArgs e)
		{
			this.btnDelete.Enabled = (this.dgvEntries.SelectedRows.Count > 0);
			this.btnEditInfo.Enabled = (this.dgvEntries.SelectedRows.Count > 0);
		}

		private void dgvEntries_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Header cells report negative indexes.
			if(e.RowIndex < 0 || e.ColumnIndex < 0)
			{
				return;
			}
			CrossReferenceData.Entry entry = (CrossReferenceData.Entry)this.dgvEntries.Rows[e.RowIndex].Tag;
			if(e.ColumnIndex == 0)
			{
				// A cell value that is not a string is stored as null.
				entry.CitationInfo.Title = (this.dgvEntries.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string);
			}
			else if(e.ColumnIndex == 1)
			{
				entry.Description = (this.dgvEntries.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(this.components != null)
				{
					this.components.Dispose();
					this.components = null;
				}
				if(this.publicationForm != null)
				{
					this.publicationForm.Dispose();
					this.publicationForm = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// AllowUserToAddRows is false, so rows only come through AddEntryUIToTable. Every row
		/// therefore carries an Entry tag, which the casts in GetMetadata and the handlers rely on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferencePanel));
			this.dgvEntries = new DataGridView();
			this.colTitle = new DataGridViewTextBoxColumn();
			this.colDescription = new DataGridViewTextBoxColumn();
			this.lblCrossReferences = new Label();
			this.btnAdd = new Button();
			this.toolTip = new ToolTip(this.components);
			this.btnDelete = new Button();
			this.btnEditInfo = new Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).BeginInit();
			this.SuspendLayout();
			// 
			// dgvEntries
			// 
			this.dgvEntries.AllowUserToAddRows = false;
			resources.ApplyResources(this.dgvEntries, StringLookup.bkk("", 61112));
			this.dgvEntries.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvEntries.Columns.AddRange(new DataGridViewColumn[]
			{
				this.colTitle,
				this.colDescription
			});
			this.dgvEntries.MultiSelect = false;
			this.dgvEntries.Name = StringLookup.bkk("", 61112);
			this.dgvEntries.CellValueChanged += new DataGridViewCellEventHandler(this.dgvEntries_CellValueChanged);
			this.dgvEntries.SelectionChanged += new EventHandler(this.dgvEntries_SelectionChanged);
			// 
			// colTitle
			// 
			resources.ApplyResources(this.colTitle, StringLookup.bkk("", 57425));
			this.colTitle.Name = StringLookup.bkk("", 57425);
			// 
			// colDescription
			// 
			this.colDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.colDescription, StringLookup.bkk("", 59834));
			this.colDescription.Name = StringLookup.bkk("", 59834);
			// 
			// lblCrossReferences
			// 
			resources.ApplyResources(this.lblCrossReferences, StringLookup.bkk("", 58598));
			this.lblCrossReferences.Name = StringLookup.bkk("", 58598);
			// 
			// btnAdd
			// 
			this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.btnAdd, StringLookup.bkk("", 59544));
			this.btnAdd.Name = StringLookup.bkk("", 59544);
			this.toolTip.SetToolTip(this.btnAdd, resources.GetString(StringLookup.bkk("", 59317)));
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			// 
			// toolTip
			// 
			this.toolTip.IsBalloon = true;
			// 
			// btnDelete
			// 
			this.btnDelete.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.btnDelete, StringLookup.bkk("", 62472));
			this.btnDelete.Name = StringLookup.bkk("", 62472);
			this.toolTip.SetToolTip(this.btnDelete, resources.GetString(StringLookup.bkk("", 63480)));
			this.btnDelete.UseVisualStyleBackColor = false;
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			// 
			// btnEditInfo
			// 
			this.btnEditInfo.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.btnEditInfo, StringLookup.bkk("", 61729));
			this.btnEditInfo.Name = StringLookup.bkk("", 61729);
			this.toolTip.SetToolTip(this.btnEditInfo, resources.GetString(StringLookup.bkk("", 61274)));
			this.btnEditInfo.UseVisualStyleBackColor = false;
			this.btnEditInfo.Click += new EventHandler(this.btnEditInfo_Click);
			// 
			// CrossReferencePanel
			// 
			resources.ApplyResources(this, StringLookup.bkk("", 62249));
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.btnEditInfo);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lblCrossReferences);
			this.Controls.Add(this.dgvEntries);
			this.Name = StringLookup.bkk("", 61924);
			((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
