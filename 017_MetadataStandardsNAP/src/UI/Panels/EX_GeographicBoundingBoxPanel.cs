/*
 * Edits a geographic bounding box: four numeric text boxes hold the west, east, south and north
 * bounds as doubles, and a checkbox holds the extent type flag. SetMetadata fills the controls
 * from a model, GetMetadata builds a new model from them, and Cleanup zeroes them. The panel keeps
 * no copy of the model, so its only state is in the controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class EX_GeographicBoundingBoxPanel : UserControl
    {
        private IContainer components;
        private Label _labelRow1;
        private ObriNo.UI.Controls.NumericTextBox _wb_long;
        private ObriNo.UI.Controls.NumericTextBox _eb_long;
        private Label _labelRow2;
        private ObriNo.UI.Controls.NumericTextBox _sb_lat;
        private Label _labelRow3;
        private ObriNo.UI.Controls.NumericTextBox _nb__lat;
        private Label _labelRow4;
        private CheckBox _inclusion_indicator;

        public EX_GeographicBoundingBoxPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets to 0 and unchecked rather than to an empty state, so GetMetadata right after
        /// Cleanup returns a box with all four bounds at 0.
        /// </summary>
        public void Cleanup()
        {
            _nb__lat.Value = 0.0;
            _wb_long.Value = 0.0;
            _eb_long.Value = 0.0;
            _sb_lat.Value = 0.0;
            _inclusion_indicator.Checked = false;
        }

        public void SetMetadata(EX_GeographicBoundingBox data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // All four copies share one try: if one throws, the error is logged, the bounds after
            // it keep their previous values, and the checkbox below is still set.
            try
            {
                _nb__lat.Value = (double)data.NorthBoundLatitude.Value;
                _wb_long.Value = (double)data.WestBoundLongitude.Value;
                _eb_long.Value = (double)data.EastBoundLongitude.Value;
                _sb_lat.Value = (double)data.SouthBoundLatitude.Value;
            }
            catch (Exception err)
            {
                Logger.Error(err);
            }

            // The flag is converted implicitly to bool here, and GetMetadata wraps it back in a
            // new NapBoolean.
            _inclusion_indicator.Checked = data.ExtentTypeCode;
        }

        public EX_GeographicBoundingBox GetMetadata()
        {
            // The nested initializers set Value on bound objects the constructor already created
            // rather than making new ones. The double-to-decimal cast keeps at most 15 significant
            // digits, so 12.3456789012345678 comes back as 12.3456789012346.
            return new EX_GeographicBoundingBox()
            {
                NorthBoundLatitude = { Value = (decimal)this._nb__lat.Value },
                WestBoundLongitude = { Value = (decimal)this._wb_long.Value },
                EastBoundLongitude = { Value = (decimal)this._eb_long.Value },
                SouthBoundLatitude = { Value = (decimal)this._sb_lat.Value },
                ExtentTypeCode = new NapBoolean(_inclusion_indicator.Checked)
            };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, _labelRow1, _wb_long, Resources.EX_GeographicBoundingBoxPanel__labelWest);
            Gui.InitHelpText(helper, _labelRow2, _eb_long, Resources.EX_GeographicBoundingBoxPanel__labelEast);
            Gui.InitHelpText(helper, _labelRow3, _sb_lat, Resources.EX_GeographicBoundingBoxPanel__labelSouth);
            Gui.InitHelpText(helper, _labelRow4, _nb__lat, Resources.EX_GeographicBoundingBoxPanel__labelNorth);
            Gui.InitHelpText(helper, _inclusion_indicator, Resources.ExtentPanel_inclusion_indicator);
        }

        /// <summary>
        /// Each call adds another subscription to all five controls, and nothing here removes them.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            _nb__lat.ValueChanged += handler.Invoke;
            _wb_long.ValueChanged += handler.Invoke;
            _eb_long.ValueChanged += handler.Invoke;
            _sb_lat.ValueChanged += handler.Invoke;
            _inclusion_indicator.CheckedChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources loads each control's layout and text from resources by the key given, and
        /// the text boxes get ±180 or ±90 limits.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EX_GeographicBoundingBoxPanel));
            this._labelRow1 = new System.Windows.Forms.Label();
            this._wb_long = new ObriNo.UI.Controls.NumericTextBox();
            this._eb_long = new ObriNo.UI.Controls.NumericTextBox();
            this._labelRow2 = new System.Windows.Forms.Label();
            this._sb_lat = new ObriNo.UI.Controls.NumericTextBox();
            this._labelRow3 = new System.Windows.Forms.Label();
            this._nb__lat = new ObriNo.UI.Controls.NumericTextBox();
            this._labelRow4 = new System.Windows.Forms.Label();
            this._inclusion_indicator = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _labelRow1
            // 
            resources.ApplyResources(this._labelRow1, "_labelRow1");
            this._labelRow1.Name = "_labelRow1";
            // 
            // _wb_long
            // 
            resources.ApplyResources(this._wb_long, "_nb__lat");
            this._wb_long.MaxValue = 180D;
            this._wb_long.MinValue = -180D;
            this._wb_long.Name = "_nb__lat";
            this._wb_long.Value = 0D;
            // 
            // _eb_long
            // 
            resources.ApplyResources(this._eb_long, "_eb_long");
            this._eb_long.MaxValue = 180D;
            this._eb_long.MinValue = -180D;
            this._eb_long.Name = "_eb_long";
            this._eb_long.Value = 0D;
            // 
            // _labelRow2
            // 
            resources.ApplyResources(this._labelRow2, "_labelRow2");
            this._labelRow2.Name = "_labelRow2";
            // 
            // _sb_lat
            // 
            resources.ApplyResources(this._sb_lat, "_sb_lat");
            this._sb_lat.MaxValue = 90D;
            this._sb_lat.MinValue = -90D;
            this._sb_lat.Name = "_sb_lat";
            this._sb_lat.Value = 0D;
            // 
            // _labelRow3
            // 
            resources.ApplyResources(this._labelRow3, "_labelRow3");
            this._labelRow3.Name = "_labelRow3";
            // 
            // _nb__lat
            // 
            resources.ApplyResources(this._nb__lat, "_wb_long");
            this._nb__lat.MaxValue = 90D;
            this._nb__lat.MinValue = -90D;
            this._nb__lat.Name = "_wb_long";
            this._nb__lat.Value = 0D;
            // 
            // _labelRow4
            // 
            resources.ApplyResources(this._labelRow4, "_labelRow4");
            this._labelRow4.Name = "_labelRow4";
            // 
            // _inclusion_indicator
            // 
            resources.ApplyResources(this._inclusion_indicator, "_inclusion_indicator");
            this._inclusion_indicator.Name = "_inclusion_indicator";
            this._inclusion_indicator.UseVisualStyleBackColor = true;
            // 
            // BoundingBoxPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._inclusion_indicator);
            this.Controls.Add(this._nb__lat);
            this.Controls.Add(this._labelRow4);
            this.Controls.Add(this._sb_lat);
            this.Controls.Add(this._labelRow3);
            this.Controls.Add(this._eb_long);
            this.Controls.Add(this._labelRow2);
            this.Controls.Add(this._wb_long);
            this.Controls.Add(this._labelRow1);
            this.Name = "BoundingBoxPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
