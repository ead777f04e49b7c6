/*
 * Hosts an editor where metadata panels from a plugin assembly are arranged into named groups in a
 * two-level tree and saved as templates through TemplatesStorage. Initialize picks the plugin
 * assembly and fills the list of its panel types, then applies either a stored template or default
 * settings. AddPanel puts each panel into the tree, the HidePanelsControl view and the
 * panel-to-node map, and removes its type from the list offered by Load Panels; _DisposePanel
 * undoes those steps. Any edit, move or panel change enables the Apply button, which serves as the
 * unsaved-changes flag for the close and New/Open prompts. Saving walks the tree in display order
 * and serializes each panel's data into the template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.Utils;
using MetadataEditor.UI.Controls;
using MetadataEditor.UI.Dialogs;
using System.Drawing;
using MetadataEditor.UI.Properties;
using MetadataEditor.Common.UI;
using System.Reflection;
using IxdaVan;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;


namespace MetadataEditor.UI.Forms
{
    public partial class CustomizerMetadataEditorForm : Form, IMetadataEditor
    {
        public const string _NAME = "CustomizerMetadataEditorForm";

        string _MetadataFileName;
        /// <summary>
        /// Set while the tree selection is changed on behalf of HidePanelsControl, so that
        /// _tvPanels_AfterSelect does not call back into that control.
        /// </summary>
        bool _bChangingNodeSelection;
        bool _bModified;

        TemplatesStorage _TlStorage;
        MetadataAssembly _Assembly;
        /// <summary>
        /// Maps each MetadataPanelBase to its TreeNode so panel events can update that node's
        /// image; entries are added in AddPanel and removed in _DisposePanel.
        /// </summary>
        readonly Hashtable _TTlPanelNode;
        /// <summary>
        /// Panel types that are not in the tree and can still be added through Load Panels, keyed
        /// by type full name.
        /// </summary>
        readonly SortedList<string, PanelSettings> _SlCommonPanelSettings;
        /// <summary>
        /// Every panel type the plugin assembly reports, keyed by type full name; _DisposePanel
        /// takes entries from here to return a type to _SlCommonPanelSettings.
        /// </summary>
        readonly SortedList<string, PanelSettings> _SlAssemblyPanelSettings;

        IContainer components;
        SplitContainer _SplitContainer;
        TreeView _tvPanels;
        Panel _ButtonsPanel;
        Button _BtnApply;
        Button _BtnOk;
        Button _BtnCancel;
        Header _Header;
        HidePanelsControl _HidePanelsControl;
        HelpProvider _SmartHelper;
        ImageList _ImageList;
        ContextMenuStrip _MnuStrp;
        ToolStripMenuItem _MiRemove;
        ToolStripMenuItem _MiAdd;
        ToolStripMenuItem _MiLoadPanels;
        ToolStripMenuItem _MiAssignNode;
        ToolStripSeparator _MiSeparator;
        ToolStripButton _BtnNew;
        ToolStripButton _BtnOpen;
        ToolStripSeparator _ToolSeparator;
        ToolStripButton _BtnSave;
        ToolStripButton _BtnSaveAs;
        ToolStrip _ToolStrip;
        Button _BtnHelp;
        ToolStripMenuItem _MiClean;

        #region Constructors

        /// <summary>
        /// Sets up empty panel lists and hooks the selection events of the tree and of
        /// HidePanelsControl. Because the assembly list is still empty here,
        /// _ResetAdditionalMetadataPanel leaves the available list empty.
        /// </summary>
        public CustomizerMetadataEditorForm()
        {
            InitializeComponent();

            _TlStorage = new TemplatesStorage();
            _Assembly = null;
            _bModified = false;

            _SlCommonPanelSettings =
                new SortedList<string, PanelSettings>();
            _SlAssemblyPanelSettings =
                new SortedList<string, PanelSettings>();

            _TTlPanelNode =
                new Hashtable();
            _ResetAdditionalMetadataPanel();
            _tvPanels.AfterSelect += new TreeViewEventHandler(
                _tvPanels_AfterSelect);
            _HidePanelsControl.PanelSelected += new EventHandler<HidingPanelEventArgs>(
                _HidePanelsControl_PanelSelected);
        }

        #endregion

        #region Props

        /// <summary>
        /// Setting the name also updates the window title; a null name shows a fallback resource
        /// text in place of the name, and _MiSave_Click treats null as never saved.
        /// </summary>
        public string MetadataFileName {
            get
            {
                return _MetadataFileName;
            }
            set
            {
                _MetadataFileName = value;
                Text = Resources.ResourceText60572 +
                       (_MetadataFileName ?? Resources.ResourceText59789);
            }
        }
        #endregion

        #region IMetadataEditor Members

        public HelpProvider Helper {
            get
            {
                return _SmartHelper;
            }
        }

        /// <summary>
        /// Chooses the plugin assembly whose name equals standardName plus a fixed suffix, ignoring
        /// case; if none matches, _Assembly stays null and default settings are loaded for a null
        /// assembly. A template of the given name is loaded when storage already lists it;
        /// otherwise the defaults are used, but the title and later saves still use templateName.
        /// </summary>
        public void Initialize(string standardName, string templateName)
        {
            _TlStorage = new TemplatesStorage(standardName);
            standardName = standardName +
                StringLookup.Decrypt("", 58667);

            _Assembly = null;

            foreach(var assemblyDefinition in AddInManager.GetMetadataPluginsAssemblies())
            {
                if(string.Equals(standardName, assemblyDefinition.AssemblyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    _Assembly = assemblyDefinition;
                    break;
                }
            }

            var metadataEditorInitSettings = _TlStorage.GetTemplatesNames().Contains(templateName) ? 
                _TlStorage.LoadTemplate(templateName) : 
                MetadataEditorCreator.LoadDefaultSettings(_Assembly);

            // Rebuilt on every Initialize; SortedList.Add throws if two panel settings share the
            // same type name.
            _SlAssemblyPanelSettings.Clear();

            foreach(PanelSettings panelSettings in AddInManager.GetMetadataPanels(_Assembly))
            {
                _SlAssemblyPanelSettings.Add(panelSettings.Type,
                                             panelSettings);
            }

            _SetMetadataEditorInitSettings(metadataEditorInitSettings);

            MetadataFileName = templateName;
        }

        public void AddPanel(string groupName,
                             MetadataPanelBase panel)
        {
            this.AddPanel(groupName, groupName, panel);
        }

        /// <summary>
        /// Creates the group node on first use of groupKey, so later panels with the same key go
        /// under it. The panel node is keyed by panel.Name, which _HidePanelsControl_PanelSelected
        /// relies on to find it again.
        /// </summary>
        public void AddPanel(string groupKey, string groupName,
                             MetadataPanelBase panel)
        {
            if(!_tvPanels.Nodes.ContainsKey(groupKey))
            {
                var groupNode = _tvPanels.Nodes.Add(groupKey, groupName);

                Gui.UpdateTreeNodeImage(groupNode, 3);
            }

            var node = _tvPanels.Nodes[groupKey].Nodes.Add(panel.Name, panel.Text);

            node.Tag = panel;
            Gui.UpdateTreeNodeImage(node, 4);

            // A panel that fails to take its default data is logged and still added.
            try
            {
                panel.SetMetadata(panel.DefaultData);
            }
            catch(Exception exc)
            {
                Logger.Error(exc);
            }

            panel.MetadataChanged +=
                new EventHandler<MetadataChangedEventArgs>(
                    OnPanel_MetadataChanged);

            _HidePanelsControl.AddPanel(groupKey, panel.Name, panel);

            // The type leaves the available list, so Load Panels no longer offers a type already
            // in the tree.
            if(_SlCommonPanelSettings.ContainsKey(panel.GetType().FullName))
            {
                _SlCommonPanelSettings.Remove(panel.GetType().FullName);
            }
            this._TTlPanelNode[panel] = node;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// base.OnClosing runs first and the prompt only appears when Apply is enabled. Yes saves
        /// and reports OK, No reports Cancel, and Cancel keeps the form open. Yes reports OK even
        /// if the save fails or Save As is dismissed.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if(_BtnApply.Enabled)
            {
                DialogResult result =
                    MessageBox.Show(this,
                                    Resources.ResourceText58496,
                                    Resources.ResourceText58031,
                                    MessageBoxButtons.YesNoCancel,
                                    MessageBoxIcon.Warning);
                if(result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if(result == DialogResult.Yes)
                {
                    _MiSave_Click(this, e);
                    DialogResult = DialogResult.OK;
                }
                else if(result == DialogResult.No)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        #endregion

        #region Private Members

        #region Event Handlers

        void _ApplyBtn_Click(object sender, EventArgs e)
        {
            _MiSave_Click(sender, e);
        }

        /// <summary>
        /// Close still passes through OnClosing, so with unsaved changes a No answer there replaces
        /// this OK with Cancel.
        /// </summary>
        void _OkBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        void _CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        void _HelpBtn_Click(object sender, EventArgs e)
        {
            HelpService.Instance.ShowHelpTopicById(this, 16641);
        }

        /// <summary>
        /// An enabled Apply button is the form's only record of unsaved changes; saving and New
        /// disable it again.
        /// </summary>
        void _DoShowApplyBtn()
        {
            if(!_BtnApply.Enabled)
            {
                _BtnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Marks the panel's node with image 2 and its group with image 5, the same indices label
        /// edits use and that _DoSaveMetadataFile resets to 4 and 3. Panels not in the map still
        /// enable Apply.
        /// </summary>
        private void OnPanel_MetadataChanged(object sender,
                                             MetadataChangedEventArgs e)
        {
            var panel = e.Panel;
            if(panel != null)
            {
                var node = this._TTlPanelNode[e.Panel] as TreeNode;
                if(node != null)
                {
                    Gui.UpdateTreeNodeImage(node, 2);
                    if(node.Parent != null)
                    {
                        Gui.UpdateTreeNodeImage(node.Parent, 5);
                    }
                }
            }
            this._DoShowApplyBtn();
        }

        /// <summary>
        /// SecondaryText is matched against top-level group keys and PrimaryText against panel keys
        /// in that group only. The flag keeps the resulting AfterSelect from selecting the panel in
        /// HidePanelsControl again.
        /// </summary>
        private void _HidePanelsControl_PanelSelected(object sender,
                                                      HidingPanelEventArgs
                                                          e)
        {
            var nodes = _tvPanels.Nodes.Find(e.SecondaryText, false);
            if(nodes.Length > 0)
            {
                var nodesb = nodes[0].Nodes.Find(e.PrimaryText, false);
                if(nodesb.Length > 0 &&
                   _tvPanels.SelectedNode != nodesb[0])
                {
                    this._bChangingNodeSelection = true;
                    _tvPanels.SelectedNode = nodesb[0];
                    this._bChangingNodeSelection = false;
                    nodesb[0].EnsureVisible();
                }
            }
        }

        private void _SelectPanelGroupOrPanel(string groupName, Control panel)
        {
            if(panel != null)
            {
                _HidePanelsControl.SelectGroupPanel(groupName, panel);
            }
            else
            {
                _HidePanelsControl.SelectGroup(groupName);
            }
        }

        /// <summary>
        /// Builds the header from the node's ancestors, outermost first: a panel "P" under group
        /// "G" gives "G", the separator, then "P". HidePanelsControl is told about the group at the
        /// root node; for a group node Tag is null, so the whole group is selected, and for a panel
        /// node its own control is passed.
        /// </summary>
        private void _tvPanels_AfterSelect(object sender,
                                           TreeViewEventArgs e)
        {
            if(this._bChangingNodeSelection)
            {
                return;
            }

            var selectedNode = e.Node;
            var control = selectedNode.Tag as Control;
            if(selectedNode.Parent == null)
            {
                _SelectPanelGroupOrPanel(selectedNode.Name, control);
            }
            if(control != null)
            {
                // Copies the node caption to the panel so a renamed node also renames its panel.
                control.Text = selectedNode.Text;
            }
            var nodeTitle = selectedNode.Text;
            while(selectedNode.Parent != null)
            {
                selectedNode = selectedNode.Parent;
                nodeTitle = selectedNode.Text + StringLookup.Decrypt("", 63417) +
                            nodeTitle;
                if(selectedNode.Parent == null)
                {
                    _SelectPanelGroupOrPanel(selectedNode.Name, control);
                }
            }

            _Header.Text = nodeTitle;
        }

        /// <summary>
        /// Right-click selects the node under the cursor so the context menu acts on it; clicking
        /// empty space clears the selection, and _MnuStrp_Opening then leaves only Add enabled.
        /// </summary>
        private void _tvPanels_MouseClick(object sender,
                                          MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                _tvPanels.SelectedNode = _tvPanels.GetNodeAt(e.Location);
            }
        }

        /// <summary>
        /// e.Label is null when editing ends without a change. The new caption is written to the
        /// node before calling _tvPanels_AfterSelect, because the tree applies the label only after
        /// this handler returns, and the header and panel text would otherwise show the old
        /// caption.
        /// </summary>
        private void _tvPanels_AfterLabelEdit(object sender,
                                              NodeLabelEditEventArgs e)
        {
            if(e.CancelEdit)
            {
                return;
            }

            var nodeName = e.Label;
            if(nodeName == null)
            {
                return;
            }

            e.Node.Text = nodeName;
            this._DoShowApplyBtn();

            if(e.Node.Parent == null)
            {
                Gui.UpdateTreeNodeImage(e.Node, 5);
            }
            else
            {
                Gui.UpdateTreeNodeImage(e.Node, 2);
                Gui.UpdateTreeNodeImage(e.Node.Parent, 5);
            }

            this._tvPanels_AfterSelect(sender,
                                       new TreeViewEventArgs(e.Node));
        }

        /// <summary>
        /// Only a left-button drag starts a move, and the dragged node is selected first.
        /// </summary>
        private void _tvPanels_ItemDrag(object sender,
                                        ItemDragEventArgs e)
        {
            if(e.Button != MouseButtons.Left)
            {
                return;
            }
            if(e.Item is TreeNode selectedNode)
            {
                _tvPanels.SelectedNode = selectedNode;
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Also wired to DragOver, so the target is checked again as the pointer moves. Empty
        /// space, non-node data and dropping a group onto a panel node are refused; the target is
        /// selected to show where the node will land.
        /// </summary>
        private void _tvPanels_DragEnter(object sender,
                                         DragEventArgs e)
        {
            var sourceNode =
                e.Data.GetData(typeof(TreeNode)) as
                    TreeNode;
            if(sourceNode == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            var targetNode = _tvPanels.GetNodeAt(
                _tvPanels.PointToClient(new Point(e.X, e.Y)));
            if(targetNode == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            if(sourceNode.Parent == null &&
               targetNode.Parent != null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            _tvPanels.SelectedNode = targetNode;
            _tvPanels.Focus();
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Group nodes are reordered among top-level nodes only; panel nodes move into the target's
        /// group. Dropping a node onto itself does nothing.
        /// </summary>
        private void _tvPanels_DragDrop(object sender,
                                        DragEventArgs e)
        {
            var node = e.Data.GetData(typeof(TreeNode)) as
                           TreeNode;
            if(node == null)
            {
                return;
            }
            var targetNode = _tvPanels.GetNodeAt(
                _tvPanels.PointToClient(new Point(e.X, e.Y)));
            if(targetNode == null ||
               node == targetNode)
            {
                return;
            }
            string groupName;
            string nodeName;
            int position;
            MetadataPanelBase panel;
            if(node.Parent == null)
            {
                // The index is read before removal, so removing an earlier node shifts the target
                // down: moving group 0 onto group 2 inserts at 2, after the target, while moving
                // group 3 onto group 1 inserts at 1, before it.
                var index = targetNode.Index;
                node.Remove();
                if(_tvPanels.Nodes.Count > 0)
                {
                    _tvPanels.Nodes.Insert(index, node);
                }
                else
                {
                    _tvPanels.Nodes.Add(node);
                }
                _tvPanels.SelectedNode = node;
                _tvPanels.Focus();
                Gui.UpdateTreeNodeImage(node, 5);
                this._DoShowApplyBtn();
                // Group moves reorder only the tree nodes and return before the MovePanel call.
                return;
            }
            else
            {
                // Read before node.Remove, which clears node.Parent; the old group name is what
                // MovePanel needs.
                groupName = node.Parent.Name;
                panel = node.Tag as MetadataPanelBase;
                if(panel == null)
                {
                    return;
                }
                // Called while the node is still under its old group, so that group gets the
                // changed image; the call after the move marks the new group.
                this.OnPanel_MetadataChanged(this,
                                             new MetadataChangedEventArgs(
                                                 panel));
                if(targetNode.Parent != null)
                {
                    // Dropping onto a panel takes that panel's index in its group; index shifts
                    // after removal work as in the group case.
                    position = targetNode.Index;
                    nodeName = targetNode.Parent.Name;
                    node.Remove();
                    if(targetNode.Parent.Nodes.Count > 0)
                    {
                        targetNode.Parent.Nodes.Insert(
                            position, node);
                    }
                    else
                    {
                        targetNode.Parent.Nodes.Add(node);
                    }
                }
                else
                {
                    // Dropping onto a group node appends the panel to the end, and -1 tells
                    // MovePanel to do the same.
                    position = -1;
                    nodeName = targetNode.Name;
                    node.Remove();
                    targetNode.Nodes.Add(node);
                }
            }
            _HidePanelsControl.MovePanel(groupName, nodeName, position, panel);
            _tvPanels.SelectedNode = node;
            _tvPanels.Focus();
            this.OnPanel_MetadataChanged(this,
                                         new MetadataChangedEventArgs(
                                             panel));
        }

        /// <summary>
        /// Add is always enabled; Assign and Remove need a selection, and Load Panels is enabled
        /// only for a group node, which _MiLoadPanels_Click relies on when it adds panels under the
        /// selected node.
        /// </summary>
        private void _MnuStrp_Opening(object sender,
                                      CancelEventArgs e)
        {
            if(_tvPanels.SelectedNode == null)
            {
                _MiAdd.Enabled = true;
                _MiLoadPanels.Enabled = false;
                _MiAssignNode.Enabled = false;
                _MiRemove.Enabled = false;
                return;
            }

            _MiAdd.Enabled = true;
            _MiAssignNode.Enabled = true;
            _MiRemove.Enabled = true;

            _MiLoadPanels.Enabled = _tvPanels.SelectedNode.Parent == null;
        }

        /// <summary>
        /// The same key names the group in HidePanelsControl and in the tree, so later AddPanel and
        /// MovePanel calls match both. Label editing starts at once so the user can replace the
        /// default caption.
        /// </summary>
        private void _MiAdd_Click(object sender,
                                  EventArgs e)
        {
            this._DoShowApplyBtn();
            var groupKey = _GetNewNodeKey(_tvPanels.Nodes);
            _HidePanelsControl.AddGroup(groupKey);
            var node = _tvPanels.Nodes.Add(groupKey, Resources.ResourceText63382);

            Gui.UpdateTreeNodeImage(node, 5);
            _tvPanels.SelectedNode = node;
            node.BeginEdit();
        }

        /// <summary>
        /// The dialog lists only types from _SlCommonPanelSettings. Nothing is added when it is
        /// dismissed or no plugin assembly was found.
        /// </summary>
        private void _MiLoadPanels_Click(object sender,
                                         EventArgs e)
        {
            using(var panelDlg = new SelectMetadataPanelsDialog())
            {
                panelDlg.LoadPanels(_SlCommonPanelSettings.Values);

                var result = panelDlg.ShowDialog(this);
                if(result != DialogResult.OK)
                {
                    return;
                }

                if(_Assembly == null)
                {
                    return;
                }

                var assembly = _Assembly.Assembly;

                foreach(var panelSettings in panelDlg.SelectedPanels)
                {
                    // Types are looked up by full name in the plugin assembly and created through
                    // their parameterless constructor; names that are not found or that do not
                    // yield a MetadataPanelBase are skipped.
                    var type = assembly.GetType(panelSettings.Type);
                    if(type != null)
                    {
                        var panel =
                            type.GetConstructor(Type.EmptyTypes).Invoke(
                                new object[] { }) as MetadataPanelBase;
                        if(panel == null)
                        {
                            continue;
                        }

                        panel.Text = panelSettings.Name;
                        AddPanel(_tvPanels.SelectedNode.Name,
                                 _tvPanels.SelectedNode.Text, panel);

                        OnPanel_MetadataChanged(this,
                                                new MetadataChangedEventArgs(
                                                    panel));
                    }
                }
            }
        }

        /// <summary>
        /// Layout is suspended so HidePanelsControl lays out once after the removal. Removing a
        /// group releases each of its panels, so their types can be loaded again.
        /// </summary>
        private void _MiRemove_Click(object sender,
                                     EventArgs e)
        {
            var selectedNode = _tvPanels.SelectedNode;
            if(selectedNode == null)
            {
                return;
            }
            _HidePanelsControl.SuspendLayout();
            if(selectedNode.Parent != null)
            {
                var panel =
                    selectedNode.Tag as MetadataPanelBase;
                _HidePanelsControl.RemovePanel(
                    selectedNode.Parent.Name,
                    panel);
                _DisposePanel(panel);
                Gui.UpdateTreeNodeImage(
                    selectedNode.Parent, 5);
                selectedNode.Remove();
            }
            else
            {
                _HidePanelsControl.RemoveGroup(selectedNode.Name);
                foreach(TreeNode node in selectedNode.Nodes)
                {
                    _DisposePanel(
                        node.Tag as
                            MetadataPanelBase);
                }
                selectedNode.Remove();
            }
            this._DoShowApplyBtn();
            _HidePanelsControl.ResumeLayout();
        }

        /// <summary>
        /// Cleans the selected panel, or each panel of a selected group, and does not enable Apply.
        /// </summary>
        private void _MiClean_Click(object sender,
                                    EventArgs e)
        {
            var selectedNode = _tvPanels.SelectedNode;
            if(selectedNode == null)
            {
                return;
            }

            if(selectedNode.Parent == null)
            {
                foreach(TreeNode node in selectedNode.Nodes)
                {
                    Gui.CleanupMetadataPanel(node.Tag as
                                                         MetadataPanelBase);
                }

                return;
            }

            Gui.CleanupMetadataPanel(
                selectedNode.Tag as
                    MetadataPanelBase);
        }

        /// <summary>
        /// Unhooks the change event, returns the type to the available list when it is absent
        /// there, and drops the node mapping; the panel object itself is not disposed here. The
        /// lookup into _SlAssemblyPanelSettings expects the type to be one the assembly reported.
        /// </summary>
        private void _DisposePanel(MetadataPanelBase panel)
        {
            if(panel == null)
            {
                return;
            }
            panel.MetadataChanged -= this.OnPanel_MetadataChanged;
            if(_SlCommonPanelSettings.IndexOfKey(
                panel.GetType().FullName) == -1)
            {
                _SlCommonPanelSettings.Add(panel.GetType().FullName,
                                           _SlAssemblyPanelSettings[
                                               panel.GetType().FullName]);
            }

            this._TTlPanelNode.Remove(panel);
        }

        /// <summary>
        /// A Cancel at the prompt keeps the current content; otherwise the name is cleared, so the
        /// next Save asks for one, and the defaults for the current assembly are loaded.
        /// </summary>
        private void _BtnNew_Click(object sender,
                                    EventArgs e)
        {
            if(this._ConfirmYesNoCancel(true))
            {
                return;
            }

            MetadataFileName = null;

            _SetMetadataEditorInitSettings(
                MetadataEditorCreator.LoadDefaultSettings(_Assembly));
            _BtnApply.Enabled = false;
        }

        /// <summary>
        /// Delete and rename requests from the dialog are carried out on template storage by the
        /// handlers below. The name is kept only when loading and applying succeed; missing files,
        /// access denial and other errors each get their own message.
        /// </summary>
        private void _BtnOpen_Click(object sender,
                                    EventArgs e)
        {
            if(this._ConfirmYesNoCancel(true))
            {
                return;
            }

            var fileNameToOpen = (string)null;

            using(var fileDlg = new MEOpenFileDialog())
            {
                fileDlg.DeleteFile += this._DeleteFileEventHandler;
                fileDlg.RenameFile += this._RenameFileEventHandler;
                fileDlg.SetTemplatesNames(_TlStorage.GetTemplatesNames());

                if(fileDlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                fileNameToOpen = fileDlg.SelectedFileName;
            }

            try
            {
                MetadataEditorInitSettings templSetts =
                    _TlStorage.LoadTemplate(fileNameToOpen);

                _SetMetadataEditorInitSettings(templSetts);
                MetadataFileName = fileNameToOpen;
            }
            catch(FileNotFoundException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(this,
                                Resources.LocalizedText60934, Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(UnauthorizedAccessException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(this,
                                string.Format(Resources.ResourceText63094,
                                              fileNameToOpen), Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(Exception exc)
            {
                Logger.Error(exc);
                MessageBox.Show(this,
                                Resources.LocalizedText62092, Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A template that was never named goes through Save As instead.
        /// </summary>
        private void _MiSave_Click(object sender,
                                    EventArgs e)
        {
            if(_MetadataFileName == null)
            {
                _MiSaveAs_Click(sender, e);
                return;
            }
            this._DoSaveMetadataFile(_MetadataFileName);
        }

        /// <summary>
        /// The list of names is read before the dialog opens and is used for the overwrite check;
        /// choosing Cancel at that question aborts the save.
        /// </summary>
        private void _MiSaveAs_Click(object sender,
                                     EventArgs e)
        {
            string newTemplateName = null;
            var templateNames = _TlStorage.GetTemplatesNames();
            using(var fileDlg = new MESaveFileDialog())
            {
                fileDlg.DeleteFile += this._DeleteFileEventHandler;
                fileDlg.RenameFile += this._RenameFileEventHandler;
                fileDlg.SetTemplatesNames(templateNames);

                if(fileDlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                newTemplateName = fileDlg.SelectedFileName;
            }

            if(templateNames.Contains(newTemplateName) &&
               MessageBox.Show(this,
                               string.Format(
                                   Resources.ResourceText62998,
                                   newTemplateName),
                               Resources.ResourceText60905,
                               MessageBoxButtons.OKCancel,
                               MessageBoxIcon.Question) ==
               DialogResult.Cancel)
            {
                return;
            }

            this._DoSaveMetadataFile(newTemplateName);
        }

        /// <summary>
        /// sender is the file dialog and owns the message boxes; Successed is set only after the
        /// user confirms and storage deletes the template.
        /// </summary>
        private void _DeleteFileEventHandler(object sender,
                                             DeleteFileEventArgs e)
        {
            try
            {
                if(MessageBox.Show(sender as IWin32Window,
                                   string.Format(Resources.LocalizedText61172,
                                                 e.FileName),
                                   Resources.LocalizedText62727,
                                   MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Question) !=
                    DialogResult.Yes)
                {
                    return;
                }

                _TlStorage.DeleteTemplate(e.FileName);
                e.Successed = true;
            }
            catch(ReadOnlyException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(sender as IWin32Window,
                                Resources.LocalizedText59598,
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(UnauthorizedAccessException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(sender as IWin32Window,
                                string.Format(Resources.ResourceText63094,
                                              e.FileName),
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(Exception exc)
            {
                Logger.Error(exc);
                MessageBox.Show(sender as IWin32Window,
                                Resources.LocalizedText57727,
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A DuplicateNameException from storage is reported with the old name and leaves Successed
        /// false.
        /// </summary>
        private void _RenameFileEventHandler(object sender,
                                             FileRenameEventArgs e)
        {
            try
            {
                _TlStorage.RenameTemplate(e.OldName, e.NewName);
                e.Successed = true;
            }
            catch(DuplicateNameException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(sender as IWin32Window,
                                string.Format(Resources.LocalizedText61103,
                                              e.OldName),
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                e.Successed = false;
            }
            catch(Exception exc)
            {
                Logger.Error(exc);
                MessageBox.Show(sender as IWin32Window,
                                Resources.LocalizedText58606,
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// After a successful save every mapped panel node returns to image 4 and every group to
        /// image 3, and Apply is disabled. On failure the name, images and Apply state stay as they
        /// were, so the close prompt still appears.
        /// </summary>
        void _DoSaveMetadataFile(string newTemplateName)
        {
            try
            {
                _TlStorage.SaveTemplate(newTemplateName,
                                        this._GetMetadataEditorInitSettings());
                MetadataFileName = newTemplateName;

                foreach(TreeNode node in _TTlPanelNode.Values)
                {
                    Gui.UpdateTreeNodeImage(node, 4);
                }

                foreach(TreeNode group in _tvPanels.Nodes)
                {
                    Gui.UpdateTreeNodeImage(group, 3);
                }

                _BtnApply.Enabled = false;
            }
            catch(ReadOnlyException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(this,
                                string.Format(Resources.LocalizedText59883,
                                              newTemplateName),
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(UnauthorizedAccessException exc)
            {
                Logger.Debug(exc);
                MessageBox.Show(this,
                                string.Format(Resources.ResourceText63094,
                                              newTemplateName),
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch(Exception exc)
            {
                Logger.Error(exc);
                MessageBox.Show(this,
                                Resources.ResourceText62238,
                                Resources.ResourceText59188,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Groups and panels are written in tree order, using node captions as names and each Tag's
        /// runtime type name as the panel type. A dirty panel stores its current data and a clean
        /// one its default data, serialized and Base64 encoded with line breaks; a serialization
        /// error is logged and that panel is saved without a value.
        /// </summary>
        MetadataEditorInitSettings _GetMetadataEditorInitSettings()
        {
            var metadataEditorInitSettings =
                new MetadataEditorInitSettings();
            var lstGroupPanelSettingsByGroup =
                new List<GroupPanelSettings>();
            foreach(TreeNode group in _tvPanels.Nodes)
            {
                var groupPanelSettingsByGroup = new GroupPanelSettings();

                var panelSettingsList = new List<PanelSettings>();
                foreach(TreeNode node in group.Nodes)
                {
                    var panelSettingsByGroup = new PanelSettings();
                    panelSettingsByGroup.Name = node.Text;
                    panelSettingsByGroup.Type = node.Tag.GetType().FullName;

                    var panel = node.Tag as MetadataPanelBase;
                    if(panel != null)
                    {
                        var metadataValue = panel.IsDataDirty
                                                ? panel.GetMetadata()
                                                : panel.DefaultData;
                        if(metadataValue != null)
                        {
                            try
                            {
                                panelSettingsByGroup.DefaultValue =
                                    Convert.ToBase64String(
                                        DataSerializer.Serialize(
                                            metadataValue),
                                        Base64FormattingOptions
                                            .InsertLineBreaks);
                            }
                            catch(Exception exc)
                            {
                                Logger.Error(exc);
                            }
                        }
                    }
                    panelSettingsList.Add(panelSettingsByGroup);
                }

                groupPanelSettingsByGroup.GroupName = group.Text;
                groupPanelSettingsByGroup.Settings = panelSettingsList.ToArray();
                lstGroupPanelSettingsByGroup.Add(groupPanelSettingsByGroup);
            }

            metadataEditorInitSettings.Groups = lstGroupPanelSettingsByGroup.ToArray();

            // The manifest module name is recorded only when a plugin assembly was found.
            if(this._Assembly != null)
            {
                metadataEditorInitSettings.AssemblyFile =
                    this._Assembly.Assembly.ManifestModule.Name;
            }
            return metadataEditorInitSettings;
        }

        /// <summary>
        /// Makes every assembly panel type available again, as when no panel is in the tree.
        /// </summary>
        private void _ResetAdditionalMetadataPanel()
        {
            this._SlCommonPanelSettings.Clear();
            foreach(PanelSettings panelSettings in
                this._SlAssemblyPanelSettings.Values)
            {
                _SlCommonPanelSettings.Add(panelSettings.Type,
                                           panelSettings);
            }
        }

        /// <summary>
        /// Tries "0", "1", "2" and so on in invariant culture and returns the first key not used by
        /// a top-level node: with "0" and "1" present it returns "2".
        /// </summary>
        private static string _GetNewNodeKey(
            TreeNodeCollection treeNodes)
        {
            for(var newNodeIdIdx = 0;;)
            {
                var attemptedKey = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}", newNodeIdIdx++);
                if(treeNodes.ContainsKey(attemptedKey))
                {
                    continue;
                }
                return attemptedKey;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && this._TTlPanelNode != null)
            {
                this._TTlPanelNode.Clear();
            }
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true only when the user chooses Cancel, meaning the caller must stop. Yes saves
        /// and continues, No continues without saving, and when Apply is disabled no question is
        /// asked.
        /// </summary>
        bool _ConfirmYesNoCancel(bool cancelAllowed)
        {
            if(!this._BtnApply.Enabled)
            {
                return false;
            }

            MessageBoxButtons buttons;
            if(cancelAllowed)
            {
                buttons = MessageBoxButtons.YesNoCancel;
            }
            else
            {
                buttons = MessageBoxButtons.YesNo;
            }

            System.Windows.Forms.DialogResult dlgResult;
            dlgResult = MessageBox.Show(this,
                                        Resources.ResourceText58496,
                                        Resources.ResourceText58031,
                                        buttons,
                                        MessageBoxIcon.Question);

            if(dlgResult == DialogResult.Cancel)
            {
                return true;
            }
            else if(dlgResult == DialogResult.Yes)
            {
                this._MiSave_Click(this, EventArgs.Empty);
            }
            else if(dlgResult == DialogResult.No)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Starts label editing on the selected node; _tvPanels_AfterLabelEdit applies the result.
        /// </summary>
        private void _MiAssignNode_Click(object sender,
                                         EventArgs e)
        {
            if(_tvPanels.SelectedNode != null)
            {
                _tvPanels.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Builds the layout: the tree with its context menu in the left pane, HidePanelsControl
        /// with its Header in the right pane, and the button panel and toolbar below and above.
        /// DragOver shares the DragEnter handler, the Cancel button is the form's CancelButton and
        /// returns Cancel, and the six images are named in index order 0 to 5 for the tree nodes.
        /// The toolbar Save button uses the same handler as Apply.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(CustomizerMetadataEditorForm));
            this._SplitContainer = new SplitContainer();
            this._tvPanels = new TreeView();
            this._MnuStrp = new ContextMenuStrip(this.components);
            this._MiAdd = new ToolStripMenuItem();
            this._MiLoadPanels = new ToolStripMenuItem();
            this._MiSeparator = new ToolStripSeparator();
            this._MiRemove = new ToolStripMenuItem();
            this._MiAssignNode = new ToolStripMenuItem();
            this._MiClean = new ToolStripMenuItem();
            this._ImageList = new ImageList(this.components);
            this._HidePanelsControl = new HidePanelsControl();
            this._Header = new Header();
            this._ButtonsPanel = new Panel();
            this._BtnHelp = new Button();
            this._BtnApply = new Button();
            this._BtnOk = new Button();
            this._BtnCancel = new Button();
            this._SmartHelper = new SmartHelpProvider();
            this._BtnNew = new ToolStripButton();
            this._BtnOpen = new ToolStripButton();
            this._ToolSeparator = new ToolStripSeparator();
            this._BtnSave = new ToolStripButton();
            this._BtnSaveAs = new ToolStripButton();
            this._ToolStrip = new ToolStrip();
            this._SplitContainer.Panel1.SuspendLayout();
            this._SplitContainer.Panel2.SuspendLayout();
            this._SplitContainer.SuspendLayout();
            this._MnuStrp.SuspendLayout();
            this._HidePanelsControl.SuspendLayout();
            this._ButtonsPanel.SuspendLayout();
            this._ToolStrip.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this._SplitContainer, StringLookup.Decrypt("", 59248));
            this._SplitContainer.Name = StringLookup.Decrypt("", 59248);
            this._SplitContainer.Panel1.Controls.Add(this._tvPanels);
            resources.ApplyResources(this._SplitContainer.Panel1, StringLookup.Decrypt("", 61112));
            this._SplitContainer.Panel2.Controls.Add(this._HidePanelsControl);
            resources.ApplyResources(this._SplitContainer.Panel2, StringLookup.Decrypt("", 63281));

            this._tvPanels.AllowDrop = true;
            this._tvPanels.ContextMenuStrip = this._MnuStrp;
            resources.ApplyResources(this._tvPanels, StringLookup.Decrypt("", 62003));
            this._tvPanels.FullRowSelect = true;
            this._tvPanels.HideSelection = false;
            this._tvPanels.ImageList = this._ImageList;
            this._tvPanels.LabelEdit = true;
            this._tvPanels.Name = StringLookup.Decrypt("", 62003);
            this._tvPanels.MouseClick += new MouseEventHandler(this._tvPanels_MouseClick);
            this._tvPanels.AfterLabelEdit += new NodeLabelEditEventHandler(this._tvPanels_AfterLabelEdit);
            this._tvPanels.DragDrop += new DragEventHandler(this._tvPanels_DragDrop);
            this._tvPanels.DragEnter += new DragEventHandler(this._tvPanels_DragEnter);
            this._tvPanels.ItemDrag += new ItemDragEventHandler(this._tvPanels_ItemDrag);
            this._tvPanels.DragOver += new DragEventHandler(this._tvPanels_DragEnter);

            this._MnuStrp.Items.AddRange(new ToolStripItem[]
            {
                this._MiAdd,
                this._MiLoadPanels,
                this._MiSeparator,
                this._MiRemove,
                this._MiAssignNode,
                this._MiClean
            });
            this._MnuStrp.Name = StringLookup.Decrypt("", 61455);
            resources.ApplyResources(this._MnuStrp, StringLookup.Decrypt("", 61455));
            this._MnuStrp.Opening += new CancelEventHandler(this._MnuStrp_Opening);

            resources.ApplyResources(this._MiAdd, StringLookup.Decrypt("", 57474));
            this._MiAdd.Name = StringLookup.Decrypt("", 57474);
            this._MiAdd.Click += new EventHandler(this._MiAdd_Click);

            resources.ApplyResources(this._MiLoadPanels, StringLookup.Decrypt("", 63010));
            this._MiLoadPanels.Name = StringLookup.Decrypt("", 63010);
            this._MiLoadPanels.Click += new EventHandler(this._MiLoadPanels_Click);

            this._MiSeparator.Name = StringLookup.Decrypt("", 58924);
            resources.ApplyResources(this._MiSeparator, StringLookup.Decrypt("", 58924));

            resources.ApplyResources(this._MiRemove, StringLookup.Decrypt("", 60852));
            this._MiRemove.Name = StringLookup.Decrypt("", 60852);
            this._MiRemove.Click += new EventHandler(this._MiRemove_Click);

            resources.ApplyResources(this._MiAssignNode, StringLookup.Decrypt("", 57400));
            this._MiAssignNode.Name = StringLookup.Decrypt("", 57400);
            this._MiAssignNode.Click += new EventHandler(this._MiAssignNode_Click);

            resources.ApplyResources(this._MiClean, StringLookup.Decrypt("", 58088));
            this._MiClean.Name = StringLookup.Decrypt("", 58088);
            this._MiClean.Click += new EventHandler(this._MiClean_Click);

            this._ImageList.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.Decrypt("", 62366));
            this._ImageList.TransparentColor = Color.Transparent;
            this._ImageList.Images.SetKeyName(0, StringLookup.Decrypt("", 60245));
            this._ImageList.Images.SetKeyName(1, StringLookup.Decrypt("", 57933));
            this._ImageList.Images.SetKeyName(2, StringLookup.Decrypt("", 62825));
            this._ImageList.Images.SetKeyName(3, StringLookup.Decrypt("", 62245));
            this._ImageList.Images.SetKeyName(4, StringLookup.Decrypt("", 61552));
            this._ImageList.Images.SetKeyName(5, StringLookup.Decrypt("", 58280));

            resources.ApplyResources(this._HidePanelsControl, StringLookup.Decrypt("", 58431));
            this._HidePanelsControl.BackColor = Color.White;
            this._HidePanelsControl.Controls.Add(this._Header);
            this._HidePanelsControl.Header = this._Header;
            this._HidePanelsControl.Name = StringLookup.Decrypt("", 58431);

            this._Header.BackColor = Color.FromArgb(0, 106, 52);
            resources.ApplyResources(this._Header, StringLookup.Decrypt("", 59901));
            this._Header.Name = StringLookup.Decrypt("", 59901);

            this._ButtonsPanel.Controls.Add(this._BtnHelp);
            this._ButtonsPanel.Controls.Add(this._BtnApply);
            this._ButtonsPanel.Controls.Add(this._BtnOk);
            this._ButtonsPanel.Controls.Add(this._BtnCancel);
            resources.ApplyResources(this._ButtonsPanel, StringLookup.Decrypt("", 59406));
            this._ButtonsPanel.Name = StringLookup.Decrypt("", 59406);

            resources.ApplyResources(this._BtnHelp, StringLookup.Decrypt("", 60238));
            this._SmartHelper.SetHelpString(this._BtnHelp, resources.GetString(StringLookup.Decrypt("", 63232)));
            this._BtnHelp.Name = StringLookup.Decrypt("", 60238);
            this._SmartHelper.SetShowHelp(this._BtnHelp, (bool)resources.GetObject(StringLookup.Decrypt("", 63080)));
            this._BtnHelp.UseVisualStyleBackColor = true;
            this._BtnHelp.Click += new EventHandler(this._HelpBtn_Click);

            resources.ApplyResources(this._BtnApply, StringLookup.Decrypt("", 57936));
            this._SmartHelper.SetHelpString(this._BtnApply, resources.GetString(StringLookup.Decrypt("", 60748)));
            this._BtnApply.Name = StringLookup.Decrypt("", 57936);
            this._SmartHelper.SetShowHelp(this._BtnApply, (bool)resources.GetObject(StringLookup.Decrypt("", 59367)));
            this._BtnApply.UseVisualStyleBackColor = true;
            this._BtnApply.Click += new EventHandler(this._ApplyBtn_Click);

            resources.ApplyResources(this._BtnOk, StringLookup.Decrypt("", 57418));
            this._SmartHelper.SetHelpKeyword(this._BtnOk, Resources.ResourceString06);
            this._SmartHelper.SetHelpString(this._BtnOk, resources.GetString(StringLookup.Decrypt("", 59225)));
            this._BtnOk.Name = StringLookup.Decrypt("", 57418);
            this._SmartHelper.SetShowHelp(this._BtnOk, (bool)resources.GetObject(StringLookup.Decrypt("", 57556)));
            this._BtnOk.UseVisualStyleBackColor = true;
            this._BtnOk.Click += new EventHandler(this._OkBtn_Click);

            resources.ApplyResources(this._BtnCancel, StringLookup.Decrypt("", 60624));
            this._BtnCancel.DialogResult = DialogResult.Cancel;
            this._SmartHelper.SetHelpString(this._BtnCancel, resources.GetString(StringLookup.Decrypt("", 62263)));
            this._BtnCancel.Name = StringLookup.Decrypt("", 60624);
            this._SmartHelper.SetShowHelp(this._BtnCancel, (bool)resources.GetObject(StringLookup.Decrypt("", 60653)));
            this._BtnCancel.UseVisualStyleBackColor = true;
            this._BtnCancel.Click += new EventHandler(this._CancelBtn_Click);

            resources.ApplyResources(this._BtnNew, StringLookup.Decrypt("", 59640));
            this._BtnNew.Name = StringLookup.Decrypt("", 59640);
            this._BtnNew.Click += new EventHandler(this._BtnNew_Click);

            resources.ApplyResources(this._BtnOpen, StringLookup.Decrypt("", 58849));
            this._BtnOpen.Name = StringLookup.Decrypt("", 58849);
            this._BtnOpen.Click += new EventHandler(this._BtnOpen_Click);

            this._ToolSeparator.Name = StringLookup.Decrypt("", 61488);
            resources.ApplyResources(this._ToolSeparator, StringLookup.Decrypt("", 61488));

            resources.ApplyResources(this._BtnSave, StringLookup.Decrypt("", 58883));
            this._BtnSave.Name = StringLookup.Decrypt("", 58883);
            this._BtnSave.Click += new EventHandler(this._MiSave_Click);

            resources.ApplyResources(this._BtnSaveAs, StringLookup.Decrypt("", 57596));
            this._BtnSaveAs.Name = StringLookup.Decrypt("", 57596);
            this._BtnSaveAs.Click += new EventHandler(this._MiSaveAs_Click);

            this._ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._ToolStrip.ImageScalingSize = new Size(32, 32);
            this._ToolStrip.Items.AddRange(new ToolStripItem[]
            {
                this._BtnNew,
                this._BtnOpen,
                this._ToolSeparator,
                this._BtnSave,
                this._BtnSaveAs
            });
            resources.ApplyResources(this._ToolStrip, StringLookup.Decrypt("", 60527));
            this._ToolStrip.Name = StringLookup.Decrypt("", 60527);
            this._ToolStrip.RenderMode = ToolStripRenderMode.System;
            this._SmartHelper.SetShowHelp(this._ToolStrip, (bool)resources.GetObject(StringLookup.Decrypt("", 60982)));

            resources.ApplyResources(this, StringLookup.Decrypt("", 60922));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._BtnCancel;
            this.Controls.Add(this._SplitContainer);
            this.Controls.Add(this._ButtonsPanel);
            this.Controls.Add(this._ToolStrip);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringLookup.Decrypt("", 62306);
            this.ShowInTaskbar = false;

            this._SplitContainer.Panel1.ResumeLayout(false);
            this._SplitContainer.Panel2.ResumeLayout(false);
            this._SplitContainer.ResumeLayout(false);
            this._MnuStrp.ResumeLayout(false);
            this._HidePanelsControl.ResumeLayout(false);
            this._ButtonsPanel.ResumeLayout(false);
            this._ToolStrip.ResumeLayout(false);
            this._ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Members
    }
}
