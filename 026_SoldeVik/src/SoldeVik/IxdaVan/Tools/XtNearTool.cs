/*
 * Defines a hidden geoprocessing tool that finds, for each input feature, the nearest features in
 * one or more near layers and writes the chosen result fields. ConstructParameters builds the
 * parameter list and FilterParameters returns the same seven parameters in the same order.
 * UpdateParameters keeps the measurement methods, the offered result fields and the output schema
 * consistent with the current layers. ValidateParameterInternal checks that the input dataset can
 * take new fields. Execute records usage statistics, packs every parameter into a NearOptions
 * object and hands it to a NearToolRunner that does the actual work.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;
using Configs = SoldeVik.Utils.Configurator.Configs;
using Resources = SoldeVik.IxdaVan.Tools.Properties.Resources;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// The tool belongs to the Components group but is flagged hidden; its base class receives the
    /// Near tool name and a localized label.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal class XtNearTool : XtNearBaseTool
    {
        public XtNearTool()
            : base(ToolNames.Near, Resources.LocalizedText293) { }

        public override IXtParameters ConstructParameters()
        {
            var pars = new XtParameters();
            // Input features accept point, multipoint, polyline and polygon geometry; the near
            // layers below accept the same set.
            var inputFeaturesParameter = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required,
                                                                     XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
            };
            pars.Add(inputFeaturesParameter);
            // Several near layers are allowed, and they may share a data source with each other or
            // with the input.
            var nearFeaturesParameter = new XtFeatureLayersParameter(Name, ParameterNames.NearFeatures, XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon,
                AllowSameDataSources = true
            };
            pars.Add(nearFeaturesParameter);
            var additionalFields = GetAdditionalFields();
            // Builds one description per optional result field, keyed by the NearParameter value,
            // with its display name, description, default field name and field type; ToDictionary
            // throws if GetAdditionalFields yields the same key twice.
            var descs = additionalFields.ToDictionary(parameter => parameter,
                                                      parameter => new XtParameterDescription
                                                      {
                                                          DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
                                                          Description = ReflectionUtils.GetEnumDescription(parameter),
                                                          DefaultFieldName = XtNearUITool.ParametersDefaultFieldNames[parameter],
                                                          FieldType = XtNearUITool.ParametersFieldTypes[parameter]
                                                      });
            var nearParameters = new XtParametersParameter<NearParameter>(Name, ParameterNames.NearParameters, XtParameterType.Required, descs, null);

            // Makes the result-field parameter depend on the input features.
            nearParameters.AddDependency(inputFeaturesParameter, false);
            pars.Add(nearParameters);
            // the search radius
            var cutoffDistanceParameter = new XtLengthValueParameter(Name, ParameterNames.SearchRadius, XtParameterType.Optional, XtParameterDirection.Input)
            {
                Value = null
            };
            pars.Add(cutoffDistanceParameter);
            // Measurement Method
            var measurementMethod = new XtEnumValueParameter<NearMethodType>(Name, ParameterNames.Method, XtParameterType.Required,
                                                                             XtParameterDirection.Input, null)
            {
                Value = NearMethodType.GEODESIC
            };
            pars.Add(measurementMethod);
            // distance units
            var costDistanceUnitsParameter = new XtEnumValueParameter<Units>(Name, ParameterNames.DistanceUnits,
                                                                             XtParameterType.Optional, XtParameterDirection.Input, unit => unit <= Units.Decimeters);
            pars.Add(costDistanceUnitsParameter);
            // the output layer
            var pathParameter = new XtFeatureLayerParameter(Name, ParameterNames.LinkLayer, XtParameterType.Derived,
                                                            XtParameterDirection.Output);
            pathParameter.AddDependency(inputFeaturesParameter, false);
            // CloneDependency makes the derived output schema copy the schema of the parameter it
            // depends on, the input features, so the output layer mirrors the input before extra
            // fields are added in UpdateParameters.
            pathParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass { CloneDependency = true };
            pars.Add(pathParameter);
            return pars;
        }

        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            var filteredParameters = new XtParameters();

            // The order here matches ConstructParameters, so the filtered list keeps the original
            // parameter order.
            filteredParameters.Add(parameters[ParameterNames.InputFeatures]);
            filteredParameters.Add(parameters[ParameterNames.NearFeatures]);
            filteredParameters.Add(parameters[ParameterNames.NearParameters]);
            filteredParameters.Add(parameters[ParameterNames.SearchRadius]);
            filteredParameters.Add(parameters[ParameterNames.Method]);
            filteredParameters.Add(parameters[ParameterNames.DistanceUnits]);
            filteredParameters.Add(parameters[ParameterNames.LinkLayer]);

            return filteredParameters;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var inputFeaturesParameter = (XtFeatureLayerParameter) parameters[ParameterNames.InputFeatures];
            // A layer's selection is honoured only when the environment allows selected objects
            // and the layer actually has a selection; both flags feed the statistics and
            // NearOptions.
            bool inFeaturesHasSelected = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && inputFeaturesParameter.HasSelectedObjects;
            var nearFeaturesParameter = (XtFeatureLayersParameter) parameters[ParameterNames.NearFeatures];
            bool nearFeaturesHasSelected = nearFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && nearFeaturesParameter.HasSelectedObjects;

            IEnumerable<XtGeometryType> geometryTypes = nearFeaturesParameter.Layers.OfType<XtFeatureLayer>().Select(l => l.GeometryType);
            // The geometry type names are joined with no separator; for example, a Point near
            // layer and a Polygon near layer give "PointPolygon".
            var geometryTypesValue = string.Join(string.Empty, geometryTypes);
            ParameterStatistics.WriteFeatureLayersCandidates(nearFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayersCount(nearFeaturesParameter, Name, nearFeaturesHasSelected);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CandidateDataGeometryType, geometryTypesValue);

            var searchRadiusParameter = (XtLengthValueParameter) parameters[ParameterNames.SearchRadius];
            // An empty search radius is recorded as 0 for statistics only; NearOptions below still
            // receives the raw, possibly null, value.
            var parameterValue = searchRadiusParameter.Length ?? 0;
            ParameterStatistics.WriteRadiusUnits(searchRadiusParameter, Name);
            ParameterStatistics.WriteValuePosition(Name, parameterValue, 0d, StatisticsPropertyType.Radius);
            var methodParameter = (XtEnumValueParameter<NearMethodType>) parameters[ParameterNames.Method];
            var xtParameterEnumValue = (XtEnumValueParameter<Units>) parameters[ParameterNames.DistanceUnits];
            ParameterStatistics.WriteEnumValue(xtParameterEnumValue, Name, StatisticsPropertyType.DistanceUnits);
            var nearParametersParameter = (XtParametersParameter<NearParameter>) parameters[ParameterNames.NearParameters];
            var nearParameterToFieldNameMap = nearParametersParameter.SelectedParameters;
            ParameterStatistics.WriteSelectedParameterNames(Name, nearParametersParameter);
            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, inFeaturesHasSelected);
            ParameterStatistics.WriteEnumValue(methodParameter, Name, StatisticsPropertyType.Method);
            // Each NearParameter key contributes a flag and a field name, both looked up in the
            // map of selected parameters and field names.
            var workbenchParameters = new NearOptions
            {
                ShowLines = inFeaturesHasSelected,
                ShowPoints = nearFeaturesHasSelected,
                SearchRadius = searchRadiusParameter.Value,
                RadiusUnits = searchRadiusParameter.Units,
                UseGeodesic = GetAddParameter(NearParameter.CLOSEST_FC, nearParameterToFieldNameMap),
                OutputPath = GetParameterFieldName(NearParameter.CLOSEST_FC, nearParameterToFieldNameMap),
                LengthType = (methodParameter.Value == NearMethodType.PLANAR ? Configs.LengthMeasurementType.Planar : Configs.LengthMeasurementType.Geodesic),
                DistanceUnits = UnitConverter.ConvertToEsriUnits(xtParameterEnumValue.Value),
                AppendToTable = GetAddParameter(NearParameter.CLOSEST_FID, nearParameterToFieldNameMap),
                TableName = GetParameterFieldName(NearParameter.CLOSEST_FID, nearParameterToFieldNameMap),
                OverwriteExisting = GetAddParameter(NearParameter.DISTANCE, nearParameterToFieldNameMap),
                InputFieldName = GetParameterFieldName(NearParameter.DISTANCE, nearParameterToFieldNameMap),
                UseInputFid = GetAddParameter(NearParameter.ALIAS, nearParameterToFieldNameMap),
                InputFidField = GetParameterFieldName(NearParameter.ALIAS, nearParameterToFieldNameMap),
                UseDatasetPath = GetAddParameter(NearParameter.OBJECTID, nearParameterToFieldNameMap),
                DatasetPathField = GetParameterFieldName(NearParameter.OBJECTID, nearParameterToFieldNameMap),
                UseXField = GetAddParameter(NearParameter.CLOSEST_ALIAS, nearParameterToFieldNameMap),
                XFieldName = GetParameterFieldName(NearParameter.CLOSEST_ALIAS, nearParameterToFieldNameMap),
                UseYField = GetAddParameter(NearParameter.ANGLE, nearParameterToFieldNameMap),
                YFieldName = GetParameterFieldName(NearParameter.ANGLE, nearParameterToFieldNameMap),
                UseInputXField = GetAddParameter(NearParameter.RANK, nearParameterToFieldNameMap),
                InputXFieldName = GetParameterFieldName(NearParameter.RANK, nearParameterToFieldNameMap)
            };

            // The input layer is cast directly and must be an IAttributeTable. Near layers use
            // 'as', so a layer that is not an IFeatureLayer becomes a null entry in the array.
            var workbench = new NearToolRunner((IAttributeTable) inputFeaturesParameter.Layer.OriginalObject,
                                               nearFeaturesParameter.Layers.Select(l => l.OriginalObject as IFeatureLayer).ToArray(), workbenchParameters);
            // With no tracker, null is passed as the cancel tracker.
            workbench.Run(tracker?.TrackCancel);

            // The localized message is added only when a message sink was supplied and the runner
            // reports success.
            if (gpMessages != null && workbench.Succeeded)
            {
                gpMessages.AddWarning(Resources.LocalizedText62);
            }
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update and prevalidation run first, so the checks below see parameters the
            // base class has already refreshed.
            base.UpdateParameters(parameters, gpEnvManager);

            PreValidateParameters(parameters, gpEnvManager);

            UpdateGeodesicUnitsAvailability(parameters, gpEnvManager);

            var parameter = (XtParametersParameter<NearParameter>) parameters[ParameterNames.NearParameters];
            // If the output parameter's schema is not a feature schema, the extra-field and
            // geometry-type updates are skipped.
            IGPFeatureSchema featureSchema = ((XtFeatureLayerParameter) parameters[ParameterNames.LinkLayer]).GpParameter3.Schema as IGPFeatureSchema;
            if (featureSchema != null)
            {
                if (!parameter.IsEmpty)
                {
                    var descriptions = parameter.Descriptions;
                    var selectedParameters = parameter.SelectedParameters;
                    var additionalFields = XtAoFactory.Instance.ConstructXtFields();
                    // Each selected pair becomes one output field, named from the pair's value and
                    // typed from its key's description; for example, a key mapped to a field name
                    // "D" gives a field named "D" with that key's FieldType.
                    additionalFields.Add(
                        selectedParameters.Select(a => XtAoFactory.Instance.ConstructXtField(a.Value, descriptions[a.Key].FieldType)));
                    featureSchema.AdditionalFields = null;
                    featureSchema.AdditionalFields = additionalFields.Bridge.OriginalObject as IFields;
                }
            }

            //update methods available
            var methodParameter = (XtEnumValueParameter<NearMethodType>) parameters[ParameterNames.Method];
            var inputParameter = (XtFeatureLayerParameter) parameters[ParameterNames.InputFeatures];

            if (!inputParameter.IsEmpty)
            {
                if (inputParameter.Layer != null)
                {
                    // A geographic input coordinate system allows only GEODESIC. Any other,
                    // including a projected one, allows PLANAR and GEODESIC, and the current value
                    // is passed so it can be kept where still offered.
                    if (inputParameter.Layer.SpatialReference != null &&
                        inputParameter.Layer.SpatialReference.SpatialReferenceType == XtSpatialReferenceType.GeographicCoordinateSystem)
                    {
                        methodParameter.ReInitialize(new[] {NearMethodType.GEODESIC}, methodParameter.Value);
                    }
                    else
                    {
                        methodParameter.ReInitialize(new[] {NearMethodType.PLANAR, NearMethodType.GEODESIC}, methodParameter.Value);
                    }
                }

                if (featureSchema != null)
                {
                    // The output geometry type follows the input's shape type.
                    featureSchema.GeometryType = XtGeometryUtils.ToEsriGeometryType(inputParameter.ShapeType);
                }
            }

            bool geodesicOnly = false;
            bool supportedShapes = false;
            // Scans the near layers. A single geographic near layer narrows the methods to
            // GEODESIC even when the input is projected, overriding the choice made above. The
            // scan stops once a geographic layer and a layer with a supported shape type have both
            // been found.
            var nearLayers = ((XtFeatureLayersParameter) parameters[ParameterNames.NearFeatures]).Layers.ToList();
            foreach (var layer in nearLayers)
            {
                if (!geodesicOnly && layer.SpatialReference != null &&
                    layer.SpatialReference.SpatialReferenceType == XtSpatialReferenceType.GeographicCoordinateSystem)
                {
                    methodParameter.ReInitialize(new[] {NearMethodType.GEODESIC}, methodParameter.Value);
                    geodesicOnly = true;
                }

                if (EnvelopeHelpers.IsSupportedShapeType(((IFeatureLayer) layer.OriginalObject).FeatureClass))
                {
                    supportedShapes = true;
                }

                if (geodesicOnly & supportedShapes)
                {
                    break;
                }
            }

            var addParameters = GetAdditionalFields();

            // When at least one near layer exists but none has a supported shape type, ANGLE and
            // RANK are withheld. With no near layers at all, every field stays available.
            if (!supportedShapes)
            {
                if (nearLayers.Count > 0)
                {
                    addParameters = addParameters.Except(new[] {NearParameter.ANGLE, NearParameter.RANK});
                }
            }

            parameter.AvailableKeys = addParameters;

            // Runs after AvailableKeys is narrowed so the current selection is brought in line
            // with the keys now offered.
            parameter.MakeValueValid();
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ParameterNames.InputFeatures:
                    // After the generic input checks, the first matching lock condition adds a
                    // single LockingError: read-only, then being edited, then multiple locks, then
                    // unable to add fields.
                    ValidateInFeaturesParameter(result, (XtFeatureLayerParameter) param);
                    var featureClass = ((XtFeatureLayerParameter) param).FeatureLayer?.FeatureClass as IDataset;
                    if (featureClass != null)
                    {
                        if (DatasetUtils.IsReadOnly(featureClass))
                        {
                            result.AddError(Resources.ResourceText083, XtErrorType.LockingError);
                        }
                        else if (DatasetUtils.IsBeingEdited(featureClass))
                        {
                            result.AddError(Resources.LocalizedText045, XtErrorType.LockingError);
                        }
                        else if (DatasetUtils.HasMultipleLocks(featureClass))
                        {
                            result.AddError(Resources.LocalizedText489, XtErrorType.LockingError);
                        }
                        else if (featureClass.Workspace.TryGetCanAddField(out bool canAddField) && !canAddField)
                        {
                            result.AddError(Resources.LocalizedString256, XtErrorType.LockingError);
                        }
                    }

                    break;
                case ParameterNames.NearParameters:
                    var keyValuesParameter = (XtParametersParameter<NearParameter>) param;


                    // The 'as' test is null both when the input layer is missing and when it is
                    // not an IDisplayTable; in either case the result passes through unchanged.
                    if ((((XtFeatureLayerParameter) parameters[ParameterNames.InputFeatures]).FeatureLayer as IDisplayTable) is null)
                    {
                        break;
                    }

                    // Result fields are validated against the layer's underlying source table. The
                    // validator's own result is returned in place of the incoming one.
                    var sourceTable = ((IDisplayTable) ((XtFeatureLayerParameter) parameters[ParameterNames.InputFeatures]).FeatureLayer).DisplayTable
                        .GetSourceTable();
                    return XtParameterValidator.ValidateParametersParameter(keyValuesParameter,
                                                                            sourceTable != null ? XtAoFactory.Instance.ConstructXtTable(sourceTable) : null,
                                                                            null, null, ValidationDatasetType.OutputDataset, null, false);
                case ParameterNames.NearFeatures:
                    // Adds a warning through the validator when the near data sources have no
                    // records.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtMultipleDataSourceParameter);
                    break;
            }

            return result;
        }
    }
}
