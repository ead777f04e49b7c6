/*
 * Provides a dialog where the user arranges metadata panels into named groups in a tree and saves
 * or loads that layout as a named template. Top-level tree nodes are groups and their children are
 * panel nodes whose Tag holds the MetadataPanelBase. pnlMain mirrors the tree: each add, move,
 * delete and selection is applied to both. Initialize picks the plugin assembly, loads a template
 * or default settings, and rebuilds both views through InitializeMetadataPanel, which hands the
 * form itself to MetadataEditorCreator. The Enabled state of btnSaveTemplate serves as the
 * unsaved-changes flag that the save, load, clear and close paths all check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SoldeVik.Common.UI;
using Resources = MetadataEditor.UI.Properties.Resources;
using SoldeVik.Utils.Logging;

using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.UI;
using MetadataEditor.Common.Utils;
using MetadataEditor.UI.Controls;
using MetadataEditor.UI.Dialogs;
using MetadataEditor.UI.Properties;

using ResourceLoading;

namespace MetadataEditor.UI.Forms
{
	/// <summary>
	/// Main form for customizing metadata editor.
	/// This Window used for saving to/loading from templates and for changing metadata editor layout.
	/// </summary>
	public class CustomizerMetadataEditorForm : Form, IMetadataEditor
	{
		/// <summary>
		/// Topic id passed to the help service when the Help button is pressed.
		/// </summary>
		public const string _NAME = @"CustomizerMetadataEditorForm";

		#region Designer Members

		private IContainer components;
		private SplitContainer splitContainer;
		private TreeView tvMetadataPanels;
		private Panel pnlButtons;
		private Button btnSaveTemplate;
		private Button btnOk;
		private Button btnCancel;
		private Header header;
		private HidePanelsControl pnlMain;
		private HelpProvider myHelpProvider;
		private ImageList imageList;
		private ContextMenuStrip cmsPanels;
		private ToolStripMenuItem miDeleteSelected;
		private ToolStripMenuItem miAddGroup;
		private ToolStripMenuItem miAddPanel;
		private ToolStripMenuItem miRenameSelected;
		private ToolStripSeparator miSeparator;
		private ToolStripButton tsbNewTemplate;
		private ToolStripButton tsbLoadTemplate;
		private ToolStripSeparator tsSeparator;
		private ToolStripButton tsbSaveTemplate;
		private ToolStripButton tsbSaveTemplateAs;
		private ToolStrip toolStrip;
		private Button btnHelp;
		private ToolStripMenuItem miCleanup;

		#endregion

		#region Private Members

		/// <summary>
		/// Null means no template name is set, so saving goes through Save As and the title shows
		/// the fallback text.
		/// </summary>
		private string myMetadataFileName = null;
		/// <summary>
		/// Set while pnlMain_PanelSelected changes the tree selection, so
		/// tvMetadataPanels_AfterSelect does not push the selection back into pnlMain.
		/// </summary>
		private bool myProcessingSelect = false;
		/// <summary>
		/// Re-entrancy guard for InitializeMetadataPanel; true only while a settings load is
		/// running.
		/// </summary>
		private bool myIsSettingsLoading = false;
		/// <summary>
		/// Maps each placed MetadataPanelBase to its tree node, so a panel's change event can find
		/// the node whose image must change.
		/// </summary>
		private readonly Hashtable myPanelsToNodeHash;
		/// <summary>
		/// Replaced in Initialize by storage bound to the chosen standard name.
		/// </summary>
		private TemplatesStorage myTemplatesStorage;

		/// <summary>
		/// Plugin assembly matched in Initialize; stays null when no assembly name matches.
		/// </summary>
		private MetadataAssembly myMetadataPluginsAssembly = null;
		/// <summary>
		/// Panel types not yet placed in the tree, keyed by full type name; AddPanel removes
		/// entries and DeletePanel returns them, and this list feeds the Add Panel dialog.
		/// </summary>
		private readonly SortedList<string, PanelSettings> myCreatedPanelsSettingsList;
		/// <summary>
		/// Every panel type the plugin assembly offers, keyed by type name; it is the source
		/// InitPanelsLookup copies from.
		/// </summary>
		private readonly SortedList<string, PanelSettings> myDefaultMetadataPanelsSettings;

		#endregion

		#region Protected Members

		/// <summary>
		/// Clears the panel-to-node lookup so it no longer holds references to panels and nodes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}

				myPanelsToNodeHash.Clear();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// DragOver shares the OnDragEnter handler, so the drop rules are checked again as the
		/// pointer moves; AfterSelect is wired in the constructor instead.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomizerMetadataEditorForm));
			splitContainer = new SplitContainer();
			tvMetadataPanels = new TreeView();
			cmsPanels = new ContextMenuStrip(components);
			miAddGroup = new ToolStripMenuItem();
			miAddPanel = new ToolStripMenuItem();
			miSeparator = new ToolStripSeparator();
			miDeleteSelected = new ToolStripMenuItem();
			miRenameSelected = new ToolStripMenuItem();
			miCleanup = new ToolStripMenuItem();
			imageList = new ImageList(components);
			pnlMain = new HidePanelsControl();
			header = new Header();
			pnlButtons = new Panel();
			btnHelp = new Button();
			btnSaveTemplate = new Button();
			btnOk = new Button();
			btnCancel = new Button();
			myHelpProvider = new ObriNo.UI.Controls.SmartHelpProvider();
			tsbNewTemplate = new ToolStripButton();
			tsbLoadTemplate = new ToolStripButton();
			tsSeparator = new ToolStripSeparator();
			tsbSaveTemplate = new ToolStripButton();
			tsbSaveTemplateAs = new ToolStripButton();
			toolStrip = new ToolStrip();
			splitContainer.Panel1.SuspendLayout();
			splitContainer.Panel2.SuspendLayout();
			splitContainer.SuspendLayout();
			cmsPanels.SuspendLayout();
			pnlMain.SuspendLayout();
			pnlButtons.SuspendLayout();
			toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// splitContainer
			// 
			resources.ApplyResources(splitContainer, ResourceLoader.LookupString(37883));
			splitContainer.Name = ResourceLoader.LookupString(37883);
			splitContainer.Panel1.Controls.Add(tvMetadataPanels);
			resources.ApplyResources(splitContainer.Panel1, ResourceLoader.LookupString(37387));
			splitContainer.Panel2.Controls.Add(pnlMain);
			resources.ApplyResources(splitContainer.Panel2, ResourceLoader.LookupString(37394));
			// 
			// tvMetadataPanels
			// 
			tvMetadataPanels.AllowDrop = true;
			tvMetadataPanels.ContextMenuStrip = cmsPanels;
			resources.ApplyResources(tvMetadataPanels, ResourceLoader.LookupString(37433));
			tvMetadataPanels.FullRowSelect = true;
			tvMetadataPanels.HideSelection = false;
			tvMetadataPanels.ImageList = imageList;
			tvMetadataPanels.LabelEdit = true;
			tvMetadataPanels.Name = ResourceLoader.LookupString(37433);
			tvMetadataPanels.MouseClick += new MouseEventHandler(OnMouseClick);
			tvMetadataPanels.AfterLabelEdit += new NodeLabelEditEventHandler(OnLabelEdit);
			tvMetadataPanels.DragDrop += new DragEventHandler(OnDragDrop);
			tvMetadataPanels.DragEnter += new DragEventHandler(OnDragEnter);
			tvMetadataPanels.ItemDrag += new ItemDragEventHandler(OnItemDrag);
			tvMetadataPanels.DragOver += new DragEventHandler(OnDragEnter);
			// 
			// cmsPanels
			// 
			cmsPanels.Items.AddRange(new ToolStripItem[] {
				miAddGroup,
				miAddPanel,
				miSeparator,
				miDeleteSelected,
				miRenameSelected,
				miCleanup});
			cmsPanels.Name = ResourceLoader.LookupString(37427);
			resources.ApplyResources(cmsPanels, ResourceLoader.LookupString(37427));
			cmsPanels.Opening += new CancelEventHandler(OnContextMenuOpening);
			// 
			// miAddGroup
			// 
			resources.ApplyResources(miAddGroup, ResourceLoader.LookupString(44112));
			miAddGroup.Name = ResourceLoader.LookupString(44112);
			miAddGroup.Click += new EventHandler(OnAddGroup);
			// 
			// miAddPanel
			// 
			resources.ApplyResources(miAddPanel, ResourceLoader.LookupString(44154));
			miAddPanel.Name = ResourceLoader.LookupString(44154);
			miAddPanel.Click += new EventHandler(OnAddPanel);
			// 
			// miSeparator
			// 
			miSeparator.Name = ResourceLoader.LookupString(36917);
			resources.ApplyResources(miSeparator, ResourceLoader.LookupString(36917));
			// 
			// miDeleteSelected
			// 
			resources.ApplyResources(miDeleteSelected, ResourceLoader.LookupString(40803));
			miDeleteSelected.Name = ResourceLoader.LookupString(40803);
			miDeleteSelected.Click += new EventHandler(OnDeleteSelected);
			// 
			// miRenameSelected
			// 
			resources.ApplyResources(miRenameSelected, ResourceLoader.LookupString(40843));
			miRenameSelected.Name = ResourceLoader.LookupString(40843);
			miRenameSelected.Click += new EventHandler(OnRenameSelected);
			// 
			// miCleanup
			// 
			resources.ApplyResources(miCleanup, ResourceLoader.LookupString(37587));
			miCleanup.Name = ResourceLoader.LookupString(37587);
			miCleanup.Click += new EventHandler(OnCleanup);
			// 
			// imageList
			// 
			imageList.ImageStream = (ImageListStreamer)resources.GetObject(ResourceLoader.LookupString(37172));
			imageList.TransparentColor = Color.Transparent;
			imageList.Images.SetKeyName(0, ResourceLoader.LookupString(37211));
			imageList.Images.SetKeyName(1, ResourceLoader.LookupString(38747));
			imageList.Images.SetKeyName(2, ResourceLoader.LookupString(37202));
			imageList.Images.SetKeyName(3, ResourceLoader.LookupString(37245));
			imageList.Images.SetKeyName(4, ResourceLoader.LookupString(37216));
			imageList.Images.SetKeyName(5, ResourceLoader.LookupString(37259));
			// 
			// pnlMain
			// 
			resources.ApplyResources(pnlMain, ResourceLoader.LookupString(37321));
			pnlMain.BackColor = Color.White;
			pnlMain.Controls.Add(header);
			pnlMain.Header = header;
			pnlMain.Name = ResourceLoader.LookupString(37321);
			// 
			// header
			// 
			header.BackColor = Color.FromArgb(0, 106, 52);
			resources.ApplyResources(header, ResourceLoader.LookupString(37340));
			header.Name = ResourceLoader.LookupString(37340);
			// 
			// pnlButtons
			// 
			pnlButtons.Controls.Add(btnHelp);
			pnlButtons.Controls.Add(btnSaveTemplate);
			pnlButtons.Controls.Add(btnOk);
			pnlButtons.Controls.Add(btnCancel);
			resources.ApplyResources(pnlButtons, ResourceLoader.LookupString(37332));
			pnlButtons.Name = ResourceLoader.LookupString(37332);
			// 
			// btnHelp
			// 
			resources.ApplyResources(btnHelp, ResourceLoader.LookupString(38606));
			myHelpProvider.SetHelpString(btnHelp, resources.GetString(ResourceLoader.LookupString(38156)));
			btnHelp.Name = ResourceLoader.LookupString(38606);
			myHelpProvider.SetShowHelp(btnHelp, (bool)resources.GetObject(ResourceLoader.LookupString(44164)));
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new EventHandler(OnHelpButtonPresed);
			// 
			// btnSaveTemplate
			// 
			resources.ApplyResources(btnSaveTemplate, ResourceLoader.LookupString(37355));
			myHelpProvider.SetHelpString(btnSaveTemplate, resources.GetString(ResourceLoader.LookupString(37368)));
			btnSaveTemplate.Name = ResourceLoader.LookupString(37355);
			myHelpProvider.SetShowHelp(btnSaveTemplate, (bool)resources.GetObject(ResourceLoader.LookupString(44201)));
			btnSaveTemplate.UseVisualStyleBackColor = true;
			btnSaveTemplate.Click += new EventHandler(OnApplyButtonPresed);
			// 
			// btnOk
			// 
			resources.ApplyResources(btnOk, ResourceLoader.LookupString(38483));
			myHelpProvider.SetHelpKeyword(btnOk, Resources.ResourceText175);
			myHelpProvider.SetHelpString(btnOk, resources.GetString(ResourceLoader.LookupString(38209)));
			btnOk.Name = ResourceLoader.LookupString(38483);
			myHelpProvider.SetShowHelp(btnOk, (bool)resources.GetObject(ResourceLoader.LookupString(44223)));
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new EventHandler(OnOkButtonPresed);
			// 
			// btnCancel
			// 
			resources.ApplyResources(btnCancel, ResourceLoader.LookupString(38230));
			btnCancel.DialogResult = DialogResult.Cancel;
			myHelpProvider.SetHelpString(btnCancel, resources.GetString(ResourceLoader.LookupString(38314)));
			btnCancel.Name = ResourceLoader.LookupString(38230);
			myHelpProvider.SetShowHelp(btnCancel, (bool)resources.GetObject(ResourceLoader.LookupString(44226)));
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(OnCancelButtonPresed);
			// 
			// tsbNewTemplate
			// 
			resources.ApplyResources(tsbNewTemplate, ResourceLoader.LookupString(44265));
			tsbNewTemplate.Name = ResourceLoader.LookupString(44265);
			tsbNewTemplate.Click += new EventHandler(OnTemplateClear);
			// 
			// tsbLoadTemplate
			// 
			resources.ApplyResources(tsbLoadTemplate, ResourceLoader.LookupString(44286));
			tsbLoadTemplate.Name = ResourceLoader.LookupString(44286);
			tsbLoadTemplate.Click += new EventHandler(btnLoadTemplate_Click);
			// 
			// tsSeparator
			// 
			tsSeparator.Name = ResourceLoader.LookupString(36974);
			resources.ApplyResources(tsSeparator, ResourceLoader.LookupString(36974));
			// 
			// tsbSaveTemplate
			// 
			resources.ApplyResources(tsbSaveTemplate, ResourceLoader.LookupString(43780));
			tsbSaveTemplate.Name = ResourceLoader.LookupString(43780);
			tsbSaveTemplate.Click += new EventHandler(btnSaveTemplate_Click);
			// 
			// tsbSaveTemplateAs
			// 
			resources.ApplyResources(tsbSaveTemplateAs, ResourceLoader.LookupString(43818));
			tsbSaveTemplateAs.Name = ResourceLoader.LookupString(43818);
			tsbSaveTemplateAs.Click += new EventHandler(btnSaveTemplateAs_Click);
			// 
			// toolStrip
			// 
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.ImageScalingSize = new Size(32, 32);
			toolStrip.Items.AddRange(new ToolStripItem[] {
				tsbNewTemplate,
				tsbLoadTemplate,
				tsSeparator,
				tsbSaveTemplate,
				tsbSaveTemplateAs});
			resources.ApplyResources(toolStrip, ResourceLoader.LookupString(36864));
			toolStrip.Name = ResourceLoader.LookupString(36864);
			toolStrip.RenderMode = ToolStripRenderMode.System;
			myHelpProvider.SetShowHelp(toolStrip, (bool)resources.GetObject(ResourceLoader.LookupString(43826)));
			// 
			// CustomizerMetadataEditorForm
			// 
			resources.ApplyResources(this, ResourceLoader.LookupString(38570));
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			Controls.Add(splitContainer);
			Controls.Add(pnlButtons);
			Controls.Add(toolStrip);
			HelpButton = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceLoader.LookupString(43846);
			ShowInTaskbar = false;
			splitContainer.Panel1.ResumeLayout(false);
			splitContainer.Panel2.ResumeLayout(false);
			splitContainer.ResumeLayout(false);
			cmsPanels.ResumeLayout(false);
			pnlMain.ResumeLayout(false);
			pnlButtons.ResumeLayout(false);
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Public default constructor
		/// </summary>
		public CustomizerMetadataEditorForm()
		{
			// Creates the controls first, because the handlers attached below need them.
			InitializeComponent();

			myMetadataPluginsAssembly = null;
			myIsSettingsLoading = false;
			myDefaultMetadataPanelsSettings = new SortedList<string, PanelSettings>();

			// Create panel to tree node lookup
			myPanelsToNodeHash = new Hashtable();

			// Create templates storage
			myTemplatesStorage = new TemplatesStorage();

			// Create assembly panels dictionary
			myCreatedPanelsSettingsList = new SortedList<string, PanelSettings>();

			// The defaults list is still empty here, so the available-panel list stays empty until
			// Initialize fills it.
			InitPanelsLookup();

			// Add event handlers
			tvMetadataPanels.AfterSelect += new TreeViewEventHandler(tvMetadataPanels_AfterSelect);
			// Lets a selection made inside pnlMain update the tree.
			pnlMain.PanelSelected += new EventHandler<HidePanelSelectEventArgs>(pnlMain_PanelSelected);
		}

		#endregion

		#region Properties

		#region IMetadataEditor Members

		/// <summary>
		/// Gets current loaded metadata file name
		/// </summary>
		public string MetadataFileName
		{
			get { return myMetadataFileName; }
			set
			{
				// Also updates the window title: the prefix text plus the name, or the fallback
				// text when the name is null.
				myMetadataFileName = value;
				Text = Resources.ResourceText029 + (myMetadataFileName ?? Resources.ResourceText044);
			}
		}

		/// <summary>
		/// Gets instance of initialized help provider.
		/// Add new controls and set where help page is.
		/// </summary>
		public HelpProvider Helper
		{
			get { return myHelpProvider; }
		}

		#endregion

		#endregion

		#region Methods

		#region IMetadataEditor Members

		public void Initialize(string standardName, string templateName)
		{
			// The storage is created with the name as given, before the suffix is added for the
			// assembly lookup.
			myTemplatesStorage = new TemplatesStorage(standardName);

			// The plugin assembly name is matched as the standard name plus "0", ignoring case;
			// for example "abc" matches an assembly named "ABC0".
			standardName += @"0";

			myMetadataPluginsAssembly = null;

			foreach (var plugin in AddInManager.GetMetadataPluginsAssemblies())
			{
				if (string.Equals(standardName, plugin.AssemblyName, StringComparison.InvariantCultureIgnoreCase))
				{
					myMetadataPluginsAssembly = plugin;
					break;
				}
			}

			// Uses the stored template if its name exists in storage; otherwise it falls back to
			// the defaults of the matched assembly, which may be null.
			MetadataEditorInitSettings settings = myTemplatesStorage.GetTemplatesNames().Contains(templateName) ? myTemplatesStorage.LoadTemplate(templateName) : MetadataEditorCreator.LoadDefaultSettings(myMetadataPluginsAssembly);

			// The defaults must be rebuilt before InitializeMetadataPanel, whose InitPanelsLookup
			// copies them into the available-panel list.
			myDefaultMetadataPanelsSettings.Clear();

			foreach (var panel in AddInManager.GetMetadataPanels(myMetadataPluginsAssembly))
			{
				// SortedList.Add throws if two panels report the same Type.
				myDefaultMetadataPanelsSettings.Add(panel.Type, panel);
			}

			// Rebuilds the tree and pnlMain from the chosen settings.
			InitializeMetadataPanel(settings);

			// Assigned after loading so the title shows the template name.
			MetadataFileName = templateName;
		}

		public void AddPanel(string groupName, MetadataPanelBase panel)
		{
			AddPanel(groupName, groupName, panel);
		}

		public void AddPanel(string groupKey, string groupName, MetadataPanelBase panel)
		{
			// The group node is keyed by groupKey and shows groupName; it is created on the first
			// panel added to that group.
			if (!tvMetadataPanels.Nodes.ContainsKey(groupKey))
			{
				TreeNode newGroupNode = tvMetadataPanels.Nodes.Add(groupKey, groupName);
				// Image 3 is the index the save path restores on group nodes.
				Gui.UpdateTreeNodeImage(newGroupNode, 3);
			}

			TreeNode groupNode = tvMetadataPanels.Nodes[groupKey];
			// Panel nodes are keyed by panel.Name, which pnlMain_PanelSelected later looks up with
			// Find.
			TreeNode panelNode = groupNode.Nodes.Add(panel.Name, panel.Text);
			panelNode.Tag = panel;
			Gui.UpdateTreeNodeImage(panelNode, 4);

			try
			{
				// A panel that fails to take its default data is still added; the error is only
				// logged.
				panel.SetMetadata(panel.DefaultData);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
			// From here on, edits inside the panel mark the node as changed and enable Save.
			panel.MetadataChanged += new EventHandler<MetadataChangedEventArgs>(currentPanel_MetadataChanged);

			pnlMain.AddPanel(groupKey, panel.Name, panel);

			// The panel type is now placed, so it is taken out of the list offered by the Add
			// Panel dialog; removing a missing key does nothing.
			myCreatedPanelsSettingsList.Remove(panel.GetType().FullName);
			myPanelsToNodeHash[panel] = panelNode;
		}

		#endregion

		#region Private Methods
		#region Protected
		protected override void OnClosing(CancelEventArgs e)
		{
			// With Save disabled there are no unsaved changes and the form closes without asking.
			base.OnClosing(e);

			// If customizer form is being closed, ask user what to do with current template
			if(!btnSaveTemplate.Enabled)
			{
				return;
			}

			// Yes saves and closes with OK, No closes with Cancel without saving, and Cancel keeps
			// the form open.
			DialogResult dlgResult = MessageBox.Show(this, Resources.ResourceText019, Resources.ResourceText017, MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			switch(dlgResult)
			{
				case DialogResult.Cancel:
					e.Cancel = true;
					return;
				case DialogResult.No:
					DialogResult = DialogResult.Cancel;
					return;
				case DialogResult.Yes:
					btnSaveTemplate_Click(this, e);
					DialogResult = DialogResult.OK;
					break;
			}
		}
		#endregion

		#region Apply Button Handlers
		private void OnApplyButtonPresed(object sender, EventArgs e)
		{
			btnSaveTemplate_Click(sender, e);
		}
		#endregion

		#region OK Button Handlers
		private void OnOkButtonPresed(object sender, EventArgs e)			
		{
			// Close then raises OnClosing, which may still ask about unsaved changes.
			DialogResult = DialogResult.OK;
			Close();
		}
		#endregion

		#region Cancel Button Handlers
		private void OnCancelButtonPresed(object sender, EventArgs e)		
		{
			// btnCancel also carries DialogResult.Cancel, so the form's result is Cancel unless
			// OnClosing changes it.
			Close();
		}
		#endregion

		#region Help Button Handlers
		private void OnHelpButtonPresed(object sender, EventArgs e)			
		{
			global::IxdaVan.HelpService.Instance.ShowHelp(this, HelpNavigator.TopicId, _NAME);
		}
		#endregion

		#region Customizer Handlers
		/// <summary>
		/// This method enables the Save button
		/// </summary>
		private void EnableSaveTemplateButton1()
		{
			if(!btnSaveTemplate.Enabled)
			{
				btnSaveTemplate.Enabled = true;
			}
		}


		// Event handler. Called by metadata panels for when an embedded control's value changes.
		void currentPanel_MetadataChanged(object sender, MetadataChangedEventArgs e)
		{
			// Image 2 marks the changed panel and image 5 marks its group; SaveMetadataTemplate
			// later resets them to 4 and 3.
			if(e.Panel != null)
			{
				TreeNode panelNode = myPanelsToNodeHash[e.Panel] as TreeNode;
				if(panelNode != null)
				{
					Gui.UpdateTreeNodeImage(panelNode, 2);
					if(panelNode.Parent != null)
					{
						Gui.UpdateTreeNodeImage(panelNode.Parent, 5);
					}
				}
			}

			// Any change, even one without a panel, enables Save.
			EnableSaveTemplateButton1();
		}

		/// <summary>
		/// Select the item in tree view, when item is selected in metadata editor on panels tab
		/// </summary>
		void pnlMain_PanelSelected(object sender, HidePanelSelectEventArgs e)
		{
			// Searches only top-level nodes and uses just the first group found with that key.
			TreeNode[] nodes = tvMetadataPanels.Nodes.Find(e.GroupName, false);

			foreach(TreeNode node in nodes)
			{
				TreeNode[] panelNodes = node.Nodes.Find(e.PanelName, false);
				// Skips nodes that are already selected, so no AfterSelect is raised for them.
				if(panelNodes.Length > 0 && tvMetadataPanels.SelectedNode != panelNodes[0])
				{
					// The flag stops the AfterSelect handler from sending the selection back to
					// pnlMain.
					myProcessingSelect = true;
					tvMetadataPanels.SelectedNode = panelNodes[0];
					myProcessingSelect = false;
					panelNodes[0].EnsureVisible();
				}
				break;
			}
		}

		private void OnAfterSelect(string key, Control currentControl)
		{
			// Group nodes carry no Tag, so a null control means a whole group is selected.
			if(currentControl != null)
			{
				pnlMain.SelectGroupPanel(key, currentControl);
			}
			else
			{
				pnlMain.SelectGroup(key);
			}
		}

		void tvMetadataPanels_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The selection came from pnlMain, which already shows it.
			if(myProcessingSelect)
			{
				return;
			}

			TreeNode node = e.Node;
			Control control = node.Tag as Control;

			if(node.Parent == null)
			{
				// A top-level node is a group, so its own key is selected.
				OnAfterSelect(node.Name, control);
			}

			if(control != null)
			{
				// Copies the node text to the panel so renames in the tree reach the panel's Text.
				control.Text = node.Text;
			}

			string caption = node.Text;
			// Walks up to the root and builds the header caption; for group "General" and panel
			// "Title" the caption is "General > Title".
			while(node.Parent != null)
			{
				node = node.Parent;
				caption = node.Text + @" > " + caption;

				if(node.Parent == null)
				{
					// At the root, the panel is shown inside its group.
					OnAfterSelect(node.Name, control);
				}
			}
			pnlMain.Header.Text = caption;
		}

		private void OnMouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// A right-click selects the node under the cursor so the context menu acts on it;
				// clicking empty space selects nothing, which disables Delete and Rename.
				tvMetadataPanels.SelectedNode = tvMetadataPanels.GetNodeAt(e.Location);
			}
		}

		private void OnLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			bool eCancel = e.CancelEdit;

			// The label is null when the user ends the edit without changing the text.
			if(e.Label != null && !eCancel)
			{
				// Set here, before the event finishes, so the AfterSelect call below already reads
				// the new text.
				e.Node.Text = e.Label;

				EnableSaveTemplateButton1();

				if(e.Node.Parent != null)
				{
					Gui.UpdateTreeNodeImage(e.Node, 2);
					Gui.UpdateTreeNodeImage(e.Node.Parent, 5);
				}
				else
				{
					Gui.UpdateTreeNodeImage(e.Node, 5);
				}

				// Runs the selection logic again so the header caption and the panel Text pick up
				// the new name.
				tvMetadataPanels_AfterSelect(sender, new TreeViewEventArgs(e.Node));
			}
		}

		private void OnItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Only left-button drags move nodes.
			if(e.Button != MouseButtons.Left)
			{
				return;
			}

			TreeNode node = e.Item as TreeNode;
			if(node == null)
			{
				return;
			}
			// Selecting the node first keeps the tree selection on the node being dragged.
			tvMetadataPanels.SelectedNode = node;
			// The TreeNode itself is the drag data that OnDragEnter and OnDragDrop read back.
			DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			TreeNode draggedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;

			if(draggedNode == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			TreeNode overNode = tvMetadataPanels.GetNodeAt(tvMetadataPanels.PointToClient(new Point(e.X, e.Y)));

			if(overNode == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			// A panel may be dropped on any node, but a group only onto another group.
			if((draggedNode.Parent != null)
				|| (overNode.Parent == null))
			{
				// Selecting the node under the pointer shows the user where the drop will go.
				tvMetadataPanels.SelectedNode = overNode;
				tvMetadataPanels.Focus();
				e.Effect = DragDropEffects.Move;
				return;
			}

			e.Effect = DragDropEffects.None;
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			TreeNode draggedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
			TreeNode overNode = null;

			// The drop point comes in screen coordinates and is turned into tree coordinates to
			// find the target node.
			if (draggedNode == null || (overNode = tvMetadataPanels.GetNodeAt(tvMetadataPanels.PointToClient(new Point(e.X, e.Y)))) == null)
				{
					return;
				}

			if(!ReferenceEquals(draggedNode, overNode))
			{
				if(draggedNode.Parent == null)
				{
					// The target index is read before removal; for groups [A,B,C], dropping A on C
					// gives index 2 and then [B,C,A], while dropping C on A gives index 0 and then
					// [C,A,B].
					int index = overNode.Index;
					draggedNode.Remove();

					if(tvMetadataPanels.Nodes.Count > 0)
					{
						tvMetadataPanels.Nodes.Insert(index, draggedNode);
					}
					else
					{
						tvMetadataPanels.Nodes.Add(draggedNode);
					}
					tvMetadataPanels.SelectedNode = draggedNode;
					tvMetadataPanels.Focus();

					// Image 5 marks the moved group as changed.
					Gui.UpdateTreeNodeImage(draggedNode, 5);

					EnableSaveTemplateButton1();

					return;
				}

				int position;
				string newParentName;
				// The old group key is taken before the node is removed, because MovePanel needs
				// it.
				string oldParentName = draggedNode.Parent.Name;

				MetadataPanelBase objData = draggedNode.Tag as MetadataPanelBase;
				if(objData == null)
				{
					return;
				}

				// Called once before the move to mark the old group, and once more after it to
				// mark the new one.
				currentPanel_MetadataChanged(this, new MetadataChangedEventArgs(objData));

				if(overNode.Parent != null)
				{
					// Dropping on a panel inserts the dragged panel at that panel's position in
					// its group.
					position = overNode.Index;
					newParentName = overNode.Parent.Name;

					draggedNode.Remove();
					if(overNode.Parent.Nodes.Count > 0)
					{
						overNode.Parent.Nodes.Insert(position, draggedNode);
					}
					else
					{
						overNode.Parent.Nodes.Add(draggedNode);
					}
				}
				else
				{
					// Dropping on a group appends the panel; -1 tells MovePanel to add it at the
					// end.
					position = -1;
					newParentName = overNode.Name;

					draggedNode.Remove();
					overNode.Nodes.Add(draggedNode);
				}

				// Applies the same move to pnlMain so both views keep the same order.
				pnlMain.MovePanel(oldParentName, newParentName, position, objData);

				tvMetadataPanels.SelectedNode = draggedNode;
				tvMetadataPanels.Focus();

				currentPanel_MetadataChanged(this, new MetadataChangedEventArgs(objData));
			}
		}

		#endregion

		#region Panels Form Handlers

		private void OnContextMenuOpening(object sender, CancelEventArgs e)
		{
			TreeNode node = tvMetadataPanels.SelectedNode;

			if(node != null)
			{
				miAddGroup.Enabled = true;
				// Panels can be added only to a selected group node.
				miAddPanel.Enabled = node.Parent == null;
				miDeleteSelected.Enabled = true;
				miRenameSelected.Enabled = true;
			}
			else
			{
				miAddGroup.Enabled = true;
				miAddPanel.Enabled = false;
				miDeleteSelected.Enabled = false;
				miRenameSelected.Enabled = false;
			}
		}

		private void OnAddGroup(object sender, EventArgs e)
		{
			EnableSaveTemplateButton1();

			// The key is the first free "panelN" among top-level node names; the shown text comes
			// from a resource, and the key stays the same after a rename.
			string key = MakePanelName(tvMetadataPanels.Nodes);
			string name = key;

			// The group is added to pnlMain first, and the tree node gets the same key.
			pnlMain.AddGroup(key);

			TreeNode treeNode = tvMetadataPanels.Nodes.Add(name, Resources.ResourceText023);
			Gui.UpdateTreeNodeImage(treeNode, 5);

			tvMetadataPanels.SelectedNode = treeNode;
			// Starts in-place editing so the user can name the new group at once.
			treeNode.BeginEdit();
		}


		private void OnAddPanel(object sender, EventArgs e)
		{
			using(SelectMetadataPanelsDialog dlgSelectPanels = new SelectMetadataPanelsDialog())
			{
				// Only panel types not yet placed are offered.
				dlgSelectPanels.InitPanels(myCreatedPanelsSettingsList.Values);

				if(dlgSelectPanels.ShowDialog(this) == DialogResult.OK)
				{
					if (myMetadataPluginsAssembly == null)
					{
						return;
					}

					// Types are resolved only in the plugin assembly, so nothing can be added
					// while it is null.
					var assembly = myMetadataPluginsAssembly.Assembly;

					foreach (var settings in dlgSelectPanels.CheckedPanels)
					{
						var type = assembly.GetType(settings.Type);		

						if (type == null)
						{
							// A type name the assembly does not contain is skipped.
							continue;
						}

						// Create and add view object
						var panel = type.GetConstructor(Type.EmptyTypes).Invoke(new object[0]) as MetadataPanelBase;

						if (panel == null)
						{
							// Types that are not metadata panels are skipped.
							continue;
						}

						panel.Text = settings.Name;
						// The menu item is enabled only when a group is selected, so the selected
						// node is the target group.
						AddPanel(tvMetadataPanels.SelectedNode.Name, tvMetadataPanels.SelectedNode.Text, panel);
						// Marks the new panel and its group as changed and enables Save.
						currentPanel_MetadataChanged(this, new MetadataChangedEventArgs(panel));
					}
				}
			}
		}

		private void OnDeleteSelected(object sender, EventArgs e)
		{
			TreeNode treeNode = tvMetadataPanels.SelectedNode;

			if (treeNode == null)
			{
				return;
			}

			// Layout is suspended while several panels may be removed.
			pnlMain.SuspendLayout();

			if(treeNode.Parent == null)
			{
				// Removing a group also returns each of its panel types to the available list.
				pnlMain.RemoveGroup(treeNode.Name);

				foreach (TreeNode panelNode in treeNode.Nodes)
				{
					var panel = panelNode.Tag as MetadataPanelBase;
					DeletePanel(panel);
				}
				treeNode.Remove();
			}
			else
			{
				MetadataPanelBase objData = treeNode.Tag as MetadataPanelBase;
				pnlMain.RemovePanel(treeNode.Parent.Name, objData);
				DeletePanel(objData);
				// The remaining group is marked as changed.
				Gui.UpdateTreeNodeImage(treeNode.Parent, 5);
				treeNode.Remove();
			}

			EnableSaveTemplateButton1();
			pnlMain.ResumeLayout();
		}


		private void OnCleanup(object sender, EventArgs e)
		{
			TreeNode node = tvMetadataPanels.SelectedNode;
			// The loop runs at most once: it cleans the selected panel, or every panel of the
			// selected group.
			while(node != null)
			{
				if(node.Parent != null)
				{
					Gui.CleanupMetadataPanel(node.Tag as MetadataPanelBase);
				}
				else
				{
					foreach(TreeNode child in node.Nodes)
					{ 
						Gui.CleanupMetadataPanel(child.Tag as MetadataPanelBase);
					}
				}
				break;
			}
		}

		private void DeletePanel(MetadataPanelBase panel)
		{
			if(panel == null)
			{
				return;
			}

			// Unsubscribing with a new delegate of the same target and method removes the earlier
			// subscription.
			panel.MetadataChanged -= new EventHandler<MetadataChangedEventArgs>(currentPanel_MetadataChanged);

			// The type goes back into the available list only if it is not already there; the
			// indexer on the defaults throws if the type is not a known default.
			int deletedItemIndex = myCreatedPanelsSettingsList.IndexOfKey(panel.GetType().FullName);
			if(deletedItemIndex == -1)
			{
				myCreatedPanelsSettingsList.Add(panel.GetType().FullName, myDefaultMetadataPanelsSettings[panel.GetType().FullName]); 
			}
			// The panel is dropped from the lookup so later change events no longer find its node.
			myPanelsToNodeHash.Remove(panel);
		}

		private void OnRenameSelected(object sender, EventArgs ev)
		{
			if(tvMetadataPanels.SelectedNode != null)
			{
				tvMetadataPanels.SelectedNode.BeginEdit();
			}
		}

		#endregion

		#region Template Save/Load
		/// <summary>
		/// Prompts user to confirm template switch, if current template has been modified.
		/// </summary>
		/// <param name="askAboutSaving">if set to <c>true</c>, the user can also cancel the operation.</param>
		/// <returns><c>true</c> if the user cancelled the operation.</returns>
		private bool OnEnterFileName(bool askAboutSaving)
		{
			// Nothing is asked when Save is disabled, since there are no changes to lose.
			if(btnSaveTemplate.Enabled)
			{
				DialogResult result = MessageBox.Show(this, Resources.ResourceText019, Resources.ResourceText017,
					askAboutSaving ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if(result == DialogResult.Yes)
				{
					// Yes saves first; the method still returns false, so the caller goes on.
					btnSaveTemplate_Click(this, EventArgs.Empty);
				}
				else if(result == DialogResult.No)
				{
					return false;
				}
				else if(result == DialogResult.Cancel)
				{
					// Only Cancel, which is offered when askAboutSaving is true, stops the caller.
					return true;
				}
			}
			return false;
		}

		private void OnTemplateClear(object sender, EventArgs e)
		{
			if(OnEnterFileName(true))
			{
				return;
			}

			string strFileName = null;

			// Reloads the default layout of the current plugin assembly.
			InitializeMetadataPanel(MetadataEditorCreator.LoadDefaultSettings(myMetadataPluginsAssembly));

			// A null name gives the fallback title, and the next Save goes through Save As.
			MetadataFileName = strFileName;
			// The default layout counts as unchanged.
			btnSaveTemplate.Enabled = false;
		}

		private void btnLoadTemplate_Click(object sender, System.EventArgs e)
		{
			if(OnEnterFileName(true))
			{
				return;
			}

			string fileName = null;

			using(MEOpenFileDialog fileDlg = new MEOpenFileDialog())
			{
				// The open dialog can also delete and rename stored templates through these
				// handlers.
				fileDlg.FileDelete += new EventHandler<DeleteFileEventArgs>(MetaDataOpenSave_FileDelete);
				fileDlg.FileRename += new EventHandler<FileRenameEventArgs>(MetaDataOpenSave_FileRename);
				fileDlg.InitMetadataTemplates(myTemplatesStorage.GetTemplatesNames());

				if(fileDlg.ShowDialog(this) == DialogResult.OK)
				{
					fileName = fileDlg.FileName;
				}
				else
				{
					return;
				}
			}

			try
			{
				MetadataEditorInitSettings settings = myTemplatesStorage.LoadTemplate(fileName);
				InitializeMetadataPanel(settings);
				// The name is set only after a load succeeds, so a failed load keeps the old
				// title.
				MetadataFileName = fileName;
			}
			catch(FileNotFoundException ex)
			{
				Logger.Debug(ex);
				MessageBox.Show(this, Resources.ResourceText132, Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(UnauthorizedAccessException ex)
			{
				Logger.Debug(ex);
				MessageBox.Show(this, string.Format(Resources.ResourceText011, fileName), Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception ex)
			{
				Logger.Error(ex);
				MessageBox.Show(this, Resources.ResourceText133, Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnSaveTemplate_Click(object sender, System.EventArgs eventArgs)
		{
			// With no template name yet, the user is asked for one.
			if(MetadataFileName == null)
			{
				btnSaveTemplateAs_Click(sender, eventArgs);
				return;
			}

			SaveMetadataTemplate(MetadataFileName);
		}

		private void btnSaveTemplateAs_Click(object sender, System.EventArgs eventArgs)
		{
			string fileName = null;

			// Each path either returns or breaks, so the dialog is shown once per call.
			while(true)
			{
				// The names are read before the dialog opens and are used for the overwrite check
				// below.
				List<string> templatesFileNames = myTemplatesStorage.GetTemplatesNames();
				using(MESaveFileDialog fileDlg = new MESaveFileDialog())
				{
					fileDlg.FileDelete += new EventHandler<DeleteFileEventArgs>(MetaDataOpenSave_FileDelete);
					fileDlg.FileRename += new EventHandler<FileRenameEventArgs>(MetaDataOpenSave_FileRename);
					fileDlg.InitMetadataTemplates(templatesFileNames);

					if(fileDlg.ShowDialog(this) == DialogResult.OK)
					{
						fileName = fileDlg.FileName;
					}
					else
					{
						return;
					}
				}

				// Check to see if file exists
				if(templatesFileNames.Contains(fileName))
				{
					// OK overwrites the existing template; Cancel ends the whole save.
					DialogResult result = MessageBox.Show(this, string.Format(
						Resources.ResourceText018, fileName), Resources.ResourceText025,
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
					if (result == DialogResult.Cancel)
					{
						return;
					}
				}

				// Once we are here, the file is both validated and user agreed to store template
				// All validations are done ... save the template
				SaveMetadataTemplate(fileName);
				break;
			}
		}

		private void MetaDataOpenSave_FileDelete(object sender, DeleteFileEventArgs e)
		{
			try
			{
				DialogResult result = System.Windows.Forms.MessageBox.Show(sender as IWin32Window, string.Format(
					Resources.ResourceText126, e.FileName), Resources.ResourceText127,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				// Only an explicit Yes deletes the template.
				if(result != DialogResult.Yes)
				{
					return;
				}

				myTemplatesStorage.DeleteTemplate(e.FileName);
				// Set only after the delete succeeds, so on any error the dialog sees the template
				// as still present.
				e.Successed = true;
			}
			catch(System.Data.ReadOnlyException ex)
			{
				Logger.Debug(ex);
				System.Windows.Forms.MessageBox.Show(sender as IWin32Window, Resources.ResourceText128,
					Resources.ResourceText045, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(System.UnauthorizedAccessException ex)
			{
				Logger.Debug(ex);
				MessageBox.Show(sender as IWin32Window, string.Format(Resources.ResourceText011, e.FileName), Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception ex)
			{
				Logger.Error(ex);
				System.Windows.Forms.MessageBox.Show(sender as IWin32Window, Resources.ResourceText129,
					Resources.ResourceText045, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void MetaDataOpenSave_FileRename(object sender, FileRenameEventArgs e)
		{
			try
			{
				myTemplatesStorage.RenameTemplate(e.OldName, e.NewName);
				// Set only after storage accepts the new name.
				e.Successed = true;
			}
			catch(System.Data.DuplicateNameException ex)
			{
				// A DuplicateNameException is shown with its own message; any other error uses a
				// general one.
				Logger.Debug(ex);
				System.Windows.Forms.MessageBox.Show(sender as IWin32Window, string.Format(Resources.ResourceText130,
					e.OldName), Resources.ResourceText045, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Successed = false;
			}
			catch(Exception ex)
			{
				Logger.Error(ex);
				System.Windows.Forms.MessageBox.Show(sender as IWin32Window, Resources.ResourceText131,
					Resources.ResourceText045, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

		// Save new template with the given filename
		private void SaveMetadataTemplate(string filename)
		{
			try
			{
				// The settings are read from the tree at the moment of saving.
				myTemplatesStorage.SaveTemplate(filename, SettingsFromUi);
				MetadataFileName = filename;

				// Reset tree node images
				foreach (TreeNode node in myPanelsToNodeHash.Values)
				{
					// Resets every panel to image 4 and every group to image 3, clearing the
					// change marks.
					Gui.UpdateTreeNodeImage(node, 4);
				}

				foreach (TreeNode node in tvMetadataPanels.Nodes)
				{
					Gui.UpdateTreeNodeImage(node, 3);
				}

				// Disabled only on success; after an error Save stays enabled, so the changes
				// still count as unsaved.
				btnSaveTemplate.Enabled = false;
			}
			catch(System.Data.ReadOnlyException ex)
			{
				Logger.Debug(ex);
				MessageBox.Show(this, string.Format(Resources.ResourceText134, filename), Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(UnauthorizedAccessException ex)
			{
				Logger.Debug(ex);
				MessageBox.Show(this, string.Format(Resources.ResourceText011, filename), Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception ex)
			{
				Logger.Error(ex);
				MessageBox.Show(this, Resources.ResourceText043, Resources.ResourceText045,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns current metadata editor settings.
		/// </summary>
		/// <value>The settings from UI.</value>
		private MetadataEditorInitSettings SettingsFromUi
		{
			get
			{
				MetadataEditorInitSettings settings = new MetadataEditorInitSettings();

				var groups = new List<GroupPanelSettings>();

				// Follows tree order, so group and panel order in the template matches what the
				// user arranged.
				foreach (TreeNode groupNode in tvMetadataPanels.Nodes)
				{
					var group = new GroupPanelSettings();

					var panels = new List<PanelSettings>();
					foreach (TreeNode panelNode in groupNode.Nodes)
					{
						// Stores the shown node text and the runtime type name of the panel.
						var panel = new PanelSettings {Name = panelNode.Text, Type = panelNode.Tag.GetType().FullName};

						var metadataPanel = panelNode.Tag as MetadataPanelBase;
						if (metadataPanel != null)
						{
							// Panels the user edited save their current data; the others save
							// their default data.
							AbstractData data = metadataPanel.IsDataDirty ? metadataPanel.GetMetadata() : metadataPanel.DefaultData;
							if (data != null)
							{
								try
								{
									// The data is serialized and stored as Base64 text with line
									// breaks inserted.
									panel.DefaultValue = Convert.ToBase64String(DataSerializer.Serialize(data), Base64FormattingOptions.InsertLineBreaks);
								}
								catch (Exception ex)
								{
									// On a serialization error the panel is still saved, just
									// without a default value.
									Logger.Error(ex);
								}
							}
						}
						panels.Add(panel);
					}

					group.GroupName = groupNode.Text;
					group.Settings = panels.ToArray();
					groups.Add(group);
				}

				settings.Groups = groups.ToArray();

				if (myMetadataPluginsAssembly != null)
				{
					// Stores the file name of the plugin assembly's manifest module; nothing is
					// stored when there is no assembly.
					settings.AssemblyFile = myMetadataPluginsAssembly.Assembly.ManifestModule.Name;
				}

				return settings;
			}
		}

		// Initialize Panel hash
		private void InitPanelsLookup()
		{
			// Resets the available list to every default panel type; AddPanel then removes each
			// type that gets placed.
			myCreatedPanelsSettingsList.Clear();

			foreach(PanelSettings settings in myDefaultMetadataPanelsSettings.Values)
			{
				myCreatedPanelsSettingsList.Add(settings.Type, settings);
			}
		}
		#endregion

		/// <summary>
		/// Initializes metadata editor UI according settings.
		/// </summary>
		/// <param name="settings">Initilize settings.</param>
		private void InitializeMetadataPanel(MetadataEditorInitSettings settings)
		{
			// A second call during a load is ignored.
			if(myIsSettingsLoading)
			{
				return;
			}

			try
			{
				this.SuspendLayout();
				pnlMain.SuspendLayout();
				// The updates are batched so the tree and pnlMain are not redrawn for each added
				// panel.
				tvMetadataPanels.BeginUpdate();

				tvMetadataPanels.Nodes.Clear();
				pnlMain.Header.Text = string.Empty;
				pnlMain.Clear();

				// The guard is set only after the views are cleared, right before the settings are
				// applied.
				myIsSettingsLoading = true;
				InitPanelsLookup();
				// The form passes itself as the editor that the settings are applied to.
				MetadataEditorCreator.InitializeSettings(this, settings);

				if (tvMetadataPanels.Nodes.Count > 0)
				{
					// Selecting the first group shows it and sets the header caption.
					tvMetadataPanels.SelectedNode = tvMetadataPanels.Nodes[0];
				}
			}
			catch (InvalidAssemblyException e)
			{
				Logger.Debug(e);
				// An InvalidAssemblyException shows its own message; other errors show a general
				// one, and the views stay as far as they were built.
				MessageBox.Show(this, string.Format(Resources.ResourceText210, e.Message), Resources.ResourceText021, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{
				Logger.Error(e);
				MessageBox.Show(this, Resources.ResourceText358, Resources.ResourceText209, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Always resumes drawing and layout and clears the guard, even after an error.
				tvMetadataPanels.EndUpdate();
				pnlMain.ResumeLayout();
				this.ResumeLayout();

				myIsSettingsLoading = false;
			}
		}

		/// <summary>
		/// Check the the name of a new metadata panel must be unique.
		/// </summary>
		/// <param name="nodes">Tree view nodes.</param>
		/// <returns>Unique name.</returns>
		private static string MakePanelName(TreeNodeCollection nodes)
		{
			int i = 0;

			string strName;

			while(true)
			{
				// Counts up from 0 and returns the first unused name; with "panel0" and "panel1"
				// present it returns "panel2".
				strName = string.Format(CultureInfo.InvariantCulture, "panel{0}", i++);
				if(nodes.ContainsKey(strName))
				{
					continue;
				}
				return strName;
			}
		}

		#endregion
	}
}
