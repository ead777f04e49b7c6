/*
 * Shows the layouts of a LayoutManager in a tree: a bold root, one node per layout tagged with
 * that layout, and one child per frame with a swatch icon. Setting Manager subscribes to the
 * manager's events and rebuilds the whole tree. After that, collection changes patch single nodes,
 * and the two document events switch the active layout's node between bold and regular and resync
 * its children's names and order. While a lock taken through LockRefresh is held, collection
 * changes are ignored. Swatch icons are added to the image list on demand and tracked so
 * ReleaseImages can remove them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using App.Documents;

using ESRI.ArcGIS;

using SoldeVik.MultipleLayouts.Properties;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
  #region MultipleLayoutControl Class

  /// <summary>
  /// Default control.
  /// </summary>
  internal class MultipleLayoutControl : UserControl
  {
    #region Class Members

    private const string TopNodeName = @"Layouts";
    /// <summary>
    /// Keys given to the designer icons at indexes 1 and 0 in InitializeComponent; nodes refer to
    /// these icons by key.
    /// </summary>
    private const string ImgKeyManager = @"layouts_manager.png";
    private const string ImgKeyLayout = @"layout.png";
    #region Private Classes

    /// <summary>
    /// Represents a lock that suspends refreshing the tree from layout changes.
    /// </summary>
    private class RefreshLock
    {
      #region Class Members


      private bool _suspend;
      private LockReleaser _z;
      private TreeView _listView;

      #endregion

      /// <summary>
      /// Initializes a new instance of the RefreshLock class.
      /// </summary>
      /// <param name="listView">Target tree view</param>
      public RefreshLock(TreeView listView)
      {
        this._listView = listView;
        // One releaser is created up front and returned by every Lock call, so taking the lock
        // allocates nothing.
        this._z = new LockReleaser(this);
      }

      #region Properties

      /// <summary>
      /// Gets if the lock is taken.
      /// </summary>
      public bool IsLocked
      {
        get { return this._suspend; }
        private set { this._suspend = value; }
      }

      #endregion

      /// <summary>
      /// Takes the lock.
      /// </summary>
      /// <returns>Disposable that releases the lock</returns>
      public IDisposable Lock()
      {
        // The lock is not reentrant: a second Lock before the releaser is disposed throws
        // InvalidOperationException.
        if (this.IsLocked)
        {
          throw new InvalidOperationException();
        }
        this.IsLocked = true;
        return this._z;
      }

      #region Nested type: LockReleaser

      internal class LockReleaser : IDisposable
      {
        private RefreshLock _eventSuspension;

        public LockReleaser(RefreshLock eventSuspension)
        {
          this._eventSuspension = eventSuspension;
        }

        public void Dispose()
        {
          // Disposing only clears the flag, so a repeated Dispose does nothing more.
          this._eventSuspension.IsLocked = false;
        }
      }

      #endregion
    }

    #endregion

    private IContainer components;
    public TreeView LayoutTree;
    internal ImageList TreeIcons;
    /// <summary>
    /// While this lock is held, layoutsChanged drops collection notifications and does not queue
    /// them.
    /// </summary>
    private RefreshLock _suspension;
    private LayoutManager _configuration;
    private SwatchCache _imageThumbnailProvider;
    private TreeNode _rootNode;
    /// <summary>
    /// Image keys added at runtime by CreateItemNode, recorded so that ReleaseImages removes only
    /// these and leaves the designer icons.
    /// </summary>
    private readonly List<string> _newImages = new List<string>();

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the MultipleLayoutControl class.
    /// </summary>
    public MultipleLayoutControl()
    {
      // Must run first, because RefreshLock and CreateTopElement use LayoutTree and its Font.
      InitializeComponent();

        _imageThumbnailProvider = new SwatchCache();
        _suspension = new RefreshLock(LayoutTree);

        // The tree starts with only the root node; layouts appear once Manager is set.
        CreateTopElement();
    }
    #endregion

    #region Properties

    internal LayoutManager Manager
    {
      get { return this._configuration; }
      set
      {
        // Assigning the same manager again does nothing, so handlers are not attached twice and
        // the tree is not rebuilt.
        if (ReferenceEquals(this._configuration, value))
        {
          return;
        }
        // Handlers are removed from the old manager before the swap, so its later events no longer
        // reach this control.
        if (this._configuration != null)
        {
          this._configuration.Layouts.CollectionChanged -= this.layoutsChanged;
          this._configuration.ActiveDocumentChanged -= this.ConfigSaved;
          this._configuration.LayoutsChanged -= this.ConfigChanged;
        }
        this._configuration = value;
        if (this._configuration != null)
        {
          this._configuration.Layouts.CollectionChanged += this.layoutsChanged;
          // ActiveDocumentChanged drives ConfigSaved, which sets the regular font; LayoutsChanged
          // drives ConfigChanged, which sets bold.
          this._configuration.ActiveDocumentChanged += this.ConfigSaved;
          this._configuration.LayoutsChanged += this.ConfigChanged;
        }
        // Rebuilds from scratch; with a null manager the root is left empty.
        this.UpdateControl();
      }
    }

    internal TreeNode RootNode
    {
      get { return this._rootNode; }
      private set { this._rootNode = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Designer-style setup: builds the tree and its image list, loads the icons from the resource
    /// stream and names icons 0 and 1 so nodes can use the key constants.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      var resources = new ComponentResourceManager(typeof(MultipleLayoutControl));
      this.LayoutTree = new TreeView();
      this.TreeIcons = new ImageList(this.components);
      this.SuspendLayout();
      resources.ApplyResources(this.LayoutTree, "treeLayouts");
      this.LayoutTree.AllowDrop = true;
      this.LayoutTree.BorderStyle = BorderStyle.FixedSingle;
      this.LayoutTree.HideSelection = false;
      this.LayoutTree.ImageList = this.TreeIcons;
      this.LayoutTree.LabelEdit = true;
      this.LayoutTree.LineColor = Color.Gray;
      this.LayoutTree.Name = "treeLayouts";
      this.LayoutTree.ShowNodeToolTips = true;
      this.LayoutTree.ShowRootLines = false;
      this.LayoutTree.BeforeCollapse += new TreeViewCancelEventHandler(this.treeLayouts_BeforeCollapse);
      this.LayoutTree.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeLayouts_NodeMouseClick);
      this.TreeIcons.ImageStream = (ImageListStreamer)resources.GetObject("imageListIcons.ImageStream");
      this.TreeIcons.TransparentColor = Color.Transparent;
      this.TreeIcons.Images.SetKeyName(0, ImgKeyLayout);
      this.TreeIcons.Images.SetKeyName(1, ImgKeyManager);
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.LayoutTree);
      this.Name = "MultipleLayoutControl";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Resets the swatch cache and removes the icons added to the image list.
    /// </summary>
    public void ReleaseImages()
    {
      if (this._imageThumbnailProvider != null)
      {
        this._imageThumbnailProvider.InitializeRamp();
      }
      // Every runtime key is removed from the image list. Clearing the record lets later
      // CreateItemNode calls fetch and add those swatches again.
      this._newImages.ForEach(this.RemoveImage);
      this._newImages.Clear();
    }

    /// <summary>
    /// Meant to be used in a using block. While the lock is held, layout collection changes do not
    /// reach the tree, and a second call before release throws.
    /// </summary>
    internal IDisposable LockRefresh()
    {
      return this._suspension.Lock();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
        // Detaching from the manager stops it from calling into this control once it is disposed.
        if (this._configuration != null)
        {
          this._configuration.Layouts.CollectionChanged -= this.layoutsChanged;
          this._configuration.ActiveDocumentChanged -= this.ConfigSaved;
          this._configuration.LayoutsChanged -= this.ConfigChanged;
        }
          if (this._imageThumbnailProvider != null)
          {
              this._imageThumbnailProvider.Dispose();
          }
      }
      base.Dispose(disposing);
    }

    private void CreateTopElement()
    {
      this.RootNode = new TreeNode
      {
        Name = TopNodeName,
        NodeFont = new Font(this.LayoutTree.Font, FontStyle.Bold),
        Text = Properties.Resources.RootNodeText
      };
      // The manager icon is used for both the normal and the selected state, so the icon does not
      // change on selection.
      this._rootNode.ImageKey = this._rootNode.SelectedImageKey = ImgKeyManager;
      this.LayoutTree.Nodes.Add(this._rootNode);
    }

    private void SetNodeFont(TreeNode node, bool isBold)
    {
      node.NodeFont = new Font(this.LayoutTree.Font, isBold ? FontStyle.Bold : FontStyle.Regular);
      // Reassigning the same text makes the tree measure the label again for the new font, so bold
      // text is not cut off.
      node.Text = node.Text;
    }

    private void UpdateControl()
    {
      try
      {
        // BeginUpdate inside try, with EndUpdate in finally, keeps drawing suspended for the whole
        // rebuild and turns it back on even if building a node throws.
        this.LayoutTree.BeginUpdate();
        // Only the root's children are cleared; the root node object itself is kept.
        this._rootNode.Nodes.Clear();
        if (this._configuration != null)
        {
          TreeNode node;
          foreach (var configurationItem in this._configuration.Layouts)
          {
            node = this.CreateConfigNode(configurationItem);
            // Only the layout equal to ActiveDocument is made bold; the others keep the tree's
            // font.
            if (Equals(configurationItem, this._configuration.ActiveDocument))
            {
              this.SetNodeFont(node, true);
            }
            this._rootNode.Nodes.Add(node);
          }
        }
      }
      finally
      {

        this.LayoutTree.EndUpdate();
      }
      // Expanding after EndUpdate shows the rebuilt layout nodes, and also leaves the root open
      // when the manager is null.
      this._rootNode.Expand();
    }

    /// <summary>
    /// Builds a layout node whose Tag is the layout object itself, which GetConfigurationNode
    /// matches by reference, with one child per frame in Frames order.
    /// </summary>
    private TreeNode CreateConfigNode(LayoutSyncManager item)
    {
      var node = new TreeNode
      {
        Name = item.Name,
        Text = item.Name,
        Tag = item
      };
      node.SelectedImageKey = node.ImageKey = ImgKeyLayout;

      node.Expand();

      foreach (var itemFormat in item.Frames)
      {
        var itemNode = this.CreateItemNode(itemFormat);
        node.Nodes.Add(itemNode);
      }
      return node;
    }

      private TreeNode CreateItemNode(FrameKey formatItem)
      {
          // The frame key's string serves as both image key and node Name, and SetNodeStyle finds
          // children by that Name. Frames with equal keys share one icon.
          var imageKey = formatItem.Key.ToString();
          // A swatch is fetched only the first time a key is seen. For example, three frames with
          // the same key add one image and one entry to _newImages.
          if (!this.TreeIcons.Images.ContainsKey(imageKey))
          {
              this._newImages.Add(imageKey);
              var bitmap = this._imageThumbnailProvider.GetSwatch(formatItem.Key);
              this.TreeIcons.Images.Add(imageKey, bitmap);
          }
          var node = new TreeNode();
          node.ImageKey = node.SelectedImageKey = imageKey;
          node.Name = formatItem.Key.ToString();
          node.Text = formatItem.Name;
          node.Tag = formatItem;
          return node;
      }
      #region Events handler



    private void layoutsChanged(object sender, CollectionChangedEventArgs<LayoutSyncManager> e)
    {
      // Changes that arrive while the lock is held are dropped and not replayed later.
      if (this._suspension.IsLocked)
      {
        return;
      }

      // Add, Remove and Replace use only the first entry of e.Items. Move appends a new node for
      // every listed item, Reset rebuilds the whole tree, and any other value changes nothing.
      switch (e.CollectionChangedType)
      {
        case CompressionLevel.Add:
          // Appends a node for the new layout and selects it with scrolling, even if a node for
          // that layout already exists.
          this.SetConfigurationNodeSelected(e.Items[0], true);
          break;
        case CompressionLevel.Remove:
          this.RemoveConfigurationItem(e.Items[0]);
          break;
        case CompressionLevel.Replace:
          this.ReplaceConfigurationItems(e.Items[0]);
          break;
        case CompressionLevel.Move:
          this.AddConfigurations(e.Items);
          break;
        case CompressionLevel.Reset:
          this.UpdateControl();
          break;
      }
    }

    /// <summary>
    /// Searches only the direct children of the root and matches Tag by reference, so an equal but
    /// distinct layout object is not found. Returns null when no node matches.
    /// </summary>
    private TreeNode GetConfigurationNode(LayoutSyncManager config)
    {
      TreeNode configNode = null;
      foreach (TreeNode node in this._rootNode.Nodes)
      {
        if (ReferenceEquals(node.Tag, config))
        {
          configNode = node;
          break;
        }
      }
      return configNode;
    }

    /// <summary>
    /// Runs on LayoutsChanged. It bolds the active layout's node and resyncs that node's children;
    /// it does nothing when there is no active document.
    /// </summary>
    private void ConfigChanged(object sender, EventArgs e)
    {
      var config = this._configuration.ActiveDocument;
      if (config == null)
      {
        return;
      }
      this.SetNodeStyle(config, true);
    }
    /// <summary>
    /// Runs on ActiveDocumentChanged. It works like ConfigChanged but sets the regular font.
    /// </summary>
    private void ConfigSaved(object sender, EventArgs e)
    {
      var config = this._configuration.ActiveDocument;
      if (config == null)
      {
        return;
      }
      this.SetNodeStyle(config, false);
    }

    #endregion

    private void ReplaceConfigurationItems(LayoutSyncManager config)
    {
      // The node is found by reference, so its Tag is the same object as config.
      TreeNode configNode = this.GetConfigurationNode(config);
      if (configNode == null)
      {
        return;
      }
      var configItem = configNode.Tag as LayoutSyncManager;
      if (configItem == null)
      {
        return;
      }

      // Captured before the children are cleared, so the node's open or closed state can be
      // restored after they are rebuilt.
      var expanded = configNode.IsExpanded;

      try
      {
        LayoutTree.BeginUpdate();
        configNode.Nodes.Clear(); //Remove all previous childrens

        if (!string.Equals(config.Name, configItem.Name))
        {
          configNode.Text = config.Name;
        }

        //Add children from the new item
        TreeNode formatNode;
        // Children are rebuilt in Frames order through CreateItemNode, which may add new swatch
        // images.
        foreach (var format in configItem.Frames)
        {
          formatNode = this.CreateItemNode(format);
          configNode.Nodes.Add(formatNode);
        }

        if (expanded)
        {
          configNode.Expand();
        }
        else
        {
          configNode.Collapse();
        }
      }
      finally
      {
        LayoutTree.EndUpdate();
      }
    }

    private void RemoveConfigurationItem(LayoutSyncManager config)
    {
      // A layout without a node is ignored; removing a node also removes its frame children.
      var configNode = this.GetConfigurationNode(config);
      if (configNode != null)
      {
        configNode.Remove();
      }
    }

    /// <summary>
    /// Set node style 
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// public void TestIt(LayoutSyncManager config)
    /// {
    ///    SetNodeStyle(config, false);
    ///    //some code
    /// }
    /// ]]>
    /// </example>
    /// <param name="config">Layout</param>
    /// <param name="isChanged">Whether the node is shown in bold</param>
    /// <returns>void</returns>
    private void SetNodeStyle(LayoutSyncManager config, bool isChanged)
    {
      // Returns early when the layout has no node, leaving fonts and children untouched.
      var configNode = this.GetConfigurationNode(config);
      if (configNode == null)
      {
        return;
      }
      this.SetNodeFont(configNode, isChanged);
      try
      {
        this.LayoutTree.BeginUpdate();

        // Walks Frames in order, updates the text of the child whose Name is that frame's key, and
        // moves it to the same index. For example, Frames [A,B,C] with children [B,A,C]: at i=0, A
        // is found at 1, removed and inserted at 0, giving [A,B,C], and i=1 and i=2 then match.
        // Frames without a matching child are skipped, and no child is added or removed.
        for (var i = 0; i < config.Frames.Count; i++)
        {
          var format = config.Frames[i];
          var childIndex = configNode.Nodes.IndexOfKey(format.Key.ToString());
          if (childIndex < 0)
          {
            continue;
          }
          var formatNode = configNode.Nodes[childIndex];
          formatNode.Text = format.Name;

          //Preserve the children formating order
          if (i != childIndex)
          {
            configNode.Nodes.RemoveAt(childIndex);
            configNode.Nodes.Insert(i, formatNode);
          }
        }
      }
      finally
      {
        this.LayoutTree.EndUpdate();
      }

    }

      /// <summary>
      /// Prevents the root node from being collapsed by the user.
      /// </summary>
      /// <param name="sender">Sender</param>
      /// <param name="e">TreeViewCancelEventArgs</param>
      /// <returns>void</returns>
    private void treeLayouts_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
      if (e.Action == TreeViewAction.Collapse)
      {
        // Cancels a collapse of the root, or of a missing node, so the layout nodes stay in view;
        // other nodes collapse normally.
        e.Cancel = (e.Node == null || e.Node == this._rootNode);
      }
    }

      /// <summary>
      /// Collapse all nodes
      /// </summary>
      /// <example>
      /// <![CDATA[
      /// public void TestIt()
      /// {
      ///    CollapseAll();
      /// }
      /// ]]>
      /// </example>
      /// <returns>void</returns>
    public void CollapseAll()
    {
      // Collapses each layout node; the root stays open.
      this.CollapseAllNodes(this._rootNode.Nodes);
    }

    private void CollapseAllNodes(TreeNodeCollection nodes)
    {
      this.LayoutTree.BeginUpdate();
      foreach (TreeNode node in nodes)
      {
        // Collapse(true) leaves the children's own expanded state unchanged, so reopening a node
        // shows them as they were.
        node.Collapse(true);
      }
      this.LayoutTree.EndUpdate();
    }

    /// <summary>
    /// expand all nodes
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// public void TestIt()
    /// {
    ///   ExpandAll();
    /// }
    /// ]]>
    /// </example>
    /// <returns>void</returns>
    public void ExpandAll()
    {
      this.ExpandAllNodes(this._rootNode.Nodes);
    }

    private void ExpandAllNodes(TreeNodeCollection nodes)
    {
      this.LayoutTree.BeginUpdate();
      foreach (TreeNode node in nodes)
      {
        // Opens only the nodes in this collection; deeper levels keep their state.
        node.Expand();
      }
      this.LayoutTree.EndUpdate();
    }

    /// <summary>
    /// Adds a layout node to the tree and optionally selects it.
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// public void TestIt()
    /// {
    ///   LayoutSyncManager item;
    ///   //some code
    ///   SetConfigurationNodeSelected(item, true);
    ///   //some code
    /// }
    /// ]]>
    /// </example>
    /// <param name="config">Layout</param>
    /// <param name="doScroll">bool</param>
    /// <returns>void</returns>
    private void SetConfigurationNodeSelected(LayoutSyncManager config, bool doScroll)
    {
        this.LayoutTree.BeginUpdate();
        var node = this.CreateConfigNode(config);
        this._rootNode.Nodes.Add(node);
        this.LayoutTree.EndUpdate();
        if (doScroll)
        {
            // Selecting the node and calling EnsureVisible scrolls the new layout into view,
            // expanding its parent if needed.
            this.LayoutTree.SelectedNode = node;
            node.EnsureVisible();
        }
    }

      /// <summary>
      /// Add list of layouts to the tree
    /// </summary>
      /// <example>
      /// <![CDATA[
      /// public void TestIt()
      /// {
      ///    IList<LayoutSyncManager> list;
      ///    //some code
      ///    AddConfigurations(list);
      ///    //some code
      /// }
      /// ]]>
      /// </example>
      /// <param name="configItems">List of layouts</param>
      /// <returns>void</returns>
    private void AddConfigurations(IList<LayoutSyncManager> configItems)
    {
      this.LayoutTree.BeginUpdate();
      TreeNode newNode;
      // Each item gets a new node appended after the existing ones, in list order; existing nodes
      // for the same layouts are not removed.
      foreach (var item in configItems)
      {
        //Create new node
        newNode = this.CreateConfigNode(item);
        //Add new node to the tree.
        this._rootNode.Nodes.Add(newNode);
      }

      this.LayoutTree.EndUpdate();

    }

    private void treeLayouts_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      //Changing the behaviour when right click on control
      if (e.Button == MouseButtons.Right && Control.ModifierKeys == Keys.Control)
      {
        var mouseHit = this.LayoutTree.HitTest(e.Location);
        // On the plus/minus glyph, every sibling of the clicked node is set to match its current
        // state: all expanded if it is expanded, otherwise all collapsed. The root has no parent
        // and is skipped.
        if (mouseHit.Location == TreeViewHitTestLocations.PlusMinus)
        {
          var node = mouseHit.Node;
          var parent = node.Parent;
          if (parent != null)
          {
            if (node.IsExpanded)
            {
              this.ExpandAllNodes(parent.Nodes);
            }
            else
            {
              this.CollapseAllNodes(parent.Nodes);
            }
          }
        }
        // Returns for every Ctrl+right click, so such a click never changes the selection.
        return;
      }

      //Select node when clicked on control
      if (e.Button == MouseButtons.Right && this.LayoutTree.SelectedNode != e.Node)
      {
        this.LayoutTree.SelectedNode = e.Node;
      }
    }

    private void RemoveImage(string key)
    {
      // Called only for keys recorded in _newImages.
      this.TreeIcons.Images.RemoveByKey(key);
    }
    #endregion
  }
  #endregion
}
