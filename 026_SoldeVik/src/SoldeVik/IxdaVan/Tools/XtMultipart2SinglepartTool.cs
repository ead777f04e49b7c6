/*
 * Splits the multipart features of an input layer (multipoints, polylines or polygons) into
 * single-part features and writes them to a new feature class. ConstructParameters builds four
 * parameters: the input layer, the output class, the split method and an optional id field, with
 * the output and the id field depending on the input. UpdateParameters refreshes the default
 * output path, schema, geometry type and allowed methods as the inputs change, and
 * ValidateParameterInternal checks each parameter by its name. Execute reads the same parameters,
 * records usage statistics, honours the overwrite setting and hands the work to
 * MultipartToSinglepartExecutor. SaveParametersState and LoadParametersState carry the id field
 * choice through the customizable IdField property.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    sealed class XtMultipart2SinglepartTool : XtBaseTool
    {
        /// <summary>
        /// Passed to GenerateDefaultOutputValue as the base for the default output name. It matches
        /// the name given to the base constructor.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "SplitMultipartShapes";
        /// <summary>
        /// These names are the keys every method uses to look parameters up in IXtParameters, so
        /// renaming one breaks each lookup and cast that uses it.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string OutputFeatureClassParamName = "out_feature_class";
        public const string IdFieldParamName = "id_field_name";
        public const string SplitMethodParamName = "method";

        public XtMultipart2SinglepartTool() : 
            base("SplitMultipartShapes", Resources.LocalizedText263) { }

        /// <summary>
        /// Background execution is refused when either the input feature class or the output
        /// workspace is a personal geodatabase. The input is checked first and returns early.
        /// Otherwise the output workspace decides. Any exception, such as a failed cast or member
        /// access while a parameter is unset, is swallowed, and the value stored by the last
        /// successful check is returned. That value starts as true.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                /* personal gdb requires DAO - only in classic geoprocessing*/
                var dataset = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName])
                    .FeatureLayer.FeatureClass as IDataset;
                if (dataset.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // True only when the output workspace is not a personal geodatabase, the input
                // having already passed the same test.
                _canBeExecutedInBackground = !((SoldeVikGPFeatureClassParameter) parameters[OutputFeatureClassParamName].GpParameter)
                    .Workspace.IsPersonalGdbWorkspace();
            }
            catch 
            { /*ignored*/
            }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Order matters: the output's dependency looks the input up by name, so the input must be
        /// added first, and the id field depends on both earlier parameters.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            //This is the array that holds the parameters      
            IXtParameters gp_parameters = new XtParameters();

            //Input feature layers:
            XtFeatureLayerParameter input_features = new XtFeatureLayerParameter(
                Name,
                InputFeaturesParamName,
                XtParameterType.Required,
                XtParameterDirection.ESRI_Input)
                {
                    SupportedGeometryTypes = XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
                };
            gp_parameters.Add(input_features);
            
            // output feature class
            XtFeatureClassParameter out_features = new XtFeatureClassParameter(
                Name,
                OutputFeatureClassParamName,
                XtParameterType.Required, 
                XtParameterDirection.ESRI_Output)
                {
                    GpParameterEdit =
                    {
                        Schema = new GPFeatureSchemaClass() {CloneDependency = true}
                    }
                };
            out_features.AddDependency(gp_parameters[InputFeaturesParamName]);
            gp_parameters.Add(out_features);

            /*metods*/
            XtEnumValueParameter<SplitMultipartMethod> methodParam = new XtEnumValueParameter<SplitMultipartMethod>(Name,
                                                SplitMethodParamName,
                                                XtParameterType.Required,
                                                XtParameterDirection.ESRI_Input)
                                                {
                                                    Value = SplitMultipartMethod.MultipartSimpleFeature
                                                };           
            gp_parameters.Add(methodParam);

            /*add input id field*/
            XtStringValueParameter idFieldParam = new XtStringValueParameter(Name,
                                                    IdFieldParamName,
                                                    XtParameterType.Optional,
                                                    XtParameterDirection.ESRI_Input);
            idFieldParam.AddDependency(gp_parameters[InputFeaturesParamName]);
            idFieldParam.AddDependency(out_features);
            gp_parameters.Add(idFieldParam);

            return gp_parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, so the helpers below see the current parameter values.
            base.UpdateParameters(parameters, gpEnvManager);
            // default output name
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath, 
                                                   parameters[OutputFeatureClassParamName], 
                                                   parameters[InputFeaturesParamName]);

            // output type
            XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeatureClassParamName]);
            // schema
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[InputFeaturesParamName],
                                                      parameters[OutputFeatureClassParamName],
                                                      parameters[IdFieldParamName]);

            var input = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            // Each part of a multipoint is a single point, so a Multipoint input gives a Point
            // output, while polylines and polygons keep their own type. For example, a multipoint
            // with three points yields three Point features.
            XtGeometryType geomType = (input.ShapeType == XtGeometryType.Multipoint)
                        ? XtGeometryType.Point 
                        : input.ShapeType;

            // basic spliting methods
            var methodParam = (XtEnumValueParameter<SplitMultipartMethod>)parameters[SplitMethodParamName];
            // When the input is empty its shape type is not trusted, so every method stays
            // available; a non-empty multipoint input allows only MultipartSimpleFeature.
            var allowedMethods = (!input.IsEmpty && input.ShapeType == XtGeometryType.Multipoint)
                                 ? new[] { SplitMultipartMethod.MultipartSimpleFeature }
                                 : Enum.GetValues(typeof(SplitMultipartMethod)).Cast<SplitMultipartMethod>().ToArray();
            // MultipartSimpleFeature is passed as the fallback value when the list of allowed
            // methods is rebuilt.
            methodParam.ReInitialize(allowedMethods, SplitMultipartMethod.MultipartSimpleFeature);

            // The geometry type is set after the schema fields, and it uses the Point mapping
            // computed above.
            XtGpUtilities.UpdateSchemaGeometryType(parameters[OutputFeatureClassParamName], geomType);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                     IXtParameter param, IXtParameters parameters,
                                     XtGpEnvManager gpEnvManager = null,
                                     bool invokedFromGpTool = false)
        {
            // Only the input, output and id field are checked here; the split method gets no extra
            // validation.
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    var sourceParam = param as IXtDataSourceParameter;
                    XtParameterValidator.WarnIfNoRecords(result, sourceParam);
                    break;
                case OutputFeatureClassParamName:
                    /*check if source is not target*/
                    if (XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName],
                                                             parameters[OutputFeatureClassParamName]).Not())
                        result.AddError(Resources.LocalizedText209, XtErrorType.IsNotSuggestion);
                    var outputParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParam);

                    // issue warning if current output will be overwritten
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParam,
                                                                   XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case IdFieldParamName:
                    // issue error if OID field or resulting field names are duplicated
                    var idFieldValidation = 
                        XtGpUtilities.ValidateFieldName(parameters[InputFeaturesParamName], 
                                                        parameters[OutputFeatureClassParamName],  
                                                        param, 
                                                        null, 
                                                        true, 
                                                        true);
                    // The validation's error is added whatever ValidateFieldName returned, so the
                    // outcome depends on what that error holds.
                    result.AddError(idFieldValidation.Error, XtErrorType.IsNotSuggestion);
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters,
            TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var inputFeatures = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            var inputLayer = inputFeatures.Layer.OriginalObject as IFeatureLayer;
            // Selected features are used only when the layer's original object is an
            // IFeatureLayer, it has a selection, and the environment allows selections to be used.
            bool useSelectedFeatures = inputLayer != null &&
                                       inputFeatures.HasSelectedObjects && 
                                       inputFeatures.CanUseSelectedObjects(gpEnvManager);

            // workspace and feature class name
            var outputFcParam = (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];
            SoldeVikGPFeatureClassParameter toolParam = outputFcParam.GpParameter;
            // A feature dataset, when set, takes precedence over the bare workspace as the place
            // to write the output.
            object outputWks = (object)toolParam.FeatureDataset ?? toolParam.Workspace;
            string outName = toolParam.FeatureClassName;
            string gdbIdFieldName = ((XtStringValueParameter)parameters[IdFieldParamName]).Value;

            // When the environment marks the id field parameter as skipped, the name is cleared,
            // so no id field is added even if the user entered one.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, global::IxdaVan.StringLookup.Decrypt("", 57363), IdFieldParamName))
                gdbIdFieldName = string.Empty;
            /*use field is provided by user*/
            var addInputIdField = (!string.IsNullOrWhiteSpace(gdbIdFieldName));
            var idFiled = addInputIdField ? gdbIdFieldName : string.Empty;

            // statistics
            var outParam = (XtEnumValueParameter<SplitMultipartMethod>)parameters[SplitMethodParamName];
            // Statistics are written before the overwrite check, so they are recorded even when
            // the run stops there.
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addInputIdField);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputFeatures, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputFeatures, Name, useSelectedFeatures);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputFcParam, Name);
            global::IxdaVan.ParameterStatistics.WriteEnumValue(outParam, Name, StatisticsPropertyType.Method);

            // override outputs?
            if (XtGpUtilities.OverwriteDataset(toolParam.GpParameter.Value, 
                gpEnvManager?.OverwriteOutput ?? true).Not())
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, 
                                                 outputFcParam.ValueAsText), gpMessages);
                return;
            }

            // execute
            var executor = new MultipartToSinglepartExecutor
            {
                InputFeatureLayer = inputLayer,
                UseSelectedFeatures = useSelectedFeatures,
                OutputStorage = outputWks,
                OutputFeatureClassName = outName,
                IdFieldName = idFiled,
                SplitMethod = outParam.Value
            };
            // A null tracker passes a null cancel object, so the run cannot be cancelled.
            executor.Execute( tracker?.TrackCancel);
        }

        /// <summary>
        /// IdField is created on first save, then takes the parameter's AddField flag and its field
        /// name.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            if (IdField == null) IdField = new XtIdField();
            var fieldParam = (XtStringValueParameter)parameters[IdFieldParamName];
            IdField.Add = fieldParam.AddField;
            IdField.FieldName = fieldParam.Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            // Without saved state, the id field parameter keeps the defaults set in
            // ConstructParameters.
            if (IdField != null)
            {
                var fieldParam = (XtStringValueParameter)parameters[IdFieldParamName];
                fieldParam.AddField = IdField.Add;
                fieldParam.Value = IdField.FieldName;
            }
        }

        [XtCustomizableProperty]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// This field starts as true and is replaced each time CanBeExecutedInBackground completes
        /// its checks.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
    }
}
