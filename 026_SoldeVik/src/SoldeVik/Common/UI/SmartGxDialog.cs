/*
 * A dialog form that browses ArcGIS catalog objects through a location combo box, an item list
 * view and an object-filter combo box, and hosts controls supplied by callers in a collapsible
 * action group at the bottom. The constructor makes a composite filter the first and selected
 * filter entry and creates the dialog's own catalog. OnShown then removes stale disk connections,
 * rebuilds the recent-files menu, fills the locations and reselects the path kept in pendingPath,
 * which OnClosed refills from the current location when saveOnClose is set. Item icons are copied
 * out of each object's native bitmap handles into two image lists and cached by small-image
 * handle, so each distinct icon is added once. Opening and closing are reported to the statistics
 * registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.Common.AL;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.UI.Controls;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        #region Fields

        public const string _OPEN_NAME = "SmartGxDialog_Open";
        public const string _SAVE_NAME = "SmartGxDialog_Save";

        private const string defaultTitle = "SmartAddData";

        /// <summary>
        /// The dialog's own catalog. PruneDiskConnections deletes the disk connections here that
        /// the default ArcGIS dialog catalog no longer has, and saves this catalog only when
        /// something was removed.
        /// </summary>
        private readonly GxCatalogEx catalog;
        private IGxObject rootObject;

        private GxObjectItem currentNode;
        private OpenMode openMode;

        /// <summary>
        /// When true, OnClosed copies the full path of the selected location into pendingPath, so
        /// the next OnShown reselects that location.
        /// </summary>
        private bool saveOnClose;
        private GxCompositeFilter compositeFilter;

        private ToolStripMenuItem backMenuItem;
        private ToolStripMenuItem forwardMenuItem;

        /// <summary>
        /// The height in pixels that the expanded action group adds over its collapsed height.
        /// ApplyCollapseState subtracts it from the form on collapse and adds it back on expand,
        /// and AddAction grows it for each new control.
        /// </summary>
        private int actionsHeight;

        /// <summary>
        /// The collapsed state last recorded by TrackActionsCollapsed. ApplyCollapseState compares
        /// the group against it, so the form is resized only on a real change of state.
        /// </summary>
        private bool actionsCollapsed;
        private bool filtersChanged;
        private bool isInitialized;
        private int historyDepth = 10;
        private bool restoreFilterEnabled = false;
        private bool allowAllFilterEnabled = true;
        private string dialogName;

        private readonly GxObjectSelection selection = new GxObjectSelection();

        private readonly Locker loadLock = new Locker();

        private readonly List<ListViewItem> allItems = new List<ListViewItem>();

        /// <summary>
        /// Maps an object's small-image handle value to the index of its icon copy. itemImages and
        /// largeImages each receive one bitmap per entry, so the same index serves both the small
        /// and the large view.
        /// </summary>
        private readonly SortedList<int, int> icons = new SortedList<int, int>();

        /// <summary>
        /// The full path of the location to reselect in OnShown; it is empty when no location was
        /// remembered.
        /// </summary>
        private string pendingPath = string.Empty;

        private const string viewKey = "View";
        private const string actionGroupCollapsedKey = "ActionGroup.Collapsed";
        private const string objectFilterKey = "ObjectFilter";
        private const string selectedPathKey = "SelectedPath";

        private Timer refreshTimer;

        private int lastSelectedIndex = -1;

        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripSeparator firstSeparator;
        private ToolStripLabel filterLabel;
        private SmartToolStripComboBox locationComboBox;
        private ListView itemListView;
        private ToolStripButton backButton;
        private ToolStripButton addButton;
        private ToolStripSeparator secondSeparator;
        private ToolStripButton deleteButton;
        private ToolStripButton browseButton;
        private ToolStripButton forwardButton;
        private ToolStripSplitButton historyButton;
        private ToolStripMenuItem historyMenuItem;
        private ToolStripMenuItem secondMenuItem;
        private ToolStripMenuItem detailsMenuItem;
        private ToolStripMenuItem fourthMenuItem;
        private ToolStripSeparator menuSeparator;
        private Panel bottomPanel;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label filterTypeLabel;
        private ComboBox objectFilterComboBox;
        private Button actionButton;
        private Button cancelButton;
        private ColumnHeader nameColumn;
        private ColumnHeader dateColumn;
        private ImageList itemImages;
        private CollapsibleGroupBox actionGroup;
        private SearchToolStripTextBox searchBox;
        private ImageList largeImages;
        private ToolStripButton firstExtraButton;
        private ToolStripSplitButton extraSplitButton;
        private ToolStripButton secondExtraButton;
        private FlowLayoutPanel actionsPanel;
        private ColumnHeader typeColumn;
        private ColumnHeader sizeColumn;
        private ToolStripButton upButton;
        private ToolStripButton thirdExtraButton;
        private ToolStripSplitButton newSplitButton;
        private ToolStripMenuItem sortByNameItem;
        private ToolStripMenuItem sortByDateItem;
        private ToolStripSeparator sortSeparator;
        private TableLayoutPanel layoutTable;
        private ToolStripButton fourthExtraButton;
        private ToolStripSeparator thirdSeparator;
        private ToolStripSeparator fourthSeparator;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartGxDialog"/> class.
        /// </summary>
        public SmartGxDialog()
        {
            InitializeComponent();

            compositeFilter = new GxCompositeFilter
            {
                Name = Resources.LocalizedString75,
                Description = Resources.LocalizedString74
            };
            // Items.Add returns the new item's index, so the composite filter becomes the selected
            // entry. The change handler is attached only afterwards, so this first selection does
            // not raise OnFilterComboChanged.
            objectFilterComboBox.SelectedIndex = objectFilterComboBox.Items.Add(new ComboBoxItem<IGxObjectFilter>(compositeFilter, compositeFilter.Description));
            objectFilterComboBox.SelectedIndexChanged += OnFilterComboChanged;

            catalog = new GxCatalogEx();

            // Seeds the tracked state, so the first collapse change is compared against the
            // group's initial state.
            actionsCollapsed = actionGroup.Collapsed;

            ((ComboBox)locationComboBox.ComboBox).ItemHeight = 16;

            // prevent flicker
            StyleHelper.DisableFlicker(itemListView);

            // sort by name
            itemListView.ListViewItemSorter = new ColumnSorter(this, nameColumn.Index, SortOrder.Ascending);

            // use custom renderer to prevent Vista blue border around buttons
            toolStrip.Renderer = new ToolStripVS2005Renderer();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SmartGxDialog"/> allow actions.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if allow actions; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool AllowActions
        {
            get
            {
                return actionGroup.Visible;
            }

            set
            {
                actionGroup.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow all filter].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [allow all filter]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool AllowAllFilter
        {
            get
            {
                return allowAllFilterEnabled;
            }

            set
            {
                allowAllFilterEnabled = value;
            }
        }

        /// <summary>
        /// The setter stores any value, zero or negative included, without checks.
        /// </summary>
        [DefaultValue(10)]
        public int HistoryDeep
        {
            get
            {
                return historyDepth;
            }

            set
            {
                historyDepth = value;
            }
        }

        [DefaultValue(false)]
        public bool RestoreFilter
        {
            get
            {
                return restoreFilterEnabled;
            }

            set
            {
                restoreFilterEnabled = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void AddAction(Control action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(Xcpt.ArgumentNull_ControlAction);
            }

            // Adding a control that is already in the panel is ignored, so the group and the
            // tracked height grow only once per control.
            if (!actionsPanel.Controls.Contains(action))
            {
                actionsPanel.Controls.Add(action);
                // Both the visible group height and the extra expanded height grow by the
                // control's height plus the panel's top and bottom margins. For example, a
                // 23-pixel button with 3-pixel margins adds 29 pixels.
                actionGroup.Height += action.Height + actionsPanel.Margin.Top + actionsPanel.Margin.Bottom;
                actionsHeight += action.Height + actionsPanel.Margin.Top + actionsPanel.Margin.Bottom;
            }
        }

        /// <summary>
        /// Removes the action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void RemoveAction(Control action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(Xcpt.ArgumentNull_ControlAction);
            }

            // Only a control that is currently in the panel is removed, and the group shrinks by
            // the same height-plus-margins amount that AddAction added.
            if (actionsPanel.Controls.Contains(action))
            {
                actionsPanel.Controls.Remove(action);
                actionGroup.Height -= action.Height + actionsPanel.Margin.Top + actionsPanel.Margin.Bottom;
            }
        }

        /// <summary>
        /// Cleans the actions.
        /// </summary>
        public void CleanActions()
        {
            actionsPanel.Controls.Clear();
            // After clearing, the group is set to a fixed 24 pixels instead of subtracting each
            // control's height.
            actionGroup.Height = 24;
        }

        /// <summary>
        /// Records the group's current collapsed state, which ApplyCollapseState later reads as the
        /// state before a change.
        /// </summary>
        private void TrackActionsCollapsed(object sender, EventArgs e)
        {
            actionsCollapsed = actionGroup.Collapsed;
        }

        /// <summary>
        /// When the group's state differs from the recorded one, collapsing measures the hidden
        /// part as TotalHeight minus the current Height and shrinks the form by it, and expanding
        /// grows the form by the last measured amount. For example, a TotalHeight of 180 and a
        /// collapsed Height of 24 remove 156 pixels, and expanding adds 156 back. This method does
        /// not update the recorded state; TrackActionsCollapsed does that.
        /// </summary>
        private void ApplyCollapseState(object sender, EventArgs e)
        {
            bool oldState = actionsCollapsed;
            bool newState = actionGroup.Collapsed;
            if (oldState != newState)
            {
                // Layout is suspended so the form's height change is laid out once.
                SuspendLayout();
                if (actionGroup.Collapsed)
                {
                    actionsHeight = actionGroup.TotalHeight - actionGroup.Height;
                    Height -= actionsHeight;
                }
                else
                {
                    Height += actionsHeight;
                }

                ResumeLayout();
            }
        }

        /// <summary>
        /// Shows the FormEvent
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void OnShown(EventArgs e)
        {
            // Pumps pending window messages so the form can paint before the slower catalog work
            // below.
            Application.DoEvents();

            lastSelectedIndex = 0;

            // The ArcGIS cursor is set to 2 for the loading work, and the finally block restores
            // it to 0. Because of HandleProcessCorruptedStateExceptions, the catch below also
            // receives corrupted-state exceptions, such as access violations raised inside COM
            // code.
            ESRI.ArcGIS.Framework.IMouseCursor cursor = new ESRI.ArcGIS.Framework.MouseCursorClass();
            try
            {
                cursor.SetCursor(2);

                // The steps run in order: clear the selection, prune disk connections, rebuild the
                // recent-files menu, fill the locations, and only then reselect the remembered
                // path.
                selection.Clear();
                PruneDiskConnections();
                ResetRecentFilesMenu();
                PopulateLocations(false);

                string savedPath = pendingPath;
                SelectLocationByPath(savedPath);

                UpdateColumnArrows();

                // The open time is stopped and the open counter is incremented only when every
                // step above succeeds; a failure skips both.
                StatisticsRegistry.StopTracking(nameof(SmartGxDialog), StatisticsPropertyType.OpenTime);
                StatisticsRegistry.IncrementValue(nameof(SmartGxDialog), StatisticsPropertyType.Open, 1);
            }
            catch (Exception ex)
            {
                // The exception is logged and does not propagate, so a catalog failure does not
                // stop the dialog from showing.
                Logger.Error(ex, "Problem on smart Dialog Show");
            }
            finally
            {
                // The base Shown handling and the cursor reset run whether or not loading failed.
                base.OnShown(e);
                cursor.SetCursor(0);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed
        /// and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // dispose IComponents
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the event
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            // Remembers the location shown in the combo box, or an empty path when its selection
            // is not a GxObjectItem.
            if (saveOnClose)
            {
                GxObjectItem selectedItem = locationComboBox.SelectedItem as GxObjectItem;
                pendingPath = selectedItem != null ? selectedItem.FullPath : String.Empty;
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Raises the event
        /// </summary>
        /// <param name="e">The <see cref="FormClosedEventArgs" /> instance containing the event data.</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // A close counts as a user close only when the user closed the dialog without an OK
            // result. The dialog's statistics properties are released after every close.
            if (e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK)
            {
                StatisticsRegistry.SetValue(nameof(SmartGxDialog), StatisticsPropertyType.DialogClosedByUser, true);
            }

            StatisticsRegistry.ReleaseProperties(nameof(SmartGxDialog), false);
        }

        /// <summary>
        /// Returns the object's internal name, or null when reading it throws
        /// NotImplementedException or COMException; other exceptions still propagate.
        /// DebuggerStepThrough keeps the debugger from stepping into this wrapper.
        /// </summary>
        [DebuggerStepThrough]
        private static ESRI.ArcGIS.esriSystem.IName GetInternalObjectName(IGxObject obj)
        {
            ESRI.ArcGIS.esriSystem.IName fullName = null;
            try
            {
                fullName = obj.InternalObjectName;
            }
            catch (NotImplementedException)
            { }
            catch (COMException)
            { }

            return fullName;
        }

        /// <summary>
        /// Adds an object's small and large icons to the image lists, once per small-image handle
        /// value. It returns without adding anything when the object lacks IGxObjectUI, when the
        /// handle is already cached, or when either handle is zero. The native bitmaps are copied
        /// into managed bitmaps, flipped for the kinds IsSupportedObject accepts, added to the
        /// lists, and disposed in nested finally blocks.
        /// </summary>
        private void CacheObjectIcons(IGxObject gxObject)
        {
            IGxObjectUI gx = gxObject as IGxObjectUI;
            if (gx == null)
            {
                return;
            }

            int smImageIndex = gx.SmallImage;
            if (icons.ContainsKey(smImageIndex))
            {
                return;
            }

            // The SmallImage and LargeImage values are used directly as native bitmap handles.
            IntPtr hBitmapSmall = (IntPtr)gx.SmallImage;
            IntPtr hBitmapLarge = (IntPtr)gx.LargeImage;
            if ((hBitmapSmall == IntPtr.Zero) || (hBitmapLarge == IntPtr.Zero))
            {
                return;
            }

            Bitmap lSmall = ImageUtils.CopyHBitmapToBitmap(hBitmapSmall);
            try
            {
                Bitmap lLarge = ImageUtils.CopyHBitmapToBitmap(hBitmapLarge);
                try
                {
                    if (IsSupportedObject(gxObject))
                    {
                        // Rotate180FlipX amounts to a vertical flip: the image turns upside down
                        // while left and right stay in place.
                        lSmall.RotateFlip(RotateFlipType.Rotate180FlipX);
                        lLarge.RotateFlip(RotateFlipType.Rotate180FlipX);
                    }

                    itemImages.Images.Add(lSmall);
                    largeImages.Images.Add(lLarge);
                }
                finally
                {
                    lLarge?.Dispose();
                }
            }
            finally
            {
                lSmall?.Dispose();
            }

            // The key is added only after both lists received their image, so a copy that throws
            // leaves no cache entry, and a later call tries again.
            icons.Add(smImageIndex, itemImages.Images.Count - 1);
        }

        /// <summary>
        /// Returns true for recent-files objects, GeoRSS files, URLs and connections, ArcGIS Pro
        /// objects and tab-reader objects. CacheObjectIcons flips the icons of exactly these kinds.
        /// </summary>
        private bool IsSupportedObject(IGxObject gxObject)
        {
            if (gxObject is GxRecentFiles || GeoRssUtils.IsGeoRssObject(gxObject, GeoRssUtils.GxObjectType.GeoRssFile, GeoRssUtils.GxObjectType.GeoRssUrl, GeoRssUtils.GxObjectType.Connection) || ArcGISProUtils.IsArcGISProObject(gxObject) || TabReaderUtils.IsTabReaderObject(gxObject))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the object and does nothing when it is null. Every exception is swallowed,
        /// corrupted-state ones included because of the attribute, and DebuggerHidden keeps the
        /// debugger from stopping inside.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [DebuggerHidden]
        private void RefreshObject(IGxObject gxObject)
        {
            try
            {
                gxObject?.Refresh();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the cached small icon and caches it on first use; it returns null for objects
        /// without IGxObjectUI.
        /// </summary>
        private Bitmap GetObjectIcon(IGxObject gxObject)
        {
            IGxObjectUI gx = gxObject as IGxObjectUI;
            if (gx != null)
            {
                if (!icons.ContainsKey(gx.SmallImage))
                {
                    CacheObjectIcons(gxObject);
                }

                return (Bitmap)itemImages.Images[icons[gx.SmallImage]];
            }

            return null;
        }

        /// <summary>
        /// Does the same lookup as GetObjectIcon but returns the shared image-list index, or -1 for
        /// objects without IGxObjectUI.
        /// </summary>
        private int GetObjectImageIndex(IGxObject gxObject)
        {
            IGxObjectUI gx = gxObject as IGxObjectUI;
            if (gx != null)
            {
                if (!icons.ContainsKey(gx.SmallImage))
                {
                    CacheObjectIcons(gxObject);
                }

                return icons[gx.SmallImage];
            }
            return -1;
        }

        /// <summary>
        /// Wraps an object in a GxObjectItem, named by its display name when it offers
        /// IGxDisplayName and by its plain name otherwise. The item is attached to the parent when
        /// one is given. A null object throws ArgumentNullException.
        /// </summary>
        private GxObjectItem CreateEntry(IGxObject gxObject, GxObjectItem parent = null)
        {
            if (gxObject == null)
            {
                throw new ArgumentNullException(Xcpt.ArgumentNull_GxObject);
            }

            Bitmap icon = GetObjectIcon(gxObject);
            string name = gxObject is IGxDisplayName ? ((IGxDisplayName)gxObject).DisplayName : gxObject.Name;
            GxObjectItem resultObjectItem = new GxObjectItem(gxObject, name, icon, 0);

            if (parent != null)
            {
                parent.AddChild(resultObjectItem);
            }

            return resultObjectItem;
        }

        /// <summary>
        /// Deletes the disk connections under this catalog's default location that the default
        /// location of the standard ArcGIS dialog catalog no longer lists. Full names are compared
        /// ignoring case, so D:\Maps here survives when the default catalog lists d:\maps. The
        /// catalog is saved only after at least one deletion. Any exception, corrupted-state ones
        /// included, is logged instead of thrown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void PruneDiskConnections()
        {
            try
            {
                IGxCatalog defaultCatalog = new GxDialogClass().InternalCatalog;
                IEnumerable<IGxDiskConnection> diskConnections = GxObjectUtils.GetChildren(FindDefaultLocation(defaultCatalog)).OfType<IGxDiskConnection>();
                HashSet<string> diskConnectionsFullNames = new HashSet<string>(diskConnections.Select(diskConnection => ((IGxObject)diskConnection).FullName), StringComparer.OrdinalIgnoreCase);

                bool changed = false;
                IGxObject gxObjectContainer = FindDefaultLocation((IGxCatalog)catalog);
                foreach (IGxObject gxObject in GxObjectUtils.GetChildren(gxObjectContainer).Where(gxObject => gxObject is IGxDiskConnection))
                {
                    if (!diskConnectionsFullNames.Contains(gxObject.FullName))
                    {
                        ((IGxObjectContainer)gxObjectContainer).DeleteChild(gxObject);
                        changed = true;
                    }
                }

                if (changed)
                {
                    catalog.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Problem on cleaning layer connection");
            }
        }

        #endregion Methods
    }
}
