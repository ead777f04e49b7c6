/*
 * Defines a geoprocessing tool that overlays an input feature layer with a second layer and writes
 * a new feature class, optionally carrying attributes from both layers and adding an integer ID
 * field for each. ConstructParameters builds the named parameters that every other method later
 * looks up by key, so the keys must stay identical across all of them. UpdateParameters keeps the
 * output schema's extra fields and geometry type in step with the current selections, and
 * ValidateParameterInternal checks one parameter at a time against the others. Execute copies the
 * parameter values into an IdentityParams object, records usage statistics and hands the work to
 * IdentityExecutor. SaveParametersState and LoadParametersState carry the two ID field settings
 * through the InputIdField and OverlayIdField properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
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
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Tools.Identity
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtIdentityTool : XtBaseTool
    {
        #region XtIdentityTool: Constructor

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground; when a later call throws before
        /// assigning it, the previous answer (initially true) is what gets returned.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        public XtIdentityTool()
            : base("Identity", Resources.LocalizedText293)
        {
        }

        #endregion
       
        #region Methods: Public

        /// <summary>
        /// Decides whether the tool may run off the UI thread by checking, in order: an edit in
        /// progress, a personal geodatabase behind the input layer, a personal geodatabase behind
        /// the identity layer, and finally the output workspace. Any of the first three returns
        /// false at once; the output is only examined when IsFlagNotSet reports false.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception here (for example a parameter that isn't a feature layer or has no
            // feature class yet) is swallowed, and the cached field decides the result.
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }

                // Check whether the workspace is a personal geodatabase;
                // if it's a personal we have to run the operation directly within the UI
                var inputFc = (parameters["IN_FEATURES"] as XtFeatureLayerParameter).FeatureLayer.FeatureClass as IDataset;
                if (inputFc.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }

                // The identity layer gets the same personal-geodatabase check as the input layer,
                // because either source being personal forces UI-thread execution.
                var inputFc2 = (parameters["IDENTITY_FEATURES"] as XtFeatureLayerParameter).FeatureLayer.FeatureClass as IDataset;
                if (inputFc2.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }

                // When this check passes, the output workspace is not inspected and background
                // execution is allowed.
                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return true;
                }

                var outputFc = parameters["OUT_FEATURES"].GpParameter as SoldeVikGPFeatureClassParameter;
                // Background execution is allowed only when the output workspace is not a personal
                // geodatabase.
                _canBeExecutedInBackground = !outputFc.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // ignored
            }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the tool's eight parameters and wires the dependencies between them; the order of
        /// the returned collection, not the order of creation, is the order the parameters are
        /// listed in.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputLayerParam = new XtFeatureLayerParameter(Name, "IN_FEATURES", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
            };
            var identityFeaturesParam = new XtFeatureLayerParameter(Name, "IDENTITY_FEATURES", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
            };
            // The identity layer depends on the input layer, so changes to the input are
            // propagated to it.
            identityFeaturesParam.AddDependency(inputLayerParam, true);

            var outFeaturesParam = new XtFeatureClassParameter(Name, "OUT_FEATURES", XtParameterType.Required, XtParameterDirection.Output);
            // The output schema takes no fields from its dependencies and starts with an unknown
            // geometry type; UpdateParameters later fills AdditionalFields and GeometryType from
            // the current selections.
            outFeaturesParam.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryUnknown,
                ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentAsSpecified,
                FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsNone
            };
            // The output depends on both source layers, so selecting either layer can refresh the
            // default output value.
            outFeaturesParam.AddDependency(inputLayerParam, false);
            outFeaturesParam.AddDependency(identityFeaturesParam, false);

            // Attribute list for the input layer; it also depends on the output so its field
            // choices can be rechecked against the output workspace.
            var joinAttributesParam = new XtFieldsParameter(Name, "JOIN_ATTRIBUTES", XtParameterType.Optional, XtParameterDirection.Input);
            joinAttributesParam.AddDependency(inputLayerParam, false);
            joinAttributesParam.AddDependency(outFeaturesParam, true);

            // The identity attribute list also depends on the input attribute list, which the
            // BigInteger check in ValidateParameterInternal needs because it compares the two
            // lists.
            var identityJoinAttributesParam = new XtFieldsParameter(Name, "IDENTITY_JOIN_ATTRIBUTES", XtParameterType.Optional, XtParameterDirection.Input);
            identityJoinAttributesParam.AddDependency(identityFeaturesParam, false);
            identityJoinAttributesParam.AddDependency(outFeaturesParam, true);
            identityJoinAttributesParam.AddDependency(joinAttributesParam, true);

            var addInputIdField = new XtStringValueParameter(Name, "ADD_INPUT_ATTR", XtParameterType.Optional, XtParameterDirection.Input);
            // Restricts the input attribute list to the storable field types computed in
            // FieldTypes.
            joinAttributesParam.AddFilters(FieldTypes);
            addInputIdField.AddDependency(joinAttributesParam, false);
            addInputIdField.AddDependency(identityJoinAttributesParam, false);
            addInputIdField.AddDependency(inputLayerParam, false);
            addInputIdField.AddDependency(outFeaturesParam, false);

            var overlayIdField = new XtStringValueParameter(Name, "ADD_OVERLAY_ATTR", XtParameterType.Optional, XtParameterDirection.Input);
            // The identity attribute list gets the same storable-type filter as the input list.
            identityJoinAttributesParam.AddFilters(FieldTypes);
            overlayIdField.AddDependency(joinAttributesParam, false);
            overlayIdField.AddDependency(identityJoinAttributesParam, false);
            overlayIdField.AddDependency(inputLayerParam, false);
            overlayIdField.AddDependency(outFeaturesParam, false);
            // The two ID-field parameters depend on each other, because each one's name must not
            // clash with the other's.
            addInputIdField.AddDependency(overlayIdField, false);
            overlayIdField.AddDependency(addInputIdField, false);

            // Tolerance starts at 0 in unknown units; Execute also falls back to 0 when the value
            // is null.
            var toleranceParam = new XtLengthValueParameter(Name, "CLUSTER_TOLERANCE", XtParameterType.Optional, XtParameterDirection.Input)
            {
                Units = esriUnits.esriUnknownUnits,
                Value = 0
            };

            return new XtParameters
            {
                inputLayerParam,
                joinAttributesParam,
                addInputIdField,
                identityFeaturesParam,
                identityJoinAttributesParam,
                overlayIdField,
                outFeaturesParam,
                toleranceParam
            };
        }

        /// <summary>
        /// Refreshes the output parameter after the base update: it fills a default output path,
        /// adjusts its file extension for the shapefile dataset type, then rebuilds the output
        /// schema's extra fields from both attribute lists and both ID field names, and copies the
        /// input geometry type.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var inputLayerParam = (XtFeatureLayerParameter)parameters["IN_FEATURES"];
            var outFeaturesParam = (XtFeatureClassParameter)parameters["OUT_FEATURES"];

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, Name, outFeaturesParam, inputLayerParam, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outFeaturesParam, XtDatasetType.Shapefile);

            // Without an output value there is no schema to update.
            if (outFeaturesParam.IsEmpty)
            {
                return;
            }
            // An output value that the user has not altered is cleared to empty text; the schema
            // update below still runs.
            if (outFeaturesParam.GpParameter.Altered == false)
            {
                outFeaturesParam.ValueAsText = string.Empty;
            }
            var schema = ((IGPParameter3)outFeaturesParam.GpParameter.GpParameter).Schema;
            if (schema == null)
            {
                return;
            }

            #region Update outFeaturesParam.Schema.AdditionalFields

            var schemaFtr = schema as IGPFeatureSchema;
            // Clears the previous pass's extra fields first, so fields dropped from a selection
            // don't linger in the schema.
            schemaFtr.AdditionalFields = null;

            IFields fields = new FieldsClass();

            #region Set fields for given lists

            var joinAttributesParam = (XtFieldsParameter)parameters["JOIN_ATTRIBUTES"];
            if (!joinAttributesParam.IsEmpty)
            {
                var selectedFields = joinAttributesParam.SelectedFields;
                if (selectedFields != null)
                {
                    // Each selected field is cloned before being added, so the schema holds its
                    // own field objects rather than the source layer's.
                    selectedFields.ToList().ForEach(a => (fields as IFieldsEdit).AddField(((IClone)a.OriginalObject).Clone() as IField));
                }
            }

            var identityJoinAttributesParam = (XtFieldsParameter)parameters["IDENTITY_JOIN_ATTRIBUTES"];
            if (!identityJoinAttributesParam.IsEmpty)
            {
                var selectedFields = identityJoinAttributesParam.SelectedFields;
                if (selectedFields != null)
                {
                    selectedFields.ToList().ForEach(a => (fields as IFieldsEdit).AddField(((IClone)a.OriginalObject).Clone() as IField));
                }
            }

            #endregion

            // Opening the output workspace is best effort; a path that can't be resolved leaves
            // outWorkspace null and the field correction below is skipped.
            IWorkspace outWorkspace = null;
            try
            {
                var fcName = outFeaturesParam.DataSourcePath;
                var outDatasetName = XtGpUtilities.GpUtilities.CreateFeatureClassName(fcName) as IDatasetName;
                outWorkspace = ((IName)outDatasetName.WorkspaceName).Open() as IWorkspace;
            }
            catch { }

            // Only the copied attribute fields pass through CorrectFields; the ID fields are added
            // afterwards and keep their names as typed.
            if (fields.FieldCount > 0)
            {
                if (outWorkspace != null)
                {
                    DatasetUtils.CorrectFields(outWorkspace, ref fields);
                }
            }

            // Each non-blank ID field name becomes a nullable, editable integer field. For
            // example, with NAME and AREA chosen from the input, ZONE from the identity layer and
            // INPUT_OID as the input ID name, the schema ends up with NAME, AREA, ZONE (as
            // corrected) followed by INPUT_OID.
            var addInputAttr = ((XtStringValueParameter)parameters["ADD_INPUT_ATTR"]).ValueAsText;
            if (!string.IsNullOrWhiteSpace(addInputAttr))
            {
                var field = new FieldClass
                {
                    Name_2 = addInputAttr,
                    Type_2 = esriFieldType.esriFieldTypeInteger,
                    Required_2 = false,
                    IsNullable_2 = true,
                    Editable_2 = true
                };

                ((IFieldsEdit)fields).AddField(field);
            }

            // The overlay ID field is added after the input ID field, with the same integer
            // definition.
            var addOverlayAttr = ((XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"]).ValueAsText;
            if (!string.IsNullOrWhiteSpace(addOverlayAttr))
            {
                var field = new FieldClass
                {
                    Name_2 = addOverlayAttr,
                    Type_2 = esriFieldType.esriFieldTypeInteger,
                    Required_2 = false,
                    IsNullable_2 = true,
                    Editable_2 = true
                };

                ((IFieldsEdit)fields).AddField(field);
            }

            // An empty field set leaves AdditionalFields null instead of assigning an empty
            // collection.
            if (fields.FieldCount > 0)
            {
                schemaFtr.AdditionalFields = fields;
            }
            #endregion

            #region Set OUT_FEATURES.Schema.GeometryType = IN_FEATURES.ShapeType

            // The output geometry type follows the input layer's shape type, and is only set once
            // an input layer is chosen.
            if (inputLayerParam.Layer != null)
            {
                schemaFtr.GeometryType = XtGeometryUtils.ToEsriGeometryType(inputLayerParam.ShapeType);
            }

            #endregion
        }

        /// <summary>
        /// Every XtFieldType value whose ESRI equivalent IsStorableFieldType accepts; used as the
        /// filter for both attribute lists.
        /// </summary>
        private static readonly XtFieldType[] FieldTypes = Enum.GetValues(typeof(XtFieldType))
                                                               .OfType<XtFieldType>()
                                                               .Where(t => global::IxdaVan.FieldHelpers.IsStorableFieldType(XtFieldUtils.ToEsriFieldType(t)))
                                                               .ToArray();

        /// <summary>
        /// Validates one parameter, picked by name, against the others and adds errors or warnings
        /// to result; parameters not listed in the switch pass without checks.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            #region Validate based on the specific parameter

            switch (param.Name)
            {
                case "IN_FEATURES":
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "IDENTITY_FEATURES":
                    // The identity layer must not be the same data as the input; only when that
                    // holds is the geometry comparison made.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters["IN_FEATURES"], param))
                    {
                        result.AddError(Resources.LocalizedText4513, XtErrorType.Unknown);
                    }
                    else
                    {
                        var identityFeaturesParam = (XtFeatureLayerParameter)param;
                        var inputLayerParamCandidate = (XtFeatureLayerParameter)parameters["IN_FEATURES"];
                        // An empty or unset layer maps to Missing, which turns the geometry
                        // comparison off.
                        var inputType = inputLayerParamCandidate != null && !inputLayerParamCandidate.IsEmpty ? inputLayerParamCandidate.ShapeType : XtGeometryType.Missing;
                        var identityType = identityFeaturesParam != null && !identityFeaturesParam.IsEmpty ? identityFeaturesParam.ShapeType : XtGeometryType.Missing;

                        // Relies on the numeric order of XtGeometryType values: an identity layer
                        // whose type value is lower than the input's is rejected.
                        if (inputType != XtGeometryType.Missing && identityType != XtGeometryType.Missing &&
                            identityType < inputType)
                        {
                            result.AddError(Resources.LocalizedText039, XtErrorType.Unknown);
                        }
                    }
                    // The empty-layer warning runs whether or not an error was added above.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "OUT_FEATURES":
                    // The output must differ from both the input and the identity layer; the input
                    // check is made first, so only one of the two errors is reported.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters["IN_FEATURES"], param))
                    {
                        result.AddError(Resources.LocalizedText209, XtErrorType.Unknown);
                    }
                    else if (!XtGpUtilities.ValidateInputNotOutput(parameters["IDENTITY_FEATURES"], param))
                    {
                        result.AddError(Resources.LocalizedText4613, XtErrorType.Unknown);
                    }

                    var checkParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, checkParameter);
                    // The existing-dataset notice is only raised outside a GP-tool invocation, and
                    // it follows the runner's overwrite setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, checkParameter, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
                case "CLUSTER_TOLERANCE":
                    var toleranceParam = (XtLengthValueParameter)param;
                    // Negative tolerances are errors; zero is accepted.
                    if (toleranceParam.Length < 0.0)
                    {
                        result.AddError(Resources.LocalizedText4413, XtErrorType.Unknown);
                    }
                    break;
                case "ADD_INPUT_ATTR":
                    // Builds the list of names the input ID field must not clash with: every field
                    // selected in either attribute list, plus the overlay ID field when it will be
                    // created.
                    var invalidFieldName = new List<IXtField>();

                    var joinAttribParameter = (XtFieldsParameter)parameters["JOIN_ATTRIBUTES"];
                    if (joinAttribParameter.SelectedFields != null)
                    {
                        invalidFieldName.AddRange(joinAttribParameter.SelectedFields);
                    }

                    var identityJoinAttribParameter = (XtFieldsParameter)parameters["IDENTITY_JOIN_ATTRIBUTES"];
                    if (identityJoinAttribParameter.SelectedFields != null)
                    {
                        invalidFieldName.AddRange(identityJoinAttribParameter.SelectedFields);
                    }

                    var addOverlayAttrParam = (XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"];
                    if (!addOverlayAttrParam.IsEmpty)
                    {
                        // A GP-tool invocation counts the overlay ID field as created even without
                        // its AddField flag; it is checked as a Long field.
                        if (invokedFromGpTool || addOverlayAttrParam.AddField)
                        {
                            invalidFieldName.Add(XtAoFactory.Instance.ConstructXtField(addOverlayAttrParam.ValueAsText, XtFieldType.Long));
                        }
                    }

                    // The last argument is false here and true in the overlay case; the rest of
                    // the call is the same for both ID fields.
                    var resultField = XtGpUtilities.ValidateFieldName(null, parameters["OUT_FEATURES"], param, invalidFieldName, false, false);
                    result.AddError(resultField.Error, XtErrorType.Unknown);
                    break;
                case "ADD_OVERLAY_ATTR":
                    // Mirror of the ADD_INPUT_ATTR case, with the input ID field as the other name
                    // to avoid.
                    var invalidFieldName2 = new List<IXtField>();

                    var joinAttribParameter2 = (XtFieldsParameter)parameters["JOIN_ATTRIBUTES"];
                    if (joinAttribParameter2.SelectedFields != null)
                    {
                        invalidFieldName2.AddRange(joinAttribParameter2.SelectedFields);
                    }

                    var identityJoinAttribParameter2 = (XtFieldsParameter)parameters["IDENTITY_JOIN_ATTRIBUTES"];
                    if (identityJoinAttribParameter2.SelectedFields != null)
                    {
                        invalidFieldName2.AddRange(identityJoinAttribParameter2.SelectedFields);
                    }

                    var addInputAttrParam = (XtStringValueParameter)parameters["ADD_INPUT_ATTR"];
                    if (!addInputAttrParam.IsEmpty)
                    {
                        if (invokedFromGpTool || addInputAttrParam.AddField)
                        {
                            invalidFieldName2.Add(XtAoFactory.Instance.ConstructXtField(addInputAttrParam.ValueAsText, XtFieldType.Long));
                        }
                    }

                    var resultField2 = XtGpUtilities.ValidateFieldName(null, parameters["OUT_FEATURES"], param, invalidFieldName2, false, true);
                    result.AddError(resultField2.Error, XtErrorType.Unknown);
                    break;
                case "JOIN_ATTRIBUTES":
                case "IDENTITY_JOIN_ATTRIBUTES":
                    var fieldsParam = (XtFieldsParameter)param;
                    // No selected fields means there is nothing to check.
                    if (fieldsParam.SelectedFields == null || !fieldsParam.SelectedFields.Any())
                    {
                        break;
                    }

                    var allFields = fieldsParam.SelectedFields;
                    var resultWorkspace = ((XtFeatureClassParameter)parameters["OUT_FEATURES"]).Workspace;
                    // With a known output workspace, every selected field whose type it can't
                    // store gets its own error, prefixed with the field name.
                    if (resultWorkspace != null)
                    {
                        var supportedFieldTypes = resultWorkspace.GetSupportedFieldTypes();
                        foreach (var unsupportedField in allFields.Where(a => !supportedFieldTypes.Contains(a.Type)))
                        {
                            result.AddError(unsupportedField.Name + Resources.LocalizedText3511, XtErrorType.Unknown);
                        }
                    }

                    // An unknown workspace counts as supporting BigInteger, so the check below
                    // still runs.
                    var supportsBigInteger = resultWorkspace == null || resultWorkspace.SupportsFieldType(XtFieldType.BigInteger);
                    // The BigInteger conflict is only checked on the identity list, and only when
                    // the output can hold BigInteger fields.
                    if (param.Name != "IDENTITY_JOIN_ATTRIBUTES" || !supportsBigInteger)
                    {
                        break;
                    }

                    var inputJoinAttribParameter = (XtFieldsParameter)parameters["JOIN_ATTRIBUTES"];
                    // It is an error when both lists contain a BigInteger field; for example, one
                    // BigInteger field in JOIN_ATTRIBUTES and another in IDENTITY_JOIN_ATTRIBUTES
                    // is rejected, while one in only one of the lists passes.
                    if (fieldsParam.SelectedFields.Any(f => f.Type == XtFieldType.BigInteger) &&
                        inputJoinAttribParameter.SelectedFields != null &&
                        inputJoinAttribParameter.SelectedFields.Any(f => f.Type == XtFieldType.BigInteger))
                    {
                        result.AddError(Resources.LocalizedText129, XtErrorType.Unknown);
                    }
                    break;
                default:
                    break;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Copies the validated parameters into IdentityParams, writes statistics and runs
        /// IdentityExecutor on the calling thread, passing the tracker's cancel object and the GP
        /// messages along.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            #region Construct proper parameters and execute the specific tool

            var originalLayerParam = (XtFeatureLayerParameter)parameters["IN_FEATURES"];

            // Selected features are used only when the layer allows it in this environment and
            // actually has a selection; otherwise all features are processed.
            var originalUseSelected = originalLayerParam.CanUseSelectedObjects(gpEnvManager) &&
                                      originalLayerParam.HasSelectedObjects;

            var attrNames = ((XtFieldsParameter)parameters["JOIN_ATTRIBUTES"]).SelectedFields;
            var outAttributeName = ((XtStringValueParameter)parameters["ADD_INPUT_ATTR"]).Value;
            // When the environment marks these parameters as skipped, the ID name is cleared,
            // which also turns the ID field off below.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "JOIN_ATTRIBUTES", "ADD_INPUT_ATTR"))
            {
                outAttributeName = string.Empty;
            }
            // This flag only feeds the statistics; the executor's IdField.Add further down depends
            // on the name alone.
            var addOriginalIdField = ((XtStringValueParameter)parameters["ADD_INPUT_ATTR"]).AddField &&
                                     !string.IsNullOrWhiteSpace(outAttributeName);

            var overlayLayerParam = (XtFeatureLayerParameter)parameters["IDENTITY_FEATURES"];
            var overlayUseSelected = overlayLayerParam.CanUseSelectedObjects(gpEnvManager) &&
                                      overlayLayerParam.HasSelectedObjects;

            var attrNames2 = ((XtFieldsParameter)parameters["IDENTITY_JOIN_ATTRIBUTES"]).SelectedFields;
            var outOverlayAttr = ((XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"]).Value;
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "IDENTITY_JOIN_ATTRIBUTES", "ADD_OVERLAY_ATTR"))
            {
                outOverlayAttr = string.Empty;
            }
            var addOverlayIdField = ((XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"]).AddField &&
                                     !string.IsNullOrWhiteSpace(outOverlayAttr);

            var resultParam = (XtFeatureClassParameter)parameters["OUT_FEATURES"];
            var resultGpParam = resultParam.GpParameter;

            var tolParam = (XtLengthValueParameter)parameters["CLUSTER_TOLERANCE"];

            var args = new OutputStorage();
            // The output is placed in the feature dataset when the path names one, otherwise
            // directly in the workspace.
            args.InitFromGpTool(resultGpParam.FeatureDataset ?? (resultGpParam.Workspace as IDataset), resultGpParam.FeatureClassName);

            var toolArgs = new IdentityParams();
            toolArgs.InputLayer = new LayerParams
            {
                Layer = originalLayerParam.Layer.OriginalObject as IFeatureLayer,
                UseSelected = originalUseSelected,
                Fields = attrNames.Select(f => f.Name).ToList(),
                IdField = new IdField
                {
                    Add = !String.IsNullOrEmpty(outAttributeName),
                    Name = outAttributeName
                }
            };

            toolArgs.OverlayLayer = new LayerParams
            {
                Layer = overlayLayerParam.Layer.OriginalObject as IFeatureLayer,
                UseSelected = overlayUseSelected,
                Fields = attrNames2.Select(f => f.Name).ToList(),
                IdField = new IdField
                {
                    Add = !String.IsNullOrEmpty(outOverlayAttr),
                    Name = outOverlayAttr
                },
            };

            toolArgs.OutputStorage = args;
            toolArgs.AddToCurrentMap = false;
            // A spatial index is requested only for shapefile output.
            toolArgs.CreateSpatialIndex = (args.TableType == GxTableType.Shapefile);
            toolArgs.Tolerance = new Tolerance
            {
                Units = tolParam.Units,
                Value = tolParam.Value ?? 0.0
            };

            // Statistics are written before the executor runs, so they are recorded even if
            // execution then fails.
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(originalLayerParam, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(originalLayerParam, Name, originalUseSelected);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerOverlay(overlayLayerParam, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerSplitCount(overlayLayerParam, Name, overlayUseSelected);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(resultParam, Name);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addOriginalIdField);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddOverlayIdField, addOverlayIdField);
            global::IxdaVan.ParameterStatistics.WriteToleranceUnits(tolParam, Name);

            var fit = new global::IxdaVan.IdentityExecutor(toolArgs);
            fit.Execute(
                (tracker != null) ? tracker.TrackCancel : null,
                gpMessages
                );

            #endregion
        }

        /// <summary>
        /// Copies the two ID field settings into the persisted config properties, creating each
        /// config object on first use.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            if (InputIdField == null)
            {
                InputIdField = new InputIdFieldConfig();
            }
            
            var inputIdFieldParam = (XtStringValueParameter)parameters["ADD_INPUT_ATTR"];
            InputIdField.Add = inputIdFieldParam.AddField;
            InputIdField.FieldName = inputIdFieldParam.Value;

            if (OverlayIdField == null)
            {
                OverlayIdField = new OverlayIdFieldConfig();
            }

            var overlayIdFieldParam = (XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"];
            OverlayIdField.Add = overlayIdFieldParam.AddField;
            OverlayIdField.FieldName = overlayIdFieldParam.Value;
        }

        /// <summary>
        /// Persisted settings for the input ID field; its attribute arguments supply true and
        /// INPUT_OID.
        /// </summary>
        public sealed class InputIdFieldConfig
        {
            #region Main Properties

            [XtCustomizableProperty(true)]
            public bool Add { get; set; }
            [XtCustomizableProperty("INPUT_OID")]
            public string FieldName { get; set; }

            #endregion
        }

        /// <summary>
        /// Persisted settings for the overlay ID field; its attribute arguments supply true and
        /// OVER_OID.
        /// </summary>
        public sealed class OverlayIdFieldConfig
        {
            #region Main Properties

            [XtCustomizableProperty(true)]
            public bool Add { get; set; }
            [XtCustomizableProperty("OVER_OID")]
            public string FieldName { get; set; }

            #endregion
        }

        [XtCustomizableProperty(null)]
        public InputIdFieldConfig InputIdField { get; set; }
        [XtCustomizableProperty(null)]
        public OverlayIdFieldConfig OverlayIdField { get; set; }

        /// <summary>
        /// Restores the ID field settings written by SaveParametersState; each parameter is left as
        /// it is when its config object was never set.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            if (InputIdField != null)
            {
                var inputIdFieldParam = (XtStringValueParameter)parameters["ADD_INPUT_ATTR"];
                inputIdFieldParam.AddField = InputIdField.Add;
                inputIdFieldParam.Value = InputIdField.FieldName;
            }

            if (OverlayIdField != null)
            {
                var overlayIdFieldParam = (XtStringValueParameter)parameters["ADD_OVERLAY_ATTR"];
                overlayIdFieldParam.AddField = OverlayIdField.Add;
                overlayIdFieldParam.Value = OverlayIdField.FieldName;
            }
        }

        #endregion

        #region Methods: Non-Public

        /// <summary>
        /// Replaces only the last case-insensitive match; source must contain find. For example,
        /// "Roads.SHP" with find ".shp" and replace "" yields "Roads".
        /// </summary>
        private static string ReplaceLastOccurrence(string source, string find, string replace)
        {
            int place = source.LastIndexOf(find, StringComparison.InvariantCultureIgnoreCase);
            return source.Remove(place, find.Length).Insert(place, replace);
        }

        /// <summary>
        /// Splits an output path into a dataset name, an opened workspace and an optional feature
        /// dataset; an unparsable path gives an empty name and null for the workspace and feature
        /// dataset.
        /// </summary>
        private void GetFeatureClassParams(XtFeatureClassParameter featureClassParameter,
            out string datasetName,
            out IWorkspace workspace,
            out IFeatureDataset featureDataset)
        {
            IDatasetName outputName = XtGpUtilities.GpUtilities.CreateFeatureClassName(featureClassParameter.ValueAsText) as IDatasetName;

            workspace =
                outputName == null
                ? null
                : (IWorkspace)((IName)outputName.WorkspaceName).Open();

            // The name depends on the storage: a shapefile with a .shp extension loses the
            // extension ("C:\data\roads.shp" becomes "roads"), an SDE dataset loses its
            // qualification, and any other name is kept as given.
            if (null == outputName)
            {
                datasetName = string.Empty;
            }
            else if (TableUtils.IsShapefileDataset(outputName) &&
                     FileExtensions.Equals(Path.GetExtension(outputName.Name), ".shp"))
            {
                datasetName = Path.GetFileNameWithoutExtension(outputName.Name);
            }
            else if (TableUtils.IsSDEDataset(outputName))
            {
                datasetName = DatasetUtils.GetUnqualifiedDatasetName(workspace, outputName.Name);
            }
            else
            {
                datasetName = outputName.Name;
            }

            // The feature dataset is opened only when the output name lies inside one.
            featureDataset = null;
            IFeatureClassName fcName = outputName as IFeatureClassName;
            if (fcName != null)
            {
                IFeatureDatasetName fdName = (IFeatureDatasetName)fcName.FeatureDatasetName;
                if (fdName != null)
                {
                    featureDataset = (IFeatureDataset)((IName)fdName).Open();
                }
            }
        }

        /// <summary>
        /// Returns false only when the field name occurs two or more times, ignoring case, in the
        /// output schema's extra fields; a single match is accepted, which fits UpdateParameters
        /// adding the ID field names to AdditionalFields itself.
        /// </summary>
        private bool ValidateFieldExistance(IXtParameter fieldParam, IXtParameter outDatasetParam)
        {
            string fieldName = fieldParam.ValueAsText;
            IGPFeatureSchema schema = (IGPFeatureSchema)((IGPParameter3)outDatasetParam.GpParameter.GpParameter).Schema;

            // Without a schema or extra fields there is nothing to clash with, so the name is
            // accepted.
            if (schema == null)
            {
                return true;
            }

            var additionalFields = schema.AdditionalFields;
            if (additionalFields == null)
            {
                return true;
            }

            bool foundDuplicate = false;
            foreach (IField field in additionalFields.AsEnumerable())
            {
                if (String.Equals(field.Name, fieldName, StringComparison.OrdinalIgnoreCase))
                {
                    // The second match is the duplicate; for example, INPUT_OID appearing once
                    // passes, twice fails.
                    if (foundDuplicate)
                    {
                        return false;
                    }

                    foundDuplicate = true;
                }
            }

            return true;
        }

        #endregion

    }
}
