/*
 * Builds polyline features from point features as a geoprocessing tool, with optional grouping by
 * a field, ordering by a field, a length tolerance and a choice to close each line.
 * ConstructParameters defines the six parameters, and ValidateParameterInternal and
 * UpdateParameters check them and fill in a default output path. Execute reads them back by name,
 * stops if the output may not be overwritten, and otherwise packs them into Many2OneParams for
 * Many2OneAggregator to write the output. SaveParametersState and LoadParametersState carry the
 * close-line choice through the ClosedLine property. A small geometry operator class follows in a
 * second namespace.
 */
namespace SoldeVik.IxdaVan.Tools.PointsToPolylines
{
    using SoldeVik.Common.Converters;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Validation;
    using SoldeVik.IxdaVan.Tools.Customization;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geoprocessing;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using SoldeVik.Utils.AL;
    using Many2One;
    using Properties;

    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtPoints2PolylinesTool : XtBaseTool
    {
        #region Fields

        /// <summary>
        /// Passed to GenerateDefaultOutputValue in UpdateParameters as the base from which the
        /// default output dataset path is generated.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "PolylinesFromPoints";

        /// <summary>
        /// These names are the keys used both when the parameters are created and when they are
        /// looked up with parameters[...] in validation, Execute and state handling, so a renamed
        /// key must match everywhere.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string OutputFeatureClassParamName = "out_feature_class";
        public const string GroupByFieldParamName = "group_by_field";
        public const string OrderByFieldParamName = "order_by_field";
        public const string ToleranceParamName = "tolerance";
        public const string CloseLineParamName = "close_line";
        /// <summary>
        /// Caches the last background-execution decision. It starts as true, and when a later check
        /// throws, the value from the previous call is returned unchanged.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        #endregion

        #region Constructor

        public XtPoints2PolylinesTool()
            : base(global::IxdaVan.StringLookup.Decrypt("", 63357), Resources.LocalizedText263)
        {
        }

        #endregion

        /// <summary>
        /// Checks run in a fixed order and the first match wins: an edit in progress gives false,
        /// input stored in a personal geodatabase gives false, and an unset flag gives true.
        /// Otherwise the answer depends on the output workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // Any failure along this chain of casts and properties, such as a missing feature
                // layer, is caught below and leaves the cached value in place.
                if ((((XtFeatureLayerParameter) parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                var outputFeatureClassParameter = parameters[OutputFeatureClassParamName].GpParameter as SoldeVikGPFeatureClassParameter;
                // Background execution is allowed only when the output workspace is not a personal
                // geodatabase.
                _canBeExecutedInBackground = !outputFeatureClassParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var extInputLayer = new XtFeatureLayerParameter(Name, InputFeaturesParamName, XtParameterType.Required, XtParameterDirection.Input);
            // Limits the input choices to point layers, since the tool joins points into lines.
            extInputLayer.SupportedGeometryTypes = XtGeometryType.Point;

            var ourOutDataset = new XtFeatureClassParameter(
                Name,
                OutputFeatureClassParamName,
                XtParameterType.Required,
                XtParameterDirection.Output);
            // The output schema is taken from the input through the dependency added below and is
            // forced to simple polyline features.
            ourOutDataset.GpParameterEdit.Schema = new GPFeatureSchemaClass()
            {
                CloneDependency = true,
                GeometryTypeRule = (esriGPSchemaGeometryType)3,
                GeometryType = esriGeometryType.esriGeometryPolyline,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = (esriGPSchemaFeatureType)1
            };
            ourOutDataset.AddDependency(extInputLayer, false);

            // The order-by filter accepts Blob fields, while the group-by filter below does not,
            // so only ordering can use a Blob field.
            var fieldFilter = new XtFieldType[]
                {
                    XtFieldType.Blob, 
                    XtFieldType.Date, 
                    XtFieldType.Double, 
                    XtFieldType.Float, 
                    XtFieldType.Short, 
                    XtFieldType.Long, 
                    XtFieldType.Text
                };

            var extGroupByFieldParam = new XtFieldParameter(
                Name, GroupByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
            extGroupByFieldParam.AddFilters(new XtFieldType[]
                {
                    XtFieldType.Date, 
                    XtFieldType.Double, 
                    XtFieldType.Float, 
                    XtFieldType.Short, 
                    XtFieldType.Long, 
                    XtFieldType.Text
                });
            // Makes the field list of the group-by parameter come from the chosen input layer. The
            // order-by parameter does the same below.
            extGroupByFieldParam.AddDependency(extInputLayer, false);

            var extOrderByFieldParam = new XtFieldParameter(
                Name, OrderByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
            extOrderByFieldParam.AddFilters(fieldFilter);
            extOrderByFieldParam.AddDependency(extInputLayer, false);

            XtLengthValueParameter extToleranceParam = new XtLengthValueParameter(
                Name, ToleranceParamName, XtParameterType.Optional, XtParameterDirection.Input);

            XtEnumValueParameter<CloseLineOption> extCloseLineOptionParam = new XtEnumValueParameter<
                CloseLineOption>(
                Name, CloseLineParamName, XtParameterType.Optional, XtParameterDirection.Input, null);

            // Execute and the validators reach parameters by name, not by position.
            var toolParameters = new XtParameters();
            toolParameters.Add(extInputLayer);
            toolParameters.Add(ourOutDataset);
            toolParameters.Add(extGroupByFieldParam);
            toolParameters.Add(extOrderByFieldParam);
            toolParameters.Add(extToleranceParam);
            toolParameters.Add(extCloseLineOptionParam);

            return toolParameters;
        }

        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result,
            IXtParameter param,
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            // Only the input, output, group-by and order-by parameters are checked here. Tolerance
            // and close-line values pass through unchecked.
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case OutputFeatureClassParamName:
                    // The output must not be the same dataset as the input. A match adds an error,
                    // but the remaining output checks still run.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName], parameters[OutputFeatureClassParamName]))
                    {
                        result.AddError(Resources.LocalizedText209);
                    }

                    var p = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, p);

                    // The "dataset exists" notice is skipped when validation comes from a GP tool
                    // run. Otherwise it uses the runner's current overwrite setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, p, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }

                    break;
                case GroupByFieldParamName:
                    var groupByFieldParam = (XtFieldParameter)param;
                    // A group-by field is rejected only when the input layer has no OID and a
                    // field name is actually chosen. An empty choice always passes.
                    if (!((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).HasOID)
                    {
                        if (!string.IsNullOrEmpty(groupByFieldParam.SelectedFieldName))
                        {
                            result.AddError(Resources.LocalizedString192);
                        }
                    }
                    break;
                case OrderByFieldParamName:
                    var orderByFieldParam = (XtFieldParameter)param;
                    // Applies the same OID rule as group-by, with its own error text.
                    if (!((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).HasOID)
                    {
                        if (!string.IsNullOrEmpty(orderByFieldParam.SelectedFieldName))
                        {
                            result.AddError(Resources.LocalizedString202);
                        }
                    }
                    break;
            }

            return result;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            // Without an environment manager, null is passed in place of its reference when the
            // default output value is generated.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, ToolNameToGenerateDefaultPath, parameters[OutputFeatureClassParamName], parameters[InputFeaturesParamName], false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(
                parameters[OutputFeatureClassParamName],
                XtDatasetType.FeatureClass);
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var extInputLayer = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            IFeatureLayer ourInputLayer = extInputLayer.FeatureLayer;
            // SelectedField is null when no group field is chosen. That sets UseGroup to false and
            // GroupFields to null below.
            var groupByField = ((XtFieldParameter)parameters[GroupByFieldParamName]).SelectedField;
            var orderByFieldName = ((XtFieldParameter)parameters[OrderByFieldParamName]).SelectedFieldName;
            var toleranceParam = (XtLengthValueParameter)parameters[ToleranceParamName];
            var extUnitsParam = toleranceParam.GpParameter;
            global::IxdaVan.ParameterStatistics.WriteToleranceUnits(toleranceParam, Name);
            var closeLineOption = (XtEnumValueParameter<CloseLineOption>)parameters[CloseLineParamName];
            var extOutputFeatureClass = (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];
            var ourOutputFeatureClass = extOutputFeatureClass.GpParameter;
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(extInputLayer, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(extOutputFeatureClass, Name);
            IDataset outDataset = ourOutputFeatureClass.FeatureDataset ?? (ourOutputFeatureClass.Workspace as IDataset);
            var outputStorage = new OutputStorage();
            outputStorage.InitFromGpTool(outDataset, ourOutputFeatureClass.FeatureClassName);
            // Only selected features are processed when the environment allows it, the layer
            // exists and it has a selection. In every other case, all features are used.
            var useSelected = extInputLayer.CanUseSelectedObjects(gpEnvManager) && ourInputLayer != null && LayerUtils.HasSelection(ourInputLayer);

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(extInputLayer, Name, useSelected);

            // Ordering is turned on only for a non-blank field name. The tolerance copies both
            // units and value from the length parameter.
            var many2OneParams = new Many2OneParams
            {
                UseSelected = useSelected,
                UseGroup = groupByField != null,
                OutputStorage = outputStorage,
                AddToCurrentMap = true,
                InputLayer = ourInputLayer,
                GroupFields = groupByField != null ? new IXtField[] { groupByField } : null,
                UseOrder = !string.IsNullOrWhiteSpace(orderByFieldName),
                OrderFieldName = orderByFieldName,
                Tolerance = new Tolerance { Units = extUnitsParam.Units, Value = extUnitsParam.Value }
            };
            // With no environment manager, overwriting counts as allowed. If the dataset cannot be
            // overwritten, an error is reported and the method returns before any output is
            // created.
            if (!XtGpUtilities.OverwriteDataset(ourOutputFeatureClass.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString334, extOutputFeatureClass.ValueAsText), gpMessages);
                return;
            }
            
            // Lines are closed only for CREATE_CLOSED_LINE. Any other option value gives open
            // lines.
            var mc = new global::IxdaVan.Many2OneAggregator(many2OneParams, closeLineOption.Value == CloseLineOption.CREATE_CLOSED_LINE);
            ReadOnlyCollection<string> statusMessages;
            // A null tracker passes a null cancel tracker. The returned status messages are not
            // used after this call.
            mc.CreateOutputFeatureClass(tracker != null ? tracker.TrackCancel : null, out statusMessages);
        }


        /// <summary>
        /// Hidden customizable property that keeps the close-line choice as a bool between saving
        /// and loading parameter state.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public bool ClosedLine
        {
            get;
            set;
        }

        public override void SaveParametersState(SoldeVik.IxdaVan.Core.IXtParameters parameters)
        {
            XtEnumValueParameter<CloseLineOption> closeLineOptionParam;
            base.SaveParametersState(parameters);
            closeLineOptionParam = (XtEnumValueParameter<CloseLineOption>)parameters[CloseLineParamName];
            // Stores true only for CREATE_CLOSED_LINE. Every other option is saved as false.
            ClosedLine = (closeLineOptionParam.Value == CloseLineOption.CREATE_CLOSED_LINE);
        }

        /// <summary>
        /// Maps the stored flag back to the enum: true restores CREATE_CLOSED_LINE and false
        /// restores NO_CLOSED_LINE.
        /// </summary>
        public override void LoadParametersState(SoldeVik.IxdaVan.Core.IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            ((XtEnumValueParameter<CloseLineOption>)parameters[CloseLineParamName]).Value = ClosedLine ? CloseLineOption.CREATE_CLOSED_LINE : CloseLineOption.NO_CLOSED_LINE;
        }
    }
}

namespace IxdaVan
{
    /// <summary>
    /// Geometry operator built on a spatial reference, with true passed to the base constructor. It
    /// reports polygon as its geometry type.
    /// </summary>
    internal sealed class PolylineGeometryProvider : GeometryOperatorBase
    {
        public PolylineGeometryProvider(ESRI.ArcGIS.Geometry.ISpatialReference spatialReference) : base(spatialReference, true)
        {
        }

        protected override ESRI.ArcGIS.Geometry.esriGeometryType GeometryType
        {
            get
            {
                return ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon;
            }
        }
    }
}
