using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_ImageDescriptionPanel
    {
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_ImageDescriptionPanel));
            this.idImageQualityCode = new Metadata.Standards.NAP.UI.Panels.MD_IdentifierPanel();
            this.idProcessingLevelCode = new Metadata.Standards.NAP.UI.Panels.MD_IdentifierPanel();
            this.gbProcessingLevelCode = new System.Windows.Forms.GroupBox();
            this.gbImageQualityCode = new System.Windows.Forms.GroupBox();
            this.ntbIlluminationElevationAngle = new ObriNo.UI.Controls.NumericTextBox();
            this.ntbCloudCoverPercentage = new ObriNo.UI.Controls.NumericTextBox();
            this.ntbCompressionGenerationQuantity = new ObriNo.UI.Controls.NumericTextBox();
            this.ntbIlluminationAzimuthAngle = new ObriNo.UI.Controls.NumericTextBox();
            this.lblIlluminationElevationAngle = new System.Windows.Forms.Label();
            this.lblIlluminationAzimuthAngle = new System.Windows.Forms.Label();
            this.lblCompressionGenerationQuantity = new System.Windows.Forms.Label();
            this.lblCloudCoverPercentage = new System.Windows.Forms.Label();
            this.cbImagingCondition = new System.Windows.Forms.ComboBox();
            this.lblImagingCondition = new System.Windows.Forms.Label();
            this.chbTriangulationIndicator = new System.Windows.Forms.CheckBox();
            this.chbRadiometricCalibrationDataAvailability = new System.Windows.Forms.CheckBox();
            this.chbCameraCalibrationInformationAvailability = new System.Windows.Forms.CheckBox();
            this.chbFilmDistortionInformationAvailability = new System.Windows.Forms.CheckBox();
            this.chbLensDistortionInformationAvailability = new System.Windows.Forms.CheckBox();
            this.gbProcessingLevelCode.SuspendLayout();
            this.gbImageQualityCode.SuspendLayout();
            this.SuspendLayout();
// 
// tbAttrDescr
// 
            this.tbAttrDescr.Size = new System.Drawing.Size(394, 20);
// 
// cbContentType
// 
            this.cbContentType.Size = new System.Drawing.Size(394, 21);
// 
// mD_RangeDimensionListPanel1
// 
            this.mD_RangeDimensionListPanel1.Location = new System.Drawing.Point(3, 622);
            this.mD_RangeDimensionListPanel1.Metadata = (System.Collections.IEnumerable)resources.GetObject(StringDecryptor.DecodeString("", 57641));
            this.mD_RangeDimensionListPanel1.Size = new System.Drawing.Size(394, 463);
            this.mD_RangeDimensionListPanel1.BeginInitMetadata += new System.EventHandler(this.mD_ImageDescriptionPanel_BeginInitMetadata);
            this.mD_RangeDimensionListPanel1.EndInitMetadata += new System.EventHandler(this.mD_ImageDescriptionPanel_EndInitMetadata);
// 
// idImageQualityCode
// 
            this.idImageQualityCode.AllowAuthority = true;
            this.idImageQualityCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.idImageQualityCode.Location = new System.Drawing.Point(6, 19);
            this.idImageQualityCode.Name = StringDecryptor.DecodeString("", 61933);
            this.idImageQualityCode.Padding = new System.Windows.Forms.Padding(2);
            this.idImageQualityCode.Size = new System.Drawing.Size(382, 82);
            this.idImageQualityCode.TabIndex = 5;
// 
// idProcessingLevelCode
// 
            this.idProcessingLevelCode.AllowAuthority = true;
            this.idProcessingLevelCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.idProcessingLevelCode.Location = new System.Drawing.Point(6, 19);
            this.idProcessingLevelCode.Name = StringDecryptor.DecodeString("", 62710);
            this.idProcessingLevelCode.Padding = new System.Windows.Forms.Padding(2);
            this.idProcessingLevelCode.Size = new System.Drawing.Size(382, 82);
            this.idProcessingLevelCode.TabIndex = 6;
// 
// gbProcessingLevelCode
// 
            this.gbProcessingLevelCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbProcessingLevelCode.Controls.Add(this.idProcessingLevelCode);
            this.gbProcessingLevelCode.Location = new System.Drawing.Point(3, 353);
            this.gbProcessingLevelCode.Name = StringDecryptor.DecodeString("", 63664);
            this.gbProcessingLevelCode.Size = new System.Drawing.Size(394, 109);
            this.gbProcessingLevelCode.TabIndex = 7;
            this.gbProcessingLevelCode.TabStop = false;
            this.gbProcessingLevelCode.Text = StringDecryptor.DecodeString("", 63181);
// 
// gbImageQualityCode
// 
            this.gbImageQualityCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbImageQualityCode.Controls.Add(this.idImageQualityCode);
            this.gbImageQualityCode.Location = new System.Drawing.Point(3, 200);
            this.gbImageQualityCode.Name = StringDecryptor.DecodeString("", 60953);
            this.gbImageQualityCode.Size = new System.Drawing.Size(394, 108);
            this.gbImageQualityCode.TabIndex = 8;
            this.gbImageQualityCode.TabStop = false;
            this.gbImageQualityCode.Text = StringDecryptor.DecodeString("", 63007);
// 
// ntbIlluminationElevationAngle
// 
            this.ntbIlluminationElevationAngle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ntbIlluminationElevationAngle.Location = new System.Drawing.Point(3, 95);
            this.ntbIlluminationElevationAngle.Name = StringDecryptor.DecodeString("", 62803);
            this.ntbIlluminationElevationAngle.Size = new System.Drawing.Size(394, 20);
            this.ntbIlluminationElevationAngle.TabIndex = 13;
            this.ntbIlluminationElevationAngle.Text = StringDecryptor.DecodeString("", 60247);
            this.ntbIlluminationElevationAngle.Value = 0;
// 
// ntbCloudCoverPercentage
// 
            this.ntbCloudCoverPercentage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ntbCloudCoverPercentage.Location = new System.Drawing.Point(3, 327);
            this.ntbCloudCoverPercentage.Name = StringDecryptor.DecodeString("", 60618);
            this.ntbCloudCoverPercentage.Size = new System.Drawing.Size(394, 20);
            this.ntbCloudCoverPercentage.TabIndex = 14;
            this.ntbCloudCoverPercentage.Text = StringDecryptor.DecodeString("", 60247);
            this.ntbCloudCoverPercentage.Value = 0;
// 
// ntbCompressionGenerationQuantity
// 
            this.ntbCompressionGenerationQuantity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ntbCompressionGenerationQuantity.IntegerOnly = true;
            this.ntbCompressionGenerationQuantity.Location = new System.Drawing.Point(3, 481);
            this.ntbCompressionGenerationQuantity.Name = StringDecryptor.DecodeString("", 58840);
            this.ntbCompressionGenerationQuantity.Size = new System.Drawing.Size(394, 20);
            this.ntbCompressionGenerationQuantity.TabIndex = 15;
            this.ntbCompressionGenerationQuantity.Text = StringDecryptor.DecodeString("", 60247);
            this.ntbCompressionGenerationQuantity.Value = 0;
// 
// ntbIlluminationAzimuthAngle
// 
            this.ntbIlluminationAzimuthAngle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ntbIlluminationAzimuthAngle.Location = new System.Drawing.Point(3, 134);
            this.ntbIlluminationAzimuthAngle.Name = StringDecryptor.DecodeString("", 57838);
            this.ntbIlluminationAzimuthAngle.Size = new System.Drawing.Size(394, 20);
            this.ntbIlluminationAzimuthAngle.TabIndex = 16;
            this.ntbIlluminationAzimuthAngle.Text = StringDecryptor.DecodeString("", 60247);
            this.ntbIlluminationAzimuthAngle.Value = 0;
// 
// lblIlluminationElevationAngle
// 
            this.lblIlluminationElevationAngle.AutoSize = true;
            this.lblIlluminationElevationAngle.Location = new System.Drawing.Point(3, 79);
            this.lblIlluminationElevationAngle.Name = StringDecryptor.DecodeString("", 58934);
            this.lblIlluminationElevationAngle.Size = new System.Drawing.Size(139, 13);
            this.lblIlluminationElevationAngle.TabIndex = 17;
            this.lblIlluminationElevationAngle.Text = StringDecryptor.DecodeString("", 60002);
// 
// lblIlluminationAzimuthAngle
// 
            this.lblIlluminationAzimuthAngle.AutoSize = true;
            this.lblIlluminationAzimuthAngle.Location = new System.Drawing.Point(3, 118);
            this.lblIlluminationAzimuthAngle.Name = StringDecryptor.DecodeString("", 63349);
            this.lblIlluminationAzimuthAngle.Size = new System.Drawing.Size(132, 13);
            this.lblIlluminationAzimuthAngle.TabIndex = 18;
            this.lblIlluminationAzimuthAngle.Text = StringDecryptor.DecodeString("", 62917);
// 
// lblCompressionGenerationQuantity
// 
            this.lblCompressionGenerationQuantity.AutoSize = true;
            this.lblCompressionGenerationQuantity.Location = new System.Drawing.Point(3, 465);
            this.lblCompressionGenerationQuantity.Name = StringDecryptor.DecodeString("", 57437);
            this.lblCompressionGenerationQuantity.Size = new System.Drawing.Size(167, 13);
            this.lblCompressionGenerationQuantity.TabIndex = 19;
            this.lblCompressionGenerationQuantity.Text = StringDecryptor.DecodeString("", 61772);
// 
// lblCloudCoverPercentage
// 
            this.lblCloudCoverPercentage.AutoSize = true;
            this.lblCloudCoverPercentage.Location = new System.Drawing.Point(3, 311);
            this.lblCloudCoverPercentage.Name = StringDecryptor.DecodeString("", 58459);
            this.lblCloudCoverPercentage.Size = new System.Drawing.Size(126, 13);
            this.lblCloudCoverPercentage.TabIndex = 20;
            this.lblCloudCoverPercentage.Text = StringDecryptor.DecodeString("", 57658);
// 
// cbImagingCondition
// 
            this.cbImagingCondition.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbImagingCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImagingCondition.FormattingEnabled = true;
            this.cbImagingCondition.Location = new System.Drawing.Point(3, 174);
            this.cbImagingCondition.Name = StringDecryptor.DecodeString("", 60459);
            this.cbImagingCondition.Size = new System.Drawing.Size(394, 21);
            this.cbImagingCondition.TabIndex = 21;
// 
// lblImagingCondition
// 
            this.lblImagingCondition.AutoSize = true;
            this.lblImagingCondition.Location = new System.Drawing.Point(3, 157);
            this.lblImagingCondition.Name = StringDecryptor.DecodeString("", 58120);
            this.lblImagingCondition.Size = new System.Drawing.Size(94, 13);
            this.lblImagingCondition.TabIndex = 22;
            this.lblImagingCondition.Text = StringDecryptor.DecodeString("", 61388);
// 
// chbTriangulationIndicator
// 
            this.chbTriangulationIndicator.AutoSize = true;
            this.chbTriangulationIndicator.Location = new System.Drawing.Point(3, 507);
            this.chbTriangulationIndicator.Name = StringDecryptor.DecodeString("", 57733);
            this.chbTriangulationIndicator.Size = new System.Drawing.Size(131, 17);
            this.chbTriangulationIndicator.TabIndex = 23;
            this.chbTriangulationIndicator.Text = StringDecryptor.DecodeString("", 59090);
            this.chbTriangulationIndicator.UseVisualStyleBackColor = true;
// 
// chbRadiometricCalibrationDataAvailability
// 
            this.chbRadiometricCalibrationDataAvailability.AutoSize = true;
            this.chbRadiometricCalibrationDataAvailability.Location = new System.Drawing.Point(3, 530);
            this.chbRadiometricCalibrationDataAvailability.Name = StringDecryptor.DecodeString("", 58084);
            this.chbRadiometricCalibrationDataAvailability.Size = new System.Drawing.Size(212, 17);
            this.chbRadiometricCalibrationDataAvailability.TabIndex = 24;
            this.chbRadiometricCalibrationDataAvailability.Text = StringDecryptor.DecodeString("", 61404);
            this.chbRadiometricCalibrationDataAvailability.UseVisualStyleBackColor = true;
// 
// chbCameraCalibrationInformationAvailability
// 
            this.chbCameraCalibrationInformationAvailability.AutoSize = true;
            this.chbCameraCalibrationInformationAvailability.Location = new System.Drawing.Point(3, 553);
            this.chbCameraCalibrationInformationAvailability.Name = StringDecryptor.DecodeString("", 63230);
            this.chbCameraCalibrationInformationAvailability.Size = new System.Drawing.Size(221, 17);
            this.chbCameraCalibrationInformationAvailability.TabIndex = 25;
            this.chbCameraCalibrationInformationAvailability.Text = StringDecryptor.DecodeString("", 58137);
            this.chbCameraCalibrationInformationAvailability.UseVisualStyleBackColor = true;
// 
// chbFilmDistortionInformationAvailability
// 
            this.chbFilmDistortionInformationAvailability.AutoSize = true;
            this.chbFilmDistortionInformationAvailability.Location = new System.Drawing.Point(3, 576);
            this.chbFilmDistortionInformationAvailability.Name = StringDecryptor.DecodeString("", 57663);
            this.chbFilmDistortionInformationAvailability.Size = new System.Drawing.Size(198, 17);
            this.chbFilmDistortionInformationAvailability.TabIndex = 26;
            this.chbFilmDistortionInformationAvailability.Text = StringDecryptor.DecodeString("", 61874);
            this.chbFilmDistortionInformationAvailability.UseVisualStyleBackColor = true;
// 
// chbLensDistortionInformationAvailability
// 
            this.chbLensDistortionInformationAvailability.AutoSize = true;
            this.chbLensDistortionInformationAvailability.Location = new System.Drawing.Point(3, 599);
            this.chbLensDistortionInformationAvailability.Name = StringDecryptor.DecodeString("", 59466);
            this.chbLensDistortionInformationAvailability.Size = new System.Drawing.Size(203, 17);
            this.chbLensDistortionInformationAvailability.TabIndex = 27;
            this.chbLensDistortionInformationAvailability.Text = StringDecryptor.DecodeString("", 62948);
            this.chbLensDistortionInformationAvailability.UseVisualStyleBackColor = true;
// 
// MD_ImageDescriptionPanel
// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.ntbCompressionGenerationQuantity);
            this.Controls.Add(this.ntbCloudCoverPercentage);
            this.Controls.Add(this.ntbIlluminationAzimuthAngle);
            this.Controls.Add(this.ntbIlluminationElevationAngle);
            this.Controls.Add(this.cbImagingCondition);
            this.Controls.Add(this.chbLensDistortionInformationAvailability);
            this.Controls.Add(this.chbFilmDistortionInformationAvailability);
            this.Controls.Add(this.chbCameraCalibrationInformationAvailability);
            this.Controls.Add(this.chbRadiometricCalibrationDataAvailability);
            this.Controls.Add(this.chbTriangulationIndicator);
            this.Controls.Add(this.gbImageQualityCode);
            this.Controls.Add(this.gbProcessingLevelCode);
            this.Controls.Add(this.lblImagingCondition);
            this.Controls.Add(this.lblIlluminationElevationAngle);
            this.Controls.Add(this.lblIlluminationAzimuthAngle);
            this.Controls.Add(this.lblCloudCoverPercentage);
            this.Controls.Add(this.lblCompressionGenerationQuantity);
            this.Name = StringDecryptor.DecodeString("", 61946);
            this.Size = new System.Drawing.Size(400, 1089);
            this.Controls.SetChildIndex(this.lblCompressionGenerationQuantity, 0);
            this.Controls.SetChildIndex(this.lblCloudCoverPercentage, 0);
            this.Controls.SetChildIndex(this.lblIlluminationAzimuthAngle, 0);
            this.Controls.SetChildIndex(this.lblIlluminationElevationAngle, 0);
            this.Controls.SetChildIndex(this.lblImagingCondition, 0);
            this.Controls.SetChildIndex(this.gbProcessingLevelCode, 0);
            this.Controls.SetChildIndex(this.gbImageQualityCode, 0);
            this.Controls.SetChildIndex(this.mD_RangeDimensionListPanel1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.tbAttrDescr, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cbContentType, 0);
            this.Controls.SetChildIndex(this.chbTriangulationIndicator, 0);
            this.Controls.SetChildIndex(this.chbRadiometricCalibrationDataAvailability, 0);
            this.Controls.SetChildIndex(this.chbCameraCalibrationInformationAvailability, 0);
            this.Controls.SetChildIndex(this.chbFilmDistortionInformationAvailability, 0);
            this.Controls.SetChildIndex(this.chbLensDistortionInformationAvailability, 0);
            this.Controls.SetChildIndex(this.cbImagingCondition, 0);
            this.Controls.SetChildIndex(this.ntbIlluminationElevationAngle, 0);
            this.Controls.SetChildIndex(this.ntbIlluminationAzimuthAngle, 0);
            this.Controls.SetChildIndex(this.ntbCloudCoverPercentage, 0);
            this.Controls.SetChildIndex(this.ntbCompressionGenerationQuantity, 0);
            this.gbProcessingLevelCode.ResumeLayout(false);
            this.gbImageQualityCode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private MD_IdentifierPanel idImageQualityCode;
        private MD_IdentifierPanel idProcessingLevelCode;
        private System.Windows.Forms.GroupBox gbProcessingLevelCode;
        private System.Windows.Forms.GroupBox gbImageQualityCode;
        private ObriNo.UI.Controls.NumericTextBox ntbIlluminationElevationAngle;
        private ObriNo.UI.Controls.NumericTextBox ntbCloudCoverPercentage;
        private ObriNo.UI.Controls.NumericTextBox ntbCompressionGenerationQuantity;
        private ObriNo.UI.Controls.NumericTextBox ntbIlluminationAzimuthAngle;
        private System.Windows.Forms.Label lblIlluminationElevationAngle;
        private System.Windows.Forms.Label lblIlluminationAzimuthAngle;
        private System.Windows.Forms.Label lblCompressionGenerationQuantity;
        private System.Windows.Forms.Label lblCloudCoverPercentage;
        private System.Windows.Forms.ComboBox cbImagingCondition;
        private System.Windows.Forms.Label lblImagingCondition;
        private System.Windows.Forms.CheckBox chbTriangulationIndicator;
        private System.Windows.Forms.CheckBox chbRadiometricCalibrationDataAvailability;
        private System.Windows.Forms.CheckBox chbCameraCalibrationInformationAvailability;
        private System.Windows.Forms.CheckBox chbFilmDistortionInformationAvailability;
        private System.Windows.Forms.CheckBox chbLensDistortionInformationAvailability;

    }
}
