using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BriteTra.UI.Dialogs
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using SoldeVik.Common.UI;
    using SoldeVik.Utils.UI;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.UI.WinFormsControls;

    using IxdaVan;

    using BriteTra.Resources;

    /// <summary>
    /// Form that will allow user to select specific layer properties to copy to another layer
    /// </summary>
    internal partial class CopyLayerPropertiesForm : CommandDialogBase, IGuiSettings
    {
        #region Fields
        /// <summary>
        /// The name of the form as it will be saved in the registry
        /// </summary>
        public const string FormName = "CopyLayerPropertiesForm";

        private ICollection<LayerPropertiesTool> _layerProperties;
        private ICollection<LayerPropertiesTool> _appliedProperties;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance <see cref="CopyLayerPropertiesForm"/>
        /// </summary>
        public CopyLayerPropertiesForm()
        {
            this.InitializeComponent();

            try
            {
                StyleHelper.DisableFlicker(this.lvwLayerProperties);
            }
            catch (Exception)
            {
                // Fail silently. Flicker will remain. No biggie
            }

            this.lvwLayerProperties.ListViewItemSorter = new ListViewItemComparer { StringComparer = StringComparer.CurrentCultureIgnoreCase };
        }
        #endregion Constructors

        #region Properties
        public override int HelpId { get { return 16646; } }

        /// <summary>
        /// The name of the Statistics property to track
        /// </summary>
        protected override string StatisticsName
        {
            get
            {
                return "CopyLayerPropertiesForm";
            }
        }

        /// <summary>
        /// Gets or sets the properties that will be available
        /// </summary>
        public ICollection<LayerPropertiesTool> LayerProperties
        {
            get
            {
                return this._layerProperties;
            }

            set
            {
                this._layerProperties = value;
                this.PopulateAvailableProperties();
            }
        }

        /// <summary>
        /// Gets the properties selected (and accepted) by the user
        /// </summary>
        public ICollection<LayerPropertiesTool> CheckedLayerProperties
        {
            get
            {
                return this._appliedProperties;
            }

            private set
            {
                this._appliedProperties = value;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Populates the list view with the properties that can be pasted or copied into the target(s)
        /// </summary>
        private void PopulateAvailableProperties()
        {
            this.lvwLayerProperties.Items.Clear();

            try
            {
                this.lvwLayerProperties.BeginUpdate();
                foreach (var properties in this._layerProperties)
                {
                    this.lvwLayerProperties.Items.Add(new ListViewItem() { Name = GetListItemName(properties), Text = properties.Caption, Checked = true, Tag = properties });
                }

                this.SortByColumn(this.clmName.Index);
            }
            finally
            {
                this.lvwLayerProperties.EndUpdate();
            }
        }

        private void SortByColumn(int column)
        {
            var comparer = this.lvwLayerProperties.ListViewItemSorter as ListViewItemComparer;
            if (comparer == null)
            {
                return;
            }

            if (column != comparer.ColumnIndex)
            {
                comparer.ColumnIndex = column;
                comparer.SortOrder = SortOrder.Ascending;
            }
            else
            {
                comparer.SortOrder = comparer.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }

            this.lvwLayerProperties.Sort();

            this.SetColumnHeaderImage(comparer);
        }

        private void SetColumnHeaderImage(ListViewItemComparer comparer)
        {
            if (!this.lvwLayerProperties.IsHandleCreated)
            {
                return;
            }

            SortOrder order = SortOrder.None;
            foreach (ColumnHeader column in this.lvwLayerProperties.Columns)
            {
                if (column.Index == comparer.ColumnIndex)
                {
                    order = comparer.SortOrder;
                    if (order == SortOrder.Ascending)
                    {
                        ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(this.lvwLayerProperties, column.Index);
                    }
                    else if (order == SortOrder.Descending)
                    {
                        ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(this.lvwLayerProperties, column.Index);
                    }
                    else
                    {
                        ListViewColumnHeaderImageUtils.HideWindowsArrow(this.lvwLayerProperties, column.Index);
                    }
                }
                else
                {
                    ListViewColumnHeaderImageUtils.HideWindowsArrow(this.lvwLayerProperties, column.Index);
                }
            }
        }

        /// <summary>
        /// On resize event, we will make the size of the column match the client size of the list view
        /// </summary>
        private void HandleResize()
        {
            if (this.lvwLayerProperties.Columns.Count > 0)
            {
                this.lvwLayerProperties.Columns[0].Width = this.lvwLayerProperties.ClientSize.Width;
            }
        }

        private static void ForEachListViewItem(IEnumerable<ListViewItem> listViewItems, Action<ListViewItem> action)
        {
            if (listViewItems == null)
            {
                throw new ArgumentNullException("listViewItems");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (var lvi in listViewItems)
            {
                action(lvi);
            }
        }

        private static string GetListItemName(LayerPropertiesTool props)
        {
            return props.GetType().Name;
        }
        #endregion Methods

        #region Event Handlers
        #region Overrides
        /// <summary>
        /// On form load, if the correct <see cref="IComparer"/> type has been set for the 
        /// <see cref="ListView.ListViewItemSorter"/>, show the sort arrow for the comparer's index & sort order
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            var comparer = this.lvwLayerProperties.ListViewItemSorter as ListViewItemComparer;
            if (comparer != null && comparer.ColumnIndex >= 0 && comparer.SortOrder != SortOrder.None)
            {
                this.SetColumnHeaderImage(comparer);
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Fit the columns on load
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.HandleResize();
        }
        /// <summary>
        /// Fit the columns on resize
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            var lv = this.lvwLayerProperties;
            if (lv != null)
            {
                this.HandleResize();
            }

            base.OnResize(e);
        }

        /// <summary>
        /// Allow user to perform actions via keystrokes
        /// </summary>
        /// <param name="e">KeyEvent args</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
            {
                // esc would normally close the form if it has cancel button, but its also happenning
                // when the mouse is accidentally over the window when esc is pressed. 
                if (e.KeyCode == Keys.Escape)
                {
                    this._cancelButton.PerformClick();
                }
            }
        }

        /// <summary>
        /// Place the logic here to ensure that the form remains open if there are input errors
        /// </summary>
        /// <param name="args">Event Arguments</param>
        public override void OkClick(CancelEventArgs args)
        {
            if (this.lvwLayerProperties.CheckedItems.Count < 1)
            {
                args.Cancel = true;
                MessageBox.Show(this, Resource.CopyLayerProperties_NoSelectedProperies, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            var list = new List<LayerPropertiesTool>(this.lvwLayerProperties.CheckedItems.Count);

            foreach (ListViewItem lvi in this.lvwLayerProperties.CheckedItems)
            {
                var properties = lvi.Tag as LayerPropertiesTool;
                if (properties != null)
                {
                    list.Add(properties);
                }
            }

            this.CheckedLayerProperties = new ReadOnlyCollection<LayerPropertiesTool>(list);
        }

        /// <summary>
        /// Place logic to check before the form is closed via the cancel operation
        /// </summary>
        /// <param name="args">Event Arguments</param>
        public override void CancelClick(CancelEventArgs args)
        {
            // Nothing to do...
        }
        #endregion Overrides

        /// <summary>
        /// Handles the <see cref="E:System.Windows.Forms.ListView.ColumnClick"/> event of the list view.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ColumnClickEventArgs"/> that contains the event data.</param>
        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.SortByColumn(e.Column);
        }

        /// <summary>
        /// Handles the Click event of the btnSelectAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.SelectAll, 1);
            if (this.lvwLayerProperties.Items.Count == this.lvwLayerProperties.CheckedItems.Count)
            {
                return;
            }

            try
            {
                this.lvwLayerProperties.BeginUpdate();
                ForEachListViewItem(this.lvwLayerProperties.Items.OfType<ListViewItem>(), lvi =>
                {
                    lvi.Checked = true;
                });
            }
            finally
            {
                this.lvwLayerProperties.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSelectNone control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.SelectNone, 1);
            if (this.lvwLayerProperties.CheckedItems.Count == 0)
            {
                return;
            }

            try
            {
                this.lvwLayerProperties.BeginUpdate();
                ForEachListViewItem(this.lvwLayerProperties.Items.OfType<ListViewItem>(), lvi =>
                {
                    lvi.Checked = false;
                });
            }
            finally
            {
                this.lvwLayerProperties.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnInvert control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnInvert_Click(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.SelectInvert, 1);
            if (this.lvwLayerProperties.Items.Count == 0)
            {
                return;
            }

            try
            {
                this.lvwLayerProperties.BeginUpdate();
                ForEachListViewItem(this.lvwLayerProperties.Items.OfType<ListViewItem>(), lvi =>
                {
                    lvi.Checked = !lvi.Checked;
                });
            }
            finally
            {
                this.lvwLayerProperties.EndUpdate();
            }
        }
        #endregion Event Handlers
        #region Implementation of IGuiSettings

        void IGuiSettings.SaveSettings(IDictionary<string, object> settings)
        {
            if (this.lvwLayerProperties.Items.Count < 1 || settings == null)
            {
                return;
            }

            foreach(ListViewItem item in this.lvwLayerProperties.Items)
            {
                var lp = item.Tag as LayerPropertiesTool;
                if (lp == null)
                {
                    continue;
                }

                var keyName = GetListItemName(lp);
                settings[keyName] = item.Checked;
            }
        }

        void IGuiSettings.LoadSettings(IDictionary<string, object> settings)
        {
            if (this.lvwLayerProperties.Items.Count < 1 || settings == null)
            {
                return;
            }

            foreach (var keyValuePair in settings)
            {
                var item = this.lvwLayerProperties.Items[keyValuePair.Key];

                if (item == null)
                {
                    continue;
                }

                try
                {
                    item.Checked = Convert.ToBoolean(keyValuePair.Value);
                }
                catch (Exception ex)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, "Could not restore '{0}' naming property to saved state", keyValuePair.Key);
                }
            }
        }
        #endregion Implementation of IGuiSettings
    }
}
