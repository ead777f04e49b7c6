namespace BriteTra.UI.Dialogs
{
    partial class MultiRenamingForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiRenamingForm));
            this.okButton = new System.Windows.Forms.Button();
            this.topLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.topGroupBox = new System.Windows.Forms.GroupBox();
            this.topButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.addButton = new System.Windows.Forms.Button();
            this.defaultDateTimeButton = new System.Windows.Forms.Button();
            this.optionsButton = new System.Windows.Forms.Button();
            this.nameRangeButton = new System.Windows.Forms.Button();
            this.defaultMaskButton = new System.Windows.Forms.Button();
            this.counterButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.browseButton = new System.Windows.Forms.Button();
            this.maskTextBox = new System.Windows.Forms.TextBox();
            this.helpButton = new System.Windows.Forms.Button();
            this.counterGroupBox = new System.Windows.Forms.GroupBox();
            this.counterLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.sequenceLabel = new System.Windows.Forms.Label();
            this.sequenceComboBox = new System.Windows.Forms.ComboBox();
            this.startLabel = new System.Windows.Forms.Label();
            this.stepLabel = new System.Windows.Forms.Label();
            this.stepComboBox = new System.Windows.Forms.ComboBox();
            this.startNumeric = new System.Windows.Forms.NumericUpDown();
            this.paddingNumeric = new System.Windows.Forms.NumericUpDown();
            this.paddingLabel = new System.Windows.Forms.Label();
            this.searchGroupBox = new System.Windows.Forms.GroupBox();
            this.searchLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.replaceTextBox = new System.Windows.Forms.TextBox();
            this.replaceLabel = new System.Windows.Forms.Label();
            this.findTextBox = new System.Windows.Forms.TextBox();
            this.findLabel = new System.Windows.Forms.Label();
            this.caseGroupBox = new System.Windows.Forms.GroupBox();
            this.caseComboBox = new System.Windows.Forms.ComboBox();
            this.datasetsGroupBox = new System.Windows.Forms.GroupBox();
            this.footerLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.removeButton = new System.Windows.Forms.Button();
            this.datasetList = new System.Windows.Forms.ListView();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.pathColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.iconImageList = new System.Windows.Forms.ImageList(this.components);
            this.addDataButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.datasetsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.layerNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.geometryTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.geodatabaseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spatialReferenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spatialNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spatialAbbreviationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spatialAliasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datumMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datumNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datumAbbreviationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datumAliasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitAbbreviationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitAliasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statisticsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statisticsCountMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.searchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.findSearchTextBox = new SoldeVik.IxdaVan.UI.WinFormsControls.SearchToolStripTextBox();
            this.replaceSearchTextBox = new SoldeVik.IxdaVan.UI.WinFormsControls.SearchToolStripTextBox();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.addMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.currentDateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentTimeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.creationDateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.creationTimeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topLayoutPanel.SuspendLayout();
            this.topGroupBox.SuspendLayout();
            this.topButtonsPanel.SuspendLayout();
            this.counterGroupBox.SuspendLayout();
            this.counterLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paddingNumeric)).BeginInit();
            this.searchGroupBox.SuspendLayout();
            this.searchLayoutPanel.SuspendLayout();
            this.caseGroupBox.SuspendLayout();
            this.datasetsGroupBox.SuspendLayout();
            this.footerLayoutPanel.SuspendLayout();
            this.datasetsContextMenu.SuspendLayout();
            this.listContextMenu.SuspendLayout();
            this.searchMenu.SuspendLayout();
            this.addMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.RunRenaming);
            // 
            // topLayoutPanel
            // 
            resources.ApplyResources(this.topLayoutPanel, "topLayoutPanel");
            this.topLayoutPanel.Controls.Add(this.topGroupBox, 0, 0);
            this.topLayoutPanel.Controls.Add(this.counterGroupBox, 1, 0);
            this.topLayoutPanel.Controls.Add(this.searchGroupBox, 2, 0);
            this.topLayoutPanel.Controls.Add(this.caseGroupBox, 2, 1);
            this.topLayoutPanel.Controls.Add(this.datasetsGroupBox, 0, 2);
            this.topLayoutPanel.Name = "topLayoutPanel";
            // 
            // topGroupBox
            // 
            this.topGroupBox.Controls.Add(this.topButtonsPanel);
            resources.ApplyResources(this.topGroupBox, "topGroupBox");
            this.topGroupBox.Name = "topGroupBox";
            this.topLayoutPanel.SetRowSpan(this.topGroupBox, 2);
            this.topGroupBox.TabStop = false;
            // 
            // topButtonsPanel
            // 
            resources.ApplyResources(this.topButtonsPanel, "topButtonsPanel");
            this.topButtonsPanel.Controls.Add(this.addButton, 1, 2);
            this.topButtonsPanel.Controls.Add(this.defaultDateTimeButton, 1, 1);
            this.topButtonsPanel.Controls.Add(this.optionsButton, 2, 2);
            this.topButtonsPanel.Controls.Add(this.nameRangeButton, 0, 2);
            this.topButtonsPanel.Controls.Add(this.defaultMaskButton, 0, 1);
            this.topButtonsPanel.Controls.Add(this.counterButton, 2, 1);
            this.topButtonsPanel.Controls.Add(this.clearButton, 3, 2);
            this.topButtonsPanel.Controls.Add(this.browseButton, 3, 1);
            this.topButtonsPanel.Controls.Add(this.maskTextBox, 0, 0);
            this.topButtonsPanel.Controls.Add(this.helpButton, 3, 0);
            this.topButtonsPanel.Name = "topButtonsPanel";
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this._helpProvider.SetHelpString(this.addButton, resources.GetString("addButton.helpString"));
            this.addButton.Name = "addButton";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.OnAddButtonClicked);
            // 
            // defaultDateTimeButton
            // 
            resources.ApplyResources(this.defaultDateTimeButton, "defaultDateTimeButton");
            this._helpProvider.SetHelpString(this.defaultDateTimeButton, resources.GetString("defaultDateTimeButton.helpString"));
            this.defaultDateTimeButton.Name = "defaultDateTimeButton";
            this.defaultDateTimeButton.Tag = "datetime";
            this.defaultDateTimeButton.UseVisualStyleBackColor = true;
            this.defaultDateTimeButton.Click += new System.EventHandler(this.OnControlTagClicked);
            // 
            // optionsButton
            // 
            resources.ApplyResources(this.optionsButton, "optionsButton");
            this._helpProvider.SetHelpString(this.optionsButton, resources.GetString("optionsButton.helpString"));
            this.optionsButton.Name = "optionsButton";
            this.optionsButton.UseVisualStyleBackColor = true;
            this.optionsButton.Click += new System.EventHandler(this.OnOptionsButtonClicked);
            // 
            // nameRangeButton
            // 
            resources.ApplyResources(this.nameRangeButton, "nameRangeButton");
            this._helpProvider.SetHelpString(this.nameRangeButton, resources.GetString("nameRangeButton.helpString"));
            this.nameRangeButton.Name = "nameRangeButton";
            this.nameRangeButton.UseVisualStyleBackColor = true;
            this.nameRangeButton.Click += new System.EventHandler(this.OnSearchButtonClicked);
            // 
            // defaultMaskButton
            // 
            resources.ApplyResources(this.defaultMaskButton, "defaultMaskButton");
            this._helpProvider.SetHelpString(this.defaultMaskButton, resources.GetString("defaultMaskButton.helpString"));
            this.defaultMaskButton.Name = "defaultMaskButton";
            this.defaultMaskButton.Tag = "mask";
            this.defaultMaskButton.UseVisualStyleBackColor = true;
            this.defaultMaskButton.Click += new System.EventHandler(this.OnControlTagClicked);
            // 
            // counterButton
            // 
            resources.ApplyResources(this.counterButton, "counterButton");
            this._helpProvider.SetHelpString(this.counterButton, resources.GetString("counterButton.helpString"));
            this.counterButton.Name = "counterButton";
            this.counterButton.Tag = "counter";
            this.counterButton.UseVisualStyleBackColor = true;
            this.counterButton.Click += new System.EventHandler(this.OnControlTagClicked);
            // 
            // clearButton
            // 
            resources.ApplyResources(this.clearButton, "clearButton");
            this._helpProvider.SetHelpString(this.clearButton, resources.GetString("clearButton.helpString"));
            this.clearButton.Name = "clearButton";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.LoadMaskClick);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this._helpProvider.SetHelpString(this.browseButton, resources.GetString("browseButton.helpString"));
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.SaveMaskClick);
            // 
            // maskTextBox
            // 
            this.topButtonsPanel.SetColumnSpan(this.maskTextBox, 3);
            resources.ApplyResources(this.maskTextBox, "maskTextBox");
            this._helpProvider.SetHelpString(this.maskTextBox, resources.GetString("maskTextBox.helpString"));
            this.maskTextBox.Name = "maskTextBox";
            // 
            // helpButton
            // 
            resources.ApplyResources(this.helpButton, "helpButton");
            this._helpProvider.SetHelpString(this.helpButton, resources.GetString("helpButton.helpString"));
            this.helpButton.Name = "helpButton";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.OnDefaultMaskClick);
            // 
            // counterGroupBox
            // 
            this.counterGroupBox.Controls.Add(this.counterLayoutPanel);
            resources.ApplyResources(this.counterGroupBox, "counterGroupBox");
            this.counterGroupBox.Name = "counterGroupBox";
            this.topLayoutPanel.SetRowSpan(this.counterGroupBox, 2);
            this.counterGroupBox.TabStop = false;
            // 
            // counterLayoutPanel
            // 
            resources.ApplyResources(this.counterLayoutPanel, "counterLayoutPanel");
            this.counterLayoutPanel.Controls.Add(this.sequenceLabel, 0, 3);
            this.counterLayoutPanel.Controls.Add(this.sequenceComboBox, 0, 3);
            this.counterLayoutPanel.Controls.Add(this.startLabel, 0, 2);
            this.counterLayoutPanel.Controls.Add(this.stepLabel, 0, 0);
            this.counterLayoutPanel.Controls.Add(this.stepComboBox, 1, 2);
            this.counterLayoutPanel.Controls.Add(this.startNumeric, 1, 0);
            this.counterLayoutPanel.Controls.Add(this.paddingNumeric, 1, 1);
            this.counterLayoutPanel.Controls.Add(this.paddingLabel, 0, 1);
            this.counterLayoutPanel.Name = "counterLayoutPanel";
            // 
            // sequenceLabel
            // 
            resources.ApplyResources(this.sequenceLabel, "sequenceLabel");
            this.sequenceLabel.Name = "sequenceLabel";
            // 
            // sequenceComboBox
            // 
            resources.ApplyResources(this.sequenceComboBox, "sequenceComboBox");
            this.sequenceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sequenceComboBox.FormattingEnabled = true;
            this._helpProvider.SetHelpString(this.sequenceComboBox, resources.GetString("sequenceComboBox.helpString"));
            this.sequenceComboBox.Name = "sequenceComboBox";
            // 
            // startLabel
            // 
            resources.ApplyResources(this.startLabel, "startLabel");
            this.startLabel.Name = "startLabel";
            // 
            // stepLabel
            // 
            resources.ApplyResources(this.stepLabel, "stepLabel");
            this.stepLabel.Name = "stepLabel";
            // 
            // stepComboBox
            // 
            resources.ApplyResources(this.stepComboBox, "stepComboBox");
            this.stepComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.stepComboBox.FormattingEnabled = true;
            this._helpProvider.SetHelpString(this.stepComboBox, resources.GetString("stepComboBox.helpString"));
            this.stepComboBox.Items.AddRange(new object[] {
            resources.GetString("stepComboBox.Items"),
            resources.GetString("stepComboBox.Items1"),
            resources.GetString("stepComboBox.Items2"),
            resources.GetString("stepComboBox.Items3"),
            resources.GetString("stepComboBox.Items4"),
            resources.GetString("stepComboBox.Items5"),
            resources.GetString("stepComboBox.Items6"),
            resources.GetString("stepComboBox.Items7"),
            resources.GetString("stepComboBox.Items8"),
            resources.GetString("stepComboBox.Items9")});
            this.stepComboBox.Name = "stepComboBox";
            // 
            // startNumeric
            // 
            resources.ApplyResources(this.startNumeric, "startNumeric");
            this._helpProvider.SetHelpString(this.startNumeric, resources.GetString("startNumeric.helpString"));
            this.startNumeric.Name = "startNumeric";
            this.startNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // paddingNumeric
            // 
            resources.ApplyResources(this.paddingNumeric, "paddingNumeric");
            this._helpProvider.SetHelpString(this.paddingNumeric, resources.GetString("paddingNumeric.helpString"));
            this.paddingNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.paddingNumeric.Name = "paddingNumeric";
            this.paddingNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // paddingLabel
            // 
            resources.ApplyResources(this.paddingLabel, "paddingLabel");
            this.paddingLabel.Name = "paddingLabel";
            // 
            // searchGroupBox
            // 
            this.searchGroupBox.Controls.Add(this.searchLayoutPanel);
            resources.ApplyResources(this.searchGroupBox, "searchGroupBox");
            this.searchGroupBox.Name = "searchGroupBox";
            this.searchGroupBox.TabStop = false;
            // 
            // searchLayoutPanel
            // 
            resources.ApplyResources(this.searchLayoutPanel, "searchLayoutPanel");
            this.searchLayoutPanel.Controls.Add(this.replaceTextBox, 1, 1);
            this.searchLayoutPanel.Controls.Add(this.replaceLabel, 0, 1);
            this.searchLayoutPanel.Controls.Add(this.findTextBox, 1, 0);
            this.searchLayoutPanel.Controls.Add(this.findLabel, 0, 0);
            this.searchLayoutPanel.Name = "searchLayoutPanel";
            // 
            // replaceTextBox
            // 
            resources.ApplyResources(this.replaceTextBox, "replaceTextBox");
            this._helpProvider.SetHelpString(this.replaceTextBox, resources.GetString("replaceTextBox.helpString"));
            this.replaceTextBox.Name = "replaceTextBox";
            // 
            // replaceLabel
            // 
            resources.ApplyResources(this.replaceLabel, "replaceLabel");
            this.replaceLabel.Name = "replaceLabel";
            // 
            // findTextBox
            // 
            resources.ApplyResources(this.findTextBox, "findTextBox");
            this._helpProvider.SetHelpString(this.findTextBox, resources.GetString("findTextBox.helpString"));
            this.findTextBox.Name = "findTextBox";
            // 
            // findLabel
            // 
            resources.ApplyResources(this.findLabel, "findLabel");
            this.findLabel.Name = "findLabel";
            // 
            // caseGroupBox
            // 
            this.caseGroupBox.Controls.Add(this.caseComboBox);
            resources.ApplyResources(this.caseGroupBox, "caseGroupBox");
            this.caseGroupBox.Name = "caseGroupBox";
            this.caseGroupBox.TabStop = false;
            // 
            // caseComboBox
            // 
            resources.ApplyResources(this.caseComboBox, "caseComboBox");
            this.caseComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.caseComboBox.FormattingEnabled = true;
            this._helpProvider.SetHelpString(this.caseComboBox, resources.GetString("caseComboBox.helpString"));
            this.caseComboBox.Name = "caseComboBox";
            // 
            // datasetsGroupBox
            // 
            resources.ApplyResources(this.datasetsGroupBox, "datasetsGroupBox");
            this.topLayoutPanel.SetColumnSpan(this.datasetsGroupBox, 3);
            this.datasetsGroupBox.Controls.Add(this.footerLayoutPanel);
            this.datasetsGroupBox.Name = "datasetsGroupBox";
            this.datasetsGroupBox.TabStop = false;
            // 
            // footerLayoutPanel
            // 
            resources.ApplyResources(this.footerLayoutPanel, "footerLayoutPanel");
            this.footerLayoutPanel.Controls.Add(this.removeButton, 1, 0);
            this.footerLayoutPanel.Controls.Add(this.datasetList, 0, 0);
            this.footerLayoutPanel.Controls.Add(this.addDataButton, 1, 1);
            this.footerLayoutPanel.Name = "footerLayoutPanel";
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this._helpProvider.SetHelpString(this.removeButton, resources.GetString("removeButton.helpString"));
            this.removeButton.Image = global::BriteTra.Properties.Resources.Bitmap27;
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.AddDataClick);
            // 
            // datasetList
            // 
            this.datasetList.AllowDrop = true;
            this.datasetList.CheckBoxes = true;
            this.datasetList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumnHeader,
            this.pathColumnHeader,
            this.typeColumnHeader,
            this.sizeColumnHeader});
            resources.ApplyResources(this.datasetList, "datasetList");
            this.datasetList.FullRowSelect = true;
            this._helpProvider.SetHelpString(this.datasetList, resources.GetString("datasetList.helpString"));
            this.datasetList.HideSelection = false;
            this.datasetList.LabelEdit = true;
            this.datasetList.Name = "datasetList";
            this.footerLayoutPanel.SetRowSpan(this.datasetList, 2);
            this.datasetList.ShowItemToolTips = true;
            this.datasetList.SmallImageList = this.iconImageList;
            this.datasetList.UseCompatibleStateImageBehavior = false;
            this.datasetList.View = System.Windows.Forms.View.Details;
            this.datasetList.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ApplyLabelEdit);
            this.datasetList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SortByColumn);
            this.datasetList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ValidateItemCheck);
            this.datasetList.DragDrop += new System.Windows.Forms.DragEventHandler(this.HandleDatasetDrop);
            this.datasetList.DragEnter += new System.Windows.Forms.DragEventHandler(this.HandleDragEnter);
            this.datasetList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ShowItemContextMenu);
            // 
            // nameColumnHeader
            // 
            resources.ApplyResources(this.nameColumnHeader, "nameColumnHeader");
            // 
            // pathColumnHeader
            // 
            resources.ApplyResources(this.pathColumnHeader, "pathColumnHeader");
            // 
            // typeColumnHeader
            // 
            resources.ApplyResources(this.typeColumnHeader, "typeColumnHeader");
            // 
            // sizeColumnHeader
            // 
            resources.ApplyResources(this.sizeColumnHeader, "sizeColumnHeader");
            // 
            // iconImageList
            // 
            this.iconImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconImageList.ImageStream")));
            this.iconImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconImageList.Images.SetKeyName(0, "dataset");
            this.iconImageList.Images.SetKeyName(1, "replaceTextBox");
            this.iconImageList.Images.SetKeyName(2, "folder");
            // 
            // addDataButton
            // 
            resources.ApplyResources(this.addDataButton, "addDataButton");
            this._helpProvider.SetHelpString(this.addDataButton, resources.GetString("addDataButton.helpString"));
            this.addDataButton.Name = "addDataButton";
            this.addDataButton.UseVisualStyleBackColor = true;
            this.addDataButton.Click += new System.EventHandler(this.OnLoadComplete);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // datasetsContextMenu
            // 
            this.datasetsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layerNameMenuItem,
            this.geometryTypeMenuItem,
            this.geodatabaseMenuItem,
            this.spatialReferenceMenuItem,
            this.datumMenuItem,
            this.unitMenuItem,
            this.statisticsMenuItem});
            this.datasetsContextMenu.Name = "datasetsContextMenu";
            resources.ApplyResources(this.datasetsContextMenu, "datasetsContextMenu");
            // 
            // layerNameMenuItem
            // 
            this.layerNameMenuItem.Name = "layerNameMenuItem";
            resources.ApplyResources(this.layerNameMenuItem, "layerNameMenuItem");
            this.layerNameMenuItem.Tag = "layername";
            this.layerNameMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // geometryTypeMenuItem
            // 
            this.geometryTypeMenuItem.Name = "geometryTypeMenuItem";
            resources.ApplyResources(this.geometryTypeMenuItem, "geometryTypeMenuItem");
            this.geometryTypeMenuItem.Tag = "geometrytype";
            this.geometryTypeMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // geodatabaseMenuItem
            // 
            this.geodatabaseMenuItem.Name = "geodatabaseMenuItem";
            resources.ApplyResources(this.geodatabaseMenuItem, "geodatabaseMenuItem");
            this.geodatabaseMenuItem.Tag = "geodatabase";
            this.geodatabaseMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // spatialReferenceMenuItem
            // 
            this.spatialReferenceMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.spatialNameMenuItem,
            this.spatialAbbreviationMenuItem,
            this.spatialAliasMenuItem});
            this.spatialReferenceMenuItem.Name = "spatialReferenceMenuItem";
            resources.ApplyResources(this.spatialReferenceMenuItem, "spatialReferenceMenuItem");
            this.spatialReferenceMenuItem.Tag = "spatialreference";
            // 
            // spatialNameMenuItem
            // 
            this.spatialNameMenuItem.Name = "spatialNameMenuItem";
            resources.ApplyResources(this.spatialNameMenuItem, "spatialNameMenuItem");
            this.spatialNameMenuItem.Tag = "spatialname";
            this.spatialNameMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // spatialAbbreviationMenuItem
            // 
            this.spatialAbbreviationMenuItem.Name = "spatialAbbreviationMenuItem";
            resources.ApplyResources(this.spatialAbbreviationMenuItem, "spatialAbbreviationMenuItem");
            this.spatialAbbreviationMenuItem.Tag = "spatialabbreviation";
            this.spatialAbbreviationMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // spatialAliasMenuItem
            // 
            this.spatialAliasMenuItem.Name = "spatialAliasMenuItem";
            resources.ApplyResources(this.spatialAliasMenuItem, "spatialAliasMenuItem");
            this.spatialAliasMenuItem.Tag = "spatialalias";
            this.spatialAliasMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // datumMenuItem
            // 
            this.datumMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.datumNameMenuItem,
            this.datumAbbreviationMenuItem,
            this.datumAliasMenuItem});
            this.datumMenuItem.Name = "datumMenuItem";
            resources.ApplyResources(this.datumMenuItem, "datumMenuItem");
            this.datumMenuItem.Tag = "datum";
            // 
            // datumNameMenuItem
            // 
            this.datumNameMenuItem.Name = "datumNameMenuItem";
            resources.ApplyResources(this.datumNameMenuItem, "datumNameMenuItem");
            this.datumNameMenuItem.Tag = "datumname";
            this.datumNameMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // datumAbbreviationMenuItem
            // 
            this.datumAbbreviationMenuItem.Name = "datumAbbreviationMenuItem";
            resources.ApplyResources(this.datumAbbreviationMenuItem, "datumAbbreviationMenuItem");
            this.datumAbbreviationMenuItem.Tag = "datumabbreviation";
            this.datumAbbreviationMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // datumAliasMenuItem
            // 
            this.datumAliasMenuItem.Name = "datumAliasMenuItem";
            resources.ApplyResources(this.datumAliasMenuItem, "datumAliasMenuItem");
            this.datumAliasMenuItem.Tag = "datumalias";
            this.datumAliasMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // unitMenuItem
            // 
            this.unitMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.unitNameMenuItem,
            this.unitAbbreviationMenuItem,
            this.unitAliasMenuItem});
            this.unitMenuItem.Name = "unitMenuItem";
            resources.ApplyResources(this.unitMenuItem, "unitMenuItem");
            this.unitMenuItem.Tag = "unit";
            // 
            // unitNameMenuItem
            // 
            this.unitNameMenuItem.Name = "unitNameMenuItem";
            resources.ApplyResources(this.unitNameMenuItem, "unitNameMenuItem");
            this.unitNameMenuItem.Tag = "unitname";
            this.unitNameMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // unitAbbreviationMenuItem
            // 
            this.unitAbbreviationMenuItem.Name = "unitAbbreviationMenuItem";
            resources.ApplyResources(this.unitAbbreviationMenuItem, "unitAbbreviationMenuItem");
            this.unitAbbreviationMenuItem.Tag = "unitabbreviation";
            this.unitAbbreviationMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // unitAliasMenuItem
            // 
            this.unitAliasMenuItem.Name = "unitAliasMenuItem";
            resources.ApplyResources(this.unitAliasMenuItem, "unitAliasMenuItem");
            this.unitAliasMenuItem.Tag = "datumAliasMenuItem";
            this.unitAliasMenuItem.Click += new System.EventHandler(this.OnDropDownItemClicked);
            // 
            // statisticsMenuItem
            // 
            this.statisticsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statisticsCountMenuItem});
            this.statisticsMenuItem.Name = "statisticsMenuItem";
            resources.ApplyResources(this.statisticsMenuItem, "statisticsMenuItem");
            this.statisticsMenuItem.Tag = "statistics";
            // 
            // statisticsCountMenuItem
            // 
            this.statisticsCountMenuItem.Name = "statisticsCountMenuItem";
            resources.ApplyResources(this.statisticsCountMenuItem, "statisticsCountMenuItem");
            this.statisticsCountMenuItem.Tag = "count";
            // 
            // listContextMenu
            // 
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchMenuItem});
            this.listContextMenu.Name = "listContextMenu";
            resources.ApplyResources(this.listContextMenu, "listContextMenu");
            // 
            // searchMenuItem
            // 
            this.searchMenuItem.Name = "searchMenuItem";
            resources.ApplyResources(this.searchMenuItem, "searchMenuItem");
            this.searchMenuItem.Click += new System.EventHandler(this.OnRemoveClicked);
            // 
            // searchMenu
            // 
            this.searchMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findSearchTextBox,
            this.replaceSearchTextBox});
            this.searchMenu.Name = "searchMenu";
            resources.ApplyResources(this.searchMenu, "searchMenu");
            this.searchMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ApplySearchFilter);
            this.searchMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ClearSearchBoxes);
            // 
            // findSearchTextBox
            // 
            resources.ApplyResources(this.findSearchTextBox, "findSearchTextBox");
            this.findSearchTextBox.CaptionColor = System.Drawing.SystemColors.GrayText;
            this.findSearchTextBox.CaptionFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
            this.findSearchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.findSearchTextBox.Name = "findSearchTextBox";
            // 
            // replaceSearchTextBox
            // 
            resources.ApplyResources(this.replaceSearchTextBox, "replaceSearchTextBox");
            this.replaceSearchTextBox.CaptionColor = System.Drawing.SystemColors.GrayText;
            this.replaceSearchTextBox.CaptionFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
            this.replaceSearchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.replaceSearchTextBox.Name = "replaceSearchTextBox";
            // 
            // refreshTimer
            // 
            this.refreshTimer.Tick += new System.EventHandler(this.OnRefreshTick);
            // 
            // addMenu
            // 
            this.addMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.currentDateMenuItem,
            this.currentTimeMenuItem,
            this.creationDateMenuItem,
            this.creationTimeMenuItem});
            this.addMenu.Name = "addMenu";
            resources.ApplyResources(this.addMenu, "addMenu");
            // 
            // currentDateMenuItem
            // 
            this.currentDateMenuItem.Name = "currentDateMenuItem";
            resources.ApplyResources(this.currentDateMenuItem, "currentDateMenuItem");
            // 
            // currentTimeMenuItem
            // 
            this.currentTimeMenuItem.Name = "currentTimeMenuItem";
            resources.ApplyResources(this.currentTimeMenuItem, "currentTimeMenuItem");
            // 
            // creationDateMenuItem
            // 
            this.creationDateMenuItem.Name = "creationDateMenuItem";
            resources.ApplyResources(this.creationDateMenuItem, "creationDateMenuItem");
            // 
            // creationTimeMenuItem
            // 
            this.creationTimeMenuItem.Name = "creationTimeMenuItem";
            resources.ApplyResources(this.creationTimeMenuItem, "creationTimeMenuItem");
            // 
            // MultiRenamingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.topLayoutPanel);
            this.Name = "MultiRenamingForm";
            this.ShowIcon = true;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this.topLayoutPanel, 0);
            this.Controls.SetChildIndex(this.okButton, 0);
            this.topLayoutPanel.ResumeLayout(false);
            this.topGroupBox.ResumeLayout(false);
            this.topButtonsPanel.ResumeLayout(false);
            this.topButtonsPanel.PerformLayout();
            this.counterGroupBox.ResumeLayout(false);
            this.counterLayoutPanel.ResumeLayout(false);
            this.counterLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paddingNumeric)).EndInit();
            this.searchGroupBox.ResumeLayout(false);
            this.searchLayoutPanel.ResumeLayout(false);
            this.searchLayoutPanel.PerformLayout();
            this.caseGroupBox.ResumeLayout(false);
            this.datasetsGroupBox.ResumeLayout(false);
            this.footerLayoutPanel.ResumeLayout(false);
            this.datasetsContextMenu.ResumeLayout(false);
            this.listContextMenu.ResumeLayout(false);
            this.searchMenu.ResumeLayout(false);
            this.searchMenu.PerformLayout();
            this.addMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
