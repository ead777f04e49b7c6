using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// An IxdaVan tool that computes the convex hull of the features in a polygon, line, or point 
    /// feature class.
    /// </summary>
    /// <remarks>
    /// An IxdaVan tool that computes the convex hull of the features in a polygon, line, or point 
    /// feature class.  Features are optionally grouped by the specified attributes.
    /// <para>
    /// Required Parameters:
    /// </para>
    /// <list type="table">
    ///     <listheader>
    ///         <term>Display Name</term>
    ///         <term>Name</term>
    ///         <term>Data Type</term>
    ///         <term>Description</term>
    ///         <term>Direction</term>
    ///     </listheader>
    ///     <item>
    ///         <term>Input Features</term>
    ///         <term>inputFeatures</term>
    ///         <term>XtFeatureLayerParameter</term>
    ///         <term>The layer to use as input features.</term>
    ///         <term>Input</term>
    ///     </item>
    ///     <item>
    ///         <term>Output Feature Class</term>
    ///         <term>outputFeatureClass</term>
    ///         <term>XtFeatureClassParameter</term>
    ///         <term>An output feature class containing the generated convex hull features.</term>
    ///         <term>Output</term>
    ///     </item>
    /// </list>
    /// 
    /// <para>
    /// Optional Parameters:
    /// </para>
    /// <list type="table">
    ///     <listheader>
    ///         <term>Display Name</term>
    ///         <term>Name</term>
    ///         <term>Data Type</term>
    ///         <term>Description</term>
    ///         <term>Direction</term>
    ///         <term>Default Value</term>
    ///     </listheader>
    ///     <item>
    ///         <term>Fields to Group By</term>
    ///         <term>fieldsToGroupBy</term>
    ///         <term>XtFieldsParameter</term>
    ///         <term>The fields to use for grouping the generated convex hulls.</term>
    ///         <term>Input</term>
    ///         <term>&lt;none&gt;</term>
    ///     </item>
    ///     <item>
    ///         <term>Buffer Distance</term>
    ///         <term>bufferDistance</term>
    ///         <term>XtLengthValueParameter</term>
    ///         <term>The distance in linear units for buffering the generated convex hull features.</term>
    ///         <term>Input</term>
    ///         <term>&lt;none&gt;</term>
    ///     </item>
    /// </list>
    /// </remarks>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtConvexHullTool : XtBaseTool
    {
        /// <summary>
        /// The geometry types supported by the Input Features parameter.
        /// </summary>
        internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Point | XtGeometryType.Polyline | XtGeometryType.Polygon;

        /// <summary>
        /// Whether the tool can be executed in a background thread. 
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Initializes a new instance of the XtConvexHullTool class.
        /// </summary>
        public XtConvexHullTool()
            : base("DocumentedTools_XT_ConvexHull() :> SoldeVik.IxdaVan.Tools.Resources.ConvexHullTool.xml",
                   Resources.LocalizedText253)
        {
        }
        /// <summary>
        /// Gets or sets the buffer distance configuration.
        /// </summary>
        [XtCustomizableProperty]
        public BufferConfig Buffer { get; set; }
        /// <summary>
        /// Whether the tool can be executed in a background thread.
        /// </summary>
        /// <param name="parameters">The input parameters of the tool.</param>
        /// <returns>Whether the tool can be executed in a background thread.</returns>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // Determine whether the input is a personal geodatabase.
                var inputFeatureLayerParameter = (XtFeatureLayerParameter)parameters[XtParameterName.inputFeatures];
                if ((inputFeatureLayerParameter.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // Determine whether the output is a personal geodatabase.
                var outputFeatureClassParameter = parameters[XtParameterName.outputFeatureClass].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !outputFeatureClassParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }
        /// <summary>
        /// Constructs the input parameters for the tool.
        /// </summary>
        /// <returns>The newly constructed parameters.</returns>
        public override IXtParameters ConstructParameters()
        {
            // Create the parameters.
            var inputFeatures = new XtFeatureLayerParameter(
                                      Name,
                                      XtParameterName.inputFeatures,
                                      XtParameterType.Required,
                                      XtParameterDirection.Input)
                                      { SupportedGeometryTypes = InputFeaturesGeometryTypes };

            var outputFeatureClass = new XtFeatureClassParameter(
                                           Name,
                                           XtParameterName.outputFeatureClass,
                                           XtParameterType.Required,
                                           XtParameterDirection.Output);

            outputFeatureClass.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryType = esriGeometryType.esriGeometryPolygon,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
                FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsFirstDependencyFIDs
            };

            outputFeatureClass.AddDependency(inputFeatures, false);

            var fieldsToGroupBy = new XtFieldsParameter(
                                        Name,
                                        XtParameterName.fieldsToGroupBy,
                                        XtParameterType.Optional,
                                        XtParameterDirection.Input);

            fieldsToGroupBy.AddFilters(new[]
                {
                    XtFieldType.OID,
                    XtFieldType.SmallInteger,
                    XtFieldType.Integer,
                    XtFieldType.Single,
                    XtFieldType.Double,
                    XtFieldType.String,
                    XtFieldType.Date
                });

            fieldsToGroupBy.AddDependency(inputFeatures, false);

            var xtBufferDistance = new XtLengthValueParameter(
                                         Name,
                                         XtParameterName.bufferDistance,
                                         XtParameterType.Optional,
                                         XtParameterDirection.Input)
                                         { Minimum = Double.MinValue };

            xtBufferDistance.AddDependency(inputFeatures, true);

            // Store the parameters in the parameters collection.
            return new XtParameters
                {
                    inputFeatures,
                    outputFeatureClass,
                    fieldsToGroupBy,
                    xtBufferDistance
                };
        }
        /// <summary>
        /// Updates the tool's parameters. 
        /// </summary>
        /// <param name="parameters">The input parameters of the tool.</param>
        /// <param name="gpEnvManager">The manager of the geoprocessing environment.</param>
        public override void UpdateParameters(IXtParameters parameters,
                                              XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var inputFeatureLayerParameter = (XtFeatureLayerParameter)parameters[XtParameterName.inputFeatures];
            var outputFeatureClassParameter = (XtFeatureClassParameter)parameters[XtParameterName.outputFeatureClass];
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, outputFeatureClassParameter, inputFeatureLayerParameter, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outputFeatureClassParameter, XtDatasetType.FeatureClass);

            // Set the z/m enable values based on the input.
            if ((outputFeatureClassParameter.GpParameter3.Schema as IGPFeatureSchema) != null &&
                inputFeatureLayerParameter.Fields != null &&
                inputFeatureLayerParameter.Fields.Bridge.OriginalObject is IFields)
            {
                var requiredFields = (IFieldsEdit)((IObjectClassDescription)new FeatureClassDescriptionClass()).RequiredFields;

                // Determine which field is the geometry field.
                int geometryFieldIndex = ((IFields) requiredFields).FindFieldByType(esriFieldType.esriFieldTypeGeometry, false);
                if (geometryFieldIndex >= 0)
                {
                    var geometryField = (IFieldEdit2) requiredFields.Field[geometryFieldIndex];
                    var geometryDef = (IGeometryDefEdit) geometryField.GeometryDef;
                    geometryDef.GeometryType = esriGeometryType.esriGeometryPolygon;
                    geometryDef.HasM = inputFeatureLayerParameter.HasM;
                    geometryDef.HasZ = inputFeatureLayerParameter.HasZ;
                    geometryField.GeometryDef = (IGeometryDef) geometryDef;
                }

                // Find the fields that are actually selected.
                var selectedFields = ((XtFieldsParameter)parameters[XtParameterName.fieldsToGroupBy]).GpParameter.SelectedFields;
                foreach (var field in selectedFields.Where(f => f != null))
                {
                    IField outPutField;
                    if (!field.Editable)
                    {
                        var newField = new FieldClass()
                        {
                            AliasName = field.AliasName,
                            DefaultValue = field.DefaultValue,
                            Domain = field.Domain,
                            DomainFixed = field.DomainFixed,
                            Editable = true,
                            IsNullable = true,
                            Length = field.Length,
                            Name = field.Name,
                            Precision = field.Precision,
                            Required = false,
                            Scale = field.Scale,
                            Type = field.Type == esriFieldType.esriFieldTypeOID
                                ? esriFieldType.esriFieldTypeInteger
                                : field.Type
                        };
                        outPutField = newField;
                    }
                    else
                    {
                        outPutField = GpUtils.CloneField(field);
                    }
                    requiredFields.AddField(outPutField);
                }
                // Add those additional fields to the output schema.
                var schema = (IGPFeatureSchema) outputFeatureClassParameter.GpParameter3.Schema;
                schema.AdditionalFields = (IFields) (requiredFields.FieldCount > 0 ? requiredFields : null);
            }
        }
        /// <summary>
        /// Perform validation on the provided parameter within the context of the other provided parameters.
        /// </summary>
        /// <param name="result">The validation result to update.</param>
        /// <param name="param">The parameter to be validated.</param>
        /// <param name="parameters">The input parameters of the tool.</param>
        /// <param name="gpEnvManager">The geoprocessing environment manager.</param>
        /// <param name="invokedFromGpTool">Whether the validation is invoked by a GP tool.</param>
        /// <returns>The validation result object.</returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                                         IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case XtParameterName.inputFeatures:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case XtParameterName.outputFeatureClass:
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[XtParameterName.inputFeatures], parameters[XtParameterName.outputFeatureClass]))
                        result.AddError(Resources.LocalizedText209, XtErrorType.ForceRun);
                    var outputFeatureClass = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFeatureClass);
                    if (invokedFromGpTool)
                        break;
                    XtParameterValidator.NotifyIfDatasetExists(result, outputFeatureClass, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case XtParameterName.bufferDistance:
                    result.AddError(ValidateBuffer(param, parameters), XtErrorType.ForceRun);
                    break;
                case XtParameterName.fieldsToGroupBy:
                    var fieldsToGroupByparam = (XtFieldsParameter) param;
                    if (((XtFeatureLayerParameter)parameters[XtParameterName.inputFeatures]).HasOID)
                        break;
                    var fields = fieldsToGroupByparam.SelectedFields;
                    var hasAnyField = fields != null && fields.Any();
                    if (hasAnyField)
                        result.AddError(Resources.LocalizedString192, XtErrorType.ForceRun);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Validates the tool's buffer parameter.
        /// </summary>
        /// <param name="param">The parameter to be validated.</param>
        /// <param name="parameters">The input parameters of the tool.</param>
        /// <returns>An empty string if the buffer parameter is valid.
        /// An error message string if it is invalid.</returns>
        private string ValidateBuffer(IXtParameter param, IXtParameters parameters)
        {
            var layer = ((XtFeatureLayerParameter)parameters[XtParameterName.inputFeatures]).Layer;
            IFeatureLayer featureLayer;
            if(layer == null)
            {
                featureLayer = null;
            }
            else
            {
                featureLayer = layer.OriginalObject as IFeatureLayer;
            }
            // Get the semi-major axis of the input features.
            if (featureLayer != null)
            {
                var semiMajorAxis = GeometryUtils.GetSemiMajorAxis(((IGeoDataset)featureLayer.FeatureClass).SpatialReference);
                if (semiMajorAxis != null)
                {
                    var xtBuffer = (XtLengthValueParameter)parameters[XtParameterName.bufferDistance];
                    var buffer = UnitConverter.ConvertUnits(xtBuffer.Length ?? 0d,
                                                             xtBuffer.Units,
                                                             esriUnits.esriMeters);
                    var maxBuffer = 2d * semiMajorAxis;
                    if (buffer > maxBuffer)
                    {
                        // The buffer cannot be larger than twice the semi-major axis length.
                        return Resources.LocalizedString492;
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Saves the state of the tool's parameters.
        /// </summary>
        /// <param name="parameters">The input parameters of the tool.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var xtLengthValueParameter = (XtLengthValueParameter)parameters[XtParameterName.bufferDistance];
            if (Buffer == null)
                Buffer = new BufferConfig();
            Buffer.Value = xtLengthValueParameter.Value;
            Buffer.Units = xtLengthValueParameter.XtUnits;
        }
        /// <summary>
        /// Loads the state of the tool's parameters.
        /// </summary>
        /// <param name="parameters">The input parameters of the tool.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            if (Buffer != null)
            {
                var xtLengthValueParameter = (XtLengthValueParameter)parameters[XtParameterName.bufferDistance];
                xtLengthValueParameter.Value = Buffer.Value;
                xtLengthValueParameter.XtUnits = Buffer.Units;
            }
        }
        /// <summary>
        /// Runs this tool.
        /// </summary>
        /// <param name="parameters">The input parameters of the tool.</param>
        /// <param name="tracker">The object that keeps track of cancellation requests.</param>
        /// <param name="gpEnvManager">The manager of the geoprocessing environment.</param>
        /// <param name="gpMessages">The geoprocessing messages to use.</param>
        public override void Execute(IXtParameters parameters,
                                     TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null,
                                     IGPMessages gpMessages = null)
        {
            var xtInputFeatures = (XtFeatureLayerParameter)parameters[XtParameterName.inputFeatures];
            var featureLayer = xtInputFeatures.Layer.OriginalObject as IFeatureLayer;
            var useSelected = xtInputFeatures.CanUseSelectedObjects(gpEnvManager) && featureLayer != null
                              && LayerUtils.HasSelection(featureLayer);
            var xtOutputFeatures = (XtFeatureClassParameter)parameters[XtParameterName.outputFeatureClass];
            var gpFeatureClass = xtOutputFeatures.GpParameter;
            ParameterStatistics.WriteFeatureLayerInput(xtInputFeatures, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(xtInputFeatures, Name, useSelected);
            ParameterStatistics.WriteFeatureClassInput(xtOutputFeatures, Name);
            var workspace = (IDataset)gpFeatureClass.FeatureDataset ?? (IDataset)gpFeatureClass.Workspace;
            var outputName = gpFeatureClass.FeatureClassName;
            var outputStorage = new OutputStorage();
            outputStorage.InitFromGpTool(workspace, outputName);
            var groupFields = ((XtFieldsParameter)parameters[XtParameterName.fieldsToGroupBy]).SelectedFields;
            var xtBuffer = (XtLengthValueParameter)parameters[XtParameterName.bufferDistance];
            var buffer = xtBuffer.Length ?? 0d;
            var bufferUnits = xtBuffer.Units;

            ParameterStatistics.WriteBufferUnits(xtBuffer, Name);

            if (!XtGpUtilities.OverwriteDataset(gpFeatureClass.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(String.Format(Resources.LocalizedString334, xtOutputFeatures.DataSourcePath), gpMessages);
                return;
            }

            // Generate parameters
            var parameter = new ConvexHullParams
                {
                    InputLayer = featureLayer,
                    UseSelected = useSelected,
                    OutputStorage = outputStorage,
                    AddToCurrentMap = true,
                    UseGroup = groupFields.Any(),
                    GroupFields = groupFields,
                    BufferSize = UnitConverter.ConvertUnits(buffer,
                        bufferUnits,
                        ((IGeoDataset)featureLayer.FeatureClass).SpatialReference)
                };

            var result = new ConvexHullTool(parameter);
            ReadOnlyCollection<string> outputNames;
            result.CreateOutputFeatureClass(tracker?.TrackCancel, out outputNames);
        }

        /// <summary>
        /// The stored buffer distance configuration.
        /// </summary>
        public sealed class BufferConfig
        {
            /// <summary>
            /// Gets or sets the buffer distance value.
            /// </summary>
            [XtCustomizableProperty]
            public double? Value { get; set; }

            /// <summary>
            /// Gets or sets the buffer distance units.
            /// </summary>
            [XtCustomizableProperty(Units.Unknown)]
            public Units Units { get; set; }
        }
    }
}
