/*
 * Extends the coverage description with image details: imaging condition, quality and processing
 * level identifiers, illumination angles, cloud cover, compression generation count, and flags for
 * triangulation and for calibration or distortion data. It inherits the attribute description,
 * content type and range dimension list from MD_CoverageDescription. It adds no constructor, so
 * every new field keeps its type default until set.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_ImageDescription (inhoud.md)
    /// </summary>
    [System.Serializable]
    public class MD_ImageDescription : MD_CoverageDescription
    {
        private Standards.NAP.General.MD_ImagingConditionCode _imagingCondition;
        /// <summary>
        /// Quality and processing level are set through MD_Identifier objects, unlike
        /// ImagingCondition, which uses a General code type.
        /// </summary>
        private MD_Identifier _imageQualityCode;
        private MD_Identifier _processingLevelCode;
        /// <summary>
        /// Angles and cloud cover are NapReal values stored without range checks, so a cloud cover
        /// of 150 would be kept as given.
        /// </summary>
        private NapReal _illuminationElevationAngle;
        private NapReal _illuminationAzimuthAngle;
        private NapReal _cloudCoverPercentage;
        private NapInteger _compressionGenerationQuantity;
        /// <summary>
        /// Each NapBoolean field from here down records one indicator or availability value,
        /// independent of the others.
        /// </summary>
        private NapBoolean _triangulationIndicator;
        private NapBoolean _radiometricCalibrationDataAvailability;
        private NapBoolean _cameraCalibrationInformationAvailability;
        private NapBoolean _filmDistortionInformationAvailability;
        private NapBoolean _lensDistortionInformationAvailability;


        public NapReal IlluminationElevationAngle { get { return _illuminationElevationAngle; } set { _illuminationElevationAngle = value; } }
        public NapReal IlluminationAzimuthAngle { get { return _illuminationAzimuthAngle; } set { _illuminationAzimuthAngle = value; } }
        public General.MD_ImagingConditionCode ImagingCondition { get { return _imagingCondition; } set { _imagingCondition = value; } }
        public MD_Identifier ImageQualityCode { get { return _imageQualityCode; } set { _imageQualityCode = value; } }
        public NapReal CloudCoverPercentage { get { return _cloudCoverPercentage; } set { _cloudCoverPercentage = value; } }
        public MD_Identifier ProcessingLevelCode { get { return _processingLevelCode; } set { _processingLevelCode = value; } }
        public NapInteger CompressionGenerationQuantity { get { return _compressionGenerationQuantity; } set { _compressionGenerationQuantity = value; } }
        public NapBoolean TriangulationIndicator { get { return _triangulationIndicator; } set { _triangulationIndicator = value; } }
        public NapBoolean RadiometricCalibrationDataAvailability { get { return _radiometricCalibrationDataAvailability; } set { _radiometricCalibrationDataAvailability = value; } }
        public NapBoolean CameraCalibrationInformationAvailability { get { return _cameraCalibrationInformationAvailability; } set { _cameraCalibrationInformationAvailability = value; } }
        public NapBoolean FilmDistortionInformationAvailability { get { return _filmDistortionInformationAvailability; } set { _filmDistortionInformationAvailability = value; } }
        public NapBoolean LensDistortionInformationAvailability { get { return _lensDistortionInformationAvailability; } set { _lensDistortionInformationAvailability = value; } }
    }
}
