/*
 * Shows a DetailedData object as an editable two-level list: a grid of entries and, for the entry
 * selected there, a grid of its attributes, a general attribute panel and a modal domain-values
 * dialog. SetMetadata fills the entry grid and tags each row with its Entry object. Selecting an
 * entry row loads that entry's Attr objects into the attribute grid, with each row tagged by its
 * Attr. Edits reach the tagged objects only when the selection moves away or GetMetadata is
 * called, through applyAttributeValues and updateMetadataValues. The fields selectedMetadataRow,
 * selectedAttributeRow and detailedData mark where that write-back goes, so each handler flushes
 * pending edits before it changes them.
 */
using System;
using System.Windows.Forms;

using MetadataEditor.AL;
using MetadataEditor.AL.Data;

using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;

using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Editor panel registered under the "Detailed Description" caption. Only the grids' row tags
    /// carry data; the grid cells and the attribute panel are views whose contents are copied back
    /// into the tagged objects.
    /// </summary>
    [MetadataPanel("Detailed Description")]
    public class DetailedDescriptionPanel : MetadataPanel
    {
        /// <summary>
        /// Dialog that hosts domainPanel. It is built once in the constructor and reused for every
        /// click of viewDomainButton, so it is disposed explicitly in Dispose rather than after
        /// each use.
        /// </summary>
        private System.Windows.Forms.Form domainPanelForm;
        /// <summary>
        /// Sub-panel for the Attrdomv value of the selected attribute, loaded and read back around
        /// each ShowDialog call.
        /// </summary>
        private AttributeDomainValuesPanel domainPanel;
        /// <summary>
        /// Entry-grid row whose Entry is currently expanded in attributesList. applyAttributeValues
        /// reads the entry cells from this row, so it must keep pointing at the old row until the
        /// flush has run.
        /// </summary>
        private System.Windows.Forms.DataGridViewRow selectedMetadataRow;
        /// <summary>
        /// Attribute-grid row currently loaded into attributePanel. updateMetadataValues writes the
        /// panel values into this row's tag, and null means there is nothing to write back.
        /// </summary>
        private System.Windows.Forms.DataGridViewRow selectedAttributeRow;
        /// <summary>
        /// Entry object behind selectedMetadataRow, taken from its Tag. This field is set or
        /// cleared together with selectedMetadataRow, and the local variables named detailedData in
        /// SetMetadata and GetMetadata hide it.
        /// </summary>
        private DetailedData.Entry detailedData;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label metadataGroupLabel;
        private System.Windows.Forms.DataGridView metadataList;
        private System.Windows.Forms.DataGridViewTextBoxColumn metadataListColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn metadataListColumnAlias;
        private System.Windows.Forms.DataGridViewTextBoxColumn metadataListColumnType;
        private System.Windows.Forms.DataGridViewTextBoxColumn metadataListColumnWidth;
        private System.Windows.Forms.DataGridViewTextBoxColumn metadataListColumnIndex;
        private System.Windows.Forms.GroupBox metadataGroup;
        private System.Windows.Forms.Button removeMetadataButton;
        private System.Windows.Forms.Button addMetadataButton;
        private MetadataEditor.UI.Panels.AttributePanels.AttributeGeneralPanel attributePanel;
        private System.Windows.Forms.DataGridView attributesList;
        private System.Windows.Forms.Button removeAttributeButton;
        private System.Windows.Forms.Button addAttributeButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribName;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribAlias;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribType;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribWidth;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribPrecision;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribScale;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribDomainWidth;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribDecimalsQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn attribsListColAttribIndex;
        private System.Windows.Forms.Button viewDomainButton;

        /// <summary>
        /// Creates new instance of DetailedDescription
        /// </summary>
        public DetailedDescriptionPanel()
        {
            // Order matters: InitializeComponents creates attributePanel and the grids,
            // InitializeViewDomain creates domainPanel, and InitializeControlsEvents and
            // InitHelpProvider then use both.
            InitializeComponents();
            InitializeViewDomain();
            InitializeControlsEvents();
        }

        /// <summary>
        /// Gets type of metadata used by panel
        /// </summary>
        public override Type DataType
        {
            // Tells the base panel which metadata type this panel edits.
            get { return typeof(DetailedData); }
        }

        /// <summary>
        /// Gets related metadata from MetadataManger
        /// </summary>
        /// <param name="manager">Metadata manager</param>
        /// <returns>Returns related metadata</returns>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            // Returns the detailed-description part of the manager's metadata. The base class
            // decides when this is called.
            return manager.GetDetailedData();
        }

        /// <summary>
        /// Sets related metadata to MetadataManager
        /// </summary>
        /// <param name="manager">Metadata manager</param>
        /// <param name="data">Metadata object to set</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // A non-DetailedData argument becomes null through the as-cast before it is handed to
            // the manager.
            manager.SetDetailedData(data as DetailedData);
        }

        /// <summary>
        /// Sets metadata data to show by panel
        /// </summary>
        /// <param name="data">Represents metadata used by panel</param>
        public override void SetMetadata(AbstractData data)
        {
            // A null argument or one of another type leaves the grids, the selection and the dirty
            // flag exactly as they were.
            DetailedData detailedData = data as DetailedData;
            if (detailedData == null) return;

            try
            {
                // Filling the grid raises RowsAdded, which is wired to ControlContentChanged. The
                // Begin/End pair brackets the load, and the finally block resets IsDataDirty, so a
                // fresh load does not leave the panel marked as changed.
                BeginInitMetadata();

                DataGridViewRowCollection rows = this.metadataList.Rows;
                // Clearing rows can raise SelectionChanged, and metadataList_SelectionChanged then
                // flushes the old entry and empties the attribute grid before the new data
                // arrives.
                rows.Clear();

                // set metadata data to user interface
                foreach (DetailedData.Entry item in detailedData.Items)
                {
                    DetailedData.EntryType subValues = item.Enttyp;

                    // The values fill the five columns in order: Enttypl goes to name, Enttypt to
                    // alias, Enttypc to type, Enttypd to width and Enttypds to index.
                    // applyAttributeValues reads Cells[0] to Cells[4] back in that same order.
                    int rowIndex = this.metadataList.Rows.Add(subValues.Enttypl, subValues.Enttypt, subValues.Enttypc, subValues.Enttypd, subValues.Enttypds);

                    // The row keeps the original Entry object, not a copy. Later edits are written
                    // into it, and GetMetadata returns it.
                    this.metadataList.Rows[rowIndex].Tag = item;
                }
                if (this.metadataList.Rows.Count > 0)
                {
                    // Selecting the first row raises SelectionChanged, which makes
                    // metadataList_SelectionChanged load that entry's attributes into the lower
                    // grid.
                    this.metadataList.Rows[0].Selected = true;

                    // The attribute group works only on a selected entry, so it is enabled only
                    // while at least one entry row exists.
                    this.metadataGroup.Enabled = true;
                }
                else
                {
                    this.metadataGroup.Enabled = false;
                }
            }
            finally
            {
                // Runs even if loading throws, so the dirty flag and the init bracket are always
                // restored.
                this.IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets metadata data represented by the panel
        /// </summary>
        /// <returns>Return metadata data represented by the panel</returns>
        public override AbstractData GetMetadata()
        {
            // A new container is built on each call, but it holds the same Entry objects that are
            // stored in the row tags.
            DetailedData detailedData = new DetailedData();

            // Flushes the cells of the entry being edited, its attribute row list and the
            // attribute panel into the tagged objects first. Without this step, edits made since
            // the last selection change would be missing from the result.
            applyAttributeValues();

            // set metadata stored on panel back to metadata object
            foreach(DataGridViewRow entryRow in this.metadataList.Rows)
            {
                // Rows are collected in grid order, so an entry's position in the result matches
                // its position on screen. The new-row placeholder is skipped because it carries no
                // Entry.
                if (!entryRow.IsNewRow)
                {
                    detailedData.Items.Add(entryRow.Tag as DetailedData.Entry);
                }
            }

            return detailedData;
        }

        /// <summary>
        /// Initializes help text provider
        /// </summary>
        /// <param name="helper">Helper to initialize</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Fails fast on a null helper, before any control is registered.
            if (helper == null)
                throw new ArgumentNullException("helper");

            // The sub-panels register their own controls. domainPanel is registered even though it
            // lives in a separate dialog.
            this.domainPanel.InitHelpProvider(helper);

            this.attributePanel.InitHelpProvider(helper);

            //add buttons
            Gui.InitHelpText(helper, this.addMetadataButton, Resources.LocalizedText47);
            // Both add buttons share one help text, and both remove buttons share another.
            Gui.InitHelpText(helper, this.addAttributeButton, Resources.LocalizedText47);

            //remove buttons
            Gui.InitHelpText(helper, this.removeMetadataButton, Resources.LocalizedText233);
            Gui.InitHelpText(helper, this.removeAttributeButton, Resources.LocalizedText233);
            Gui.InitHelpText(helper, this.viewDomainButton, Resources.LocalizedText372);

            //metadataGroupLabel
            Gui.InitHelpText(helper, this.metadataGroupLabel, Resources.LocalizedText322);

            //metadataList
            Gui.InitHelpText(helper, this.metadataList, Resources.LocalizedText322,
                new string[]
                {
                    Resources.LocalizedText332,
                    Resources.LocalizedText342,
                    Resources.LocalizedText352,
                    Resources.LocalizedText362,
                    Resources.LocalizedText61
                });

            //attributesList
            Gui.InitHelpText(helper, this.attributesList, Resources.LocalizedText382,
                new string[] 
                {
                    Resources.LocalizedText59,
                    Resources.LocalizedText392,
                    Resources.LocalizedText402
                });
        }

        /// <summary>
        /// Releases resources used by the panel
        /// </summary>
        /// <param name="disposing">True to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when called from Dispose, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

                // The dialog is not a child of this panel, so it must be disposed here. Disposing
                // the form also disposes domainPanel, which was added to its Controls.
                if (this.domainPanelForm != null)
                {
                    this.domainPanelForm.Dispose();
                    this.domainPanelForm = null;
                }
            }

            // The base dispose releases the child controls added in InitializeComponents.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates panel components
        /// </summary>
        private void InitializeComponents()
        {
            // Designer-style setup: each control is created, texts and layout come from this
            // type's localized resources through ApplyResources, and the handlers are attached.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailedDescriptionPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            this.metadataGroupLabel = new System.Windows.Forms.Label();
            this.metadataList = new System.Windows.Forms.DataGridView();
            this.metadataListColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.metadataListColumnAlias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.metadataListColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.metadataListColumnWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.metadataListColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.metadataGroup = new System.Windows.Forms.GroupBox();
            this.viewDomainButton = new System.Windows.Forms.Button();
            this.removeAttributeButton = new System.Windows.Forms.Button();
            this.addAttributeButton = new System.Windows.Forms.Button();
            this.attributesList = new System.Windows.Forms.DataGridView();
            this.attribsListColAttribName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribAlias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribPrecision = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribScale = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribDomainWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribDecimalsQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attribsListColAttribIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attributePanel = new MetadataEditor.UI.Panels.AttributePanels.AttributeGeneralPanel();
            this.removeMetadataButton = new System.Windows.Forms.Button();
            this.addMetadataButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.metadataList)).BeginInit();
            this.metadataGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attributesList)).BeginInit();
            this.SuspendLayout();
            // 
            // metadataGroupLabel
            // 
            resources.ApplyResources(this.metadataGroupLabel, "metadataGroupLabel");
            this.metadataGroupLabel.Name = "metadataGroupLabel";
            // 
            // metadataList
            // 
            this.metadataList.AllowUserToAddRows = false;
            resources.ApplyResources(this.metadataList, "metadataList");
            this.metadataList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.metadataList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.metadataListColumnName,
            this.metadataListColumnAlias,
            this.metadataListColumnType,
            this.metadataListColumnWidth,
            this.metadataListColumnIndex});
            // With a single selection and cell-level selection mode, SelectedCells[0].OwningRow
            // identifies the one selected entry row in the handlers below.
            this.metadataList.MultiSelect = false;
            this.metadataList.Name = "metadataList";
            // Selection changes drive loading and flushing of the attribute grid. See
            // metadataList_SelectionChanged.
            this.metadataList.SelectionChanged += new System.EventHandler(this.metadataList_SelectionChanged);
            // 
            // metadataListColumnName
            // 
            resources.ApplyResources(this.metadataListColumnName, "metadataListColumnName");
            this.metadataListColumnName.Name = "metadataListColumnName";
            // 
            // metadataListColumnAlias
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            this.metadataListColumnAlias.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.metadataListColumnAlias, "metadataListColumnAlias");
            this.metadataListColumnAlias.Name = "metadataListColumnAlias";
            this.metadataListColumnAlias.ReadOnly = true;
            // 
            // metadataListColumnType
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            this.metadataListColumnType.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.metadataListColumnType, "metadataListColumnType");
            this.metadataListColumnType.Name = "metadataListColumnType";
            this.metadataListColumnType.ReadOnly = true;
            // 
            // metadataListColumnWidth
            // 
            resources.ApplyResources(this.metadataListColumnWidth, "metadataListColumnWidth");
            this.metadataListColumnWidth.Name = "metadataListColumnWidth";
            // 
            // metadataListColumnIndex
            // 
            this.metadataListColumnIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.metadataListColumnIndex, "metadataListColumnIndex");
            this.metadataListColumnIndex.Name = "metadataListColumnIndex";
            // 
            // metadataGroup
            // 
            resources.ApplyResources(this.metadataGroup, "metadataGroup");
            // Every attribute control lives inside metadataGroup, so enabling or disabling the
            // group turns on or off all attribute editing at once.
            this.metadataGroup.Controls.Add(this.viewDomainButton);
            this.metadataGroup.Controls.Add(this.removeAttributeButton);
            this.metadataGroup.Controls.Add(this.addAttributeButton);
            this.metadataGroup.Controls.Add(this.attributesList);
            this.metadataGroup.Controls.Add(this.attributePanel);
            this.metadataGroup.Name = "metadataGroup";
            this.metadataGroup.TabStop = false;
            // 
            // viewDomainButton
            // 
            resources.ApplyResources(this.viewDomainButton, "viewDomainButton");
            this.viewDomainButton.Name = "viewDomainButton";
            this.viewDomainButton.UseVisualStyleBackColor = true;
            // Opens the domain-values dialog for the selected attribute.
            this.viewDomainButton.Click += new System.EventHandler(this.viewDomainButton_Clicked);
            // 
            // removeAttributeButton
            // 
            this.removeAttributeButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.removeAttributeButton, "removeAttributeButton");
            this.removeAttributeButton.Name = "removeAttributeButton";
            this.removeAttributeButton.UseVisualStyleBackColor = false;
            this.removeAttributeButton.Click += new System.EventHandler(this.removeAttributeButton_Clicked);
            // 
            // addAttributeButton
            // 
            this.addAttributeButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.addAttributeButton, "addAttributeButton");
            this.addAttributeButton.Name = "addAttributeButton";
            this.addAttributeButton.UseVisualStyleBackColor = false;
            this.addAttributeButton.Click += new System.EventHandler(this.addAttributeButton_Clicked);
            // 
            // attributesList
            // 
            this.attributesList.AllowUserToAddRows = false;
            resources.ApplyResources(this.attributesList, "attributesList");
            this.attributesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.attributesList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.attribsListColAttribName,
            this.attribsListColAttribAlias,
            this.attribsListColAttribType,
            this.attribsListColAttribWidth,
            this.attribsListColAttribPrecision,
            this.attribsListColAttribScale,
            this.attribsListColAttribDomainWidth,
            this.attribsListColAttribDecimalsQuantity,
            this.attribsListColAttribIndex});
            this.attributesList.MultiSelect = false;
            this.attributesList.Name = "attributesList";
            // Full-row selection makes SelectedCells[0].OwningRow the selected attribute row,
            // whichever cell was clicked.
            this.attributesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.attributesList.SelectionChanged += new System.EventHandler(this.attributesList_SelectionChanged);
            // 
            // attribsListColAttribName
            // 
            this.attribsListColAttribName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribName.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.attribsListColAttribName, "attribsListColAttribName");
            this.attribsListColAttribName.Name = "attribsListColAttribName";
            this.attribsListColAttribName.ReadOnly = true;
            // 
            // attribsListColAttribAlias
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribAlias.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.attribsListColAttribAlias, "attribsListColAttribAlias");
            this.attribsListColAttribAlias.Name = "attribsListColAttribAlias";
            this.attribsListColAttribAlias.ReadOnly = true;
            // 
            // attribsListColAttribType
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribType.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.attribsListColAttribType, "attribsListColAttribType");
            this.attribsListColAttribType.Name = "attribsListColAttribType";
            this.attribsListColAttribType.ReadOnly = true;
            // 
            // attribsListColAttribWidth
            // 
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribWidth.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.attribsListColAttribWidth, "attribsListColAttribWidth");
            this.attribsListColAttribWidth.Name = "attribsListColAttribWidth";
            this.attribsListColAttribWidth.ReadOnly = true;
            // 
            // attribsListColAttribPrecision
            // 
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribPrecision.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.attribsListColAttribPrecision, "attribsListColAttribPrecision");
            this.attribsListColAttribPrecision.Name = "attribsListColAttribPrecision";
            this.attribsListColAttribPrecision.ReadOnly = true;
            // 
            // attribsListColAttribScale
            // 
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribScale.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.attribsListColAttribScale, "attribsListColAttribScale");
            this.attribsListColAttribScale.Name = "attribsListColAttribScale";
            this.attribsListColAttribScale.ReadOnly = true;
            // 
            // attribsListColAttribDomainWidth
            // 
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribDomainWidth.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.attribsListColAttribDomainWidth, "attribsListColAttribDomainWidth");
            this.attribsListColAttribDomainWidth.Name = "attribsListColAttribDomainWidth";
            this.attribsListColAttribDomainWidth.ReadOnly = true;
            // 
            // attribsListColAttribDecimalsQuantity
            // 
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribDecimalsQuantity.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.attribsListColAttribDecimalsQuantity, "attribsListColAttribDecimalsQuantity");
            this.attribsListColAttribDecimalsQuantity.Name = "attribsListColAttribDecimalsQuantity";
            this.attribsListColAttribDecimalsQuantity.ReadOnly = true;
            // 
            // attribsListColAttribIndex
            // 
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            this.attribsListColAttribIndex.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.attribsListColAttribIndex, "attribsListColAttribIndex");
            this.attribsListColAttribIndex.Name = "attribsListColAttribIndex";
            this.attribsListColAttribIndex.ReadOnly = true;
            // 
            // attributePanel
            // 
            resources.ApplyResources(this.attributePanel, "attributePanel");
            this.attributePanel.Name = "attributePanel";
            // Keeps the name cell of the selected attribute row in step with the panel's label box
            // while the user types.
            this.attributePanel.LabelTextBoxChanged += new System.EventHandler(this.attributLabelTextBox_Changed);
            // 
            // removeMetadataButton
            // 
            this.removeMetadataButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.removeMetadataButton, "removeMetadataButton");
            this.removeMetadataButton.Name = "removeMetadataButton";
            this.removeMetadataButton.UseVisualStyleBackColor = false;
            this.removeMetadataButton.Click += new System.EventHandler(this.removeMetadataButton_Clicked);
            // 
            // addMetadataButton
            // 
            this.addMetadataButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.addMetadataButton, "addMetadataButton");
            this.addMetadataButton.Name = "addMetadataButton";
            this.addMetadataButton.UseVisualStyleBackColor = false;
            this.addMetadataButton.Click += new System.EventHandler(this.addMetadataButton_Clicked);
            // 
            // DetailedDescriptionPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.removeMetadataButton);
            this.Controls.Add(this.addMetadataButton);
            this.Controls.Add(this.metadataGroup);
            this.Controls.Add(this.metadataList);
            this.Controls.Add(this.metadataGroupLabel);
            this.Name = "DetailedDescriptionPanel";
            ((System.ComponentModel.ISupportInitialize)(this.metadataList)).EndInit();
            this.metadataGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.attributesList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Wires the change notifications from the grids and from attributePanel to the base change
        /// handler. Events raised while loading are framed by BeginInitMetadata and
        /// EndInitMetadata, and SetMetadata resets the dirty flag afterwards.
        /// </summary>
        private void InitializeControlsEvents()
        {
            // Only the entry grid listens for cell edits, because every attribute column is
            // read-only. Attribute edits are reported through attributePanel instead.
            metadataList.CurrentCellDirtyStateChanged += new EventHandler(ControlContentChanged);
            metadataList.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
            metadataList.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);

            attributePanel.SubscribeToChangeData(ControlContentChanged);

            // Adding or removing attributes counts as a change, even though the Attrs list is
            // rebuilt only later, in applyAttributeValues.
            attributesList.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
            attributesList.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
        }

        #region Handling of View Domain Values Button

        /// <summary>
        /// Must run after InitializeComponents, because InitHelpProvider and the click handler
        /// expect domainPanel and its form to exist.
        /// </summary>
        private void InitializeViewDomain()
        {
            this.domainPanel = new AttributeDomainValuesPanel();
            InitializeViewDomainForm();
        }

        private void InitializeViewDomainForm()
        {
            // A fixed dialog with no minimize or maximize box, used only through ShowDialog.
            this.domainPanelForm = new System.Windows.Forms.Form();
            this.domainPanelForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.domainPanelForm.MinimizeBox = false;
            this.domainPanelForm.MaximizeBox = false;
            this.domainPanelForm.Text = Resources.LocalizedText412;

            // Changes made in the dialog are reported to this panel's change handler, and the
            // dialog's own loading is bracketed by this panel's Begin/End pair.
            this.domainPanel.SubscribeToChangeData(ControlContentChanged,
                BeginInitMetadata, EndInitMetadata);

            // The form is sized from the panel's designed size, and the panel then docks to fill
            // it.
            this.domainPanelForm.Size = new System.Drawing.Size(
                this.domainPanel.Width, this.domainPanel.Height + 20);
            this.domainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.domainPanelForm.HelpButton = true;
            this.domainPanelForm.Controls.Add(this.domainPanel);
        }

        /// <summary>
        /// Handles click of button 'Domain' for attributeDomain
        /// </summary>
        /// <param name="sender">Object which calls event handler</param>
        /// <param name="args">Arguments</param>
        private void viewDomainButton_Clicked(Object sender, EventArgs args)
        {
            // Nothing happens unless an attribute row is selected and tagged with an Attr.
            DataGridViewRow selectedRow = this.selectedAttributeRow;
            if (selectedRow == null) return;

            DetailedData.Attr attribute = selectedRow.Tag as DetailedData.Attr;
            if (attribute == null) return;

            // set domain on panel, maybe it's null
            this.domainPanel.SetMetadata(attribute.Attrdomv);

            // show panel in modal view
            this.domainPanelForm.ShowDialog();

            // get back from panel to data
            attribute.Attrdomv = this.domainPanel.GetMetadata();
        }
        #endregion

        /// <summary>
        /// Changes content of related item cell in attributes list
        /// </summary>
        /// <param name="sender">object that calls event handler</param>
        /// <param name="args">arguments</param>
        private void attributLabelTextBox_Changed(Object sender, EventArgs args)
        {
            // Only the grid cell changes here. The Attr object receives the label later, when
            // updateMetadataValues runs.
            if (this.selectedAttributeRow != null)
                this.selectedAttributeRow.Cells[0].Value = (sender as TextBox).Text;
        }

        /// <summary>
        /// Creates a blank entry. Its Entry object is in the row tag from the start, so flushes and
        /// GetMetadata can include it right away.
        /// </summary>
        private void addMetadataButton_Clicked(object sender, System.EventArgs e)
        {
            // add new empty row and tag it with empty value
            int rowIndex = this.metadataList.Rows.Add();
            this.metadataList.Rows[rowIndex].Tag = new DetailedData.Entry();
            // Selecting the new row's first cell raises SelectionChanged. The previous entry is
            // flushed and the attribute grid is cleared for the new entry, which has no attributes
            // yet.
            this.metadataList.Rows[rowIndex].Cells[0].Selected = true;

            // The group is disabled while the grid is empty, so the first added entry turns it
            // back on.
            if (!this.metadataGroup.Enabled)
            {
                this.metadataGroup.Enabled = true;
            }
        }

        private void removeMetadataButton_Clicked(object sender, System.EventArgs e)
        {
            // Removes the row that owns the selected cell, together with its tagged Entry. Nothing
            // happens when no cell is selected.
            if (this.metadataList.SelectedCells.Count > 0)
            {
                DataGridViewRowCollection rows = this.metadataList.Rows;
                DataGridViewRow row = this.metadataList.SelectedCells[0].OwningRow;

                rows.Remove(row);

                // With no entries left, there is nothing to attach attributes to, so the group is
                // disabled.
                if (this.metadataList.Rows.Count == 0)
                {
                    this.metadataGroup.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The new Attr is only in the row tag. It joins the current entry's Attrs list the next
        /// time applyAttributeValues rebuilds that list from the rows.
        /// </summary>
        private void addAttributeButton_Clicked(object sender, System.EventArgs e)
        {
            // add new empty row and tag it with empty value
            int rowIndex = this.attributesList.Rows.Add();
            this.attributesList.Rows[rowIndex].Tag = new DetailedData.Attr();
            // Selecting the row raises SelectionChanged, which flushes the previously selected
            // attribute and loads the empty one into attributePanel.
            this.attributesList.Rows[rowIndex].Selected = true;
        }

        private void removeAttributeButton_Clicked(object sender, System.EventArgs e)
        {
            if (this.attributesList.SelectedCells.Count > 0)
            {
                // The removed Attr disappears from the entry's Attrs list when
                // applyAttributeValues next rebuilds it.
                this.attributesList.Rows.Remove(this.attributesList.SelectedCells[0].OwningRow);
            }
        }

        /// <summary>
        /// Changes selected row on metadata list
        /// </summary>
        /// <param name="sender">Object which called event handler</param>
        /// <param name="e">Arguments</param>
        private void metadataList_SelectionChanged(object sender, EventArgs e)
        {
            // When no entry is selected, for example after the grid is cleared or the last row is
            // removed, the current entry is flushed and all selection state is dropped.
            if (this.metadataList.SelectedCells.Count == 0)
            {
                applyAttributeValues();

                this.selectedAttributeRow = null;
                this.attributesList.Rows.Clear();
                this.selectedMetadataRow = null;
                this.detailedData = null;
                return;
            }

            // Moving between cells of the same row changes the selection without changing the
            // entry. Returning early avoids rebuilding the attribute grid and losing the attribute
            // selection.
            if (this.selectedMetadataRow == this.metadataList.SelectedCells[0].OwningRow) return;
            
            // The flush must come before the attribute grid is cleared. applyAttributeValues
            // rebuilds the old entry's Attrs from these rows, so clearing them first would empty
            // that entry's attribute list.
            applyAttributeValues();

            try
            {
                this.BeginInitMetadata();

                // The attribute row is dropped before Rows.Clear, so any SelectionChanged raised
                // by clearing finds nothing to write and cannot copy panel values onto the wrong
                // object.
                this.selectedAttributeRow = null;
                this.attributesList.Rows.Clear();

                this.selectedMetadataRow = this.metadataList.SelectedCells[0].OwningRow;
                this.detailedData = this.selectedMetadataRow.Tag as DetailedData.Entry;

                if (this.detailedData != null)
                {
                    foreach (DetailedData.Attr attribute in this.detailedData.Attrs)
                    {
                        // The values fill the nine columns in order: Attrlabl, Attalias, Attrtype,
                        // Attwidth, Atprecis, Attscale, Atoutwid, Atnumdec and Atindex.
                        int rowIndex = this.attributesList.Rows.Add(
                        attribute.Attrlabl,
                        attribute.Attalias,
                        attribute.Attrtype,
                        attribute.Attwidth,
                        attribute.Atprecis,
                        attribute.Attscale,
                        attribute.Atoutwid,
                        attribute.Atnumdec,
                        attribute.Atindex);

                        // The row holds the same Attr object that is in the entry's Attrs, so
                        // later edits write straight into the entry's data.
                        this.attributesList.Rows[rowIndex].Tag = attribute;
                    }

                    if (this.attributesList.Rows.Count > 0)
                    {
                        // Reset again so that the selection events below start from a clean state
                        // instead of a row chosen while the grid was being filled.
                        this.selectedAttributeRow = null;

                        this.attributesList.Rows[0].Selected = true;

                        // Explicit call, so that attributePanel shows the first attribute even if
                        // setting Selected did not raise SelectionChanged.
                        attributesList_SelectionChanged(this, EventArgs.Empty);
                    }
                }
                else
                {
                    // A row without an Entry tag is not kept as the current row.
                    // applyAttributeValues then skips it, and selecting it again is not
                    // short-circuited.
                    this.selectedMetadataRow = null;
                }
            }
            finally
            {
                this.EndInitMetadata();
            }
        }

        /// <summary>
        /// Apply changes user have made to the selected entry and its attributes
        /// </summary>
        private void applyAttributeValues()
        {
            // Nothing to flush until an entry is loaded. metadataList_SelectionChanged sets both
            // fields, or clears both.
            if (this.detailedData == null || this.selectedMetadataRow == null) return;

            // apply entry values
            this.detailedData.Enttyp.Enttypl = this.selectedMetadataRow.Cells[0].Value as String;
            this.detailedData.Enttyp.Enttypt = this.selectedMetadataRow.Cells[1].Value as String;
            this.detailedData.Enttyp.Enttypc = this.selectedMetadataRow.Cells[2].Value as String;
            this.detailedData.Enttyp.Enttypd = this.selectedMetadataRow.Cells[3].Value as String;
            this.detailedData.Enttyp.Enttypds = this.selectedMetadataRow.Cells[4].Value as String;

            // apply attributes
            this.detailedData.Attrs.Clear();

            foreach (DataGridViewRow attributeRow in this.attributesList.Rows)
            {
                if (attributeRow.IsNewRow)
                    continue;

                // A row whose tag is not an Attr adds null here.
                this.detailedData.Attrs.Add(attributeRow.Tag as DetailedData.Attr);
            }
            
            // Also flushes the attribute panel. The selected attribute's object is already in
            // Attrs by reference, so running this last still updates the stored item.
            updateMetadataValues();
        }

        /// <summary>
        /// Changes selection on attributes list
        /// </summary>
        /// <param name="sender">Object which called event handler</param>
        /// <param name="e">Arguments</param>
        private void attributesList_SelectionChanged(object sender, EventArgs e)
        {
            // Writes the panel values into the previously selected attribute before
            // selectedAttributeRow is moved.
            this.updateMetadataValues();

            // Cleared before the try block, so an empty selection, a missing tag or a failure
            // leaves no stale row for the next flush.
            this.selectedAttributeRow = null;

            try
            {
                this.BeginInitMetadata();

                // An empty selection, for example after Rows.Clear, blanks the panel. The return
                // still runs the finally block.
                if (this.attributesList.SelectedCells.Count == 0)
                {
                    this.attributePanel.Clear();
                    return;
                }

                this.selectedAttributeRow = this.attributesList.SelectedCells[0].OwningRow;

                DetailedData.Attr attribute = this.selectedAttributeRow.Tag as DetailedData.Attr;

                if (attribute == null)
                {
                    this.attributePanel.Clear();
                    return;
                }

                // Loads the panel from the tagged object. Later edits go back to that same object
                // through updateMetadataValues.
                this.attributePanel.SetMetadata(attribute);
            }
            finally
            {
                this.EndInitMetadata();
            }
        }

        /// <summary>
        /// Updates selected attribute with values of attribute panel
        /// </summary>
        private void updateMetadataValues()
        {
            // Copies the panel's current values onto the selected attribute. Nothing happens
            // without a selected row or an Attr tag.
            if (this.selectedAttributeRow == null) return;

            // set data back
            DetailedData.Attr attribute = this.attributePanel.GetMetadata();
            DetailedData.Attr attributeOriginal = this.selectedAttributeRow.Tag as DetailedData.Attr;

            if (attributeOriginal == null)
                return;

            // Only the name cell is refreshed. The other attribute columns show fields the panel
            // does not change.
            this.selectedAttributeRow.Cells[0].Value = attribute.Attrlabl;

            attributeOriginal.Attrlabl = attribute.Attrlabl;
            attributeOriginal.Attrdef = attribute.Attrdef;
            attributeOriginal.Attrdefs = attribute.Attrdefs;
            // AttrvaiInfo is updated field by field on the original's own instance rather than by
            // replacing the object.
            attributeOriginal.AttrvaiInfo.Attrva = attribute.AttrvaiInfo.Attrva;
            attributeOriginal.AttrvaiInfo.Attrvae = attribute.AttrvaiInfo.Attrvae;
            attributeOriginal.Attrmfrq = attribute.Attrmfrq;
            attributeOriginal.Begdatea = attribute.Begdatea;
            attributeOriginal.Enddatea = attribute.Enddatea;
        }
    }
}
