/*
 * Edits a list of data quality entries through a combo box with one item per entry and a single
 * detail panel that shows the selected entry. SetMetadata fills the combo and selects the first
 * item. Each selection change first copies the detail panel's edits back into the entry shown
 * before, which the panel's Tag tracks, and then loads the new entry. GetMetadata flushes the
 * visible edits the same way before collecting every entry into a new list.
 */
using System;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;

using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels {
    [MetadataPanel("Information on the quality")]
    public partial class DQ_DataQualityListPanel : MetadataPanel {
        /// <summary>
        /// Counter for item labels: SetMetadata resets it and every added item increments it, so
        /// loading three entries labels them 0, 1 and 2, and the next new item gets 3 even if one
        /// was removed.
        /// </summary>
        private int _maxTabs;

        /// <inheritdoc />
        public DQ_DataQualityListPanel() {
            InitializeComponent();
            // Runs after InitializeComponent because it subscribes to the controls created there.
            InitWidgets();
        }

        public override Type DataType {
            get { return typeof(DQ_DataQualityList); }
        }

        /// <inheritdoc />
        public override void Cleanup() {
            _ctlURL.Items.Clear();
            // With no items left, SelectedItem is null, so the handler writes the shown entry back
            // and then disables the group.
            _ctlURL_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetDQ_DataQualityList();
        }

        /// <inheritdoc />
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            manager.SetDQ_DataQualityList(data as DQ_DataQualityList);
        }

        /// <inheritdoc />
        public override void SetMetadata(AbstractData data) {
            Cleanup();

            var dq = data as DQ_DataQualityList;
            if (dq == null) {
                return;
            }

            try {
                BeginInitMetadata();

                _maxTabs = 0;
                foreach (DQ_DataQuality item in dq.Values) {
                    _ctlURL.Items.Add(new ComboBoxItem<DQ_DataQuality>(
                        item, string.Format(Resources.ccb, _maxTabs++)));
                }
                // Does call _ctlURL_SelectedIndexChanged:
                if (_ctlURL.Items.Count > 0) {
                    // Setting the index runs the selection handler inside the init scope, loading
                    // the first entry into the detail panel.
                    _ctlURL.SelectedIndex = 0;
                }
            } finally {
                // Cleared in finally, so a freshly loaded list never starts out dirty.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <inheritdoc />
        public override AbstractData GetMetadata() {
            // Without this, edits to the visible entry made since the last selection change would
            // be missing from the result.
            FillCurrentTab();

            var ret = new DQ_DataQualityList();
            foreach (ComboBoxItem<DQ_DataQuality> item in _ctlURL.Items) {
                ret.Values.Add(item.Value);
            }
            return ret;
        }

        /// <inheritdoc />
        public override void InitHelpProvider(HelpProvider helper) {
            if (helper == null) {
                throw new ArgumentNullException("helper");
            }
            _pnlDataQuality.InitHelpProvider(helper);
            Gui.InitHelpText(helper, _lblURL, _ctlURL, Resources.ccc);
        }

        private void InitWidgets() {
            // Edits in the detail panel and removed items both report through
            // ControlContentChanged.
            _pnlDataQuality.SubscribeToChangeData(ControlContentChanged);
            _ctlURL.ItemRemoved += ControlContentChanged;
        }

        private void FillCurrentTab() {
            // Tag is null until an entry has been loaded, so nothing is copied back before the
            // first selection.
            var dataTab = _pnlDataQuality.Tag as ComboBoxItem<DQ_DataQuality>;
            if (dataTab != null) {
                DQ_DataQuality target = dataTab.Value;
                DQ_DataQuality source = _pnlDataQuality.GetMetadata();
                // Only these three properties are copied onto the object held by the combo item.
                target.Scope = source.Scope;
                target.Report = source.Report;
                target.Lineage = source.Lineage;
            }
        }

        private void _ctlURL_SelectedIndexChanged(object sender, EventArgs e) {
            // Must save previous tab contents before changing the panels' data.
            FillCurrentTab();

            if (_ctlURL.SelectedItem == null) {
                _grpData.Enabled = false;
                return;
            }
            _grpData.Enabled = true;

            var value = (ComboBoxItem<DQ_DataQuality>) _ctlURL.SelectedItem;
            DQ_DataQuality item = value.Value;

            try {
                BeginInitMetadata();
                _pnlDataQuality.SetMetadata(item);
            } finally {
                EndInitMetadata();
            }
            // Set after loading so the next selection change knows which item to write back into.
            _pnlDataQuality.Tag = value;
        }

        private void _ctlURL_NewItemNeeded(object sender, EventArgs e) {
            var dq = new DQ_DataQuality();
            // Items.Add returns the new index; selecting it saves the previous entry and shows the
            // blank one.
            _ctlURL.SelectedIndex = _ctlURL.Items.Add(
                new ComboBoxItem<DQ_DataQuality>(
                    dq, string.Format(Resources.ccb, _maxTabs++)));
            ControlContentChanged(this, e);
        }

        private void _ctlURL_ItemRemoved(object sender, EventArgs e) {
            if (_ctlURL.Items.Count == 0) {
                // A blank entry clears the detail fields once the last item is gone.
                _pnlDataQuality.SetMetadata(new DQ_DataQuality());
                _grpData.Enabled = false;
            }
        }
    }
}
