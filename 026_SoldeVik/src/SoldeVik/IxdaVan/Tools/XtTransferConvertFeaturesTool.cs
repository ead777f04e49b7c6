/*
 * Provides a hidden geoprocessing tool that copies features from an input layer into an existing
 * target layer's feature class through FeaturesConverter. ConstructParameters chains the
 * parameters: target depends on input, and both the ID field and the derived output depend on
 * target. ValidateParameterInternal checks each parameter as it changes. CanBeExecutedInBackground
 * caches its answer in a field that later calls fall back on. Execute reads the same parameters,
 * records usage statistics, picks the load mode and runs the converter.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using System;
using System.Linq;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtTransferConvertFeaturesTool : XtBaseTool
    {
        public const string InputFeaturesParamName = "in_features";
        public const string TargetFeaturesParamName = "target_features";
        public const string OutFeaturesParamName = "out_features";
        public const string IdFieldParamName = "id_field_name";
        #region Fields

        /// <summary>
        /// Cached background-execution answer; starts true and is only replaced by successful
        /// checks in CanBeExecutedInBackground.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion
        #region Constructors

        public XtTransferConvertFeaturesTool()
            : base(Name, Resources.LocalizedText263) { }

        #endregion

        #region Overrides

        /// <summary>
        /// Background execution is refused when either the input or the target workspace is a
        /// personal geodatabase; the input is checked first and short-circuits.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try {
                XtFeatureLayerParameter inputFeaturesParameter =
                    (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
                if ((inputFeaturesParameter.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace()) {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureLayerParameter targetFeaturesParameter =
                    (XtFeatureLayerParameter)parameters[TargetFeaturesParamName];
                _canBeExecutedInBackground = !(targetFeaturesParameter.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace();
            }
            catch { }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }
        
        public override IXtParameters ConstructParameters()
        {
            var inFeatures = new XtFeatureLayerParameter(Name, InputFeaturesParamName,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Point | XtGeometryType.Multipatch
            };

            var targetFeatures = new XtFeatureLayerParameter(Name, TargetFeaturesParamName,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Point | XtGeometryType.Multipatch
            };
            // Ties the target parameter to the input parameter; the ID field and output parameters
            // below chain off the target, not the input.
            targetFeatures.AddDependency(inFeatures, true);

            var fieldName = new XtFieldParameter(Name, IdFieldParamName,
                XtParameterType.Optional, XtParameterDirection.Input);
            // Restricts the optional ID field to GUID, OID, integer and floating-point fields of
            // the target layer.
            fieldName.AddFilters(XtFieldType.GUID, XtFieldType.OID, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double);
            fieldName.AddDependency(targetFeatures, false);

            var outFeatures = new XtFeatureClassParameter(Name, OutFeaturesParamName,
                XtParameterType.Derived, XtParameterDirection.Output);
            outFeatures.AddDependency(targetFeatures, false);
            // CloneDependency makes the derived output's schema a clone of its dependency, the
            // target layer, so the output describes the target class being appended to.
            outFeatures.GpParameterEdit.Schema = new GPFeatureSchemaClass { 
                CloneDependency = true
            };
            return new XtParameters { inFeatures, targetFeatures, fieldName, outFeatures };
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name) {
                case InputFeaturesParamName:
                    // Only a warning for an input with no records; validation still passes.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case TargetFeaturesParamName: {
                        var targetFL = (XtFeatureLayerParameter)param;
                        if (targetFL.IsEmpty) {
                            break;
                        }

                        // Input and target resolving to the same data is a hard error and stops
                        // further target checks.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName], parameters[TargetFeaturesParamName])) {
                            result.AddError(Resources.LocalizedText209, XtErrorType.OutputSameAsInput);
                            break;
                        }

                        IXtLayer targetLayer = targetFL.Layer;
                        if (targetLayer == null) {
                            break;
                        }

                        // Lock and edit checks run on the target's underlying dataset, not on the
                        // layer wrapper.
                        IDataset dataset = (targetLayer.OriginalObject as IFeatureLayer).FeatureClass as IDataset;

                        if (dataset.IsReadOnly()) {
                            result.AddError(Resources.ResourceText083, XtErrorType.OutputSameAsInput);
                        }
                        else if (dataset.Workspace.IsBeingEdited()) {
                            var datasetEdit = dataset as IDatasetEdit;
                            if (datasetEdit != null && !datasetEdit.IsBeingEdited()) {
                                result.AddError(Resources.LocalizedText035, XtErrorType.OutputSameAsInput);
                            }
                        }
                        else {
                            // Outside an edit session, other locks held on the target block
                            // writing.
                            if (dataset.HasMultipleLocks()) {
                                result.AddError(Resources.LocalizedText489, XtErrorType.OutputSameAsInput);
                            }
                        }
                        // The geometry check still runs after any lock or edit error above, so
                        // several errors can be reported together.
                        XtFeatureLayerParameter inputFC = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
                        if (inputFC.IsEmpty) {
                            break;
                        }

                        // Compares the converted geometry type values numerically: an input
                        // mapping to 1 with a target mapping to 4 is rejected, while equal values
                        // pass.
                        if (XtGeometryUtils.ToEsriGeometryType(inputFC.ShapeType) < XtGeometryUtils.ToEsriGeometryType(targetFL.ShapeType)) {
                            result.AddError(String.Format(Resources.LocalizedString116, inputFC.ValueAsText), XtErrorType.OutputSameAsInput);
                        }
                        break;
                    }
                case IdFieldParamName: {
                        var sField = (XtFieldParameter)param;
                        if (sField.IsEmpty) {
                            break;
                        }

                        IXtField selectedField = sField.SelectedField;
                        // An ID field that cannot be written is rejected, since the converter
                        // stores input IDs in it.
                        if (selectedField != null && !selectedField.Editable) {
                            result.AddError(String.Format(Resources.LocalizedString102, selectedField.Name), XtErrorType.OutputSameAsInput);
                        }
                        break;
                    }
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputFeaturesParameter = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            IFeatureLayer inputFeatures = inputFeaturesParameter.Layer.OriginalObject as IFeatureLayer;
            // Only the selected features are converted when a selection exists and the environment
            // allows using it; otherwise the whole layer is used.
            bool useSelected = inputFeaturesParameter.HasSelectedObjects && inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager);
            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, useSelected);
            IFeatureClass outFeatureClass = (((XtFeatureLayerParameter)parameters[TargetFeaturesParamName]).Layer.OriginalObject as IFeatureLayer).FeatureClass;
            ParameterStatistics.WriteFeatureLayerDestination(inputFeaturesParameter, Name);
            string idFieldName = ((XtFieldParameter)parameters[IdFieldParamName]).SelectedFieldName;
            // An empty or missing field name turns off storing input IDs, and that choice is
            // recorded in the statistics registry.
            bool preserveTmpIds = !String.IsNullOrEmpty(idFieldName);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, preserveTmpIds);

            // Load-only mode is kept unless the source class takes part in any relationship class,
            // or is a dimension class stored in a file geodatabase.
            bool loadOnlyMode = true;
            IFeatureClass srcFeatureClass = inputFeatures.FeatureClass;
            if (srcFeatureClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny).AsEnumerable().Any() ||
                (srcFeatureClass.FeatureType == esriFeatureType.esriFTDimension && ((IDataset)srcFeatureClass).Workspace.IsFileGdbWorkspace())) {
                loadOnlyMode = false;
            }

            // The converter writes straight into the target's existing feature class; a null
            // tracker passes a null cancel tracker.
            new FeaturesConverter(inputFeatures as IAttributeTable, useSelected, null)
            {
                OutputFeatureClass = outFeatureClass,
                IdFieldName = idFieldName,
                LoadOnlyMode = loadOnlyMode
            }.Run(tracker?.TrackCancel, null);
        }

        #endregion
    }
}
