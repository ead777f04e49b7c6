/*
 * A dialog for adding a layout: it collects a trimmed, unique layout name, an optional layout from
 * a combo box, and, when copying data frames is ticked, the frames checked in a layout tree. The
 * tree is subclassed through a native window that hides checkboxes on untagged nodes, turns double
 * clicks on a checkbox into single clicks and selects nodes on right click. Ticking a node pushes
 * its state to all descendants with the AfterCheck handler detached meanwhile. The results are
 * gathered in OnFormClosed, so callers read CheckedFrames only after the dialog has closed with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using App.Documents;
using SoldeVik.Common.UI;
using SoldeVik.MultipleLayouts.Properties;
using Resources = SoldeVik.MultipleLayouts.Properties.Resources;
using SoldeVik.Utils.UI;

// ReSharper disable LocalizableElement
namespace SoldeVik.MultipleLayouts.DockableWindow
{
  internal class AddLayoutForm : CommandDialogBase, IGuiSettings
  {
    public const string FormKey = "AddLayoutForm";
    private const string pnActivateLayout = "ActivateLayout";
    private const string pnCopyDataFrames = "CopyDataFrames";
    /// <summary>
    /// Kept for the form's lifetime; it attaches itself to the tree's handle on each HandleCreated,
    /// so it needs no further calls.
    /// </summary>
    private readonly TreeViewNativeWindow _treeViewNativeWindow;
    /// <summary>
    /// Null until the dialog closes with OK and at least one frame is checked.
    /// </summary>
    private IList<FrameKey> _checkedFrames;

    public AddLayoutForm()
    {
      InitializeComponent();
      // The layout tree stays disabled until checkBoxCopyDataFrames is ticked, through its
      // CheckedChanged handler.
      _layoutControl.Enabled = false;
      // Created before CheckBoxes is set, so the handle events are already hooked when that handle
      // is created or recreated.
      _treeViewNativeWindow = new TreeViewNativeWindow(_layoutControl.LayoutTree);
      _layoutControl.LayoutTree.CheckBoxes = true;
      _layoutControl.LayoutTree.AfterCheck += treeView_AfterCheck;
    }

    #region Overrides of CommandDialogBase

    public override int HelpId
    {
      get { return 16648; }
    }

    #endregion

    public LayoutManager Layout
    {
      get { return _layoutControl.Manager; }
      // Before the combo's handle exists the list is left alone, because OnLoad fills it then.
      set
      {
        _layoutControl.Manager = value;
        if (s_comboActivateLayout.IsHandleCreated)
          FillActivateLayoutCombo();
      }
    }

    public string LayoutName
    {
      get { return s_textBoxLayoutName.Text.Trim(); }
      set { s_textBoxLayoutName.Text = value; }
    }

    public bool ActivateOnOpen
    {
      // A disabled checkbox reads as false whatever its checked state, and the setter below
      // ignores values while it is disabled.
      get { return checkBoxActivateLayout.Enabled && checkBoxActivateLayout.Checked; }
      set { if (checkBoxActivateLayout.Enabled) checkBoxActivateLayout.Checked = value; }
    }

    public bool ActivateEnabled
    {
      get { return checkBoxActivateLayout.Enabled; }
      set { checkBoxActivateLayout.Enabled = value; }
    }

    public IList<FrameKey> CheckedFrames
    {
      get { return _checkedFrames; }
      private set { _checkedFrames = value; }
    }

    public LayoutSyncManager SelectedLayout
    {
      get
      {
        // The Empty entry has no Layout, so choosing it yields null just like no selection.
        var layout = s_comboActivateLayout.SelectedItem as LayoutItem;
        return layout != null ? layout.Layout : null;
      }
    }

    #region PageLayout ComboBox

    /// <summary>
    /// Rebuilds the list as the Empty entry followed by the layouts sorted by name, widening
    /// DropDownWidth to the widest measured text. Once the item count, Empty included, exceeds
    /// MaxDropDownItems, each later item adds the vertical scrollbar width: e.g. a width of 121,
    /// text measuring 150 and a 17-pixel scrollbar give 167.
    /// </summary>
    private void FillActivateLayoutCombo()
    {
      var layoutManager = Layout;
      try
      {
        s_comboActivateLayout.BeginUpdate();
        s_comboActivateLayout.Items.Clear();
        s_comboActivateLayout.Items.Add(LayoutItem.Empty);
        if (layoutManager == null)
          return;
        int dropDownWidth = s_comboActivateLayout.DropDownWidth;
        using (Graphics graphics = s_comboActivateLayout.CreateGraphics())
        {
          foreach (var item in layoutManager.Layouts.OrderBy(l => l.Name))
          {
            int index = s_comboActivateLayout.Items.Add(new LayoutItem(item));
            string itemText = s_comboActivateLayout.GetItemText(s_comboActivateLayout.Items[index]);
            int width = graphics.MeasureString(itemText, s_comboActivateLayout.Font).ToSize().Width;
            // Add width for scrollbar if exists
            if (s_comboActivateLayout.Items.Count > s_comboActivateLayout.MaxDropDownItems)
              width += SystemInformation.VerticalScrollBarWidth;
            dropDownWidth = Math.Max(dropDownWidth, width);
          }
        }
        s_comboActivateLayout.DropDownWidth = dropDownWidth;
      }
      finally
      {
        s_comboActivateLayout.EndUpdate();
        // Runs even on the early return for a null manager, so Empty is always selected after a
        // refill.
        s_comboActivateLayout.SelectedItem = (LayoutItem.Empty);
      }
    }

    #endregion

    #region Treeview Node

    /// <summary>
    /// Depth-first, pre-order walk: each node is handed to the action before its children.
    /// </summary>
    private static void AllNodes(TreeNodeCollection nodes, Action<TreeNode> action)
    {
      if (nodes == null)
        throw new ArgumentNullException("nodes");
      if (action == null)
        throw new ArgumentNullException("action");
      foreach (TreeNode node in nodes)
      {
        action(node);
        AllNodes(node.Nodes, action);
      }
    }

    #endregion

    #region Overrides

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      FillActivateLayoutCombo();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled)
        return;
      // KeyPreview is set in InitializeComponent, so Escape reaches here even when a child control
      // has focus.
      if (e.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        _cancelButton.PerformClick();
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      // Frames are read only on OK. Only second-level nodes under a checked first-level node
      // count, and only those whose Tag is a FrameKey, so a checked frame under an unchecked
      // layout is dropped.
      if (DialogResult == DialogResult.OK)
      {
        List<FrameKey> checkedFrames = null;
        if (checkBoxCopyDataFrames.Checked)
        {
          foreach (TreeNode layoutNode in _layoutControl.RootNode.Nodes)
          {
            if (!layoutNode.Checked)
              continue;
            foreach (TreeNode dataFrameNode in layoutNode.Nodes)
            {
              if (!dataFrameNode.Checked)
                continue;
              var frame = dataFrameNode.Tag as FrameKey;
              if (frame == null)
                continue;
              if (checkedFrames == null)
                checkedFrames = new List<FrameKey>();
              checkedFrames.Add(frame);
            }
          }
        }
        CheckedFrames = checkedFrames;
      }
    }

    #endregion

    public override void OkClick(CancelEventArgs args)
    {
    }

    public override void CancelClick(CancelEventArgs args)
    {
    }

    #region Validien / TextChanged

    private void textBoxLayoutName_Validating(object sender, CancelEventArgs e)
    {
      // Clears any earlier error first, so a corrected name loses its icon.
      errorProvider.SetError(sender as Control, String.Empty);
      string layoutName = LayoutName;
      // LayoutName is already trimmed, so a name of only spaces fails here too.
      if (String.IsNullOrEmpty(layoutName))
      {
        e.Cancel = true;
        errorProvider.SetError(sender as Control, Resources.StringResource07);
        return;
      }
      foreach (LayoutSyncManager layout in Layout.Layouts)
      {
        // A plain ordinal, case-sensitive match: "Plan" and "plan" count as different names.
        if (!String.Equals(layout.Name, layoutName))
          continue;
        e.Cancel = true;
        errorProvider.SetError(sender as Control, Resources.StringResource06);
        return;
      }
    }

    private void s_textBoxLayoutName_TextChanged(object sender, EventArgs e)
    {
      // Keeps OK disabled for blank or whitespace-only names; the Validating handler also rejects
      // duplicates.
      _okButton.Enabled = !String.IsNullOrEmpty(LayoutName);
    }

    #endregion

    #region AfterCheck

    private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
    {
      // Untagged nodes have their checkbox hidden by TreeViewNativeWindow, so their check changes
      // are not passed down.
      if (e.Node.Tag == null)
        return;
      var treeview = (TreeView) sender;
      try
      {
        treeview.BeginUpdate();
        // Setting Checked on each descendant would raise AfterCheck again for every one of them;
        // with the handler detached, AllNodes alone walks the whole subtree once.
        using (new AfterCheckSuppressor(this).Suppress())
        {
          bool check = e.Node.Checked;
          AllNodes(e.Node.Nodes, node => node.Checked = check);
        }
      }
      finally
      {
        treeview.EndUpdate();
      }
    }

    private sealed class AfterCheckSuppressor : IDisposable
    {
      private readonly AddLayoutForm _dialog;
      /// <summary>
      /// Nesting count: the handler is attached again only when every Suppress has been matched by
      /// a Resume.
      /// </summary>
      private int _level;

      public AfterCheckSuppressor(AddLayoutForm dialog)
      {
        _dialog = dialog;
      }

      public IDisposable Suppress()
      {
        _level++;
        _dialog._layoutControl.LayoutTree.AfterCheck -= _dialog.treeView_AfterCheck;
        return this;
      }

      public void Resume()
      {
        if (--_level == 0)
          _dialog._layoutControl.LayoutTree.AfterCheck += _dialog.treeView_AfterCheck;
      }

      void IDisposable.Dispose()
      {
        Resume();
      }
    }

    private class TreeViewNativeWindow : NativeWindow
    {
      private const int WM_LBUTTONDBLCLK = 0x0203;
      private const int WM_RBUTTONDOWN = 0x204;
      private const int WM_LBUTTONDOWN = 0x201;
      private const int MK_LBUTTON = 0x0001;
      private const int MK_CONTROL = 0x0008;
      private const int MK_SHIFT = 0x0004;
      private const int WM_ERASEBKGND = 0x14;
      private const int TVIF_STATE = 0x8;
      private const int TVIS_STATEIMAGEMASK = 0xF000;
      private const int TVM_SETITEMA = 0x1100 + 13;
      private const int TVM_SETITEM = TVM_SETITEMA;
      private const int TVM_SETITEMW = 0x1100 + 63;
      private readonly TreeView _treeView;

      public TreeViewNativeWindow(TreeView treeView)
      {
        if (treeView == null)
          throw new ArgumentNullException("treeView");
        _treeView = treeView;
        _treeView.HandleCreated += TreeView_HandleCreated;
        _treeView.HandleDestroyed += TreeView_HandleDestroyed;
      }

      /// <summary>
      /// Each message is handled before it reaches the default tree procedure, and the item-set
      /// messages are looked at again after it.
      /// </summary>
      [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
      protected override void WndProc(ref Message m)
      {
        switch (m.Msg)
        {
          case WM_ERASEBKGND:
            // The default erase is skipped by returning without calling base.
            m.Result = IntPtr.Zero;
            return;
          // Set the checkbox state also on left double clicking - feedback issue#6291
          case WM_LBUTTONDBLCLK:
            // The tree's client coordinates are packed into LParam, and the Point(int) constructor
            // unpacks the low word as x and the high word as y.
            TreeViewHitTestInfo hitTestInfo = _treeView.HitTest(new Point((int) m.LParam));
            if (hitTestInfo != null && hitTestInfo.Location == TreeViewHitTestLocations.StateImage)
            {
              int _flags = MK_LBUTTON;
              if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                _flags |= MK_SHIFT;
              if ((ModifierKeys & Keys.Control) == Keys.Control)
                _flags |= MK_CONTROL;
              // Reschedule message as WM_LBUTTONDOWN
              m = Message.Create(m.HWnd, WM_LBUTTONDOWN, new IntPtr(_flags), m.LParam);
            }
            break;
          // Select the node under the cursor on right mouse button down
          case WM_RBUTTONDOWN:
            TreeViewHitTestInfo _info = _treeView.HitTest(new Point((int) m.LParam));
            if (_info != null)
              _treeView.SelectedNode = _info.Node;
            break;
        }
        base.WndProc(ref m);
        switch (m.Msg)
        {
          case TVM_SETITEMW:
          case TVM_SETITEM:
            // Disable the native checkbox if required
            if (_treeView.CheckBoxes)
            {
              // Runs after the item has been updated, so the hidden state is applied on top of
              // whatever the update set.
              var treeViewItem = (TV_ITEM) m.GetLParam(typeof (TV_ITEM));
              if (treeViewItem.hItem != IntPtr.Zero)
                HideCheckBox(treeViewItem);
            }
            break;
        }
      }

      private void HideCheckBox(TV_ITEM treeViewItem)
      {
        if (treeViewItem.hItem == IntPtr.Zero)
          return;
        var node = TreeNode.FromHandle(_treeView, treeViewItem.hItem);
        if (node == null)
          return;
        // The checkbox is hidden for nodes with no tag
        if (node.Tag == null)
        {
          // This test stops recursion: the SendMessage below re-enters WndProc with exactly this
          // mask, stateMask and a zero state, so that second pass sends nothing.
          if ((treeViewItem.mask != TVIF_STATE || treeViewItem.stateMask != TVIS_STATEIMAGEMASK ||
              treeViewItem.state != 0))
          {
            var treeViewItem1 = new TV_ITEM
            {
              hItem = node.Handle,
              mask = TVIF_STATE,
              stateMask = TVIS_STATEIMAGEMASK,
              state = 0,
            };
            // A zero state-image index leaves the item with no checkbox image.
            SendMessage(new HandleRef(_treeView, _treeView.Handle), TVM_SETITEM, IntPtr.Zero, ref treeViewItem1);
          }
        }
      }

      private void TreeView_HandleCreated(object sender, EventArgs e)
      {
        AssignHandle(((Control) sender).Handle);
      }

      private void TreeView_HandleDestroyed(object sender, EventArgs e)
      {
        ReleaseHandle();
      }

      [DllImport("user32.dll", CharSet = CharSet.Auto)]
      private static extern IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam, ref TV_ITEM lParam);

      /// <summary>
      /// Field order and sequential layout must match the native tree-item structure, since WndProc
      /// reads it from LParam and SendMessage passes it by reference.
      /// </summary>
      [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
      private struct TV_ITEM
      {
        public uint mask;
        public IntPtr hItem;
        public uint state;
        public uint stateMask;
        public IntPtr lpszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public IntPtr lParam;
      }
    }

    #endregion

    #region ActivateNewLayoutVisible

    private void checkBoxCopyDataFrames_CheckedChanged(object sender, EventArgs e)
    {
      _layoutControl.Enabled = checkBoxCopyDataFrames.Checked;
    }

    #endregion

    #region Items in the combobox

    private class LayoutItem
    {
      /// <summary>
      /// Its Layout stays null, which SelectedLayout turns into a null result.
      /// </summary>
      public static readonly LayoutItem Empty = new LayoutItem {_name = Resources.StringResource13};
      private string _name;
      private LayoutSyncManager _layout;

      private LayoutItem()
      {
      }

      public LayoutItem(LayoutSyncManager layout)
      {
        if (layout == null)
          throw new ArgumentNullException("layout");
        Layout = layout;
        _name = Layout.Name;
      }

      public LayoutSyncManager Layout
      {
        get { return _layout; }
        private set { _layout = value; }
      }

      public override string ToString()
      {
        // The combo box shows this text, which FillActivateLayoutCombo also measures.
        return _name;
      }
    }

    #endregion

    #region Implementation of IGuiSettings

    void IGuiSettings.SaveSettings(IDictionary<string, object> settings)
    {
      if (settings == null)
        return;
      // Values are stored as 1 or 0; the activate option is saved only while its checkbox is
      // enabled.
      if (checkBoxActivateLayout.Enabled)
        settings[pnActivateLayout] = checkBoxActivateLayout.Checked ? 1 : 0;
      settings[pnCopyDataFrames] = checkBoxCopyDataFrames.Checked ? 1 : 0;
    }

    void IGuiSettings.LoadSettings(IDictionary<string, object> settings)
    {
      if (settings == null)
        return;
      // ActivateEnabled has to be set before loading, or the saved activate value is skipped.
      // Convert.ToBoolean turns any nonzero stored number into true.
      if (checkBoxActivateLayout.Enabled)
      {
        object value;
        if (settings.TryGetValue(pnActivateLayout, out value))
          checkBoxActivateLayout.Checked = Convert.ToBoolean(value);
      }
      {
        object value;
        if (settings.TryGetValue(pnCopyDataFrames, out value))
          checkBoxCopyDataFrames.Checked = Convert.ToBoolean(value);
      }
    }
    #endregion

    #region Designer

    private IContainer components;
    private TextBox s_textBoxLayoutName;
    private Label labelName;
    private MultipleLayoutControl _layoutControl;
    private ErrorProvider errorProvider;
    private CheckBox checkBoxActivateLayout;
    private Label labelLayout;
    private ComboBox s_comboActivateLayout;
    private CheckBox checkBoxCopyDataFrames;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Reads the error, help and icon settings stored under the control's name plus a fixed suffix.
    /// </summary>
    private void ApplyControlResources(ComponentResourceManager resources, Control control, string name)
    {
      errorProvider.SetError(control, resources.GetString(name + ".Error"));
      _helpProvider.SetHelpKeyword(control, resources.GetString(name + ".HelpKeyword"));
      _helpProvider.SetHelpNavigator(control, (HelpNavigator) resources.GetObject(name + ".HelpNavigator"));
      _helpProvider.SetHelpString(control, resources.GetString(name + ".HelpString"));
      errorProvider.SetIconAlignment(control, (ErrorIconAlignment) resources.GetObject(name + ".IconAlignment"));
      errorProvider.SetIconPadding(control, (int) resources.GetObject(name + ".IconPadding"));
    }

    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof (AddLayoutForm));
      s_textBoxLayoutName = new TextBox();
      labelName = new Label();
      _layoutControl = new MultipleLayoutControl();
      errorProvider = new ErrorProvider(components);
      checkBoxActivateLayout = new CheckBox();
      s_comboActivateLayout = new ComboBox();
      labelLayout = new Label();
      checkBoxCopyDataFrames = new CheckBox();
      ((ISupportInitialize) errorProvider).BeginInit();
      SuspendLayout();
      resources.ApplyResources(_helpProvider, "_helpProvider");

      resources.ApplyResources(_helpButton, "_helpButton");
      ApplyControlResources(resources, _helpButton, "_helpButton");

      resources.ApplyResources(_okButton, "_okButton");
      _okButton.DialogResult = DialogResult.OK;
      ApplyControlResources(resources, _okButton, "_okButton");

      resources.ApplyResources(_cancelButton, "_cancelButton");
      _cancelButton.CausesValidation = false;
      ApplyControlResources(resources, _cancelButton, "_cancelButton");

      resources.ApplyResources(s_textBoxLayoutName, "s_textBoxLayoutName");
      ApplyControlResources(resources, s_textBoxLayoutName, "s_textBoxLayoutName");
      s_textBoxLayoutName.Name = "s_textBoxLayoutName";
      s_textBoxLayoutName.TextChanged += s_textBoxLayoutName_TextChanged;
      s_textBoxLayoutName.Validating += textBoxLayoutName_Validating;

      resources.ApplyResources(labelName, "labelName");
      ApplyControlResources(resources, labelName, "labelName");
      labelName.Name = "labelName";

      resources.ApplyResources(_layoutControl, "_layoutControl");
      ApplyControlResources(resources, _layoutControl, "_layoutControl");
      _layoutControl.Name = "_layoutControl";

      errorProvider.ContainerControl = this;
      resources.ApplyResources(errorProvider, "errorProvider");

      resources.ApplyResources(checkBoxActivateLayout, "checkBoxActivateLayout");
      ApplyControlResources(resources, checkBoxActivateLayout, "checkBoxActivateLayout");
      checkBoxActivateLayout.Name = "checkBoxActivateLayout";
      checkBoxActivateLayout.UseVisualStyleBackColor = true;

      resources.ApplyResources(s_comboActivateLayout, "s_comboActivateLayout");
      s_comboActivateLayout.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      s_comboActivateLayout.AutoCompleteSource = AutoCompleteSource.ListItems;
      s_comboActivateLayout.DropDownStyle = ComboBoxStyle.DropDownList;
      s_comboActivateLayout.FormattingEnabled = true;
      ApplyControlResources(resources, s_comboActivateLayout, "s_comboActivateLayout");
      s_comboActivateLayout.Name = "s_comboActivateLayout";

      resources.ApplyResources(labelLayout, "labelLayout");
      ApplyControlResources(resources, labelLayout, "labelLayout");
      labelLayout.Name = "labelLayout";

      resources.ApplyResources(checkBoxCopyDataFrames, "checkBoxCopyDataFrames");
      ApplyControlResources(resources, checkBoxCopyDataFrames, "checkBoxCopyDataFrames");
      checkBoxCopyDataFrames.Name = "checkBoxCopyDataFrames";
      checkBoxCopyDataFrames.UseVisualStyleBackColor = true;
      checkBoxCopyDataFrames.CheckedChanged += checkBoxCopyDataFrames_CheckedChanged;

      AcceptButton = _okButton;
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Inherit;
      CancelButton = _cancelButton;
      Controls.Add(s_comboActivateLayout);
      Controls.Add(_layoutControl);
      Controls.Add(s_textBoxLayoutName);
      Controls.Add(checkBoxCopyDataFrames);
      Controls.Add(labelLayout);
      Controls.Add(checkBoxActivateLayout);
      Controls.Add(labelName);
      DoubleBuffered = true;
      HelpButton = false;
      _helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
      _helpProvider.SetHelpNavigator(this, (HelpNavigator) resources.GetObject("$this.HelpNavigator"));
      _helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
      KeyPreview = true;
      Name = "AddLayoutForm";
      ShowInTaskbar = false;
      Controls.SetChildIndex(labelName, 0);
      Controls.SetChildIndex(_okButton, 0);
      Controls.SetChildIndex(_helpButton, 0);
      Controls.SetChildIndex(_cancelButton, 0);
      Controls.SetChildIndex(checkBoxActivateLayout, 0);
      Controls.SetChildIndex(labelLayout, 0);
      Controls.SetChildIndex(checkBoxCopyDataFrames, 0);
      Controls.SetChildIndex(s_textBoxLayoutName, 0);
      Controls.SetChildIndex(_layoutControl, 0);
      Controls.SetChildIndex(s_comboActivateLayout, 0);
      ((ISupportInitialize) errorProvider).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion
  }
}
