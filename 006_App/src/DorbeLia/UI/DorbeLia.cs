/*
 * Shows registered actions as grouped items in a topmost ListView tool window, lets the user pick
 * one, and runs it after the modal dialog closes. Actions live in a sorted store of groups keyed
 * by group name, each holding actions keyed by action name. AddAction and RemoveAction edit that
 * store, while PrepareToShow and OnLoad copy the enabled actions into the view. Each stored
 * action's PropertyChanged event adds or removes its item when Enabled flips, and the handler
 * moves itself onto the UI thread first. Double click or Run records the choice and closes the
 * dialog with OK, after which IDorbeLia.Show invokes the chosen action; SaveSettings and
 * LoadSettings persist layout and sorting under the form's Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Security.Permissions;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using DorbeLia.AL;

namespace DorbeLia.UI {
    public class DorbeLia : Form, IDorbeLia {
        /// <summary>
        /// Group key used by the AddAction and RemoveAction overloads that take no group;
        /// AddNewGroupInView uses the key as the group header text too.
        /// </summary>
        protected const string DEFAULT_GROUP_NAME = "{8DE30ECB-9475-4286-B7D0-25EF9C5BBB81}";

        private IContainer components;
        private ListView LV;
        private ImageList _largeImageList;
        private ImageList _smallImageList;
        private ContextMenuStrip _lvContextMenu;
        private ColumnHeader columnAssemblyInfo;
        private ColumnHeader columnName;
        private ColumnHeader columnDescription;
        private ToolStripMenuItem MenuFavorite;
        private ToolStripMenuItem MenuRun;
        private ToolStrip _toolBar;
        private ToolStripDropDownButton tDDB_View;
        private ContextMenuStrip contextMenuView;
        private ToolStripMenuItem MenuView;
        private ToolStripMenuItem menuViewLargeIcons;
        private ToolStripMenuItem menuViewTiles;
        private ToolStripMenuItem menuViewSmallItcons;
        private ToolStripMenuItem menuViewList;
        private ToolStripMenuItem menuViewDetails;
        private ToolStripSeparator MenuSeparator;

        /// <summary>
        /// Outer list maps group name to that group's actions keyed by action name. The outer list
        /// and each group are locked separately, always outer first, so a duplicate action name
        /// within one group is kept only once.
        /// </summary>
        protected readonly SortedList<string, SortedList<string, SoldeVikAction>> _groupsOfActions;
        /// <summary>
        /// Set by OnLoad and cleared by the next OnPaint, so the list is sorted once after its
        /// items have been filled in.
        /// </summary>
        private bool _needToInitLV;
        /// <summary>
        /// Chosen action, written by SaveAndExit and read by IDorbeLia.Show after ShowDialog
        /// returns; OnLoad resets it to null.
        /// </summary>
        private SoldeVikAction _selectedAction;

        /// <summary>
        /// components owns both context menus and both image lists, so they are disposed together
        /// with the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, takes texts and layout from the form's resources, and wires the
        /// list, menu and toolbar events to the handlers below.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorbeLia));
            this.LV = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnAssemblyInfo = new System.Windows.Forms.ColumnHeader();
            this.columnDescription = new System.Windows.Forms.ColumnHeader();
            this._lvContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuRun = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFavorite = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.MenuView = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuViewLargeIcons = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewTiles = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewSmallItcons = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewList = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.tDDB_View = new System.Windows.Forms.ToolStripDropDownButton();
            this._largeImageList = new System.Windows.Forms.ImageList(this.components);
            this._smallImageList = new System.Windows.Forms.ImageList(this.components);
            this._toolBar = new System.Windows.Forms.ToolStrip();
            this._lvContextMenu.SuspendLayout();
            this.contextMenuView.SuspendLayout();
            this._toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // LV
            // 
            resources.ApplyResources(this.LV, "LV");
            this.LV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnAssemblyInfo,
            this.columnDescription});
            this.LV.ContextMenuStrip = this._lvContextMenu;
            this.LV.FullRowSelect = true;
            this.LV.LargeImageList = this._largeImageList;
            this.LV.MultiSelect = false;
            this.LV.Name = "LV";
            this.LV.ShowItemToolTips = true;
            this.LV.SmallImageList = this._smallImageList;
            this.LV.UseCompatibleStateImageBehavior = false;
            this.LV.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDoubleClick);
            this.LV.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
            this.LV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnAssemblyInfo
            // 
            resources.ApplyResources(this.columnAssemblyInfo, "columnAssemblyInfo");
            // 
            // columnDescription
            // 
            resources.ApplyResources(this.columnDescription, "columnDescription");
            // 
            // LVContextMenu
            // 
            this._lvContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuRun,
            this.MenuFavorite,
            this.MenuSeparator,
            this.MenuView});
            this._lvContextMenu.Name = "LVContextMenu";
            resources.ApplyResources(this._lvContextMenu, "LVContextMenu");
            this._lvContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.LVContextMenu_Opening);
            // 
            // MenuRun
            // 
            resources.ApplyResources(this.MenuRun, "MenuRun");
            this.MenuRun.Name = "MenuRun";
            this.MenuRun.Click += new System.EventHandler(this.MenuRun_Click);
            // 
            // MenuFavorite
            // 
            resources.ApplyResources(this.MenuFavorite, "MenuFavorite");
            this.MenuFavorite.Name = "MenuFavorite";
            this.MenuFavorite.Click += new System.EventHandler(this.MenuFavorite_Click);
            // 
            // MenuSeparator
            // 
            this.MenuSeparator.Name = "MenuSeparator";
            resources.ApplyResources(this.MenuSeparator, "MenuSeparator");
            // 
            // MenuView
            // 
            this.MenuView.DropDown = this.contextMenuView;
            this.MenuView.Name = "MenuView";
            resources.ApplyResources(this.MenuView, "MenuView");
            // 
            // contextMenuView
            // 
            this.contextMenuView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewLargeIcons,
            this.menuViewTiles,
            this.menuViewSmallItcons,
            this.menuViewList,
            this.menuViewDetails});
            this.contextMenuView.Name = "contextMenuView";
            resources.ApplyResources(this.contextMenuView, "contextMenuView");
            // 
            // menuViewLargeIcons
            // 
            resources.ApplyResources(this.menuViewLargeIcons, "menuViewLargeIcons");
            this.menuViewLargeIcons.Name = "menuViewLargeIcons";
            this.menuViewLargeIcons.Click += new System.EventHandler(this.MenuViewLargeIcons_Click);
            // 
            // menuViewTiles
            // 
            resources.ApplyResources(this.menuViewTiles, "menuViewTiles");
            this.menuViewTiles.Name = "menuViewTiles";
            this.menuViewTiles.Click += new System.EventHandler(this.MenuViewTiles_Click);
            // 
            // menuViewSmallItcons
            // 
            resources.ApplyResources(this.menuViewSmallItcons, "menuViewSmallItcons");
            this.menuViewSmallItcons.Name = "menuViewSmallItcons";
            this.menuViewSmallItcons.Click += new System.EventHandler(this.MenuViewSmallIcons_Click);
            // 
            // menuViewList
            // 
            this.menuViewList.Name = "menuViewList";
            resources.ApplyResources(this.menuViewList, "menuViewList");
            this.menuViewList.Click += new System.EventHandler(this.MenuViewList_Click);
            // 
            // menuViewDetails
            // 
            resources.ApplyResources(this.menuViewDetails, "menuViewDetails");
            this.menuViewDetails.Name = "menuViewDetails";
            this.menuViewDetails.Click += new System.EventHandler(this.MenuViewDetails_Click);
            // 
            // tDDB_View
            // 
            this.tDDB_View.DropDown = this.contextMenuView;
            resources.ApplyResources(this.tDDB_View, "tDDB_View");
            this.tDDB_View.Name = "tDDB_View";
            // 
            // _largeImageList
            // 
            this._largeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this._largeImageList, "_largeImageList");
            this._largeImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // _smallImageList
            // 
            this._smallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this._smallImageList, "_smallImageList");
            this._smallImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // ToolBar
            // 
            this._toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tDDB_View});
            resources.ApplyResources(this._toolBar, "ToolBar");
            this._toolBar.Name = "ToolBar";
            this._toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // DorbeLia
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._toolBar);
            this.Controls.Add(this.LV);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "DorbeLia";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this._lvContextMenu.ResumeLayout(false);
            this.contextMenuView.ResumeLayout(false);
            this._toolBar.ResumeLayout(false);
            this._toolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Protected accessors let derived forms reach the list, toolbar and context menu without
        /// touching the private fields.
        /// </summary>
        protected ListView ActionList {
            get { return LV; }
        }

        protected ToolStrip ToolBar {
            get { return _toolBar; }
        }

        protected ContextMenuStrip LVContextMenu {
            get { return _lvContextMenu; }
        }

        public DorbeLia() {
            InitializeComponent();
            try {
                // DisableFlicker may throw on some runtimes; the exception is swallowed and the
                // list simply keeps its default drawing.
                StyleHelper.DisableFlicker(LV);
            } catch (Exception) {
                // if error (mono) - just skip and dont flickerfree listview
            }
            // Installs a ListViewItemComparer up front, because ColumnClick and SaveSettings only
            // keep column sorting when the sorter has that type.
            LV.ListViewItemSorter = new ListViewItemComparer();
            _groupsOfActions = new SortedList<string, SortedList<string, SoldeVikAction>>();
            // Syncs the View menu check marks and the toolbar image with the list's initial View.
            UpdateMenuViewSet();
            // Name also serves as the settings key in SaveSettings and LoadSettings and is exposed
            // through IDorbeLia.Name.
            Name = Globals.FormDorbeLiaName;
        }

        void IDorbeLia.Show() {
            // PrepareToShow runs here and again from OnLoad; the second pass adds nothing because
            // AddNewActionInView skips items that are already present.
            PrepareToShow();
            // Escape or closing the window leaves the result other than OK, so no action runs; the
            // action executes only after the dialog has closed.
            if (ShowDialog() != DialogResult.OK || _selectedAction == null)
                return;
            _selectedAction.Action();
        }

        void IDorbeLia.Hide() {
            // Close ends the modal ShowDialog loop.
            Close();
        }

        public void AddAction(SoldeVikAction action) {
            AddAction(action, DEFAULT_GROUP_NAME);
        }

        public void AddAction(SoldeVikAction action, string groupName) {
            SortedList<string, SoldeVikAction> group;
            lock (_groupsOfActions) {
                // A group is created on first use and its ListView group is added at the same
                // time; items only appear when the view is next filled or when the action becomes
                // enabled.
                if (!_groupsOfActions.TryGetValue(groupName, out group)) {
                    group = new SortedList<string, SoldeVikAction>();
                    _groupsOfActions.Add(groupName, group);
                    AddNewGroupInView(groupName);
                }
            }
            lock (group) {
                // A second action with the same name in the same group is ignored and gets no
                // second event subscription.
                if (!group.ContainsKey(action.Name)) {
                    action.PropertyChanged += ActionPropertyChanged;
                    group.Add(action.Name, action);
                }
            }
        }

        public void RemoveAction(SoldeVikAction action) {
            RemoveAction(action, DEFAULT_GROUP_NAME);
        }

        public void RemoveAction(SoldeVikAction action, string groupName) {
            SortedList<string, SoldeVikAction> group;
            lock (_groupsOfActions) {
                // An unknown group name returns without changing anything.
                if (!_groupsOfActions.TryGetValue(groupName, out group))
                    return;
            }
            lock (group) {
                // Unsubscribing and removing by name are harmless when the action was never added
                // to this group.
                action.PropertyChanged -= ActionPropertyChanged;
                group.Remove(action.Name);
            }
        }

        public void SaveSettings() {
            // Enum values are stored as ints so LoadSettings can unbox them back.
            var settings = new Dictionary<string, object> {
                {"Location.X", Location.X},
                {"Location.Y", Location.Y},
                {"Size.Width", Size.Width},
                {"Size.Height", Size.Height},
                {"View", (int) LV.View}
            };
            var comparer = LV.ListViewItemSorter as ListViewItemComparer;
            if (comparer != null) {
                settings.Add("Comparer.ColumnIndex", comparer.ColumnIndex);
                settings.Add("Comparer.SortOrder", (int) comparer.SortOrder);
            } else {
                // Column index -1 tells LoadSettings to keep the default sorter; only the list's
                // own Sorting order is saved.
                settings.Add("Comparer.ColumnIndex", -1);
                settings.Add("Comparer.SortOrder", (int)LV.Sorting);
            }
            ConfigurationManager.SaveSettings(ConfigurationType.User, Name, settings);
        }

        public void LoadSettings() {
            string[] keys = new string[] {"Location.X", "Location.Y", "Size.Width", "Size.Height", "View", "Comparer.ColumnIndex", "Comparer.SortOrder"};
            // Missing keys fall back to defaults below: position 0,0, size 500 by 500, Details
            // view, column -1 and Ascending order.
            var settings = ConfigurationManager.LoadSettings(ConfigurationType.User, Name, keys);
            object o;
            if (!settings.TryGetValue("Location.X", out o))
                o = 0;
            int x = (int) o;
            if (!settings.TryGetValue("Location.Y", out o))
                o = 0;
            int y = (int) o;
            Location = new Point(x, y);
            if (!settings.TryGetValue("Size.Width", out o))
                o = 500;
            int width = (int) o;
            if (!settings.TryGetValue("Size.Height", out o))
                o = 500;
            int height = (int) o;
            Size = new Size(width, height);
            if (!settings.TryGetValue("View", out o))
                o = View.Details;
            // Unboxing a stored int straight to View works because View's underlying type is int.
            LV.View = (View) o;
            UpdateMenuViewSet();
            if (!settings.TryGetValue("Comparer.ColumnIndex", out o))
                o = -1;
            int columnIndex = (int) o;
            if (!settings.TryGetValue("Comparer.SortOrder", out o))
                o = SortOrder.Ascending;
            var sortOrder = (SortOrder) o;
            LV.Sorting = sortOrder;
            // For example, a saved column 2 with Descending installs new ListViewItemComparer(2,
            // Descending); with -1 the constructor's comparer stays.
            if (columnIndex != -1)
                LV.ListViewItemSorter = new ListViewItemComparer(columnIndex, sortOrder);
        }

        protected virtual void PrepareToShow() {
            try {
                ListView tempLV = LV;
                tempLV.BeginUpdate();
                // Walks backwards so that RemoveAt does not shift the items still to be checked.
                for (int i = LV.Items.Count - 1; i >= 0; --i) {
                    // remove all disabled actions
                    if (!(LV.Items[i].Tag as SoldeVikAction).Enabled)
                        LV.Items.RemoveAt(i);
                }
                // Locks the outer store before each group, the same order used in AddAction and
                // ActionPropertyChanged.
                lock (_groupsOfActions) {
                    foreach (KeyValuePair<string, SortedList<string, SoldeVikAction>> kvp in _groupsOfActions) {
                        SortedList<string, SoldeVikAction> group = kvp.Value;
                        string groupName = kvp.Key;
                        lock (group) {
                            foreach (KeyValuePair<string, SoldeVikAction> item in group) {
                                AddNewActionInView(item.Value, groupName);
                            }
                        }
                    }
                }
            } finally {
                // EndUpdate sits in finally so the list redraws again even if filling throws.
                LV.EndUpdate();
            }
        }

        protected void AddNewGroupInView(string groupName) {
            // The group name is both key and header, which is what the LV.Groups[groupName]
            // lookups rely on.
            LV.Groups.Add(new ListViewGroup(groupName, groupName));
        }

        protected void AddNewActionInView(SoldeVikAction action, string groupName) {
            ListViewGroup group = LV.Groups[groupName];
            // Items are keyed by action name within their group, so refilling never duplicates an
            // item.
            if (group != null && LV.Groups[groupName].Items.ContainsKey(action.Name))
                // already get this item in view
                return;
            if (!action.Enabled)
                // exclude disabled actions
                return;
            var item = new ListViewItem {Name = action.Name, Text = action.Caption, ToolTipText = action.ToolTipText, Group = LV.Groups[groupName]};
            // Each icon is added once per action name and keyed by it; its top-left pixel is
            // passed as the transparent color.
            if (!_smallImageList.Images.ContainsKey(action.Name) && action.SmallIcon != null) {
                _smallImageList.Images.Add(action.SmallIcon, action.SmallIcon.GetPixel(0, 0));
                _smallImageList.Images.SetKeyName(_smallImageList.Images.Count - 1, action.Name);
            }
            if (!_largeImageList.Images.ContainsKey(action.Name) && action.LargeIcon != null) {
                _largeImageList.Images.Add(action.LargeIcon, action.LargeIcon.GetPixel(0, 0));
                _largeImageList.Images.SetKeyName(_largeImageList.Images.Count - 1, action.Name);
            }
            // ImageKey is set even without an icon, in which case the item draws no image.
            item.ImageKey = action.Name;
            // The group name fills the second column and the description the third, matching the
            // order of the column headers.
            item.SubItems.Add(groupName);
            item.SubItems.Add(action.Description);
            item.Tag = action;
            item.UseItemStyleForSubItems = true;
            LV.Items.Add(item);
        }


        protected override void OnLoad(EventArgs e) {
            PrepareToShow();
            // Clearing the selection and DialogResult keeps a reopened dialog from reusing the
            // previous choice.
            _needToInitLV = true;
            _selectedAction = null;
            DialogResult = DialogResult.None;
            base.OnLoad(e);
        }


        protected override void OnPaint(PaintEventArgs e) {
            // Sorting waits for the first paint, by which time the items from OnLoad are in the
            // list.
            if (_needToInitLV) {
                _needToInitLV = false;
                LV.Sort();
            }
            base.OnPaint(e);
        }

        [SecurityPermission(SecurityAction.Demand)]
        protected virtual void ActionPropertyChanged(object sender, SoldeVikActionPropertyChangedEventArgs e) {
            // Only the Enabled property type is handled; any other change passes through
            // untouched.
            if (e == null) {
                Logger.Debug("ERROR: ActionPropertyChanged with e.type=NULL");
                return;
            }
            if (InvokeRequired) {
                // Invoke re-enters this handler on the UI thread and blocks the raising thread
                // until it returns.
                Invoke(new EventHandler<SoldeVikActionPropertyChangedEventArgs>(ActionPropertyChanged), new[] {sender, e});
                return;
            }
            if (e.Type == SoldeVikActionPropertyType.Enabled) {
                // On enabling, the store is searched by name and the first match in group order is
                // added, then the list is re-sorted.
                if ((bool) e.NewValue) {
                    try {
                        ActionList.BeginUpdate();
                        lock (_groupsOfActions) {
                            bool flag = false;
                            foreach (KeyValuePair<string, SortedList<string, SoldeVikAction>> kvp in _groupsOfActions) {
                                SortedList<string, SoldeVikAction> group = kvp.Value;
                                string groupName = kvp.Key;
                                lock (group) {
                                    foreach (KeyValuePair<string, SoldeVikAction> item in group) {
                                        if (string.Equals(item.Value.Name, e.Action.Name)) {
                                            AddNewActionInView(item.Value, groupName);
                                            flag = true;
                                            break;
                                        }
                                    }
                                    if (flag)
                                        break;
                                }
                            }
                        }
                        ActionList.Sort();
                    } finally {
                        ActionList.EndUpdate();
                    }
                } else {
                    try {
                        ActionList.BeginUpdate();
                        // On disabling, the first list item whose action has that name is removed.
                        for (int i = ActionList.Items.Count - 1; i >= 0; --i) {
                            var action = ActionList.Items[i].Tag as SoldeVikAction;
                            if (string.Equals(action.Name, e.Action.Name)) {
                                ActionList.Items.RemoveAt(i);
                                break;
                            }
                        }
                    } finally {
                        ActionList.EndUpdate();
                    }
                }
            }
        }

        // ===================================== CODE
        // View Ctrl-Menu
        private void UpdateMenuViewSet() {
            // Clears all five check marks, then checks the item matching LV.View and copies its
            // image to the toolbar button; a View outside these five leaves all unchecked and the
            // image unchanged.
            menuViewLargeIcons.Checked = false;
            menuViewTiles.Checked = false;
            menuViewSmallItcons.Checked = false;
            menuViewList.Checked = false;
            menuViewDetails.Checked = false;
            switch (LV.View) {
                case View.LargeIcon:
                    menuViewLargeIcons.Checked = true;
                    tDDB_View.Image = menuViewLargeIcons.Image;
                    break;
                case View.Tile:
                    menuViewTiles.Checked = true;
                    tDDB_View.Image = menuViewTiles.Image;
                    break;
                case View.SmallIcon:
                    menuViewSmallItcons.Checked = true;
                    tDDB_View.Image = menuViewSmallItcons.Image;
                    break;
                case View.List:
                    menuViewList.Checked = true;
                    tDDB_View.Image = menuViewList.Image;
                    break;
                case View.Details:
                    menuViewDetails.Checked = true;
                    tDDB_View.Image = menuViewDetails.Image;
                    break;
            }
        }

        private void SaveAndExit(SoldeVikAction action) {
            _selectedAction = action;
            // DialogResult is OK before Hide closes the form, so ShowDialog returns OK and Show
            // runs the action.
            DialogResult = DialogResult.OK;
            ((IDorbeLia) this).Hide();
        }

        private void RunSelectedAction() {
            // MultiSelect is off, so at most one item is handled; with no selection nothing
            // happens and the dialog stays open.
            foreach (ListViewItem item in LV.SelectedItems) {
                try {
                    SaveAndExit(item.Tag as SoldeVikAction);
                } catch (Exception e) {
                    Logger.Error(e);
                }
            }
        }

        // ===================================== HANDLERS
        private void ListView_MouseDoubleClick(object sender, MouseEventArgs e) {
            RunSelectedAction();
        }

        private void ListView_KeyDown(object sender, KeyEventArgs e) {
            // Closes without recording a choice, so Show runs nothing.
            if (e.KeyCode == Keys.Escape)
                ((IDorbeLia) this).Hide();
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e) {
            // The order flips on every click, whatever the column: for example, ascending on
            // column 0 then a click on column 2 gives descending on column 2.
            if (LV.Sorting == SortOrder.Ascending)
                LV.Sorting = SortOrder.Descending;
            else
                LV.Sorting = SortOrder.Ascending;
            var comparer = LV.ListViewItemSorter as ListViewItemComparer;
            if (comparer != null) {
                comparer.ColumnIndex = e.Column;
                comparer.SortOrder = LV.Sorting;
                LV.Sort();
            }
        }

        private void LVContextMenu_Opening(object sender, CancelEventArgs e) {
            int cnt = LV.SelectedItems.Count;
            // With nothing selected, only the View submenu stays visible.
            if (cnt == 0) {
                MenuFavorite.Visible = false;
                MenuRun.Visible = false;
                MenuSeparator.Visible = false;
                return;
            }
            MenuSeparator.Visible = true;
            MenuFavorite.Visible = false;
            MenuRun.Visible = true;

            // Favorites can be added if at least 1 selected element is not a favorite yet
            foreach (ListViewItem item in LV.SelectedItems) {
                if (!(item.Tag as SoldeVikAction).IsFavorite) {
                    MenuFavorite.Visible = true;
                    return;
                }
            }
        }

        private void MenuViewLargeIcons_Click(object sender, EventArgs e) {
            LV.View = View.LargeIcon;
            UpdateMenuViewSet();
        }

        private void MenuViewTiles_Click(object sender, EventArgs e) {
            LV.View = View.Tile;
            UpdateMenuViewSet();
        }

        private void MenuViewSmallIcons_Click(object sender, EventArgs e) {
            LV.View = View.SmallIcon;
            UpdateMenuViewSet();
        }

        private void MenuViewList_Click(object sender, EventArgs e) {
            LV.View = View.List;
            UpdateMenuViewSet();
        }

        private void MenuViewDetails_Click(object sender, EventArgs e) {
            LV.View = View.Details;
            UpdateMenuViewSet();
        }

        private void MenuRun_Click(object sender, EventArgs e) {
            RunSelectedAction();
        }

        private void MenuFavorite_Click(object sender, EventArgs e) {
            // Each item is marked separately, and an exception is logged without stopping the
            // loop.
            foreach (ListViewItem item in LV.SelectedItems) {
                try {
                    (item.Tag as SoldeVikAction).IsFavorite = true;
                } catch (Exception ei) {
                    Logger.Error(ei);
                }
            }
        }
        #region IDorbeLia Members

        /// <summary>
        /// Both interface properties pass straight through to the form's own Name and Visible.
        /// </summary>
        string IDorbeLia.Name {
            get { return Name; }
        }

        bool IDorbeLia.Visible {
            get { return Visible; }
        }

        #endregion
    }
}
