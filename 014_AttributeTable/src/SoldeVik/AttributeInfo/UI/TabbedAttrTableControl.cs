using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AttributeTable;
using ESRI.ArcGIS.Carto;
using SoldeVik.AttributeInfo.Independent;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;

namespace SoldeVik.AttributeInfo.UI
{
    /// <summary>
    /// Represents a tabbed attribute table control.
    /// </summary>
    internal class TabbedAttrTableControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedAttrTableControl"/> class.
        /// </summary>
        internal TabbedAttrTableControl()
            : base()
        {
            InitializeComponent();

            _attrTables = new Dictionary<string, AttributeGridPresenter>();
            _dictGrids = new Dictionary<string, IAttributeTable>();

            Tables = new TableCollection(this);

        }

        /// <summary>
        /// Occurs when the control gets the focus.
        /// </summary>
        internal event EventHandler Activated;
        /// <summary>
        /// Occurs just before a tab is closed.
        /// </summary>
        internal event EventHandler<AttributeTableEventArgs> TabClosing;
        /// <summary>
        /// Occurs when all tabs are closed.
        /// </summary>
        internal event EventHandler<FlagEventArgs> AllTabsClosed;
        /// <summary>
        /// Occurs when a tab is moved out of the tabbed control.
        /// </summary>
        internal event EventHandler<TabSelectedEventArgs> TabUndocking;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.ContextMenuStrip tabPageContextMenu;
        private System.Windows.Forms.ToolStripMenuItem closeTableMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem showTableinMenuItem;
        private System.Windows.Forms.ToolStripMenuItem movetoNewWindowmenuItem;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeTableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.showTableinMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.movetoNewWindowmenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPageContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.AllowDrop = true;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.ShowToolTips = true;
            this.tabControl.Size = new System.Drawing.Size(0, 0);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControl_DragDrop);
            this.tabControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControl_DragEnter);
            this.tabControl.DragOver += new System.Windows.Forms.DragEventHandler(this.tabControl_DragOver);
            this.tabControl.DragLeave += new System.EventHandler(this.tabControl_DragLeave);
            this.tabControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseClick);
            this.tabControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseDown);
            this.tabControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseMove);
            this.tabControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseUp);
            // 
            // tabPageContextMenu
            // 
            this.tabPageContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeTableMenuItem,
            this.toolStripSeparator1,
            this.showTableinMenuItem,
            this.movetoNewWindowmenuItem});
            this.tabPageContextMenu.Name = "tabPageContextMenu";
            this.tabPageContextMenu.Size = new System.Drawing.Size(238, 76);
            // 
            // closeTableMenuItem
            // 
            this.closeTableMenuItem.Name = "closeTableMenuItem";
            this.closeTableMenuItem.Size = new System.Drawing.Size(237, 22);
            this.closeTableMenuItem.Text = "Close Attributes of";
            this.closeTableMenuItem.Click += new System.EventHandler(this.deleteAttrTableToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(234, 6);
            // 
            // showTableinMenuItem
            // 
            this.showTableinMenuItem.Name = "showTableinMenuItem";
            this.showTableinMenuItem.Size = new System.Drawing.Size(237, 22);
            this.showTableinMenuItem.Text = "Show Attributes in Main Window";
            this.showTableinMenuItem.Click += new System.EventHandler(this.showAttrTableInMainWindowMenuItem_Click);
            // 
            // movetoNewWindowmenuItem
            // 
            this.movetoNewWindowmenuItem.Name = "movetoNewWindowmenuItem";
            this.movetoNewWindowmenuItem.Size = new System.Drawing.Size(237, 22);
            this.movetoNewWindowmenuItem.Text = "Show Attributes in New Window";
            this.movetoNewWindowmenuItem.Click += new System.EventHandler(this.showAttrTableInNewWindowMenuItem_Click);
            // 
            // TabbedAttrTableControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tabControl);
            this.Name = "TabbedAttrTableControl";
            this.Size = new System.Drawing.Size(0, 0);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControl_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControl_DragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.tabControl_DragOver);
            this.DragLeave += new System.EventHandler(this.tabControl_DragLeave);
            this.tabPageContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Private fields and constants

        /// <summary>
        /// The index of the tab page pressed for dragging (-1 if none).
        /// </summary>
        private int notSetForDragging = -1;
        /// <summary>
        /// The index of the tab page where the drop indicator was last drawn (-1 if none).
        /// </summary>
        private int notSetForDragDrop = -1;
        /// <summary>
        /// Indicates whether the last drawn drop indicator was placed on the left side of the tab.
        /// </summary>
        private bool isRightToLeft2 = false;
        /// <summary>
        /// The presenters of all containing tab pages.
        /// </summary>
        private Dictionary<string, AttributeGridPresenter> _attrTables;
        /// <summary>
        /// The attribute tables of all containing tab pages.
        /// </summary>
        private Dictionary<string, IAttributeTable> _dictGrids;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the selected tab if any.
        /// </summary>
        public string SelectedTabName
        {
            get
            {
                // SelectedIndex is -1 when there are no tabs, and then the name is empty.
                if (tabControl.SelectedIndex >= 0)
                {
                    return tabControl.SelectedTab.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets an array of names of all of the tabs.
        /// </summary>
        /// <returns>An array of names of all of the tabs.</returns>
        internal string[] GetTabNames()
        {
            // Keys come in dictionary order, not tab order, and are returned as a copy that
            // callers may change freely.
            return this._attrTables.Keys.ToArray();
        }
        /// <summary>
        /// Gets the number of attribute tables.
        /// </summary>
        internal int TabCount
        {
            get
            {
                return this._attrTables.Count;
            }
        }

        /// <summary>
        /// Gets the attribute tables.
        /// </summary>
        internal ICollection<IAttributeTable> Tables { get; private set; }

        #endregion

        #region Internal methods

        /// <summary>
        /// Indicates whether the tabbed control contains a tab with the specified name.
        /// </summary>
        /// <param name="tabName">The tab name.</param>
        internal bool ContainsTab(string tabName)
        {
            if (tabName == null)
            {
                throw new ArgumentNullException("tabName");
            }

            return this._attrTables.ContainsKey(tabName);
        }

        /// <summary>
        /// Gets the presenter of the tab with the specified name.
        /// </summary>
        /// <param name="tabName">The tab name.</param>
        internal AttributeGridPresenter GetPresenter(string tabName)
        {
            if (tabName == null)
            {
                throw new ArgumentNullException("tabName");
            }

            AttributeGridPresenter table;
            if (this._attrTables.TryGetValue(tabName, out table)) 
            {
                return table;
            }
            else 
            {
                return null;
            }
        }

        /// <summary>
        /// Adds attribute table to control.
        /// </summary>
        /// <param name="attrTable">The context holding the attribute table.</param>
        /// <param name="tabName">The tab name.</param>
        /// <param name="tabText">The tab text.</param>
        /// <param name="readOnly">True to show the table read-only.</param>
        /// <param name="showFields">The fields to show, in order.</param>
        internal void AddTab(ToolContext attrTable, string tabName, string tabText, bool readOnly, IList<SortSpec> showFields = null)
        {
            // Tab names are unique keys; a duplicate throws before any control is created.
            if (this._attrTables.ContainsKey(tabName)) 
            {
                throw new ArgumentException(Resources.StringResource164, "tabName");
            }

            AttributeGrid grid = new AttributeGrid();
            this.SuspendLayout();
            // Attribute grid
            //
            grid.AutoSize = true;
            grid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            grid.AutoValidate = AutoValidate.EnablePreventFocusChange;
            grid.Dock = DockStyle.Fill;
            grid.Location = new Point(0, 0);
            grid.Margin = new Padding(0);

            AttributeGridPresenter at = new AttributeGridPresenter();
            grid.Presenter = at;

            at.IsReadOnly = readOnly;
            at.DataSource2 = attrTable;
            at.HeaderSuffix = tabName;
            at.HeaderPrefix = tabText;

            // Sort specs that do not resolve to an option on this presenter are dropped, so a
            // partial list still applies.
            if(showFields != null) 
            {
                ((GridPresenterBase<RowItem>)at).SortingOptions2 = showFields.Select(f => f.FindSortingOption(at)).Where(s => s != null).ToList();
            }

            this.DoubleBuffered = true;

            this.ResumeLayout(false);
            this.PerformLayout();

            // Tab page
            // 
            tabControl.TabPages.Add(Name = tabName, Text = tabText);
            tabControl.SelectTab(tabName);
            NotifyPropertyChanged("SelectedTabName");

            // Tab page controls
            //
            tabControl.TabPages[tabName].Controls.Add(grid);

            // The presenter and table are registered only after the page and grid exist. A key
            // clash would already have thrown at the top of this method.
            this._attrTables.Add(tabName, at);
            this._dictGrids.Add(tabName, attrTable.AttributeTable);
        }

        /// <summary>
        /// Closes the tab page with specified name.
        /// </summary>
        /// <param name="tabName">The tab page name.</param>
        /// <param name="detach">True to keep the tab page and its presenter alive; false to dispose of them.</param>
        /// <param name="notifySelectionChanged">True to notify about selection change.</param>
        internal void RemoveTab(string tabName, bool detach, bool notifySelectionChanged)
        {
            // Check if the tab name exists in the tabbed control
            //
            if (!this._attrTables.ContainsKey(tabName))
            {
                throw new ArgumentException(Resources.StringResource165, "tabName");
            }

            // Notify listeners
            //
            this.OnTabClosing(new AttributeTableEventArgs(tabName, this._attrTables[tabName], this._dictGrids[tabName]));

            // Disposing the page also disposes its child grid. Detached pages and presenters are
            // left alive because another container takes them over.
            if (!detach)
            {
                // Get respective tab page
                //
                TabPage page = tabControl.TabPages[tabName];

                // Dispose tab page
                //
                page.Dispose();

                // Dispose presenter
                //
                this._attrTables[tabName].Dispose();
            }

            // Remove tab page from tab pages
            //
            tabControl.TabPages.RemoveByKey(tabName);

            // Remove from dictionaries as well
            //
            this._attrTables.Remove(tabName);
            // Both dictionaries are keyed by the tab page name and must always hold the same keys
            // as the tab pages themselves.
            this._dictGrids.Remove(tabName);

            // If all tabbed pages have been closed
            //
            if (this._attrTables.Count == 0)
            {
                // Raised only when the last tab goes, and it carries the caller's notify flag.
                this.OnAllTabsClosed(new FlagEventArgs(notifySelectionChanged));
            }
        }

        /// <summary>
        /// Closes the tab page.
        /// </summary>
        /// <param name="table">The attribute table.</param>
        /// <param name="detach">True to keep the tab page and its presenter alive; false to dispose of them.</param>
        /// <param name="notifySelectionChanged">True to notify about selection change.</param>
        internal void RemoveTable(IAttributeTable table, bool detach, bool notifySelectionChanged)
        {
            string tabName = GetTabName(table);
            // A table that is not shown in this control is silently ignored.
            if (!string.IsNullOrEmpty(tabName))
            {
                RemoveTab(tabName, detach, notifySelectionChanged);
            }
        }

        /// <summary>
        /// Closes all tab pages.
        /// </summary>
        /// <param name="detach">True to keep the tab pages and their presenters alive; false to dispose of them.</param>
        /// <param name="notifySelectionChanged">True to notify about the selection changed event.</param>
        internal void CloseAllTabs(bool detach, bool notifySelectionChanged)
        {
            // Get copy of the keys
            string[] names = GetTabNames();

            // Close all tab pages
            foreach (string name in names)
            {
                // The loop walks a copied array because RemoveTab removes dictionary entries, and
                // changing a dictionary while enumerating it throws. AllTabsClosed is raised once,
                // by the last removal.
                RemoveTab(name, detach, notifySelectionChanged);
            }
        }

        /// <summary>
        /// Select a tab page with the specified name.
        /// </summary>
        /// <param name="tabName">The tab page name.</param>
        internal void SelectTab(string tabName)
        {
            // Check if the tab name exists in the tabbed control
            //
            if (!this._attrTables.ContainsKey(tabName))
            {
                throw new ArgumentException(Resources.StringResource165, "tabName");
            }

            this.tabControl.SelectTab(tabName);
        }

        /// <summary>
        /// Inserts the tab page.
        /// </summary>
        /// <param name="tabPage">The tab page.</param>
        /// <param name="grid">The attribute grid presenter.</param>
        /// <param name="table">The attribute table.</param>
        /// <param name="index">The insert index.</param>
        internal void InsertTab(TabPage tabPage, AttributeGridPresenter grid, IAttributeTable table, int index)
        {
            int num = index;
            int num2 = 0;
            // A negative index appends the page at the end; any other index is passed to Insert as
            // is. Only the append path raises a SelectedTabName change.
            if (num < num2)
            {
                this.tabControl.TabPages.Add(tabPage);
                NotifyPropertyChanged("SelectedTabName");
            }
            else
            {
                this.tabControl.TabPages.Insert(index, tabPage);
            }
            // The page's Name is the dictionary key, so it must be unique within this control.
            this._attrTables.Add(tabPage.Name, grid);
            this._dictGrids.Add(tabPage.Name, table);
        }

        /// <summary>
        /// Gets tab name from its respective table.
        /// </summary>
        /// <param name="toSearch">The table to seek.</param>
        /// <returns>The tab name, or an empty string if not found.</returns>
        internal string GetTabName(IAttributeTable toSearch)
        {
            foreach (KeyValuePair<string, IAttributeTable> entry in this._dictGrids)
            {
                // The comparison is by reference, because == on an interface type cannot be
                // overloaded. The scan is linear over all tabs.
                if (entry.Value == toSearch)
                {
                    string key = entry.Key;
                    return key;
                }
            }
            // An empty string means not found, which is why RemoveTable skips empty names.
            return string.Empty;
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Overriden.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 7: //WM_SETFOCUS
                    // Activated is raised before base processing of the focus message.
                    this.OnActivated(EventArgs.Empty);
                    break;
                default:
                    break;
            }

            base.WndProc(ref m);
        }

        #endregion

        #region Event handlers/callers

        #region tab juggling

        /// <summary>
        /// Handles click of tab control (closing tab on middle click and showing context menu on right click).
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void tabControl_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Middle:
                    int index1 = this.GetHoverTabIndex(e.Location, false);
                    // Close the hovered tab page
                    //
                    if (index1 >= 0)
                    {
                        // A middle click closes the tab under the cursor and disposes its page and
                        // presenter. A click on an empty part of the strip is ignored.
                        this.RemoveTab(this.tabControl.TabPages[index1].Name, false, true);
                    }
                    break;

                default:
                    break;
            }
            switch (e.Button)
            {
                case MouseButtons.Right:
                    // No right click on the tabbed control (if void)
                    int index2 = this.GetHoverTabIndex(e.Location, false);
                    // A right click outside every tab header shows no menu, so the menu handlers
                    // always start from a tab position.
                    if (index2 < 0)
                    {
                        break;
                    }

                    //Activate the menu
                    //
                    tabPageContextMenu.Show(this.tabControl, e.Location, ToolStripDropDownDirection.Default);
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the tabControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("SelectedTabName");
        }

        /// <summary>
        /// Handles tab control's mouse down event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void tabControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Get index of hovering tab
            //
            int index = this.GetHoverTabIndex(e.Location, false);

            // Left button pressed over a tab page button
            //
            if (e.Button == MouseButtons.Left && index >= 0)
            {
                // Set drag index
                //
                this.notSetForDragging = index;
            }
        }

        /// <summary>
        /// Handles tab control's mouse up event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void tabControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Reset drag index
            //
            this.notSetForDragging = -1;
        }

        /// <summary>
        /// Handles tab control's mouse move event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void tabControl_MouseMove(object sender, MouseEventArgs e)
        {
            // If tab control is the current mouse capturer 
            //
            if (tabControl.Capture && notSetForDragging >= 0)
            {
                // Cancel dragging indexes
                //
                notSetForDragDrop = -1;
                // Clearing the cache makes the first DragOver draw an indicator even at the same
                // position as the previous drag.
                isRightToLeft2 = false;

                // Start drag and drop
                //
                this.DoDragDrop(this.tabControl.TabPages[notSetForDragging], DragDropEffects.Move);
                // DoDragDrop returns only after the drag ends. Resetting the index stops later
                // moves from starting another drag until the next left press on a tab.
                this.notSetForDragging = -1;
            }
        }

        #endregion

        #region Drag and drop handlers

        /// <summary>
        /// Handles mouse drag drop.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void tabControl_DragDrop(object sender, DragEventArgs e)
        {
            // Check if tab page gets dropped
            //
            if (e.Data.GetDataPresent(typeof(TabPage)))
            {
                TabPage page = (TabPage)e.Data.GetData(typeof(TabPage));
                // DragEventArgs coordinates are in screen space, which is why the drop helper
                // converts them with screenCoordinates true.
                this.DrapAndDropTabPage(page, new Point(e.X, e.Y), false);
            }
        }

        /// <summary>
        /// Handles tab drag enter.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void tabControl_DragEnter(object sender, DragEventArgs e)
        {
            // Other data leaves the effect at None, so the drop is refused and DragOver does
            // nothing.
            if (e.Data.GetDataPresent(typeof(TabPage)))
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Handles tab drag move over tabbed control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void tabControl_DragOver(object sender, DragEventArgs e)
        {
            // KeyState 1 means only the left mouse button is down, with no modifier keys. With
            // Shift held it is 5, and no indicator is drawn. A Move effect is only set by
            // DragEnter when the data holds a TabPage, so other data never reaches the cast.
            if (e.Effect == DragDropEffects.Move && e.KeyState == 1)
            {
                TabPage page = (TabPage)e.Data.GetData(typeof(TabPage));
                this.DrapAndDropTabPage(page, new Point(e.X, e.Y), true);
            }
        }

        /// <summary>
        /// Handles tab drag out of the designated control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tabControl_DragLeave(object sender, EventArgs e)
        {
            // Reset drag information
            //
            notSetForDragDrop = -1;
            // The indicator is painted straight onto the control with CreateGraphics and is not
            // part of normal painting, so a refresh erases it.
            tabControl.Refresh();
        }

        #endregion

        #region Context menu handlers 

        /// <summary>
        /// Shows the attribute table in new window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void showAttrTableInNewWindowMenuItem_Click(object sender, EventArgs e)
        {
            // Get first containing hovered table
            //
            int index = this.GetHoverTabIndex(this.tabPageContextMenu.Bounds.Location, true);

            if (index >= 0)
            {
                TabPage page = tabControl.TabPages[index];

                // Notify listeners about tab page undocking
                //
                this.OnTabUndocking(new TabSelectedEventArgs(page, this._attrTables[page.Name], this._dictGrids[page.Name], true));

                // Undock this tab page
                //
                this.RemoveTab(page.Name, true, true);
            }
        }

        /// <summary>
        /// Shows the attribute table in the main window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void showAttrTableInMainWindowMenuItem_Click(object sender, EventArgs e)
        {
            // Get first containing hovered table
            //
            int index = this.GetHoverTabIndex(this.tabPageContextMenu.Bounds.Location, true);

            if (index >= 0)
            {
                System.Windows.Forms.TabPage page = tabControl.TabPages[index];

                // Notify listeners about tab page undocking
                //
                this.OnTabUndocking(new TabSelectedEventArgs(page, this._attrTables[page.Name], this._dictGrids[page.Name], false));

                // Undock this tab page
                //
                this.RemoveTab(page.Name, true, true);
            }
        }

        /// <summary>
        /// Called when close table page menu item was clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void deleteAttrTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Get first non empty containing hovered table
            //
            int index = this.GetHoverTabIndex(this.tabPageContextMenu.Bounds.Location, true);
            if (index >= 0)
            {
                // Closing from the menu disposes the page and presenter, just like a middle click.
                this.RemoveTab(this.tabControl.TabPages[index].Name, false, true);
            }
        }

        #endregion

        #region Drag and drop utilities

        /// <summary>
        /// Gets the index first containing hover over tab page.
        /// </summary>
        /// <param name="point">The point location to check for.</param>
        /// <param name="screenCoordinates">if set to <c>true</c> converts the point from screen to client coordinates first.</param>
        private int GetHoverTabIndex(Point point, bool screenCoordinates)
        {
            // Get client coordinates
            //
            Point p = (screenCoordinates) ? this.tabControl.PointToClient(point) : point;

            // The first tab whose header rectangle contains the point wins, and -1 means the point
            // is over no tab header.
            for (int i = 0; i < this.tabControl.TabCount; ++i)
            {
                if (this.tabControl.GetTabRect(i).Contains(p))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Drags and drop tab page.
        /// </summary>
        /// <param name="tabPage">The tab page.</param>
        /// <param name="point">The point location.</param>
        /// <param name="visualArrows">True to draw the drop position indicator 
        /// when hovering over another tab, false to move the tab page.</param>
        private void DrapAndDropTabPage(TabPage tabPage, Point point, bool visualArrows)
        {
            // Get the parent tabbed control
            //
            TabbedAttrTableControl parent = tabPage.Parent.Parent as TabbedAttrTableControl;
            if (parent == null)
            {
                throw new System.ApplicationException("Tabbed control not found - cannot proceed further...");
            }

            // Get the current index of the target tab page
            //
            int sourceIndex = parent.tabControl.TabPages.IndexOf(tabPage);

            // Determine the current tab page being hovered over
            //
            int destIndexCandidate = this.GetHoverTabIndex(point, true);
            // Dropping a page onto its own tab does nothing: no indicator is drawn, no move
            // happens and the indicator cache is left as it was.
            if (destIndexCandidate >= 0 && this.tabControl.TabPages[destIndexCandidate] == tabPage)
            {
                return; // Escape this function since source and destination are the same
            }

            bool insertLeft = false; // Determines if it will insert left or right of the respective index

            Rectangle tabRect; // Holds tab page rectangle

            // Determine the intended tab target position
            //
            if (destIndexCandidate == -1)
            {

                destIndexCandidate = this.tabControl.TabCount - 1;
                tabRect = this.tabControl.GetTabRect(destIndexCandidate);
            }
            else
            {
                tabRect = this.tabControl.GetTabRect(destIndexCandidate);

                // Within one tab control, dropping on the neighbour directly left of the source
                // always inserts left, and dropping on the neighbour directly right never does, so
                // either move swaps the two tabs. Every other case depends on which half of the
                // tab the point is in. For example, with the tab at X=100 and Width=80, a point at
                // client X=130 gives 40 > 30, so the page is inserted left.
                if ((parent.tabControl == this.tabControl && sourceIndex - destIndexCandidate == 1) ||
                    ((parent.tabControl != this.tabControl || destIndexCandidate - sourceIndex != 1) &&
                     tabRect.Width / 2 > this.tabControl.PointToClient(point).X - tabRect.X))
                {
                    insertLeft = true;
                }
            }

            // Used for drawing visual indicators
            //
            if (visualArrows)
            {
                // DragOver fires repeatedly while the mouse moves. The last indicator position and
                // side are cached so the strip is only refreshed and redrawn when one of them
                // changes.
                if (this.notSetForDragDrop == destIndexCandidate && this.isRightToLeft2 == insertLeft) // No flicker effect
                {
                    return;
                }
                this.notSetForDragDrop = destIndexCandidate;
                this.isRightToLeft2 = insertLeft;

                // Set selected tab (by default)
                //
                this.tabControl.SelectTab(destIndexCandidate);

                // Determine orientation for the visual arrow
                // AND introduce a slight gap between the tab
                //                
                if (insertLeft)
                {
                    if (destIndexCandidate == this.tabControl.SelectedIndex)
                    {
                        tabRect.X -= 4;
                    }
                    else
                    {
                        if (destIndexCandidate - 1 != this.tabControl.SelectedIndex && destIndexCandidate != 0)
                        {
                            tabRect.X -= 2;
                        }
                    }
                }
                else
                {
                    if (destIndexCandidate == this.tabControl.SelectedIndex)
                    {
                        tabRect.X += tabRect.Width;
                    }
                    else
                    {
                        if (destIndexCandidate + 1 == this.tabControl.SelectedIndex || destIndexCandidate == this.tabControl.TabCount - 1)
                        {
                            tabRect.X += tabRect.Width - 4;
                        }
                        else
                        {
                            tabRect.X += tabRect.Width - 2;
                        }
                    }
                }
                // The indicator is a 4-pixel-wide bar at the adjusted X. For example, inserting
                // right of a tab at X=100, Width=80 with the tab selected draws it over 180 to
                // 183.
                tabRect.Width = 4;

                // Draw the arrow
                //
                using (Graphics g = this.tabControl.CreateGraphics())
                {
                    // Redraw everything (old arrow becomes cleared)
                    //
                    this.tabControl.Refresh();

                    // Draw (new) arrow
                    //
                    g.FillRectangle(Brushes.Red, tabRect);
                }
            }
            else
            {
                // Insert tab page...
                //
                if (parent.tabControl == this.tabControl)
                {
                    // Intra-tabbed control

                    int index = destIndexCandidate < parent.tabControl.TabPages.IndexOf(tabPage) ? (insertLeft ? destIndexCandidate : destIndexCandidate + 1) : (insertLeft ? destIndexCandidate - 1 : destIndexCandidate);

                    this.tabControl.TabPages.Remove(tabPage);
                    this.tabControl.TabPages.Insert(index, tabPage);
                }
                else
                {
                    // Inter-tabbed control

                    string tabName = tabPage.Name;
                    // Read the presenter and table from the source control before its RemoveTab
                    // below drops these entries.
                    AttributeGridPresenter grid = parent._attrTables[tabName];
                    IAttributeTable table = parent._dictGrids[tabName];

                    // Decide where to insert
                    //
                    int insertTarget = insertLeft ? destIndexCandidate : destIndexCandidate + 1;
                    // Insert here first, then detach from the source. Detaching keeps the page and
                    // presenter alive, so the source only raises its events and drops its
                    // bookkeeping, and may raise AllTabsClosed if this was its last tab.
                    this.InsertTab(tabPage, grid, table, insertTarget);
                    parent.RemoveTab(tabName, true, true);
                }

                this.tabControl.SelectTab(tabPage);
            }
        }
        #endregion
        #region Events

        /// <summary>
        /// Notifies the <see cref="System.ComponentModel.INotifyPropertyChanged"/> subscribed objects of changes of properties.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the <see cref="TabUndocking"/> event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        protected virtual void OnTabUndocking(TabSelectedEventArgs e)
        {
            var handler = this.TabUndocking;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="AllTabsClosed"/> event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        protected virtual void OnAllTabsClosed(FlagEventArgs e)
        {
            var handler = this.AllTabsClosed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Activated"/> event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        protected virtual void OnActivated(EventArgs e)
        {
            var handler = this.Activated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="TabClosing"/> event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        protected virtual void OnTabClosing(AttributeTableEventArgs e)
        {
            var handler = this.TabClosing;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #endregion

        #region Tab page collection

        /// <summary>
        /// A read-only live view of the tables in this control, in dictionary order rather than tab
        /// order. Every mutating member throws NotSupportedException.
        /// </summary>
        [DebuggerDisplay("Count = {Count}")]
        private class TableCollection : ICollection<IAttributeTable>
        {
            private TabbedAttrTableControl _tabbedParent;

            internal TableCollection(TabbedAttrTableControl tabbedParent)
            {
                this._tabbedParent = tabbedParent;
            }

            public void Add(IAttributeTable item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(IAttributeTable item)
            {
                // A linear search over all tables, matched with the default equality comparer.
                return this._tabbedParent._dictGrids.ContainsValue(item);
            }

            public void CopyTo(IAttributeTable[] array, int arrayIndex)
            {
                this._tabbedParent._dictGrids.Values.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                get { return this._tabbedParent._dictGrids.Count; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public bool Remove(IAttributeTable item)
            {
                throw new NotSupportedException();
            }

            public IEnumerator<IAttributeTable> GetEnumerator()
            {
                return this._tabbedParent._dictGrids.Values.GetEnumerator();
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }
        #endregion
    }
}
