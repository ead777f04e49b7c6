namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Runtime.InteropServices;

    using Common.Converters;
    using Core;
    using Core.Enums;
    using Core.Geoprocessing;
    using Core.Utilities;
    using Core.Validation;
    using Customization;
    using Logging;
    using Statistics;

    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geoprocessing;

    using Properties;

    /// <summary>
    /// Provides ESRI Thiessen (Voronoi) polygon generator tool behavior.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public class XtBuildThiessenPolygonsTool : XtBaseTool
    {
        #region Fields

        public const string ToolNameToGenerateDefaultPath = "ThiessenPolygons";
        private bool _processOnlySelection = true;

        private bool? _canBeExecutedInBackground = true;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="XtBuildThiessenPolygonsTool" /> class.
        /// </summary>
        public XtBuildThiessenPolygonsTool()
            : base("Thiessen Polygons", Resources.LocalizedText303)
        { }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                var datasetInput = ((XtFeatureLayerParameter)parameters[Constants.InputDatasetParameterName]).FeatureLayer.FeatureClass as IDataset;
                if (datasetInput.Workspace.IsPersonalGdbWorkspace())
                {
                    this._canBeExecutedInBackground = false;
                    return this._canBeExecutedInBackground.Value;
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    this._canBeExecutedInBackground = true;
                    return this._canBeExecutedInBackground.Value;
                }

                var outputParameter = parameters[Constants.OutputFeatureClass].GpParameter as SoldeVikGPFeatureClassParameter;

                this._canBeExecutedInBackground = !outputParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            return this._canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Constructs collection of <see cref="IXtParameters"/>.
        /// </summary>
        /// <returns>Collection of new parameters.</returns>
        public override IXtParameters ConstructParameters()
        {
            var inputParameter = new XtFeatureLayerParameter(this.Name, Constants.InputDatasetParameterName, XtParameterType.Required, XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint };
            var extentParameter = new XtExtentParameter(this.Name, Constants.ExtentParameterName, XtParameterType.Optional, XtParameterDirection.Input);
            var outputParameter = new XtFeatureClassParameter(this.Name, Constants.OutputFeatureClass, XtParameterType.Required, XtParameterDirection.Output)
                                      {
                                          GpParameterEdit =
                                              {
                                                  Schema = new GPFeatureSchemaClass
                                                               {
                                                                   CloneDependency = true,
                                                                   GeometryType = esriGeometryType.esriGeometryPolygon,
                                                                   GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                                                                   FeatureType = esriFeatureType.esriFTSimple,
                                                                   FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
                                                               }
                                              }
                                      };

            var idFieldNameParameter = new XtStringValueParameter(
                this.Name,
                Constants.IdFieldName,
                XtParameterType.Optional,
                XtParameterDirection.Input,
                null);

            inputParameter.AddDependency(extentParameter, true);
            outputParameter.AddDependency(inputParameter, false);
            idFieldNameParameter.AddDependency(inputParameter, false);
            idFieldNameParameter.AddDependency(outputParameter, false);

            var collection = new XtParameters { inputParameter, extentParameter, outputParameter, idFieldNameParameter };

            return collection;
        }

        /// <summary>
        /// Updates procedure is similar to Items Pending procedure, except that it gets called every time you open new dialog,
        /// select a different tool from the same toolbox, make a change for parameters, or click the Refresh button.
        /// </summary>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var inputParameter = (XtFeatureLayerParameter)parameters[Constants.InputDatasetParameterName];
            var outputParameter = parameters[Constants.OutputFeatureClass];

            // Updating the default value of the output feature class
            XtGpUtilities.GenerateDefaultOutputValue((gpEnvManager != null) ? gpEnvManager.AoRef : null, ToolNameToGenerateDefaultPath, outputParameter, inputParameter);

            // Updating the schema of the output feature class
            XtGpUtilities.SetupSchemaAdditionalFields(
                inputParameter,
                outputParameter,
                parameters[Constants.IdFieldName]);

            // Updating filter extensions of output feature class
            XtGpUtilities.UpdateOutputFileExtension(outputParameter, XtDatasetType.Feature);

            this._processOnlySelection = inputParameter.CanUseSelectedObjects(gpEnvManager) && inputParameter.UseSelectedObjects && inputParameter.HasSelectedObjects;
        }

        /// <summary>
        /// Updates validation procedure is similar to Updating Validation procedure in that it has the same opportunity
        /// to update the message associated with the parameter but is called every time Validate is called.
        /// </summary>
        /// <param name="result">Result. If any errors found update internal validation result.</param>
        /// <param name="param">Parameter to validate.</param>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <param name="invokedFromGpTool">Value indicating that method has been invoked from geoprocessing tool.</param>
        /// <returns>Validation result.</returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var paramName = param.Name;
            switch (paramName)
            {
                case Constants.InputDatasetParameterName:
                    if (result.HasErrors == false)
                    {
                        if (invokedFromGpTool == false)
                        {
                            result.AddError(this.ValidateInputDataset(param, parameters), XtErrorType.Parameter);
                        }
                    }

                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case Constants.ExtentParameterName:
                    result.AddError(this.ValidateExtent(param as XtExtentParameter), XtErrorType.Parameter);

                    break;
                case Constants.OutputFeatureClass:
                    {
                        result.AddError(this.ValidateOutputDataset(param, parameters), XtErrorType.Parameter);
                        var outputDataset = param as IXtDataSourceParameter;
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputDataset);
                        if (!invokedFromGpTool)
                        {
                            XtParameterValidator.NotifyIfDatasetExists(result, outputDataset, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                        }
                    }

                    break;
                case Constants.IdFieldName:
                    result.AddError(this.ValidateIdFieldName(param, parameters), XtErrorType.Parameter);

                    break;
            }

            return result;
        }

        /// <summary>
        /// Executes the processing for this <see cref="IXtTool"/>.
        /// </summary>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <param name="tracker">Cancelable tracker.</param>
        /// <param name="gpEnvManager">Environment manager.</param>
        /// <param name="gpMessages">Geoprocessing messages list.</param>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var outputParameter = (XtFeatureClassParameter)parameters[Constants.OutputFeatureClass];
            var outputGpParameter = outputParameter.GpParameter;
            var inputParameter = (XtFeatureLayerParameter)parameters[Constants.InputDatasetParameterName];
            IGPValue outputValue = outputGpParameter.GpValue;

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputParameter, this.Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputParameter, this.Name, this._processOnlySelection);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputParameter, this.Name);

            //// Overwriting output
            if (XtGpUtilities.OverwriteDataset(outputValue, gpEnvManager == null || gpEnvManager.OverwriteOutput) == false)
            {
                this.ReportErrorMessage(string.Format(Resources.LocalizedString334, outputValue.GetAsText()), gpMessages);

                return;
            }

            //// Verifying input dataset
            string message = this.ValidateInputDataset(inputParameter, parameters, true, gpEnvManager);
            if (!string.IsNullOrEmpty(message))
            {
                this.ReportErrorMessage(message, gpMessages);

                return;
            }

            //// Creating Thiessen polygons
            object outputStorage = outputGpParameter.FeatureDataset ?? outputGpParameter.Workspace;
            string outputFeatureClassName = outputGpParameter.FeatureClassName;

            var idFieldNameParameter = (XtStringValueParameter)parameters[Constants.IdFieldName];
            string idFiledName = idFieldNameParameter.Value;

            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "GPEnvironment", Constants.IdFieldName))
            {
                idFiledName = string.Empty;
            }

            var addIdField = idFieldNameParameter.AddField && !string.IsNullOrWhiteSpace(idFiledName);

            IFeatureLayer inputLayer = inputParameter.FeatureLayer;
            IEnvelope extentEnvelope = ((XtExtentParameter)parameters[Constants.ExtentParameterName]).Value;
            var useExtent = extentEnvelope != null && !extentEnvelope.IsEmpty;

            if (extentEnvelope.IsNullOrEmpty())
            {
                extentEnvelope = GetExtent(inputLayer, this._processOnlySelection);
            }

            //// Setting up statistics properties
            global::IxdaVan.StatisticsRegistry.SetValue(this.Name, StatisticsPropertyType.AddInputIdField, addIdField);
            global::IxdaVan.StatisticsRegistry.SetValue(this.Name, StatisticsPropertyType.UseExtent, useExtent);

            // Execute tool
            new global::IxdaVan.ThiessenPolygonsRunner
            {
                 InputFeatureLayer = inputLayer,
                 UseSelectedFeatures = this._processOnlySelection,
                 OutputStorage = outputStorage,
                 OutputFeatureClassName = outputFeatureClassName,
                 IdFieldName = idFiledName,
                 Extent = extentEnvelope,
                 ExpandExtent = this.ExpandExtent
            }.Execute(tracker != null ? tracker.TrackCancel : null);
        }

        /// <summary>
        /// Operation to perform before the tool's dialog has been closed.
        /// </summary>
        /// <param name="parameters">The parameters of the tool.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var parameter = (XtStringValueParameter)parameters[Constants.IdFieldName];
            this.IdField.Add = parameter.AddField;
            this.IdField.FieldName = parameter.Value;
        }

        /// <summary>
        /// Operation to perform after the tool's dialog has been loaded.
        /// </summary>
        /// <param name="parameters">The parameters of the tool.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            var parameter = (XtStringValueParameter)parameters[Constants.IdFieldName];
            parameter.AddField = this.IdField.Add;
            parameter.Value = this.IdField.FieldName;
        }

        /// <summary>
        /// Validates input dataset.
        /// </summary>
        /// <param name="param">Parameter to validate.</param>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <param name="invokedFromGpTool">Value indicating that method has been invoked from geoprocessing tool.</param>
        /// <param name="gpEnvManager">Geoprocessing environment manager.</param>
        /// <returns>Validating result as string.</returns>
        private string ValidateInputDataset(IXtParameter param, IXtParameters parameters, bool invokedFromGpTool = false, XtGpEnvManager gpEnvManager = null)
        {
            var inputDatasetParameter = (XtFeatureLayerParameter)parameters[Constants.InputDatasetParameterName];
            var inputLayer = inputDatasetParameter.FeatureLayer;
            if (inputLayer == null) return string.Empty;

            if (inputLayer.IsFeatureLayerValid(true) == false)
            {
                return Resources.LocalizedString27;
            }

            bool inputUseSelectedObjects = this._processOnlySelection;
            if (!invokedFromGpTool)
            {
                inputUseSelectedObjects &= inputDatasetParameter.UseSelectedObjects;
            }

            var inputExtent = ((XtExtentParameter)parameters[Constants.ExtentParameterName]).Value;
            bool useExtent = !inputExtent.IsNullOrEmpty();

            if (useExtent == false)
            {
                inputExtent = GetExtent(inputLayer, inputUseSelectedObjects);
            }

            // Points count
            TableUtils.GetRowsCount(inputLayer as IAttributeTable, out int rowsCount, out int selectedRowsCount);

            if (LayerUtils.GetShapeType(inputLayer) != esriGeometryType.esriGeometryMultipoint && ((inputUseSelectedObjects && rowsCount == 1) || (inputUseSelectedObjects == false && selectedRowsCount == 1)))
            {
                return Resources.LocalizedString29;
            }

            var displayTable = inputLayer as IDisplayTable;
            if (displayTable == null)
            {
                return Resources.LocalizedString27;
            }

            var geoDataset = (IGeoDataset)inputLayer;
            var spatialReference = geoDataset.SpatialReference;
            var layerExtentSpatialReference = geoDataset.Extent.SpatialReference;

            // Checking that extent intersects input layer
            ICursor cursor;
            ISpatialFilter spatialFilter = null;

            // Calculation will throw exception if one of these conditions is true:
            // - generate extent is null
            // - generate extent has 0 width or 0 height
            inputExtent.SpatialReference = layerExtentSpatialReference;
            inputExtent.Project(spatialReference);
            if (!inputExtent.IsNullOrEmpty() && inputExtent.Width > 0 && inputExtent.Height > 0)
            {
                var inputFeatureClass = (IFeatureClass)displayTable.DisplayTable;
                var shapeFieldName = inputFeatureClass.ShapeFieldName;

                spatialFilter = new SpatialFilterClass
                                    {
                                        Geometry = inputExtent.CloneAndProject(spatialReference),
                                        SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                                        GeometryField = shapeFieldName
                                    };
            }

            if (inputUseSelectedObjects == false)
            {
                cursor = displayTable.SearchDisplayTable(spatialFilter, true);
            }
            else
            {
                displayTable.DisplaySelectionSet.Search(spatialFilter, true, out cursor);
            }

            if (cursor == null)
            {
                return Resources.LocalizedString27;
            }

            try
            {
                int featureCount = 0;
                IFeature feature;
                while ((feature = cursor.NextRow() as IFeature) != null && featureCount < 2)
                {
                    var geom = feature.Shape;
                    if ((geom.IsNullOrEmpty() == false))
                    {
                        if (geom.GeometryType == esriGeometryType.esriGeometryMultipoint)
                        {
                            featureCount += ((IPointCollection)geom).PointCount;
                        }
                        else
                        {
                            featureCount++;
                        }
                    }
                }

                if (featureCount >= 2)
                {
                    return string.Empty;
                }

                return useExtent ? Resources.LocalizedString30 : Resources.LocalizedString29;
            }
            finally
            {
                if (cursor != null && Marshal.IsComObject(cursor))
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        /// Validates extent.
        /// </summary>
        /// <param name="extentParameter"><see cref="IXtParameter"/> instance.</param>
        /// <returns>Validating result as string.</returns>
        private string ValidateExtent(XtExtentParameter extentParameter)
        {
            var workspaceValueParameter = ((SoldeVikGPParameterBase)extentParameter.GpParameter).GpValue;
            var envelope = GpUtils.ExtractEnvelope(workspaceValueParameter, out esriGPExtentEnum extentExType);
            switch (extentExType)
            {
                case esriGPExtentEnum.esriGPExtentMinOf:
                    return Resources.LocalizedString26;
                case esriGPExtentEnum.esriGPExtentValue:
                    return XtGpUtilities.ValidateExtent(envelope);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Validates output dataset.
        /// </summary>
        /// <param name="param"><see cref="IXtParameter"/> instance.</param>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <returns>Validating result as string.</returns>
        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            if (XtGpUtilities.ValidateInputNotOutput(parameters[Constants.InputDatasetParameterName], parameters[Constants.OutputFeatureClass]) == false)
            {
                return Resources.LocalizedText209;
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates ID field.
        /// </summary>
        /// <param name="param"><see cref="IXtParameter"/> instance.</param>
        /// <param name="parameters">Collection of <see cref="IXtParameters"/>.</param>
        /// <returns>Validating result as string.</returns>
        private string ValidateIdFieldName(IXtParameter param, IXtParameters parameters)
        {
            return XtGpUtilities.ValidateFieldName(parameters[Constants.InputDatasetParameterName], parameters[Constants.OutputFeatureClass], param).Error;
        }

        /// <summary>
        /// Gets the IEnvelope that encompasses all the features (or only selected in case of useOnlySelected equal to true) found in inputFeatureLayer.
        /// </summary>
        /// <param name="inputFeatureLayer">inputFeatureLayer to search extent for.</param>
        /// <param name="useOnlySelected">Value indicating if only selected features should be taken into account while searching.</param>
        /// <returns><see cref="IEnvelope"/> defining the wanted area.</returns>
        private static IEnvelope GetExtent(IFeatureLayer inputFeatureLayer, bool useOnlySelected)
        {
            double maxX = double.MinValue, maxY = double.MinValue, minX = double.MaxValue, minY = double.MaxValue;
            var extent = inputFeatureLayer.AreaOfInterest;
            if (useOnlySelected == false)
            {
                return extent;
            }

            //// Obtain the selectset
            ISelectionSet selectionSet = (inputFeatureLayer as IFeatureLayerDefinition)?.DefinitionSelectionSet
                                         ?? (inputFeatureLayer as IDisplayTable)?.DisplaySelectionSet;

            if (selectionSet == null)
            {
                return extent;
            }

            // To handle point feature layers natively
            var isPointFeatureLayer = LayerUtils.GetShapeType(inputFeatureLayer) == esriGeometryType.esriGeometryPoint;

            selectionSet.Search(new QueryFilterClass(), true, out ICursor cursor);

            try
            {
                IFeature feature;
                while ((feature = cursor.NextRow() as IFeature) != null)
                {
                    var geometry = feature.Shape;
                    if (isPointFeatureLayer)
                    {
                        // To handle point feature layers natively
                        ((IPoint)geometry).QueryCoords(out double xCoordinate, out double yCoordinate);

                        if (xCoordinate > maxX)
                        {
                            maxX = xCoordinate;
                        }

                        if (yCoordinate > maxY)
                        {
                            maxY = yCoordinate;
                        }

                        if (xCoordinate < minX)
                        {
                            minX = xCoordinate;
                        }

                        if (yCoordinate < minY)
                        {
                            minY = yCoordinate;
                        }
                    }
                    else
                    {
                        // Getting extent for feature
                        // Normal case
                        geometry.QueryEnvelope(extent);

                        // Checking and applying extent coordinates
                        if (extent.XMax > maxX)
                        {
                            maxX = extent.XMax;
                        }

                        if (extent.YMax > maxY)
                        {
                            maxY = extent.YMax;
                        }

                        if (extent.XMin < minX)
                        {
                            minX = extent.XMin;
                        }

                        if (extent.YMin < minY)
                        {
                            minY = extent.YMin;
                        }
                    }
                }
            }
            finally
            {
                if (cursor != null && Marshal.IsComObject(cursor))
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }

            extent.PutCoords(minX, minY, maxX, maxY);

            return extent;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to scale extent or not.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool ExpandExtent { get; set; }

        /// <summary>
        /// Gets or sets identifier field.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use extent or not.
        /// </summary>
        [XtCustomizableProperty(false, IsHidden = true)]
        public bool UseExtent { get; set; }

        #endregion

    }
}
