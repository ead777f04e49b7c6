/*
 * Hosts a grouped, sortable list of SoldeVikAction entries that the user runs by double-click or
 * from the context menu, and keeps the view mode, sort state, position and size in user settings.
 * Callers register actions into named groups held in _groupsOfActions through AddAction, which
 * only puts a new group header into the ListView at once. List items are built by PrepareToShow,
 * which runs on load and through IDorbeLia.Show, and by ActionPropertyChanged when an action's
 * visibility flips. The outer sorted list and each inner group are locked separately, and whenever
 * both are held the outer lock is taken first. Every ListViewItem carries its action in Tag, and
 * execution, favorites and visibility handling all read it back from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

using ObriNo.UI.Controls;

using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;

using DorbeLia.AL;

namespace DorbeLia.UI.DockableWindows
{
    /// <summary>
    /// DorbeLiaDockable - provides an extensible UI for Drag/Drop window that can be used as
    /// list of actions to be invoked with maximum two clicks/double clicks.
    /// </summary>
    public class DorbeLiaDockable : UserControl, IDorbeLia
    {
        /// <summary>
        /// The default group name.
        /// </summary>
        protected const string DEFAULT_GROUP_NAME = "{8DE30ECB-9475-4286-B7D0-25EF9C5BBB82}";

        #region Members

        /// <summary>
        /// Owns the two context menus and both image lists, which are created with it as their
        /// container, so disposing it releases them.
        /// </summary>
        private IContainer components;

        private ListView listView;

        /// <summary>
        /// Icon stores keyed by action name; AddNewActionInView adds an icon only when its name is
        /// not yet present, so later actions with the same name reuse the first icon.
        /// </summary>
        private ImageList smallImageList;
        private ImageList largeImageList;

        private ContextMenuStrip listViewContextMenu;

        /// <summary>
        /// Designer columns for the three values each item shows: caption, group name and
        /// description, in that order.
        /// </summary>
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;

        private ToolStripMenuItem addToFavoritesMenuItem;
        private ToolStripMenuItem removeFromFavoritesMenuItem;

        private ToolStrip toolBar;

        /// <summary>
        /// Uses changeViewDropDownContextMenu as its drop-down; ChangeViewMode copies the image of
        /// the checked view item onto it.
        /// </summary>
        private ToolStripDropDownButton changeViewToolBarButton;

        private ContextMenuStrip changeViewDropDownContextMenu;

        private ToolStripMenuItem largeIconMenuItem;
        private ToolStripMenuItem tileMenuItem;
        private ToolStripMenuItem smallIconMenuItem;
        private ToolStripMenuItem listMenuItem;
        private ToolStripMenuItem detailsMenuItem;
        private ToolStripMenuItem executeMenuItem;

        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// The actions groups - each group is a sorted list (the key is the action name) with all actions for that group.
        /// </summary>
        protected readonly SortedList<string, SortedList<string, SoldeVikAction>> _groupsOfActions;

        /// <summary>
        /// Set by OnLoad and cleared by the next OnPaint, so the list is sorted once after it first
        /// fills.
        /// </summary>
        private bool _shownFirstTime;
        #endregion

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:System.Windows.Forms.UserControl"/> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The container-owned menus and image lists are released only on explicit disposal;
            // child controls in Controls are disposed by the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, images and layout come from the resource file through ApplyResources, and every
        /// menu and list event is wired here, so renaming a handler must be mirrored in these
        /// subscriptions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorbeLiaDockable));
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.listViewContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeFromFavoritesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToFavoritesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.executeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeViewDropDownContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.largeIconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallIconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeViewToolBarButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.largeImageList = new System.Windows.Forms.ImageList(this.components);
            this.smallImageList = new System.Windows.Forms.ImageList(this.components);
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.listViewContextMenu.SuspendLayout();
            this.changeViewDropDownContextMenu.SuspendLayout();
            this.toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView.ContextMenuStrip = this.listViewContextMenu;
            this.listView.FullRowSelect = true;
            this.listView.LargeImageList = this.largeImageList;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowItemToolTips = true;
            this.listView.SmallImageList = this.smallImageList;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HandleListViewMouseDoubleClick);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.HandleListViewColumnClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // listViewContextMenu
            // 
            this.listViewContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeFromFavoritesMenuItem,
            this.addToFavoritesMenuItem,
            this.toolStripSeparator1,
            this.executeMenuItem});
            this.listViewContextMenu.Name = "contextMenu";
            resources.ApplyResources(this.listViewContextMenu, "listViewContextMenu");
            this.listViewContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HandleListViewContextMenuOpening);
            // 
            // removeFromFavoritesMenuItem
            // 
            resources.ApplyResources(this.removeFromFavoritesMenuItem, "removeFromFavoritesMenuItem");
            this.removeFromFavoritesMenuItem.Name = "removeFromFavoritesMenuItem";
            this.removeFromFavoritesMenuItem.Click += new System.EventHandler(this.HandleExecuteMenuItemClick);
            // 
            // addToFavoritesMenuItem
            // 
            resources.ApplyResources(this.addToFavoritesMenuItem, "addToFavoritesMenuItem");
            this.addToFavoritesMenuItem.Name = "addToFavoritesMenuItem";
            this.addToFavoritesMenuItem.Click += new System.EventHandler(this.HandleAddToFavoritesMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // executeMenuItem
            // 
            this.executeMenuItem.DropDown = this.changeViewDropDownContextMenu;
            resources.ApplyResources(this.executeMenuItem, "executeMenuItem");
            this.executeMenuItem.Name = "executeMenuItem";
            // 
            // changeViewDropDownContextMenu
            // 
            this.changeViewDropDownContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.largeIconMenuItem,
            this.tileMenuItem,
            this.smallIconMenuItem,
            this.listMenuItem,
            this.detailsMenuItem});
            this.changeViewDropDownContextMenu.Name = "changeViewDropDownContextMenu";
            this.changeViewDropDownContextMenu.OwnerItem = this.executeMenuItem;
            resources.ApplyResources(this.changeViewDropDownContextMenu, "changeViewDropDownContextMenu");
            // 
            // largeIconMenuItem
            // 
            resources.ApplyResources(this.largeIconMenuItem, "largeIconMenuItem");
            this.largeIconMenuItem.Name = "largeIconMenuItem";
            this.largeIconMenuItem.Click += new System.EventHandler(this.HandleLargeIconToolStripMenuItemClick);
            // 
            // tileMenuItem
            // 
            resources.ApplyResources(this.tileMenuItem, "tileMenuItem");
            this.tileMenuItem.Name = "tileMenuItem";
            this.tileMenuItem.Click += new System.EventHandler(this.HandleTileToolStripMenuClick);
            // 
            // smallIconMenuItem
            // 
            resources.ApplyResources(this.smallIconMenuItem, "smallIconMenuItem");
            this.smallIconMenuItem.Name = "smallIconMenuItem";
            this.smallIconMenuItem.Click += new System.EventHandler(this.HandleSmallIconToolStripMenuItemClick);
            // 
            // listMenuItem
            // 
            resources.ApplyResources(this.listMenuItem, "listMenuItem");
            this.listMenuItem.Name = "listMenuItem";
            this.listMenuItem.Click += new System.EventHandler(this.HandleListToolStripMenuItemClick);
            // 
            // detailsMenuItem
            // 
            resources.ApplyResources(this.detailsMenuItem, "detailsMenuItem");
            this.detailsMenuItem.Name = "detailsMenuItem";
            this.detailsMenuItem.Click += new System.EventHandler(this.HandleDetailsToolStripMenuItemClick);
            // 
            // changeViewToolBarButton
            // 
            this.changeViewToolBarButton.DropDown = this.changeViewDropDownContextMenu;
            resources.ApplyResources(this.changeViewToolBarButton, "changeViewToolBarButton");
            this.changeViewToolBarButton.Name = "changeViewToolBarButton";
            // 
            // largeImageList
            // 
            this.largeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.largeImageList, "largeImageList");
            this.largeImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // smallImageList
            // 
            this.smallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.smallImageList, "smallImageList");
            this.smallImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // toolBar
            // 
            this.toolBar.BackColor = System.Drawing.SystemColors.Control;
            this.toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeViewToolBarButton});
            resources.ApplyResources(this.toolBar, "toolBar");
            this.toolBar.Name = "toolBar";
            this.toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // UserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.listView);
            this.DoubleBuffered = true;
            this.Name = "DorbeLiaDockable";
            this.listViewContextMenu.ResumeLayout(false);
            this.changeViewDropDownContextMenu.ResumeLayout(false);
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        /// <summary>
        /// Gets the list view.
        /// </summary>
        /// <value>The list view.</value>
        protected ListView ActionList
        {
            // Exposes the designer list view to derived classes, which fill it through
            // PrepareToShow and AddNewActionInView.
            get
            {
                return this.listView;
            }
        }

        /// <summary>
        /// Gets the tool bar.
        /// </summary>
        /// <value>The tool bar.</value>
        protected ToolStrip ToolBar
        {
            // Lets derived classes add items next to the view-mode drop-down button.
            get
            {
                return this.toolBar;
            }
        }

        /// <summary>
        /// Gets the LV context menu.
        /// </summary>
        /// <value>The LV context menu.</value>
        protected ContextMenuStrip LVContextMenu
        {
            // Lets derived classes extend the list's context menu; the favorite entries and
            // separator have their visibility reset by HandleListViewContextMenuOpening on each
            // opening.
            get
            {
                return this.listViewContextMenu;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DorbeLiaDockable"/> class.
        /// </summary>
        public DorbeLiaDockable()
        {
            // The controls must exist before the sorter, the group map and the view-mode sync
            // below touch them.
            this.InitializeComponent();

            // Flicker suppression is optional: any failure is swallowed and the list works without
            // it.
            try
            {
                StyleHelper.DisableFlicker(this.listView);
            }
            catch (Exception)
            {
            }

            // Installed before any item is added, so SaveSettings and HandleListViewColumnClick
            // find a ListViewItemComparer from the start.
            this.listView.ListViewItemSorter = new ListViewItemComparer();

            this._groupsOfActions = new SortedList<string, SortedList<string, SoldeVikAction>>();

            // Syncs the check marks and toolbar image with whatever View the designer resources
            // set.
            ChangeViewMode();

            // This overrides the designer name. The value is both the settings key and
            // IDorbeLia.Name.
            this.Name = "DorbeLia";
        }

        #region IDorbeLia Members

        /// <summary>
        /// Fills the view from the registered actions; it does not change Visible.
        /// </summary>
        void IDorbeLia.Show()
        {
            this.PrepareToShow();
        }

        /// <summary>
        /// Has no effect on the control.
        /// </summary>
        void IDorbeLia.Hide()
        {
        }

        string IDorbeLia.Name
        {
            get
            {
                return this.Name;
            }
        }

        bool IDorbeLia.Visible
        {
            get
            {
                return this.Visible;
            }
        }

        #endregion

        /// <summary>
        /// Adds an action. The action will be added in the default group.
        /// </summary>
        /// <param name="action">The action.</param>
        public void AddAction(SoldeVikAction action)
        {
            // The default group's key and header text are both the DEFAULT_GROUP_NAME constant.
            this.AddAction(action, DEFAULT_GROUP_NAME);
        }

        /// <summary>
        /// Adds an action.
        /// The action will be added in the desired group.
        /// If the group doesn't exists it will be created.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="groupName">Name of the group.</param>
        public void AddAction(SoldeVikAction action, string groupName)
        {
            // Registers the action in the data model only; no list item is created here, so the
            // action appears once PrepareToShow or a visibility-true ActionPropertyChanged runs.
            SortedList<string, SoldeVikAction> group;
            lock (this._groupsOfActions)
            {
                bool groupExists = this._groupsOfActions.TryGetValue(groupName, out group);

                if (!groupExists)
                {
                    this._groupsOfActions[groupName] = group = new SortedList<string, SoldeVikAction>();

                    // we add the new group in view (even if it's empty)
                    //  we do it while we hold the lock (blocking new calls to AddAction),
                    //  because when the group is created, we want to assure that the action is added without ever releasing the main lock; 
                    //  otherwise we get some weird behaviors: 
                    //  - 2 actions added in the same new group are not displayed at the same time in view;
                    //  - possible double display of the action is one is added shortly after the other with no lock monitoring.
                    this.AddNewGroupInView(groupName);
                }
            }

            // we lock the group to avoid any operation on the group while we are writing the new action (because the action invokes the AddAction itself).
            //  for example: this action may add an action to the same group.
            lock (group)
            {
                // A duplicate name keeps the first action, and only a newly stored action gets the
                // PropertyChanged subscription, so each stored action is subscribed once per
                // group.
                if (!group.ContainsKey(action.Name))
                {
                    action.PropertyChanged += this.ActionPropertyChanged;
                    group.Add(action.Name, action);
                }
            }
        }

        /// <summary>
        /// Removes an action.
        /// If the group isn't set, the action will be removed from the default group.
        /// </summary>
        /// <param name="action">The action.</param>
        public void RemoveAction(SoldeVikAction action)
        {
            this.RemoveAction(action, DEFAULT_GROUP_NAME);
        }

        /// <summary>
        /// Removes an action from the provided group.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="groupName">Name of the group.</param>
        public void RemoveAction(SoldeVikAction action, string groupName)
        {  
            // An unknown group makes this a no-op. Any list item and group header already in the
            // view stay in place; only the registration and the subscription are dropped.
            SortedList<string, SoldeVikAction> group;
            lock (this._groupsOfActions)
            {
                bool groupExists = this._groupsOfActions.TryGetValue(groupName, out group);

                if (!groupExists) return;
            }

            // we lock the group to avoid any operation on the group while we are writing the new action (because the action invokes the AddAction itself).
            //  for example: this action may add an action to the same group.
            lock (group)
            {
                action.PropertyChanged -= this.ActionPropertyChanged;
                // Removal goes by name, so whatever action is stored under this name in the group
                // is dropped, even if it is a different object.
                group.Remove(action.Name);
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public void SaveSettings()
        {
            // Sort.ColumnIndex is -1 when the sorter is not a ListViewItemComparer, and
            // Sort.Sorting then falls back to the ListView's own Sorting; enums are stored as ints
            // so LoadSettings can map them back.
            Dictionary<string, object> dataToSave = new Dictionary<string, object>
			{
				{ "Location.X", this.Location.X },
				{ "Location.Y", this.Location.Y },
				{ "Size.Width", this.Size.Width },
				{ "Size.Height", this.Size.Height },

				{ "View", (int)this.listView.View },
				{ "Sort.ColumnIndex", this.listView.ListViewItemSorter is ListViewItemComparer ? ((ListViewItemComparer)this.listView.ListViewItemSorter).ColumnIndex : -1 },
				{ "Sort.Sorting", (int)(this.listView.ListViewItemSorter is ListViewItemComparer ? ((ListViewItemComparer)this.listView.ListViewItemSorter).SortOrder : this.listView.Sorting) }
			};
            ConfigurationManager.SaveSettings(ConfigurationType.User, this.Name, dataToSave);
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        public void LoadSettings()
        {
            // Every key is optional: a missing or null value leaves the default that follows it in
            // place.
            string[] keys =
				new string[]
				{
					"Location.X", "Location.Y",
					"Size.Width", "Size.Height",
					"View",
					"Sort.ColumnIndex", "Sort.Sorting"
				};
            Dictionary<string, object> loadedKeys =
                ConfigurationManager.LoadSettings(ConfigurationType.User, this.Name, keys);

            int locationX = 0;
            int locationY = 0;
            object temp;
            // Convert.ToInt32 turns a null value into 0, which the check below treats as unset.
            if (loadedKeys.TryGetValue("Location.X", out temp))
            {
                locationX = Convert.ToInt32(temp);
            }
            if (loadedKeys.TryGetValue("Location.Y", out temp))
            {
                locationY = Convert.ToInt32(temp);
            }
            Point location = new Point(locationX, locationY);
            // Both coordinates must be positive; a saved (0, 120) keeps the current location, as
            // does a missing key.
            if (location.X > 0 && location.Y > 0)
            {
                this.Location = location;
            }

            // On a first run with no stored keys the control gets 500 x 500; a stored non-positive
            // dimension leaves the current size unchanged.
            int width = 500;
            int height = 500;
            if (loadedKeys.TryGetValue("Size.Width", out temp) && temp != null)
            {
                width = Convert.ToInt32(temp);
            }
            if (loadedKeys.TryGetValue("Size.Height", out temp) && temp != null)
            {
                height = Convert.ToInt32(temp);
            }
            Size size = new Size(width, height);
            if (size.Height > 0 && size.Width > 0)
            {
                this.Size = size;
            }

            View view = View.Details;
            // Only a defined View value is applied; anything else falls back to Details.
            if (loadedKeys.TryGetValue("View", out temp) && temp != null && Enum.IsDefined(typeof(View), temp))
            {
                view = (View)Enum.ToObject(typeof(View), temp);
            }
            this.listView.View = view;

            // Updates the check marks and toolbar image for the loaded view.
            ChangeViewMode();

            // -1 means no sort column, matching what SaveSettings writes when the sorter is not a
            // comparer.
            int columnIndex;
            if (loadedKeys.TryGetValue("Sort.ColumnIndex", out temp) && temp != null)
            {
                columnIndex = Convert.ToInt32(temp);
            }
            else
            {
                columnIndex = -1;
            }

            SortOrder sorting = SortOrder.Ascending;
            if (loadedKeys.TryGetValue("Sort.Sorting", out temp) && temp != null && Enum.IsDefined(typeof(SortOrder), temp))
            {
                sorting = (SortOrder)Enum.ToObject(typeof(SortOrder), temp);
            }
            this.listView.Sorting = sorting;

            // With a stored column the sorter is replaced by a new comparer carrying that column
            // and order, e.g. ColumnIndex 2 and Sorting 2 give a descending sort on the
            // description column; with -1 the constructor's comparer stays as it was.
            if (columnIndex > -1)
            {
                this.listView.ListViewItemSorter = new ListViewItemComparer(columnIndex, sorting);
            }
        }

        #region My code

        /// <summary>
        /// Fills the list view with the actions.
        /// </summary>
        protected virtual void PrepareToShow()
        {
            // Can run repeatedly: items whose action is now disabled are removed first, then every
            // enabled registered action is offered to AddNewActionInView, which skips names
            // already in their group, so no duplicates arise.
            try
            {
                this.ActionList.BeginUpdate();

                // remove disabled actions
                for (int i = this.ActionList.Items.Count - 1; i >= 0; i--)
                {
                    // Every item's Tag is expected to hold an SoldeVikAction; any other Tag throws
                    // here.
                    if (!((SoldeVikAction)this.ActionList.Items[i].Tag).Enabled)
                    {
                        // The loop walks from the end so RemoveAt does not shift items that have
                        // not been visited yet.
                        this.ActionList.Items.RemoveAt(i);
                    }
                }

                // Outer lock first, then each group's lock, the same order ActionPropertyChanged
                // uses.
                lock (this._groupsOfActions)
                {
                    foreach (var groupOfActions in this._groupsOfActions)
                    {
                        SortedList<string, SoldeVikAction> group = groupOfActions.Value;
                        string groupName = groupOfActions.Key;
                        
                        lock (group)
                        {
                            foreach (SoldeVikAction action in group.Values)
                            {
                                this.AddNewActionInView(action, groupName);
                            }
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate runs even if a Tag cast or AddNewActionInView throws, so the list is
                // not left frozen.
                this.ActionList.EndUpdate();
            }
        }

        /// <summary>
        /// Adds a new group in view
        /// </summary>
        /// <param name="groupName">The group name.</param>
        protected void AddNewGroupInView(string groupName)
        {
            // Key and header text are both the group name, so AddNewActionInView can find the
            // group by that key.
            this.ActionList.Groups.Add(new ListViewGroup(groupName, groupName));
        }

        /// <summary>
        /// Update the UI.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="groupName">Name of the group.</param>
        protected void AddNewActionInView(SoldeVikAction action, string groupName)
        {
            // Indexing by key yields null for an unknown group; the item is then added without a
            // group.
            ListViewGroup group = this.listView.Groups[groupName];

            // An item already present in the group under this name is not added twice.
            if (group != null && this.ActionList.Groups[groupName].Items.ContainsKey(action.Name))
            {
                return;
            }

            // A disabled action is never shown, even when a visibility event asks for it.
            if (!action.Enabled)
            {
                return;
            }

            ListViewItem item = new ListViewItem
			{
				Name = action.Name,
				Text = action.Caption,
				ToolTipText = action.ToolTipText,
				Group = this.ActionList.Groups[groupName]
			};

            // Each icon is stored once per action name, with its top-left pixel used as the
            // transparent colour; an action without an icon adds nothing to that list.
            if (!this.smallImageList.Images.ContainsKey(action.Name) && action.SmallIcon != null)
            {
                this.smallImageList.Images.Add(action.SmallIcon, action.SmallIcon.GetPixel(0, 0));
                // The new image is the last one in the list, so Count - 1 is the index to name.
                this.smallImageList.Images.SetKeyName(this.smallImageList.Images.Count - 1, action.Name);
            }

            if (!this.largeImageList.Images.ContainsKey(action.Name) && action.LargeIcon != null)
            {
                this.largeImageList.Images.Add(action.LargeIcon, action.LargeIcon.GetPixel(0, 0));
                this.largeImageList.Images.SetKeyName(this.largeImageList.Images.Count - 1, action.Name);
            }

            // The same key serves both image lists, so switching views keeps the icon.
            item.ImageKey = action.Name;

            // SubItems already holds the caption from Text; these two calls fill the second and
            // third columns.
            item.SubItems.Add(groupName);
            item.SubItems.Add(action.Description);

            // Execution, favorites and visibility handling all read the action back from this Tag.
            item.Tag = action;

            item.UseItemStyleForSubItems = true;

            this.ActionList.Items.Add(item);
        }

        /// <summary>
        /// Raises the <see cref="E:Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // initialize the list view when it's loaded
            this.PrepareToShow();
            // Tells the first OnPaint to sort the freshly filled list.
            this._shownFirstTime = true;

            base.OnLoad(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // sort list everything is visible
            if (this._shownFirstTime)
            {
                // Cleared before sorting so later paints never sort again; any further re-sorting
                // comes from column clicks and visibility events.
                this._shownFirstTime = false;

                this.listView.Sort();
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Called when an action's property is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SoldeVikActionPropertyChangedEventArgs"/> instance containing the event data.</param>
        [SecurityPermission(SecurityAction.Demand)]
        protected virtual void ActionPropertyChanged(object sender, SoldeVikActionPropertyChangedEventArgs e)
        {
            // Null args are logged at debug level and ignored.
            if (e == null)
            {
                Logger.Debug("The event args in CommandsWindow.ActionPropertyChanged method are null");
                return;
            }

            // Events may arrive on another thread; Invoke re-enters this method on the UI thread
            // and blocks the caller until it returns.
            if (this.InvokeRequired)
            {
                EventHandler<SoldeVikActionPropertyChangedEventArgs> handler = this.ActionPropertyChanged;
                this.Invoke(handler, new[] { sender, e });
                return;
            }

            // we care only for visibility changes - enabling or disabling an ctrl has no affect over the UI (without invoking the action anyway)
            if (e.Type != SoldeVikActionPropertyType.Visibility) return;

            try
            {
                this.ActionList.BeginUpdate();

                // A NewValue of true shows the action, and anything else hides it.
                if (Convert.ToBoolean(e.NewValue))
                {
                    // Groups are scanned in key order and the first group holding an action with
                    // that name wins; the match is by name, so the action stored in that group is
                    // the one shown.
                    lock (this._groupsOfActions)
                    {
                        foreach (var groupOfActions in this._groupsOfActions)
                        {
                            SortedList<string, SoldeVikAction> group = groupOfActions.Value;
                            string groupName = groupOfActions.Key;

                            bool added = false;

                            lock (group)
                            {
                                foreach (SoldeVikAction action in group.Values)
                                {
                                    if (string.Equals(action.Name, e.Action.Name))
                                    {
                                        this.AddNewActionInView(action, groupName);
                                        // after we found it no reason to loop the other items in this group
                                        added = true;
                                        break;
                                    }
                                }
                            }
                            // no need to search other groups
                            if (added) break;
                        }
                    }

                    // Re-sorts only after adding; a removal keeps the existing order.
                    this.ActionList.Sort();
                }
                else
                {
                    // Removes just the first match found from the end, so when the same name is
                    // listed in several groups only one of those items goes.
                    for (int i = this.ActionList.Items.Count - 1; i >= 0; i--)
                    {
                        SoldeVikAction action = (SoldeVikAction)this.ActionList.Items[i].Tag;
                        if (string.Equals(action.Name, e.Action.Name))
                        {
                            this.ActionList.Items.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            finally
            {
                this.ActionList.EndUpdate();
            }

        }

        /// <summary>
        /// Adjusts the UI to list view mode.
        /// </summary>
        private void ChangeViewMode()
        {
            // Clears all five checks first, so exactly one is checked for the current View, since
            // the switch covers every View value.
            this.largeIconMenuItem.Checked = false;
            this.tileMenuItem.Checked = false;
            this.smallIconMenuItem.Checked = false;
            this.listMenuItem.Checked = false;
            this.detailsMenuItem.Checked = false;

            switch (this.listView.View)
            {
                case View.LargeIcon:
                    this.largeIconMenuItem.Checked = true;
                    this.changeViewToolBarButton.Image = this.largeIconMenuItem.Image;
                    break;
                case View.Tile:
                    this.tileMenuItem.Checked = true;
                    this.changeViewToolBarButton.Image = this.tileMenuItem.Image;
                    break;
                case View.SmallIcon:
                    this.smallIconMenuItem.Checked = true;
                    this.changeViewToolBarButton.Image = this.smallIconMenuItem.Image;
                    break;
                case View.List:
                    this.listMenuItem.Checked = true;
                    this.changeViewToolBarButton.Image = this.listMenuItem.Image;
                    break;
                case View.Details:
                    this.detailsMenuItem.Checked = true;
                    this.changeViewToolBarButton.Image = this.detailsMenuItem.Image;
                    break;
            }
        }

        private static void Execute(SoldeVikAction action)
        {
            // A disabled action is skipped silently; an enabled one's delegate runs on the
            // caller's thread.
            if (action.Enabled)
            {
                action.Action.Invoke();
            }
        }

        private void Execute()
        {
            // MultiSelect is off, so at most one item runs; a failure is logged and does not stop
            // the loop.
            foreach (ListViewItem item in this.listView.SelectedItems)
            {
                try
                {
                    // A Tag that is not an SoldeVikAction becomes null, and the resulting exception
                    // is logged like any other.
                    Execute(item.Tag as SoldeVikAction);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        private void HandleListViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Execute();
        }

        private void HandleListViewColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The order flips on every click, even on a new column: ascending on column 0 followed
            // by a click on column 2 gives descending on column 2.
            this.listView.Sorting = this.listView.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            ListViewItemComparer comparer = this.listView.ListViewItemSorter as ListViewItemComparer;
            // Without a ListViewItemComparer only the Sorting property changes, and no explicit
            // re-sort happens here.
            if (comparer != null)
            {
                comparer.ColumnIndex = e.Column;
                comparer.SortOrder = this.listView.Sorting;
                this.listView.Sort();
            }
        }

        private void HandleListViewContextMenuOpening(object sender, CancelEventArgs e)
        {
            int itemsSelected = this.listView.SelectedItems.Count;
            int selectionThreshold = 0;
            // With a selection the separator and removal entry show, and the add entry shows only
            // if some selected action is not yet a favorite; every Tag must be a SoldeVikAction or
            // the cast throws.
            if (itemsSelected > selectionThreshold)
            {
                this.toolStripSeparator1.Visible = true;

                this.addToFavoritesMenuItem.Visible = false;

                this.removeFromFavoritesMenuItem.Visible = true;

                foreach (ListViewItem item in this.listView.SelectedItems)
                {
                    if (!((SoldeVikAction)item.Tag).IsFavorite)
                    {
                        this.addToFavoritesMenuItem.Visible = true;
                        break;
                    }
                }
            }
            else
            {
                // With nothing selected the two favorite entries and the separator are hidden, and
                // the remaining entries stay visible.
                this.addToFavoritesMenuItem.Visible = false;
                this.removeFromFavoritesMenuItem.Visible = false;
                this.toolStripSeparator1.Visible = false;
            }
        }

        private void HandleLargeIconToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Each view handler sets the view and then re-syncs the check marks and toolbar image
            // through ChangeViewMode.
            this.listView.View = View.LargeIcon;
            this.ChangeViewMode();
        }

        private void HandleTileToolStripMenuClick(object sender, EventArgs e)
        {
            this.listView.View = View.Tile;
            this.ChangeViewMode();
        }

        private void HandleSmallIconToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.listView.View = View.SmallIcon;
            this.ChangeViewMode();
        }

        private void HandleListToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.listView.View = View.List;
            this.ChangeViewMode();
        }

        private void HandleDetailsToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.listView.View = View.Details;
            this.ChangeViewMode();
        }

        private void HandleExecuteMenuItemClick(object sender, EventArgs e)
        {
            this.Execute();
        }

        private void HandleAddToFavoritesMenuItemClick(object sender, EventArgs e)
        {
            // Each selected action is marked as a favorite; a failing item, including one whose
            // Tag is not a SoldeVikAction, is logged and the rest continue.
            foreach (ListViewItem item in this.listView.SelectedItems)
            {
                try
                {
                    ((SoldeVikAction)item.Tag).IsFavorite = true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        #endregion
    }
}
