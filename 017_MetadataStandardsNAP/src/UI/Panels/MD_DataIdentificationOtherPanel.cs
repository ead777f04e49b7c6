/*
 * Edits the "other" data identification section of a metadata record. Credits are free-text grid
 * rows, and status and spatial representation type are multi-check boxes filled from enums. Points
 * of contact and spatial resolutions are grid rows that each carry their full object in the row
 * Tag. SetMetadata clears the controls and fills them from an OtherlDataIdentificationData, and
 * GetMetadata builds a new instance from the current rows and checked items. Clicking a contact or
 * resolution cell loads its Tag into a shared modal dialog and, on OK, writes the edited object
 * back to the row; control changes feed ControlContentChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using IxdaVan;
using MetadataEditor.Common;
using Utils = MetadataEditor.Common.Utils;
using MetadataEditor.Common.AL.Data;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels;

[MetadataPanel("Other data identification information")]
public class MD_DataIdentificationOtherPanel : MetadataPanel
{
	/// <summary>
	/// Created once in CreateDialogs and reused for every contact row; released explicitly in
	/// Dispose.
	/// </summary>
	private YesNoForm responsiblePartyDialog;
	private ResponsiblePartyTabPanel responsiblePartyPanel;
	/// <summary>
	/// Created once and reused for every resolution row, the same way as the contact dialog.
	/// </summary>
	private YesNoForm resolutionDialog;
	private MD_ResolutionPanel resolutionPanel;
	private IContainer components;
	private Label creditLabel;
	private DataGridView creditDataGrid;
	private DataGridViewTextBoxColumn creditColumn;
	private Label statusLabel;
	private StringComposerBox statusBox;
	private StringComposerBox spatialRepresentationTypeBox;
	private Label spatialRepresentationTypeLabel;
	private DataGridView pointOfContactDataGrid;
	private DataGridViewTextButtonColumn pointOfContactColumn;
	private Label pointOfContactLabel;
	private DataGridView spatialResolutionDataGrid;
	private Label spatialResolutionLabel;
	private DataGridViewTextButtonColumn spatialResolutionColumn;

	/// <summary>
	/// Order matters: controls must exist before the dialogs and event subscriptions are set up,
	/// and the boxes get one item per enum code before SetMetadata checks any.
	/// </summary>
	public MD_DataIdentificationOtherPanel()
	{
		InitializeComponent();
		CreateDialogs();
		SubscribeToChanges();
		StringComposerBox.FillByEnum<MD_ProgressCode.Codes>(statusBox, MD_ProgressCode.GetName);
		StringComposerBox.FillByEnum<MD_SpatialRepresentationTypeCode.Codes>(spatialRepresentationTypeBox, MD_SpatialRepresentationTypeCode.GetName);
	}

	/// <summary>
	/// SetMetadata calls this first so a newly loaded record does not append to the rows and checks
	/// of the previous one.
	/// </summary>
	public override void Cleanup()
	{
		statusBox.SetAllItemCheck(false);
		spatialRepresentationTypeBox.SetAllItemCheck(false);
		creditDataGrid.Rows.Clear();
		pointOfContactDataGrid.Rows.Clear();
		spatialResolutionDataGrid.Rows.Clear();
	}

	protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
	{
		return manager.GetOtherlDataIdentificationData();
	}

	protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
	{
		manager.SetOtherlDataIdentificationData(data as OtherlDataIdentificationData);
	}

	/// <summary>
	/// Null or other data types are ignored and leave the panel unchanged. The finally block closes
	/// the init bracket and resets IsDataDirty even if a loop throws, so the freshly loaded state
	/// counts as unmodified.
	/// </summary>
	public override void SetMetadata(AbstractData data)
	{
		OtherlDataIdentificationData otherlDataIdentificationData = data as OtherlDataIdentificationData;
		if (otherlDataIdentificationData == null)
		{
			return;
		}
		try
		{
			Cleanup();
			BeginInitMetadata();
			foreach (NapString item in otherlDataIdentificationData.Credit)
			{
				creditDataGrid.Rows.Add(item.Value);
			}
			foreach (MD_ProgressCode item2 in otherlDataIdentificationData.Status)
			{
				// The item is identified by a new ComboBoxItem wrapping the code, not by the
				// instance added in the constructor.
				statusBox.SetItemChecked(new ComboBoxItem<MD_ProgressCode.Codes>(item2.Code), isChecked: true);
			}
			foreach (MD_SpatialRepresentationTypeCode item3 in otherlDataIdentificationData.SpatialRepresentationType)
			{
				spatialRepresentationTypeBox.SetItemChecked(new ComboBoxItem<MD_SpatialRepresentationTypeCode.Codes>(item3.Code), isChecked: true);
			}
			foreach (CI_ResponsibleParty item4 in otherlDataIdentificationData.PointOfContact)
			{
				// The row shows only a caption; the Tag keeps the whole object, which GetMetadata
				// returns as is.
				int index = pointOfContactDataGrid.Rows.Add(CI_ResponsibleParty.CreateCaption(item4));
				pointOfContactDataGrid.Rows[index].Tag = item4;
			}
			foreach (MD_Resolution item5 in otherlDataIdentificationData.SpatialResolution)
			{
				// Only the equivalent scale denominator is displayed, so a resolution with
				// denominator 50000 shows "50000"; the full MD_Resolution stays in the Tag.
				int index2 = spatialResolutionDataGrid.Rows.Add(item5.EquivalentScale.Denominator.Value.ToString());
				spatialResolutionDataGrid.Rows[index2].Tag = item5;
			}
		}
		finally
		{
			EndInitMetadata();
			IsDataDirty = false;
		}
	}

	/// <summary>
	/// Builds a fresh object on each call and skips every grid's placeholder new row. Contacts and
	/// resolutions come from row Tags, so only changes committed through the dialogs are returned.
	/// </summary>
	public override AbstractData GetMetadata()
	{
		OtherlDataIdentificationData otherlDataIdentificationData = new OtherlDataIdentificationData();
		foreach (DataGridViewRow row in creditDataGrid.Rows)
		{
			if (!row.IsNewRow)
			{
				// A cell whose value is not a string yields null before the NapString conversion.
				otherlDataIdentificationData.Credit.Add((NapString)(row.Cells[0].Value as string));
			}
		}
		// The same array variable is reused for both check boxes.
		object[] checkedItems = statusBox.CheckedItems;
		for (int i = 0; i < checkedItems.Length; i++)
		{
			ComboBoxItem<MD_ProgressCode.Codes> comboBoxItem = (ComboBoxItem<MD_ProgressCode.Codes>)checkedItems[i];
			otherlDataIdentificationData.Status.Add(new MD_ProgressCode(comboBoxItem.Value));
		}
		checkedItems = spatialRepresentationTypeBox.CheckedItems;
		for (int j = 0; j < checkedItems.Length; j++)
		{
			ComboBoxItem<MD_SpatialRepresentationTypeCode.Codes> comboBoxItem2 = (ComboBoxItem<MD_SpatialRepresentationTypeCode.Codes>)checkedItems[j];
			otherlDataIdentificationData.SpatialRepresentationType.Add(new MD_SpatialRepresentationTypeCode(comboBoxItem2.Value));
		}
		foreach (DataGridViewRow row2 in pointOfContactDataGrid.Rows)
		{
			if (!row2.IsNewRow)
			{
				otherlDataIdentificationData.PointOfContact.Add(row2.Tag as CI_ResponsibleParty);
			}
		}
		foreach (DataGridViewRow row3 in spatialResolutionDataGrid.Rows)
		{
			if (!row3.IsNewRow)
			{
				otherlDataIdentificationData.SpatialResolution.Add(row3.Tag as MD_Resolution);
			}
		}
		return otherlDataIdentificationData;
	}

	public override void InitHelpProvider(HelpProvider helper)
	{
		Utils.Gui.InitHelpText(helper, creditLabel, creditDataGrid, Resources.cer);
		Utils.Gui.InitHelpText(helper, statusLabel, statusBox, Resources.ces);
		Utils.Gui.InitHelpText(helper, spatialRepresentationTypeLabel, spatialRepresentationTypeBox, Resources.cet);
		Utils.Gui.InitHelpText(helper, pointOfContactLabel, pointOfContactDataGrid, Resources.ceu);
		Utils.Gui.InitHelpText(helper, spatialResolutionLabel, spatialResolutionDataGrid, Resources.cev);
	}

	/// <summary>
	/// Only the credit grid listens to CellValueChanged, because its text is edited in place. The
	/// other two grids change values only through their dialogs, which call ControlContentChanged
	/// themselves.
	/// </summary>
	private void SubscribeToChanges()
	{
		creditDataGrid.RowsAdded += ControlContentChanged;
		creditDataGrid.RowsRemoved += ControlContentChanged;
		creditDataGrid.CellValueChanged += ControlContentChanged;
		pointOfContactDataGrid.RowsAdded += ControlContentChanged;
		pointOfContactDataGrid.RowsRemoved += ControlContentChanged;
		spatialResolutionDataGrid.RowsAdded += ControlContentChanged;
		spatialResolutionDataGrid.RowsRemoved += ControlContentChanged;
		statusBox.ItemCheck += ControlContentChanged;
		spatialRepresentationTypeBox.ItemCheck += ControlContentChanged;
	}

	/// <summary>
	/// Each dialog wraps its editing panel, and the panel field is kept for SetMetadata and
	/// GetMetadata calls around ShowDialog.
	/// </summary>
	private void CreateDialogs()
	{
		resolutionPanel = new MD_ResolutionPanel();
		resolutionDialog = DialogFactory.nq(resolutionPanel);
		resolutionDialog.Text = Resources.cjq;
		responsiblePartyPanel = new ResponsiblePartyTabPanel();
		responsiblePartyDialog = DialogFactory.nq(responsiblePartyPanel);
		responsiblePartyDialog.Text = Resources.cjr;
	}

	/// <summary>
	/// Header clicks, with index -1, are ignored. Clicking the placeholder row first adds a real
	/// row with empty text and a new MD_Resolution Tag, selects it, and then opens the dialog. A
	/// cancelled dialog leaves that added row in place with its default resolution.
	/// </summary>
	private void SpatialResolutionDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex < 0 || e.ColumnIndex < 0)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = spatialResolutionDataGrid.Rows[e.RowIndex];
		if (dataGridViewRow.IsNewRow)
		{
			dataGridViewRow = spatialResolutionDataGrid.Rows[spatialResolutionDataGrid.Rows.Add("")];
			spatialResolutionDataGrid.ClearSelection();
			dataGridViewRow.Tag = new MD_Resolution();
			dataGridViewRow.Selected = true;
		}
		DataGridViewCell dataGridViewCell = dataGridViewRow.Cells[e.ColumnIndex];
		resolutionPanel.SetMetadata(dataGridViewRow.Tag as MD_Resolution);
		if (resolutionDialog.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		MD_Resolution mD_Resolution = resolutionPanel.GetMetadata();
		dataGridViewRow.Tag = mD_Resolution;
		// The cell gets the Denominator value itself, while SetMetadata shows its Value as text.
		dataGridViewCell.Value = mD_Resolution.EquivalentScale.Denominator;
		ControlContentChanged(this, EventArgs.Empty);
	}

	/// <summary>
	/// Follows the resolution handler: header clicks are skipped and the placeholder row becomes a
	/// real row tagged with a new CI_ResponsibleParty. Cancel keeps the row, and OK stores the
	/// edited party and its caption.
	/// </summary>
	private void PointOfContactDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex < 0 || e.ColumnIndex < 0)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = pointOfContactDataGrid.Rows[e.RowIndex];
		if (dataGridViewRow.IsNewRow)
		{
			dataGridViewRow = pointOfContactDataGrid.Rows[pointOfContactDataGrid.Rows.Add("")];
			pointOfContactDataGrid.ClearSelection();
			dataGridViewRow.Tag = new CI_ResponsibleParty();
			dataGridViewRow.Selected = true;
		}
		DataGridViewCell dataGridViewCell = dataGridViewRow.Cells[e.ColumnIndex];
		responsiblePartyPanel.SetMetadata(dataGridViewRow.Tag as CI_ResponsibleParty);
		if (responsiblePartyDialog.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		CI_ResponsibleParty cI_ResponsibleParty = responsiblePartyPanel.GetMetadata();
		dataGridViewRow.Tag = cI_ResponsibleParty;
		dataGridViewCell.Value = CI_ResponsibleParty.CreateCaption(cI_ResponsibleParty);
		ControlContentChanged(this, EventArgs.Empty);
	}

	/// <summary>
	/// The two dialogs are not held in components, so they are disposed here separately.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing == true && components != null)
		{
			components.Dispose();
		}
		if (disposing == true && responsiblePartyDialog != null)
		{
			responsiblePartyDialog.Dispose();
		}
		if (disposing == true && resolutionDialog != null)
		{
			resolutionDialog.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout; sizes, texts and positions come from the resource manager by control name.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MD_DataIdentificationOtherPanel));
		creditLabel = new Label();
		creditDataGrid = new DataGridView();
		creditColumn = new DataGridViewTextBoxColumn();
		statusLabel = new Label();
		statusBox = new StringComposerBox();
		spatialRepresentationTypeBox = new StringComposerBox();
		spatialRepresentationTypeLabel = new Label();
		pointOfContactDataGrid = new DataGridView();
		pointOfContactColumn = new DataGridViewTextButtonColumn();
		pointOfContactLabel = new Label();
		spatialResolutionDataGrid = new DataGridView();
		spatialResolutionColumn = new DataGridViewTextButtonColumn();
		spatialResolutionLabel = new Label();
		((ISupportInitialize)creditDataGrid).BeginInit();
		((ISupportInitialize)pointOfContactDataGrid).BeginInit();
		((ISupportInitialize)spatialResolutionDataGrid).BeginInit();
		SuspendLayout();
		componentResourceManager.ApplyResources(creditLabel, "label1");
		creditLabel.Name = "label1";
		componentResourceManager.ApplyResources(creditDataGrid, "usageDataGrid");
		creditDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		creditDataGrid.Columns.AddRange(creditColumn);
		creditDataGrid.Name = "usageDataGrid";
		creditColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		componentResourceManager.ApplyResources(creditColumn, "Column1");
		creditColumn.Name = "Column1";
		componentResourceManager.ApplyResources(statusLabel, "label2");
		statusLabel.Name = "label2";
		componentResourceManager.ApplyResources(statusBox, "statusBox");
		((ComboBox)statusBox).DropDownHeight = 1;
		((ComboBox)statusBox).DropDownStyle = ComboBoxStyle.DropDownList;
		((ListControl)statusBox).FormattingEnabled = true;
		((Control)statusBox).Name = "statusBox";
		statusBox.Separator = ", ";
		componentResourceManager.ApplyResources(spatialRepresentationTypeBox, "spatialRepresentationTypeBox");
		((ComboBox)spatialRepresentationTypeBox).DropDownHeight = 1;
		((ComboBox)spatialRepresentationTypeBox).DropDownStyle = ComboBoxStyle.DropDownList;
		((ListControl)spatialRepresentationTypeBox).FormattingEnabled = true;
		((Control)spatialRepresentationTypeBox).Name = "spatialRepresentationTypeBox";
		spatialRepresentationTypeBox.Separator = ", ";
		componentResourceManager.ApplyResources(spatialRepresentationTypeLabel, "label4");
		spatialRepresentationTypeLabel.Name = "label4";
		componentResourceManager.ApplyResources(pointOfContactDataGrid, "PointOfContactDataGrid");
		pointOfContactDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		pointOfContactDataGrid.Columns.AddRange(pointOfContactColumn);
		pointOfContactDataGrid.MultiSelect = false;
		pointOfContactDataGrid.Name = "PointOfContactDataGrid";
		pointOfContactDataGrid.CellContentClick += PointOfContactDataGrid_CellContentClick;
		pointOfContactColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		componentResourceManager.ApplyResources(pointOfContactColumn, "Column2");
		pointOfContactColumn.Name = "Column2";
		componentResourceManager.ApplyResources(pointOfContactLabel, "label5");
		pointOfContactLabel.Name = "label5";
		componentResourceManager.ApplyResources(spatialResolutionDataGrid, StringDecryptor.DecodeString("", 58502));
		spatialResolutionDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		spatialResolutionDataGrid.Columns.AddRange(spatialResolutionColumn);
		spatialResolutionDataGrid.MultiSelect = false;
		spatialResolutionDataGrid.Name = StringDecryptor.DecodeString("", 58502);
		spatialResolutionDataGrid.CellContentClick += SpatialResolutionDataGrid_CellContentClick;
		spatialResolutionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		componentResourceManager.ApplyResources(spatialResolutionColumn, StringDecryptor.DecodeString("", 62247));
		spatialResolutionColumn.Name = StringDecryptor.DecodeString("", 62247);
		componentResourceManager.ApplyResources(spatialResolutionLabel, StringDecryptor.DecodeString("", 57437));
		spatialResolutionLabel.Name = StringDecryptor.DecodeString("", 57437);
		componentResourceManager.ApplyResources(this, "$this");
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(spatialResolutionDataGrid);
		base.Controls.Add(spatialResolutionLabel);
		base.Controls.Add(pointOfContactDataGrid);
		base.Controls.Add(pointOfContactLabel);
		base.Controls.Add(spatialRepresentationTypeBox);
		base.Controls.Add(spatialRepresentationTypeLabel);
		base.Controls.Add(statusBox);
		base.Controls.Add(statusLabel);
		base.Controls.Add(creditDataGrid);
		base.Controls.Add(creditLabel);
		base.Name = "MD_DataIdentificationOtherPanel";
		((ISupportInitialize)creditDataGrid).EndInit();
		((ISupportInitialize)pointOfContactDataGrid).EndInit();
		((ISupportInitialize)spatialResolutionDataGrid).EndInit();
		ResumeLayout(performLayout: false);
		PerformLayout();
	}
}
