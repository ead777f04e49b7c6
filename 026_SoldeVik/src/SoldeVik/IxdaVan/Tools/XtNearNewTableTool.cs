/*
 * Builds a near table tool that measures how close the features of one input layer are to those of
 * one or more other layers. It declares the tool's parameters, keeps dependent choices consistent
 * while the user edits, validates each parameter, and then runs the work. ConstructParameters
 * creates each parameter under a StringLookup key. FilterParameters, Execute, UpdateParameters and
 * ValidateParameterInternal later fetch parameters by those same keys and cast them to the
 * constructed types, so a key or type change must be made in all of them. Execute records usage
 * statistics, turns the parameter values into a NearOptions and a NearRunContext, and hands them
 * to a NearTableBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools{
    /// <summary>
    /// Creates a Near table showing the proximity of the features in the input to the 
    /// features in one or more near features inputs.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtNearNewTableTool : XtNearBaseTool{
        /// <summary>
        /// Passes the base class a name looked up by key and a localized resource text; no other
        /// state is set here.
        /// </summary>
        public XtNearNewTableTool()
            : base(StringLookup.Decrypt("", 59573), Resources.LocalizedText293){
        }

        /// <summary>
        /// Returns false when the output table's workspace is a personal geodatabase. A null
        /// workspace, as before an output is chosen, does not block background execution. The base
        /// result is still required.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters){
            // The cast assumes the parameter under this key is the XtTableParameter created in
            // ConstructParameters; any other type throws InvalidCastException.
            IXtWorkspace workspace = ((XtTableParameter) parameters[StringLookup.Decrypt("", 58762)]).Workspace;
            bool local = @workspace == null || !@workspace.IsPersonalGeodatabase();
            return base.CanBeExecutedInBackground(parameters) & local;
        }

        /// <summary>
        /// Creates eight parameters in a fixed order: input layer, output table, near layers,
        /// additional fields, an optional whole number, an optional length, a method that defaults
        /// to Euclidean, and optional distance units. FilterParameters returns this same order.
        /// </summary>
        public override IXtParameters ConstructParameters(){
            var xtParameters = new XtParameters();

            // The supported geometry types are combined as flags, so a layer of any of these four
            // types is accepted.
            var inputFeatures = new XtFeatureLayerParameter(Name, StringLookup.Decrypt("", 58925), XtParameterType.RegularProperty, XtParameterDirection.Input){
                                                                                                                                                         SupportedGeometryTypes =
                                                                                                                                                             XtGeometryType.Point |
                                                                                                                                                             XtGeometryType.Multipoint |
                                                                                                                                                             XtGeometryType.Polyline |
                                                                                                                                                             XtGeometryType.Polygon
                                                                                                                                                    };
            xtParameters.Add(inputFeatures);

            var outputNeatTable = new XtTableParameter(Name, StringLookup.Decrypt("", 58762), XtParameterType.RegularProperty, XtParameterDirection.Output);
            // With FieldsRule set to none, no fields are carried over from the dependency into the
            // output schema. The fields the table shows at validation time are the
            // AdditionalFields that UpdateParameters assigns.
            outputNeatTable.GpParameterEdit.Schema = new GPTableSchemaClass{
                                                                               CloneDependency = true,
                                                                               FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsNone
                                                                           };
            xtParameters.Add(outputNeatTable);

            var nearFeatures = new XtFeatureLayersParameter(Name, StringLookup.Decrypt("", 58165), XtParameterType.RegularProperty, XtParameterDirection.Input){
                                                                                                                                                    SupportedGeometryTypes =
                                                                                                                                                        XtGeometryType.Point |
                                                                                                                                                        XtGeometryType.Multipoint |
                                                                                                                                                        XtGeometryType.Polyline |
                                                                                                                                                        XtGeometryType.Polygon,
                                                                                                                                                    AllowSameDataSources =
                                                                                                                                                        true
                                                                                                                                                };
            xtParameters.Add(nearFeatures);

            // Takes every member of NearParameter, so each new enum member automatically becomes a
            // selectable additional field.
            IEnumerable<NearParameter> nearParameters = Enum.GetValues(typeof (NearParameter)).Cast<NearParameter>();
            // Display name and description come from the enum member's attributes. The default
            // field name and field type are indexed from XtNearUITool's tables by the member, so
            // each member needs an entry in both tables or building this dictionary fails.
            Dictionary<NearParameter, XtParameterDescription> nearParameterDescriptors = nearParameters.ToDictionary(parameter => parameter, parameter =>
                                                                                                                                                new XtParameterDescription{
                                                                                                                                                                              DisplayName =
                                                                                                                                                                                  ReflectionUtils
                                                                                                                                                                                  .GetEnumDisplayName
                                                                                                                                                                                  (parameter),
                                                                                                                                                                              Description =
                                                                                                                                                                                  ReflectionUtils
                                                                                                                                                                                  .GetEnumDescription
                                                                                                                                                                                  (parameter),
                                                                                                                                                                              DefaultFieldName =
                                                                                                                                                                                  XtNearUITool.ParametersDefaultFieldNames
                                                                                                                                                                                  [parameter],
                                                                                                                                                                              FieldType = XtNearUITool.ParametersFieldTypes[parameter]
                                                                                                                                                                          });

            // The descriptions built above give this parameter its selectable keys. Their
            // FieldType is used again in UpdateParameters to type the schema fields.
            var parametersToAdd = new XtParametersParameter<NearParameter>(Name, StringLookup.Decrypt("", 63170), XtParameterType.RegularProperty, nearParameterDescriptors);
            // Making the additional-fields parameter depend on the input layer ties it to input
            // changes in the dependency mechanism.
            parametersToAdd.AddDependency(inputFeatures);
            xtParameters.Add(parametersToAdd);

            // The minimum of 1 rejects zero and negative values. Execute reads the value as a
            // nullable number, truncates it to an int, and passes it as NearOptions.MaxResults.
            var searchRadiusParameter = new XtIntValueParameter(Name, StringLookup.Decrypt("", 57890), XtParameterType.OptionalProperty, XtParameterDirection.Input){
                                                                                                                                                         Minimum
                                                                                                                                                             =
                                                                                                                                                             1,
                                                                                                                                                         NumericFormat
                                                                                                                                                             =
                                                                                                                                                             StringLookup.Decrypt(
                                                                                                                                                                 "",
                                                                                                                                                                 61865)
                                                                                                                                                     };
            xtParameters.Add(searchRadiusParameter);

            // Execute reads three things from this parameter: its Value, its Units and its Length.
            var searchRadiusUnitParameter = new XtLengthValueParameter(Name, StringLookup.Decrypt("", 61129), XtParameterType.OptionalProperty, XtParameterDirection.Input);
            xtParameters.Add(searchRadiusUnitParameter);

            // Euclidean is only the starting value. UpdateParameters later narrows the allowed
            // values from the spatial references of the layers.
            var methodParameter = new XtEnumValueParameter<NearMethodType>(Name, StringLookup.Decrypt("", 62355), XtParameterType.RegularProperty, XtParameterDirection.Input){
                                                                                                                                                               Value
                                                                                                                                                                   =
                                                                                                                                                                   NearMethodType
                                                                                                                                                                   .Euclidean
                                                                                                                                                           };
            xtParameters.Add(methodParameter);

            // The filter keeps only Units members whose underlying value is at or below
            // Kilometers, so which units appear depends on the declaration order of the Units
            // enum.
            var distanceUnitParameter = new XtEnumValueParameter<Units>(Name, StringLookup.Decrypt("", 58878), XtParameterType.OptionalProperty, XtParameterDirection.Input, unit => unit <= Units.Kilometers);
            xtParameters.Add(distanceUnitParameter);

            return xtParameters;
        }

        /// <summary>
        /// Returns a new collection holding the same eight parameters in construction order. A
        /// parameter added in ConstructParameters but not here is left out of the returned set.
        /// </summary>
        public override IXtParameters FilterParameters(IXtParameters parameters){
            var addedParameters = new XtParameters();
            // add only relevant parameters
            addedParameters.Add(parameters[StringLookup.Decrypt("", 58925)]);
            addedParameters.Add(parameters[StringLookup.Decrypt("", 58762)]);
            addedParameters.Add(parameters[StringLookup.Decrypt("", 58165)]);
            addedParameters.Add(parameters[StringLookup.Decrypt("", 63170)]);
            addedParameters.Add(parameters[StringLookup.Decrypt("", 57890)]);
            addedParameters.Add(parameters[StringLookup.Decrypt("", 61129)]);
            // spherical or plane calculations
            addedParameters.Add(parameters[StringLookup.Decrypt("", 62355)]);
            // distance units
            addedParameters.Add(parameters[StringLookup.Decrypt("", 58878)]);
            return addedParameters;
        }

        /// <summary>
        /// Reads every parameter by key and writes statistics for each. It then fills NearOptions
        /// and NearRunContext and runs NearTableBuilder synchronously. The optional tracker,
        /// environment manager and message sink may each be null, and every use of them checks for
        /// that.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null){
            var inputFeaturesParameter = (XtFeatureLayerParameter) parameters[StringLookup.Decrypt("", 58925)];
            // Selected features are used only when the environment manager permits it and the
            // layer actually has a selection; either condition failing processes all features.
            bool useSelectedInputFeatures = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && inputFeaturesParameter.HasSelectedObjects;
            SoldeVikGPTableParameter outputTableParameter = ((XtTableParameter) parameters[StringLookup.Decrypt("", 58762)]).GpParameter;
            IWorkspace outputWorkspace = outputTableParameter.Workspace;
            string outputTableName = outputTableParameter.TableName;
            var nearFeaturesParameter = (XtFeatureLayersParameter) parameters[StringLookup.Decrypt("", 58165)];
            bool useSelectedNearFeatures = nearFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && nearFeaturesParameter.HasSelectedObjects;
            // OfType skips layers that are not XtFeatureLayer, so those add no geometry type to
            // the statistic.
            IEnumerable<XtGeometryType> nearFeaturesGeometryTypes = nearFeaturesParameter.Layers.OfType<XtFeatureLayer>().Select(l => l.GeometryType);
            // The enum names are joined with no separator. For example, a Point layer and a
            // Polygon layer yield "PointPolygon", as long as each type is a single named value.
            string outputNearDataSourceType = string.Join(string.Empty, nearFeaturesGeometryTypes);

            ParameterStatistics.WriteFeatureLayersCandidates(nearFeaturesParameter, Name);

            ParameterStatistics.WriteFeatureLayersCount(nearFeaturesParameter, Name, useSelectedNearFeatures);

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CandidateDataGeometryType, outputNearDataSourceType);

            double? searchRadiusValue = ((XtIntValueParameter) parameters[StringLookup.Decrypt("", 57890)]).Value;
            // Truncates toward zero, so a value of 2.9 becomes 2, and an unset value stays null
            // instead of becoming 0.
            int? searchRadius = searchRadiusValue.HasValue ? (int) searchRadiusValue.GetValueOrDefault() : (int?) null;

            var searchRadiusUnitParameter = (XtLengthValueParameter) parameters[StringLookup.Decrypt("", 61129)];
            // An unset length becomes 0 through GetValueOrDefault. That 0 is used only for the
            // radius statistic below, not for the builder.
            double searchRadiusLength = searchRadiusUnitParameter.Length.GetValueOrDefault();

            ParameterStatistics.WriteRadiusUnits(searchRadiusUnitParameter, Name);

            ParameterStatistics.WriteValuePosition(Name, searchRadiusLength, 0d, StatisticsPropertyType.Radius);

            var methodParameter = (XtEnumValueParameter<NearMethodType>) parameters[StringLookup.Decrypt("", 62355)];
            var distanceUnitParameter = (XtEnumValueParameter<Units>) parameters[StringLookup.Decrypt("", 58878)];

            ParameterStatistics.WriteEnumValue(distanceUnitParameter, Name, StatisticsPropertyType.DistanceUnits);

            var parametersParameter = (XtParametersParameter<NearParameter>) parameters[StringLookup.Decrypt("", 63170)];
            // Maps each NearParameter the user checked to the output field name chosen for it.
            // Unchecked members are absent from the map.
            IDictionary<NearParameter, string> selectedParameters = parametersParameter.SelectedParameters;

            ParameterStatistics.WriteSelectedParameterNames(Name, parametersParameter);

            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);

            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, useSelectedInputFeatures);

            ParameterStatistics.WriteEnumValue(methodParameter, Name, StatisticsPropertyType.Method);

            // Each Use/Name pair is filled by the inherited GetAddParameter and
            // GetParameterFieldName helpers for one NearParameter, both reading the
            // selectedParameters map. LengthType is Euclidean only for the Euclidean method; any
            // other method, such as Geodesic, gives Geodetic.
            var nearOptions = new NearOptions{
                                                 ShowLines = useSelectedInputFeatures,
                                                 ShowPoints = useSelectedNearFeatures,
                                                 MaxResults = searchRadius,
                                                 SearchRadius = searchRadiusUnitParameter.Value,
                                                 RadiusUnits = searchRadiusUnitParameter.Units,
                                                 UseGeodesic = GetAddParameter(NearParameter.Angle, selectedParameters),
                                                 OutputPath = GetParameterFieldName(NearParameter.Angle, selectedParameters),
                                                 LengthType = methodParameter.Value == NearMethodType.Euclidean
                                                                  ? LengthMeasurementType.Euclidean
                                                                  : LengthMeasurementType.Geodetic,
                                                 DistanceUnits = UnitConverter.ConvertToEsriUnits(distanceUnitParameter.Value),
                                                 AppendToTable = GetAddParameter(NearParameter.InFeaturePercent, selectedParameters),
                                                 TableName = GetParameterFieldName(NearParameter.InFeaturePercent, selectedParameters),
                                                 OverwriteExisting = GetAddParameter(NearParameter.X, selectedParameters),
                                                 InputFieldName = GetParameterFieldName(NearParameter.X, selectedParameters),
                                                 UseInputFid = GetAddParameter(NearParameter.Y, selectedParameters),
                                                 InputFidField = GetParameterFieldName(NearParameter.Y, selectedParameters),
                                                 UseDatasetPath = GetAddParameter(NearParameter.Rank, selectedParameters),
                                                 DatasetPathField = GetParameterFieldName(NearParameter.Rank, selectedParameters),
                                                 UseXField = GetAddParameter(NearParameter.Measure1, selectedParameters),
                                                 XFieldName = GetParameterFieldName(NearParameter.Measure1, selectedParameters),
                                                 UseYField = GetAddParameter(NearParameter.XYInMapUnits, selectedParameters),
                                                 YFieldName = GetParameterFieldName(NearParameter.XYInMapUnits, selectedParameters),
                                                 UseInputXField = GetAddParameter(NearParameter.MeasureNearFeature, selectedParameters),
                                                 InputXFieldName = GetParameterFieldName(NearParameter.MeasureNearFeature, selectedParameters),
                                                 UseInputYField = GetAddParameter(NearParameter.NearFeatureID, selectedParameters),
                                                 InputYFieldName = GetParameterFieldName(NearParameter.NearFeatureID, selectedParameters),
                                                 UseAngleField = GetAddParameter(NearParameter.NearLayerSource, selectedParameters),
                                                 AngleFieldName = GetParameterFieldName(NearParameter.NearLayerSource, selectedParameters),
                                                 UseDistanceAlongField = GetAddParameter(NearParameter.Measure2, selectedParameters),
                                                 DistanceAlongFieldName = GetParameterFieldName(NearParameter.Measure2, selectedParameters)
                                             };

            // The `as` casts give a null FeatureLayer, or null array entries, for any layer whose
            // underlying object is not an IFeatureLayer. UseSelection repeats the same two-part
            // test as useSelectedInputFeatures.
            var runContext = new NearRunContext{
                                                   FeatureLayer = inputFeaturesParameter.Layer.OriginalObject as IFeatureLayer,
                                                   OutputName = outputTableName,
                                                   Workspace = outputWorkspace,
                                                   UseSelection = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && inputFeaturesParameter.HasSelectedObjects,
                                                   FeatureLayers = nearFeaturesParameter.Layers.Select(l => l.OriginalObject as IFeatureLayer).ToArray(),
                                                   Settings = nearOptions
                                               };
            var nearTableBuilder = new NearTableBuilder(runContext);
            // Without a tracker the builder receives null and gets no cancel object.
            nearTableBuilder.Run(tracker != null ? tracker.TrackCancel : null);

            // The warning is added only when a message sink exists and the builder reports
            // success; a failed run adds nothing here.
            if (gpMessages != null && nearTableBuilder.Succeeded)
                gpMessages.AddWarning(Resources.LocalizedText62);
        }

        /// <summary>
        /// Runs in a set order. The base update comes first, then the default output name and
        /// extension, then pre-validation and geodesic unit availability, then the schema fields
        /// and method choices. MakeValueValid comes last so it acts on the final set of available
        /// keys.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null){
            base.UpdateParameters(parameters, gpEnvManager);

            // Derives a default output value from the input parameter. Without an environment
            // manager, a null reference is passed instead of AoRef.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, StringLookup.Decrypt("", 63640), 
                        parameters[StringLookup.Decrypt("", 58762)], parameters[StringLookup.Decrypt("", 58925)], false, false, false);
            
            var outputNearTableParameter = (XtTableParameter) parameters[StringLookup.Decrypt("", 58762)];
            // Adjusts the output value's extension for the Table dataset type.
            XtGpUtilities.UpdateOutputFileExtension(parameters[StringLookup.Decrypt("", 58762)], XtDatasetType.Table);

            var additionalParameters = (XtParametersParameter<NearParameter>) parameters[StringLookup.Decrypt("", 63170)];

            this.PreValidateParameters(parameters, gpEnvManager);

            this.UpdateGeodesicUnitsAvailability(parameters, gpEnvManager);

            // Only a table schema is updated. If the schema is of another type, or there are no
            // selected additional parameters, the previously assigned AdditionalFields are left
            // unchanged.
            IGPTableSchema outputNearTableGpTableSchema = outputNearTableParameter.GpParameter3.Schema as IGPTableSchema;
            if (outputNearTableGpTableSchema != null){
                if (!additionalParameters.IsEmpty){
                    IDictionary<NearParameter, string> selectedParameters = additionalParameters.SelectedParameters;
                    var parameterDescriptions = additionalParameters.Descriptions;

                    IXtFields outputNearTableAdditionalFields = XtAoFactory.Instance.ConstructXtFields();
                    // Adds one field per selected parameter, named by the user's chosen field name
                    // and typed by that parameter's description. For example, two checked
                    // parameters give two extra fields in the output schema.
                    outputNearTableAdditionalFields.Add(selectedParameters.Select(a => XtAoFactory.Instance.ConstructXtField(a.Value, parameterDescriptions[a.Key].FieldType)));
                    outputNearTableGpTableSchema.AdditionalFields = null;
                    // The field set is built through the Xt wrapper, and its underlying IFields
                    // object is what the ArcObjects schema receives.
                    outputNearTableGpTableSchema.AdditionalFields = outputNearTableAdditionalFields.Bridge.OriginalObject as IFields;
                }
            }

            var methodParameter = (XtEnumValueParameter<NearMethodType>) parameters[StringLookup.Decrypt("", 62355)];

            var inputFeaturesParameter = (XtFeatureLayerParameter) parameters[StringLookup.Decrypt("", 58925)];
            // An empty input parameter leaves the method choices untouched by this block.
            IXtLayer inputFeaturesLayer = inputFeaturesParameter.IsEmpty ? null : inputFeaturesParameter.Layer;
            if (inputFeaturesLayer != null){
                // note: XtLayer.SpatialReference may return null!
                IXtSpatialReference inputFeaturesSpatialReference = inputFeaturesLayer.SpatialReference;
                // A projected input allows only Euclidean. An unprojected input, or one whose
                // spatial reference is null, allows both Geodesic and Euclidean. The current value
                // is passed along to ReInitialize each time.
                if (inputFeaturesSpatialReference != null &&
                    inputFeaturesSpatialReference.SpatialReferenceType == XtSpatialReferenceType.ProjectedSpatialReference){
                    methodParameter.ReInitialize(new[]{NearMethodType.Euclidean}, methodParameter.Value);
                } else
                    methodParameter.ReInitialize(new[]{NearMethodType.Geodesic, NearMethodType.Euclidean}, methodParameter.Value);
            }

            List<IXtLayer> nearFeaturesLayers = ((XtFeatureLayersParameter) parameters[StringLookup.Decrypt("", 58165)]).Layers.ToList();
            bool projectedNearFeatures = false;
            bool supportedShapeNearFeatures = false;
            // The first near layer with a projected spatial reference restricts the method to
            // Euclidean, even if the input block above allowed Geodesic. Later projected layers do
            // not repeat the call.
            foreach (IXtLayer nearFeaturesLayer in nearFeaturesLayers){
                IXtSpatialReference spatialReference = nearFeaturesLayer.SpatialReference;
                if (!projectedNearFeatures && (spatialReference != null &&
                                               spatialReference.SpatialReferenceType == XtSpatialReferenceType.ProjectedSpatialReference)){
                    methodParameter.ReInitialize(new[]{NearMethodType.Euclidean}, methodParameter.Value);
                    projectedNearFeatures = true;
                }

                // The direct cast assumes every near layer wraps an IFeatureLayer. Any layer whose
                // feature class passes the shape test sets the flag.
                if (EnvelopeHelpers.IsSupportedShapeType(((IFeatureLayer) nearFeaturesLayer.OriginalObject).FeatureClass)){
                    supportedShapeNearFeatures = true;
                }

                // Stops early once both facts are known, because further layers cannot change
                // either flag.
                if (projectedNearFeatures && supportedShapeNearFeatures){
                    break;
                }
            }

            IEnumerable<NearParameter> availableNearAdditionalParameters = Enum.GetValues(typeof (NearParameter)).Cast<NearParameter>();

            // When there are near layers but none has a supported shape type, MeasureNearFeature
            // and XYInMapUnits are removed, leaving the rest. With no near layers at all, every
            // member stays available.
            if (!supportedShapeNearFeatures && nearFeaturesLayers.Count > 0){
                availableNearAdditionalParameters = availableNearAdditionalParameters.Except(new[]{
                                                                                                     NearParameter.MeasureNearFeature,
                                                                                                     NearParameter.XYInMapUnits
                                                                                                 });
            }

            additionalParameters.AvailableKeys = availableNearAdditionalParameters;

            // Called after AvailableKeys is assigned so the validity check works against the
            // narrowed key set.
            additionalParameters.MakeValueValid();
        }

        /// <summary>
        /// Picks a branch by comparing the parameter's name to each lookup key. Every branch but
        /// one adds errors or warnings to the result passed in and returns it. The exception is the
        /// additional-fields branch with a known workspace, which returns the validator's own
        /// result instead.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false){
            string parameterName = param.Name;
            if (parameterName == StringLookup.Decrypt("", 58925)){
                // The input layer's checks are delegated entirely to ValidateInFeaturesParameter.
                this.ValidateInFeaturesParameter(result, (XtFeatureLayerParameter) param);
            } else if (parameterName == StringLookup.Decrypt("", 58762)){
                // A filled-in output value is split into table name, workspace and feature
                // dataset. An unresolvable workspace reports the whole entered text. A path inside
                // a feature dataset is a runtime error. A name rejected by CheckOutputTableName
                // reports the parsed name.
                if (!param.IsEmpty){
                    string outputTableStringValue = param.ValueAsText;
                    string outputTableName;
                    IWorkspace outputTableWorkspace;
                    IFeatureDataset unusedFeatureDataset;
                    XtGpUtilities.ParseTableOrFeatureClassPath(outputTableStringValue, out outputTableName, out outputTableWorkspace, out unusedFeatureDataset);
                    if (outputTableWorkspace != null){
                        if (unusedFeatureDataset != null){
                            result.AddError(Resources.LocalizedString182, XtErrorType.RuntimeError);
                        } else if (!TableUtils.CheckOutputTableName(outputTableName, outputTableWorkspace, out string _, out esriTableNameErrorType _)){
                            result.AddError(string.Format(Resources.LocalizedString324, outputTableName));
                        }
                    } else
                        result.AddError(string.Format(Resources.LocalizedString324, outputTableStringValue));
                }

                // This check, along with the name-length check and the existence check below it,
                // also runs when the output is empty.
                if (!XtGpUtilities.ValidateInputNotOutput(parameters[StringLookup.Decrypt("", 58925)], param)){
                    result.AddError(Resources.LocalizedText209, XtErrorType.RuntimeError);
                }

                var outputTableGpParameter = (IXtDataSourceParameter) param;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputTableGpParameter);

                // The existence notice is skipped when invoked from the geoprocessing tool.
                // Otherwise it uses the overwrite setting of the GpToolRunner singleton.
                if (!invokedFromGpTool){
                    XtParameterValidator.NotifyIfDatasetExists(result, outputTableGpParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
            } else if (parameterName == StringLookup.Decrypt("", 63170)){
                var nearAdditionalParameters = (XtParametersParameter<NearParameter>) param;
                var outputNearTable = (XtTableParameter) parameters[StringLookup.Decrypt("", 58762)];
                // Additional field names can only be checked against a workspace, so an empty
                // output table skips this check and returns the result unchanged.
                IXtWorkspace outputNeatWorkspace = outputNearTable.IsEmpty ? null : outputNearTable.Workspace;
                if (outputNeatWorkspace != null){
                    return XtParameterValidator.ValidateParametersParameter(nearAdditionalParameters, null, outputNeatWorkspace);
                }
            } else if (parameterName == StringLookup.Decrypt("", 58165)){
                // The `as` cast passes null if the parameter is not a multiple-data-source
                // parameter.
                XtParameterValidator.WarnIfNoRecords(result, param as IXtMultipleDataSourceParameter);
            }
            return result;
        }
    }
}
