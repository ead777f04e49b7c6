namespace SoldeVik.Common.UI
{
  using System;
  using System.Windows.Forms;

  partial class SmartGxDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartGxDialog));
      this.m_splitContainer = new System.Windows.Forms.SplitContainer();
      this.m_tableLayoutPanel = new System.Windows.Forms.Panel();
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_openButton = new System.Windows.Forms.Button();
      this.m_objectFilterCombo = new System.Windows.Forms.ComboBox();
      this.m_objectFilterLabel = new System.Windows.Forms.Label();
      this.m_objectPathTextBox = new System.Windows.Forms.TextBox();
      this.m_fileNameLabel = new System.Windows.Forms.Label();
      this.m_listView1 = new System.Windows.Forms.ListView();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
      this.m_imageListLarge = new System.Windows.Forms.ImageList(this.components);
      this.m_imageListSmall = new System.Windows.Forms.ImageList(this.components);
      this.m_actionContainer = new ObriNo.UI.Controls.CollapsibleGroupBox();
      this.m_actionPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_toolbar = new System.Windows.Forms.ToolStrip();
      this.m_buttonCatalogBack = new System.Windows.Forms.ToolStripButton();
      this.m_buttonCatalogForward = new System.Windows.Forms.ToolStripButton();
      this.m_recentButton = new System.Windows.Forms.ToolStripSplitButton();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.m_labelLocation = new System.Windows.Forms.ToolStripLabel();
      this.m_comboLocation = new ObriNo.UI.Controls.SmartToolStripComboBox();
      this.m_buttonLocationUp = new System.Windows.Forms.ToolStripButton();
      this.m_buttonLocationExpand = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.m_buttonSysConn = new System.Windows.Forms.ToolStripButton();
      this.m_buttonConnect = new System.Windows.Forms.ToolStripButton();
      this.m_buttonDisconnect = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.m_toolStripSearchResultTbx = new SoldeVik.IxdaVan.UI.WinFormsControls.SearchToolStripTextBox();
      this.m_buttonViewStyle = new System.Windows.Forms.ToolStripSplitButton();
      this.m_menuItemLargeIcon = new System.Windows.Forms.ToolStripMenuItem();
      this.m_menuItemList = new System.Windows.Forms.ToolStripMenuItem();
      this.m_menuItemDetails = new System.Windows.Forms.ToolStripMenuItem();
      this.m_menuItemIconTile = new System.Windows.Forms.ToolStripMenuItem();
      this.m_splitContainer.Panel2.SuspendLayout();
      this.m_splitContainer.SuspendLayout();
      this.m_tableLayoutPanel.SuspendLayout();
      this.m_actionContainer.SuspendLayout();
      this.m_toolbar.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_splitContainer
      // 
      resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
      this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.m_splitContainer.Name = "m_splitContainer";
      // 
      // m_splitContainer.Panel1
      // 
      this.m_splitContainer.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
      this.m_splitContainer.Panel1Collapsed = true;
      // 
      // m_splitContainer.Panel2
      // 
      this.m_splitContainer.Panel2.Controls.Add(this.m_tableLayoutPanel);
      this.m_splitContainer.Panel2.Controls.Add(this.m_actionContainer);
      resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
      // 
      // m_tableLayoutPanel
      // 
      this.m_tableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
      this.m_tableLayoutPanel.Controls.Add(this.m_cancelButton);
      this.m_tableLayoutPanel.Controls.Add(this.m_openButton);
      this.m_tableLayoutPanel.Controls.Add(this.m_objectFilterCombo);
      this.m_tableLayoutPanel.Controls.Add(this.m_objectFilterLabel);
      this.m_tableLayoutPanel.Controls.Add(this.m_objectPathTextBox);
      this.m_tableLayoutPanel.Controls.Add(this.m_fileNameLabel);
      this.m_tableLayoutPanel.Controls.Add(this.m_listView1);
      resources.ApplyResources(this.m_tableLayoutPanel, "m_tableLayoutPanel");
      this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
      // 
      // m_cancelButton
      // 
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Name = "m_cancelButton";
      this.m_cancelButton.UseVisualStyleBackColor = true;
      this.m_cancelButton.Click += new System.EventHandler(this.OnCancel);
      // 
      // m_openButton
      // 
      resources.ApplyResources(this.m_openButton, "m_openButton");
      this.m_openButton.Name = "m_openButton";
      this.m_openButton.UseVisualStyleBackColor = true;
      this.m_openButton.Click += new System.EventHandler(this.OnOpenAcceptButtonClick);
      // 
      // m_objectFilterCombo
      // 
      resources.ApplyResources(this.m_objectFilterCombo, "m_objectFilterCombo");
      this.m_objectFilterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_objectFilterCombo.FormattingEnabled = true;
      this.m_objectFilterCombo.Name = "m_objectFilterCombo";
      this.m_objectFilterCombo.DropDown += new System.EventHandler(this.OnRemoveFilterFix);
      this.m_objectFilterCombo.SelectedIndexChanged += new System.EventHandler(this.OnFilterSelectionChanged);
      this.m_objectFilterCombo.DropDownClosed += new System.EventHandler(this.OnAddFilterFix);
      // 
      // m_objectFilterLabel
      // 
      resources.ApplyResources(this.m_objectFilterLabel, "m_objectFilterLabel");
      this.m_objectFilterLabel.Name = "m_objectFilterLabel";
      // 
      // m_objectPathTextBox
      // 
      resources.ApplyResources(this.m_objectPathTextBox, "m_objectPathTextBox");
      this.m_objectPathTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.m_objectPathTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
      this.m_objectPathTextBox.Name = "m_objectPathTextBox";
      this.m_objectPathTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_objectPathTextBox_KeyDown);
      // 
      // m_fileNameLabel
      // 
      resources.ApplyResources(this.m_fileNameLabel, "m_fileNameLabel");
      this.m_fileNameLabel.Name = "m_fileNameLabel";
      // 
      // m_listView1
      // 
      resources.ApplyResources(this.m_listView1, "m_listView1");
      this.m_listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderType});
      this.m_listView1.FullRowSelect = true;
      this.m_listView1.HideSelection = false;
      this.m_listView1.LabelEdit = true;
      this.m_listView1.LargeImageList = this.m_imageListLarge;
      this.m_listView1.Name = "m_listView1";
      this.m_listView1.ShowItemToolTips = true;
      this.m_listView1.SmallImageList = this.m_imageListSmall;
      this.m_listView1.UseCompatibleStateImageBehavior = false;
      this.m_listView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnAfterListViewLabelEdit);
      this.m_listView1.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnBeforeListViewLabelEdit);
      this.m_listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnHeaderColumnClick);
      this.m_listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnItemSelectionChanged);
      this.m_listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnCheckAsccessibilityKeys);
      this.m_listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
      // 
      // columnHeaderName
      // 
      resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
      // 
      // columnHeaderType
      // 
      resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
      // 
      // m_imageListLarge
      // 
      this.m_imageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.m_imageListLarge, "m_imageListLarge");
      this.m_imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_imageListSmall
      // 
      this.m_imageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.m_imageListSmall, "m_imageListSmall");
      this.m_imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_actionContainer
      // 
      this.m_actionContainer.Controls.Add(this.m_actionPanel);
      resources.ApplyResources(this.m_actionContainer, "m_actionContainer");
      this.m_actionContainer.Name = "m_actionContainer";
      this.m_actionContainer.TabStop = false;
      this.m_actionContainer.CollapseStateChanged += new System.EventHandler(this.OnCollapseStateChanged);
      // 
      // m_actionPanel
      // 
      resources.ApplyResources(this.m_actionPanel, "m_actionPanel");
      this.m_actionPanel.Name = "m_actionPanel";
      // 
      // m_toolbar
      // 
      this.m_toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.m_toolbar.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.m_toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_buttonCatalogBack,
            this.m_buttonCatalogForward,
            this.m_recentButton,
            this.toolStripSeparator6,
            this.m_labelLocation,
            this.m_comboLocation,
            this.m_buttonLocationUp,
            this.m_buttonLocationExpand,
            this.toolStripSeparator4,
            this.m_buttonSysConn,
            this.m_buttonConnect,
            this.m_buttonDisconnect,
            this.toolStripSeparator1,
            this.m_toolStripSearchResultTbx,
            this.m_buttonViewStyle});
      resources.ApplyResources(this.m_toolbar, "m_toolbar");
      this.m_toolbar.Name = "m_toolbar";
      this.m_toolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
      // 
      // m_buttonCatalogBack
      // 
      this.m_buttonCatalogBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonCatalogBack.Image = global::SoldeVik.Common.Properties.Resources.NavigateBack;
      resources.ApplyResources(this.m_buttonCatalogBack, "m_buttonCatalogBack");
      this.m_buttonCatalogBack.Name = "m_buttonCatalogBack";
      this.m_buttonCatalogBack.Click += new System.EventHandler(this.m_buttonCatalogBack_Click);
      // 
      // m_buttonCatalogForward
      // 
      this.m_buttonCatalogForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonCatalogForward.Image = global::SoldeVik.Common.Properties.Resources.NavigateForward;
      resources.ApplyResources(this.m_buttonCatalogForward, "m_buttonCatalogForward");
      this.m_buttonCatalogForward.Name = "m_buttonCatalogForward";
      this.m_buttonCatalogForward.Click += new System.EventHandler(this.m_buttonCatalogForward_Click);
      // 
      // m_recentButton
      // 
      resources.ApplyResources(this.m_recentButton, "m_recentButton");
      this.m_recentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
      this.m_recentButton.Name = "m_recentButton";
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
      // 
      // m_labelLocation
      // 
      this.m_labelLocation.Name = "m_labelLocation";
      resources.ApplyResources(this.m_labelLocation, "m_labelLocation");
      // 
      // m_comboLocation
      // 
      this.m_comboLocation.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
      this.m_comboLocation.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
      this.m_comboLocation.AutoToolTip = true;
      this.m_comboLocation.DropDownHeight = 300;
      this.m_comboLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_comboLocation.DropDownWidth = 161;
      resources.ApplyResources(this.m_comboLocation, "m_comboLocation");
      this.m_comboLocation.Name = "m_comboLocation";
      this.m_comboLocation.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.m_comboLocation.SelectedIndex = -1;
      this.m_comboLocation.UseLevel = true;
      this.m_comboLocation.SelectedIndexChanged += new System.EventHandler(this.OnLocationSelectedIndexChanged);
      this.m_comboLocation.DropDown += new System.EventHandler(this.AdjustDropDownWidth);
      // 
      // m_buttonLocationUp
      // 
      this.m_buttonLocationUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonLocationUp.Image = global::SoldeVik.Common.Properties.Resources.FolderUp;
      resources.ApplyResources(this.m_buttonLocationUp, "m_buttonLocationUp");
      this.m_buttonLocationUp.Name = "m_buttonLocationUp";
      this.m_buttonLocationUp.Click += new System.EventHandler(this.OnGoUp);
      // 
      // m_buttonLocationExpand
      // 
      this.m_buttonLocationExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonLocationExpand.Image = global::SoldeVik.Common.Properties.Resources.CatalogRoot;
      resources.ApplyResources(this.m_buttonLocationExpand, "m_buttonLocationExpand");
      this.m_buttonLocationExpand.Name = "m_buttonLocationExpand";
      this.m_buttonLocationExpand.Click += new System.EventHandler(this.OnMenuItemCatalogBackClicked);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // m_buttonSysConn
      // 
      this.m_buttonSysConn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonSysConn.Image = global::SoldeVik.Common.Properties.Resources.ConnectFolder;
      resources.ApplyResources(this.m_buttonSysConn, "m_buttonSysConn");
      this.m_buttonSysConn.Name = "m_buttonSysConn";
      this.m_buttonSysConn.Click += new System.EventHandler(this.OnConnectFolder);
      // 
      // m_buttonConnect
      // 
      this.m_buttonConnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_buttonConnect, "m_buttonConnect");
      this.m_buttonConnect.Image = global::SoldeVik.Common.Properties.Resources.DisconnectFolder;
      this.m_buttonConnect.Name = "m_buttonConnect";
      this.m_buttonConnect.Click += new System.EventHandler(this.OnDisconnect);
      // 
      // m_buttonDisconnect
      // 
      this.m_buttonDisconnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_buttonDisconnect, "m_buttonDisconnect");
      this.m_buttonDisconnect.Image = global::SoldeVik.Common.Properties.Resources.NewFolder;
      this.m_buttonDisconnect.Name = "m_buttonDisconnect";
      this.m_buttonDisconnect.Click += new System.EventHandler(this.OnNewFolder);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // m_toolStripSearchResultTbx
      // 
      this.m_toolStripSearchResultTbx.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      resources.ApplyResources(this.m_toolStripSearchResultTbx, "m_toolStripSearchResultTbx");
      this.m_toolStripSearchResultTbx.CaptionColor = System.Drawing.SystemColors.GrayText;
      this.m_toolStripSearchResultTbx.CaptionFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic);
      this.m_toolStripSearchResultTbx.ForeColor = System.Drawing.SystemColors.GrayText;
      this.m_toolStripSearchResultTbx.Name = "m_toolStripSearchResultTbx";
      this.m_toolStripSearchResultTbx.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.m_toolStripSearchResultTbx.SearchPatternChanged += new System.EventHandler(this.OnSearchPatternChanged);
      // 
      // m_buttonViewStyle
      // 
      this.m_buttonViewStyle.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.m_buttonViewStyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_buttonViewStyle.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuItemLargeIcon,
            this.m_menuItemList,
            this.m_menuItemDetails,
            this.m_menuItemIconTile});
      this.m_buttonViewStyle.Image = global::SoldeVik.Common.Properties.Resources.ViewLargeIcons;
      resources.ApplyResources(this.m_buttonViewStyle, "m_buttonViewStyle");
      this.m_buttonViewStyle.Name = "m_buttonViewStyle";
      // 
      // m_menuItemLargeIcon
      // 
      this.m_menuItemLargeIcon.Checked = true;
      this.m_menuItemLargeIcon.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_menuItemLargeIcon.Image = global::SoldeVik.Common.Properties.Resources.ViewLargeIcons;
      this.m_menuItemLargeIcon.Name = "m_menuItemLargeIcon";
      resources.ApplyResources(this.m_menuItemLargeIcon, "m_menuItemLargeIcon");
      this.m_menuItemLargeIcon.Click += new System.EventHandler(this.OnMenuItemViewStyleClicked);
      // 
      // m_menuItemList
      // 
      resources.ApplyResources(this.m_menuItemList, "m_menuItemList");
      this.m_menuItemList.Name = "m_menuItemList";
      this.m_menuItemList.Click += new System.EventHandler(this.OnMenuItemViewStyleClicked);
      // 
      // m_menuItemDetails
      // 
      this.m_menuItemDetails.Image = global::SoldeVik.Common.Properties.Resources.ViewDetails;
      this.m_menuItemDetails.Name = "m_menuItemDetails";
      resources.ApplyResources(this.m_menuItemDetails, "m_menuItemDetails");
      this.m_menuItemDetails.Click += new System.EventHandler(this.OnMenuItemViewStyleClicked);
      // 
      // m_menuItemIconTile
      // 
      this.m_menuItemIconTile.Image = global::SoldeVik.Common.Properties.Resources.ViewTiles;
      this.m_menuItemIconTile.Name = "m_menuItemIconTile";
      resources.ApplyResources(this.m_menuItemIconTile, "m_menuItemIconTile");
      this.m_menuItemIconTile.Click += new System.EventHandler(this.OnMenuItemViewStyleClicked);
      // 
      // SmartGxDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_cancelButton;
      this.Controls.Add(this.m_splitContainer);
      this.Controls.Add(this.m_toolbar);
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SmartGxDialog";
      this.m_splitContainer.Panel2.ResumeLayout(false);
      this.m_splitContainer.ResumeLayout(false);
      this.m_tableLayoutPanel.ResumeLayout(false);
      this.m_tableLayoutPanel.PerformLayout();
      this.m_actionContainer.ResumeLayout(false);
      this.m_toolbar.ResumeLayout(false);
      this.m_toolbar.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
		
		private System.Windows.Forms.ToolStrip m_toolbar;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripLabel m_labelLocation;
		private ObriNo.UI.Controls.SmartToolStripComboBox m_comboLocation;
		private System.Windows.Forms.ListView m_listView1;
    private System.Windows.Forms.ToolStripButton m_buttonLocationUp;
    private System.Windows.Forms.ToolStripButton m_buttonLocationExpand;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripButton m_buttonConnect;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripSplitButton m_buttonViewStyle;
    private System.Windows.Forms.ToolStripMenuItem m_menuItemLargeIcon;
    private System.Windows.Forms.ToolStripMenuItem m_menuItemList;
    private System.Windows.Forms.ToolStripMenuItem m_menuItemDetails;
    private System.Windows.Forms.ToolStripMenuItem m_menuItemIconTile;
    private System.Windows.Forms.SplitContainer m_splitContainer;
    private Panel m_tableLayoutPanel;
    private Label m_objectFilterLabel;
    private TextBox m_objectPathTextBox;
    private Label m_fileNameLabel;
    private Button m_cancelButton;
    private Button m_openButton;
    private ColumnHeader columnHeaderName;
    private ColumnHeader columnHeaderType;
    private ComboBox m_objectFilterCombo;
    private ImageList m_imageListSmall;
    private ObriNo.UI.Controls.CollapsibleGroupBox m_actionContainer;
    private SoldeVik.IxdaVan.UI.WinFormsControls.SearchToolStripTextBox m_toolStripSearchResultTbx;
    private ImageList m_imageListLarge;
    private ToolStripButton m_buttonCatalogBack;
    private ToolStripButton m_buttonCatalogForward;
    private FlowLayoutPanel m_actionPanel;
    private ToolStripSplitButton m_recentButton;
    private ToolStripButton m_buttonDisconnect;
    private ToolStripButton m_buttonSysConn; 
  }
}
