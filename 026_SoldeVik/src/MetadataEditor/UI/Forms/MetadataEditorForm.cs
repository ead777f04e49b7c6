/*
 * Hosts a tree-driven editor over one or more metadata managers. Panels registered through
 * AddPanel are grouped under top-level tree nodes and mirrored in a hiding-panel control, and
 * selecting in either one selects the same item in the other. On load, each panel's data is read
 * from every manager to record per-manager protection and load errors, but only the main Manager
 * fills the panels. Edits, protection toggles and undo update per-manager PanelState flags and
 * node images. Saving asks BeforeMetadataSave subscribers and panels first, then writes panels
 * into every manager and saves them all.
 */
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.UI;
using MetadataEditor.Common.Utils;
using MetadataEditor.UI.Controls;
using MetadataEditor.UI.Properties;
using MetadataEditor.UI.Xsl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace MetadataEditor.UI.Forms
{
	/// <summary>
	/// This class represents the metadata editor form, which is the main form of the metadata editor.
	/// </summary>
	public class MetadataEditorForm : Form, IMetadataEditor
	{
		/// <summary>
		/// Indices into _imageList used as node ImageIndex: panels use 3, or 2 when modified;
		/// groups use 4, or 5 when they hold a modified panel. The modified variants are the dirty
		/// marker that UpdateSaveButtonState, Undo and the context menu read back.
		/// </summary>
		private const int PanelImage = 3;
		private const int ModifiedPanelImage = 2;
		private const int GroupImage = 4;
		private const int ModifiedGroupImage = 5;
		/// <summary>
		/// Indices into _stateImageList used as StateImageIndex: 2 marks a panel that failed to
		/// load for every manager, which undo, save, cleanup and the context menu skip; 1 marks a
		/// panel encrypted in every manager; -1 shows no state image.
		/// </summary>
		private const int LockedState = 2;
		private const int ProtectedState = 1;
		private const int NoState = -1;

		/// <summary>
		/// Tree nodes of the registered panels.
		/// </summary>
		private readonly Dictionary<MetadataPanelBase, TreeNode>
			_panelTypes = new Dictionary<MetadataPanelBase, TreeNode>();
		/// <summary>
		/// Group key to its panels in registration order; Panels enumerates this, so it decides
		/// which panels a full save or export visits.
		/// </summary>
		private readonly Dictionary<string, List<MetadataPanelBase>>
			_groupMap = new Dictionary<string, List<MetadataPanelBase>>();
		/// <summary>
		/// Every manager that receives saves, including the main one. ManagerInfo equality follows
		/// the wrapped manager, so adding the same manager twice leaves one entry.
		/// </summary>
		private readonly HashSet<ManagerInfo>
			_managerInfos = new HashSet<ManagerInfo>();
		private string _caption;
		/// <summary>
		/// Entry for the main Manager; only its data is loaded into panels and exported, while
		/// every entry in _managerInfos is saved.
		/// </summary>
		private ManagerInfo _managerInfo;
		/// <summary>
		/// True while onPanelSelected sets the tree selection, so onTreeViewAfterSelect does not
		/// push the selection back into _hidePanelsControl.
		/// </summary>
		private bool _ignoreTreeChanged;
		/// <summary>
		/// Neccessary to load and store window dimensions.
		/// </summary>
		public const string _NAME = "MetadataEditorForm";
		/// <summary>
		/// Created once here and reused for every preview, print preview and save-as; disposed in
		/// Dispose.
		/// </summary>
		private MetadataViewerForm _viewerForm;
		private string _toolName;

		/// <summary>
		/// Creates a new instance of the <see cref="MetadataEditorForm"/> class.
		/// </summary>
		public MetadataEditorForm()
		{
			InitializeComponent();
			_viewerForm = new MetadataViewerForm();

			// Selection is kept in sync both ways: tree to hiding-panel control through
			// onTreeViewAfterSelect, and back through onPanelSelected.
			_treeView.AfterSelect += onTreeViewAfterSelect;
			_hidePanelsControl.PanelSelected += onPanelSelected;
			// Restores the viewer form's stored window settings under _NAME;
			// onButtonPreviewMetadataViewerClicked saves them under the same name after each
			// preview.
			GuiSettingsManager.LoadSettings(_NAME, _viewerForm);
		}

		/// <summary>
		/// Adds a further manager that receives saves, protection changes and password changes
		/// alongside the main one. Its data is read at load only to record encryption and load
		/// errors.
		/// </summary>
		public void AddExtraManager(MetadataManagerBase metadataManager)
		{
			if (metadataManager == null)
				throw new ArgumentNullException("metadataManager");
			_managerInfos.Add(new ManagerInfo(metadataManager));
		}

		public string ToolName
		{
			get { return _toolName; }
			set { _toolName = value; }
		}

		/// <summary>
		/// Gets or set the metadata file to display and edit.
		/// </summary>
		public MetadataManagerBase Manager
		{
			get
			{
				if (_managerInfo == null)
					return null;
				return _managerInfo.Manager2;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Removal goes by manager equality, so the previous main manager stops receiving
				// saves and does not stay on as an extra one.
				if (_managerInfo != null)
					_managerInfos.Remove(_managerInfo);

				_managerInfo = new ManagerInfo(value);
				_managerInfos.Add(_managerInfo);
			}
		}

		/// <summary>
		/// Gets the internal helpprovider.
		/// </summary>
		public HelpProvider Helper
		{
			get { return _smartHelpProvider; }
		}

		/// <summary>
		/// Gets or sets the default style sheet item.
		/// </summary>
		/// <remarks>
		/// May be <see langword="null"/> to not associate any style sheets with the metadata file.
		/// </remarks>
		public FileSystemsStylesheet DefaultStylesheet
		{
			set { _viewerForm.DefaultStylesheet = value; }
			get { return _viewerForm.DefaultStylesheet; }
		}

		/// <summary>
		/// Sets the style sheets used to preview the metadata file.
		/// </summary>
		public IList<FileSystemsStylesheet> Stylesheets
		{
			set { _viewerForm.Stylesheets = value; }
		}

		/// <summary>
		/// Gets or sets the caption of the form.
		/// </summary>
		/// <remarks>
		/// The value is formatted into <see cref="Resources.ResourceText57953"/>.
		/// </remarks>
		public string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
				Text = string.Format(
					Configs.Instance.Language.UICulture,
					Resources.ResourceText57953,
					value);
			}
		}

		/// <summary>
		/// Occurs before the metadata is saved.
		/// </summary>
		public event EventHandler<BeforeMetadataSaveEventArgs> BeforeMetadataSave;

		/// <summary>
		/// Raises <see cref="BeforeMetadataSave"/> handler by handler until one cancels.
		/// </summary>
		protected void OnBeforeMetadataSave(BeforeMetadataSaveEventArgs e)
		{
			var handler = BeforeMetadataSave;
			if (handler == null)
				return;

			// Each subscriber is called on its own, so a throwing one is logged and the rest still
			// run. The first one to set Cancel stops the rest, and RaiseBeforeMetadataSave then
			// aborts the save.
			foreach (EventHandler<BeforeMetadataSaveEventArgs> subscriber in handler.GetInvocationList())
			{
				try
				{
					subscriber(this, e);
					if (e.Cancel)
						return;
				}
				catch (Exception exception)
				{
					Logger.Error(exception);
				}
			}
		}

		/// <summary>
		/// Gets registered panels displayed by form.
		/// </summary>
		private IEnumerable<MetadataPanelBase> Panels
		{
			get
			{
				// Yields groups in the dictionary's enumeration order and each group's panels in
				// the order they were added.
				foreach (var dictorElement in _groupMap)
				{
					foreach (var element in dictorElement.Value)
					{
						yield return element;
					}
				}
			}
		}

		/// <summary>
		/// Registers a new named panel control for use in the editor.
		/// </summary>
		/// <param name="groupName"> Name of group containing panel. </param>
		/// <param name="panel">Panel to register. </param>
		public void AddPanel(string groupName, MetadataPanelBase panel)
		{
			AddPanel(groupName, groupName, panel);
		}

		/// <summary>
		/// Registers a new named panel control for use in the editor.
		/// </summary>
		/// <param name="groupKey"> Name of group containing panel. </param>
		/// <param name="groupName"> Name shown to user. </param>
		/// <param name="panel">Panel to register. </param>
		public void AddPanel(string groupKey, string groupName, MetadataPanelBase panel)
		{
			List<MetadataPanelBase> group;
			// The first panel of a key creates the group list and its top-level tree node, keyed
			// by groupKey so later lookups by key find it. Later calls with the same key reuse
			// both and ignore groupName.
			if (!_groupMap.TryGetValue(groupKey, out group))
			{
				_groupMap[groupKey] = group = new List<MetadataPanelBase>();

				TreeNode groupHeaderNode = _treeView.Nodes.Add(groupKey, groupName);
				Gui.UpdateTreeNodeImage(groupHeaderNode, GroupImage);
			}

			// The panel node is keyed by panel.Name and carries the panel in Tag. onPanelSelected
			// and InitializePanels find it again by that name, and group nodes get no Tag.
			TreeNode panelNode =
				_treeView.Nodes[groupKey].Nodes.Add(panel.Name, panel.Text);

			// Routes every edit to OnPanelModified. Panels registered after OnLoad get no
			// InitMetadata from InitializePanels, which runs only once.
			panel.MetadataChanged += onPanelMetadataChanged;
			panelNode.Tag = panel;
			_panelTypes[panel] = panelNode;
			Gui.UpdateTreeNodeImage(panelNode, PanelImage);
			group.Add(panel);
			_hidePanelsControl.AddPanel(groupKey, panel.Name, panel);
		}

		/// <summary>
		/// Asks whether unsaved changes shall be saved before closing
		/// and cancels closing if the user chooses so. 
		/// </summary>
		/// <param name="e">Information about the canceling close event.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// A disabled Save button means nothing is pending, so the form closes without a
			// prompt.
			if (!_buttonSave.Enabled)
				return;

			DialogResult result = MessageBox.Show(
				this,
				Resources.ResourceText58496,
				Resources.ResourceText63142,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button1);
			// Cancel keeps the form open; No closes and drops pending edits; Yes saves first.
			// TrySaveMetadataFile returns false only when a BeforeMetadataSave handler or a panel
			// cancels, and then no success message is shown and closing goes on.
			if (result == DialogResult.Cancel)
				e.Cancel = true;
			else if (result == DialogResult.No)
				DialogResult = DialogResult.Cancel; // Will close without prompt.
			else if (TrySaveMetadataFile())
			{
				DialogResult = DialogResult.OK; // Will close without prompt.
				MessageBox.Show(
					this,
					Resources.ResourceText62383,
					Resources.ResourceText63142,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Loads the metadata into the panels at startup.
		/// </summary>
		/// <param name="e">Description of the load event.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs after construction, so every panel and manager registered before the form loads
			// takes part.
			InitializePanels();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// Ends the OpenTime measurement for ToolName and counts one open when the form is
			// first displayed.
			StatisticsRegistry.StopTracking(ToolName, StatisticsPropertyType.OpenTime);
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.Open, 1);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// A close by the user without an OK result, such as Cancel, the title-bar close or
			// answering No, is recorded as DialogClosedByUser.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				if (DialogResult != DialogResult.OK)
					StatisticsRegistry.SetValue(ToolName, StatisticsPropertyType.DialogClosedByUser, true);
			}
		}

		/// <summary>
		/// Saves the changes.
		/// </summary>
		/// <param name="sender"><see cref="Button"/> sending the event.</param>
		/// <param name="e">Event arguments describing the event.</param>
		private void onButtonSaveClicked(object sender, EventArgs e)
		{
			if (TrySaveMetadataFile())
				MessageBox.Show(
					this,
					Resources.ResourceText62383,
					Resources.ResourceText63142,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Update state dependent ui controls.
		/// </summary>
		/// <param name="sender"><see cref="Button"/> sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onEnabledChangedSave(object sender, EventArgs e)
		{
			// Undo-all follows Save: both mean that some group carries the modified image, and
			// every change to Save's state reaches the toolbar button through this handler.
			_toolButtonUndoAll.Enabled = _buttonSave.Enabled;
		}

		/// <summary>
		/// Save pending changes and close the window.
		/// </summary>
		/// <param name="sender"><see cref="Button"/> sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onButtonCloseClicked(object sender, EventArgs e)
		{
			// With nothing pending, OK just closes; otherwise it saves first and closes only if
			// the save was not cancelled.
			if (!_buttonSave.Enabled)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
			else if (TrySaveMetadataFile())
			{
				MessageBox.Show(
					this,
					Resources.ResourceText62383,
					Resources.ResourceText63142,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Close the window.
		/// </summary>
		/// <param name="sender"><see cref="Button"/> sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onButtonCancelClicked(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Forward the event from nested MetadataPanel.
		/// </summary>
		/// <param name="sender"><see cref="MetadataPanelBase"/> sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onPanelMetadataChanged(
			object sender,
			MetadataChangedEventArgs e)
		{
			OnPanelModified(e.Panel);
		}

		/// <summary>
		/// Forward the event from nested <see cref="HidePanelsControl" />.
		/// </summary>
		/// <param name="sender"><see cref="HidePanelsControl"/> sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onPanelSelected(
			object sender,
			HidingPanelEventArgs e)
		{
			// The event's secondary text is matched against group keys and its primary text
			// against panel names, the keys AddPanel gave the nodes. Find with false searches only
			// direct children.
			TreeNode[] panelNodes = _treeView.Nodes.Find(e.SecondaryText, false);
			if (panelNodes.Length != 0)
			{
				TreeNode[] panelItemNodes = panelNodes[0].Nodes.Find(e.PrimaryText, false);
				if (panelItemNodes.Length > 0 && _treeView.SelectedNode != panelItemNodes[0])
				{
					// The flag suppresses onTreeViewAfterSelect for this change, so the header and
					// the hiding-panel selection are left as they are.
					_ignoreTreeChanged = true;
					_treeView.SelectedNode = panelItemNodes[0];
					_ignoreTreeChanged = false;
					panelItemNodes[0].EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Update the header and the displayed panel.
		/// </summary>
		/// <param name="sender">TreeView sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onTreeViewAfterSelect(
			object sender,
			TreeViewEventArgs e)
		{
			if (_ignoreTreeChanged)
				return;
			TreeNode treeNode = e.Node;

			// Group nodes carry no Tag, so panel is null for them and setHelptext selects the
			// whole group.
			var panel = treeNode.Tag as Control;
			if (treeNode.Parent == null)
				setHelptext(treeNode.Name, panel);

			// Builds the header by putting each ancestor's text and a separator in front. For a
			// panel node P under group node G the result is G, separator, P. setHelptext receives
			// the root node's name, which is the group key.
			var text = treeNode.Text;
			while (treeNode.Parent != null)
			{
				treeNode = treeNode.Parent;
				text = treeNode.Text + StringLookup.Decrypt("", 63417) + text;

				if (treeNode.Parent == null)
					setHelptext(treeNode.Name, panel);
			}

			_header.Text = text;
		}

		/// <summary>
		/// Expands or collapses all sibling nodes on a control click on the plus/minus sign
		/// and selects the node under the mouse on a right click.
		/// </summary>
		/// <param name="sender">Object sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void onTreeViewMouseClick(
			object sender,
			MouseEventArgs e)
		{
			// Ctrl+left click on a plus/minus sign gives all siblings the clicked node's current
			// expansion state, or all top-level nodes when it has no parent. BeginUpdate and
			// EndUpdate stop the tree from repainting for each node.
			if (e.Button == MouseButtons.Left)
			{
				if (ModifierKeys != Keys.Control)
					return;

				var info = _treeView.HitTest(e.Location);
				if (info.Location != TreeViewHitTestLocations.PlusMinus)
					return;

				TreeNode node = info.Node;
				bool isExpanded = node.IsExpanded;

				TreeNode owningNode = node.Parent;
				TreeNodeCollection collection =
					owningNode == null ? _treeView.Nodes : owningNode.Nodes;

				_treeView.BeginUpdate();
				for (int i = 0; i < collection.Count; i++)
				{
					if (!isExpanded)
						collection[i].Collapse(true);
					else
						collection[i].Expand();
				}
				_treeView.EndUpdate();
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Right click selects the node under the pointer so the context menu acts on it.
				// Over empty space GetNodeAt returns null, and onContextMenuOpening then cancels.
				_treeView.SelectedNode = _treeView.GetNodeAt(e.Location);
			}
		}

		#region Toolstrip metadata button event handlers

		/// <summary>
		/// Builds the export in _viewerForm, then hosts its browser on this form for the save-as
		/// dialog.
		/// </summary>
		private void onButtonSaveAsClicked(object sender, EventArgs e)
		{
			ExportMetadata();

			_viewerForm.Browser.Parent = this;
			Application.DoEvents();
			_viewerForm.ShowSaveAsDialog();
		}

		private void onButtonPreviewMetadataViewerClicked(object sender, EventArgs e)
		{
			ExportMetadata();

			// Moves the browser back into the viewer form, because print preview and save-as
			// reparent it to this form.
			_viewerForm.Browser.Parent = _viewerForm;
			_viewerForm.Browser.BringToFront();
			Application.DoEvents();

			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.PreviewMetadataViewer, 1);
			// Tracks the viewer's open time under its own tool name around the modal dialog and
			// releases its statistics afterwards.
			var viewerToolName = StringLookup.Decrypt("", 60763);
			StatisticsRegistry.StartTracking(viewerToolName, StatisticsPropertyType.OpenTime);
			_viewerForm.ShowDialog(this);
			StatisticsRegistry.ReleaseProperties(viewerToolName, false, new StatisticsPropertyType[0]);

			GuiSettingsManager.SaveSettings(_NAME, _viewerForm);
		}

		/// <summary>
		/// Exports the metadata and shows a print preview dialog with
		/// the contents of the metadata file.
		/// </summary>
		private void onButtonPrintPreviewClicked(object sender, EventArgs e)
		{
			ExportMetadata();
			_viewerForm.Browser.Parent = this;
			Application.DoEvents();
			_viewerForm.ShowPrintPreviewDialog();
		}

		private void onButtonChangePasswordClicked(object sender, EventArgs e)
		{
			// Aggregate asks every manager to change its password and counts those reporting a
			// change. Each call runs whatever the earlier results were.
			int changedCount = _managerInfos.Aggregate(0,
				(count, managerInfo) => managerInfo.Manager2.ChangePassword() ? count + 1 : count);
			if (changedCount > 0)
			{
				MessageBox.Show(
					this,
					Resources.LocalizedText11,
					Resources.ResourceText62222,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				// Passing null only enables Save, without marking any panel modified.
				OnPanelModified(null);
			}
		}

		private void onButtonHelpClicked(object sender, EventArgs e)
		{
			HelpService.Instance.ShowHelpTopicById(this, 16640);
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.HelpGeneral, 1);
		}

		private void onButtonProtectAllClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ProtectAllData, 1);

			// Each panel node is handled in its own try, so one failure is logged and the
			// remaining panels are still processed. SetProtection ignores group nodes and panels
			// that cannot encrypt.
			foreach (TreeNode groupNode in _treeView.Nodes)
				foreach (TreeNode panelNode in groupNode.Nodes)
				{
					try
					{
						SetProtection(panelNode, true);
					}
					catch (Exception exception)
					{
						Logger.Error(exception);
					}
				}
		}

		private void onButtonUnprotectAllClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UnprotectAllData, 1);

			foreach (TreeNode groupNode in _treeView.Nodes)
				foreach (TreeNode panelNode in groupNode.Nodes)
				{
					try
					{
						SetProtection(panelNode, false);
					}
					catch (Exception exception)
					{
						Logger.Error(exception);
					}
				}
		}

		private void onButtonCleanupAllClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.CleanupAllData, 1);

			// Cleans up every group; CleanupMetadataPanelNode skips locked panels.
			foreach (TreeNode node in _treeView.Nodes)
				CleanupMetadataPanelNode(node);
		}

		private void onButtonUndoAllClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UndoAllPressed, 1);

			// After each group is undone, a group that still shows the modified image keeps Save
			// enabled. Undo restores GroupImage only when none of the group's panels is still
			// dirty.
			var allUndone = true;
			foreach (TreeNode node in _treeView.Nodes)
			{
				Undo(node);
				if (node.ImageIndex == ModifiedGroupImage)
					allUndone = false;
			}
			_buttonSave.Enabled = !allUndone;
		}

		#endregion

		#region Contextmenu event handlers

		private void onContextMenuOpening(object sender, CancelEventArgs e)
		{
			TreeNode targetNode = _treeView.SelectedNode;
			// With no selection, or with a locked panel selected, no menu is shown.
			if (targetNode == null || targetNode.StateImageIndex == LockedState)
			{
				e.Cancel = true;
				return;
			}

			_menuItemProtect.Visible = false;
			_menuItemUnprotect.Visible = false;
			_menuItemProtectGroup.Visible = false;
			_menuItemUnprotectGroup.Visible = false;
			// The separator appears only when some manager is unlocked, the same test that gates
			// the protect items.
			_menuSeparator.Visible = _managerInfos.Any(managerInfo => !managerInfo.IsLocked);
			_menuItemUndo.Visible = false;
			_menuItemApply.Visible = false;
			_menuItemCleanup.Visible = false;

			// For a group, each unlocked panel that can encrypt adds to canProtect when some
			// manager loaded it without error and holds it unencrypted, and to canUnprotect when
			// some such manager holds it encrypted. Example: one panel and two managers, encrypted
			// in only one, gives both true, so both group items appear.
			if (targetNode.Parent == null)
			{
				// Is group/tab container.
				var canProtect = false;
				var canUnprotect = false;
				var canEdit = false;
				var canEncrypt = false;
				foreach (TreeNode node in targetNode.Nodes)
				{
					if (node.StateImageIndex == LockedState)
						continue;
					var panel = node.Tag as MetadataPanelBase;
					if (panel == null)
						continue;
					if (panel.CanEncrypt)
					{
						canEncrypt = true;
						canProtect = canProtect || _managerInfos.Any(
							managerInfo => !managerInfo[panel].HasError && !managerInfo[panel].IsEncrypted);
						canUnprotect = canUnprotect || _managerInfos.Any(
							managerInfo => !managerInfo[panel].HasError && managerInfo[panel].IsEncrypted);
					}
					canEdit = canEdit || panel.CanEdit;
				}

				// A group with no panel that can encrypt or edit shows no menu.
				if (!canEncrypt && !canEdit)
				{
					e.Cancel = true;
					return;
				}

				if (_managerInfos.Any(managerInfo => !managerInfo.IsLocked))
				{
					_menuItemProtectGroup.Visible = canProtect;
					_menuItemUnprotectGroup.Visible = canUnprotect;
				}

				if (!canEdit)
					return;

				// Undo and Apply appear only when the group shows the modified image, that is,
				// when it holds a changed panel.
				_menuItemUndo.Visible = targetNode.ImageIndex == ModifiedGroupImage;
				_menuItemApply.Visible = targetNode.ImageIndex == ModifiedGroupImage;
				_menuItemCleanup.Visible = true;
				return;
			}

			// Is individual tab.
			var panelItem = targetNode.Tag as MetadataPanelBase;
			if (panelItem == null || !panelItem.CanEncrypt && !panelItem.CanEdit)
			{
				e.Cancel = true;
				return;
			}

			// For a single panel both items are visible but enabled by direction: Protect when
			// some unlocked manager holds it unencrypted, Unprotect when some unlocked manager
			// holds it encrypted.
			if (panelItem.CanEncrypt && _managerInfos.Any(managerInfo => !managerInfo.IsLocked))
			{
				_menuItemProtect.Enabled = _managerInfos.Any(
					managerInfo => !managerInfo.IsLocked && !managerInfo[panelItem].IsEncrypted);
				_menuItemUnprotect.Enabled = _managerInfos.Any(
					managerInfo => !managerInfo.IsLocked && managerInfo[panelItem].IsEncrypted);
				_menuItemProtect.Visible = true;
				_menuItemUnprotect.Visible = true;
			}

			if (!panelItem.CanEdit)
				return;

			_menuItemUndo.Visible = targetNode.ImageIndex == ModifiedPanelImage;
			_menuItemApply.Visible = targetNode.ImageIndex == ModifiedPanelImage;
			_menuItemCleanup.Visible = true;
		}

		private void onMenuProtectItemClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ProtectData, 1);

			TreeNode targetNode = _treeView.SelectedNode;
			if (targetNode == null)
				return;
			SetProtection(targetNode, true);
		}

		private void onMenuUnprotectItemClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UnprotectData, 1);

			TreeNode targetNode = _treeView.SelectedNode;
			if (targetNode == null)
				return;
			SetProtection(targetNode, false);
		}

		private void onMenuUnprotectGroupItemClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UnprotectGroupData, 1);

			TreeNode targetNode = _treeView.SelectedNode;
			if (targetNode == null)
				return;
			// Applies SetProtection to each child of the selected group node.
			foreach (TreeNode node in targetNode.Nodes)
				SetProtection(node, false);
		}

		private void onMenuProtectGroupItemClicked(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ProtectGroupData, 1);

			TreeNode targetNode = _treeView.SelectedNode;
			if (targetNode == null)
				return;
			foreach (TreeNode node in targetNode.Nodes)
				SetProtection(node, true);
		}

		private void onCleanupData(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.CleanupData, 1);
			// CleanupMetadataPanelNode handles a null selection and both kinds of node.
			CleanupMetadataPanelNode(_treeView.SelectedNode);
		}

		private void onUndo(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UndoPendingChanges, 1);

			Undo(_treeView.SelectedNode);
			// Save is recomputed from the group images, because Undo may have reset the last
			// modified group.
			UpdateSaveButtonState();
		}

		private void onSave(object sender, EventArgs e)
		{
			StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ApplyPendingChanges, 1);

			// Apply writes only the selected panel, or the unlocked panels of the selected group,
			// but still saves every manager.
			Save(_treeView.SelectedNode);
		}

		#endregion

		/// <summary>
		/// Group nodes clean each unlocked child, and panel nodes are cleaned unless locked. A node
		/// whose Tag is not a panel passes null to Gui.CleanupMetadataPanel.
		/// </summary>
		private static void CleanupMetadataPanelNode(TreeNode node)
		{
			if (node == null)
				return;

			if (node.Parent == null)
			{
				// is tab/group
				foreach (TreeNode panelNode in node.Nodes)
					if (panelNode.StateImageIndex != LockedState)
						Gui.CleanupMetadataPanel(panelNode.Tag as MetadataPanelBase);
				return;
			}

			if (node.StateImageIndex != LockedState)
				Gui.CleanupMetadataPanel(node.Tag as MetadataPanelBase);
		}

		/// <summary>
		/// Loads the metadata of all managers into the panels and
		/// marks the protection state of the panel nodes.
		/// </summary>
		private void InitializePanels()
		{
			// For every panel and every manager, reads the manager's data to record whether it is
			// encrypted. Only the main manager's data goes to InitMetadata; the entries are
			// compared by reference.
			foreach (var group in _groupMap)
			{
				TreeNode groupNode = _treeView.Nodes[group.Key];
				foreach (var panel in group.Value)
				{
					foreach (var managerInfo in _managerInfos)
					{
						try
						{
							AbstractData data = panel.GetRelatedDataFrom(managerInfo.Manager2);
							if (data != null && data.EncryptionNeeded)
								managerInfo[panel].IsEncrypted = true;
							if (managerInfo == _managerInfo)
								panel.InitMetadata(data);
						}
						catch (CryptographicException exception)
						{
							// A CryptographicException locks the whole manager, which removes its
							// protection commands, and marks only this panel as failed for that
							// manager.
							Logger.Debug(exception);
							managerInfo.IsLocked = true;
							managerInfo[panel].HasError = true;
						}
					}

					// State image: locked and disabled when every manager failed to load the
					// panel, protected when every manager holds it encrypted, otherwise none.
					// Example: two managers with the panel encrypted in one gives none. With no
					// managers, All is true for the empty set, so every panel is disabled and
					// locked.
					if (_managerInfos.All(managerInfo => managerInfo[panel].HasError))
					{
						panel.Enabled = false;
						groupNode.Nodes[panel.Name].StateImageIndex = LockedState;
					}
					else if (_managerInfos.All(managerInfo => managerInfo[panel].IsEncrypted))
						groupNode.Nodes[panel.Name].StateImageIndex = ProtectedState;
					else
						groupNode.Nodes[panel.Name].StateImageIndex = NoState;
				}
			}

			// The protection and password toolbar commands need at least one manager that loaded
			// without a cryptographic error.
			bool hasUnlockedManager = _managerInfos.Any(managerInfo => !managerInfo.IsLocked);
			_toolButtonChangePassword.Enabled = hasUnlockedManager;
			_toolButtonProtectAll.Enabled = hasUnlockedManager;
			_toolButtonUnprotectAll.Enabled = hasUnlockedManager;
		}

		/// <summary>
		/// Writes the current panel data into a copy of the metadata and shows it in the viewer.
		/// </summary>
		private void ExportMetadata()
		{
			// Writes the current panel contents into a clone of the main manager, skipping panels
			// that failed to load for it. A failing panel is logged and the remaining panels are
			// still exported.
			MetadataManagerBase exportManager = _managerInfo.Manager2.MakeFunctionalClone();
			foreach (var panelItem in Panels)
				try
				{
					if (_managerInfo[panelItem].HasError)
						continue;
					var result = panelItem.GetMetadata();
					panelItem.SetRelatedDataTo(exportManager, result);
				}
				catch (Exception exception)
				{
					Logger.Error(exception);
				}

			// History entries are copied one at a time, skipping a null history, log or entry. A
			// failure is logged and the export goes on without the rest of them.
			HistoryData history;
			try
			{
				history = _managerInfo.Manager2.GetHistoryData();
				if (history != null)
					if (history.Log != null)
						foreach (var entry in history.Log)
							if (entry != null)
								exportManager.SetHistoryData(entry);
			}
			catch (Exception exception)
			{
				Logger.Error(exception);
			}

			_viewerForm.LoadXml(exportManager.GetUnprotectedXml());
			// Until the viewer reports itself initialised, it is shown and hidden once at -32000,
			// -32000, far off-screen, and then moved back, so the user does not see it appear.
			if (!_viewerForm.IsInitialized)
			{
				Point oldLocation = _viewerForm.Location;
				_viewerForm.Location = new Point(-32000, -32000);
				Application.DoEvents();
				_viewerForm.Show();
				_viewerForm.Hide();
				_viewerForm.Location = oldLocation;
			}
		}

		/// <summary>
		/// Resets panels from the main manager through Gui.UndoMetadataPanel. For a group node
		/// every unlocked child is reset, and the group reverts to GroupImage only when none stays
		/// dirty. For a panel node, the group reverts only when no sibling, the panel itself
		/// included, is dirty.
		/// </summary>
		private void Undo(TreeNode targetNode)
		{
			if (targetNode == null)
				return;

			if (targetNode.Parent == null)
			{
				// Current node is a container node. Undo all sub nodes.
				var isAnyDirty = false;
				foreach (TreeNode node in targetNode.Nodes)
				{
					if (node.StateImageIndex == LockedState)
						continue;
					var panel = node.Tag as MetadataPanelBase;
					if (panel == null)
						continue;
					Gui.UndoMetadataPanel(_managerInfo.Manager2, panel);
					// The state image is recomputed from the stored IsEncrypted flags, which this
					// method leaves as they are.
					node.StateImageIndex = _managerInfos.All(
						managerInfo => managerInfo[panel].IsEncrypted)
						? ProtectedState
						: NoState;
					Gui.UpdateTreeNodeImage(node, PanelImage);
					isAnyDirty = isAnyDirty || panel.IsDataDirty;
				}
				if (!isAnyDirty)
					Gui.UpdateTreeNodeImage(targetNode, GroupImage);
				return;
			}

			if (targetNode.StateImageIndex == LockedState)
				return;

			var panelItem = targetNode.Tag as MetadataPanelBase;
			if (panelItem == null)
				return;

			Gui.UndoMetadataPanel(_managerInfo.Manager2, panelItem);
			targetNode.StateImageIndex = _managerInfos.All(
				managerInfo => managerInfo[panelItem].IsEncrypted)
				? ProtectedState
				: NoState;
			Gui.UpdateTreeNodeImage(targetNode, PanelImage);

			var isSiblingDirty = false;
			foreach (TreeNode node in targetNode.Parent.Nodes)
			{
				var panel = node.Tag as MetadataPanelBase;
				if (panel != null && panel.IsDataDirty)
				{
					isSiblingDirty = true;
					break;
				}
			}
			if (!isSiblingDirty)
				Gui.UpdateTreeNodeImage(targetNode.Parent, GroupImage);
		}

		/// <summary>
		/// Flips the panel's IsEncrypted flag for each manager where it differs and marks that
		/// state dirty, so SetAllPanelData rewrites the encryption setting even when the panel's
		/// data is unchanged. Example: with two managers, one already encrypted, protecting changes
		/// only the other and sets isChanged. If no manager changes, neither the node nor Save is
		/// touched.
		/// </summary>
		private void SetProtection(TreeNode targetNode, bool isProtected)
		{
			var panelItem = targetNode.Tag as MetadataPanelBase;
			if (panelItem == null || !panelItem.CanEncrypt)
				return;

			var isChanged = false;
			foreach (var managerInfo in _managerInfos)
			{
				if (managerInfo[panelItem].IsEncrypted == isProtected)
					continue;
				managerInfo[panelItem].IsEncrypted = isProtected;
				managerInfo[panelItem].IsDirty = true;
				isChanged = true;
			}

			if (!isChanged)
				return;

			targetNode.StateImageIndex = isProtected ? ProtectedState : NoState;
			OnPanelModified(panelItem);
		}

		/// <summary>
		/// Save changes to model.
		/// </summary>
		private bool TrySaveMetadataFile()
		{
			// Full save over every registered panel, used by Save, OK and closing.
			return TrySaveMetadataFile(Panels);
		}

		/// <summary>
		/// Asks the subscribers and the panels whether saving may proceed.
		/// </summary>
		private bool RaiseBeforeMetadataSave(IEnumerable<MetadataPanelBase> panels)
		{
			// A null panel list skips both checks and allows the save. Subscribers run before
			// panels and all share one args object, so a Cancel from any of them stops the rest
			// and the save.
			if (panels == null)
				return true;

			var args = new BeforeMetadataSaveEventArgs(_managerInfos.Select(managerInfo => managerInfo.Manager2));
			OnBeforeMetadataSave(args);
			if (args.Cancel)
				return false;

			foreach (var panel in panels)
			{
				panel.BeforeMetadataSave(this, args);
				if (args.Cancel)
					return false;
			}
			return true;
		}

		private bool TrySaveMetadataFile(IEnumerable<MetadataPanelBase> panels)
		{
			if (!RaiseBeforeMetadataSave(panels))
				return false;

			try
			{
				// Panel data is written into the managers before any Save, and every manager is
				// saved whether or not the given panels touched it.
				SetAllPanelData(panels);

				foreach (var managerInfo in _managerInfos)
				{
					managerInfo.Manager2.Save();
					StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.OutputDataCount, 1);
				}

				// Refreshes images from the panels' dirty flags, so panels outside this save keep
				// their modified marker and keep Save enabled.
				DisableModificationState();
				StatisticsRegistry.SetValue(ToolName, StatisticsPropertyType.RunResult, RunResultType.OK);
			}
			catch (Exception ex)
			{
				// An exception from writing or saving is logged and recorded as a Warning run
				// result instead of being rethrown.
				StatisticsRegistry.SetValue(ToolName, StatisticsPropertyType.RunResult, RunResultType.Warning);
				Logger.Error(ex, "Saving not successful.");
			}
			finally
			{
				// Statistics are released whether or not the save succeeded.
				StatisticsRegistry.ReleaseProperties(ToolName, false, new StatisticsPropertyType[0]);
			}
			// Never fail, such that the window can always be closed.
			return true;
		}

		/// <summary>
		/// Writes each enabled panel into every manager. Disabled panels, including those locked at
		/// load, are skipped but still have their data-dirty flag cleared. With a null list or no
		/// managers nothing happens, and no flags are cleared either.
		/// </summary>
		private void SetAllPanelData(IEnumerable<MetadataPanelBase> panels)
		{
			if (panels == null)
				return;
			if (_managerInfos.Count == 0)
				return;
			foreach (var panel in panels)
			{
				if (panel.Enabled)
				{
					foreach (var managerInfo in _managerInfos)
					{
						var panelState = managerInfo[panel];
						// A manager receives the panel only if it loaded the panel without error
						// and, when the manager is locked, only if the panel is not encrypted in
						// it.
						if (!panelState.HasError
							&& (!managerInfo.IsLocked || !panelState.IsEncrypted))
						{
							// Edited data takes precedence: the panel's current metadata gets
							// EncryptionNeeded set to this manager's flag and is written. Example:
							// stored unencrypted with the flag now true counts one
							// ProtectDataApplied for this manager.
							if (panel.IsDataDirty)
							{
								try
								{
									var metadata = panel.GetMetadata();
									if (metadata != null)
									{
										var wasEncrypted = metadata.EncryptionNeeded;
										metadata.EncryptionNeeded = panelState.IsEncrypted;

										if (!wasEncrypted && metadata.EncryptionNeeded)
											StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ProtectDataApplied, 1);
										else if (wasEncrypted && !metadata.EncryptionNeeded)
											StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UnprotectDataApplied, 1);
									}
									panel.SetRelatedDataTo(managerInfo.Manager2, metadata);
								}
								catch (Exception ex)
								{
									Logger.Error(ex);
								}
							}
							else if (panelState.IsDirty)
							{
								try
								{
									var relatedData = panel.GetRelatedDataFrom(managerInfo.Manager2);
									if (relatedData != null)
									{
										var wasEncrypted = relatedData.EncryptionNeeded;
										relatedData.EncryptionNeeded = panelState.IsEncrypted;

										if (!wasEncrypted && relatedData.EncryptionNeeded)
											StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ProtectDataApplied, 1);
										else if (wasEncrypted && !relatedData.EncryptionNeeded)
											StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.UnprotectDataApplied, 1);
									}
									panel.SetRelatedDataTo(managerInfo.Manager2, relatedData);
								}
								catch (Exception ex)
								{
									Logger.Error(ex);
								}
							}
						}
						// The per-manager dirty flag is cleared for every manager, including those
						// skipped above, so a skipped toggle is not attempted again on the next
						// save.
						panelState.IsDirty = false;
					}
				}
				panel.IsDataDirty = false;
			}
		}

		#region helper

		private void UpdateSaveButtonState()
		{
			// Save stays enabled while any group node shows the modified image.
			_buttonSave.Enabled = _treeView.Nodes.Cast<TreeNode>()
				.Any(folderNode => folderNode.ImageIndex == ModifiedGroupImage);
		}

		private void DisableModificationState()
		{
			// Recomputes every node's image from IsDataDirty. A panel that is still dirty keeps
			// ModifiedPanelImage and its group keeps ModifiedGroupImage, and Save stays enabled
			// only if some group keeps a modified panel.
			var hasModifications = false;
			foreach (TreeNode groupNode in _treeView.Nodes)
			{
				var isUnmodifiedTab = true;
				foreach (TreeNode panelNode in groupNode.Nodes)
				{
					// Get the panel.
					MetadataPanelBase panel = panelNode.Tag as MetadataPanelBase;
					if (panel == null)
						continue;
					if (!panel.IsDataDirty)
						Gui.UpdateTreeNodeImage(panelNode, PanelImage);
					else
					{
						isUnmodifiedTab = false;
						Gui.UpdateTreeNodeImage(panelNode, ModifiedPanelImage);
					}
				}
				Gui.UpdateTreeNodeImage(groupNode, isUnmodifiedTab
					? GroupImage
					: ModifiedGroupImage);
				hasModifications = hasModifications || !isUnmodifiedTab;
			}
			_buttonSave.Enabled = hasModifications;
		}
		#endregion

		/// <summary>
		/// Collects the unlocked panels of a group node, or the single panel of an unlocked panel
		/// node, and saves just those. A locked panel node, or one without a panel, does nothing.
		/// </summary>
		private void Save(TreeNode targetNode)
		{
			if (targetNode == null)
				return;

			var panels = new List<MetadataPanelBase>();
			if (targetNode.Parent == null)
			{
				// Is group/tab container.
				foreach (TreeNode node in targetNode.Nodes)
				{
					if (node.StateImageIndex == LockedState)
						continue;
					var panel = node.Tag as MetadataPanelBase;
					if (panel == null)
						continue;
					panels.Add(panel);
				}
			}
			else
			{
				// Is individual tab.
				if (targetNode.StateImageIndex == LockedState)
					return;

				var panel = targetNode.Tag as MetadataPanelBase;
				if (panel == null)
					return;

				panels.Add(panel);
			}

			if (TrySaveMetadataFile(panels))
				MessageBox.Show(
					this,
					Resources.ResourceText62383,
					Resources.ResourceText63142,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Enable button to save data and mark the panel as modified.
		/// </summary>
		/// <remarks>
		/// Changed data is cached temorarily and not saved to model until clicked save.
		/// </remarks>
		/// <param name="eventSource">Modified panel, may be <see langword="null"/>.</param>
		private void OnPanelModified(MetadataPanelBase eventSource)
		{
			// Null only enables Save, as after a password change. Otherwise the panel is marked
			// dirty for every manager and its node and group get the modified images. A panel not
			// registered through AddPanel gets no image change.
			if (!_buttonSave.Enabled)
				_buttonSave.Enabled = true;

			if (eventSource == null)
				return;

			foreach (var managerInfo in _managerInfos)
				managerInfo[eventSource].IsDirty = true;

			TreeNode objectNode;
			if (!_panelTypes.TryGetValue(eventSource, out objectNode) || objectNode == null)
				return;

			Gui.UpdateTreeNodeImage(objectNode, ModifiedPanelImage);
			// Also update group node to mark it as containing at least one modified item.
			if (objectNode.Parent != null)
				Gui.UpdateTreeNodeImage(objectNode.Parent, ModifiedGroupImage);
		}

		/// <summary>
		/// With a control, selects that panel within the group key; without one, selects only the
		/// group.
		/// </summary>
		private void setHelptext(string key, Control control)
		{
			if (control != null)
			{
				_hidePanelsControl.SelectGroupPanel(key, control);
				return;
			}

			_hidePanelsControl.SelectGroup(key);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_panelTypes.Clear();
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
				// The viewer form and the help provider are not created with components, so they
				// are disposed here explicitly.
				if (_viewerForm != null)
				{
					_viewerForm.Dispose();
					_viewerForm = null;
				}
				if (_smartHelpProvider != null)
				{
					_smartHelpProvider.Dispose();
					_smartHelpProvider = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Designer

		/// <summary>
		/// Controls built in InitializeComponent; those created with components are disposed
		/// through it.
		/// </summary>
		private IContainer components;
		private SplitContainer _splitContainer;
		private TreeView _treeView;
		private Panel _panelButtons;
		private Button _buttonSave;
		private Button _buttonOk;
		private Button _buttonCancel;
		private Header _header;
		private HidePanelsControl _hidePanelsControl;
		private ImageList _stateImageList;
		private ImageList _imageList;
		private ContextMenuStrip _contextMenu;
		private ToolStripMenuItem _menuItemProtectGroup;
		private ToolStripMenuItem _menuItemUnprotectGroup;
		private ToolStripMenuItem _menuItemProtect;
		private ToolStripMenuItem _menuItemUnprotect;
		private ToolStrip _toolStrip;
		private ToolStripButton _toolButtonPreview;
		private ToolStripSeparator _toolSeparatorPreview;
		private ToolStripButton _toolButtonPrintPreview;
		private ToolStripButton _toolButtonSaveAs;
		private ToolStripSeparator _toolSeparatorProtection;
		private ToolStripButton _toolButtonChangePassword;
		private Button _buttonHelp;
		private ToolStripButton _toolButtonProtectAll;
		private ToolStripButton _toolButtonUnprotectAll;
		private ToolStripSeparator _menuSeparator;
		private ToolStripMenuItem _menuItemCleanup;
		private ToolStripMenuItem _menuItemUndo;
		private ToolStripSeparator _toolSeparatorCleanup;
		private ToolStripButton _toolButtonCleanupAll;
		private ToolStripButton _toolButtonUndoAll;
		private ToolStripMenuItem _menuItemApply;
		private SmartHelpProvider _smartHelpProvider;

		/// <summary>
		/// Builds the layout and wires the event handlers. The image keys of _imageList and
		/// _stateImageList are set in index order, the indices the image constants refer to.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(MetadataEditorForm));
			_splitContainer = new SplitContainer();
			_treeView = new TreeView();
			_contextMenu = new ContextMenuStrip(components);
			_menuItemProtect = new ToolStripMenuItem();
			_menuItemUnprotect = new ToolStripMenuItem();
			_menuItemProtectGroup = new ToolStripMenuItem();
			_menuItemUnprotectGroup = new ToolStripMenuItem();
			_menuSeparator = new ToolStripSeparator();
			_menuItemCleanup = new ToolStripMenuItem();
			_menuItemUndo = new ToolStripMenuItem();
			_menuItemApply = new ToolStripMenuItem();
			_imageList = new ImageList(components);
			_stateImageList = new ImageList(components);
			_hidePanelsControl = new HidePanelsControl();
			_header = new Header();
			_panelButtons = new Panel();
			_buttonHelp = new Button();
			_buttonSave = new Button();
			_buttonOk = new Button();
			_buttonCancel = new Button();
			_smartHelpProvider = new SmartHelpProvider();
			_toolStrip = new ToolStrip();
			_toolButtonSaveAs = new ToolStripButton();
			_toolButtonPreview = new ToolStripButton();
			_toolSeparatorPreview = new ToolStripSeparator();
			_toolButtonPrintPreview = new ToolStripButton();
			_toolSeparatorProtection = new ToolStripSeparator();
			_toolButtonProtectAll = new ToolStripButton();
			_toolButtonUnprotectAll = new ToolStripButton();
			_toolButtonChangePassword = new ToolStripButton();
			_toolSeparatorCleanup = new ToolStripSeparator();
			_toolButtonCleanupAll = new ToolStripButton();
			_toolButtonUndoAll = new ToolStripButton();
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			_contextMenu.SuspendLayout();
			_hidePanelsControl.SuspendLayout();
			_panelButtons.SuspendLayout();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// _splitContainer
			// 
			resources.ApplyResources(_splitContainer, StringLookup.Decrypt("", 59248));
			_splitContainer.Name = StringLookup.Decrypt("", 59248);
			_splitContainer.Panel1.Controls.Add(_treeView);
			resources.ApplyResources(_splitContainer.Panel1, StringLookup.Decrypt("", 61112));
			_splitContainer.Panel2.Controls.Add(_hidePanelsControl);
			resources.ApplyResources(_splitContainer.Panel2, StringLookup.Decrypt("", 63281));
			// 
			// _treeView
			// 
			_treeView.ContextMenuStrip = _contextMenu;
			resources.ApplyResources(_treeView, StringLookup.Decrypt("", 62003));
			_treeView.FullRowSelect = true;
			_treeView.HideSelection = false;
			_treeView.ImageList = _imageList;
			_treeView.Name = StringLookup.Decrypt("", 62003);
			_treeView.StateImageList = _stateImageList;
			_treeView.MouseClick += onTreeViewMouseClick;
			// 
			// _contextMenu
			// 
			_contextMenu.Items.AddRange(new ToolStripItem[]
			{
				_menuItemProtect,
				_menuItemUnprotect,
				_menuItemProtectGroup,
				_menuItemUnprotectGroup,
				_menuSeparator,
				_menuItemCleanup,
				_menuItemUndo,
				_menuItemApply
			});
			_contextMenu.Name = StringLookup.Decrypt("", 61455);
			resources.ApplyResources(_contextMenu, StringLookup.Decrypt("", 61455));
			_contextMenu.Opening += onContextMenuOpening;
			// 
			// _menuItemProtect
			// 
			resources.ApplyResources(_menuItemProtect, StringLookup.Decrypt("", 62721));
			_menuItemProtect.Name = StringLookup.Decrypt("", 62721);
			_menuItemProtect.Click += onMenuProtectItemClicked;
			// 
			// _menuItemUnprotect
			// 
			resources.ApplyResources(_menuItemUnprotect, StringLookup.Decrypt("", 63146));
			_menuItemUnprotect.Name = StringLookup.Decrypt("", 63146);
			_menuItemUnprotect.Click += onMenuUnprotectItemClicked;
			// 
			// _menuItemProtectGroup
			// 
			resources.ApplyResources(_menuItemProtectGroup, StringLookup.Decrypt("", 57824));
			_menuItemProtectGroup.Name = StringLookup.Decrypt("", 57824);
			_menuItemProtectGroup.Click += onMenuProtectGroupItemClicked;
			// 
			// _menuItemUnprotectGroup
			// 
			resources.ApplyResources(_menuItemUnprotectGroup, StringLookup.Decrypt("", 61346));
			_menuItemUnprotectGroup.Name = StringLookup.Decrypt("", 61346);
			_menuItemUnprotectGroup.Click += onMenuUnprotectGroupItemClicked;
			// 
			// _menuSeparator
			// 
			_menuSeparator.Name = StringLookup.Decrypt("", 59031);
			resources.ApplyResources(_menuSeparator, StringLookup.Decrypt("", 59031));
			// 
			// _menuItemCleanup
			// 
			resources.ApplyResources(_menuItemCleanup, StringLookup.Decrypt("", 58088));
			_menuItemCleanup.Name = StringLookup.Decrypt("", 58088);
			_menuItemCleanup.Click += onCleanupData;
			// 
			// _menuItemUndo
			// 
			resources.ApplyResources(_menuItemUndo, StringLookup.Decrypt("", 59880));
			_menuItemUndo.Name = StringLookup.Decrypt("", 59880);
			_menuItemUndo.Click += onUndo;
			// 
			// _menuItemApply
			// 
			resources.ApplyResources(_menuItemApply, StringLookup.Decrypt("", 58541));
			_menuItemApply.Name = StringLookup.Decrypt("", 58541);
			_menuItemApply.Click += onSave;
			// 
			// _imageList
			// 
			_imageList.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.Decrypt("", 62366));
			_imageList.TransparentColor = Color.Transparent;
			_imageList.Images.SetKeyName(0, StringLookup.Decrypt("", 60245));
			_imageList.Images.SetKeyName(1, StringLookup.Decrypt("", 57933));
			_imageList.Images.SetKeyName(2, StringLookup.Decrypt("", 62825));
			_imageList.Images.SetKeyName(3, StringLookup.Decrypt("", 61552));
			_imageList.Images.SetKeyName(4, StringLookup.Decrypt("", 62245));
			_imageList.Images.SetKeyName(5, StringLookup.Decrypt("", 58280));
			// 
			// _stateImageList
			// 
			_stateImageList.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.Decrypt("", 58700));
			_stateImageList.TransparentColor = Color.Transparent;
			_stateImageList.Images.SetKeyName(0, StringLookup.Decrypt("", 62104));
			_stateImageList.Images.SetKeyName(1, StringLookup.Decrypt("", 62096));
			_stateImageList.Images.SetKeyName(2, StringLookup.Decrypt("", 63611));
			// 
			// _hidePanelsControl
			// 
			resources.ApplyResources(_hidePanelsControl, StringLookup.Decrypt("", 58431));
			_hidePanelsControl.BackColor = Color.White;
			_hidePanelsControl.Controls.Add(_header);
			_hidePanelsControl.Header = _header;
			_hidePanelsControl.Name = StringLookup.Decrypt("", 58431);
			// 
			// _header
			// 
			_header.BackColor = Color.FromArgb(0, 106, 52);
			resources.ApplyResources(_header, StringLookup.Decrypt("", 59901));
			_header.Name = StringLookup.Decrypt("", 59901);
			// 
			// _panelButtons
			// 
			_panelButtons.Controls.Add(_buttonHelp);
			_panelButtons.Controls.Add(_buttonSave);
			_panelButtons.Controls.Add(_buttonOk);
			_panelButtons.Controls.Add(_buttonCancel);
			resources.ApplyResources(_panelButtons, StringLookup.Decrypt("", 59406));
			_panelButtons.Name = StringLookup.Decrypt("", 59406);
			// 
			// _buttonHelp
			// 
			resources.ApplyResources(_buttonHelp, StringLookup.Decrypt("", 60238));
			_smartHelpProvider.SetHelpString(_buttonHelp, resources.GetString(StringLookup.Decrypt("", 63232)));
			_buttonHelp.Name = StringLookup.Decrypt("", 60238);
			_buttonHelp.UseVisualStyleBackColor = true;
			_buttonHelp.Click += onButtonHelpClicked;
			// 
			// _buttonSave
			// 
			resources.ApplyResources(_buttonSave, StringLookup.Decrypt("", 57936));
			_smartHelpProvider.SetHelpString(_buttonSave, resources.GetString(StringLookup.Decrypt("", 60748)));
			_buttonSave.Name = StringLookup.Decrypt("", 57936);
			_buttonSave.UseVisualStyleBackColor = true;
			_buttonSave.EnabledChanged += onEnabledChangedSave;
			_buttonSave.Click += onButtonSaveClicked;
			// 
			// _buttonOk
			// 
			resources.ApplyResources(_buttonOk, StringLookup.Decrypt("", 57418));
			_smartHelpProvider.SetHelpKeyword(_buttonOk, Resources.ResourceString06);
			_smartHelpProvider.SetHelpString(_buttonOk, resources.GetString(StringLookup.Decrypt("", 59225)));
			_buttonOk.Name = StringLookup.Decrypt("", 57418);
			_buttonOk.UseVisualStyleBackColor = true;
			_buttonOk.Click += onButtonCloseClicked;
			// 
			// _buttonCancel
			// 
			resources.ApplyResources(_buttonCancel, StringLookup.Decrypt("", 60624));
			_buttonCancel.DialogResult = DialogResult.Cancel;
			_smartHelpProvider.SetHelpString(_buttonCancel, resources.GetString(StringLookup.Decrypt("", 62263)));
			_buttonCancel.Name = StringLookup.Decrypt("", 60624);
			_buttonCancel.UseVisualStyleBackColor = true;
			_buttonCancel.Click += onButtonCancelClicked;
			// 
			// _toolStrip
			// 
			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip.ImageScalingSize = new Size(32, 32);
			_toolStrip.Items.AddRange(new ToolStripItem[]
			{
				_toolButtonSaveAs,
				_toolButtonPreview,
				_toolSeparatorPreview,
				_toolButtonPrintPreview,
				_toolSeparatorProtection,
				_toolButtonProtectAll,
				_toolButtonUnprotectAll,
				_toolButtonChangePassword,
				_toolSeparatorCleanup,
				_toolButtonCleanupAll,
				_toolButtonUndoAll
			});
			resources.ApplyResources(_toolStrip, StringLookup.Decrypt("", 60527));
			_toolStrip.Name = StringLookup.Decrypt("", 60527);
			_toolStrip.RenderMode = ToolStripRenderMode.System;
			// 
			// _toolButtonSaveAs
			// 
			_toolButtonSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonSaveAs, StringLookup.Decrypt("", 58958));
			_toolButtonSaveAs.Name = StringLookup.Decrypt("", 58958);
			_toolButtonSaveAs.Click += onButtonSaveAsClicked;
			// 
			// _toolButtonPreview
			// 
			_toolButtonPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonPreview, StringLookup.Decrypt("", 62084));
			_toolButtonPreview.Name = StringLookup.Decrypt("", 62084);
			_toolButtonPreview.Click += onButtonPreviewMetadataViewerClicked;
			// 
			// _toolSeparatorPreview
			// 
			_toolSeparatorPreview.Name = StringLookup.Decrypt("", 58924);
			resources.ApplyResources(_toolSeparatorPreview, StringLookup.Decrypt("", 58924));
			// 
			// _toolButtonPrintPreview
			// 
			_toolButtonPrintPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonPrintPreview, StringLookup.Decrypt("", 62781));
			_toolButtonPrintPreview.Name = StringLookup.Decrypt("", 62781);
			_toolButtonPrintPreview.Click += onButtonPrintPreviewClicked;
			// 
			// _toolSeparatorProtection
			// 
			_toolSeparatorProtection.Name = StringLookup.Decrypt("", 61488);
			resources.ApplyResources(_toolSeparatorProtection, StringLookup.Decrypt("", 61488));
			// 
			// _toolButtonProtectAll
			// 
			_toolButtonProtectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonProtectAll, StringLookup.Decrypt("", 60874));
			_toolButtonProtectAll.Name = StringLookup.Decrypt("", 60874);
			_toolButtonProtectAll.Click += onButtonProtectAllClicked;
			// 
			// _toolButtonUnprotectAll
			// 
			_toolButtonUnprotectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonUnprotectAll, StringLookup.Decrypt("", 63236));
			_toolButtonUnprotectAll.Name = StringLookup.Decrypt("", 63236);
			_toolButtonUnprotectAll.Click += onButtonUnprotectAllClicked;
			// 
			// _toolButtonChangePassword
			// 
			_toolButtonChangePassword.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonChangePassword, StringLookup.Decrypt("", 61682));
			_toolButtonChangePassword.Name = StringLookup.Decrypt("", 61682);
			_toolButtonChangePassword.Click += onButtonChangePasswordClicked;
			// 
			// _toolSeparatorCleanup
			// 
			_toolSeparatorCleanup.Name = StringLookup.Decrypt("", 58943);
			resources.ApplyResources(_toolSeparatorCleanup, StringLookup.Decrypt("", 58943));
			// 
			// _toolButtonCleanupAll
			// 
			_toolButtonCleanupAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonCleanupAll, StringLookup.Decrypt("", 60095));
			_toolButtonCleanupAll.Name = StringLookup.Decrypt("", 60095);
			_toolButtonCleanupAll.Click += onButtonCleanupAllClicked;
			// 
			// _toolButtonUndoAll
			// 
			_toolButtonUndoAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_toolButtonUndoAll, StringLookup.Decrypt("", 58179));
			_toolButtonUndoAll.Name = StringLookup.Decrypt("", 58179);
			_toolButtonUndoAll.Click += onButtonUndoAllClicked;
			// 
			// MetadataEditorForm
			// 
			resources.ApplyResources(this, StringLookup.Decrypt("", 60922));
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _buttonCancel;
			Controls.Add(_splitContainer);
			Controls.Add(_panelButtons);
			Controls.Add(_toolStrip);
			HelpButton = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = StringLookup.Decrypt("", 61906);
			ShowInTaskbar = false;
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.ResumeLayout(false);
			_contextMenu.ResumeLayout(false);
			_hidePanelsControl.ResumeLayout(false);
			_panelButtons.ResumeLayout(false);
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		/// <summary>
		/// Protection and modification state of a panel for one metadata manager.
		/// </summary>
		private class PanelState
		{
			/// <summary>
			/// Set at load or by SetProtection; decides this manager's EncryptionNeeded the next
			/// time the panel is written.
			/// </summary>
			public bool IsEncrypted { get; set; }

			/// <summary>
			/// Set when the panel failed to load for this manager; such a panel is neither written
			/// nor exported for it.
			/// </summary>
			public bool HasError { get; set; }

			/// <summary>
			/// Set by edits and protection toggles; SetAllPanelData clears it for every manager.
			/// </summary>
			public bool IsDirty { get; set; }
		}

		/// <summary>
		/// A metadata manager together with the states of all panels for it.
		/// </summary>
		private class ManagerInfo
		{
			/// <summary>
			/// Per-panel state for this manager, created on first access through the indexer.
			/// </summary>
			private readonly Dictionary<MetadataPanelBase, PanelState>
				_panelStates = new Dictionary<MetadataPanelBase, PanelState>();

			public ManagerInfo(MetadataManagerBase manager)
			{
				if (manager == null)
					throw new ArgumentNullException(StringLookup.Decrypt("", 62531));
				Manager2 = manager;
			}

			public MetadataManagerBase Manager2 { get; private set; }

			/// <summary>
			/// Never returns null: a panel seen for the first time gets a new state with every flag
			/// false, so callers can read and set flags without checks.
			/// </summary>
			public PanelState this[MetadataPanelBase panel]
			{
				get
				{
					PanelState state;
					if (!_panelStates.TryGetValue(panel, out state))
						_panelStates[panel] = state = new PanelState();
					return state;
				}
			}

			/// <summary>
			/// Set when reading any panel for this manager threw a CryptographicException. A locked
			/// manager receives only unencrypted panels, and protection commands that test for an
			/// unlocked manager leave it out.
			/// </summary>
			public bool IsLocked { get; set; }

			/// <summary>
			/// Equality follows the wrapped manager, whether the other object is a ManagerInfo or a
			/// manager itself. GetHashCode uses the manager's hash so that HashSet lookups agree
			/// with this.
			/// </summary>
			public override bool Equals(object obj)
			{
				var other = obj as ManagerInfo;
				object target = other != null ? other.Manager2 : obj;
				if (ReferenceEquals(Manager2, target))
					return true;
				return Equals(Manager2, target);
			}

			public override int GetHashCode()
			{
				if (Manager2 != null)
					return Manager2.GetHashCode();
				return 0;
			}

			public override string ToString()
			{
				// Displays the wrapped manager's item name.
				return Manager2.ItemName;
			}
		}
	}
}
