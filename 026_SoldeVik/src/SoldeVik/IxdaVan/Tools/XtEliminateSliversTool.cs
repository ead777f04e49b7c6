/*
 * Defines a geoprocessing tool over a polygon feature layer: it declares eight parameters, checks
 * each by name against the others, and on execution gathers their values into an
 * EliminateSliversParameters object that EliminateSliversExecutor runs. UpdateParameters fills in
 * a default output and adds the optional ID and origin fields to the output schema before
 * validation sees them. SaveParametersState copies the shape factor, area, modification and field
 * settings into the customizable config properties and LoadParametersState writes them back, so
 * both must agree on which parameter maps to which property. CanBeExecutedInBackground decides
 * from the input and output workspaces whether background execution is allowed and keeps its last
 * answer in a field.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.EliminateSlivers;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Registers the tool in the Components customization group with IsHidden set, so its defaults
    /// come from the XtCustomizableProperty attributes below.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtEliminateSliversTool : XtBaseTool
    {
        #region Nested Types

        /// <summary>
        /// Saved state of the ID field parameter; by default the field is added and named ORIG_OID
        /// until SaveParametersState overwrites both values.
        /// </summary>
        public sealed class IdFieldConfig
        {
            [XtCustomizableProperty(true)]
            public Boolean Add { get; set; }

            [XtCustomizableProperty("ORIG_OID")]
            public String FieldName { get; set; }
        }

        /// <summary>
        /// Saved state of the origin field parameter; by default the field is added and named
        /// Origin.
        /// </summary>
        public sealed class OriginFieldConfig
        {
            [XtCustomizableProperty(true)]
            public Boolean Add { get; set; }

            [XtCustomizableProperty("Origin")]
            public String FieldName { get; set; }
        }

        /// <summary>
        /// Saved selection thresholds. The defaults (shape factor limit 1, area 0 in square meters)
        /// are the same reference values Execute passes to the statistics calls.
        /// </summary>
        public sealed class SelectionCriteriaConfig
        {
            [XtCustomizableProperty(ShapeFactorType.Equivalent_Square_Area)]
            public ShapeFactorType ShapeFactor { get; set; }

            [XtCustomizableProperty(1d)]
            public Double MaxShapeFactor { get; set; }

            [XtCustomizableProperty(0d)]
            public Double MaxArea { get; set; }

            [XtCustomizableProperty(XtAreaUnits.SquareMeters)]
            public XtAreaUnits MaxAreaUnits { get; set; }
        }

        #endregion

        /// <summary>
        /// Last answer of CanBeExecutedInBackground. It starts as true and is only reassigned
        /// inside the try block, so when an exception is swallowed the previous call's answer is
        /// returned again.
        /// </summary>
        private Boolean? _canBeExecutedInBackground = true;

        #region Constructor

        public XtEliminateSliversTool()
            : base(Name, Resources.LocalizedText263) {}

        #endregion

        #region Base Overrides

        /// <summary>
        /// Returns false when either the input layer's workspace or the output workspace is a
        /// personal geodatabase, otherwise true. The input is checked first and returns at once, so
        /// the output parameter is never read in that case.
        /// </summary>
        public override Boolean CanBeExecutedInBackground(IXtParameters parameters) {
            try {
                // The cast and the as-conversion throw (a cast failure or a null dereference) if
                // the parameter is not a feature layer or its class is not a dataset; the catch
                // below absorbs this.
                var workspace =
                    (((XtFeatureLayerParameter)parameters[EliminateSliversParameters.Name_InputLayer])
                        .FeatureLayer.FeatureClass as IDataset)
                        .Workspace;

                if (workspace.IsPersonalGdbWorkspace()) {
                    // Executing in the background is very slow for personal geodatabases
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // The as-conversion yields null for any other parameter type, which makes the next
                // line throw and leaves the cached value from the previous call in place.
                var outputParam =
                    parameters[EliminateSliversParameters.Name_OutputFeatureClass].GpParameter as SoldeVikGPFeatureClassParameter;

                workspace = outputParam.Workspace;
                _canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace();
            }
            catch {
                // ignored
            }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the parameter set in display order: input, output, shape factor, its maximum,
        /// maximum area, modification type, then the two optional field names. Validation and
        /// Execute look parameters up by name, not by position.
        /// </summary>
        public override IXtParameters ConstructParameters() {
            XtFeatureLayerParameter inputLayer = new XtFeatureLayerParameter(Name, EliminateSliversParameters.Name_InputLayer,
                                                                             XtParameterType.Required, XtParameterDirection.Input) {
                                                                                 SupportedGeometryTypes = XtGeometryType.Polygon
                                                                             };

            XtFeatureClassParameter outputFeatureClass = new XtFeatureClassParameter(Name, EliminateSliversParameters.Name_OutputFeatureClass,
                                                                                     XtParameterType.Required, XtParameterDirection.Output);
            // CloneDependency makes the output schema a copy of the dependent parameter's schema
            // (the input layer), with the geometry type forced to polygon.
            outputFeatureClass.GpParameterEdit.Schema = new GPFeatureSchemaClass {
                                                                                         CloneDependency = true,
                                                                                         GeometryType = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon
                                                                                 };
            outputFeatureClass.AddDependency(inputLayer, false);

            XtEnumValueParameter<ShapeFactorType> shapeFactor
                = new XtEnumValueParameter<ShapeFactorType>(Name, EliminateSliversParameters.Name_ShapeFactor,
                                                            XtParameterType.Required, XtParameterDirection.Input);

            // The maximum is a fraction from 0 to 1 shown with the "0%" format, so a stored 0.25
            // displays as 25%.
            XtDoubleValueParameter shapeFactorMax
                = new XtDoubleValueParameter(Name, EliminateSliversParameters.Name_ShapeFactorMax,
                                             XtParameterType.Required, XtParameterDirection.Input) {
                                                 Minimum = 0.0,
                                                 Maximum = 1.0,
                                                 NumericFormat = "0%"
                                             };

            XtAreaParameter maxArea
                = new XtAreaParameter(Name, EliminateSliversParameters.Name_MaxArea,
                                      XtParameterType.Optional, XtParameterDirection.Input);

            XtEnumValueParameter<SliverModificationType> sliverModification
                = new XtEnumValueParameter<SliverModificationType>(Name, EliminateSliversParameters.Name_SliverModification,
                                                                   XtParameterType.Required, XtParameterDirection.Input);

            XtStringValueParameter idFieldName
                = new XtStringValueParameter(Name, EliminateSliversParameters.Name_IdFieldName,
                                             XtParameterType.Optional, XtParameterDirection.Input);

            // The ID field name depends on the input and output so its validation can see the
            // existing field names on both.
            idFieldName.AddDependency(inputLayer, false);
            idFieldName.AddDependency(outputFeatureClass, false);

            XtStringValueParameter originFieldName
                = new XtStringValueParameter(Name, EliminateSliversParameters.Name_OriginFieldName,
                                             XtParameterType.Optional, XtParameterDirection.Input);

            originFieldName.AddDependency(inputLayer, false);
            originFieldName.AddDependency(outputFeatureClass, false);
            // The origin field also depends on the modification type, because
            // ValidateParameterInternal makes it mandatory only for the Eliminate mode.
            originFieldName.AddDependency(sliverModification, false);
            // The ID and origin field parameters depend on each other, so a change to one is seen
            // when the other is validated, which matters because the origin check uses the ID
            // field as a pending output field.
            idFieldName.AddDependency(originFieldName, false);
            originFieldName.AddDependency(idFieldName, false);

            return new XtParameters {
                                                inputLayer,
                                                outputFeatureClass,
                                                shapeFactor,
                                                shapeFactorMax,
                                                maxArea,
                                                sliverModification,
                                                idFieldName,
                                                originFieldName
                                            };
        }

        /// <summary>
        /// Runs the base update first, then derives a default output name from the input, adjusts
        /// the output extension for a feature class, and adds the ID and origin fields to the
        /// output schema. gpEnvManager may be null, in which case a null reference object is passed
        /// on.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null) {
            base.UpdateParameters(parameters, gpEnvManager);
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef,
                                                     Name,
                                                     parameters[EliminateSliversParameters.Name_OutputFeatureClass],
                                                     parameters[EliminateSliversParameters.Name_InputLayer]);
            XtGpUtilities.UpdateOutputFileExtension(parameters[EliminateSliversParameters.Name_OutputFeatureClass],
                                                    XtDatasetType.FeatureClass);
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[EliminateSliversParameters.Name_InputLayer],
                                                      parameters[EliminateSliversParameters.Name_OutputFeatureClass],
                                                      new IXtParameter[] {
                                                          parameters[EliminateSliversParameters.Name_IdFieldName],
                                                          parameters[EliminateSliversParameters.Name_OriginFieldName]
                                                      });
        }

        /// <summary>
        /// Validates a single parameter chosen by its name, adding errors or warnings to the given
        /// result; parameters not listed in the switch pass through untouched.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false) {
            switch (param.Name) {
                case EliminateSliversParameters.Name_InputLayer:
                    result.WarnIfNoRecords(param as IXtDataSourceParameter);
                    break;

                case EliminateSliversParameters.Name_OutputFeatureClass:

                    // ValidateOutputDataset returns an error text when the output is the same
                    // dataset as the input, otherwise an empty string.
                    result.AddError(ValidateOutputDataset(param, parameters));

                    IXtDataSourceParameter outputParam
                        = param as IXtDataSourceParameter;
                    result.ErrorIfDatasetNameIsTooLong(outputParam);
                    // The existing-dataset notice is skipped when called from the geoprocessing
                    // tool; in interactive use it honours the runner's overwrite setting.
                    if (!invokedFromGpTool) {
                        result.NotifyIfDatasetExists(outputParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;

                case EliminateSliversParameters.Name_IdFieldName: {
                    // The ID field's own parameter is fetched from the set by name rather than
                    // taken from param.
                    XtStringValueParameter outputFieldName
                                = parameters[EliminateSliversParameters.Name_IdFieldName] as XtStringValueParameter;

                    // No pending output field is passed when the ID name is missing or empty, or
                    // when the dialog (not the geoprocessing tool) has AddField switched off;
                    // otherwise one string field with the entered name is passed.
                    IXtField[] outputFields = outputFieldName == null
                                                    || outputFieldName.IsEmpty
                                                    || (!invokedFromGpTool
                                                            && !outputFieldName.AddField)
                                                        ? null
                                                        : new IXtField[] { XtAoFactory.Instance.ConstructXtField(outputFieldName.ValueAsText, XtFieldType.String) };
                    // outputFieldForceValid is false here, so the entered ID name itself is
                    // subject to the full name checks; empty names are rejected by allowEmpty
                    // false.
                    XtGpUtilities.FieldValidationResult fieldResult = XtGpUtilities.ValidateFieldName(parameters[EliminateSliversParameters.Name_InputLayer],
                                                                                                     parameters[EliminateSliversParameters.Name_OutputFeatureClass],
                                                                                                     param,
                                                                                                     outputFields,
                                                                                                     allowEmpty: false,
                                                                                                     outputFieldForceValid: false);
                                    result.AddError(fieldResult.Error);
                }
                    break;

                case EliminateSliversParameters.Name_OriginFieldName: {
                    XtStringValueParameter originFieldName = parameters[EliminateSliversParameters.Name_OriginFieldName] as XtStringValueParameter;
                    // In Eliminate mode an origin field name is required; the early return skips
                    // the field name checks below, since there is no name to check.
                    if (((XtEnumValueParameter<SliverModificationType>)parameters[EliminateSliversParameters.Name_SliverModification]).Value == SliverModificationType.Eliminate
                     && originFieldName.IsEmpty) {
                        result.AddError(Resources.LocalizedText337);
                        return result;
                    }

                    // The pending output field list is built from the ID field parameter, so the
                    // origin name is checked against the ID field that will be added as well as
                    // the input and output fields.
                    XtStringValueParameter outputFieldName
                                = parameters[EliminateSliversParameters.Name_IdFieldName] as XtStringValueParameter;

                    IXtField[] outputFields = outputFieldName == null
                                                    || outputFieldName.IsEmpty
                                                    || (!invokedFromGpTool
                                                            && !outputFieldName.AddField)
                                                        ? null
                                                        : new IXtField[] { XtAoFactory.Instance.ConstructXtField(outputFieldName.ValueAsText, XtFieldType.String) };
                    // Unlike the ID case, outputFieldForceValid is true for the origin field.
                    XtGpUtilities.FieldValidationResult fieldResult = XtGpUtilities.ValidateFieldName(parameters[EliminateSliversParameters.Name_InputLayer],
                                                                                                     parameters[EliminateSliversParameters.Name_OutputFeatureClass],
                                                                                                     param,
                                                                                                     outputFields,
                                                                                                     allowEmpty: false,
                                                                                                     outputFieldForceValid: true);
                                    result.AddError(fieldResult.Error);
                }
                    break;

                case EliminateSliversParameters.Name_ShapeFactorMax: {
                    // A null value counts as 0 and passes; for example 1.5 fails and adds the
                    // range error, while 0 and 1 are both accepted.
                    Double value = ((XtDoubleValueParameter)param).Value ?? 0.0;
                    if ((value < 0)
                     || (value > 1)) {
                        result.AddError(Resources.LocalizedText347);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reads every parameter, records usage statistics, builds the executor settings and runs
        /// the executor synchronously with the tracker's cancel object.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null) {

            XtFeatureLayerParameter inputLayer = (XtFeatureLayerParameter)(parameters[EliminateSliversParameters.Name_InputLayer]);
            // The selection is used only when the layer allows selected objects under the current
            // environment and actually has a selection.
            Boolean useSelection = inputLayer.CanUseSelectedObjects(gpEnvManager) && inputLayer.HasSelectedObjects;
            ParameterStatistics.WriteFeatureLayerInput(inputLayer, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputLayer, Name, useSelection);
            
            XtFeatureClassParameter outputParam = (XtFeatureClassParameter)parameters[EliminateSliversParameters.Name_OutputFeatureClass];
            SoldeVikGPFeatureClassParameter outputFeatureClass = outputParam.GpParameter;
            ParameterStatistics.WriteFeatureClassInput(outputParam, Name);
            // Only the field text and the environment skip status decide whether the ID field is
            // added; the parameter's AddField flag is not read here.
            String addIdField = ((XtStringValueParameter)parameters[EliminateSliversParameters.Name_IdFieldName]).Value;
            // When the environment marks this parameter as skipped the name is cleared, which
            // turns addIdFieldValid false below.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, EliminateSliversParameters.TAG_ENVIRONMENT, EliminateSliversParameters.Name_IdFieldName)) {
                addIdField = String.Empty;
            }
            Boolean addIdFieldValid = !String.IsNullOrEmpty(addIdField);
            String addOriginField = ((XtStringValueParameter)parameters[EliminateSliversParameters.Name_OriginFieldName]).Value;
            // Same skip rule as the ID field, applied to the origin field name.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, EliminateSliversParameters.TAG_ENVIRONMENT, EliminateSliversParameters.Name_OriginFieldName)) {
                addOriginField = String.Empty;
            }
            Boolean addOriginFieldValid = !String.IsNullOrEmpty(addOriginField);

            XtAreaParameter maxAreaParam = (XtAreaParameter)parameters[EliminateSliversParameters.Name_MaxArea];
            Double? maxAreaNullable = maxAreaParam.Value;
            // An unset maximum area becomes 0.
            Double maxArea = maxAreaNullable != null ? (Double)maxAreaNullable : 0.0;

            XtEnumValueParameter<ShapeFactorType> shapeFactor = (XtEnumValueParameter<ShapeFactorType>)parameters[EliminateSliversParameters.Name_ShapeFactor];

            Double? maxSFNullable = ((XtDoubleValueParameter)parameters[EliminateSliversParameters.Name_ShapeFactorMax]).Value;
            // An unset shape factor limit becomes 0 here, whereas SaveParametersState stores 1 for
            // the same null value.
            Double maxSF = maxSFNullable != null ? (Double)maxSFNullable : 0.0;

            XtEnumValueParameter<SliverModificationType> sliverModification = (XtEnumValueParameter<SliverModificationType>)parameters[EliminateSliversParameters.Name_SliverModification];

            ParameterStatistics.WriteEnumValue(sliverModification, Name, StatisticsPropertyType.SliverModification);
            ParameterStatistics.WriteEnumValue(shapeFactor, Name, StatisticsPropertyType.ShapeFactor);
            // The reference values 1.0 and 0.0 match the SelectionCriteriaConfig defaults for the
            // shape factor limit and the area.
            ParameterStatistics.WriteValuePosition(Name, maxSF, 1.0, StatisticsPropertyType.ShapeFactorMaxValue);
            ParameterStatistics.WriteValuePosition(Name, maxArea, 0.0, StatisticsPropertyType.SliverMaxArea);
            ParameterStatistics.WriteAreaValue(maxAreaParam, Name, StatisticsPropertyType.SliverMaxAreaUnits);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdFieldValid);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddOriginField, addOriginFieldValid);

            // ShapeFactorMin is fixed at 0, so only the upper limit comes from the user.
            EliminateSliversParameters efp = new EliminateSliversParameters {
                InputLayer = inputLayer.FeatureLayer,
                UseInputLayerSelection = useSelection,
                OutputStorage = (Object)outputFeatureClass.FeatureDataset ?? outputFeatureClass.Workspace,
                OutputDatasetName = outputFeatureClass.FeatureClassName,
                ShapeFactor = shapeFactor.Value,
                ShapeFactorMin = 0,
                ShapeFactorMax = maxSF,
                MaxArea = UnitConverter.ConvertUnits(maxArea, maxAreaParam.XtAreaUnits, inputLayer.SpatialReference.Bridge.OriginalObject as ISpatialReference),
                SliverModification = sliverModification.Value,
                AddIdField = addIdFieldValid,
                IdFieldName = addIdField,
                AddOriginField = addOriginFieldValid,
                OriginFieldName = addOriginField
            };

            // A null tracker gives the executor a null cancel object.
            new EliminateSliversExecutor(efp).Execute(tracker != null ? tracker.TrackCancel : null);
        }

        /// <summary>
        /// Copies the current parameter values into the customizable properties, creating each
        /// config object on first use so earlier saved values are overwritten rather than replaced.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters) {
            if (SelectionCriteria == null) {
                SelectionCriteria = new SelectionCriteriaConfig();
            }

            XtAreaParameter maxAreaParam
                            = (XtAreaParameter)parameters[EliminateSliversParameters.Name_MaxArea];
            // A null maximum area is stored as 0.
            SelectionCriteria.MaxArea = maxAreaParam.Value != null ? (Double)maxAreaParam.Value : 0;
            SelectionCriteria.MaxAreaUnits = maxAreaParam.XtAreaUnits;

            XtEnumValueParameter<ShapeFactorType> shapeFactor
                = (XtEnumValueParameter<ShapeFactorType>)parameters[EliminateSliversParameters.Name_ShapeFactor];
            SelectionCriteria.ShapeFactor = shapeFactor.Value;

            XtDoubleValueParameter shapeFactorMax
                = (XtDoubleValueParameter)parameters[EliminateSliversParameters.Name_ShapeFactorMax];
            // A null shape factor limit is stored as 1, the config default.
            SelectionCriteria.MaxShapeFactor = shapeFactorMax.Value != null ? (Double)shapeFactorMax.Value : 1;

            XtEnumValueParameter<SliverModificationType> sliverModification
                = (XtEnumValueParameter<SliverModificationType>)parameters[EliminateSliversParameters.Name_SliverModification];
            SliverModification = sliverModification.Value;

            if (IdField == null) {
                IdField = new IdFieldConfig();
            }
            XtStringValueParameter addIdField
                            = (XtStringValueParameter)parameters[EliminateSliversParameters.Name_IdFieldName];
            // Both the AddField flag and the field name are stored, so LoadParametersState can
            // restore the checkbox separately from the text.
            IdField.Add = addIdField.AddField;
            IdField.FieldName = addIdField.Value;

            if (OriginField == null) {
                OriginField = new OriginFieldConfig();
            }
            XtStringValueParameter addOriginField
                            = (XtStringValueParameter)parameters[EliminateSliversParameters.Name_OriginFieldName];
            OriginField.Add = addOriginField.AddField;
            OriginField.FieldName = addOriginField.Value;
        }

        /// <summary>
        /// Runs the base load first, then applies each saved config only if it is not null; with
        /// null configs those parameters keep whatever the base load or construction gave them.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters) {
            base.LoadParametersState(parameters);

            // Shape factor, maximum area with its units, and the shape factor limit are restored
            // together, as they are saved together.
            if (SelectionCriteria != null) {
                ((XtEnumValueParameter<ShapeFactorType>)parameters[EliminateSliversParameters.Name_ShapeFactor]).Value
                    = SelectionCriteria.ShapeFactor;
                XtAreaParameter maxArea = (XtAreaParameter)parameters[EliminateSliversParameters.Name_MaxArea];
                maxArea.Value = SelectionCriteria.MaxArea;
                maxArea.XtAreaUnits = SelectionCriteria.MaxAreaUnits;
                ((XtDoubleValueParameter)parameters[EliminateSliversParameters.Name_ShapeFactorMax]).Value
                    = SelectionCriteria.MaxShapeFactor;
            }

            ((XtEnumValueParameter<SliverModificationType>)parameters[EliminateSliversParameters.Name_SliverModification]).Value
                = SliverModification;

            // AddField is set before Value, in the same pairing SaveParametersState used.
            if (IdField != null) {
                XtStringValueParameter idField
                                = (XtStringValueParameter)parameters[EliminateSliversParameters.Name_IdFieldName];
                idField.AddField = IdField.Add;
                idField.Value = IdField.FieldName;
            }

            if (OriginField != null) {
                XtStringValueParameter originField
                                = (XtStringValueParameter)parameters[EliminateSliversParameters.Name_OriginFieldName];
                originField.AddField = OriginField.Add;
                originField.Value = OriginField.FieldName;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Returns an error text when ValidateInputNotOutput finds the output is the input dataset,
        /// or an empty string when they differ.
        /// </summary>
        private String ValidateOutputDataset(IXtParameter param, IXtParameters parameters) {
            if (!XtGpUtilities.ValidateInputNotOutput(parameters[EliminateSliversParameters.Name_InputLayer], parameters[EliminateSliversParameters.Name_OutputFeatureClass])) {
                return Resources.LocalizedText209;
            }

            return String.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays null until SaveParametersState first runs; LoadParametersState skips these values
        /// while it is null.
        /// </summary>
        [XtCustomizableProperty(null)]
        public SelectionCriteriaConfig SelectionCriteria { get; set; }

        /// <summary>
        /// Unlike the other properties it is not nullable, so LoadParametersState always writes it,
        /// defaulting to Eliminate.
        /// </summary>
        [XtCustomizableProperty(SliverModificationType.Eliminate)]
        public SliverModificationType SliverModification { get; set; }

        /// <summary>
        /// Null until saved; LoadParametersState then leaves the ID field parameter unchanged.
        /// </summary>
        [XtCustomizableProperty(null)]
        public IdFieldConfig IdField { get; set; }

        /// <summary>
        /// Null until saved; LoadParametersState then leaves the origin field parameter unchanged.
        /// </summary>
        [XtCustomizableProperty(null)]
        public OriginFieldConfig OriginField { get; set; }


        #endregion
    }
}
