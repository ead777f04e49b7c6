/*
 * Edits an image description in a WinForms panel built on the coverage description panel. It adds
 * illumination angles, imaging condition, image quality and processing level identifiers, cloud
 * cover, a compression count and five availability check boxes. EditMetadata lets the base fill
 * the shared fields, then copies the image fields into these controls. GetMetadata goes the other
 * way, building a new AL.MD_ImageDescription from the current control values, including the base
 * controls. SubscribeToChangeData hooks one handler to every added control, and the range
 * dimension list's begin and end init events are raised again as this panel's own.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.General;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>Content information for image.</summary>
    public partial class MD_ImageDescriptionPanel : MD_CoverageDescriptionPanel
    {
        public MD_ImageDescriptionPanel()
        {
            InitializeComponent();
            // Fills the imaging condition drop-down with code entries named through GetName. This
            // must run after InitializeComponent creates the combo and before ClearEditor, whose
            // SelectedIndex = 0 needs at least one item.
            ComboBoxItem<MD_ImagingConditionCode.Codes>.FillComboBox(cbImagingCondition, MD_ImagingConditionCode.GetName);
        }

        #region Implementation of IMetadataPanel

        public override void EditMetadataObject(object md)
        {
            // Callers must pass an AL.MD_ImageDescription, because the as cast turns any other
            // type into null.
            EditMetadata(md as AL.MD_ImageDescription);
        }

        public override object GetMetadataObject()
        {
            // Returns a newly built object, not the one given to EditMetadataObject, so edits
            // reach the caller only through this return value.
            return GetMetadata();
        }

        #endregion

        #region MEthods

        public override void ClearEditor()
        {
            // The base resets its own controls first; the lines below reset only the controls this
            // panel adds, to 0, unchecked or cleaned up.
            base.ClearEditor();

            ntbIlluminationElevationAngle.Value = 0;
            ntbIlluminationAzimuthAngle.Value = 0;
            // Selects the first code instead of clearing the selection, so the cast of
            // SelectedItem in GetMetadata has an item to read.
            cbImagingCondition.SelectedIndex = 0;
            idImageQualityCode.Cleanup();
            ntbCloudCoverPercentage.Value = 0;
            idProcessingLevelCode.Cleanup();
            ntbCompressionGenerationQuantity.Value = 0;
            chbTriangulationIndicator.Checked = false;
            chbRadiometricCalibrationDataAvailability.Checked = false;
            chbCameraCalibrationInformationAvailability.Checked = false;
            chbFilmDistortionInformationAvailability.Checked = false;
            chbLensDistortionInformationAvailability.Checked = false;
        }

        /// <summary>Load metadata object into editor.</summary>
        /// <param name="data">Metadata object.</param>
        public void EditMetadata(AL.MD_ImageDescription data)
        {
            // The base overload handles the coverage fields before the image fields below are
            // copied.
            base.EditMetadata(data);
            ntbIlluminationElevationAngle.Value = (float)data.IlluminationElevationAngle;
            ntbIlluminationAzimuthAngle.Value = (float)data.IlluminationAzimuthAngle;
            // Selects by building a new ComboBoxItem for the stored code, so the match depends on
            // ComboBoxItem equality, not on reference identity.
            cbImagingCondition.SelectedItem = new ComboBoxItem<MD_ImagingConditionCode.Codes>(data.ImagingCondition.Code);
            idImageQualityCode.SetMetadata(data.ImageQualityCode);
            ntbCloudCoverPercentage.Value = (float)data.CloudCoverPercentage;
            idProcessingLevelCode.SetMetadata(data.ProcessingLevelCode);
            ntbCompressionGenerationQuantity.Value = (int)data.CompressionGenerationQuantity;
            chbTriangulationIndicator.Checked = (bool)data.TriangulationIndicator;
            chbRadiometricCalibrationDataAvailability.Checked = (bool)data.RadiometricCalibrationDataAvailability;
            chbCameraCalibrationInformationAvailability.Checked = (bool)data.CameraCalibrationInformationAvailability;
            chbFilmDistortionInformationAvailability.Checked = (bool)data.FilmDistortionInformationAvailability;
            chbLensDistortionInformationAvailability.Checked = (bool)data.LensDistortionInformationAvailability;
        }

        /// <summary>Subscribe handler to editor-change events.</summary>
        /// <param name="handler">The event-handler.</param>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            // The same handler goes to every control, and the two identifier panels are given it
            // to subscribe themselves.
            base.SubscribeToChangeData(handler);
            ntbIlluminationElevationAngle.TextChanged += handler;
            ntbIlluminationAzimuthAngle.TextChanged += handler;
            cbImagingCondition.SelectedIndexChanged += handler;
            idImageQualityCode.SubscribeToChangeData(handler);
            ntbCloudCoverPercentage.TextChanged += handler;
            idProcessingLevelCode.SubscribeToChangeData(handler);
            ntbCompressionGenerationQuantity.TextChanged += handler;
            chbTriangulationIndicator.CheckedChanged += handler;
            chbRadiometricCalibrationDataAvailability.CheckedChanged += handler;
            chbCameraCalibrationInformationAvailability.CheckedChanged += handler;
            chbFilmDistortionInformationAvailability.CheckedChanged += handler;
            chbLensDistortionInformationAvailability.CheckedChanged += handler;
        }

        public AL.MD_ImageDescription GetMetadata()
        {
            var data = new AL.MD_ImageDescription();

            // Reads the inherited controls tbAttrDescr, cbContentType and the range dimension list
            // directly rather than calling a base builder.
            var s = tbAttrDescr.Text;
            data.AttributeDescription = s;
            data.ContentType = new MD_CoverageContentTypeCode(((ComboBoxItem<MD_CoverageContentTypeCode.Codes>)cbContentType.SelectedItem).Value);
            // Adds each range dimension object from the list panel as is into the new object's
            // Dimension collection.
            foreach (AL.MD_RangeDimension md in mD_RangeDimensionListPanel1.Metadata)
                data.Dimension.Add(md);
            // Wraps each control value in an AL.NapReal, NapInteger or NapBoolean. For example,
            // after ClearEditor this yields an elevation of NapReal(0f) and NapBoolean(false) for
            // every check box.
            data.IlluminationElevationAngle = new AL.NapReal((float)ntbIlluminationElevationAngle.Value);
            data.IlluminationAzimuthAngle = new AL.NapReal((float)ntbIlluminationAzimuthAngle.Value);
            data.ImagingCondition = new MD_ImagingConditionCode(((ComboBoxItem<MD_ImagingConditionCode.Codes>)cbImagingCondition.SelectedItem).Value);
            data.ImageQualityCode = idImageQualityCode.GetMetadata();
            data.CloudCoverPercentage = new AL.NapReal((float)ntbCloudCoverPercentage.Value);
            data.ProcessingLevelCode = idProcessingLevelCode.GetMetadata();
            data.CompressionGenerationQuantity = new AL.NapInteger((int)ntbCompressionGenerationQuantity.Value);
            data.TriangulationIndicator = new AL.NapBoolean(chbTriangulationIndicator.Checked);
            data.RadiometricCalibrationDataAvailability = new AL.NapBoolean(chbRadiometricCalibrationDataAvailability.Checked);
            data.CameraCalibrationInformationAvailability = new AL.NapBoolean(chbCameraCalibrationInformationAvailability.Checked);
            data.FilmDistortionInformationAvailability = new AL.NapBoolean(chbFilmDistortionInformationAvailability.Checked);
            data.LensDistortionInformationAvailability = new AL.NapBoolean(chbLensDistortionInformationAvailability.Checked);

            return data;
        }

        #endregion

        #region Event-handlers

        /// <summary>
        /// Lets listeners of this panel see when the inner range dimension list starts loading its
        /// metadata.
        /// </summary>
        void mD_ImageDescriptionPanel_BeginInitMetadata(object sender, EventArgs e)
        {
            RaiseBeginInitMetadata();
        }

        /// <summary>
        /// Pairs with the begin handler above, signalling that the inner list has finished loading.
        /// </summary>
        void mD_ImageDescriptionPanel_EndInitMetadata(object sender, EventArgs e)
        {
            RaiseEndInitMetadata();
        }

        #endregion
    }
}
