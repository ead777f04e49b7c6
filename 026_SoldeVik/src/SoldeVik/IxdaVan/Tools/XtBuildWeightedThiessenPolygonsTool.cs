using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// IxdaVan tool for generating weighted, non-overlapping regions (similar to Thiessen polygons) that surround each of a set of point features.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public class XtBuildWeightedThiessenPolygonsTool : XtBaseTool
    {
        #region Constant declarations
        /// <summary>
        /// Tool name to apply when generating default output value for <see cref="XtExecutionTarget.ScriptTool"/>.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "WeightedThiessenPolygons";
        #endregion

        #region Private fields

        private bool _processOnlySelection = true;
        private bool? _canBeExecutedInBackground = true;
        #endregion

        #region XtWeightedThiessenPolygonsTool constructor

        /// <summary>
        /// Creates a new instance of <see cref="XtBuildWeightedThiessenPolygonsTool"/>.
        /// </summary>
        public XtBuildWeightedThiessenPolygonsTool() : base(XtToolsProDev.Zepyros, Resources.LocalizedText303) { }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Returns a value indicating whether this tool can be executed in background.
        /// </summary>
        /// <param name="parameters">A set of parameters to check.</param>
        /// <returns><c>true</c> if this parameters set and output destination allows executing this tool in a background; otherwise <c>false</c>.</returns>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (WorkspaceExtensions.IsPersonalGdbWorkspace(((IDataset)((XtFeatureLayerParameter)parameters[XtToolsProDev.Oliva]).FeatureLayer.FeatureClass).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                    _canBeExecutedInBackground = true;
                else
                {
                    var outputFeatureClassGpParameter = parameters[Resources.XtToolsProD_1045].GpParameter as SoldeVikGPFeatureClassParameter;
                    _canBeExecutedInBackground = !WorkspaceExtensions.IsPersonalGdbWorkspace(outputFeatureClassGpParameter.Workspace);
                }
            }
            catch { }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Creates all parameters required by this tool. Once parameters are created they are cached for the given instance of the tool. It is recommended to keep the
        /// same even for all instances of the tool of a given type.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputFeaturesParam = new XtFeatureLayerParameter(this.Name, XtToolsProDev.Oliva, XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point
            };
            var extentParameter = new XtExtentParameter(Name, Resources.XtToolsProD_1163, XtParameterType.Optional, XtParameterDirection.Input);
            var outputFeaturesParameter = new XtFeatureClassParameter(Name, Resources.XtToolsProD_1045, XtParameterType.Required, XtParameterDirection.Output);

            var idFieldParameter = new XtFieldParameter(Name, Resources.XtToolsProD_1222, XtParameterType.Required, XtParameterDirection.Input);
            idFieldParameter.AddFilters(new[] { XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double });

            var idFieldNameParameter = new XtStringValueParameter(Name, Resources.XtToolsProD_1417, XtParameterType.Required, XtParameterDirection.Input);

            var maxDistanceParameter = new XtLengthValueParameter(Name, Resources.XtToolsProD_1402, XtParameterType.Optional, XtParameterDirection.Input)
            {
                Minimum = 0
            };

            // Schema
            outputFeaturesParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryType = esriGeometryType.esriGeometryPolygon,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
            };

            inputFeaturesParam.AddDependency(extentParameter, true);
            outputFeaturesParameter.AddDependency(inputFeaturesParam);
            idFieldParameter.AddDependency(inputFeaturesParam);
            idFieldNameParameter.AddDependency(inputFeaturesParam);
            idFieldNameParameter.AddDependency(outputFeaturesParameter);

            var parameters = new XtParameters
                {
                    inputFeaturesParam,
                    extentParameter,
                    outputFeaturesParameter,
                    idFieldParameter,
                    maxDistanceParameter,
                    idFieldNameParameter
                };
            return parameters;
        }

        /// <summary>
        /// Updates the given set of tool parameters based on values set for others.
        /// </summary>
        /// <param name="parameters">Set of parameters to update.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            var inputFeaturesParameter = (XtFeatureLayerParameter)parameters[XtToolsProDev.Oliva];
            var outputParam = parameters[Resources.XtToolsProD_1045];
            var workspace = gpEnvManager.IfNotNull(r => r.AoRef);
            XtGpUtilities.GenerateDefaultOutputValue(workspace, "WeightedThiessenPolygons", outputParam, inputFeaturesParameter);

            XtGpUtilities.UpdateOutputFileExtension(outputParam, XtDatasetType.Featureclass);
            XtGpUtilities.SetupSchemaAdditionalFields(inputFeaturesParameter, outputParam, parameters[Resources.XtToolsProD_1417]);

            _processOnlySelection = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && inputFeaturesParameter.UseSelectedObjects && inputFeaturesParameter.HasSelectedObjects;
        }

        /// <summary>
        /// Checks if the value of the specified parameter is valid. It allows the tool to clear default validation message and provide its own in case default validation does not suffice.
        /// </summary>
        /// <param name="result">Container for validation messages for this parameter. It should be set to error or warning if the parameter value is not valid.</param>
        /// <param name="param">Parameter value of which is being validated.</param>
        /// <param name="parameters">A set of parameters this parameter belongs to.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <param name="invokedFromGpTool">Indicates whether the validation request came from the primary interface of the tool or from a geoprocessing tool.</param>
        /// <returns>True if the parameter value is valid; false otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var parameterName = param.Name;
            if (parameterName == XtToolsProDev.Oliva)
            {
                if (!result.HasErrors)
                {
                    if (!invokedFromGpTool)
                        result.AddError(ValidateInputDataset(param, parameters), XtErrorType.Hard);
                }

                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }
            else if (parameterName == Resources.XtToolsProD_1163)
            {
                result.AddError(ValidateExtent(param as XtExtentParameter), XtErrorType.Hard);
            }
            else if (parameterName == Resources.XtToolsProD_1045)
            {
                result.AddError(this.ValidateOutputDataset(param, parameters), XtErrorType.Hard);

                var dataSetParameter = param as IXtDataSourceParameter;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dataSetParameter);

                if (!invokedFromGpTool)
                {
                    XtParameterValidator.NotifyIfDatasetExists(result, dataSetParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
            }
            else if (parameterName == Resources.XtToolsProD_1417)
            {
                result.AddError(this.ValidateIdFieldName(param, parameters), XtErrorType.Hard);
            }

            return result;
        }

        /// <summary>
        /// Executes the tool algorithm with the specified input and optionally reports progress.
        /// </summary>
        /// <param name="parameters">Parameters with the tool's input.</param>
        /// <param name="tracker">An optional instance of the <see cref="TrackCancelHelper"/>. TrackCancelHelper can be used to update information displayed on a
        /// progress form (text or progress bar) or to cancel the execution.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <param name="gpMessages">Geoprocessing messages to report to.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var outputFeatureClassParameter = (XtFeatureClassParameter)parameters[Resources.XtToolsProD_1045];
            var outputFeatureClassGpParameter = outputFeatureClassParameter.GpParameter;
            var inputFeaturesParameter = (XtFeatureLayerParameter)parameters[XtToolsProDev.Oliva];
            var outputValue = outputFeatureClassGpParameter.GpValue;

            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, _processOnlySelection);
            ParameterStatistics.WriteFeatureClassInput(outputFeatureClassParameter, Name);

            // validate the output
            if (!XtGpUtilities.OverwriteDataset(outputValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, outputValue.GetAsText()), gpMessages);
                return;
            }

            // validate the input
            var errorMsg = this.ValidateInputDataset(inputFeaturesParameter, parameters, true, gpEnvManager);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                ReportErrorMessage(errorMsg, gpMessages);
                return;
            }

            var uniqueIdName = ((XtFieldParameter)parameters[Resources.XtToolsProD_1222]).SelectedFieldName;

            // populate variables
            var outputWorkspace = (object)outputFeatureClassGpParameter.FeatureDataset ?? outputFeatureClassGpParameter.Workspace;
            var outputFeatureClassName = outputFeatureClassGpParameter.FeatureClassName;
            var inputLayer = inputFeaturesParameter.FeatureLayer;
            var idFieldNameParameter = (XtStringValueParameter)(parameters[Resources.XtToolsProD_1417]);
            var idFieldName = idFieldNameParameter.Value;
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "SoldeVik", Resources.XtToolsProD_1417))
                idFieldName = string.Empty;

            var addIdField = (idFieldNameParameter.AddField == false || string.IsNullOrWhiteSpace(idFieldName)) == false;
            
            var useExtent = false;
            IEnvelope bounds = null;
            double? maximumDistance = null;
            IFeatureClass outFeatureClass = null;

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

            bounds = ((XtExtentParameter)(parameters[Resources.XtToolsProD_1163])).Value;
            useExtent = bounds != null && bounds.IsEmpty == false;
            if (GeometryUtils.IsNullOrEmpty(bounds))
                bounds = GetExtent(inputLayer, _processOnlySelection);

            // set the extent info
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseExtent, useExtent);

            // maximum radius
            maximumDistance = ((XtLengthValueParameter)(parameters[Resources.XtToolsProD_1402])).Value;

            // now run the algorithm
            var builder = new SpatialFilterExecutor();
            builder.InputFeatureLayer = inputLayer;
            builder.UseSelectedFeatures = _processOnlySelection;
            builder.OutputStorage = outputWorkspace;
            builder.OutputFeatureClassName = outputFeatureClassName;
            builder.IdFieldName = idFieldName;
            builder.Extent = bounds;
            builder.ExpandExtent = ExpandExtent;
            builder.SearchTolerance = maximumDistance.GetValueOrDefault();
            builder.OutputName = uniqueIdName;
            outFeatureClass = builder.Execute(tracker.TrackCancel);

            // add outputFeatureClass to the map 
            if (XtSingleton<GpToolRunner>.Instance.AddOutputsToMap)
            {
                var mxDocument = ArcGisUtils.ArcMapDocument;
                if (mxDocument != null && outFeatureClass != null)
                    FeatureClassUtils.AddFeatureClassToTheMap(mxDocument, outFeatureClass);
            }
        }

        /// <summary>
        /// Applies given parameters state to a common Document. This enables subsequent executions of the tool to have their defaults
        /// set in a meaningful way. It also enables several tools to have their states synchronized so that moving from previous to next tool
        /// maintains as many settings as possible.
        /// </summary>
        /// <param name="parameters">Parameters state to save.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var xtStringValueParameter = (XtStringValueParameter)parameters[Resources.XtToolsProD_1417];
            this.IdField.FieldName = xtStringValueParameter.Value;
            this.IdField.Add = xtStringValueParameter.AddField;
        }

        /// <summary>
        /// Restores parameters state from a common Document. This enables subsequent executions of the tool to have their defaults
        /// set in a meaningful way. It also enables several tools to have their states synchronized so that moving from previous to next tool
        /// maintains as many settings as possible.
        /// </summary>
        /// <param name="parameters">Parameters state to load.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            var xtStringValueParameter = (XtStringValueParameter)parameters[Resources.XtToolsProD_1417];
            xtStringValueParameter.AddField = this.IdField.Add;
            xtStringValueParameter.Value = this.IdField.FieldName;
        }

        #endregion

        #region Private methods

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private string ValidateInputDataset(IXtParameter param, IXtParameters parameters, bool invokedFromGpTool = false, XtGpEnvManager gpEnvManager = null)
        {
            IQueryFilter spatialFilter = null;
            IFeature feature = null;
            var featureLayerParameter = (XtFeatureLayerParameter)parameters[XtToolsProDev.Oliva];
            XtFeatureLayerParameter layerParameter = featureLayerParameter;
            var inputFeatureLayer = layerParameter.FeatureLayer;

            if (inputFeatureLayer == null)
                return string.Empty;
            if (LayerChecker.IsFeatureLayerValid(inputFeatureLayer, true) == false)
                return Resources.LocalizedString27;

            var useSelected = this._processOnlySelection;
            if (!invokedFromGpTool)
                useSelected &= layerParameter.UseSelectedObjects;
            var analysisExtent = ((XtExtentParameter)parameters[Resources.XtToolsProD_1163]).Value;
            var useCustomExtent = !GeometryUtils.IsNullOrEmpty(analysisExtent);
            if (useCustomExtent == false)
                analysisExtent = GetExtent(inputFeatureLayer, useSelected);

            int count;
            int selectedCount;
            var inputTable = inputFeatureLayer as IAttributeTable;
            TableUtils.GetRowsCount(inputTable, out count, out selectedCount);

            // check the size of the input layer
            var shapeType = LayerUtils.GetShapeType(inputFeatureLayer);
            if (shapeType != esriGeometryType.esriGeometryMultipoint)
            {
                if ((useSelected && count == 1) || (useSelected == false && selectedCount == 1))
                {
                    return Resources.LocalizedString29;
                }
            }

            // get a search cursor
            var inputDisplayTable = inputFeatureLayer as IDisplayTable;
            if (inputDisplayTable == null)
                return Resources.LocalizedString27;

            var geoDataset = (IGeoDataset)inputFeatureLayer;
            var inputSpatialReference = geoDataset.SpatialReference;
            var extentSpatialReference = geoDataset.Extent.SpatialReference;

            analysisExtent.SpatialReference = extentSpatialReference;
            spatialFilter = null;

            // if there is a valid rectangle, use it as spatial filter to reduce table scans
            if (GeometryUtils.IsNullOrEmpty(analysisExtent) == false && analysisExtent.Width > 0 && analysisExtent.Height > 0)
            {
                var shapeFieldName = ((IFeatureClass)inputDisplayTable.DisplayTable).ShapeFieldName;
                spatialFilter = new SpatialFilter
                {
                    Geometry = GeometryUtils.CloneAndProject(analysisExtent, inputSpatialReference),
                    SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                    GeometryField = shapeFieldName
                };
            }

            ICursor cursor;
            if (useSelected)
                inputDisplayTable.DisplaySelectionSet.Search(spatialFilter, true, out cursor);
            else
                cursor = inputDisplayTable.SearchDisplayTable(spatialFilter, true);

            if (cursor == null)
                return Resources.LocalizedString27;

            const int minimumPointCount = 2;
            try
            {
                // point count includes points from multipart features 
                int pointCount = 0;
                while ((feature = cursor.NextRow() as IFeature) != null && pointCount < minimumPointCount)
                {
                    var shape = feature.Shape;
                    if (GeometryUtils.IsNullOrEmpty(shape))
                        continue;

                    if (shape.GeometryType == esriGeometryType.esriGeometryMultipoint)
                        pointCount += ((IPointCollection)shape).PointCount;
                    else
                        pointCount++;
                }

                if (pointCount < minimumPointCount)
                {
                    return useCustomExtent ?
                                            Resources.LocalizedString30 :
                                            Resources.LocalizedString29;
                }
            }
            finally
            {
                if (cursor != null && Marshal.IsComObject(cursor))
                    Marshal.ReleaseComObject(cursor);
            }

            return string.Empty;
        }

        private string ValidateExtent(XtExtentParameter extentParameter)
        {
            esriGPExtentEnum extentEnumType;
            var extent = GpUtils.ExtractEnvelope(extentParameter.GpParameter.GpValue, out extentEnumType);
            switch (extentEnumType)
            {
                case esriGPExtentEnum.esriGPExtentIntersectionOfInputs:
                    return Resources.LocalizedString26;
                case esriGPExtentEnum.esriGPExtentEnvelope:
                    return XtGpUtilities.ValidateExtent(extent);
                default:
                    return string.Empty;
            }
        }

        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            if (XtGpUtilities.ValidateInputNotOutput((parameters[XtToolsProDev.Oliva]), (parameters[Resources.XtToolsProD_1045])) == false)
            {
                return Resources.LocalizedText209;
            }

            return string.Empty;
        }

        private string ValidateIdFieldName(IXtParameter param, IXtParameters parameters)
        {
            var result = XtGpUtilities.ValidateFieldName((parameters[XtToolsProDev.Oliva]), parameters[Resources.XtToolsProD_1045], param, null, true, true);
            return result.Error;
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        private static IEnvelope GetExtent(IFeatureLayer inputFeatureLayer, bool useOnlySelected)
        {
            double xMin, yMin, xMax, yMax;
            double x, y;
            var layerExtent = inputFeatureLayer.AreaOfInterest;

            if (useOnlySelected == false)
                return layerExtent;

            var inputFeatureLayerDefinition = inputFeatureLayer as IFeatureLayerDefinition;
            var selectionSet = inputFeatureLayerDefinition == null ? null : inputFeatureLayerDefinition.DefinitionSelectionSet;
            if (selectionSet == null)
            {
                var displayTable = inputFeatureLayer as IDisplayTable;
                selectionSet = displayTable == null ? null : displayTable.DisplaySelectionSet;
            }

            if (selectionSet == null)
                return layerExtent;

            var isPointShapeType = LayerUtils.GetShapeType(inputFeatureLayer) == esriGeometryType.esriGeometryPoint;

            xMax = yMax = double.MinValue;
            xMin = yMin = double.MaxValue;

            selectionSet.Search(new QueryFilterClass(), true, out var cursor);
            try
            {
                IFeature feature;
                while ((feature = cursor.NextRow() as IFeature) != null)
                {
                    IGeometry shape = feature.Shape;
                    if (isPointShapeType)
                    {
                        ((IPoint)shape).QueryCoords(out x, out y);
                        if (x > xMax) xMax = x;
                        if (y > yMax) yMax = y;
                        if (x < xMin) xMin = x;
                        if (y < yMin) yMin = y;
                    }
                    else
                    {
                        shape.QueryEnvelope(layerExtent);
                        if (layerExtent.XMax > xMax) xMax = layerExtent.XMax;
                        if (layerExtent.YMax > yMax) yMax = layerExtent.YMax;
                        if (layerExtent.XMin < xMin) xMin = layerExtent.XMin;
                        if (layerExtent.YMin < yMin) yMin = layerExtent.YMin;
                    }
                }
            }
            finally
            {
                if (cursor != null && Marshal.IsComObject(cursor))
                    Marshal.ReleaseComObject(cursor);
            }

            layerExtent.PutCoords(xMin, yMin, xMax, yMax);
            return layerExtent;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether extent should be expanded when all input features are coincident.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool ExpandExtent { get; set; }

        /// <summary>
        /// Gets a description of a field serving as an ID field.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the extent should be used as a bounding region in the algorithm.
        /// </summary>
        [XtCustomizableProperty(false, IsHidden = true)]
        public bool UseExtent { get; set; }
        #endregion
    }
}
