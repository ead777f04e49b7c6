/*
 * Implements a modal ArcGIS catalog browser for opening and saving objects, backed by its own
 * GxCatalogEx instance rather than the system catalog. On load it removes disk connections from
 * that catalog that the system catalog lacks, builds the location combo's root items and navigates
 * to the remembered path. Choosing a location refills a cache of list items from the object's
 * children, and FillListView then rebuilds the visible list from that cache using the selected
 * filter and the search text. The accept button either collects filter-approved items into
 * m_selection (open) or asks the filter whether and how to save (save), then closes with OK. A
 * history drop-down, a filter combo that keeps a composite "all" entry last, and IGuiSettings
 * persistence all work on the same combo and list state.
 */
namespace SoldeVik.Common.UI
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Text;
  using System.Windows.Forms;
  using System.Text.RegularExpressions;
  using AL;
  using ObriNo.UI.Controls;
  using ToolStripVS2005Renderer = SoldeVik.IxdaVan.UI.WinFormsControls.ToolStripVS2005Renderer;
  using ESRI.ArcGIS.Catalog;
  using ESRI.ArcGIS.CatalogUI;
  using Utils.AL;
  using Utils.Logging;
  using Utils.UI;

  public partial class SmartGxDialog : Form, IGxDialog, IGxObjectFilterCollection, IGuiSettings
  {
    // constants
    public const string _OPEN_NAME = "SmartGxDialog_Open";
    public const string _SAVE_NAME = "SmartGxDialog_Save";
    /// <summary>
    /// Each match is either a double-quoted run, captured as "quoted", or a run without spaces,
    /// captured as "unquoted". The accept handler reads only the quoted group, so the input "a b"
    /// "c" yields a b and c, and in "a" b the unquoted b is skipped.
    /// </summary>
    private static readonly Regex quotedPathRegex = new Regex(@"""(?<quoted>[^""]+)""|(?<unquoted>[^ ]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    
    /// <summary>
    /// Objects chosen on accept. The list is cleared at the start of every accept attempt, and
    /// DoModalOpen returns it as the selection.
    /// </summary>
    private readonly GxList m_selection;
    /// <summary>
    /// Acquired by OnFavoriteSelected around navigation to a history entry; InitFavoritesHistory
    /// returns early unless IsOpen, so applying a history entry adds no new entry.
    /// </summary>
    private readonly Locker m_comboSelLock;
    // set our own catalog
    private readonly IGxCatalog m_configCatalog;
    /// <summary>
    /// Every list item built for the current location, shown or not. FillListView filters this list
    /// instead of querying the catalog again.
    /// </summary>
    private readonly List<ListViewItem> m_allObjectsCache;
    /// <summary>
    /// Maps an object's SmallImage handle value to an index. Small and large images are always
    /// added in pairs, so one index is valid in both image lists.
    /// </summary>
    private readonly SortedList<int, int> m_imageMap;
    /// <summary>
    /// Set by InitGxCatalogDisks to the private catalog's root object and its combo item;
    /// OnConnectFolder looks up and inserts new connections under them.
    /// </summary>
    private IGxObject m_configRoot;
    private GxObjectComboBoxItem m_diskRoot;
    /// <summary>
    /// Set by DoModalOpen or DoModalSave; OnOpenAcceptButtonClick branches on it.
    /// </summary>
    private DialogType m_type;
    /// <summary>
    /// Path navigated to on load. OnClosed overwrites it when RememberLocation is set, and the
    /// IGuiSettings members save and restore it.
    /// </summary>
    private string m_strInitFile;
    private bool m_bRememberLocation;
    private bool m_bAllowAllFilter = true;
    private GxCompositeFilter m_compositeFilter;
    /// <summary>
    /// Neighbours of the checked history entry. New entries go in at index 0, so m_next is the
    /// older entry below and m_previous the newer one above; the back button clicks m_next and the
    /// forward button clicks m_previous.
    /// </summary>
    private ToolStripMenuItem m_next;
    private ToolStripMenuItem m_previous;
    /// <summary>
    /// Height removed from the form when the action box collapses; it is added back on expand.
    /// </summary>
    private int m_verticalShrinkSize;
    /// <summary>
    /// Maximum number of history entries, enforced on the next navigation.
    /// </summary>
    private int m_visibleHistoryEndries = 10;
    private bool m_replacingObject;
    /// <summary>
    /// Backs the Name property, which hides the inherited Form.Name. The designer's Name assignment
    /// in InitializeComponent therefore lands here, so the save box starts with that text until a
    /// caller sets Name.
    /// </summary>
    private string m_name;
    
    public SmartGxDialog()
    {
      // Must come first, because the steps below use controls that InitializeComponent creates.
      InitializeComponent();
      
      // init fields
      m_strInitFile = string.Empty;
      m_selection = new GxList();
      m_allObjectsCache = new List<ListViewItem>();
      m_imageMap = new SortedList<int, int>();

      // init image list comparer
      m_listView1.ListViewItemSorter = new ListItemComparer(0, SortOrder.Ascending);
      
      // create new catalog instance
      m_configCatalog = new GxCatalogEx();
      m_comboSelLock = new Locker();
      m_bAllowAllFilter = true;
      m_visibleHistoryEndries = 10;

      m_comboLocation.ComboBox.ItemHeight = 16;

      // Adds the composite filter as the only combo entry; AddFilter later inserts real filters in
      // front of it.
      InitUserInterface();
    }
    
    [DefaultValue(true)]
    public bool AllowActions
    {
      // Shows or hides the collapsible box that holds controls added with AddAction.
      get { return m_actionContainer.Visible; }
      set { m_actionContainer.Visible = value; }
    }

    [DefaultValue(true)]
    public bool AllowQuickStart
    {
      // Maps to the split container's first panel, which the designer fills with a dark background
      // colour.
      get { return !m_splitContainer.Panel1Collapsed; }
      set { m_splitContainer.Panel1Collapsed = !value; }
    }

    [DefaultValue(true)]
    public bool AllowAllFilter
    {
      // When false, OnFilterSelectionChanged moves the selection off the composite entry, and the
      // drop-down handlers hide that entry while the list is open.
      get { return m_bAllowAllFilter; }
      set { m_bAllowAllFilter = value; }
    }

    [DefaultValue(10)]
    public int HistoryDeep
    {
      // A lower value takes effect only when InitFavoritesHistory next runs; existing entries are
      // not trimmed before then.
      get { return m_visibleHistoryEndries; }
      set { m_visibleHistoryEndries = value; }
    }

    #region Action Control Handling
    
    /// <summary>
    /// Grows the action box by the control's height plus the panel's top and bottom margins. For
    /// example, a 30-pixel control with 3-pixel margins adds 36. A control that is already present
    /// is ignored, so its height is counted only once.
    /// </summary>
    public void AddAction(Control action)
    {
      if (action == null)
        throw new ArgumentNullException("action");

      if (m_actionPanel.Controls.Contains(action))
        return;

      m_actionPanel.Controls.Add(action);
      m_actionContainer.Height += (action.Height + m_actionPanel.Margin.Top + m_actionPanel.Margin.Bottom);
    }

    /// <summary>
    /// Shrinks the box by the same formula, using the control's height now. A control whose height
    /// changed after AddAction therefore shrinks the box by a different amount than it grew.
    /// </summary>
    public void RemoveAction(Control action)
    {
      if (action == null)
        throw new ArgumentNullException("action");

      if (!m_actionPanel.Controls.Contains(action))
        return;

      m_actionPanel.Controls.Remove(action);
      m_actionContainer.Height -= (action.Height + m_actionPanel.Margin.Top + m_actionPanel.Margin.Bottom);
    }

    /// <summary>
    /// Resets the box to a fixed 24 pixels, whatever heights the removed controls had.
    /// </summary>
    public void CleanActions()
    {
      m_actionPanel.Controls.Clear();
      m_actionContainer.Height = 24;
    }

    /// <summary>
    /// On collapse, stores TotalHeight minus the collapsed Height and shrinks the form by that
    /// much; on expand, adds back the last stored value. For example, TotalHeight 120 and a
    /// collapsed height of 24 remove 96. Layout is suspended so the resize happens in one pass.
    /// </summary>
    private void OnCollapseStateChanged(object sender, EventArgs e)
    {
      this.SuspendLayout();

      if (m_actionContainer.Collapsed)
        m_verticalShrinkSize = (m_actionContainer.TotalHeight - m_actionContainer.Height);

      if (m_actionContainer.Collapsed)
        Height -= m_verticalShrinkSize;
      else
        Height += m_verticalShrinkSize;
      
      this.ResumeLayout();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Order matters: stale disk connections are pruned before the combo is built from the private
    /// catalog, and the history is cleared before any navigation. Exceptions are logged, and
    /// base.OnLoad always runs, so Load subscribers still fire.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      try
      {
        InitCatalog();
        ResetHistory();
        InitGxCatalogDisks();

        CatalogLocationComboBox_SelectChanged(m_strInitFile);

      } catch (Exception ex)
      {
        Logger.Error(ex, "Initializing the dialog failed.");

      } finally
      {
        base.OnLoad(e);
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      // After the base call, stores the selected combo item's path so the next OnLoad, or
      // SaveSettings, can reuse it.
      base.OnClosed(e);

      if (!m_bRememberLocation)
        return;
      
      m_strInitFile = ((GxObjectComboBoxItem) m_comboLocation.SelectedItem).Path;
    }
    #endregion

    #region Toolbar
    /// <summary>
    /// On ArcGIS 10.x both image lists treat black as transparent. On other versions AddImages
    /// makes each bitmap's top-left pixel colour transparent instead.
    /// </summary>
    private void InitUserInterface()
    {
      StyleHelper.DisableFlicker(m_listView1);

      m_toolbar.Renderer = new ToolStripVS2005Renderer(); // to keep design

      m_compositeFilter = new GxCompositeFilter();
      m_compositeFilter.Name = Resources.AllFilterName;
      m_compositeFilter.Description = Resources.AllFilterDescription;
      m_objectFilterCombo.Items.Add(new ComboBoxItem<IGxObjectFilter>(m_compositeFilter, m_compositeFilter.Description));
      m_objectFilterCombo.SelectedIndex = 0;
      
      if (ArcGisUtils.IsArcGis10X())
      {
        m_imageListSmall.TransparentColor = Color.Black;
        m_imageListLarge.TransparentColor = Color.Black;
      }
    }

    /// <summary>
    /// Collects the FullName of each disk connection under the system catalog root and deletes
    /// every disk connection in the private catalog that is not among them. The catalog is then
    /// refreshed and saved.
    /// </summary>
    private void InitCatalog()
    {
      // get the root object of the system catalog
      IGxObject systemRoot = GetInternalCatalog(new GxDialogClass().InternalCatalog);

      // find all root folders
      IEnumerable<IGxObject> childs = GxObjectUtils.GetChildren(systemRoot);

      // find child folders
      List<string> desks = new List<string>();
      foreach (IGxObject child in childs)
      {
        if (child is IGxDiskConnection)
          desks.Add(child.FullName);
      }
      // sort the names for BinarySearch
      IComparer<string> ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
      // BinarySearch below needs the list sorted with the same case-insensitive comparer, or
      // lookups may miss names that are present.
      desks.Sort(ordinalIgnoreCase);

      IGxObject configCatalog = GetInternalCatalog(m_configCatalog);
      
      // remove the disk entries if nessascary
      foreach (IGxObject gxobject in GxObjectUtils.GetChildren(configCatalog))
      {
        // A negative BinarySearch result means the system catalog has no connection with this
        // name.
        if (gxobject is IGxDiskConnection && desks.BinarySearch(gxobject.FullName, ordinalIgnoreCase) < 0)
          ((IGxObjectContainer) configCatalog).DeleteChild(gxobject);
      }

      // update the catalog
      configCatalog.Refresh();
      ((IGxFile) m_configCatalog).Save();
    }

    /// <summary>
    /// Returns null when the catalog does not implement IGxObject.
    /// </summary>
    private static IGxObject GetInternalCatalog(IGxCatalog catalog)
    {
      return catalog as IGxObject;
    }
    #endregion

    #region Images

    /// <summary>
    /// Objects without IGxObjectUI get no image. The small handle value is the key, so objects
    /// sharing a small image share one entry; the recorded index is the last one in the small list,
    /// which matches the large list because both are appended together.
    /// </summary>
    private void AddImages(IGxObject gxObject)
    {
      IGxObjectUI objectUI = gxObject as IGxObjectUI;
      if (objectUI == null)
        return;

      int key = objectUI.SmallImage;
      if (m_imageMap.ContainsKey(key))
        return;

      Bitmap smallImage = Image.FromHbitmap(new IntPtr(objectUI.SmallImage));
      Bitmap largeImage = Image.FromHbitmap(new IntPtr(objectUI.LargeImage));
      if (!ArcGisUtils.IsArcGis10X())
      {
        // Makes the top-left pixel's colour transparent in each bitmap, on the assumption that
        // this pixel holds the background.
        smallImage.MakeTransparent(smallImage.GetPixel(0, 0));
        largeImage.MakeTransparent(largeImage.GetPixel(0, 0));
      }

      m_imageListSmall.Images.Add(smallImage);
      m_imageListLarge.Images.Add(largeImage);
      m_imageMap.Add(key, m_imageListSmall.Images.Count - 1);
    }

    /// <summary>
    /// Adds the image pair on first use. Returns null for objects without IGxObjectUI.
    /// </summary>
    private Bitmap FindSmallImage(IGxObject gxObject)
    {
      IGxObjectUI objectUI = gxObject as IGxObjectUI;
      if (objectUI == null)
        return null;

      if (!m_imageMap.ContainsKey(objectUI.SmallImage))
        AddImages(gxObject);

      return (Bitmap) m_imageListSmall.Images[m_imageMap[objectUI.SmallImage]];
    }

    /// <summary>
    /// Returns -1 for objects without IGxObjectUI, and the list item is then shown without an
    /// image.
    /// </summary>
    private int FindSmallImageIndex(IGxObject gxObject)
    {
      IGxObjectUI objectUI = gxObject as IGxObjectUI;
      if (objectUI == null)
        return -1;

      if (!m_imageMap.ContainsKey(objectUI.SmallImage))
        AddImages(gxObject);

      return m_imageMap[objectUI.SmallImage];
    }

    /// <summary>
    /// Prefers IGxDisplayName for the caption. The new item is linked to its parent item but not
    /// put into the combo's Items; each caller inserts it at the position it needs.
    /// </summary>
    private GxObjectComboBoxItem CreateNativeGxObject(IGxObject gxObject, GxObjectComboBoxItem parent)
    {
      if (gxObject == null)
        throw new ArgumentNullException("gxObject");

      Bitmap image = FindSmallImage(gxObject);
      string displayName = gxObject is IGxDisplayName
        ? ((IGxDisplayName) gxObject).DisplayName : gxObject.Name;

      GxObjectComboBoxItem item = new GxObjectComboBoxItem(gxObject, displayName, image, 0);
      if (parent != null)
        parent.AddChild(item);

      return item;
    }

    #endregion

    #region Open/Save Dialog
    
    /// <summary>
    /// selection stays null unless the dialog closes with OK. The int handle is wrapped in
    /// ArcMapWindow so the host window owns the dialog.
    /// </summary>
    public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
    {
      selection = null;

      m_type = DialogType.Open;

      if ((ShowDialog(new ArcMapWindow(parentWindow))) != DialogResult.OK)
        return false;
      
      selection = m_selection;
      
      return true;
    }

    public bool DoModalSave(int parentWindow)
    {
      // Prefills the name box from the hiding Name property, that is from m_name.
      m_objectPathTextBox.Text = this.Name;
      m_type = DialogType.Save;

      return (ShowDialog(new ArcMapWindow(parentWindow)) == DialogResult.OK);
    }

    #region Attributes
      
    [DefaultValue(true)]
    public bool AllowMultiSelect
    {
        get { return m_listView1.MultiSelect; }
        set { m_listView1.MultiSelect = value; }
    }

    [Localizable(true)]
    public String Title
    {
        get { return this.Text; }
        set { this.Text = value; }
    }

    [Localizable(true)]
    public String ButtonCaption
    {
        // Write-only; sets the accept button's text for both open and save.
        set { m_openButton.Text = value; }
    }

    [DefaultValue(false)]
    public bool ReplacingObject
    {
      // Reset to false on every accept; set to true only after the user confirms an overwrite
      // while saving.
      get { return m_replacingObject; }
      private set { m_replacingObject = value; }
    }

    public void set_StartingLocation(ref object A_1)
    {
      throw new NotSupportedException();
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IGxObject FinalLocation
    {
      // The object of the location shown in the combo; in save mode OnOpenAcceptButtonClick passes
      // it to CanSaveObject.
      get { return ((GxObjectComboBoxItem) m_comboLocation.SelectedItem).Value; }
    }

    
    public bool RememberLocation
    {
      set { m_bRememberLocation = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
    public IGxObjectFilter ObjectFilter
    {
      // The setter selects the entry holding this exact instance. A filter never added through
      // AddFilter, other than the composite, leaves the selection unchanged.
      get { return ((ComboBoxItem<IGxObjectFilter>) m_objectFilterCombo.SelectedItem).Value; }
      set
      {
        foreach (ComboBoxItem<IGxObjectFilter> filter in m_objectFilterCombo.Items)
        {
          if (!object.ReferenceEquals(filter.Value, value))
            continue;

          m_objectFilterCombo.SelectedItem = filter;
          break;
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IGxCatalog InternalCatalog
    {
      get { return m_configCatalog; }
    }

    /// <summary>
    /// Holds the typed name after a save is accepted.
    /// </summary>
    public String Name
    {
      get { return m_name; }
      set { m_name = value; }
    }
    #endregion
    #endregion

    #region GUI logic

    #region IGuiSettings Members

    /// <summary>
    /// Uses Add, so a dictionary that already holds any of these keys throws ArgumentException.
    /// Layout is stored as the int value of View, and Remembered is written only when
    /// RememberLocation is set.
    /// </summary>
    void IGuiSettings.SaveSettings(IDictionary<string, object> settings)
    {
      settings.Add("Layout", (int) m_listView1.View);
      settings.Add("Collapsed", m_actionContainer.Collapsed);
      settings.Add("SelectedFilter", ObjectFilter.Name);
      if(m_bRememberLocation)
        settings.Add("Remembered", m_strInitFile);
    }

    void IGuiSettings.LoadSettings(IDictionary<string, object> settings)
    {
      object value;

      // Layout was saved as a boxed int, which unboxes to the View enum. PerformClick runs
      // OnMenuItemViewStyleClicked so the check marks and button image follow. View is then also
      // set directly, which covers a menu item that was already checked and whose handler returned
      // early.
      if (settings.TryGetValue("Layout", out value) && value != null)
      {
        switch ((View) value)
        {
          case View.LargeIcon: m_menuItemLargeIcon.PerformClick(); break;
          case View.List: m_menuItemList.PerformClick(); break;
          case View.Details: m_menuItemDetails.PerformClick(); break;
          case View.Tile: m_menuItemIconTile.PerformClick(); break;
        }

        m_listView1.View = (View) value;
      }

      if (settings.TryGetValue("Collapsed", out value) && value != null)
        m_actionContainer.Collapsed = Convert.ToBoolean(value);

      // The filter is matched by Name; if no entry matches, the current selection stays.
      if (settings.TryGetValue("SelectedFilter", out value) && value != null)
      {
        foreach (ComboBoxItem<IGxObjectFilter> item in m_objectFilterCombo.Items)
        {
          if (!object.Equals(item.Value.Name, value))
            continue;
          m_objectFilterCombo.SelectedItem = item;
          break;
        }
      }

      // A stored null becomes an empty string, and OnLoad then skips navigation.
      if (settings.TryGetValue("Remembered", out value))
        m_strInitFile = ((value != null) ? (string) value : string.Empty);
    }

    #endregion

    #region Location Combo Box

    private void OnLocationSelectedIndexChanged(object sender, EventArgs e)
    {
      // Clears the search pattern so the new location is not shown filtered by the previous one.
      m_toolStripSearchResultTbx.Text = string.Empty;

      object selectedItem = m_comboLocation.SelectedItem;
      // With no selection, the list is emptied and the up button and m_buttonDisconnect (wired to
      // OnNewFolder) are disabled.
      if (selectedItem == null)
      {
        this.CleanLocationBoxAndListView();
        m_buttonLocationUp.Enabled = false;
        m_buttonDisconnect.Enabled = false;
        return;
      }

      GxObjectComboBoxItem item = ((GxObjectComboBoxItem) m_comboLocation.SelectedItem);
      
      // Up needs a parent item; a new folder can be created only inside an IGxFolder.
      m_buttonLocationUp.Enabled = (item.Parent != null);
      m_buttonDisconnect.Enabled = (item.Value is IGxFolder);
      
      FillListView(item.Value);

      // Prunes combo entries whose objects are no longer valid, then records the location in the
      // history.
      FixRegisteredDirectoriesComboBox();
      InitFavoritesHistory();
    }

    private void AdjustDropDownWidth(object sender, EventArgs e)
    {
      ComboBoxUtils.AdjustDropDownWidthByItems((ComboBox) m_comboLocation.ComboBox);
    }

    /// <summary>
    /// Also disables m_buttonConnect, which is wired to OnDisconnect, because no list item is
    /// selected.
    /// </summary>
    private void CleanLocationBoxAndListView()
    {
      m_allObjectsCache.Clear();
      m_listView1.Items.Clear();
      m_objectPathTextBox.Text = string.Empty;
      m_objectPathTextBox.AutoCompleteCustomSource.Clear();
      m_buttonConnect.Enabled = false;
    }

    /// <summary>
    /// Rebuilds the visible list from the cache. Without search text, every item the filter accepts
    /// is shown. With search text, the text is used as a case-insensitive regex with only dots
    /// escaped: "a.b" matches a literal dot, while "^road" still matches names that start with
    /// road. Errors are logged and that item is skipped.
    /// </summary>
    private void FillListView()
    {
      IGxObjectFilter filter = ObjectFilter;

      try
      {
        m_listView1.BeginUpdate();

        m_listView1.Items.Clear();

        if (string.IsNullOrEmpty(m_toolStripSearchResultTbx.Text))
        {
          foreach (ListViewItem listViewItem in m_allObjectsCache)
          {
            try
            {
              if (filter.CanDisplayObject((IGxObject) listViewItem.Tag))
              {
                m_listView1.Items.Add(listViewItem);
              }
            }
            catch (Exception ex)
            {
              Logger.Error(ex, "Parsing an item of the listview failed.", listViewItem.Name);
            }
          }
        } else
        {
          string search = m_toolStripSearchResultTbx.Text.Replace(".", "\\.");
          foreach (ListViewItem listViewItem in m_allObjectsCache)
          {
            try
            {
              if (filter.CanDisplayObject((IGxObject) listViewItem.Tag) &&
                Regex.Match(listViewItem.Text, search, RegexOptions.IgnoreCase).Success)
              {
                m_listView1.Items.Add(listViewItem);
              }
            }
            catch (Exception ex)
            {
              Logger.Error(ex, "Parsing an item of the listview failed.", listViewItem.Name);
            }
          }
        }
      }
      finally
      {
        // Runs in finally, so the list is repainted even if an exception escapes.
        m_listView1.EndUpdate();
      }
    }

    /// <summary>
    /// Autocomplete is switched off while its custom source is rebuilt and turned back on at the
    /// end.
    /// </summary>
    private void FillListView(IGxObject parentGxObject)
    {
      m_objectPathTextBox.AutoCompleteSource = AutoCompleteSource.None;

      CleanLocationBoxAndListView();

      try
      {
        // Refreshed so children added or removed outside the dialog are picked up. Children are
        // only cached here; the filtered fill below decides what is shown.
        parentGxObject.Refresh();
        
        foreach (IGxObject child in GxObjectUtils.GetChildren(parentGxObject))
          ConvertNativeObjectToListItem(child, true);

      } catch (NotImplementedException ex)
      {
        // Children converted before the exception stay in the cache and are still shown.
        Logger.Error("Refresh before access of childs in CatalogLocationBox_SelectChanged failed", ex);
      }
     
      FillListView();

      m_objectPathTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
    }
    #endregion

    #region Changed Events
    /// <summary>
    /// Column 0 shows the display name and column 1 the Category. Tag holds the object, which the
    /// sorter, filter and accept logic read back, and the tooltip joins the object's path with
    /// dots. Each item also goes into the cache and the autocomplete source.
    /// </summary>
    private ListViewItem ConvertNativeObjectToListItem(IGxObject nativeGxObject, bool skipListView)
    {
      try
      {
        string displayName = nativeGxObject is IGxDisplayName ? 
          ((IGxDisplayName)nativeGxObject).DisplayName : nativeGxObject.Name;
            
        ListViewItem lvItem = new ListViewItem(displayName);

        ListViewItem.ListViewSubItem subItem =  new ListViewItem.ListViewSubItem();
        subItem.Text = nativeGxObject.Category;
        lvItem.SubItems.Add(subItem);

        int imageIndex = FindSmallImageIndex(nativeGxObject);        
        lvItem.ImageIndex = imageIndex;
        lvItem.Tag = nativeGxObject;
        lvItem.ToolTipText = GxObjectUtils.CreatePath(nativeGxObject, ".");

        // the list view is filled later on when only caching
        if (!skipListView)
          m_listView1.Items.Add(lvItem);
        m_allObjectsCache.Add(lvItem);
        m_objectPathTextBox.AutoCompleteCustomSource.Add(displayName);

        return lvItem;
      }
      catch (NotImplementedException ex)
      {
        Logger.Error("ConvertNativeObjectToListItem failed, continuing...", ex);
      }
      // Reached only after a NotImplementedException; the object then appears neither in the list
      // nor in the cache.
      return null;
    }

    #endregion

    #region ConfigLocation

    #region Catalog

    /// <summary>
    /// Invalid items are collected first and removed afterwards, because removing from Items while
    /// enumerating it would break the foreach.
    /// </summary>
    private void FixRegisteredDirectoriesComboBox()
    {
      List<GxObjectComboBoxItem> invalids = new List<GxObjectComboBoxItem>();
      foreach (GxObjectComboBoxItem gxObjectItem in m_comboLocation.Items)
      {
        try
        {
          if (!gxObjectItem.Value.IsValid)
            invalids.Add(gxObjectItem);
        }
        catch (NotImplementedException ex)
        {
          Logger.Error("Invalid item {0} (ignored)", ex);
        }
      }
      invalids.ForEach(RemoveGxObjectFromLocationBox);
    }

    /// <summary>
    /// If GxObjectUtils.FindChild finds the chosen path under the catalog root, the matching combo
    /// item is selected. Otherwise the folder is connected, its status refreshed and the catalog
    /// saved; the new item goes directly after the root item, and the list is refilled if the root
    /// is the location being shown.
    /// </summary>
    private void OnConnectFolder(object sender, EventArgs e)
    {
      string strPath = null;
      using (FolderBrowserDialog fbd = new FolderBrowserDialog())
      {
        fbd.Description = Resources.DescriptionFolderBrowser;
        fbd.RootFolder = Environment.SpecialFolder.Desktop;
        
        // Cancelling the folder browser returns without changing anything.
        if (fbd.ShowDialog(this) != DialogResult.OK)
          return;

        strPath = fbd.SelectedPath;
      }

      IGxObject rslt = GxObjectUtils.FindChild(m_configRoot, strPath);
      if (rslt != null)
      {
        m_comboLocation.SelectedItem = m_diskRoot.FildChild(rslt);
        return;
      }

      rslt = (IGxObject) m_configCatalog.ConnectFolder(strPath);
      if (rslt != null)
      {
        ((IGxDiskConnection2) rslt).RefreshStatus();
        // update the catalog
        ((IGxFile) m_configCatalog).Save();
        GxObjectComboBoxItem diskItem = CreateNativeGxObject(rslt, m_diskRoot);
        m_comboLocation.Items.Insert(m_comboLocation.Items.IndexOf(m_diskRoot) + 1, diskItem);
        
        GxObjectComboBoxItem locationSelectedItem = (GxObjectComboBoxItem) m_comboLocation.SelectedItem;
        if (locationSelectedItem.Value == GetInternalCatalog(m_configCatalog))
          FillListView(locationSelectedItem.Value);
      }
      else
      {
        MessageBox.Show(this, Resources.ExceptionConnectFolder, Resources.ExceptionConnectFolderCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

    #endregion


    #region ComboBox Monitoring
    /// <summary>
    /// Only selected items that are both disk connections and IGxFile are disconnected, by path. A
    /// failure is logged, and the loop moves on to the rest. The catalog is saved once after the
    /// loop, and items are removed only after the loop, so SelectedItems is not changed while it is
    /// being enumerated.
    /// </summary>
    private void OnDisconnect(object sender, EventArgs e)
    {
      List<ListViewItem> selected = new List<ListViewItem>();
      foreach (ListViewItem obj in m_listView1.SelectedItems)
      {
        if (!(obj.Tag is IGxDiskConnection))
          continue;

        if (!(obj.Tag is IGxFile))
          continue;

        try
        {
          m_configCatalog.DisconnectFolder(((IGxFile) obj.Tag).Path);
          selected.Add(obj);
        } catch (Exception ex)
        {
          Logger.Error(ex, "Disconnecting the folder \"{0}\" failed.", obj.Text);
        }
      }

      ((IGxFile) m_configCatalog).Save();

      selected.ForEach(delegate(ListViewItem item) { item.Remove(); });
      
      FixRegisteredDirectoriesComboBox();
    }

    /// <summary>
    /// Works only when the shown location is an IGxFile; its Path is the parent directory.
    /// </summary>
    private void OnNewFolder(object sender, EventArgs e)
    {
      IGxFile selItemValue = ((GxObjectComboBoxItem) m_comboLocation.SelectedItem).Value as IGxFile;
      if (selItemValue == null)
        return;

      string rootPath = selItemValue.Path;

      // find a nonexistent new item name
      string directoryName = Resources.NewFolderName;
      string applicationRootPath = Path.Combine(rootPath, directoryName);
      int c = 0;
      // Tries the base name, then the format with 0, 1, 2 and so on, until neither a file nor a
      // directory has that path. If the base name and the format with 0 both exist, the format
      // with 1 is used.
      while (File.Exists(applicationRootPath) || Directory.Exists(applicationRootPath))
      {
        directoryName = string.Format(Resources.NewFolderNameFormat, c++);
        applicationRootPath = Path.Combine(rootPath, directoryName);
      }

      // knowing a nonexisting directory name, create one
      try
      {
        Directory.CreateDirectory(applicationRootPath);
      } catch (Exception ex)
      {
        Logger.Error(ex, "creating directory \"{0}\" failed.", applicationRootPath);
        MessageBox.Show(this, Resources.DirectoryCreationFailed, Resources.DirectoryCreationFailedCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // register it in catalog and refresh afterwards to redraw
      IGxFile fileCatalogEntry = new GxFolderClass();
      fileCatalogEntry.Path = applicationRootPath;
      IGxObject parentCatalog = (IGxObject) selItemValue;
      ((IGxObject) fileCatalogEntry).Attach(parentCatalog, m_configCatalog);
      parentCatalog.Refresh();
      
      IGxObject newlyCreatedCatalogEntry = GxObjectUtils.FindChild(parentCatalog, ((IGxObject) fileCatalogEntry).Name);
      
      // The item is added to the visible list at once and opened for renaming.
      ConvertNativeObjectToListItem(newlyCreatedCatalogEntry, false).BeginEdit();
    }

    /// <summary>
    /// Shared by all four view menu items. Clicking the item that is already checked does nothing;
    /// otherwise only the clicked item ends up checked, and its image becomes the split button's
    /// image.
    /// </summary>
    private void OnMenuItemViewStyleClicked(object sender, EventArgs e)
    {
      ToolStripMenuItem selected = (ToolStripMenuItem) sender;
      if (selected.Checked)
        return;

      ToolStripMenuItem[] all = { m_menuItemLargeIcon, m_menuItemList, m_menuItemDetails, m_menuItemIconTile };

      foreach (ToolStripMenuItem item in all)
        item.Checked = false;

      selected.Checked = true;
      m_buttonViewStyle.Image = selected.Image;

      if (object.ReferenceEquals(selected, m_menuItemLargeIcon))
        m_listView1.View = View.LargeIcon;
      else if (object.ReferenceEquals(selected, m_menuItemList))
        m_listView1.View = View.List;
      else if (object.ReferenceEquals(selected, m_menuItemDetails))
        m_listView1.View = View.Details;
      else if (object.ReferenceEquals(selected, m_menuItemIconTile))
        m_listView1.View = View.Tile;
    }
    #endregion

    /// <summary>
    /// Removes the entry from the combo and also calls Remove on the item itself.
    /// </summary>
    private void RemoveGxObjectFromLocationBox(GxObjectComboBoxItem item)
    {
      m_comboLocation.Items.Remove(item);
      item.Remove();
    }

    #endregion

    #region Init History Structure

    /// <summary>
    /// Runs after each location change unless a history entry is being applied. Entries above the
    /// checked one are dropped, the new location goes in at the top, and the list is trimmed from
    /// the bottom to HistoryDeep. For example, [C, B checked, A] followed by a move to D gives [D
    /// checked, B, A], or [D checked, B] with a limit of 2.
    /// </summary>
    private void InitFavoritesHistory()
    {
      if (!m_comboSelLock.IsOpen)
        return;

      // drop the entries in front of the current one
      while (m_recentButton.DropDownItems.Count > 0 &&
        !((ToolStripMenuItem) m_recentButton.DropDownItems[0]).Checked)
        m_recentButton.DropDownItems.RemoveAt(0);

      GxObjectComboBoxItem item = (GxObjectComboBoxItem) m_comboLocation.SelectedItem;

      var menuItem = new ToolStripMenuItem(item.Capture);
      menuItem.Click += OnFavoriteSelected;
      menuItem.CheckedChanged += OnFavoriteCheckedChanged;
      menuItem.Tag = item.Path;
      m_recentButton.DropDownItems.Insert(0, menuItem);

      while (m_recentButton.DropDownItems.Count > m_visibleHistoryEndries)
        m_recentButton.DropDownItems.RemoveAt(m_recentButton.DropDownItems.Count - 1);


      foreach (ToolStripMenuItem entry in m_recentButton.DropDownItems)
        entry.Checked = false;

      // Checking the entry raises OnFavoriteCheckedChanged, which updates the back and forward
      // targets.
      menuItem.Checked = true;
    }

    private void ResetHistory()
    {
      m_next = null;
      m_previous = null;
      m_recentButton.DropDownItems.Clear();
    }

    /// <summary>
    /// Unchecking is ignored. For [D, B checked, A], m_previous is D and m_next is A, so both
    /// buttons are enabled; at the bottom entry back is disabled.
    /// </summary>
    private void OnFavoriteCheckedChanged(object sender, EventArgs e)
    {
      ToolStripMenuItem checkedItem = ((ToolStripMenuItem) sender);
      
      if (!checkedItem.Checked)
        return;

      int checkedIndex = m_recentButton.DropDownItems.IndexOf(checkedItem);
      this.m_previous = (checkedIndex > 0)
        ? ((ToolStripMenuItem) m_recentButton.DropDownItems[checkedIndex - 1])
        : null;
      this.m_next = (checkedIndex < m_recentButton.DropDownItems.Count - 1)
        ? ((ToolStripMenuItem) m_recentButton.DropDownItems[checkedIndex + 1])
        : null;

      m_buttonCatalogBack.Enabled = !(m_next == null);
      m_buttonCatalogForward.Enabled = !(m_previous == null);
    }

    /// <summary>
    /// Already-checked entries return early, and finally still releases the lock. The lock stops
    /// the navigation below from adding a history entry.
    /// </summary>
    private void OnFavoriteSelected(object sender, EventArgs e)
    {
      try
      {
        m_comboSelLock.AcquireLock();

        ToolStripMenuItem menuItem = ((ToolStripMenuItem) sender);

        if (menuItem.Checked)
          return;

        foreach (ToolStripMenuItem item in m_recentButton.DropDownItems)
          item.Checked = false;

        menuItem.Checked = true;

        CatalogLocationComboBox_SelectChanged((string) menuItem.Tag);
      } finally
      {
        m_comboSelLock.ReleaseLock();
      }
    }

    #endregion

    #region Toolbar events

    /// <summary>
    /// Only the visible list is rebuilt from the cache; the catalog is not queried.
    /// </summary>
    private void OnSearchPatternChanged(object sender, EventArgs e)
    {
      FillListView();
    }

    /// <summary>
    /// Back moves to the older entry below the checked one.
    /// </summary>
    private void m_buttonCatalogBack_Click(object sender, EventArgs e)
    {
      if (m_next == null)
        return;

      m_next.PerformClick();
    }

    /// <summary>
    /// Forward moves to the newer entry above the checked one.
    /// </summary>
    private void m_buttonCatalogForward_Click(object sender, EventArgs e)
    {
      if (m_previous == null)
        return;

      m_previous.PerformClick();
    }

    private void OnMenuItemCatalogBackClicked(object sender, EventArgs e)
    {
      // Index 0 holds the catalog root item that InitGxCatalogDisks adds first.
      m_comboLocation.SelectedIndex = 0; // select the system root item
    }

    private void OnGoUp(object sender, EventArgs e)
    {
      GxObjectComboBoxItem itemValue = ((GxObjectComboBoxItem) m_comboLocation.SelectedItem);
      if (itemValue == null || itemValue.Parent == null)
        return;

      m_comboLocation.SelectedItem = itemValue.Parent;
    }
    #endregion

    #region OpenClickEvent
    /// <summary>
    /// Splits the path, dropping empty parts, and matches the first part case-insensitively against
    /// level-0 items. Each later part reuses an existing combo child or finds the catalog child and
    /// inserts its item right after the current one, so children sit under their parent. At the
    /// first missing part the loop stops and the deepest item reached is selected. For root/X/Y
    /// where Y is missing, X is selected.
    /// </summary>
    private void CatalogLocationComboBox_SelectChanged(string value)
    {
      if (string.IsNullOrEmpty(value))
        return;

      string[] catalogElements = value.Split(new[] { GxObjectComboBoxItem.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
      
      // can we find an absolute one ?
      if (catalogElements.Length <= 0)
        return;

      GxObjectComboBoxItem loopingComboItem = null;
      foreach (GxObjectComboBoxItem comboItem in m_comboLocation.Items)
      {
        if (comboItem.Level != 0)
          continue;

        if (!string.Equals(comboItem.Value.Name, catalogElements[0], StringComparison.InvariantCultureIgnoreCase))
          continue;

        loopingComboItem = comboItem;
        break;
      }

      if (loopingComboItem == null)
        return;

      for (int i = 1; i < catalogElements.Length; i++)
      {
        string childName = catalogElements[i];
        
        GxObjectComboBoxItem expanded = loopingComboItem.FildChild(childName);
        if (expanded != null)
        {
          loopingComboItem = expanded; // we found a previously expanded item
          continue;
        }

        IGxObject newTreeExpandingRef = GxObjectUtils.FindChild(loopingComboItem.Value, childName);
        if (newTreeExpandingRef == null)
          break; // be gracefully if the element dont exists

        int index = m_comboLocation.Items.IndexOf(loopingComboItem);
        loopingComboItem = CreateNativeGxObject(newTreeExpandingRef, loopingComboItem);
        m_comboLocation.Items.Insert(index + 1, loopingComboItem);
      }

      m_comboLocation.SelectedItem = loopingComboItem;
    }

    /// <summary>
    /// Empty or blank input leaves the dialog open. Each attempt first resets ReplacingObject and
    /// the selection.
    /// </summary>
    private void OnOpenAcceptButtonClick(object sender, EventArgs e)
    {
      string strTmpFileName = m_objectPathTextBox.Text.Trim();

      if (string.IsNullOrEmpty(strTmpFileName))
      {
        return;
      }

      bool bReplace = false;
      ReplacingObject = bReplace;
      m_selection.Clear();

      IGxObjectFilter objectFilter = ObjectFilter;

      // Check for quoted path syntax
      if (m_type == DialogType.Open)
      {
        esriDoubleClickResult choiceType = esriDoubleClickResult.esriDCRDefault;

        if (strTmpFileName.IndexOf('\"') < 0)
        {
          // no quotes found: either valid directory or file
          ListViewItem listItem = m_listView1.FindItemWithText(strTmpFileName);
          if (listItem == null)
          {
            MessageBox.Show(this, string.Format(Resources.FileNotFoundInCurrentFolder, strTmpFileName), 
                Resources.FileNotFoundInCurrentFolderCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
          }

          IGxObject gxTmp = (IGxObject) listItem.Tag;
          // first look if this object is accepted
          if (objectFilter.CanChooseObject(gxTmp, ref choiceType))
          {
            m_selection.Add(gxTmp);
          } else if (GxObjectUtils.UnsafeContainsChildren(gxTmp))
          {
            // maybe it is better to change the view to the folder
            ListViewItem subFolder = m_listView1.FindItemWithText(gxTmp.Name);
            if (subFolder != null)
            {
              m_listView1.SelectedItems.Clear();
              subFolder.Selected = true;
              OnOpenItemClicked();
            }
          }
        } else
        foreach (Match match in quotedPathRegex.Matches(strTmpFileName))
        {
          // Only quoted names are used. If any of them is missing, the whole selection is
          // discarded; names the filter rejects are just left out.
          string quotedPath = match.Groups["quoted"].Value;

          if (string.IsNullOrEmpty(quotedPath))
          {
            continue;
          }

          // of it is only the quoted path we try the item
          ListViewItem quotedObject = m_listView1.FindItemWithText(quotedPath);
          if (quotedObject == null)
          {
            MessageBox.Show(this, string.Format(Resources.FileNotFoundInCurrentFolder, quotedPath),
                Resources.FileNotFoundInCurrentFolderCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            m_selection.Clear();
            return;
          }

          IGxObject gxTmp = (IGxObject) quotedObject.Tag;
          if (objectFilter.CanChooseObject(gxTmp, ref choiceType))
            m_selection.Add(gxTmp);
        }

        // Nothing was accepted, so the dialog stays open.
        if (m_selection.Count <= 0)
          return;

        // push the objects to the recent files
        foreach (IGxObject gxName in m_selection)
        {
          // Objects opened from the recent-files list are not added to it again.
          if (!(gxName.Parent is GxRecentFiles))
            GxRecentFilesManager.Instance.Add(gxName);
        }
      }
      else 
      {
        // first decide if the object replaces an existing object with the same name
        IGxObject gxObjSaveLocation = FinalLocation;
        bool replace = false;
        // The filter decides whether saving here is allowed and reports through replace whether an
        // object with this name already exists.
        if (!objectFilter.CanSaveObject(gxObjSaveLocation, strTmpFileName, ref replace))
          return;

        if (replace)
        {
          string format = Resources.OverwriteFileInFolderMessage;
          DialogResult result = MessageBox.Show(this, string.Format(format, strTmpFileName), Resources.OverwriteFileInFolderCaption,
              MessageBoxButtons.YesNo, MessageBoxIcon.Question);
          
          // Declining the overwrite leaves the dialog open for another name.
          if (result == DialogResult.No)
            return; // do nothing

          ReplacingObject = true;
        }

        // Stored in the hiding Name property so the caller can read the chosen name.
        Name = strTmpFileName;
      }
      
      DialogResult = DialogResult.OK;
      Close();
    }

    private void OnCancel(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    #endregion

    #region Search
    /// <summary>
    /// The root item is added and selected first, so it is item 0 at level 0, which
    /// OnMenuItemCatalogBackClicked and path lookup rely on. Each direct child of the private
    /// catalog is then added after it as a child item.
    /// </summary>
    private void InitGxCatalogDisks()
    {
      // remove all
      m_comboLocation.Items.Clear();

      #region Create Primary root objects
      // create root entries
      GxObjectComboBoxItem comboItem = CreateNativeGxObject((IGxObject) m_configCatalog, null);
      m_comboLocation.Items.Add(comboItem);
      m_comboLocation.SelectedItem = comboItem;

      m_configRoot = (IGxObject) m_configCatalog;
      m_diskRoot = comboItem;
      #endregion

      // create primary children
      foreach (IGxObject item in GxObjectUtils.GetChildren((IGxObject) m_configCatalog))
      {
        GxObjectComboBoxItem childItem = CreateNativeGxObject(item, m_diskRoot);
        m_comboLocation.Items.Add(childItem);
      }
    }

    #endregion

    #region Header Column Sorting
    /// <summary>
    /// When sorting by name, folders come before everything else, then databases, then the rest by
    /// text. Descending flips every result, so folders then sort last. A null item sorts first in
    /// ascending order.
    /// </summary>
    private class ListItemComparer : IComparer, IComparer<ListViewItem>
    {
      private int m_iColumnNr;
      private SortOrder m_sortOrder;
      private int m_intAscending; // cache ascening/descening factor in last sorting class

      public ListItemComparer(int columnNr, SortOrder sortOrder)
      {
        m_iColumnNr = columnNr;
        Order = sortOrder;
      }

      #region IComparer implementations
      public int CompareOrder
      {
        get { return m_iColumnNr; }
        set { m_iColumnNr = value; }
      }

      public SortOrder Order
      {
        get { return m_sortOrder; }
        set
        {
          m_sortOrder = value;
          // Sign applied to every result; 1 for ascending, -1 for descending.
          m_intAscending = (m_sortOrder == SortOrder.Ascending) ? 1 : -1;
        }
      }

      public int Compare(object x, object y)
      {
        // Compare the two items
        ListViewItem itemX = (ListViewItem) x;
        ListViewItem itemY = (ListViewItem) y;

        return this.Compare(itemX, itemY);
      }

      public int Compare(ListViewItem x, ListViewItem y)
      {
        if (ReferenceEquals(x, y))
          return 0;

        if (x == null)
          return -1*m_intAscending;

        if (y == null)
          return m_intAscending;

        // folders and databases first when sorting by name
        if (m_iColumnNr == 0)
        {
          bool b1 = x.Tag is IGxFolder;
          bool b2 = y.Tag is IGxFolder;
          if (b1 && !b2)
            return -1 * m_intAscending;
          if (!b1)
          {
            if (b2)
              return m_intAscending;
          }
          b1 = x.Tag is IGxDatabase;
          b2 = y.Tag is IGxDatabase;
          if (b1 && !b2)
            return -1 * m_intAscending;
          if (!b1)
          {
            if (b2)
              return m_intAscending;
          }
        }
        // Ties are broken on the other column, where (m_iColumnNr + 1) % 2 swaps 0 and 1, so with
        // the two columns equal names are ordered by type and equal types by name. String.Compare
        // is culture-sensitive and case-sensitive here.
        int compare = String.Compare(x.SubItems[m_iColumnNr].Text, y.SubItems[m_iColumnNr].Text);
        if (compare == 0)
          compare = String.Compare(x.SubItems[(m_iColumnNr + 1)%2].Text, y.SubItems[(m_iColumnNr + 1)%2].Text);

        return (compare * m_intAscending);
      }

      #endregion
    }

    private void OnHeaderColumnClick(object sender, ColumnClickEventArgs e)
    {
      ListItemComparer sorter = ((ListItemComparer) m_listView1.ListViewItemSorter);
      // Clicking the same column again reverses the order; a different column starts ascending.
      // CompareOrder is updated after this check so the comparison sees the previous column.
      if (sorter.CompareOrder == e.Column)
        sorter.Order = (sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
      else
        sorter.Order = SortOrder.Ascending;

      sorter.CompareOrder = e.Column;
      m_listView1.Sort();
    }
    #endregion

    #region Keyboard Methods
    private void m_objectPathTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Enter)
        return;

      if (e.Modifiers != Keys.None)
        return;

      // Goes through the accept button's handler, the same path as a click.
      m_openButton.PerformClick();
    }

    /// <summary>
    /// Force Accessibilityhandling keys
    /// </summary>
    private void OnCheckAsccessibilityKeys(object sender, KeyEventArgs e)
    {
      // single accessibility keys
      if (e.KeyCode == Keys.Up && e.Modifiers == Keys.Alt)
      {
        // Alt+Up goes to the parent, Alt+Left or a plain Backspace goes back, Alt+Right goes
        // forward, Enter opens, F2 renames the first selected item and Ctrl+A selects everything.
        OnGoUp(this, EventArgs.Empty);
        return;
      }

      // accessibility keys (combinations) 
      if (e.KeyCode == Keys.Left && e.Modifiers == Keys.Alt ||
        e.KeyCode == Keys.Back && e.Modifiers == Keys.None)
      {
        m_buttonCatalogBack_Click(this, EventArgs.Empty);
        return;
      }

      if (e.KeyCode == Keys.Right && e.Modifiers == Keys.Alt)
      {
        m_buttonCatalogForward_Click(this, EventArgs.Empty);
        return;
      }

      if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
      {
        OnOpenItemClicked();
        return;
      }

      if (e.KeyCode == Keys.F2 && e.Modifiers == Keys.None)
      {
        if (m_listView1.SelectedItems.Count > 0)
          m_listView1.SelectedItems[0].BeginEdit();
        return;
      }

      if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
      {
        // Selecting all items inside one update avoids a repaint for each item.
        m_listView1.BeginUpdate();
        for (int i = 0; i < m_listView1.Items.Count; i++)
          m_listView1.Items[i].Selected = true;
        m_listView1.EndUpdate();
      }
    }

    #endregion

    #region Listview change
    private void OnMouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        OnOpenItemClicked();
    }

    #region Double-Click in ListView
    /// <summary>
    /// Walks the selection from last to first, so removing a vanished item does not shift the
    /// indices still to be visited. The first valid item with children is opened as the new
    /// location, reusing an existing combo child or inserting one after the current entry.
    /// Otherwise, if the filter accepts any item, the accept button is clicked and reads the text
    /// box.
    /// </summary>
    private void OnOpenItemClicked()
    {
      if (m_listView1.SelectedItems.Count <= 0)
        return;
      
      bool containsLayers = false;

      int cnt = m_listView1.SelectedItems.Count - 1;
      while (cnt >= 0)
      {
        ListViewItem item = m_listView1.SelectedItems[cnt];
        IGxObject gxObject = (IGxObject) item.Tag;

        // test if the container object still exists
        // maybe through an explorer-operation done from outside
        if (!gxObject.IsValid)
        {
          // delete the item if it is now vanished
          item.Remove();
        }
        else
        {
          if (GxObjectUtils.UnsafeContainsChildren(gxObject))
          {
            GxObjectComboBoxItem currentComboBoxItem = (GxObjectComboBoxItem)m_comboLocation.SelectedItem;
            GxObjectComboBoxItem child = currentComboBoxItem.FildChild(gxObject);
            if (child == null)
            {
              child = this.CreateNativeGxObject(gxObject, currentComboBoxItem);
              m_comboLocation.Items.Insert(m_comboLocation.SelectedIndex + 1, (child));
            } 
            
            m_comboLocation.SelectedItem = (child);
            return; // leave the loop (because there might be no children)
          }

          esriDoubleClickResult esridouble = esriDoubleClickResult.esriDCRDefault;
          // Once true, the value stays true; the call is skipped after that because of
          // short-circuiting.
          containsLayers = containsLayers || ObjectFilter.CanChooseObject((IGxObject) item.Tag, ref esridouble);
        }

        --cnt;
      }

      if (!containsLayers)
        return;

      m_openButton.PerformClick();
    }

    private void OnAfterListViewLabelEdit(object sender, LabelEditEventArgs e)
    {
      // A null label means the edit ended without a change.
      if (e.Label == null)
        return;

      IGxObjectEdit gxName = m_listView1.Items[e.Item].Tag as IGxObjectEdit;

      if (gxName == null || !(gxName.CanRename()))
      {
        e.CancelEdit = true;
        return;
      }

      try
      {
        // The cached ListViewItem is the one being edited, so the cache shows the new name; the
        // matching combo entry's caption is updated as well.
        gxName.Rename(e.Label);
        foreach (GxObjectComboBoxItem comboItems in m_comboLocation.Items)
        {
          if (!ReferenceEquals(comboItems.Value, gxName))
            continue;

          comboItems.Capture = e.Label;
          break;
        }
      } catch (Exception ex)
      {
        Logger.Error(ex, "Renaming the object \"{0}\" failed.", m_listView1.Items[e.Item].Text);
        MessageBox.Show(this, Resources.RenameCurrentItemFailed,
            Resources.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
        
        // Cancelling puts the old label back after a failed rename.
        e.CancelEdit = true;
      }
    }

    /// <summary>
    /// Editing is blocked before it starts for objects that cannot be renamed.
    /// </summary>
    private void OnBeforeListViewLabelEdit(object sender, LabelEditEventArgs e)
    {
      IGxObjectEdit gxName = m_listView1.Items[e.Item].Tag as IGxObjectEdit;

      if (gxName == null || !gxName.CanRename())
        e.CancelEdit = true;
    }

    /// <summary>
    /// With one item selected, its name goes into the text box only if the filter accepts it;
    /// otherwise the old text stays. With several, each accepted name is quoted and the leading
    /// space dropped, so the box reads "a" "b", the form quotedPathRegex reads back on accept. With
    /// none, the box is emptied.
    /// </summary>
    private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      IGxObjectFilter filter = ObjectFilter;
      esriDoubleClickResult choice = esriDoubleClickResult.esriDCRDefault;
      if (m_listView1.SelectedItems.Count == 1)
      {
        IGxObject selectedObject = (IGxObject) m_listView1.SelectedItems[0].Tag;
        if (filter.CanChooseObject(selectedObject, ref choice))
          m_objectPathTextBox.Text = m_listView1.SelectedItems[0].Text;

        m_buttonConnect.Enabled = (selectedObject is IGxDiskConnection); // allow disconnect deletes the item
        return;
      }

      bool allowsDisconnect = false;
      StringBuilder sb = new StringBuilder();
      foreach (ListViewItem listViewItem in m_listView1.SelectedItems)
      {
        if (filter.CanChooseObject((IGxObject) listViewItem.Tag, ref choice))
          sb.AppendFormat(" \"{0}\"", listViewItem.Text);

        allowsDisconnect = allowsDisconnect || listViewItem.Tag is IGxDiskConnection;
      }

      // m_buttonConnect, wired to OnDisconnect, is enabled if any selected item is a disk
      // connection.
      m_buttonConnect.Enabled = allowsDisconnect;
      m_objectPathTextBox.Text = (sb.Length > 0 ? sb.ToString(1, sb.Length - 1) : string.Empty);
    }
    #endregion

    #region Changed Filter Event - UI stuff
    private void OnFilterSelectionChanged(object sender, EventArgs e)
    {
      if (m_objectFilterCombo.SelectedItem == null)
        return;

      if (!AllowAllFilter)
      {
        int nrOfEntries = m_objectFilterCombo.Items.Count;
        if (nrOfEntries > 1)
        {
          ComboBoxItem<IGxObjectFilter> item = (ComboBoxItem<IGxObjectFilter>) m_objectFilterCombo.SelectedItem;
          // Jumps to Count - 2, the last real filter in front of the composite entry. Setting
          // SelectedIndex re-enters this handler, which refills the list, and this call refills it
          // once more.
          if (item.Value == m_compositeFilter)
            m_objectFilterCombo.SelectedIndex = m_objectFilterCombo.Items.Count - 2;
        }
      }

      this.FillListView();
    }

    /// <summary>
    /// While the drop-down is open, the last entry, the composite filter, is taken out so it cannot
    /// be picked; OnAddFilterFix puts it back on close. Both depend on the composite being last.
    /// </summary>
    private void OnRemoveFilterFix(object sender, EventArgs e)
    {
      if (!m_bAllowAllFilter)
        m_objectFilterCombo.Items.RemoveAt(m_objectFilterCombo.Items.Count - 1);
    }

    private void OnAddFilterFix(object sender, EventArgs e)
    {
      // on drop the object back to the combobox
      if (!m_bAllowAllFilter)
        m_objectFilterCombo.Items.Add(new ComboBoxItem<IGxObjectFilter>(m_compositeFilter, m_compositeFilter.Description));
    }
    #endregion

    #endregion
    #endregion



    #region IGxObjectFilterCollection Members
    /// <summary>
    /// The filter is offered to the composite first; if the composite's Add returns false, nothing
    /// changes. New entries go in front of the composite, so [All] becomes [F1, All] and then [F1,
    /// F2, All]. A default filter is selected.
    /// </summary>
    public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
    {
      if (filter == null)
        throw new ArgumentNullException("filter");

      if (!m_compositeFilter.Add(filter))
        return;

      int index = m_objectFilterCombo.Items.Count - 1;
      m_objectFilterCombo.Items.Insert(index, new ComboBoxItem<IGxObjectFilter>(filter, filter.Description));

      if (!defaultFilter)
        return;

      m_objectFilterCombo.SelectedIndex = index;
    }

    /// <summary>
    /// Leaves the composite as the only entry, selected and holding no filters.
    /// </summary>
    public void RemoveAllFilters()
    {
      m_compositeFilter.Clear();
      m_objectFilterCombo.Items.Clear();
      m_objectFilterCombo.Items.Add(new ComboBoxItem<IGxObjectFilter>(m_compositeFilter, m_compositeFilter.Description));
      m_objectFilterCombo.SelectedIndex = 0;
    }
    #endregion

    /// <summary>
    /// Chooses the accept logic: Open selects existing objects, Save checks a name against the
    /// current location.
    /// </summary>
    private enum DialogType
    {
      Open = 0,
      Save = 1,
    }
  }
}
