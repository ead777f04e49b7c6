/*
 * Editor panel for Oblique Mercator projection parameters: the scale factor, latitude of origin,
 * and false easting and northing, plus one of two ways to define the oblique line, either an
 * azimuth angle and point or two latitude/longitude points. The radio buttons choose the method,
 * and OnOptionChanged shows only the fields for that method. SetMetadata copies an ObqmercData
 * into the text boxes and checks the matching radio button. GetMetadata builds a new ObqmercData
 * from the boxes, filling only the branch of the selected method. SubscribeToChangeData and
 * InitHelpProvider attach a caller's change handler and help texts to the same controls.
 */
using System;
using System.Windows.Forms;

using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    using Properties = Metadata.Standards.FGDC.Properties;
    /// <summary>
    /// Oblique Mercator panel
    /// </summary>
    public class ObqmercPanel : EncodingPanelBase
    {
        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton azimuthRadioButton;
        private System.Windows.Forms.RadioButton pointsRadioButton;
        private System.Windows.Forms.TextBox falseNorthingTextBox;
        private System.Windows.Forms.Label falseNorthingLabel;
        private System.Windows.Forms.TextBox falseEastingTextBox;
        private System.Windows.Forms.Label falseEastingLabel;
        private System.Windows.Forms.TextBox latitudeOriginTextBox;
        private System.Windows.Forms.Label latitudeOriginLabel;
        private System.Windows.Forms.TextBox scaleFactorTextBox;
        private System.Windows.Forms.Label scaleFactorLabel;
        private System.Windows.Forms.TextBox azimuthPointTextBox;
        private System.Windows.Forms.Label azimuthPointLabel;
        private System.Windows.Forms.TextBox azimuthAngleTextBox;
        private System.Windows.Forms.Label azimuthAngleLabel;
        private System.Windows.Forms.TextBox longitude1TextBox;
        private System.Windows.Forms.Label longitude1Label;
        private System.Windows.Forms.TextBox latitude1TextBox;
        private System.Windows.Forms.Label latitude1Label;
        private System.Windows.Forms.TextBox longitude2TextBox;
        private System.Windows.Forms.Label longitude2Label;
        private System.Windows.Forms.TextBox latitude2TextBox;
        private System.Windows.Forms.Label latitude2Label;

        /// <summary>
        /// Creates every control and applies its text and layout from the panel's resources, using
        /// the resource key that also becomes the control's Name. Both radio buttons share
        /// OnOptionChanged, so either one switching updates field visibility. Layout is suspended
        /// until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ObqmercPanel));
            azimuthRadioButton = new System.Windows.Forms.RadioButton();
            pointsRadioButton = new System.Windows.Forms.RadioButton();
            falseNorthingTextBox = new System.Windows.Forms.TextBox();
            falseNorthingLabel = new System.Windows.Forms.Label();
            falseEastingTextBox = new System.Windows.Forms.TextBox();
            falseEastingLabel = new System.Windows.Forms.Label();
            latitudeOriginTextBox = new System.Windows.Forms.TextBox();
            latitudeOriginLabel = new System.Windows.Forms.Label();
            scaleFactorTextBox = new System.Windows.Forms.TextBox();
            scaleFactorLabel = new System.Windows.Forms.Label();
            azimuthPointTextBox = new System.Windows.Forms.TextBox();
            azimuthPointLabel = new System.Windows.Forms.Label();
            azimuthAngleTextBox = new System.Windows.Forms.TextBox();
            azimuthAngleLabel = new System.Windows.Forms.Label();
            longitude1TextBox = new System.Windows.Forms.TextBox();
            longitude1Label = new System.Windows.Forms.Label();
            latitude1TextBox = new System.Windows.Forms.TextBox();
            latitude1Label = new System.Windows.Forms.Label();
            longitude2TextBox = new System.Windows.Forms.TextBox();
            longitude2Label = new System.Windows.Forms.Label();
            latitude2TextBox = new System.Windows.Forms.TextBox();
            latitude2Label = new System.Windows.Forms.Label();
            SuspendLayout();
            resources.ApplyResources(azimuthRadioButton, "rd_azimuth");
            azimuthRadioButton.Name = "rd_azimuth";
            azimuthRadioButton.UseVisualStyleBackColor = true;
            azimuthRadioButton.CheckedChanged += new System.EventHandler(OnOptionChanged);
            resources.ApplyResources(pointsRadioButton, "rd_points");
            pointsRadioButton.Name = "rd_points";
            pointsRadioButton.UseVisualStyleBackColor = true;
            pointsRadioButton.CheckedChanged += new System.EventHandler(OnOptionChanged);
            resources.ApplyResources(falseNorthingTextBox, "TextBox_fnorth");
            falseNorthingTextBox.Name = "TextBox_fnorth";
            resources.ApplyResources(falseNorthingLabel, "lb_fnorth");
            falseNorthingLabel.Name = "lb_fnorth";
            resources.ApplyResources(falseEastingTextBox, "TextBox_feast");
            falseEastingTextBox.Name = "TextBox_feast";
            resources.ApplyResources(falseEastingLabel, "lb_feast");
            falseEastingLabel.Name = "lb_feast";
            resources.ApplyResources(latitudeOriginTextBox, "TextBox_latprjo");
            latitudeOriginTextBox.Name = "TextBox_latprjo";
            resources.ApplyResources(latitudeOriginLabel, "lb_latprjo");
            latitudeOriginLabel.Name = "lb_latprjo";
            resources.ApplyResources(scaleFactorTextBox, "TextBox_sfctrlin");
            scaleFactorTextBox.Name = "TextBox_sfctrlin";
            resources.ApplyResources(scaleFactorLabel, "lbl_sfctrlin");
            scaleFactorLabel.Name = "lbl_sfctrlin";
            resources.ApplyResources(azimuthPointTextBox, "TextBox_azimptl");
            azimuthPointTextBox.Name = "TextBox_azimptl";
            resources.ApplyResources(azimuthPointLabel, "lb_azimptl");
            azimuthPointLabel.Name = "lb_azimptl";
            resources.ApplyResources(azimuthAngleTextBox, "TextBox_azimangl");
            azimuthAngleTextBox.Name = "TextBox_azimangl";
            resources.ApplyResources(azimuthAngleLabel, "lb_azimangl");
            azimuthAngleLabel.Name = "lb_azimangl";
            resources.ApplyResources(longitude1TextBox, "TextBox_obqllong1");
            longitude1TextBox.Name = "TextBox_obqllong1";
            resources.ApplyResources(longitude1Label, "Label9");
            longitude1Label.Name = "Label9";
            resources.ApplyResources(latitude1TextBox, "TextBox_obqllat1");
            latitude1TextBox.Name = "TextBox_obqllat1";
            resources.ApplyResources(latitude1Label, "Label22");
            latitude1Label.Name = "Label22";
            resources.ApplyResources(longitude2TextBox, "TextBox_obqllong2");
            longitude2TextBox.Name = "TextBox_obqllong2";
            resources.ApplyResources(longitude2Label, "Label1");
            longitude2Label.Name = "Label1";
            resources.ApplyResources(latitude2TextBox, "TextBox_obqllat2");
            latitude2TextBox.Name = "TextBox_obqllat2";
            resources.ApplyResources(latitude2Label, "Label3");
            latitude2Label.Name = "Label3";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(longitude2TextBox);
            Controls.Add(longitude2Label);
            Controls.Add(latitude2TextBox);
            Controls.Add(latitude2Label);
            Controls.Add(longitude1TextBox);
            Controls.Add(longitude1Label);
            Controls.Add(latitude1TextBox);
            Controls.Add(latitude1Label);
            Controls.Add(azimuthPointTextBox);
            Controls.Add(azimuthPointLabel);
            Controls.Add(azimuthAngleTextBox);
            Controls.Add(azimuthAngleLabel);
            Controls.Add(falseNorthingTextBox);
            Controls.Add(falseNorthingLabel);
            Controls.Add(falseEastingTextBox);
            Controls.Add(falseEastingLabel);
            Controls.Add(latitudeOriginTextBox);
            Controls.Add(latitudeOriginLabel);
            Controls.Add(scaleFactorTextBox);
            Controls.Add(scaleFactorLabel);
            Controls.Add(pointsRadioButton);
            Controls.Add(azimuthRadioButton);
            Name = "ObqmercPanel";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        public ObqmercPanel()
        {
            InitializeComponent();
            // Checking the button raises CheckedChanged, so OnOptionChanged runs now and hides the
            // point fields. A new panel therefore starts in azimuth mode with only the azimuth
            // inputs visible.
            azimuthRadioButton.Checked = true;
        }

        #region Methods

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">Must be ObqmercData</param>
        public override void SetMetadata(object data)
        {
            // Any object that is not an ObqmercData, including null, becomes null here, and the
            // typed overload then leaves the panel unchanged.
            SetMetadata(data as ObqmercData);
        }

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">Obqmerc data which will be set</param>
        public void SetMetadata(ObqmercData data)
        {
            if (data == null)
                return;
            scaleFactorTextBox.Text = data.Sfctrlin;
            latitudeOriginTextBox.Text = data.Latprjo;
            falseEastingTextBox.Text = data.Feast;
            falseNorthingTextBox.Text = data.Fnorth;
            // When both flags are set, azimuth wins and the return skips the point fields. When
            // neither is set, the radio buttons and method fields keep what they already showed.
            // Boxes of the unselected method are not cleared, so earlier values stay in the hidden
            // fields.
            if (data.IsObliqueLineAzimuth)
            {
                azimuthRadioButton.Checked = true;

                azimuthAngleTextBox.Text = data.ObliqueLineAzimuth.Azimangl;
                azimuthPointTextBox.Text = data.ObliqueLineAzimuth.Azimptl;

                return;
            }
            if (data.IsObliqueLinePoint)
            {
                pointsRadioButton.Checked = true;

                latitude1TextBox.Text = data.ObliqueLinePoint.Obqllat1;
                latitude2TextBox.Text = data.ObliqueLinePoint.Obqllat2;
                longitude1TextBox.Text = data.ObliqueLinePoint.Obqllong1;
                longitude2TextBox.Text = data.ObliqueLinePoint.Obqllong2;
            }
        }

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <returns>ObqmercData</returns>
        public override object GetMetadata()
        {
            // Each call returns a fresh object built only from the current control text. Nothing
            // is validated or parsed, so empty boxes give empty strings.
            var data = new ObqmercData
            {
                Sfctrlin = scaleFactorTextBox.Text,
                Latprjo = latitudeOriginTextBox.Text
            };
            data.Feast = falseEastingTextBox.Text;
            data.Fnorth = falseNorthingTextBox.Text;
            // Points are chosen whenever azimuth is unchecked, so exactly one of the two flags is
            // set on the result. Only that branch's values are copied, and hidden fields of the
            // other method are dropped.
            if (azimuthRadioButton.Checked)
            {
                data.IsObliqueLineAzimuth = true;

                data.ObliqueLineAzimuth.Azimangl = azimuthAngleTextBox.Text;
                data.ObliqueLineAzimuth.Azimptl = azimuthPointTextBox.Text;
            }
            else
            {
                data.IsObliqueLinePoint = true;

                data.ObliqueLinePoint.Obqllat1 = latitude1TextBox.Text;
                data.ObliqueLinePoint.Obqllat2 = latitude2TextBox.Text;
                data.ObliqueLinePoint.Obqllong1 = longitude1TextBox.Text;
                data.ObliqueLinePoint.Obqllong2 = longitude2TextBox.Text;
            }
            return data;
        }

        #endregion

        #region Help initialization

        /// <summary>
        /// Initializes desired help provider.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Unlike SetMetadata, a missing argument here is an error rather than a no-op.
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, scaleFactorLabel, scaleFactorTextBox, Properties.Resources.ResourceText61683);
            Gui.InitHelpText(helper, latitudeOriginLabel, latitudeOriginTextBox, Properties.Resources.LocalizedText50);
            Gui.InitHelpText(helper, falseEastingLabel, falseEastingTextBox, Properties.Resources.LocalizedText51);
            Gui.InitHelpText(helper, falseNorthingLabel, falseNorthingTextBox, Properties.Resources.LocalizedText52);
            // The cast to Control selects the overload that takes a single control and its text,
            // since a radio button has no separate label.
            Gui.InitHelpText(helper, (Control)pointsRadioButton, Properties.Resources.ResourceText60470);
            // Both latitude fields use the same help text, as do the two longitude fields below.
            Gui.InitHelpText(helper, latitude1Label, latitude1TextBox, Properties.Resources.ResourceText59998);
            Gui.InitHelpText(helper, latitude2Label, latitude2TextBox, Properties.Resources.ResourceText59998);
            Gui.InitHelpText(helper, longitude1Label, longitude1TextBox, Properties.Resources.ResourceText61514);
            Gui.InitHelpText(helper, longitude1Label, longitude2TextBox, Properties.Resources.ResourceText61514);
            Gui.InitHelpText(helper, (Control)azimuthRadioButton, Properties.Resources.ResourceText57898);
            Gui.InitHelpText(helper, azimuthAngleLabel, azimuthAngleTextBox, Properties.Resources.ResourceText62270);
            Gui.InitHelpText(helper, azimuthPointLabel, azimuthPointTextBox, Properties.Resources.ResourceText57734);
        }

        #endregion

        #region Change events subscribing

        /// <summary>
        /// Attaches the handler to every input so any edit is reported. Switching methods raises
        /// CheckedChanged on both radio buttons, one turning on and one off, so the handler runs
        /// twice per switch. A later SetMetadata call also raises it once for each text box whose
        /// text changes.
        /// </summary>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            scaleFactorTextBox.TextChanged += handler;
            latitudeOriginTextBox.TextChanged += handler;
            falseEastingTextBox.TextChanged += handler;
            falseNorthingTextBox.TextChanged += handler;

            azimuthRadioButton.CheckedChanged += handler;
            pointsRadioButton.CheckedChanged += handler;

            azimuthAngleTextBox.TextChanged += handler;
            azimuthPointTextBox.TextChanged += handler;

            latitude1TextBox.TextChanged += handler;
            latitude2TextBox.TextChanged += handler;
            longitude1TextBox.TextChanged += handler;
            longitude2TextBox.TextChanged += handler;
        }

        #endregion

        #region Events handling

        private void OnOptionChanged(object sender, EventArgs e)
        {
            // The labels and text boxes of each method are shown or hidden together. Hidden boxes
            // keep their text, so switching back restores what was typed.
            bool pointMethod = pointsRadioButton.Checked;
            if (pointMethod)
            {
                latitude1TextBox.Visible = longitude1TextBox.Visible = latitude2TextBox.Visible = longitude2TextBox.Visible = true;

                longitude2Label.Visible = longitude1Label.Visible = latitude2Label.Visible = latitude1Label.Visible = true;

                azimuthPointTextBox.Visible = azimuthAngleTextBox.Visible = azimuthPointLabel.Visible = azimuthAngleLabel.Visible = false;
            }
            else
            {
                latitude1TextBox.Visible = longitude1TextBox.Visible = latitude2TextBox.Visible = longitude2TextBox.Visible = false;

                longitude2Label.Visible = longitude1Label.Visible = latitude2Label.Visible = latitude1Label.Visible = false;
                
                azimuthPointTextBox.Visible = azimuthAngleTextBox.Visible = azimuthPointLabel.Visible = azimuthAngleLabel.Visible = true; 
            }
        }
        #endregion

        #region Disposing

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization, and only when it exists.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
