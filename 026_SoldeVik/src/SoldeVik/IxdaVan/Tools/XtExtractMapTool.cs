/*
 * Extracts the layers of one data frame of a map document into new data and a new map document,
 * running as a parameterized geoprocessing-style tool. ConstructParameters builds the parameter
 * set with defaults taken from the extract-map configuration. UpdateParameters keeps one shared
 * IMapDocument open on the chosen input file and refills the data frame and mask layer lists
 * whenever the document or frame changes. ValidateParameterInternal checks single parameters
 * against that open document. Execute reads the parameters into an ExtractMapModel and hands it to
 * MapExporter, so UpdateParameters must have opened the document and recorded the data frame
 * before Execute can find a map.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.DatasetAssociations;
using BriteTra.ExtractMap;
using MapExporter = BriteTra.ExtractMap.MapExporter;
using XtCoordinateSystemParameter = SoldeVik.IxdaVan.Core.XtCoordinateSystemParameter;

namespace SoldeVik.IxdaVan.Tools
{

    public sealed class XtExtractMapTool : XtBaseTool
    {
        /// <summary>
        /// Suffix appended to the output base name when the output is geodatabase-based; see the
        /// path built in Execute.
        /// </summary>
        private const string GeodatabaseExtension = "UNREADABLE_STRING";

        /// <summary>
        /// One map document instance shared by every method; UpdateParameters opens and closes it,
        /// and validation, the layer lookups and Execute all read from whatever is currently open.
        /// </summary>
        IMapDocument _mapDocument = new MapDocumentClass();
        /// <summary>
        /// Name of the data frame last seen in the data frame parameter. UpdateParameters compares
        /// against it to detect a change, and GetMap uses it, not the parameter, to pick the map to
        /// export.
        /// </summary>
        string _currentDataFrame = string.Empty;

        public XtExtractMapTool()
            : base(Resources.XtExtractMapTool, Resources.LocalizedText253)
        {
        }

        /// <summary>
        /// Builds the eleven parameters in a fixed order. Later methods look each one up by its
        /// resource name through the parameters indexer, so a name changed here must change at
        /// every lookup too.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputMapDocumentParameter = new XtFileParameter(Name, Resources.apyo, XtParameterType.Required,
                                                               XtParameterDirection.Input);

            // The same resource string serves as filter extension here and as DesiredExtension on
            // the output parameter.
            inputMapDocumentParameter.AddFilter(Resources.LocalizedText496, new[] { Resources.apya });

            var dataFrameParameter = new XtCollectionParameter(Name, Resources.apzc, XtParameterType.Required,
                                                               XtParameterDirection.Input);

            var outputGeodatabaseParameter = new XtFileParameter(Name, Resources.apyq, XtParameterType.Required,
                                                                XtParameterDirection.Output)
                                                 {
                                                     DesiredExtension = Resources.apya
                                                 };

            outputGeodatabaseParameter.AddFilter(Resources.LocalizedText496, new[] { Resources.apya });

            // Configuration values supply the starting value of most optional parameters, so a
            // fresh tool opens with the user's saved choices.
            var config = ExtractMapConfigHelper.GetConfigParams();

            // The checkbox starts ticked only when the configured source is OverallFeatures; in
            // Execute a ticked box selects the visible-layers tree.
            var extractionSourceParameter = new XtBooleanValueParameter(Name, Resources.apyy, XtParameterType.Optional,
                                                                XtParameterDirection.Input)
                {
                    Value = config.ExtractionSource == ExtractionSourceType.OverallFeatures
                };

            var dropEmptyLayersParameter = new XtBooleanValueParameter(Name, Resources.LocalizedText448, XtParameterType.Optional,
                                                               XtParameterDirection.Input)
                                            {
                                                Value = config.IsDropEmptyLayers
                                            };

            var extentTypeParameter = new XtEnumValueParameter<ExtractMapBoundariesType>(Name, Resources.apyf,
                                                                                        XtParameterType.Required,
                                                                                        XtParameterDirection.Input);

            // Translates the configured extraction area into the boundary enum shown to the user;
            // a value matching none of the three cases leaves the parameter at its default.
            // CustomExtent is never chosen here.
            switch (config.ExtractionArea)
            {
                case ExtractionAreaType.SelectedFeatures:
                    extentTypeParameter.Value = ExtractMapBoundariesType.SelectedFeatures;
                    break;
                case ExtractionAreaType.CurrentScreenDisplay:
                    extentTypeParameter.Value = ExtractMapBoundariesType.CurrentDataFrameExtent;
                    break;
                case ExtractionAreaType.MaskLayer:
                    {
                        extentTypeParameter.Value = ExtractMapBoundariesType.Polygon;
                        break;
                    }
            }

            var baseExtentParameter = new XtExtentParameter(Name, Resources.apyg, XtParameterType.Optional,
                                                                  XtParameterDirection.Input);

            var maskFeaturesParameter = new XtCollectionParameter(Name, Resources.apyd, XtParameterType.Optional,
                                                               XtParameterDirection.Input);

            var clipFeaturesParameter = new XtBooleanValueParameter(Name, Resources.apyt, XtParameterType.Optional,
                                                                XtParameterDirection.Input)
                                            {
                                                Value = config.IsClipFeatures
                                            };

            var isProjectOutputData = new XtBooleanValueParameter(Name, Resources.LocalizedText378, XtParameterType.Optional,
                                                             XtParameterDirection.Input)
                                          {
                                              Value = config.IsProjectOutputData
                                          };

            var outputProjectionParameter = new XtCoordinateSystemParameter(Name, Resources.apuo, XtParameterType.Optional,
                                                             XtParameterDirection.Input);

            // The saved output projection is offered only when projecting is switched on;
            // otherwise the coordinate system parameter starts empty.
            if (isProjectOutputData.Value)
            {
                outputProjectionParameter.Value = config.OutputSpatialReference;
            }

            var parameters = new XtParameters
                                 {
                                     inputMapDocumentParameter,
                                     dataFrameParameter,
                                     outputGeodatabaseParameter,
                                     extractionSourceParameter,
                                     dropEmptyLayersParameter,
                                     extentTypeParameter,
                                     baseExtentParameter,
                                     maskFeaturesParameter,
                                     clipFeaturesParameter,
                                     isProjectOutputData,
                                     outputProjectionParameter
                                 };

            return parameters;
        }

        /// <summary>
        /// Builds an ExtractMapModel from the parameters and configuration and runs MapExporter on
        /// the map named by the current data frame. It returns silently when no such map is found
        /// in the open document.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var inputMapDocumentParameter = (XtFileParameter)parameters[Resources.apyo];
            var dataFrameParameter = (XtCollectionParameter)parameters[Resources.apzc];
            var outputMxdDocumentParameter = (XtFileParameter)parameters[Resources.apyq];
            var clipFeaturesParam = (XtBooleanValueParameter)parameters[Resources.apyt];
            var dropEmptyLayersParameter = (XtBooleanValueParameter)parameters[Resources.LocalizedText448];
            var isProjectOutputData = (XtBooleanValueParameter)parameters[Resources.LocalizedText378];

            // GetMap matches on the stored frame name, so the result depends on UpdateParameters
            // having run since the frame was chosen.
            var map = GetMap(inputMapDocumentParameter);

            if (map == null)
                return;

            var designParams = ExtractMapConfigHelper.GetConfigParams();
            var extractionSourceParameter = (XtBooleanValueParameter)parameters[Resources.apyy];

            var model = new ExtractMapModel();
            // Set before ApplyConfigParams, so any value that call applies replaces this one.
            model.WriteDomainDescription = false;
            ExtractMapConfigHelper.ApplyConfigParams(model, designParams);
            // Document info is taken from the shared open document together with the input path.
            model.DocInfo = DocumentInfo.FromEsriDocumentInfo(inputMapDocumentParameter.DataSourceFullPath, (IDocumentInfo)_mapDocument);

            var extentTypeParameter = (XtEnumValueParameter<ExtractMapBoundariesType>)parameters[Resources.apyf];

            // Both CurrentDataFrameExtent and CustomExtent map to CurrentScreenDisplay; the custom
            // case is told apart just below by replacing the boundary geometry. For Polygon the
            // mask layer is resolved by name inside the chosen data frame, and the result is null
            // if the name is not found or the layer is not a feature layer.
            switch (extentTypeParameter.Value)
            {
                case ExtractMapBoundariesType.SelectedFeatures:
                    model.ExtractionArea = ExtractionAreaType.SelectedFeatures;
                    break;
                case ExtractMapBoundariesType.CurrentDataFrameExtent:
                case ExtractMapBoundariesType.CustomExtent:
                    model.ExtractionArea = ExtractionAreaType.CurrentScreenDisplay;
                    break;
                case ExtractMapBoundariesType.Polygon:
                    model.ExtractionArea = ExtractionAreaType.MaskLayer;
                    var maskFeaturesParameter = (XtCollectionParameter)parameters[Resources.apyd];
                    model.BoundaryLayer = FindLayerInDocument(maskFeaturesParameter.ValueAsText, dataFrameParameter.ValueAsText) as IFeatureLayer;
                    break;
            }

            // A custom extent uses the geometry behind the extent parameter directly; every other
            // case lets GetExtractionGeometry derive it from the map and the model, so
            // ExtractionArea and BoundaryLayer must be set first.
            if (extentTypeParameter.Value == ExtractMapBoundariesType.CustomExtent)
            {
                var baseExtentParameter = (XtExtentParameter)parameters[Resources.apyg];
                model.BoundaryGeometry = baseExtentParameter.AoRef as IGeometry;
            }
            else
            {
                model.BoundaryGeometry = ArcGisExtensions.GetExtractionGeometry(map, model);
            }

            model.IsClipFeatures = clipFeaturesParam.Value;
            model.IsDropEmptyLayers = dropEmptyLayersParameter.Value;

            LayersTree layersTree, visibleLayersTree;
            // Both trees are built in one pass; the extraction source checkbox chooses which one
            // is exported.
            ArcGisExtensions.BuildLayerTrees(map, out layersTree, out visibleLayersTree);
            model.ExtractionLayersTree = extractionSourceParameter.Value ? visibleLayersTree : layersTree;

            // Prunes empty branches below the root before export.
            model.ExtractionLayersTree.RemoveEmptyChildren(model.ExtractionLayersTree.RootNode.NodeId);
            model.DocumentFormat = GxDocumentType.GxMXDDocumentType;
            model.MxdFileName = outputMxdDocumentParameter.DataSourceFullPath;
            // Layout keeping and silent extraction are fixed to true here, whatever the
            // SilentExtraction setting holds.
            model.KeepLayout = true;
            model.SilentExtraction = true;
            model.IsProjectOutputData = isProjectOutputData.Value;

            // The output spatial reference is copied only when projecting; otherwise the model
            // keeps whatever ApplyConfigParams gave it.
            if (model.IsProjectOutputData)
            {
                var outputProjectionParameter = (XtCoordinateSystemParameter)parameters[Resources.apuo];
                model.OutputSpatialReference = outputProjectionParameter.Value;
            }

            model.OutputFormat = OutputStorageType;

            // For a geodatabase the data goes beside the output document under its base name. For
            // example an output of D:\work\city.mxd gives folder D:\work and name city, and the
            // geodatabase path is D:\work\city plus GeodatabaseExtension. File-based output uses
            // only the folder.
            if (model.OutputFormat == GxTableType.GeodatabaseBased)
            {
                var outputFolder = Path.GetDirectoryName(outputMxdDocumentParameter.DataSourceFullPath);
                var outputName = Path.GetFileNameWithoutExtension(outputMxdDocumentParameter.DataSourceFullPath);
                model.GeodataBaseFileName = Path.Combine(outputFolder, outputName + GeodatabaseExtension);
            }
            else
            {
                model.FeatureClassFolderName = Path.GetDirectoryName(outputMxdDocumentParameter.DataSourceFullPath);
            }

            var exporter = new MapExporter(model, null, _mapDocument, map);
            // Cancellation is read from the tracker passed in, so a caller must supply one.
            exporter.Execute(tracker.TrackCancel, null, null);

            // Collecting, waiting for finalizers and collecting again lets objects released by
            // finalizers from the export be reclaimed in the second pass; any exception from this
            // is ignored.
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs after each parameter edit. It syncs the shared document with the input path, tracks
        /// the chosen data frame, fills the output default, refreshes the frame and mask lists only
        /// when their source changed, and sets which dependent parameters are enabled.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            var paramsCopy = parameters;

            var gpEnvManagerCopy = gpEnvManager;

            base.UpdateParameters(paramsCopy, gpEnvManagerCopy);

            var inputMapDocumentParameter = (XtFileParameter) parameters[Resources.apyo];

            var curInputMapDocument = inputMapDocumentParameter;

            string newInputMapDocument;

            // Starts from the parameter's full path, then prefers the expanded form of the
            // parameter when that is non-empty.
            if (curInputMapDocument != null)
                newInputMapDocument = curInputMapDocument.DataSourceFullPath;
            else
                newInputMapDocument = null;

            var curInputMapDocument2 = ExpandParameter(parameters[Resources.apyo], gpEnvManager);
            
            if (!string.IsNullOrEmpty(curInputMapDocument2))
                newInputMapDocument = curInputMapDocument2;

            var documentPath = GetDocumentPath();

            // Compared case-insensitively against the document currently open, so c:\a.mxd and
            // C:\A.mxd count as the same file. A missing input parameter never counts as a change.
            var documentIsChanged = curInputMapDocument != null &&
                                    string.Compare(newInputMapDocument, documentPath, StringComparison.OrdinalIgnoreCase) != 0;
           
            if (documentIsChanged)
            {
                // Closing is skipped when nothing is open, which GetDocumentPath reports as an
                // empty path.
                if (!string.IsNullOrEmpty(documentPath))
                {
                    _mapDocument.Close();
                }
            }

            if (documentIsChanged)
            {
                // The new path is opened only when it is non-empty and recognised as a map
                // document; otherwise the shared document stays closed and the list fillers below
                // find no document and leave their lists empty.
                if (!inputMapDocumentParameter.IsEmpty)
                {
                    if (_mapDocument.get_IsMapDocument(newInputMapDocument))
                    {
                        _mapDocument.Open(newInputMapDocument, "");
                    }
                }
            }

            var outputMxdDocumentParameter = (XtFileParameter)parameters[Resources.apyq];

            var dataFrameParameter = (XtCollectionParameter)parameters[Resources.apzc];

            var currentFrameVal =  dataFrameParameter.ValueAsText;


            // Plain string.Compare is case-sensitive, so a frame renamed only by case still counts
            // as changed.
            var dataFrameIsChanged = string.Compare(_currentDataFrame, currentFrameVal) != 0;

            if (dataFrameIsChanged)
            {
                _currentDataFrame = dataFrameParameter.ValueAsText;
            }

            // The environment's underlying object is passed only when an environment manager was
            // given.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, outputMxdDocumentParameter, inputMapDocumentParameter, false, false, false);

            XtGpUtilities.UpdateOutputFileExtension(parameters[Resources.apyq], XtDatasetType.Workspace);

            // The frame list is rebuilt only for a new document, which also resets the selected
            // frame to the first one.
            if (documentIsChanged)
                FillFrameList(inputMapDocumentParameter, dataFrameParameter);

            var extentTypeParam = (XtEnumValueParameter<ExtractMapBoundariesType>)parameters[Resources.apyf];

            var extentTypeVal = extentTypeParam.Value;

            var baseExtentParam = parameters[Resources.apyg] ;

            var maskLayerParam = parameters[Resources.apyd] ;

            // The extent box is usable only for CustomExtent and the mask layer list only for
            // Polygon.
            baseExtentParam.Enabled = extentTypeVal == ExtractMapBoundariesType.CustomExtent;

            maskLayerParam.Enabled = extentTypeVal == ExtractMapBoundariesType.Polygon;

            // The mask layer list depends on both the document and the frame, so either change
            // refills it; the frame value is read again here because FillFrameList may just have
            // replaced it.
            if (documentIsChanged || dataFrameIsChanged)
                FillMaskLayer(inputMapDocumentParameter, ((XtCollectionParameter)parameters[Resources.apzc]).ValueAsText, maskLayerParam as XtCollectionParameter);

            // The output coordinate system is enabled only while projecting is ticked, and
            // clipping is disabled for the SelectedFeatures boundary. Validation of the coordinate
            // system relies on this Enabled flag.
            var projectOutputDataParam = (XtBooleanValueParameter)parameters[Resources.LocalizedText378];

            ((XtCoordinateSystemParameter)parameters[Resources.apuo]).Enabled = projectOutputDataParam.Value;

            ((XtBooleanValueParameter)parameters[Resources.apyt]).Enabled = extentTypeVal != ExtractMapBoundariesType.SelectedFeatures;
        }

        /// <summary>
        /// Checks one parameter at a time by name and adds errors to the result it receives;
        /// parameters not named in a branch pass unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                                 IXtParameters parameters,
                                                                 XtGpEnvManager gpEnvManager = null,
                                                                 bool invokedFromGpTool = false)
        {
            var paramName = param.Name;

            if (paramName == Resources.apyo)
            {
                // The input document is checked only once per validation state. A non-empty path
                // that the shared document does not recognise as a map document gives an error
                // naming the file, and any exception during the check gives a general error.
                if (!param.GpParameter.HasBeenValidated)
                {
                    try
                    {
                        var mxdFile = ((XtFileParameter)param).DataSourceFullPath;

                        if (!string.IsNullOrEmpty(mxdFile))
                        {
                            if (!_mapDocument.get_IsMapDocument(mxdFile))
                                result.AddError(string.Format(Resources.LocalizedText378, mxdFile), XtErrorType.DefaultErrorMessage);
                        }
                    }
                    catch
                    {
                        result.AddError(Resources.LocalizedText448, XtErrorType.DefaultErrorMessage);
                    }
                }
            }
            else if (paramName == Resources.apyq)
            {
                var outputFileParam = param as IXtFileParameter;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFileParam);

                // When called from the geoprocessing tool, only the name length is checked and the
                // existing-output notice is skipped.
                if (invokedFromGpTool)
                {
                    return result;
                }
                
                XtParameterValidator.NotifyIfDatasetExists(result, outputFileParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }
            else if (paramName == Resources.apyd)
            {
                // The mask layer is checked only when the boundary type is Polygon. It must be
                // chosen, must be found by name in the selected data frame, and must have a
                // non-empty selection. A name that finds no layer gives the same error, formatted
                // with the parameter's text instead of a layer name.
                var extent = ((XtEnumValueParameter<ExtractMapBoundariesType>) parameters[Resources.apyf]).Value;
                var maskLayerParameter = (XtCollectionParameter)parameters[Resources.apyd];

                switch (extent)
                {
                        case ExtractMapBoundariesType.Polygon:
                        if (maskLayerParameter.IsEmpty)
                        {
                            result.AddError(Resources.Text12, XtErrorType.DefaultErrorMessage);
                        }
                        else
                        {
                            var maskLayer = FindLayerInDocument(maskLayerParameter.ValueAsText, ((XtCollectionParameter)parameters[Resources.apzc]).ValueAsText);
                            var maskTable = maskLayer as IDisplayTable;
                            if (maskTable != null)
                            {
                                var selectionSet = maskTable.DisplaySelectionSet;
                                if (selectionSet == null || selectionSet.Count == 0)
                                {
                                    result.AddError(
                                        string.Format(Resources.Text03, maskLayer.Name),
                                        XtErrorType.DefaultErrorMessage);
                                }
                            }
                            else
                            {
                                result.AddError(
                                        string.Format(Resources.Text03, maskLayerParameter.ValueAsText),
                                        XtErrorType.DefaultErrorMessage);
                            }
                            
                        }
                        break;
                }
            }
            else if (paramName == Resources.apuo)
            {
                var outputCoordinateSystemParameter = (XtCoordinateSystemParameter) param;

                // Only an enabled, empty coordinate system is an error; it is enabled exactly when
                // projecting output data.
                if (outputCoordinateSystemParameter.Enabled && outputCoordinateSystemParameter.IsEmpty)
                {
                    result.AddError(Resources.Text17, XtErrorType.DefaultErrorMessage);
                }
            }

            return result;
        }


        /// <summary>
        /// Each customizable property below reads and writes the shared extract-map configuration
        /// directly, so changes made through one tool instance are seen by all; the attribute gives
        /// the default value and the registry key name.
        /// </summary>
        [XtCustomizableProperty(true, RegistryKey = "addDataToCurMap")]
        public bool AddToMap
        {
            get { return Configs.Instance.ExtractMap.AddToMap; }
            set { Configs.Instance.ExtractMap.AddToMap = value; }
        }

        [XtCustomizableProperty(true, RegistryKey = "showSummaryPage")]
        public bool ShowSummaryPage
        {
            get { return Configs.Instance.ExtractMap.ShowSummaryPage; }
            set { Configs.Instance.ExtractMap.ShowSummaryPage = value; }
        }

        /// <summary>
        /// Only the two listed storage types are offered; Execute reads this to choose between
        /// geodatabase and folder output.
        /// </summary>
        [XtCustomizableProperty(GxTableType.FileBased,
            Values = new object[] { GxTableType.GeodatabaseBased, GxTableType.FileBased }, RegistryKey = "gxTableType")]
        public GxTableType OutputStorageType
        {
            get { return Configs.Instance.ExtractMap.OutputStorageType; }
            set { Configs.Instance.ExtractMap.OutputStorageType = value; }
        }

        [XtCustomizableProperty(CreateSpatialIndexType.AfterSave, RegistryKey = "createSpatialIndex")]
        public CreateSpatialIndexType CreateSpatialIndexType
        {
            get { return Configs.Instance.ExtractMap.CreateSpatialIndexType; }
            set { Configs.Instance.ExtractMap.CreateSpatialIndexType = value; }
        }


        [XtCustomizableProperty(ExtractionAreaType.CurrentScreenDisplay, RegistryKey = "extractionArea")]
        public ExtractionAreaType ExtractionAreaType
        {
            get 
            {
                return Configs.Instance.ExtractMap.ExtractionAreaType;
            }
            set 
            { 
                Configs.Instance.ExtractMap.ExtractionAreaType = value; 
            }
        }

        [XtCustomizableProperty(ExtractionSourceType.OverallFeatures, RegistryKey = "extractionSource")]
        public ExtractionSourceType ExtractionSourceType
        {
            get { return Configs.Instance.ExtractMap.ExtractionSourceType; }
            set { Configs.Instance.ExtractMap.ExtractionSourceType = value; }
        }

        [XtCustomizableProperty(true, RegistryKey = "clipFeatures")]
        public bool ClipFeatures
        {
            get { return Configs.Instance.ExtractMap.ClipFeatures; }
            set { Configs.Instance.ExtractMap.ClipFeatures = value; }
        }

        [XtCustomizableProperty(true, RegistryKey = "skipEmptyLayers")]
        public bool DropEmptyLayers
        {
            get { return Configs.Instance.ExtractMap.DropEmptyLayers; }
            set { Configs.Instance.ExtractMap.DropEmptyLayers = value; }
        }

        [XtCustomizableProperty(false, RegistryKey = "projectOutputData")]
        public bool ProjectOutputData
        {
            get { return Configs.Instance.ExtractMap.ProjectOutputData; }
            set { Configs.Instance.ExtractMap.ProjectOutputData = value; }
        }

        [XtCustomizableProperty(false, RegistryKey = "silentExport")]
        public bool SilentExtraction
        {
            get { return Configs.Instance.ExtractMap.SilentExtraction; }
            set { Configs.Instance.ExtractMap.SilentExtraction = value; }
        }

        /// <summary>
        /// The default comes from GetDefaultOutputProjection, named in the attribute. The getter
        /// wraps the stored reference and the setter stores the wrapped object's underlying
        /// ISpatialReference, or null when null is assigned.
        /// </summary>
        [XtCustomizableProperty(null, RegistryKey = "outputCoordinateSystem", DefaultValueGetterName = "GetDefaultOutputProjection")]
        public IXtSpatialReference OutputProjection
        {
            get
            {
                return XtAoFactory.Instance.ConstructXtSpatialReference(Configs.Instance.ExtractMap.OutputProjection);
            }
            set
            {
                Configs.Instance.ExtractMap.OutputProjection = value == null
                                                             ? null
                                                             : value.OriginalObject as ISpatialReference;
            }
        }

        [XtCustomizableProperty(false, RegistryKey = "writeDomainDescription")]
        public bool WriteDomainDescription
        {
            get { return Configs.Instance.ExtractMap.WriteDomainDescription; }
            set { Configs.Instance.ExtractMap.WriteDomainDescription = value; }
        }

        /// <summary>
        /// Default for OutputProjection, looked up through the name given in its attribute, so
        /// renaming it breaks that link.
        /// </summary>
        static object GetDefaultOutputProjection()
        {
            return XtAoFactory.Instance.ConstructXtUnknownSpatialReference();
        }

        /// <summary>
        /// Returns the first map whose name equals the stored data frame name exactly, or null when
        /// none matches, no document is open, or reading the document throws.
        /// </summary>
        private IMap GetMap(XtFileParameter inputMapDocumentParameter)
        {
            try
            {
                for (int i = 0, count = _mapDocument.MapCount; i < count; i++)
                {
                    var map = _mapDocument.get_Map(i);

                    if (map.Name != _currentDataFrame)
                        continue;

                    return map;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Reading the file name of a closed document may throw, so any failure is turned into an
        /// empty string; callers treat empty as no open document.
        /// </summary>
        private string GetDocumentPath()
        {
            try
            {
                return _mapDocument.DocumentFilename;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Searches only the maps named dataFrameName and returns the first layer whose name
        /// matches case-insensitively; null when no document is open, nothing matches or an
        /// exception occurs.
        /// </summary>
        private ILayer FindLayerInDocument(string layerName, string dataFrameName)
        {
            var documentPath = GetDocumentPath();
            var documentEmpty = string.IsNullOrEmpty(documentPath);

            if (documentEmpty)
                return null;

            try
            {
                for (int i = 0, count = _mapDocument.MapCount; i < count; i++)
                {
                    var map = _mapDocument.get_Map(i);

                    if (map.Name != dataFrameName)
                        continue;

                    int j = 0,
                        countLayers = map.LayerCount;

                    for (; j < countLayers; j++)
                    {
                        var layer = GetLayer(map.get_Layer(j), layerName);

                        if (layer != null)
                            return layer;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// For a group layer only its direct children are compared, not the group itself or deeper
        /// levels; a plain layer is compared directly.
        /// </summary>
        private ILayer GetLayer(ILayer layer, string layerName)
        {
            var group = layer as ICompositeLayer;

            if (group != null)
            {
                var compositeLayer = layer as ICompositeLayer;

                for (int j = 0, count = compositeLayer.Count; j < count; j++)
                {
                    if (IsLayerFound(compositeLayer.get_Layer(j), layerName))
                    {
                        return compositeLayer.get_Layer(j);
                    }
                }

                return null;
            }

            if (IsLayerFound(layer, layerName))
            {
                return layer;
            }

            return null;
        }

        private bool IsLayerFound(ILayer layer, string layerName)
        {
            return string.Compare(layer.Name, layerName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Rebuilds the mask layer choices from the named data frame. The list is cleared first, so
        /// it stays empty when no document is open, and an exception leaves whatever was added
        /// before it.
        /// </summary>
        private void FillMaskLayer(XtFileParameter inputMapDocumentParameter, string dataFrameName,
                                      XtCollectionParameter maskFeaturesParameter)
        {

            try
            {
                maskFeaturesParameter.Clear();

                var documentPath = GetDocumentPath();
                var documentEmpty = string.IsNullOrEmpty(documentPath);

                if (documentEmpty)
                    return;

                for (int i = 0, count = _mapDocument.MapCount; i < count; i++)
                {
                    var map = _mapDocument.get_Map(i);

                    if (map.Name != dataFrameName)
                        continue;

                    int j = 0,
                        countLayers = map.LayerCount;

                    for (; j < countLayers; j++)
                        AddLayer(maskFeaturesParameter, map.get_Layer(j));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks group layers recursively and lists every polygon feature layer by name, using the
        /// name as both label and value.
        /// </summary>
        private void AddLayer(XtCollectionParameter maskFeaturesParameter, 
                ILayer layer)
        {
            var group = layer as ICompositeLayer;

            if (group != null)
            {
                var compositeLayer = layer as ICompositeLayer;

                for (int j = 0, count = compositeLayer.Count; j < count; j++)
                {
                    AddLayer(maskFeaturesParameter, compositeLayer.get_Layer(j));
                }

                return;
            }

            var featureLayer = layer as IFeatureLayer;

            // Non-feature layers and feature layers of any other shape type are skipped.
            if (featureLayer == null || featureLayer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                return;

            maskFeaturesParameter.AddValue(layer.Name,layer.Name);

            // If the parameter still reports empty after the name is added, the layer becomes the
            // chosen value only when IsLayerSuitable accepts it.
            if (!maskFeaturesParameter.IsEmpty)
                return;

            if (IsLayerSuitable(layer))
                maskFeaturesParameter.ValueAsText = layer.Name;
        }

        /// <summary>
        /// Accepts only a non-group polygon feature layer that has a display selection with at
        /// least one feature, the same selection rule validation enforces for the mask layer.
        /// </summary>
        private bool IsLayerSuitable(ILayer layer)
        {
            var group = layer as ICompositeLayer;

            if (group != null)
                return false;

            var featureLayer = layer as IFeatureLayer;

            var earlylayer = featureLayer;

            if (earlylayer == null || 
                LayerUtils.GetShapeType(earlylayer) != esriGeometryType.esriGeometryPolygon)
                return false;

            var layerWithSelection = layer as ESRI.ArcGIS.Carto.IDisplayTable;

            if (layerWithSelection == null)
                return false;

            var selectionSet = layerWithSelection.DisplaySelectionSet;

            if (selectionSet != null && selectionSet.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Lists every map of the open document by name and selects the first, which leaves the
        /// value null when the document has no maps. The list is cleared first, so it stays empty
        /// when no document is open, and any exception is ignored.
        /// </summary>
        private void FillFrameList(XtFileParameter inputMapDocumentParameter, XtCollectionParameter dataFrameParameter)
        {

            try
            {
                dataFrameParameter.Clear();

                var documentPath = GetDocumentPath();
                var documentEmpty = string.IsNullOrEmpty(documentPath);

                if (documentEmpty)
                    return;

                for (int i = 0, count = _mapDocument.MapCount; i < count; i++)
                {
                    dataFrameParameter.AddValue(
                        _mapDocument.get_Map(i).Name, _mapDocument.get_Map(i).Name);
                }

                dataFrameParameter.ValueAsText = dataFrameParameter.Values.FirstOrDefault();
            }
            catch
            {
            }
        }
    }
}
