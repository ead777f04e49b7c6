using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof (SmartGxDialog));
            this.panel1 = new Panel();
            this.CancelBtn = new Button();
            this.actionButton = new Button();
            this.featureClassComboBox = new ComboBox();
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.filterTypeLabel = new Label();
            this.itemListView = new ListView();
            this.colName = new ColumnHeader();
            this._folderDescriptionCol = new ColumnHeader();
            this.typeColumn = new ColumnHeader();
            this.sizeColumn = new ColumnHeader();
            this.largeImages = new ImageList(this.components);
            this.imageList1 = new ImageList(this.components);
            this.groupBoxFavorites = new CollapsibleGroupBox();
            this.actionsPanel = new FlowLayoutPanel();
            this.toolStrip = new ToolStrip();
            this.previousButton = new ToolStripButton();
            this.nextButton = new ToolStripButton();
            this.connectToFolderBtn = new ToolStripSplitButton();
            this.firstSeparator = new ToolStripSeparator();
            this.filterLabel = new ToolStripLabel();
            this.locationComboBox = new SmartToolStripComboBox();
            this.backButton = new ToolStripButton();
            this.addButton = new ToolStripButton();
            this.upButton = new ToolStripButton();
            this.secondSeparator = new ToolStripSeparator();
            this.deleteButton = new ToolStripButton();
            this.browseButton = new ToolStripButton();
            this.searchBox = new SearchToolStripTextBox();
            this.searchSeparator = new ToolStripSeparator();
            this.forwardButton = new ToolStripButton();
            this.newSplitButton = new ToolStripSplitButton();
            this.sortByNameItem = new ToolStripMenuItem();
            this.sortByDateItem = new ToolStripMenuItem();
            this.toolboxButton = new ToolStripButton();
            this.toolboxSeparator = new ToolStripSeparator();
            this.cleanButton = new ToolStripButton();
            this.thirdSeparator = new ToolStripSeparator();
            this.historyButton = new ToolStripSplitButton();
            this.historyMenuItem = new ToolStripMenuItem();
            this.listMenuItem = new ToolStripMenuItem();
            this.detailsMenuItem = new ToolStripMenuItem();
            this.tileMenuItem = new ToolStripMenuItem();
            this.fourthSeparator = new ToolStripSeparator();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.groupBoxFavorites.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.Control;
            this.panel1.Controls.Add(this.CancelBtn);
            this.panel1.Controls.Add(this.actionButton);
            this.panel1.Controls.Add(this.featureClassComboBox);
            this.panel1.Controls.Add(this.nameLabel);
            this.panel1.Controls.Add(this.nameTextBox);
            this.panel1.Controls.Add(this.filterTypeLabel);
            this.panel1.Controls.Add(this.itemListView);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.HandleCancel);
            // 
            // actionButton
            // 
            resources.ApplyResources(this.actionButton, "OkBtn");
            this.actionButton.Name = "OkBtn";
            this.actionButton.UseVisualStyleBackColor = true;
            this.actionButton.Click += new System.EventHandler(this.HandleRefreshRequest);
            // 
            // featureClassComboBox
            // 
            resources.ApplyResources(this.featureClassComboBox, "featureClassComboBox");
            this.featureClassComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.featureClassComboBox.FormattingEnabled = true;
            this.featureClassComboBox.Name = "featureClassComboBox";
            this.featureClassComboBox.DropDown += new System.EventHandler(this.RemoveFilterItem);
            this.featureClassComboBox.DropDownClosed += new System.EventHandler(this.AddFilterItem);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.nameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.KeyDown += new KeyEventHandler(this.HandleEnterKey);
            // 
            // filterTypeLabel
            // 
            resources.ApplyResources(this.filterTypeLabel, "featureClassLabel");
            this.filterTypeLabel.Name = "featureClassLabel";
            // 
            // itemListView
            // 
            resources.ApplyResources(this.itemListView, "listView1");
            this.itemListView.Columns.AddRange(new ColumnHeader[] { this.colName, this._folderDescriptionCol, this.typeColumn, this.sizeColumn });
            this.itemListView.FullRowSelect = true;
            this.itemListView.HideSelection = false;
            this.itemListView.LabelEdit = true;
            this.itemListView.LargeImageList = this.largeImages;
            this.itemListView.Name = "listView1";
            this.itemListView.ShowItemToolTips = true;
            this.itemListView.SmallImageList = this.imageList1;
            this.itemListView.TileSize = new Size(400, 50);
            this.itemListView.UseCompatibleStateImageBehavior = false;
            this.itemListView.AfterLabelEdit += new LabelEditEventHandler(this.RenameItem);
            this.itemListView.BeforeLabelEdit += new LabelEditEventHandler(this.ValidateLabelEdit);
            this.itemListView.ColumnClick += new ColumnClickEventHandler(this.SortByColumn);
            this.itemListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.ScheduleSelectionUpdate);
            this.itemListView.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.itemListView.MouseDoubleClick += new MouseEventHandler(this.HandleMouseUp);
            // 
            // colName
            // 
            resources.ApplyResources(this.colName, "colName");
            // 
            // _folderDescriptionCol
            // 
            resources.ApplyResources(this._folderDescriptionCol, "_folderDescriptionCol");
            // 
            // typeColumn
            // 
            resources.ApplyResources(this.typeColumn, "colPath");
            // 
            // sizeColumn
            // 
            resources.ApplyResources(this.sizeColumn, "colType");
            // 
            // largeImages
            // 
            this.largeImages.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.largeImages, "imageList2");
            this.largeImages.TransparentColor = Color.Maroon;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = Color.Transparent;
            // 
            // groupBoxFavorites
            // 
            this.groupBoxFavorites.Controls.Add(this.actionsPanel);
            resources.ApplyResources(this.groupBoxFavorites, "groupBoxFavorites");
            this.groupBoxFavorites.Name = "groupBoxFavorites";
            this.groupBoxFavorites.TabStop = false;
            this.groupBoxFavorites.CollapseStateChanged += new System.EventHandler(this.TrackActionsCollapsed);
            this.groupBoxFavorites.ClientSizeChanged += new System.EventHandler(this.ApplyCollapseState);
            // 
            // actionsPanel
            // 
            resources.ApplyResources(this.actionsPanel, "flowLayoutPanelFavorites");
            this.actionsPanel.Name = "flowLayoutPanelFavorites";
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new Size(24, 24);
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.previousButton,
            this.nextButton,
            this.connectToFolderBtn,
            this.firstSeparator,
            this.filterLabel,
            this.locationComboBox,
            this.backButton,
            this.addButton,
            this.upButton,
            this.secondSeparator,
            this.deleteButton,
            this.browseButton,
            this.searchBox,
            this.searchSeparator,
            this.forwardButton,
            this.newSplitButton,
            this.toolboxButton,
            this.toolboxSeparator,
            this.cleanButton,
            this.thirdSeparator,
            this.historyButton,
            this.fourthSeparator});
            resources.ApplyResources(this.toolStrip, "ToolBarToolStrip");
            this.toolStrip.Name = "ToolBarToolStrip";
            this.toolStrip.RenderMode = ToolStripRenderMode.Professional;
            // 
            // previousButton
            // 
            this.previousButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.previousButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource01;
            resources.ApplyResources(this.previousButton, "previousButton");
            this.previousButton.Name = "previousButton";
            this.previousButton.Click += new System.EventHandler(this.GoBack);
            // 
            // nextButton
            // 
            this.nextButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.nextButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource07;
            resources.ApplyResources(this.nextButton, "nextButton");
            this.nextButton.Name = "nextButton";
            this.nextButton.Click += new System.EventHandler(this.GoForward);
            // 
            // connectToFolderBtn
            // 
            resources.ApplyResources(this.connectToFolderBtn, "connectToFolderBtn");
            this.connectToFolderBtn.DisplayStyle = ToolStripItemDisplayStyle.None;
            this.connectToFolderBtn.Name = "connectToFolderBtn";
            // 
            // firstSeparator
            // 
            this.firstSeparator.Name = "toolStripSeparator2";
            resources.ApplyResources(this.firstSeparator, "toolStripSeparator2");
            // 
            // filterLabel
            // 
            this.filterLabel.Name = "filterLabel";
            resources.ApplyResources(this.filterLabel, "filterLabel");
            // 
            // locationComboBox
            // 
            this.locationComboBox.AutoCompleteMode = AutoCompleteMode.None;
            this.locationComboBox.AutoCompleteSource = AutoCompleteSource.None;
            this.locationComboBox.AutoToolTip = true;
            this.locationComboBox.DropDownHeight = 300;
            this.locationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.locationComboBox.DropDownWidth = 161;
            resources.ApplyResources(this.locationComboBox, "applicationToolStripMenuItem");
            this.locationComboBox.Name = "applicationToolStripMenuItem";
            this.locationComboBox.Overflow = ToolStripItemOverflow.Never;
            this.locationComboBox.SelectedIndex = -1;
            this.locationComboBox.UseLevel = true;
            this.locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectionChanged);
            this.locationComboBox.DropDown += new System.EventHandler(this.OnComboDropDown);
            // 
            // backButton
            // 
            this.backButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.backButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource21;
            resources.ApplyResources(this.backButton, "buttonUp");
            this.backButton.Name = "buttonUp";
            this.backButton.Click += new System.EventHandler(this.OnGoUpClick);
            // 
            // addButton
            // 
            this.addButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.addButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource15;
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.Name = "addButton";
            this.addButton.Click += new System.EventHandler(this.SelectFirstLocation);
            // 
            // upButton
            // 
            this.upButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.upButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource08;
            resources.ApplyResources(this.upButton, "buttonHome");
            this.upButton.Name = "buttonHome";
            this.upButton.Click += new System.EventHandler(this.NavigateToWorkspace);
            // 
            // secondSeparator
            // 
            this.secondSeparator.Name = "secondSeparator";
            resources.ApplyResources(this.secondSeparator, "secondSeparator");
            // 
            // deleteButton
            // 
            this.deleteButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.deleteButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource03;
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Click += new System.EventHandler(this.OnBrowseFolderClick);
            // 
            // browseButton
            // 
            this.browseButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource05;
            this.browseButton.Name = "browseButton";
            this.browseButton.Click += new System.EventHandler(this.OnRemoveConnectionsClick);
            // 
            // SearchToolStripTextBox
            // 
            this.searchBox.Alignment = ToolStripItemAlignment.Right;
            resources.ApplyResources(this.searchBox, "SearchToolStripTextBox");
            this.searchBox.CaptionColor = SystemColors.GrayText;
            this.searchBox.CaptionFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic);
            this.searchBox.ForeColor = SystemColors.GrayText;
            this.searchBox.Name = "SearchToolStripTextBox";
            this.searchBox.Overflow = ToolStripItemOverflow.Never;
            this.searchBox.SearchPatternChanged += new System.EventHandler(this.RequestRefresh);
            // 
            // searchSeparator
            // 
            this.searchSeparator.Name = "searchSeparator";
            resources.ApplyResources(this.searchSeparator, "searchSeparator");
            // 
            // buttonNewFolder
            // 
            this.forwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.forwardButton, "buttonNewFolder");
            this.forwardButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource18;
            this.forwardButton.Name = "buttonNewFolder";
            this.forwardButton.Click += new System.EventHandler(this.OnNewFolderClick);
            // 
            // newSplitButton
            // 
            this.newSplitButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.newSplitButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.sortByNameItem,
            this.sortByDateItem});
            this.newSplitButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource09;
            resources.ApplyResources(this.newSplitButton, "newSplitButton");
            this.newSplitButton.Name = "newSplitButton";
            this.newSplitButton.ButtonClick += new System.EventHandler(this.OnCreateFileGdbClick);
            // 
            // sortByNameItem
            // 
            this.sortByNameItem.Image = global::SoldeVik.Common.Properties.Resources.ImageResource09;
            this.sortByNameItem.Name = "sortByNameItem";
            resources.ApplyResources(this.sortByNameItem, "sortByNameItem");
            this.sortByNameItem.Click += new System.EventHandler(this.OnCreateFileGdbMenuClick);
            // 
            // sortByDateItem
            // 
            this.sortByDateItem.Image = global::SoldeVik.Common.Properties.Resources.ImageResource09;
            this.sortByDateItem.Name = "sortByDateItem";
            resources.ApplyResources(this.sortByDateItem, "sortByDateItem");
            this.sortByDateItem.Click += new System.EventHandler(this.OnCreatePersonalGdbClick);
            // 
            // toolboxButton
            // 
            this.toolboxButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolboxButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource10;
            resources.ApplyResources(this.toolboxButton, "toolboxButton");
            this.toolboxButton.Name = "toolboxButton";
            this.toolboxButton.Click += new System.EventHandler(this.OnCreateToolboxClick);
            // 
            // toolboxSeparator
            // 
            this.toolboxSeparator.Name = "toolboxSeparator";
            resources.ApplyResources(this.toolboxSeparator, "toolboxSeparator");
            // 
            // cleanButton
            // 
            this.cleanButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cleanButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource02;
            resources.ApplyResources(this.cleanButton, "cleanButton");
            this.cleanButton.Name = "cleanButton";
            this.cleanButton.Click += new System.EventHandler(this.OnCleanRecentFiles);
            // 
            // thirdSeparator
            // 
            this.thirdSeparator.Name = "thirdSeparator";
            resources.ApplyResources(this.thirdSeparator, "thirdSeparator");
            // 
            // historyButton
            // 
            this.historyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.historyButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.historyMenuItem,
            this.listMenuItem,
            this.detailsMenuItem,
            this.tileMenuItem});
            this.historyButton.Image = global::SoldeVik.Common.Properties.Resources.ImageResource16;
            resources.ApplyResources(this.historyButton, "historyButton");
            this.historyButton.Name = "historyButton";
            // 
            // historyMenuItem
            // 
            this.historyMenuItem.Checked = true;
            this.historyMenuItem.CheckState = CheckState.Checked;
            this.historyMenuItem.Image = global::SoldeVik.Common.Properties.Resources.ImageResource16;
            this.historyMenuItem.Name = "historyMenuItem";
            resources.ApplyResources(this.historyMenuItem, "historyMenuItem");
            this.historyMenuItem.Click += new System.EventHandler(this.ApplyViewChange);
            // 
            // listMenuItem
            // 
            resources.ApplyResources(this.listMenuItem, "listMenuItem");
            this.listMenuItem.Name = "listMenuItem";
            this.listMenuItem.Click += new System.EventHandler(this.ApplyViewChange);
            // 
            // detailsMenuItem
            // 
            this.detailsMenuItem.Image = global::SoldeVik.Common.Properties.Resources.ImageResource04;
            this.detailsMenuItem.Name = "detailsMenuItem";
            resources.ApplyResources(this.detailsMenuItem, "detailsMenuItem");
            this.detailsMenuItem.Click += new System.EventHandler(this.ApplyViewChange);
            // 
            // tileMenuItem
            // 
            this.tileMenuItem.Image = global::SoldeVik.Common.Properties.Resources.ImageResource20;
            this.tileMenuItem.Name = "tileMenuItem";
            resources.ApplyResources(this.tileMenuItem, "tileMenuItem");
            this.tileMenuItem.Click += new System.EventHandler(this.ApplyViewChange);
            // 
            // fourthSeparator
            // 
            this.fourthSeparator.Name = "fourthSeparator";
            resources.ApplyResources(this.fourthSeparator, "fourthSeparator");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxFavorites, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // SmartGxDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.toolStrip);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmartGxDialog";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxFavorites.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Windows Form Designer generated code
        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton previousButton;
        private ToolStripButton nextButton;
        private ToolStripSplitButton connectToFolderBtn;
        private ToolStripSeparator firstSeparator;
        private ToolStripLabel filterLabel;
        private SmartToolStripComboBox locationComboBox;
        private ToolStripButton backButton;
        private ToolStripButton addButton;
        private ToolStripButton upButton;
        private ToolStripSeparator secondSeparator;
        private ToolStripButton deleteButton;
        private ToolStripButton browseButton;
        private SearchToolStripTextBox searchBox;
        private ToolStripSeparator searchSeparator;
        private ToolStripButton forwardButton;
        private ToolStripSplitButton newSplitButton;
        private ToolStripMenuItem sortByNameItem;
        private ToolStripMenuItem sortByDateItem;
        private ToolStripButton toolboxButton;
        private ToolStripSeparator toolboxSeparator;
        private ToolStripButton cleanButton;
        private ToolStripSeparator thirdSeparator;
        private ToolStripSplitButton historyButton;
        private ToolStripMenuItem historyMenuItem;
        private ToolStripMenuItem listMenuItem;
        private ToolStripMenuItem detailsMenuItem;
        private ToolStripMenuItem tileMenuItem;
        private ToolStripSeparator fourthSeparator;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Button actionButton;
        private Button CancelBtn;
        private ComboBox featureClassComboBox;
        private ListView itemListView;
        private ColumnHeader colName;
        private ColumnHeader _folderDescriptionCol;
        private ColumnHeader typeColumn;
        private ColumnHeader sizeColumn;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label filterTypeLabel;
        private ImageList imageList1;
        private ImageList largeImages;
        private CollapsibleGroupBox groupBoxFavorites;
        private FlowLayoutPanel actionsPanel;
        #endregion
    }
}
