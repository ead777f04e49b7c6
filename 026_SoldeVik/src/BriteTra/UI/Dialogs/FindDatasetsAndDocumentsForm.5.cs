/*
 * Builds the dialog's controls in InitializeComponent: a two-page tab control, a split container
 * holding two checkbox lists with their buttons, a third checkbox list on the second page, and a
 * separate results list outside the tabs, plus file, folder and save dialogs. Layout is suspended
 * on every container first, then resources from the form's resource file are applied by key, and
 * finally layout is resumed. The resource key and Name strings, not the field names, link each
 * control to its resource entries. Renaming a field therefore leaves its text and layout intact,
 * but changing a key string does not.
 */
namespace BriteTra.UI.Dialogs
{
    internal partial class FindDatasetsAndDocumentsForm : SoldeVik.Common.UI.CommandDialogBase, SoldeVik.Utils.UI.IGuiSettings
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDatasetsAndDocumentsForm));
            this.resultsSplitter = new System.Windows.Forms.SplitContainer();
            this.datasetsListView = new System.Windows.Forms.ListView();
            this.folderPathColumn = new System.Windows.Forms.ColumnHeader();
            this.dateColumn = new System.Windows.Forms.ColumnHeader();
            this.pathColumn = new System.Windows.Forms.ColumnHeader();
            this.folderContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.folderCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator4 = new System.Windows.Forms.ToolStripSeparator();
            this.folderRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.folderExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportDocumentsButton = new System.Windows.Forms.Button();
            this.browseFileButton = new System.Windows.Forms.Button();
            this.foldersListView = new System.Windows.Forms.ListView();
            this.datasetPathColumn = new System.Windows.Forms.ColumnHeader();
            this.exportDatasetsButton = new System.Windows.Forms.Button();
            this.runButton = new System.Windows.Forms.Button();
            this.layersListView = new System.Windows.Forms.ListView();
            this.resultsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addToMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showInExplorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.locateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browseButton = new System.Windows.Forms.Button();
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.searchTabs = new System.Windows.Forms.TabControl();
            this.documentsTab = new System.Windows.Forms.TabPage();
            this.datasetsTab = new System.Windows.Forms.TabPage();
            this.documentResultsView = new System.Windows.Forms.ListView();
            this.documentFileColumn = new System.Windows.Forms.ColumnHeader();
            this.cancelButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.openResultButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.exportButton = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.resultsSplitter)).BeginInit();
            this.resultsSplitter.Panel1.SuspendLayout();
            this.resultsSplitter.Panel2.SuspendLayout();
            this.resultsSplitter.SuspendLayout();
            this.folderContextMenu.SuspendLayout();
            this.resultsContextMenu.SuspendLayout();
            this.searchTabs.SuspendLayout();
            this.documentsTab.SuspendLayout();
            this.datasetsTab.SuspendLayout();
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
            // resultsSplitter
            // 
            resources.ApplyResources(this.resultsSplitter, "resultsSplitter");
            this.resultsSplitter.Name = "resultsSplitter";
            this.resultsSplitter.Panel1.Controls.Add(this.datasetsListView);
            this.resultsSplitter.Panel1.Controls.Add(this.exportDocumentsButton);
            this.resultsSplitter.Panel1.Controls.Add(this.browseFileButton);
            this.resultsSplitter.Panel2.Controls.Add(this.foldersListView);
            this.resultsSplitter.Panel2.Controls.Add(this.exportDatasetsButton);
            this.resultsSplitter.Panel2.Controls.Add(this.runButton);
            // 
            // datasetsListView
            // 
            this.datasetsListView.AllowDrop = true;
            resources.ApplyResources(this.datasetsListView, "listView1");
            this.datasetsListView.CheckBoxes = true;
            this.datasetsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.folderPathColumn,
            this.dateColumn,
            this.pathColumn});
            this.datasetsListView.ContextMenuStrip = this.folderContextMenu;
            this.datasetsListView.FullRowSelect = true;
            this.datasetsListView.GridLines = true;
            this.datasetsListView.HideSelection = false;
            this.datasetsListView.Name = "listView1";
            this.datasetsListView.UseCompatibleStateImageBehavior = false;
            this.datasetsListView.View = System.Windows.Forms.View.Details;
            this.datasetsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.datasetsListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnDatasetsItemChecked);
            this.datasetsListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDatasetsDragDrop);
            this.datasetsListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDatasetsDragEnter);
            // 
            // folderPathColumn
            // 
            resources.ApplyResources(this.folderPathColumn, "PathColumn");
            // 
            // dateColumn
            // 
            resources.ApplyResources(this.dateColumn, "NameColumn");
            // 
            // pathColumn
            // 
            resources.ApplyResources(this.pathColumn, "ModifiedDateColumn");
            // 
            // folderContextMenu
            // 
            this.folderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMenuItem,
            this.folderCopyMenuItem,
            this.separator4,
            this.folderRemoveMenuItem,
            this.folderExportMenuItem,
            this.clearSelectionMenuItem});
            this.folderContextMenu.Name = "contextMenuStrip2";
            resources.ApplyResources(this.folderContextMenu, "contextMenuStrip2");
            this.folderContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnListMenuOpening);
            // 
            // addMenuItem
            // 
            resources.ApplyResources(this.addMenuItem, "sqgSelectAll");
            this.addMenuItem.Name = "sqgSelectAll";
            this.addMenuItem.Click += new System.EventHandler(this.OnAddClick);
            // 
            // folderCopyMenuItem
            // 
            resources.ApplyResources(this.folderCopyMenuItem, "sqhAdd");
            this.folderCopyMenuItem.Name = "sqhAdd";
            this.folderCopyMenuItem.Click += new System.EventHandler(this.OnRemoveItemClick);
            // 
            // separator4
            // 
            this.separator4.Name = "sqiSeparator1";
            resources.ApplyResources(this.separator4, "sqiSeparator1");
            // 
            // folderRemoveMenuItem
            // 
            this.folderRemoveMenuItem.Name = "sqjHighlight";
            resources.ApplyResources(this.folderRemoveMenuItem, "sqjHighlight");
            this.folderRemoveMenuItem.Click += new System.EventHandler(this.OnSelectAllClick);
            // 
            // folderExportMenuItem
            // 
            this.folderExportMenuItem.Name = "sqkGotoHighlighed";
            resources.ApplyResources(this.folderExportMenuItem, "sqkGotoHighlighed");
            this.folderExportMenuItem.Click += new System.EventHandler(this.OnInvertSelectionClick);
            // 
            // clearSelectionMenuItem
            // 
            this.clearSelectionMenuItem.Name = "clearSelectionMenuItem";
            resources.ApplyResources(this.clearSelectionMenuItem, "clearSelectionMenuItem");
            this.clearSelectionMenuItem.Click += new System.EventHandler(this.OnClearSelectionClick);
            // 
            // exportDocumentsButton
            // 
            resources.ApplyResources(this.exportDocumentsButton, "exportDocumentsButton");
            this.exportDocumentsButton.Name = "exportDocumentsButton";
            this.toolTip.SetToolTip(this.exportDocumentsButton, resources.GetString("exportDocumentsButton.ToolTip"));
            this.exportDocumentsButton.UseVisualStyleBackColor = true;
            this.exportDocumentsButton.Click += new System.EventHandler(this.OnDatasetsAfterAdd);
            // 
            // browseFileButton
            // 
            resources.ApplyResources(this.browseFileButton, "browseFileButton");
            this.browseFileButton.Image = global::BriteTra.Properties.Resources.Bitmap27;
            this.browseFileButton.Name = "browseFileButton";
            this.toolTip.SetToolTip(this.browseFileButton, resources.GetString("browseFileButton.ToolTip"));
            this.browseFileButton.UseVisualStyleBackColor = true;
            this.browseFileButton.Click += new System.EventHandler(this.OnAddDatasetsClick);
            // 
            // foldersListView
            // 
            this.foldersListView.AllowDrop = true;
            resources.ApplyResources(this.foldersListView, "foldersListView");
            this.foldersListView.CheckBoxes = true;
            this.foldersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.datasetPathColumn});
            this.foldersListView.ContextMenuStrip = this.folderContextMenu;
            this.foldersListView.FullRowSelect = true;
            this.foldersListView.GridLines = true;
            this.foldersListView.HideSelection = false;
            this.foldersListView.Name = "foldersListView";
            this.foldersListView.UseCompatibleStateImageBehavior = false;
            this.foldersListView.View = System.Windows.Forms.View.Details;
            this.foldersListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.foldersListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnFoldersItemChecked);
            this.foldersListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnFoldersDragDrop);
            this.foldersListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnFoldersDragEnter);
            // 
            // datasetPathColumn
            // 
            resources.ApplyResources(this.datasetPathColumn, "ColumnHeader2");
            // 
            // exportDatasetsButton
            // 
            resources.ApplyResources(this.exportDatasetsButton, "exportDatasetsButton");
            this.exportDatasetsButton.Name = "exportDatasetsButton";
            this.toolTip.SetToolTip(this.exportDatasetsButton, resources.GetString("exportDatasetsButton.ToolTip"));
            this.exportDatasetsButton.UseVisualStyleBackColor = true;
            this.exportDatasetsButton.Click += new System.EventHandler(this.OnFoldersAfterAdd);
            // 
            // runButton
            // 
            resources.ApplyResources(this.runButton, "runButton");
            this.runButton.Name = "runButton";
            this.toolTip.SetToolTip(this.runButton, resources.GetString("runButton.ToolTip"));
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.OnAddFoldersClick);
            // 
            // layersListView
            // 
            resources.ApplyResources(this.layersListView, "layersListView");
            this.layersListView.ContextMenuStrip = this.resultsContextMenu;
            this.layersListView.FullRowSelect = true;
            this.layersListView.HideSelection = false;
            this.layersListView.Name = "layersListView";
            this.layersListView.UseCompatibleStateImageBehavior = false;
            this.layersListView.View = System.Windows.Forms.View.Details;
            this.layersListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            // 
            // resultsContextMenu
            // 
            this.resultsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyMenuItem,
            this.removeMenuItem,
            this.propertiesMenuItem,
            this.separator1,
            this.addToMapMenuItem,
            this.showInExplorerMenuItem,
            this.locateMenuItem,
            this.separator2,
            this.exportMenuItem,
            this.separator3,
            this.openMenuItem});
            this.resultsContextMenu.Name = "cms4VisibleContext";
            resources.ApplyResources(this.resultsContextMenu, "cms4VisibleContext");
            this.resultsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // copyMenuItem
            // 
            resources.ApplyResources(this.copyMenuItem, "tsmSelectAll");
            this.copyMenuItem.Name = "tsmSelectAll";
            this.copyMenuItem.Click += new System.EventHandler(this.OnLocateLayerClick);
            // 
            // removeMenuItem
            // 
            this.removeMenuItem.Name = "AddHighlighted";
            resources.ApplyResources(this.removeMenuItem, "AddHighlighted");
            this.removeMenuItem.Click += new System.EventHandler(this.OnOpenLocationClick);
            // 
            // propertiesMenuItem
            // 
            resources.ApplyResources(this.propertiesMenuItem, "lvSelect");
            this.propertiesMenuItem.Name = "lvSelect";
            this.propertiesMenuItem.Click += new System.EventHandler(this.OnDeleteDocumentClick);
            // 
            // separator1
            // 
            this.separator1.Name = "tsmSeparator3";
            resources.ApplyResources(this.separator1, "tsmSeparator3");
            // 
            // addToMapMenuItem
            // 
            resources.ApplyResources(this.addToMapMenuItem, "tsmHide");
            this.addToMapMenuItem.Name = "tsmHide";
            this.addToMapMenuItem.Click += new System.EventHandler(this.OnProcessAllClick);
            // 
            // showInExplorerMenuItem
            // 
            this.showInExplorerMenuItem.Name = "tsmShow";
            resources.ApplyResources(this.showInExplorerMenuItem, "tsmShow");
            this.showInExplorerMenuItem.Click += new System.EventHandler(this.OnOpenLocationClick2);
            // 
            // locateMenuItem
            // 
            resources.ApplyResources(this.locateMenuItem, "locateMenuItem");
            this.locateMenuItem.Name = "locateMenuItem";
            this.locateMenuItem.Click += new System.EventHandler(this.OnDeleteDatasetClick);
            // 
            // separator2
            // 
            this.separator2.Name = "tsmSeparator4";
            resources.ApplyResources(this.separator2, "tsmSeparator4");
            // 
            // exportMenuItem
            // 
            resources.ApplyResources(this.exportMenuItem, "tsmGotoAll");
            this.exportMenuItem.Name = "tsmGotoAll";
            this.exportMenuItem.Click += new System.EventHandler(this.OnShowMetadataClick);
            // 
            // separator3
            // 
            this.separator3.Name = "tsmSeparator5";
            resources.ApplyResources(this.separator3, "tsmSeparator5");
            // 
            // openMenuItem
            // 
            resources.ApplyResources(this.openMenuItem, "openMenuItem");
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Click += new System.EventHandler(this.OnClearResultClick);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "btnMatch");
            this.browseButton.Name = "btnMatch";
            this.toolTip.SetToolTip(this.browseButton, resources.GetString("btnMatch.ToolTip"));
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.StartButtonClick);
            // 
            // folderBrowser
            // 
            resources.ApplyResources(this.folderBrowser, "folderBrowser");
            this.folderBrowser.ShowNewFolderButton = false;
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "pbWorking");
            this.progressBar.Name = "pbWorking";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "*.txt";
            resources.ApplyResources(this.openFileDialog, "ofdAdd");
            this.openFileDialog.Multiselect = true;
            // 
            // searchTabs
            // 
            resources.ApplyResources(this.searchTabs, "tcTabs");
            this.searchTabs.Controls.Add(this.documentsTab);
            this.searchTabs.Controls.Add(this.datasetsTab);
            this.searchTabs.Name = "tcTabs";
            this.searchTabs.SelectedIndex = 0;
            // 
            // documentsTab
            // 
            this.documentsTab.Controls.Add(this.resultsSplitter);
            resources.ApplyResources(this.documentsTab, "tpAll");
            this.documentsTab.Name = "tpAll";
            this.documentsTab.UseVisualStyleBackColor = true;
            // 
            // datasetsTab
            // 
            this.datasetsTab.Controls.Add(this.documentResultsView);
            this.datasetsTab.Controls.Add(this.cancelButton);
            this.datasetsTab.Controls.Add(this.clearButton);
            resources.ApplyResources(this.datasetsTab, "tpNotAll");
            this.datasetsTab.Name = "tpNotAll";
            this.datasetsTab.UseVisualStyleBackColor = true;
            // 
            // documentResultsView
            // 
            this.documentResultsView.AllowDrop = true;
            resources.ApplyResources(this.documentResultsView, "listView2");
            this.documentResultsView.CheckBoxes = true;
            this.documentResultsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.documentFileColumn});
            this.documentResultsView.ContextMenuStrip = this.folderContextMenu;
            this.documentResultsView.FullRowSelect = true;
            this.documentResultsView.GridLines = true;
            this.documentResultsView.HideSelection = false;
            this.documentResultsView.Name = "listView2";
            this.documentResultsView.UseCompatibleStateImageBehavior = false;
            this.documentResultsView.View = System.Windows.Forms.View.Details;
            this.documentResultsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.documentResultsView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnFilesItemChecked);
            this.documentResultsView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnFilesDragDrop);
            this.documentResultsView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnFilesDragEnter);
            // 
            // documentFileColumn
            // 
            resources.ApplyResources(this.documentFileColumn, "ColumnHeader1");
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "btnFindAgain");
            this.cancelButton.Name = "btnFindAgain";
            this.toolTip.SetToolTip(this.cancelButton, resources.GetString("btnFindAgain.ToolTip"));
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnFilesAfterAdd);
            // 
            // clearButton
            // 
            resources.ApplyResources(this.clearButton, "lvField");
            this.clearButton.Name = "lvField";
            this.toolTip.SetToolTip(this.clearButton, resources.GetString("lvField.ToolTip"));
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.OnAddFilesClick);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "lblUpdate");
            this.statusLabel.Name = "lblUpdate";
            // 
            // openResultButton
            // 
            resources.ApplyResources(this.openResultButton, "btnAdd");
            this.openResultButton.Name = "btnAdd";
            this.toolTip.SetToolTip(this.openResultButton, resources.GetString("btnAdd.ToolTip"));
            this.openResultButton.UseVisualStyleBackColor = true;
            this.openResultButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // exportButton
            // 
            resources.ApplyResources(this.exportButton, "btnWarning");
            this.exportButton.Name = "btnWarning";
            this.exportButton.Click += new System.EventHandler(this.ExportResults);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "*.txt";
            resources.ApplyResources(this.saveFileDialog, "sfdSave");
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // FindDatasetsAndDocumentsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.searchTabs);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.openResultButton);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.layersListView);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "FindDatasetsAndDocumentsForm";
            this.ShowIcon = true;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Controls.SetChildIndex(this.layersListView, 0);
            this.Controls.SetChildIndex(this.browseButton, 0);
            this.Controls.SetChildIndex(this.openResultButton, 0);
            this.Controls.SetChildIndex(this.progressBar, 0);
            this.Controls.SetChildIndex(this.statusLabel, 0);
            this.Controls.SetChildIndex(this.searchTabs, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this.exportButton, 0);
            this.resultsSplitter.Panel1.ResumeLayout(false);
            this.resultsSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.resultsSplitter)).EndInit();
            this.resultsSplitter.ResumeLayout(false);
            this.folderContextMenu.ResumeLayout(false);
            this.resultsContextMenu.ResumeLayout(false);
            this.searchTabs.ResumeLayout(false);
            this.documentsTab.ResumeLayout(false);
            this.datasetsTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Both context menus and the tooltip are created with this container as their owner.
        /// </summary>
        private System.ComponentModel.Container components;
        private System.Windows.Forms.SplitContainer resultsSplitter;
        private System.Windows.Forms.ListView datasetsListView;
        private System.Windows.Forms.ColumnHeader folderPathColumn;
        private System.Windows.Forms.ColumnHeader dateColumn;
        private System.Windows.Forms.ColumnHeader pathColumn;
        /// <summary>
        /// Shared by all three checkbox lists, so one Opening handler serves them all, and
        /// ContextMenuStrip.SourceControl tells which list opened it.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip folderContextMenu;
        private System.Windows.Forms.ToolStripMenuItem addMenuItem;
        private System.Windows.Forms.ToolStripMenuItem folderCopyMenuItem;
        private System.Windows.Forms.ToolStripSeparator separator4;
        private System.Windows.Forms.ToolStripMenuItem folderRemoveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem folderExportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearSelectionMenuItem;
        private System.Windows.Forms.Button exportDocumentsButton;
        private System.Windows.Forms.Button browseFileButton;
        private System.Windows.Forms.ListView foldersListView;
        private System.Windows.Forms.ColumnHeader datasetPathColumn;
        private System.Windows.Forms.Button exportDatasetsButton;
        private System.Windows.Forms.Button runButton;
        /// <summary>
        /// The only list with neither checkboxes nor drag-and-drop; it has its own menu,
        /// resultsContextMenu.
        /// </summary>
        private System.Windows.Forms.ListView layersListView;
        private System.Windows.Forms.ContextMenuStrip resultsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesMenuItem;
        private System.Windows.Forms.ToolStripSeparator separator1;
        private System.Windows.Forms.ToolStripMenuItem addToMapMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showInExplorerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem locateMenuItem;
        private System.Windows.Forms.ToolStripSeparator separator2;
        private System.Windows.Forms.ToolStripMenuItem exportMenuItem;
        private System.Windows.Forms.ToolStripSeparator separator3;
        private System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        /// <summary>
        /// Marquee style, so it animates continuously instead of showing a Value.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Multiselect is on, so the dialog can return several paths through FileNames.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TabControl searchTabs;
        private System.Windows.Forms.TabPage documentsTab;
        private System.Windows.Forms.TabPage datasetsTab;
        private System.Windows.Forms.ListView documentResultsView;
        private System.Windows.Forms.ColumnHeader documentFileColumn;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Button openResultButton;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Moved to child index 0 last, so it sits at the front of the form's z-order, ahead of the
        /// inherited help, OK and cancel buttons.
        /// </summary>
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
    }
}
