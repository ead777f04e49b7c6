/*
 * Lets the user pick a bounding envelope from a list of extent sources and shows it as four
 * coordinates plus a projection name. SetExtentSources fills the main combo with the valid
 * sources. Choosing one there configures the coordinate boxes, the spatial-reference button and
 * the secondary extent combo, and the secondary combo's choice is written back onto the selected
 * source. Each refresh reads the selected source's Extent and CoordinateSystem, so the source
 * object holds the state and the boxes only mirror it. For custom extents, validated edits are
 * pushed back into the source and checked against the coordinate system's domain, with problems
 * shown through the error provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geometry;

using LayerUtils = SoldeVik.Utils.AL.LayerUtils;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.Common.UI
{
    public class ExtentSelectorControl : UserControl
    {
        public ExtentSelectorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the envelope of the source selected in the main combo, or null when nothing is
        /// selected. It is computed on each read, so it is hidden from the designer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IEnvelope Extent
        {
            get
            {
                var currentExtent = _mainCombo.SelectedItem as ExtentSources.Base.ExtentSourceItem;
                return currentExtent != null ? currentExtent.Extent : null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Subscribing here means selection changes raised before the control is loaded reach
            // no handler.
            _mainCombo.SelectedIndexChanged += _mainCombo_SelectedIndexChanged;
            _extentBrowserCombo.SelectedIndexChanged += _extentBrowserCombo_SelectedIndexChanged;
            _btnSpatialReference.Click += _btnSpatialReference_Click;
        }

        /// <summary>
        /// Binding filters out sources whose Valid flag is false. Only the first
        /// InputFeaturesExtentItem in the full list gets its Changed event wired, even if the
        /// filter dropped it.
        /// </summary>
        public void SetExtentSources(List<ExtentSources.Base.ExtentSourceItem> sources)
        {
            _mainCombo.DataSource = sources.Where(x => x.Valid).ToArray();

            var inputFeaturesItem = sources.OfType<ExtentSources.InputFeaturesExtentItem>().FirstOrDefault();
            if (inputFeaturesItem != null)
                inputFeaturesItem.Changed += _inputFeaturesItem_Changed;
        }

        /// <summary>
        /// Does nothing unless an input-features source is selected. Otherwise the secondary combo
        /// is rebound to a single entry, the sender, and disabled so no other entry can be picked.
        /// </summary>
        void _inputFeaturesItem_Changed(object sender, EventArgs e)
        {
            var selectedItem = _mainCombo.SelectedItem as ExtentSources.InputFeaturesExtentItem;
            if (selectedItem == null)
                return;

            _extentBrowserCombo.DataSource = new[] { sender as SmartComboBox.ComboBoxItem<ExtentSources.Base.ExtentData> };
            _extentBrowserCombo.Enabled = false;
        }

        /// <summary>
        /// Works only when the selected source allows choosing a spatial reference and also
        /// implements ISpatialReferenceHolder. A null dialog result means the user cancelled, and
        /// nothing changes. The window handle parents the modal dialog.
        /// </summary>
        void _btnSpatialReference_Click(object sender, EventArgs e)
        {
            var sourceFeatureClassItem = _mainCombo.SelectedItem as ExtentSources.Base.ExtentSourceItem;
            if (sourceFeatureClassItem == null || sourceFeatureClassItem.CanUserSelectSpatialReference == false)
                return;

            var sourceFeatureClass = sourceFeatureClassItem as global::IxdaVan.ISpatialReferenceHolder;
            if (sourceFeatureClass == null)
                return;

            var dlg = new SpatialReferenceDialogClass();
            var spatialReference = sourceFeatureClassItem.CoordinateSystem;

            var spatialReference2 = dlg.DoModalEdit(spatialReference, true, false, false, false, false, this.Handle.ToInt32());
            if (spatialReference2 == null)
                return;

            // Extent and projection are read back from the item, not from the dialog result, so
            // the display shows what the item derives from the new coordinate system.
            sourceFeatureClass.UpdateCoordinateSystem(spatialReference2);
            ShowExtent(sourceFeatureClassItem.Extent);
            ShowSpatialReference(sourceFeatureClassItem.CoordinateSystem);
        }

        /// <summary>
        /// Copies the secondary combo's choice onto the selected source, then redraws from the
        /// source, so the shown extent is the one the source computes for that choice. The feature
        /// count is refreshed here, not on main-combo changes.
        /// </summary>
        void _extentBrowserCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = _mainCombo.SelectedItem as ExtentSources.Base.ExtentSourceItem;
            if (item == null)
                return;

            item.SelectedExtentItem = _extentBrowserCombo.SelectedValue as SmartComboBox.ComboBoxItem<ExtentSources.Base.ExtentData>;

            ShowExtent(item.Extent);
            ShowSpatialReference(item.CoordinateSystem);
            ShowFeatureCount();
        }

        /// <summary>
        /// Reconfigures the control for the newly selected source. The coordinate boxes and the
        /// button follow the source's flags. The secondary combo is bound to the source's
        /// ExtentItems, or cleared and disabled when there are none.
        /// </summary>
        void _mainCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = _mainCombo.SelectedItem as ExtentSources.Base.ExtentSourceItem;
            if (item == null)
                return;

            _btnSpatialReference.Enabled = item.CanUserSelectSpatialReference;

            _txtMinX.Enabled = _txtMinY.Enabled = _txtMaxX.Enabled = _txtMaxY.Enabled = item.CanUserChangeExtent;
            _txtMinX.ReadOnly = _txtMinY.ReadOnly = _txtMaxX.ReadOnly = _txtMaxY.ReadOnly = !item.CanUserChangeExtent;

            if (item.ExtentItems.Count > 0)
            {
                _extentBrowserCombo.DataSource = item.ExtentItems;
                _extentBrowserCombo.Enabled = true;
            }else
            {
                _extentBrowserCombo.DataSource = null;
                _extentBrowserCombo.Enabled = false;
            }
            
            ShowExtent(item.Extent);
            ShowSpatialReference(item.CoordinateSystem);

            // Typed coordinates are accepted only for a custom extent, so the Validated handler is
            // attached for it and detached otherwise.
            if (_mainCombo.SelectedItem as ExtentSources.CustomExtentItem != null)
            {
                _txtMinX.Validated += _textBox_Validated;
                _txtMinY.Validated += _textBox_Validated;
                _txtMaxX.Validated += _textBox_Validated;
                _txtMaxY.Validated += _textBox_Validated;
            }
            else
            {
                _txtMinX.Validated -= _textBox_Validated;
                _txtMinY.Validated -= _textBox_Validated;
                _txtMaxX.Validated -= _textBox_Validated;
                _txtMaxY.Validated -= _textBox_Validated;
            }

            // Shown just for the two source types that ShowFeatureCount writes text for.
            _labelFeatureCount.Visible = _mainCombo.SelectedItem is ExtentSources.SelectedFeaturesExtentItem ||
                _mainCombo.SelectedItem is ExtentSources.SelectedGraphicsExtentItem;
        }

        /// <summary>
        /// Counts the features of the layer behind the secondary combo's choice. Total and
        /// selectable counts are formatted with a resource string picked by source type, and any
        /// other type clears the label. Nothing changes when the secondary combo has no selection.
        /// </summary>
        private void ShowFeatureCount()
        {
            var selectedLayer = _mainCombo.SelectedItem;
            var selectedExtent = _extentBrowserCombo.SelectedValue as SmartComboBox.ComboBoxItem<ExtentSources.Base.ExtentData>;
            if (selectedExtent == null)
                return;

            int count, selectableCount;
            LayerUtils.CountLayerFeatures(selectedExtent.Value.Layer, out count, out selectableCount);

            if (selectedLayer is ExtentSources.SelectedFeaturesExtentItem)
            {
                _labelFeatureCount.Text = string.Format(Resources.LocalizedString70, count, selectableCount);
                return;
            }

            if (selectedLayer is ExtentSources.SelectedGraphicsExtentItem)
            {
                _labelFeatureCount.Text = string.Format(Resources.LocalizedString71, count, selectableCount);
                return;
            }

            _labelFeatureCount.Text = string.Empty;
        }

        /// <summary>
        /// Runs after any coordinate box validates. Error marks are set from the typed numbers, the
        /// numbers are then stored on the custom source, and the boxes are refilled from the
        /// source's Extent. So errors reflect the input while the boxes show what the source holds.
        /// </summary>
        void _textBox_Validated(object sender, EventArgs e)
        {
            var currentExtent = _mainCombo.SelectedItem as ExtentSources.CustomExtentItem;
            if (currentExtent == null || currentExtent.CanUserChangeExtent == false)
                return;

            ShowExtent(_txtMinX.Value, _txtMinY.Value, _txtMaxX.Value, _txtMaxY.Value);

            currentExtent.UpdateExtent(_txtMinX.Value, _txtMinY.Value, _txtMaxX.Value, _txtMaxY.Value);

            ShowExtent(currentExtent.Extent);
        }        

        /// <summary>
        /// Casts the selected item directly, so it expects an ExtentSourceItem to be selected.
        /// </summary>
        private ISpatialReference CoordinateSystem
        {
            get { return ((ExtentSources.Base.ExtentSourceItem) _mainCombo.SelectedItem).CoordinateSystem; }
        }        

        private void ShowSpatialReference(ISpatialReference value)
        {
            _txtProjection.Text = (value != null) ? value.Name : string.Empty;
        }

        /// <summary>
        /// A null or empty envelope is shown as all zeros, because the locals start at 0 and
        /// QueryCoords is skipped.
        /// </summary>
        private void ShowExtent(IEnvelope value)
        {
            double xMin = 0;
            double yMin = 0;
            double yMax = 0;
            double xMax = 0;

            // IMPORTANT: xMin must be submitted "Out" FIRST, 
            // then yMin, then xMax, then yMax
            if (GeometryUtils.IsNullOrEmpty(value) == false)
                value.QueryCoords(out xMin, out yMin, out xMax, out yMax);

            _txtMinX.Value = xMin;
            _txtMinY.Value = yMin;
            _txtMaxX.Value = xMax;
            _txtMaxY.Value = yMax;
        }

        /// <summary>
        /// This overload only sets error messages and never writes the boxes. Example: xMin 10 with
        /// xMax 5 puts the ordering message on both X boxes. With a domain of 0 to 1000 both values
        /// pass, so no domain line is added.
        /// </summary>
        private void ShowExtent(double xMin, double yMin, double xMax, double yMax)
        {
            string xMinErrorMessage = string.Empty;
            string xMaxErrorMessage = string.Empty;
            string yMinErrorMessage = string.Empty;
            string yMaxErrorMessage = string.Empty;

            if (xMin > xMax)
                xMaxErrorMessage = xMinErrorMessage = Resources.LocalizedString17;

            if (yMin > yMax)
                yMaxErrorMessage = yMinErrorMessage = Resources.LocalizedString15;

            if (CoordinateSystem != null)
            {

                double xMinDomain;
                double xMaxDomain;
                double yMinDomain;
                double yMaxDomain;
                // GetDomain yields X min, X max, Y min, Y max, unlike the min/min/max/max order of
                // QueryCoords above.
                CoordinateSystem.GetDomain(out xMinDomain, out xMaxDomain, out yMinDomain, out yMaxDomain);

                // Each value outside the domain adds the domain message, on a new line when an
                // ordering message is already present.
                if (CheckNumberInDomain(xMin, xMinDomain, xMaxDomain) == false)
                    xMinErrorMessage += ((xMinErrorMessage.Length > 0) ?
                        Environment.NewLine : String.Empty) + String.Format(Resources.LocalizedString16, xMinDomain, xMaxDomain);
                if (CheckNumberInDomain(xMax, xMinDomain, xMaxDomain) == false)
                    xMaxErrorMessage += ((xMaxErrorMessage.Length > 0) ?
                        Environment.NewLine : String.Empty) + String.Format(Resources.LocalizedString16, xMinDomain, xMaxDomain);
                if (CheckNumberInDomain(yMin, yMinDomain, yMaxDomain) == false)
                    yMinErrorMessage += ((yMinErrorMessage.Length > 0) ?
                        Environment.NewLine : String.Empty) + String.Format(Resources.LocalizedString16, yMinDomain, yMaxDomain);
                if (CheckNumberInDomain(yMax, yMinDomain, yMaxDomain) == false)
                    yMaxErrorMessage += ((yMaxErrorMessage.Length > 0) ?
                        Environment.NewLine : String.Empty) + String.Format(Resources.LocalizedString16, yMinDomain, yMaxDomain);
            }

            // Empty messages clear earlier errors. The padding, the negative of each box's width,
            // shifts the icon back across the box instead of beside it.
            _errorProvider.SetError(_txtMinX, xMinErrorMessage);
            _errorProvider.SetIconPadding(_txtMinX, -_txtMinX.Width);
            _errorProvider.SetError(_txtMaxX, xMaxErrorMessage);
            _errorProvider.SetIconPadding(_txtMaxX, -_txtMaxX.Width);
            _errorProvider.SetError(_txtMaxY, yMaxErrorMessage);
            _errorProvider.SetIconPadding(_txtMaxY, -_txtMaxY.Width);
            _errorProvider.SetError(_txtMinY, yMinErrorMessage);
            _errorProvider.SetIconPadding(_txtMinY, -_txtMinY.Width);
        }

        /// <summary>
        /// Inclusive at both ends, so a value equal to a domain bound passes.
        /// </summary>
        private static bool CheckNumberInDomain(double value, double minDomain, double maxDomain)
        {
            return ((value >= minDomain) && (value <= maxDomain));
        }

        /// <summary>
        /// Disposes the container that owns the error provider. The base call handles the child
        /// controls added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls, applies text and layout from the control's resources and
        /// attaches help strings. Layout is suspended while building. The four coordinate boxes
        /// start read-only at 0 until the main combo handler unlocks them for a source.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new Container();
            var resources = new ComponentResourceManager(typeof(ExtentSelectorControl));
            _labelSpatialReference = new Label();
            _txtProjection = new TextBox();
            _btnSpatialReference = new Button();
            _mainCombo = new ComboBox();
            _labelExtentSource = new Label();
            _labelExtentBrowser = new Label();
            _extentBrowserCombo = new SmartComboBox();
            _tableLayoutPanel = new TableLayoutPanel();
            _txtMaxY = new NumericTextBox();
            _txtMaxX = new NumericTextBox();
            _txtMinY = new NumericTextBox();
            _labelTop = new Label();
            _labelLeft = new Label();
            _labelRight = new Label();
            _labelBottom = new Label();
            _txtMinX = new NumericTextBox();
            _labelFeatureCount = new Label();
            _errorProvider = new ErrorProvider(_components);
            _helpProvider = new SmartHelpProvider();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_errorProvider).BeginInit();
            SuspendLayout();
            // 
            // _labelSpatialReference
            // 
            resources.ApplyResources(_labelSpatialReference, global::IxdaVan.StringLookup.Decrypt("", 58737));
            _labelSpatialReference.Name = global::IxdaVan.StringLookup.Decrypt("", 58737);
            // 
            // _txtProjection
            // 
            resources.ApplyResources(_txtProjection, global::IxdaVan.StringLookup.Decrypt("", 62558));
            _helpProvider.SetHelpString(_txtProjection, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63704)));
            _txtProjection.Name = global::IxdaVan.StringLookup.Decrypt("", 62558);
            _txtProjection.ReadOnly = true;
            // 
            // _btnSpatialReference
            // 
            resources.ApplyResources(_btnSpatialReference, global::IxdaVan.StringLookup.Decrypt("", 58755));
            _helpProvider.SetHelpString(_btnSpatialReference, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63236)));
            _btnSpatialReference.Name = global::IxdaVan.StringLookup.Decrypt("", 58755);
            _btnSpatialReference.UseVisualStyleBackColor = true;
            // 
            // _mainCombo
            // 
            resources.ApplyResources(_mainCombo, global::IxdaVan.StringLookup.Decrypt("", 62677));
            _mainCombo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            _mainCombo.AutoCompleteSource = AutoCompleteSource.ListItems;
            _mainCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _mainCombo.FormattingEnabled = true;
            _helpProvider.SetHelpString(_mainCombo, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62058)));
            _mainCombo.Name = global::IxdaVan.StringLookup.Decrypt("", 62677);
            // 
            // _labelExtentSource
            // 
            resources.ApplyResources(_labelExtentSource, global::IxdaVan.StringLookup.Decrypt("", 58989));
            _labelExtentSource.Name = global::IxdaVan.StringLookup.Decrypt("", 58989);
            // 
            // _labelExtentBrowser
            // 
            resources.ApplyResources(_labelExtentBrowser, global::IxdaVan.StringLookup.Decrypt("", 57963));
            _labelExtentBrowser.Name = global::IxdaVan.StringLookup.Decrypt("", 57963);
            // 
            // _extentBrowserCombo
            // 
            resources.ApplyResources(_extentBrowserCombo, global::IxdaVan.StringLookup.Decrypt("", 60781));
            _extentBrowserCombo.DrawMode = DrawMode.OwnerDrawFixed;
            _extentBrowserCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _extentBrowserCombo.FormattingEnabled = true;
            _helpProvider.SetHelpString(_extentBrowserCombo, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60769)));
            _extentBrowserCombo.Name = global::IxdaVan.StringLookup.Decrypt("", 60781);
            _extentBrowserCombo.UseLevel = true;
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(_tableLayoutPanel, global::IxdaVan.StringLookup.Decrypt("", 62971));
            _tableLayoutPanel.Controls.Add(_txtMaxY, 1, 1);
            _tableLayoutPanel.Controls.Add(_txtMaxX, 2, 3);
            _tableLayoutPanel.Controls.Add(_txtMinY, 1, 5);
            _tableLayoutPanel.Controls.Add(_labelTop, 1, 0);
            _tableLayoutPanel.Controls.Add(_labelLeft, 0, 2);
            _tableLayoutPanel.Controls.Add(_labelRight, 2, 2);
            _tableLayoutPanel.Controls.Add(_labelBottom, 1, 4);
            _tableLayoutPanel.Controls.Add(_txtMinX, 0, 3);
            _tableLayoutPanel.Name = global::IxdaVan.StringLookup.Decrypt("", 62971);
            // 
            // _txtMaxY
            // 
            resources.ApplyResources(_txtMaxY, global::IxdaVan.StringLookup.Decrypt("", 59566));
            _helpProvider.SetHelpString(_txtMaxY, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59849)));
            _txtMaxY.Name = global::IxdaVan.StringLookup.Decrypt("", 59566);
            _txtMaxY.ReadOnly = true;
            _txtMaxY.Value = 0d;
            // 
            // _txtMaxX
            // 
            resources.ApplyResources(_txtMaxX, global::IxdaVan.StringLookup.Decrypt("", 60525));
            _helpProvider.SetHelpString(_txtMaxX, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60311)));
            _txtMaxX.Name = global::IxdaVan.StringLookup.Decrypt("", 60525);
            _txtMaxX.ReadOnly = true;
            _txtMaxX.Value = 0d;
            // 
            // _txtMinY
            // 
            resources.ApplyResources(_txtMinY, global::IxdaVan.StringLookup.Decrypt("", 59196));
            _helpProvider.SetHelpString(_txtMinY, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61329)));
            _txtMinY.Name = global::IxdaVan.StringLookup.Decrypt("", 59196);
            _txtMinY.ReadOnly = true;
            _txtMinY.Value = 0d;
            // 
            // _labelTop
            // 
            resources.ApplyResources(_labelTop, global::IxdaVan.StringLookup.Decrypt("", 57556));
            _labelTop.Name = global::IxdaVan.StringLookup.Decrypt("", 57556);
            // 
            // _labelLeft
            // 
            resources.ApplyResources(_labelLeft, global::IxdaVan.StringLookup.Decrypt("", 63512));
            _labelLeft.Name = global::IxdaVan.StringLookup.Decrypt("", 63512);
            // 
            // _labelRight
            // 
            resources.ApplyResources(_labelRight, global::IxdaVan.StringLookup.Decrypt("", 61012));
            _labelRight.Name = global::IxdaVan.StringLookup.Decrypt("", 61012);
            // 
            // _labelBottom
            // 
            resources.ApplyResources(_labelBottom, global::IxdaVan.StringLookup.Decrypt("", 58828));
            _labelBottom.Name = global::IxdaVan.StringLookup.Decrypt("", 58828);
            // 
            // _txtMinX
            // 
            resources.ApplyResources(_txtMinX, global::IxdaVan.StringLookup.Decrypt("", 59744));
            _helpProvider.SetHelpString(_txtMinX, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62003)));
            _txtMinX.Name = global::IxdaVan.StringLookup.Decrypt("", 59744);
            _txtMinX.ReadOnly = true;
            _txtMinX.Value = 0d;
            // 
            // _labelFeatureCount
            // 
            resources.ApplyResources(_labelFeatureCount, global::IxdaVan.StringLookup.Decrypt("", 63600));
            _helpProvider.SetHelpString(_labelFeatureCount, resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63466)));
            _labelFeatureCount.Name = global::IxdaVan.StringLookup.Decrypt("", 63600);
            // 
            // _errorProvider
            // 
            _errorProvider.ContainerControl = this;
            // 
            // ExtentSelectorControl
            // 
            resources.ApplyResources(this, global::IxdaVan.StringLookup.Decrypt("", 60922));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tableLayoutPanel);
            Controls.Add(_txtProjection);
            Controls.Add(_labelSpatialReference);
            Controls.Add(_btnSpatialReference);
            Controls.Add(_mainCombo);
            Controls.Add(_labelExtentSource);
            Controls.Add(_labelExtentBrowser);
            Controls.Add(_extentBrowserCombo);
            Controls.Add(_labelFeatureCount);
            Name = global::IxdaVan.StringLookup.Decrypt("", 62321);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Owns the error provider so Dispose can release it.
        /// </summary>
        private IContainer _components;
        private Label _labelSpatialReference;
        private TextBox _txtProjection;
        private Button _btnSpatialReference;
        private ComboBox _mainCombo;
        private Label _labelExtentSource;
        private Label _labelExtentBrowser;
        /// <summary>
        /// Lists the extents the selected source offers; its choice is copied to the source's
        /// SelectedExtentItem.
        /// </summary>
        private SmartComboBox _extentBrowserCombo;
        private TableLayoutPanel _tableLayoutPanel;
        /// <summary>
        /// The coordinate boxes form a cross in the table: max Y on top, min X on the left, max X
        /// on the right and min Y at the bottom.
        /// </summary>
        private NumericTextBox _txtMaxY;
        private NumericTextBox _txtMinX;
        private NumericTextBox _txtMaxX;
        private NumericTextBox _txtMinY;
        private Label _labelTop;
        private Label _labelLeft;
        private Label _labelRight;
        private Label _labelBottom;
        private Label _labelFeatureCount;
        private ErrorProvider _errorProvider;
        private SmartHelpProvider _helpProvider;
    }
}
