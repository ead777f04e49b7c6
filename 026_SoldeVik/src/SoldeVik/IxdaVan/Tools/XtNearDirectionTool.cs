/*
 * Defines a hidden geoprocessing tool that finds near features. It reads an input feature layer,
 * one or more near feature layers and a checked list of near-result fields, then runs a
 * NearOperation that writes to an output feature class. ConstructParameters creates the parameters
 * under string keys, and FilterParameters, Execute, UpdateParameters and ValidateParameterInternal
 * all look them up by those same keys, so a rename must be made everywhere. Execute records usage
 * statistics for each parameter, maps the values into NearOptions and NearConversionParameters,
 * and runs the operation with optional cancellation. UpdateParameters keeps the form consistent:
 * it sets the default output name, adds the output schema fields, limits the Method choices by
 * spatial reference and limits the field keys by near-layer shape type.
 */
using System;
using System.Linq;
using IxdaVan;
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

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    sealed class XtNearDirectionTool : XtNearBaseTool
    {
        #region Constructor

        /// <summary>
        /// The tool identifier and localized display text go to the base tool; the parameter
        /// constructors and statistics calls below use the Name property as their owner key.
        /// </summary>
        public XtNearDirectionTool() : base("XTNearDirection", Resources.LocalizedText293) { }

        #endregion

        #region Methods

        /// <summary>
        /// Background execution needs two things: the base tool must allow it, and the output
        /// workspace must be either unset or not a personal geodatabase. The non-short-circuit
        /// &amp; evaluates both sides, so the base check always runs even when the workspace test
        /// fails.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            var ws = ((XtFeatureClassParameter)parameters["OutputDataset"]).Workspace;
            var hasValidWS = ws == null || !ws.IsPersonalGeodatabase();
            return base.CanBeExecutedInBackground(parameters) & hasValidWS;
        }

        public override IXtParameters ConstructParameters()
        {
            var parameters = new XtParameters();

            // Input features may be points, multipoints, polygons or lines. Execute may restrict
            // processing to this layer's selection.
            var pInFeatures = new XtFeatureLayerParameter(Name, "InFeatures", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polygon | XtGeometryType.Line
            };
            parameters.Add(pInFeatures);

            var pOutDataset = new XtFeatureClassParameter(Name, "OutputDataset", XtParameterType.Required, XtParameterDirection.Output);
            parameters.Add(pOutDataset);

            // Near features accept the same four geometry types, and AllowSameDataSources lets the
            // list hold layers that share a data source.
            var pNearFeatures = new XtFeatureLayersParameter(Name, "NearFeatures", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polygon | XtGeometryType.Line,
                AllowSameDataSources = true
            };
            parameters.Add(pNearFeatures);

            // One description is built for every NearParameter enum value. Its display name and
            // description come from the enum metadata, and its default field name and field type
            // come from the XtNearUITool lookups, so every enum value needs an entry in both
            // lookups.
            var parameterDictionary = Enum.GetValues(typeof(NearParameter))
                .Cast<NearParameter>()
                .ToDictionary(
                    parameter => parameter,
                    parameter => new XtParameterDescription()
                    {
                        DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
                        Description = ReflectionUtils.GetEnumDescription(parameter),
                        DefaultFieldName = XtNearUITool.ParametersDefaultFieldNames[parameter],
                        FieldType = XtNearUITool.ParametersFieldTypes[parameter]
                    });

            var pChecked = new XtParametersParameter<NearParameter>(Name, "FieldsToMatchList", XtParameterType.Required, parameterDictionary);
            pChecked.AddDependency(pInFeatures, false); // Inform, but do not include Near features since they're used independently in this algo
            parameters.Add(pChecked);

            // Minimum 1 and the "0" format keep this a positive whole number. Execute passes it to
            // NearOptions as MaxResults, and it stays null when left empty.
            var pSearchRadius = new XtIntValueParameter(Name, "SearchRadius", XtParameterType.Optional, XtParameterDirection.Input)
            {
                Minimum = 1,
                NumericFormat = "0"
            };
            parameters.Add(pSearchRadius);

            // The search distance is optional. Execute uses its Value and Units for the search
            // radius and substitutes 0 only for the statistics record.
            var pSearchDistance = new XtLengthValueParameter(Name, "SearchDistance", XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(pSearchDistance);

            // Geodesic is the default, and UpdateParameters may later narrow the allowed values to
            // Geodesic alone.
            var pMethod = new XtEnumValueParameter<NearMethodType>(Name, "Method", XtParameterType.Required, XtParameterDirection.Input)
            {
                Value = NearMethodType.Geodesic
            };
            parameters.Add(pMethod);

            // The predicate offers only Units members whose value is at or below NauticalMiles, so
            // it depends on the declaration order of that enum.
            var pDistanceUnits = new XtEnumValueParameter<Units>(Name, "DistanceUnits", XtParameterType.Optional, XtParameterDirection.Input,
                unit => unit <= Units.NauticalMiles);
            parameters.Add(pDistanceUnits);

            return parameters;
        }

        /// <summary>
        /// Returns the same eight parameters in the order ConstructParameters creates them, each
        /// looked up by its key.
        /// </summary>
        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            IXtParameters filteredParameters = new XtParameters();

            filteredParameters.Add(parameters["InFeatures"]);
            filteredParameters.Add(parameters["OutputDataset"]);
            filteredParameters.Add(parameters["NearFeatures"]);
            filteredParameters.Add(parameters["FieldsToMatchList"]);

            filteredParameters.Add(parameters["SearchRadius"]);
            filteredParameters.Add(parameters["SearchDistance"]);
            filteredParameters.Add(parameters["Method"]);
            filteredParameters.Add(parameters["DistanceUnits"]);

            return filteredParameters;
        }

        /// <summary>
        /// Parameters are read first, statistics are written for each one, and then the options and
        /// conversion parameters are built and the operation runs synchronously.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var inFeaturesParameter = (XtFeatureLayerParameter)parameters["InFeatures"];
            var canUseSelection = inFeaturesParameter.CanUseSelectedObjects(gpEnvManager);
            // Selection is used only when the environment allows selected objects and the layer
            // actually has a selection.
            var useSelection = canUseSelection && inFeaturesParameter.HasSelectedObjects;

            var outputDatasetParameter = (XtFeatureClassParameter)parameters["OutputDataset"];
            var gpParameterOutputDataset = outputDatasetParameter.GpParameter;
            // The feature dataset is preferred as output storage, with the workspace as the
            // fallback; the cast to object gives both operands of ?? a common type.
            var outputStorage = gpParameterOutputDataset.FeatureDataset ?? gpParameterOutputDataset.Workspace as object;
            var outputDataset = gpParameterOutputDataset.FeatureClassName;

            var nearFeaturesParameter = (XtFeatureLayersParameter)parameters["NearFeatures"];
            var useNearSelection = nearFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && nearFeaturesParameter.HasSelectedObjects;

            var nearFeaturesGeometryTypes = nearFeaturesParameter.Layers.OfType<XtFeatureLayer>()
                .Select(l => l.GeometryType);
            // The string forms of the near layers' geometry types are joined with no separator
            // into one statistics value. Only entries that are XtFeatureLayer are included.
            var nearFeatureTypes = string.Join(string.Empty, nearFeaturesGeometryTypes);

            ParameterStatistics.WriteFeatureLayersCandidates(nearFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayersCount(nearFeaturesParameter, Name, useNearSelection);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CandidateDataGeometryType, nearFeatureTypes);

            var searchRadiusValue = ((XtIntValueParameter)parameters["SearchRadius"]).Value;
            // A missing radius becomes null, which leaves MaxResults unset.
            var searchRadius = searchRadiusValue.HasValue ? (int?)searchRadiusValue.Value : null;

            var dParam = (XtLengthValueParameter)parameters["SearchDistance"];
            // A missing length is recorded as 0 for the statistics value-position entry only;
            // NearOptions reads dParam.Value and dParam.Units directly.
            var dValue = dParam.Length ?? 0d;
            ParameterStatistics.WriteRadiusUnits(dParam, Name);
            ParameterStatistics.WriteValuePosition(Name, dValue, 0, StatisticsPropertyType.Radius);

            var methodParameter = (XtEnumValueParameter<NearMethodType>)parameters["Method"];
            var method = methodParameter.Value;

            var distUnitsParameter = (XtEnumValueParameter<Units>)parameters["DistanceUnits"];
            ParameterStatistics.WriteEnumValue(distUnitsParameter, Name, StatisticsPropertyType.DistanceUnits);

            var nearParameter = (XtParametersParameter<NearParameter>)parameters["FieldsToMatchList"];
            var checkedParameters = nearParameter.SelectedParameters;
            ParameterStatistics.WriteSelectedParameterNames(Name, nearParameter);

            ParameterStatistics.WriteFeatureLayerInput(inFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inFeaturesParameter, Name, useSelection);
            ParameterStatistics.WriteEnumValue(methodParameter, Name, StatisticsPropertyType.Method);

            // ShowLines and ShowPoints follow the input selection flag and the near selection
            // flag. Each Use/field-name pair is filled from the same NearParameter key: one value
            // says whether that key is checked and the other gives its field name. LengthType is
            // Geodesic only for the Geodesic method; every other method, Plane included, gives
            // Euclidean.
            var nearOptions = new NearOptions()
            {
                ShowLines = useSelection,
                ShowPoints = useNearSelection,

                MaxResults = searchRadius,
                SearchRadius = dParam.Value,
                RadiusUnits = dParam.Units,

                UseGeodesic = GetAddParameter(NearParameter.NearParameter, checkedParameters),
                OutputPath = GetParameterFieldName(NearParameter.NearParameter, checkedParameters),

                LengthType = (method == NearMethodType.Geodesic) ? LengthMeasurementType.Geodesic : LengthMeasurementType.Euclidean,
                DistanceUnits = UnitConverter.ConvertToEsriUnits(distUnitsParameter.Value),

                AppendToTable = GetAddParameter(NearParameter.NearX, checkedParameters),
                TableName = GetParameterFieldName(NearParameter.NearX, checkedParameters),
                OverwriteExisting = GetAddParameter(NearParameter.NearY, checkedParameters),
                InputFieldName = GetParameterFieldName(NearParameter.NearY, checkedParameters),
                UseInputFid = GetAddParameter(NearParameter.NearDirection, checkedParameters),
                InputFidField = GetParameterFieldName(NearParameter.NearDirection, checkedParameters),
                UseDatasetPath = GetAddParameter(NearParameter.NearRank, checkedParameters),
                DatasetPathField = GetParameterFieldName(NearParameter.NearRank, checkedParameters),
                UseXField = GetAddParameter(NearParameter.NearFid, checkedParameters),
                XFieldName = GetParameterFieldName(NearParameter.NearFid, checkedParameters),
                UseYField = GetAddParameter(NearParameter.NearAngle, checkedParameters),
                YFieldName = GetParameterFieldName(NearParameter.NearAngle, checkedParameters),
                UseInputXField = GetAddParameter(NearParameter.NearDistance, checkedParameters),
                InputXFieldName = GetParameterFieldName(NearParameter.NearDistance, checkedParameters),
                UseInputYField = GetAddParameter(NearParameter.AngleNoDirection, checkedParameters),
                InputYFieldName = GetParameterFieldName(NearParameter.AngleNoDirection, checkedParameters),
                UseAngleField = GetAddParameter(NearParameter.Latitude, checkedParameters),
                AngleFieldName = GetParameterFieldName(NearParameter.Latitude, checkedParameters),
                UseDistanceAlongField = GetAddParameter(NearParameter.Longitude, checkedParameters),
                DistanceAlongFieldName = GetParameterFieldName(NearParameter.Longitude, checkedParameters)
            };

            // No ID field is added. Each near layer is converted through OriginalObject as
            // IFeatureLayer, so any entry that is not an IFeatureLayer becomes null in the array.
            var processor = new NearOperation(new NearConversionParameters
            {
                AddIdField = false,
                InputLayer = inFeaturesParameter.Layer.OriginalObject as IFeatureLayer,
                OutputDatasetName = outputDataset,
                OutputStorage = outputStorage,
                UseInputLayerSelection = useSelection,
                FeatureLayers = nearFeaturesParameter.Layers
                    .Select(l => l.OriginalObject as IFeatureLayer).ToArray(),
                Settings = nearOptions
            });

            // Without a tracker the operation runs with a null cancel tracker.
            processor.Execute(tracker != null ? tracker.TrackCancel : null);

            // The resource message is added only when a message sink was supplied and the
            // operation reports success.
            if (gpMessages != null && processor.Succeeded)
                gpMessages.AddWarning(Resources.LocalizedText62);
        }

        /// <summary>
        /// The order matters: base updates first, then the default output name and extension, then
        /// pre-validation and geodesic unit availability. After that come the output schema fields,
        /// the Method choices and finally the available field keys.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // The null-conditional passes a null reference when there is no environment manager.
            // The default name is derived from the input features using the "ns_x_y_Near" pattern.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, "ns_x_y_Near", parameters["OutputDataset"], parameters["InFeatures"]);
            XtGpUtilities.UpdateOutputFileExtension(parameters["OutputDataset"], XtDatasetType.FeatureClass);

            PreValidateParameters(parameters, gpEnvManager);
            UpdateGeodesicUnitsAvailability(parameters, gpEnvManager);

            var pChecked = (XtParametersParameter<NearParameter>)parameters["FieldsToMatchList"];
            // The output schema is touched only when it is an IGPFeatureSchema and at least one
            // near field is checked; otherwise the additional fields are left unchanged.
            var gpInputFields = ((XtFeatureClassParameter)parameters["OutputDataset"]).GpParameter3.Schema as IGPFeatureSchema;
            if (gpInputFields != null)
            {
                if (!pChecked.IsEmpty)
                {
                    var descriptions = pChecked.Descriptions;
                    var selections = pChecked.SelectedParameters;

                    IXtFields fields = XtAoFactory.Instance.ConstructXtFields();
                    // Each output field is named by the selected entry's value, which is the
                    // chosen field name. Its type comes from the description stored under the same
                    // key.
                    fields.Add(selections.Select(a => XtAoFactory.Instance.ConstructXtField(a.Value, descriptions[a.Key].FieldType)));

                    // Add near parameters as additional outputs to Near tool
                    gpInputFields.AdditionalFields = null;
                    gpInputFields.AdditionalFields = fields.Bridge.OriginalObject as IFields;
                }
            }

            var pMethod = (XtEnumValueParameter<NearMethodType>)parameters["Method"];
            var inLayer = ((XtFeatureLayerParameter)parameters["InFeatures"]).IsEmpty
                ? null
                : ((XtFeatureLayerParameter)parameters["InFeatures"]).Layer;

            // For a geographic input spatial reference only Geodesic is offered; otherwise both
            // Plane and Geodesic are. The current value is passed so it can be kept where it is
            // still allowed.
            if (inLayer != null)
            {
                var spRef = inLayer.SpatialReference;
                if (spRef != null && spRef.SpatialReferenceType == XtSpatialReferenceType.Geographic)
                {
                    pMethod.ReInitialize(new[] { NearMethodType.Geodesic }, pMethod.Value);
                }
                else
                {
                    pMethod.ReInitialize(new[] { NearMethodType.Plane, NearMethodType.Geodesic }, pMethod.Value);
                }
            }

            // hasNearPolyline turns true at the first near layer with a geographic spatial
            // reference. That layer forces Method to Geodesic alone even when the input layer is
            // projected, and the restriction is applied only once.
            bool hasNearPolyline = false;
            bool hasVerticesNear = false;
            var nearLayers = ((XtFeatureLayersParameter)parameters["NearFeatures"]).Layers.ToList();
            foreach (var layer in nearLayers)
            {
                var nLayerSpRef = layer.SpatialReference;
                if (!hasNearPolyline && nLayerSpRef != null && nLayerSpRef.SpatialReferenceType == XtSpatialReferenceType.Geographic)
                {
                    pMethod.ReInitialize(new[] { NearMethodType.Geodesic }, pMethod.Value);
                    hasNearPolyline = true;
                }

                // hasVerticesNear becomes true as soon as any near layer's feature class passes
                // the envelope helper's shape-type check.
                if (EnvelopeHelpers.IsSupportedShapeType(((IFeatureLayer)layer.OriginalObject).FeatureClass))
                {
                    hasVerticesNear = true;
                }

                // The loop stops early once both flags are set, because later layers cannot change
                // either result.
                if (hasNearPolyline && hasVerticesNear)
                {
                    break;
                }
            }

            var nearDirFields = Enum.GetValues(typeof(NearParameter))
                .Cast<NearParameter>();

            // When there are near layers and none passes the shape check, NearAngle and
            // NearDistance are removed from the choices. For example, with one near layer that
            // fails the check, every key except those two stays available. With no near layers at
            // all, every key stays available.
            if (!hasVerticesNear && nearLayers.Count > 0)
            {
                nearDirFields = nearDirFields.Except(new[] { NearParameter.NearAngle, NearParameter.NearDistance });
            }

            pChecked.AvailableKeys = nearDirFields;
            // After AvailableKeys changes, the checked value is brought back in line with the keys
            // that remain.
            pChecked.MakeValueValid();
        }

        /// <summary>
        /// Validation runs per parameter name. A name not listed below returns the incoming result
        /// unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case "InFeatures":
                    ValidateInFeaturesParameter(result, (XtFeatureLayerParameter)param);
                    break;
                case "OutputDataset":
                    // Choosing the input features as the output adds an error, and the dataset
                    // name length is checked after that.
                    if (XtGpUtilities.ValidateInputNotOutput(parameters["InFeatures"], param))
                    {
                        result.AddError(Resources.LocalizedText209, XtErrorType.Undefined);
                    }

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, (IXtDataSourceParameter)param);

                    // The existing-dataset notice is skipped when the call comes from the
                    // geoprocessing tool. Otherwise it uses the runner's overwrite setting.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, (IXtDataSourceParameter)param, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);

                    break;
                case "FieldsToMatchList":
                {
                    var pChecked = (XtParametersParameter<NearParameter>)param;
                    var outputDataset = (XtFeatureClassParameter)parameters["OutputDataset"];
                    var outputStorage = outputDataset.IsEmpty ? null : outputDataset.Workspace;
                    // The field list is checked against the output workspace only when one is set.
                    // In that case the validator's own result is returned in place of the incoming
                    // one.
                    if (outputStorage != null)
                        return XtParameterValidator.ValidateParametersParameter(pChecked, null, outputStorage, null, ValidationDatasetType.Featureclass);

                    break;
                }
                case "NearFeatures":
                    // Adds a warning when the near layers have no records to search.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtMultipleDataSourceParameter);
                    break;
            }

            return result;
        }

        #endregion
    }
}
