using System.Xml.Serialization;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Plain option holder for one extraction run. Every property is a direct field accessor with
    /// no validation, so any combination of values can be stored and checks belong to the code that
    /// reads them.
    /// </summary>
    public class ConfigParams
    {
        #region Instance Fields

        private bool _addDataToCurrentMap;

        private SoldeVik.Utils.AL.GxTableType _outputFormat;
        private SoldeVik.Utils.Configurator.Configs.CreateSpatialIndexType _createSpatialIndex;
        private SoldeVik.Utils.Configurator.Configs.ExtractionAreaType _extractionArea;
        private SoldeVik.Utils.Configurator.Configs.ExtractionSourceType _extractionSource;
        private bool _isClipFeatures;
        private bool _isDropEmptyLayers;
        private bool _isProjectOutputData;
        /// <summary>
        /// Only an interface reference is held, so the same spatial reference object is shared with
        /// whoever set it.
        /// </summary>
        private ISpatialReference _outputSpatialReference;
        private bool _silentExtraction;
        private bool _showSummaryPage;
        private bool _writeDomainDescription;

        #endregion

        #region Public Properties

        /// <summary>
                    /// Gets or sets a value indicating whether to add extracted datasets to current map.
        /// </summary>
        public bool AddDataToCurrentMap
        {
            get { return this._addDataToCurrentMap; }
            set { this._addDataToCurrentMap = value; }
        }

        /// <summary>
                    /// Gets or sets a type of output dataset.
        /// </summary>
        public SoldeVik.Utils.AL.GxTableType OutputFormat
        {
            get { return this._outputFormat; }
            set { this._outputFormat = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether to create spatial index on shapefiles features.
        /// </summary>
        public SoldeVik.Utils.Configurator.Configs.CreateSpatialIndexType CreateSpatialIndex
        {
            get { return this._createSpatialIndex; }
            set { this._createSpatialIndex = value; }
        }

        /// <summary>
                    /// Gets or sets how map should be extracted: all map or only visible part.
        /// </summary>
        public SoldeVik.Utils.Configurator.Configs.ExtractionAreaType ExtractionArea
        {
            get { return this._extractionArea; }
            set { this._extractionArea = value; }
        }

        /// <summary>
                    /// Gets or sets extraction source: from map document or mxd file.
        /// </summary>
        /// <value>The extraction source.</value>
        public SoldeVik.Utils.Configurator.Configs.ExtractionSourceType ExtractionSource
        {
            get { return this._extractionSource; }
            set { this._extractionSource = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether features should be clipped to visible map area
        /// </summary>
        /// <value><c>true</c> if clip features; otherwise, <c>false</c>.</value>
        public bool IsClipFeatures
        {
            get { return this._isClipFeatures; }
            set { this._isClipFeatures = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether empty layers should be dropped
        /// </summary>
        /// <value><c>true</c> if drop empty layers; otherwise, <c>false</c>.</value>
        public bool IsDropEmptyLayers
        {
            get { return this._isDropEmptyLayers; }
            set { this._isDropEmptyLayers = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether extracted layers should be projected
        /// </summary>
        /// <value><c>true</c> if project output data; otherwise, <c>false</c>.</value>
        public bool IsProjectOutputData
        {
            get { return this._isProjectOutputData; }
            set { this._isProjectOutputData = value; }
        }

        /// <summary>
                    /// Gets or sets an output spatial reference
        /// </summary>
        /// <value>The output spatial reference.</value>
        public ISpatialReference OutputSpatialReference
        {
            get { return this._outputSpatialReference; }
            set { this._outputSpatialReference = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether extraction should be done without displaying progress window
        /// </summary>
        /// <value><c>true</c> if silent; otherwise, <c>false</c>.</value>
        public bool SilentExtraction
        {
            get { return this._silentExtraction; }
            set { this._silentExtraction = value; }
        }

        /// <summary>
                    /// Gets or sets a value indicating whether information about extraction should be shown after extraction is finished
        /// </summary>
        /// <value><c>true</c> if show summary page; otherwise, <c>false</c>.</value>
        public bool ShowSummaryPage
        {
            get { return this._showSummaryPage; }
            set { this._showSummaryPage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether domain descriptions should be written for
        /// extracted data.
        /// </summary>
        public bool WriteDomainDescription
        {
            get { return this._writeDomainDescription; }
            set { this._writeDomainDescription = value; }
        }

        #endregion
    }
}
