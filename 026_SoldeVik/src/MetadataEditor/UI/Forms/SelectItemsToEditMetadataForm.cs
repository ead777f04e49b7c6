/*
 * Builds a dialog where the user ticks maps, layers and standalone tables for metadata editing and
 * may pick one of the ticked items as the metadata template. Callers fill the nested
 * ItemInfoCollection held in Items; each insert, remove, replace or clear in it is mirrored into
 * the list view, the template combo box and three per-type counters that enable or disable the
 * bulk check commands. Checking a row adds it to the template combo and unchecking removes it,
 * while the form remembers the last template the user chose so it can be restored when that row is
 * checked again. On OK the dialog refuses to close while nothing is checked; afterwards callers
 * read SelectedItems and TemplateMetadataItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using MetadataEditor.UI.Properties;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace MetadataEditor.UI.Forms
{
    public class SelectItemsToEditMetadataForm : CommandDialogBase
    {
        public const string _NAME = "SelectItemsToEditMetadataForm";

        /// <summary>
        /// Placeholder combo entry named None; TemplateMetadataItem turns it into null and
        /// OnRemoveComplete ignores it, so it never leaves the combo except through a clear.
        /// </summary>
        private readonly ItemInfo _noneItemInfo;
        /// <summary>
        /// Template the user last chose, kept even after the code switches the combo to None, so
        /// that re-checking that row can bring it back.
        /// </summary>
        private Object _lastSelectedItemWhenComboBoxValueChanged;
        /// <summary>
        /// True while the code itself changes the combo selection, which stops the
        /// SelectedIndexChanged handler from overwriting the remembered choice.
        /// </summary>
        private Boolean _isSelectionLocked;
        /// <summary>
        /// Counts of collection items by kind (not of checked rows); UpdateButtons reads them to
        /// enable commands.
        /// </summary>
        private Int32 _numberOfMaps, _numberOfLayers, _numberOfStanaloneTables;

        public SelectItemsToEditMetadataForm()
        {
            InitializeComponent();
            // Must be created before the collection, because the collection constructor inserts
            // and selects this entry in the combo box.
            _noneItemInfo = new ItemInfo(new Object()) { Name = Resources.None };
            Items = new ItemInfoCollection(this);

            //例外が発生してもいいように例外処理するように変更
            try
            {
                StyleHelper.DisableFlicker(_listView);
            }
            catch (Exception)
            {
            }
            // Sorting by column ignores case under the current culture; ColumnClick later changes
            // the column and direction on this same comparer.
            _listView.ListViewItemSorter = new ListViewItemComparer { StringComparer = StringComparer.CurrentCultureIgnoreCase };
            // Starts all counters at zero so every bulk command is disabled until items are added.
            UpdateCounters();
        }

        public override int HelpId
        {
            get { return 16647; }
        }

        protected override string StatisticsName
        {
            get { return _NAME; }
        }

        /// <summary>
        /// Statistics keys the base dialog uses for close, help, open and open-time events of this
        /// selector.
        /// </summary>
        protected override StatisticsPropertyType? DialogClosedByUserStatisticsProperty
        {
            get
            {
                return StatisticsPropertyType.BatchMetadataEditingSelectorClosedByUser;
            }
        }

        protected override StatisticsPropertyType? HelpGeneralStatisticsProperty
        {
            get
            {
                return StatisticsPropertyType.BatchMetadataEditingSelectorHelpGeneral;
            }
        }

        protected override StatisticsPropertyType? OpenStatisticsProperty
        {
            get
            {
                return StatisticsPropertyType.BatchMetadataEditingSelectorOpen;
            }
        }

        protected override StatisticsPropertyType? OpenTimeStatisticsProperty
        {
            get
            {
                return StatisticsPropertyType.BatchMetadataEditingSelectorOpenTime;
            }
        }

        #region properties

        public ItemInfoCollection Items { get; private set; }

        /// <summary>
        /// Returns null both when nothing is selected and when the None placeholder is selected.
        /// </summary>
        public ItemInfo TemplateMetadataItem
        {
            get
            {
                if (_templateComboBox.SelectedItem is ItemInfo item &&
                    !object.Equals(item, _noneItemInfo))
                    return item;
                return null;
            }
        }

        /// <summary>
        /// Read from the check boxes, not the row highlight, so Ctrl+A highlighting does not change
        /// the result; the list follows the view's current order.
        /// </summary>
        public IList<ItemInfo> SelectedItems
        {
            get
            {
                return _listView.CheckedItems
                    .Cast<ListViewItem>()
                    .Select(lvi => (ItemInfo)lvi.Tag)
                    .ToList();
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Splits the client width 70/30 between name and type columns; a 400 pixel client gives
        /// 280 and 120, and integer truncation can leave a pixel unused.
        /// </summary>
        private void ResizeColumns()
        {
            _itemColumn.Width = (int)(_listView.ClientSize.Width * 0.7);
            _typeColumn.Width = (int)(_listView.ClientSize.Width * 0.3);
        }

        /// <summary>
        /// Runs the action on each item inside BeginUpdate/EndUpdate so a bulk change repaints
        /// once; the finally block ends the update even if the action throws.
        /// </summary>
        private void ApplyToItems(IEnumerable<ListViewItem> items,
                                 Action<ListViewItem> action)
        {
            if (items == null) throw new ArgumentNullException("items");
            if (action == null) throw new ArgumentNullException("action");

            try
            {
                _listView.BeginUpdate();
                foreach (ListViewItem item in items)
                {
                    action(item);
                }
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        /// <summary>
        /// Classifies by the first matching interface, maps first, so an object is counted once; an
        /// item of none of the three kinds changes no counter but still refreshes the buttons.
        /// </summary>
        private void ItemAdded(ItemInfo item)
        {
            if (item.Item is IMap)
            {
                _numberOfMaps++;
            }
            else if (item.Item is ILayer)
            {
                _numberOfLayers++;
            }
            else if (item.Item is IStandaloneTable)
            {
                _numberOfStanaloneTables++;
            }

            UpdateButtons();
        }

        /// <summary>
        /// Mirrors ItemAdded with the same order of checks, so a removal undoes exactly the counter
        /// its insert raised.
        /// </summary>
        private void ItemRemoved(ItemInfo item)
        {
            if (item.Item is IMap)
            {
                _numberOfMaps--;
            }
            else if (item.Item is ILayer)
            {
                _numberOfLayers--;
            }
            else if (item.Item is IStandaloneTable)
            {
                _numberOfStanaloneTables--;
            }

            UpdateButtons();
        }

        private void UpdateCounters()
        {
            _numberOfMaps = _numberOfLayers = _numberOfStanaloneTables = 0;
            UpdateButtons();
        }


        /// <summary>
        /// Type-specific check and uncheck commands need at least one item of that kind; the
        /// general select, unselect and invert commands need any item at all, e.g. one layer
        /// enables the layer and general commands but leaves the map and table ones disabled.
        /// </summary>
        private void UpdateButtons()
        {
            _showAllMapsMenuItem.Enabled = _hideAllMapsMenuItem.Enabled = _showAllMapsSplitMenuItem.Enabled = _hideAllMapsSplitMenuItem.Enabled = _numberOfMaps > 0;
            _showAllLayersMenuItem.Enabled = _hideAllLayersMenuItem.Enabled = _showAllLayersSplitMenuItem.Enabled = _hideAllLayersSplitMenuItem.Enabled = _numberOfLayers > 0;
            _showAllTablesMenuItem.Enabled = _hideAllTablesMenuItem.Enabled = _showAllTablesSplitMenuItem.Enabled = _hideAllTablesSplitMenuItem.Enabled = _numberOfStanaloneTables > 0;
            _selectAllElementsMenuItem.Enabled = _unselectAllMenuItem.Enabled = _showAllElementsButton.Enabled = _hideAllElementsButton.Enabled = _invertSelectionButton.Enabled = _invertSelectionMenuItem.Enabled = _numberOfMaps + _numberOfLayers + _numberOfStanaloneTables > 0;
        }
        #endregion

        #region overriden methods

        protected override void OnResize(EventArgs e)
        {
            // OnResize can arrive before InitializeComponent has created the list view, hence the
            // null check.
            if (_listView != null)
                ResizeColumns();
            base.OnResize(e);
        }


        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Resizes again once shown, since the client size is final only then.
            ResizeColumns();
        }

        public override void OkClick(CancelEventArgs args)
        {
            // With no checked row an error box is shown and the close is cancelled; the base OK
            // handling runs only when at least one row is checked.
            if (_listView.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, Resources.ResourceText63598, Resources.ResourceText27, MessageBoxButtons.OK, MessageBoxIcon.Error);
                args.Cancel = true;
            }
            else
            {
                base.OkClick(args);
            }
        }
        #endregion

        #region events

        private void _listView_KeyDown(Object sender, KeyEventArgs e)
        {
            // Ctrl+A highlights every row without touching the check boxes; marking it handled
            // keeps the list view from processing the key further.
            if (e.Control && e.KeyCode == Keys.A)
            {
                _listView.BeginUpdate();
                foreach (ListViewItem item in _listView.Items)
                {
                    item.Selected = true;
                }
                _listView.EndUpdate();
                e.Handled = true;
            }
        }

        private void _listView_ColumnClick(Object sender, ColumnClickEventArgs e)
        {
            ListViewItemComparer comparer = _listView.ListViewItemSorter as ListViewItemComparer;
            if (comparer == null)
                return;
            // Clicking the sorted column again flips the direction; clicking another column
            // switches to it and starts ascending.
            if (e.Column == comparer.ColumnIndex)
            {
                comparer.SortOrder = comparer.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                comparer.ColumnIndex = e.Column;
                comparer.SortOrder = SortOrder.Ascending;
            }

            _listView.Sort();
            // Only the sorted column shows an arrow matching the direction; every other header has
            // its arrow hidden.
            foreach (ColumnHeader colHeader in _listView.Columns)
            {
                if (colHeader.Index == comparer.ColumnIndex && comparer.SortOrder == SortOrder.Ascending)
                    ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(_listView, colHeader.Index);
                else if (colHeader.Index == comparer.ColumnIndex && comparer.SortOrder == SortOrder.Descending)
                    ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(_listView, colHeader.Index);
                else
                    ListViewColumnHeaderImageUtils.HideWindowsArrow(_listView, colHeader.Index);
            }
        }

        /// <summary>
        /// Keeps the template combo holding the checked rows: checking adds the row's ItemInfo if
        /// absent, unchecking removes it. Example: the user picks layer A, unchecks A so the combo
        /// falls back to None with A still remembered, then checks A again and A is reselected.
        /// </summary>
        private void _listView_ItemChecked(Object sender, ItemCheckedEventArgs e)
        {
            int indexInComboBox = _templateComboBox.Items.IndexOf(e.Item.Tag);

            if (e.Item.Checked)
            {
                if (indexInComboBox < 0)
                {
                    _templateComboBox.Items.Add(e.Item.Tag);
                    // Reselects the remembered template only when the row just checked is that
                    // template.
                    if (object.Equals(e.Item.Tag, _lastSelectedItemWhenComboBoxValueChanged))
                    {
                        try
                        {
                            _isSelectionLocked = true;
                            _templateComboBox.SelectedItem = _lastSelectedItemWhenComboBoxValueChanged;
                        }
                        finally
                        {
                            _isSelectionLocked = false;
                        }
                    }
                }
            }
            else
            {
                if (indexInComboBox >= 0)
                {
                    // If the row being unchecked is the current template, select None first so the
                    // combo never shows an entry about to be removed; the lock keeps the
                    // remembered choice.
                    if (object.Equals(e.Item.Tag, _templateComboBox.SelectedItem))
                    {
                        try
                        {
                            _isSelectionLocked = true;
                            _templateComboBox.SelectedItem = _noneItemInfo;
                        }
                        finally
                        {
                            _isSelectionLocked = false;
                        }
                    }
                    // Removal by the index found before any selection change, which the switch to
                    // None does not alter.
                    _templateComboBox.Items.RemoveAt(indexInComboBox);
                }
            }
        }

        private void _templateComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (!_isSelectionLocked)
            {
                // Only user-driven or unlocked changes are remembered, including the switch to
                // None made by ResetTemplateComboBoxItems.
                _lastSelectedItemWhenComboBoxValueChanged = _templateComboBox.SelectedItem;
            }
        }
        #endregion

        #region menu items

        private void _selectAllButton_Click(Object sender, EventArgs e)
        {
            // Each bulk command raises its own usage counter by one before acting.
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.SelectAllItems, 1);
            ApplyToItems(_listView.Items.OfType<ListViewItem>(), item => item.Checked = true);
        }

        private void selectAllMapsMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.SelectAllMaps, 1);
            // The OR keeps rows that were already checked, so this only adds maps to the checked
            // set.
            ApplyToItems(_listView.Items.OfType<ListViewItem>(), item => item.Checked = ((ItemInfo)item.Tag).Item is IMap || item.Checked);
        }

        private void selectAllLayersMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.SelectAllLayers, 1);
            ApplyToItems(_listView.Items.OfType<ListViewItem>(), item => item.Checked = ((ItemInfo)item.Tag).Item is ILayer || item.Checked);
        }

        private void selectAllTablesMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.SelectAllTables, 1);
            ApplyToItems(_listView.Items.OfType<ListViewItem>(), item => item.Checked = ((ItemInfo)item.Tag).Item is IStandaloneTable || item.Checked);
        }

        private void unselectAllItemsButton_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.UnselectAllItems, 1);
            // Only checked rows are visited because unchecked ones need no change.
            ApplyToItems(_listView.CheckedItems.OfType<ListViewItem>(), item => item.Checked = false);
        }

        private void unselectAllMapsMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.UnselectAllMaps, 1);
            // Clears maps and keeps the other checked rows as they were; the layer and table
            // variants below work the same way for their kinds.
            ApplyToItems(_listView.CheckedItems.OfType<ListViewItem>(), item => item.Checked = !(((ItemInfo)item.Tag).Item is IMap) && item.Checked);
        }

        private void unselectAllLayersMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.UnselectAllLayers, 1);
            ApplyToItems(_listView.CheckedItems.OfType<ListViewItem>(), item => item.Checked = !(((ItemInfo)item.Tag).Item is ILayer) && item.Checked);
        }

        private void unselectAllTablesMenuItem_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.UnselectAllTables, 1);
            ApplyToItems(_listView.CheckedItems.OfType<ListViewItem>(), item => item.Checked = !(((ItemInfo)item.Tag).Item is IStandaloneTable) && item.Checked);
        }

        private void invertButton_Click(Object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.InvertItemsSelection, 1);
            // Visits every row and flips its check box, so checked and unchecked sets swap.
            ApplyToItems(_listView.Items.OfType<ListViewItem>(), item => item.Checked = !item.Checked);
        }
        #endregion

        #region components

        private System.ComponentModel.IContainer components;

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies localized resources and help settings, and wires the list,
        /// combo, menu and split button events; the context menu and split menus share the same
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectItemsToEditMetadataForm));
            this._listView = new System.Windows.Forms.ListView();
            this._itemColumn = new System.Windows.Forms.ColumnHeader();
            this._typeColumn = new System.Windows.Forms.ColumnHeader();
            this._listViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectAllElementsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._showAllMapsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._showAllLayersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._showAllTablesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._unselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllMapsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllLayersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllTablesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._invertSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._templateComboBox = new System.Windows.Forms.ComboBox();
            this._metadataTemplateGroupBox = new System.Windows.Forms.GroupBox();
            this._itemsToEditGroupBox = new System.Windows.Forms.GroupBox();
            this._itemsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._invertSelectionButton = new SoldeVik.Common.UI.SplitButton();
            this._showAllElementsButton = new SoldeVik.Common.UI.SplitButton();
            this._selectAllElementsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._showAllMapsSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._showAllLayersSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._showAllTablesSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllElementsButton = new SoldeVik.Common.UI.SplitButton();
            this._hideAllElementsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._hideAllMapsSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllLayersSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._hideAllTablesSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._listViewContextMenuStrip.SuspendLayout();
            this._metadataTemplateGroupBox.SuspendLayout();
            this._itemsToEditGroupBox.SuspendLayout();
            this._itemsPanel.SuspendLayout();
            this._selectAllElementsContextMenuStrip.SuspendLayout();
            this._hideAllElementsContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_helpButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_okButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_cancelButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            // 
            // _listView
            // 
            resources.ApplyResources(this._listView, "_listView");
            this._listView.CheckBoxes = true;
            this._listView.Columns.AddRange(new ColumnHeader[] { this._itemColumn, this._typeColumn });
            this._listView.ContextMenuStrip = this._listViewContextMenuStrip;
            this._listView.FullRowSelect = true;
            this._helpProvider.SetHelpKeyword(this._listView, resources.GetString("_listView.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._listView, (System.Windows.Forms.HelpNavigator)resources.GetObject("_listView.HelpNavigator"));
            this._helpProvider.SetHelpString(this._listView, resources.GetString("_listView.HelpString"));
            this._listView.Name = "_listView";
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.ColumnClick += new ColumnClickEventHandler(this._listView_ColumnClick);
            this._listView.ItemChecked += new ItemCheckedEventHandler(this._listView_ItemChecked);
            this._listView.KeyDown += new KeyEventHandler(this._listView_KeyDown);
            // 
            // _itemColumn
            // 
            resources.ApplyResources(this._itemColumn, "_itemColumn");
            // 
            // _typeColumn
            // 
            resources.ApplyResources(this._typeColumn, "_typeColumn");
            // 
            // _listViewContextMenuStrip
            // 
            resources.ApplyResources(this._listViewContextMenuStrip, "_listViewContextMenuStrip");
            this._helpProvider.SetHelpKeyword(this._listViewContextMenuStrip, resources.GetString("_listViewContextMenuStrip.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._listViewContextMenuStrip, (System.Windows.Forms.HelpNavigator)resources.GetObject("_listViewContextMenuStrip.HelpNavigator"));
            this._helpProvider.SetHelpString(this._listViewContextMenuStrip, resources.GetString("_listViewContextMenuStrip.HelpString"));
            this._listViewContextMenuStrip.Items.AddRange(new ToolStripItem[] { this._selectAllElementsMenuItem, this._showAllMapsMenuItem, this._showAllLayersMenuItem, this._showAllTablesMenuItem, this.toolStripSeparator3, this._unselectAllMenuItem, this._hideAllMapsMenuItem, this._hideAllLayersMenuItem, this._hideAllTablesMenuItem, this.toolStripSeparator2, this._invertSelectionMenuItem });
            this._listViewContextMenuStrip.Name = "_sourceDocumentsListContextMenuStrip";
            // 
            // _selectAllElementsMenuItem
            // 
            resources.ApplyResources(this._selectAllElementsMenuItem, "_selectAllElementsMenuItem");
            this._selectAllElementsMenuItem.Name = "_selectAllElementsMenuItem";
            this._selectAllElementsMenuItem.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _showAllMapsMenuItem
            // 
            resources.ApplyResources(this._showAllMapsMenuItem, "_showAllMapsMenuItem");
            this._showAllMapsMenuItem.Name = "_showAllMapsMenuItem";
            this._showAllMapsMenuItem.Click += new System.EventHandler(this.selectAllMapsMenuItem_Click);
            // 
            // _showAllLayersMenuItem
            // 
            resources.ApplyResources(this._showAllLayersMenuItem, "_showAllLayersMenuItem");
            this._showAllLayersMenuItem.Name = "_showAllLayersMenuItem";
            this._showAllLayersMenuItem.Click += new System.EventHandler(this.selectAllLayersMenuItem_Click);
            // 
            // _showAllTablesMenuItem
            // 
            resources.ApplyResources(this._showAllTablesMenuItem, "_showAllTablesMenuItem");
            this._showAllTablesMenuItem.Name = "_showAllTablesMenuItem";
            this._showAllTablesMenuItem.Click += new System.EventHandler(this.selectAllTablesMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // _unselectAllMenuItem
            // 
            resources.ApplyResources(this._unselectAllMenuItem, "_unselectAllMenuItem");
            this._unselectAllMenuItem.Name = "_unselectAllMenuItem";
            this._unselectAllMenuItem.Click += new System.EventHandler(this.unselectAllItemsButton_Click);
            // 
            // _hideAllMapsMenuItem
            // 
            resources.ApplyResources(this._hideAllMapsMenuItem, "_hideAllMapsMenuItem");
            this._hideAllMapsMenuItem.Name = "_hideAllMapsMenuItem";
            this._hideAllMapsMenuItem.Click += new System.EventHandler(this.unselectAllMapsMenuItem_Click);
            // 
            // _hideAllLayersMenuItem
            // 
            resources.ApplyResources(this._hideAllLayersMenuItem, "_hideAllLayersMenuItem");
            this._hideAllLayersMenuItem.Name = "_hideAllLayersMenuItem";
            this._hideAllLayersMenuItem.Click += new System.EventHandler(this.unselectAllLayersMenuItem_Click);
            // 
            // _hideAllTablesMenuItem
            // 
            resources.ApplyResources(this._hideAllTablesMenuItem, "_hideAllTablesMenuItem");
            this._hideAllTablesMenuItem.Name = "_hideAllTablesMenuItem";
            this._hideAllTablesMenuItem.Click += new System.EventHandler(this.unselectAllTablesMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // _invertSelectionMenuItem
            // 
            resources.ApplyResources(this._invertSelectionMenuItem, "_invertSelectionMenuItem");
            this._invertSelectionMenuItem.Name = "_invertSelectionMenuItem";
            this._invertSelectionMenuItem.Click += new System.EventHandler(this.invertButton_Click);
            // 
            // _templateComboBox
            // 
            resources.ApplyResources(this._templateComboBox, "_templateComboBox");
            this._templateComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._templateComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._helpProvider.SetHelpKeyword(this._templateComboBox, resources.GetString("_templateComboBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._templateComboBox, (System.Windows.Forms.HelpNavigator)resources.GetObject("_templateComboBox.HelpNavigator"));
            this._helpProvider.SetHelpString(this._templateComboBox, resources.GetString("_templateComboBox.HelpString"));
            this._templateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._templateComboBox.FormattingEnabled = true;
            this._templateComboBox.Name = "_templateComboBox";
            this._templateComboBox.Sorted = true;
            this._templateComboBox.SelectedIndexChanged += new System.EventHandler(this._templateComboBox_SelectedIndexChanged);
            // 
            // _metadataTemplateGroupBox
            // 
            resources.ApplyResources(this._metadataTemplateGroupBox, "_metadataTemplateGroupBox");
            this._metadataTemplateGroupBox.Controls.Add(this._templateComboBox);
            this._helpProvider.SetHelpKeyword(this._metadataTemplateGroupBox, resources.GetString("_metadataTemplateGroupBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._metadataTemplateGroupBox, (System.Windows.Forms.HelpNavigator)resources.GetObject("_metadataTemplateGroupBox.HelpNavigator"));
            this._helpProvider.SetHelpString(this._metadataTemplateGroupBox, resources.GetString("_metadataTemplateGroupBox.HelpString"));
            this._metadataTemplateGroupBox.Name = "_metadataTemplateGroupBox";
            this._metadataTemplateGroupBox.TabStop = false;
            // 
            // _itemsToEditGroupBox
            // 
            resources.ApplyResources(this._itemsToEditGroupBox, "_itemsToEditGroupBox");
            this._itemsToEditGroupBox.Controls.Add(this._listView);
            this._itemsToEditGroupBox.Controls.Add(this._itemsPanel);
            this._helpProvider.SetHelpKeyword(this._itemsToEditGroupBox, resources.GetString("_itemsToEditGroupBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._itemsToEditGroupBox, (System.Windows.Forms.HelpNavigator)resources.GetObject("_itemsToEditGroupBox.HelpNavigator"));
            this._helpProvider.SetHelpString(this._itemsToEditGroupBox, resources.GetString("_itemsToEditGroupBox.HelpString"));
            this._itemsToEditGroupBox.Name = "_itemsToEditGroupBox";
            this._itemsToEditGroupBox.TabStop = false;
            // 
            // _itemsPanel
            // 
            resources.ApplyResources(this._itemsPanel, "_itemsPanel");
            this._itemsPanel.Controls.Add(this._invertSelectionButton, 2, 0);
            this._itemsPanel.Controls.Add(this._showAllElementsButton, 0, 0);
            this._itemsPanel.Controls.Add(this._hideAllElementsButton, 1, 0);
            this._itemsPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
            this._helpProvider.SetHelpKeyword(this._itemsPanel, resources.GetString("_itemsPanel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._itemsPanel, (System.Windows.Forms.HelpNavigator)resources.GetObject("_itemsPanel.HelpNavigator"));
            this._helpProvider.SetHelpString(this._itemsPanel, resources.GetString("_itemsPanel.HelpString"));
            this._itemsPanel.Name = "_itemsPanel";
            // 
            // _invertSelectionButton
            // 
            resources.ApplyResources(this._invertSelectionButton, "_invertSelectionButton");
            this._invertSelectionButton.AutoEllipsis = true;
            this._helpProvider.SetHelpKeyword(this._invertSelectionButton, resources.GetString("_invertSelectionButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._invertSelectionButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_invertSelectionButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._invertSelectionButton, resources.GetString("_invertSelectionButton.HelpString"));
            this._invertSelectionButton.Name = "_invertSelectionButton";
            this._invertSelectionButton.UseVisualStyleBackColor = true;
            this._invertSelectionButton.Click += new System.EventHandler(this.invertButton_Click);
            // 
            // _showAllElementsButton
            // 
            resources.ApplyResources(this._showAllElementsButton, "_showAllElementsButton");
            this._showAllElementsButton.AutoEllipsis = true;
            this._showAllElementsButton.ContextMenuStrip = this._selectAllElementsContextMenuStrip;
            this._helpProvider.SetHelpKeyword(this._showAllElementsButton, resources.GetString("_showAllElementsButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._showAllElementsButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_showAllElementsButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._showAllElementsButton, resources.GetString("_showAllElementsButton.HelpString"));
            this._showAllElementsButton.Name = "_showAllElementsButton";
            this._showAllElementsButton.ShowSplit = true;
            this._showAllElementsButton.SplitMenuStrip = this._selectAllElementsContextMenuStrip;
            this._showAllElementsButton.UseVisualStyleBackColor = true;
            this._showAllElementsButton.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _selectAllElementsContextMenuStrip
            // 
            resources.ApplyResources(this._selectAllElementsContextMenuStrip, "_selectAllElementsContextMenuStrip");
            this._helpProvider.SetHelpKeyword(this._selectAllElementsContextMenuStrip, resources.GetString("_selectAllElementsContextMenuStrip.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._selectAllElementsContextMenuStrip, (System.Windows.Forms.HelpNavigator)resources.GetObject("_selectAllElementsContextMenuStrip.HelpNavigator"));
            this._helpProvider.SetHelpString(this._selectAllElementsContextMenuStrip, resources.GetString("_selectAllElementsContextMenuStrip.HelpString"));
            this._selectAllElementsContextMenuStrip.Items.AddRange(new ToolStripItem[] { this._showAllMapsSplitMenuItem, this._showAllLayersSplitMenuItem, this._showAllTablesSplitMenuItem });
            this._selectAllElementsContextMenuStrip.Name = "_selectAllElementsContextMenuStrip";
            // 
            // _showAllMapsSplitMenuItem
            // 
            resources.ApplyResources(this._showAllMapsSplitMenuItem, "_showAllMapsSplitMenuItem");
            this._showAllMapsSplitMenuItem.Name = "_showAllMapsSplitMenuItem";
            this._showAllMapsSplitMenuItem.Click += new System.EventHandler(this.selectAllMapsMenuItem_Click);
            // 
            // _showAllLayersSplitMenuItem
            // 
            resources.ApplyResources(this._showAllLayersSplitMenuItem, "_showAllLayersSplitMenuItem");
            this._showAllLayersSplitMenuItem.Name = "_showAllLayersSplitMenuItem";
            this._showAllLayersSplitMenuItem.Click += new System.EventHandler(this.selectAllLayersMenuItem_Click);
            // 
            // _showAllTablesSplitMenuItem
            // 
            resources.ApplyResources(this._showAllTablesSplitMenuItem, "_showAllTablesSplitMenuItem");
            this._showAllTablesSplitMenuItem.Name = "_showAllTablesSplitMenuItem";
            this._showAllTablesSplitMenuItem.Click += new System.EventHandler(this.selectAllTablesMenuItem_Click);
            // 
            // _hideAllElementsButton
            // 
            resources.ApplyResources(this._hideAllElementsButton, "_hideAllElementsButton");
            this._hideAllElementsButton.AutoEllipsis = true;
            this._hideAllElementsButton.ContextMenuStrip = this._hideAllElementsContextMenuStrip;
            this._helpProvider.SetHelpKeyword(this._hideAllElementsButton, resources.GetString("_hideAllElementsButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._hideAllElementsButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_hideAllElementsButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._hideAllElementsButton, resources.GetString("_hideAllElementsButton.HelpString"));
            this._hideAllElementsButton.Name = "_hideAllElementsButton";
            this._hideAllElementsButton.ShowSplit = true;
            this._hideAllElementsButton.SplitMenuStrip = this._hideAllElementsContextMenuStrip;
            this._hideAllElementsButton.UseVisualStyleBackColor = true;
            this._hideAllElementsButton.Click += new System.EventHandler(this.unselectAllItemsButton_Click);
            // 
            // _hideAllElementsContextMenuStrip
            // 
            resources.ApplyResources(this._hideAllElementsContextMenuStrip, "_hideAllElementsContextMenuStrip");
            this._helpProvider.SetHelpKeyword(this._hideAllElementsContextMenuStrip, resources.GetString("_hideAllElementsContextMenuStrip.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._hideAllElementsContextMenuStrip, (System.Windows.Forms.HelpNavigator)resources.GetObject("_hideAllElementsContextMenuStrip.HelpNavigator"));
            this._helpProvider.SetHelpString(this._hideAllElementsContextMenuStrip, resources.GetString("_hideAllElementsContextMenuStrip.HelpString"));
            this._hideAllElementsContextMenuStrip.Items.AddRange(new ToolStripItem[] { this._hideAllMapsSplitMenuItem, this._hideAllLayersSplitMenuItem, this._hideAllTablesSplitMenuItem });
            this._hideAllElementsContextMenuStrip.Name = "_hideAllElementsContextMenuStrip";
            // 
            // _hideAllMapsSplitMenuItem
            // 
            resources.ApplyResources(this._hideAllMapsSplitMenuItem, "_hideAllMapsSplitMenuItem");
            this._hideAllMapsSplitMenuItem.Name = "_hideAllMapsSplitMenuItem";
            this._hideAllMapsSplitMenuItem.Click += new System.EventHandler(this.unselectAllMapsMenuItem_Click);
            // 
            // _hideAllLayersSplitMenuItem
            // 
            resources.ApplyResources(this._hideAllLayersSplitMenuItem, "_hideAllLayersSplitMenuItem");
            this._hideAllLayersSplitMenuItem.Name = "_hideAllLayersSplitMenuItem";
            this._hideAllLayersSplitMenuItem.Click += new System.EventHandler(this.unselectAllLayersMenuItem_Click);
            // 
            // _hideAllTablesSplitMenuItem
            // 
            resources.ApplyResources(this._hideAllTablesSplitMenuItem, "_hideAllTablesSplitMenuItem");
            this._hideAllTablesSplitMenuItem.Name = "_hideAllTablesSplitMenuItem";
            this._hideAllTablesSplitMenuItem.Click += new System.EventHandler(this.unselectAllTablesMenuItem_Click);
            // 
            // SelectItemsToEditMetadataForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._itemsToEditGroupBox);
            this.Controls.Add(this._metadataTemplateGroupBox);
            this.HelpButton = false;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, (System.Windows.Forms.HelpNavigator)resources.GetObject("$this.HelpNavigator"));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.KeyPreview = true;
            this.Name = "SelectItemsToEditMetadataForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Controls.SetChildIndex(this._metadataTemplateGroupBox, 0);
            this.Controls.SetChildIndex(this._itemsToEditGroupBox, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this._listViewContextMenuStrip.ResumeLayout(false);
            this._metadataTemplateGroupBox.ResumeLayout(false);
            this._itemsToEditGroupBox.ResumeLayout(false);
            this._itemsToEditGroupBox.PerformLayout();
            this._itemsPanel.ResumeLayout(false);
            this._itemsPanel.PerformLayout();
            this._selectAllElementsContextMenuStrip.ResumeLayout(false);
            this._hideAllElementsContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private ContextMenuStrip _listViewContextMenuStrip;
        private ToolStripMenuItem _unselectAllMenuItem;
        private ToolStripMenuItem _invertSelectionMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem _showAllLayersMenuItem;
        private ToolStripMenuItem _showAllTablesMenuItem;
        private ToolStripMenuItem _selectAllElementsMenuItem;
        private ToolStripMenuItem _showAllMapsMenuItem;
        private ToolStripMenuItem _hideAllMapsMenuItem;
        private ToolStripMenuItem _hideAllLayersMenuItem;
        private ToolStripMenuItem _hideAllTablesMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ListView _listView;
        private ComboBox _templateComboBox;
        private GroupBox _metadataTemplateGroupBox;
        private GroupBox _itemsToEditGroupBox;
        private ColumnHeader _itemColumn;
        private ColumnHeader _typeColumn;
        private TableLayoutPanel _itemsPanel;
        private SplitButton _showAllElementsButton;
        private SplitButton _invertSelectionButton;
        private ContextMenuStrip _selectAllElementsContextMenuStrip;
        private ToolStripMenuItem _showAllMapsSplitMenuItem;
        private ToolStripMenuItem _showAllLayersSplitMenuItem;
        private ToolStripMenuItem _showAllTablesSplitMenuItem;
        private SplitButton _hideAllElementsButton;
        private ContextMenuStrip _hideAllElementsContextMenuStrip;
        private ToolStripMenuItem _hideAllMapsSplitMenuItem;
        private ToolStripMenuItem _hideAllLayersSplitMenuItem;
        private ToolStripMenuItem _hideAllTablesSplitMenuItem;

        #endregion components
        #region ItemInfoCollection class

        /// <summary>
        /// CollectionBase whose completion hooks push every change into the owning form's list
        /// view, template combo and counters, so callers only touch this collection.
        /// </summary>
        [DebuggerDisplay("Count = {Count}")]
        public class ItemInfoCollection : CollectionBase
        {
            /// <summary>
            /// Owning form; the collection reads and writes its private controls and counters
            /// directly.
            /// </summary>
            private SelectItemsToEditMetadataForm _form;
            internal ItemInfoCollection(SelectItemsToEditMetadataForm form)
            {
                _form = form;
                // Puts the None placeholder in the combo and selects it, so a new collection
                // starts with no template.
                ResetTemplateComboBoxItems();
            }

            /// <summary>
            /// パラメータがインデックス位置への Add に渡されるコレクションのインデックス
            /// </summary>
            public ItemInfo this[int index]
            {
                get { return (ItemInfo)((IList)this)[index]; }
                set
                {
                    // Nulls are rejected before the base setter runs, which then calls OnValidate
                    // and OnSetComplete.
                    if (value == null) throw new ArgumentNullException("value");
                    ((IList)this)[index] = value;
                }
            }

            /// <summary>
            /// 新しい項目の挿入先のコレクションに、既存のオブジェクトを追加します。
            /// </summary>
            public int Add(ItemInfo item)
            {
                return List.Add(item);
            }

            /// <summary>
            /// 指定したコレクションからのすべての要素をコレクションの末尾に追加します。
            /// </summary>
            public void AddRange(IEnumerable<ItemInfo> items)
            {
                // Batch insert wrapped in one list view update; null entries are skipped rather
                // than rejected.
                if (items == null) throw new ArgumentNullException("items");
                try
                {
                    OnInsertBegin();
                    foreach (ItemInfo item in items)
                    {
                        if (item == null) continue;

                        // Appends at the current end, calling OnInsert and OnInsertComplete around
                        // the inner insert as CollectionBase does for a single Add.
                        int index = InnerList.Count;
                        OnInsert(index, item);
                        InnerList.Insert(index, item);
                        OnInsertComplete(index, item);
                    }
                }
                finally
                {
                    OnInsertEnd();
                }

            }
            /// <summary>
            /// コレクションに特定値が格納されているかどうかを判断します。
            /// </summary>
            public bool Contains(ItemInfo item)
            {
                return List.Contains(item);
            }


            /// <summary>
            /// リストの中で特定のオブジェクトを検索し、最初に見つかったものの最初のインデックスを返します。
            /// </summary>
            public int IndexOf(ItemInfo item)
            {
                return List.IndexOf(item);
            }

            /// <summary>
            /// コレクション内の指定された位置に要素を挿入します。
            /// </summary>
            public void Insert(int index, ItemInfo item)
            {
                List.Insert(index, item);
            }


            /// <summary>
            /// 指定したオブジェクトをコレクションから削除します。
            /// </summary>
            public void Remove(ItemInfo item)
            {
                List.Remove(item);
            }
            #region overridden methods

            /// <summary>
            /// Clear does not raise per-item removal hooks, so the view, counters and combo are
            /// reset wholesale and the None entry is put back.
            /// </summary>
            protected override void OnClearComplete()
            {
                OnInsertBegin();
                try
                {
                    _form._listView.Items.Clear();
                }
                finally
                {
                    OnInsertEnd();
                }
                _form.UpdateCounters();
                OnBeginTemplateComboBoxUpdating();
                try
                {
                    _form._templateComboBox.Items.Clear();
                    ResetTemplateComboBoxItems();
                }
                finally
                {
                    OnEndTemplateComboBoxUpdating();
                }
            }
            /// <summary>
            /// Adds the row unchecked, raises the kind counter and offers the item as a template;
            /// the first entry is selected only if the combo has no selection at all.
            /// </summary>
            protected override void OnInsertComplete(int index, object value)
            {
                ListViewItem item = CreateListItem((ItemInfo)value);
                AddListViewItem(index, item);
                _form.ItemAdded((ItemInfo)value);

                // A sorted combo places the item itself; otherwise it goes in at the collection
                // index.
                if (_form._templateComboBox.Sorted)
                    _form._templateComboBox.Items.Add(value);
                else
                    _form._templateComboBox.Items.Insert(index, value);

                if (_form._templateComboBox.Items.Count > 0 && _form._templateComboBox.SelectedIndex < 0)
                    _form._templateComboBox.SelectedIndex = 0;

            }

            /// <summary>
            /// Removes every list row tagged with the item, lowers its counter once, then removes
            /// all matching combo entries.
            /// </summary>
            protected override void OnRemoveComplete(int index, object value)
            {
                bool isNone = object.Equals(value, _form._noneItemInfo);
                if (isNone)
                    return;

                ItemInfo info = (ItemInfo)value;

                OnInsertBegin();
                try
                {
                    // The helper returns a copied list, so removing rows does not disturb this
                    // loop.
                    foreach (ListViewItem item in GetListItemsForItemInfo(info))
                    {
                        item.Remove();
                    }
                }
                finally
                {
                    OnInsertEnd();
                }

                _form.ItemRemoved(info);

                OnBeginTemplateComboBoxUpdating();
                try
                {
                    for (int i = 0; i < _form._templateComboBox.Items.Count; i++)
                    {
                        if (!object.Equals(_form._templateComboBox.Items[i], value))
                            continue;

                        _form._templateComboBox.Items.RemoveAt(i);
                        // Stepping back re-tests the entry that shifted into the removed slot, so
                        // adjacent duplicates are all removed.
                        i--;
                    }
                }
                finally
                {
                    OnEndTemplateComboBoxUpdating();
                }
            }
            /// <summary>
            /// A replacement is handled as removal of the old value followed by insertion of the
            /// new one at the same index.
            /// </summary>
            protected override void OnSetComplete(int index, object oldValue, object newValue)
            {
                OnRemoveComplete(index, oldValue);
                OnInsertComplete(index, newValue);
            }

            protected override void OnValidate(object value)
            {
                // The base check rejects null; the type check then rejects anything that is not an
                // ItemInfo.
                base.OnValidate(value);
                if (!(value is ItemInfo))
                {
                    throw new ArgumentException(string.Format(Resources.OnValidate_Collection_is_of_type_, typeof(ItemInfo).FullName), "value");
                }
            }

            #endregion overridden methods
            #region private methods

            private void OnInsertBegin()
            {
                _form._listView.BeginUpdate();
            }

            private void OnInsertEnd()
            {
                _form._listView.EndUpdate();
            }
            private void OnBeginTemplateComboBoxUpdating()
            {
                _form._templateComboBox.BeginUpdate();
            }
            private void OnEndTemplateComboBoxUpdating()
            {
                _form._templateComboBox.EndUpdate();
            }
            /// <summary>
            /// When the item names a group with a non-null key and non-empty header, the row joins
            /// a group named by the key's hash code in invariant culture, created on first use with
            /// that header.
            /// </summary>
            private void AddListViewItem(int index, ListViewItem item)
            {
                ItemInfo itemInfo = (ItemInfo)item.Tag;
                if (itemInfo.GroupWithName != null)
                {
                    KeyValuePair<object, string> nameGroup = itemInfo.GroupWithName.Value;
                    if (!String.IsNullOrEmpty(nameGroup.Value) && nameGroup.Key != null)
                    {
                        string key = nameGroup.Key.GetHashCode().ToString(CultureInfo.InvariantCulture);
                        ListViewGroup group = _form._listView.Groups[key];
                        if (group == null)
                        {
                            group = new ListViewGroup
                            {
                                Name = key,
                                Header = nameGroup.Value,
                                HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Left
                            };
                            _form._listView.Groups.Add(group);
                        }
                        group.Items.Add(item);
                    }
                }

                // Without view sorting the row goes in at the collection index so both orders
                // match; with sorting it is appended and the sorter places it.
                if (_form._listView.Sorting == SortOrder.None)
                    _form._listView.Items.Insert(index, item);
                else
                    _form._listView.Items.Add(item);
            }

            private void ResetTemplateComboBoxItems()
            {
                // Inserted at the top and selected, making None the default template.
                _form._templateComboBox.Items.Insert(0, _form._noneItemInfo);
                _form._templateComboBox.SelectedItem = _form._noneItemInfo;
            }

            private List<ListViewItem> GetListItemsForItemInfo(ItemInfo info)
            {
                return _form._listView.Items
                    .Cast<ListViewItem>()
                    .Where(a => object.Equals(a.Tag, info))
                    .ToList();
            }

            /// <summary>
            /// Rows start unchecked, so the template combo only follows rows the user checks; the
            /// name column shows Name and the sub-item shows Type.
            /// </summary>
            private static ListViewItem CreateListItem(ItemInfo info)
            {
                ListViewItem item = new ListViewItem
                {
                    Checked = false,
                    Tag = info,
                    Text = info.Name,
                };
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem { Tag = info, Text = info.Type };
                item.SubItems.Add(subItem);
                return item;
            }
            #endregion private methods
        }
        #endregion ItemInfoCollection class
    }
}
