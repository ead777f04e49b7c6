/*
 * Exposes a concave hull operation as a hidden geoprocessing tool whose input is a polygon layer,
 * and whose inputs also include optional group-by fields, a 0–100 level of detail and a holes
 * policy. The tool declares these parameters, keeps the output schema's extra fields in step with
 * the chosen group fields, and validates each parameter as it changes. At run time it reads the
 * parameters into a ConcaveHullParams object and hands that to ConcaveHullOperation, which writes
 * the output feature class. The level of detail and holes choice are also copied to and from two
 * customizable properties, so the last values used can be restored later.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxdaVan;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.ConcaveHull
{
    /// <summary>
    /// The tool is registered in the Components group but hidden, so it is not listed among the
    /// visible tools.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components,IsHidden=true)]
    public sealed class XtConcaveHullTool : XtBaseTool
    {
        #region Public Static Fields
        /// <summary>
        /// These keys are used to look up each parameter in the collection built by
        /// ConstructParameters, so every lookup elsewhere depends on them matching.
        /// </summary>
        public static class ParameterNames
        {
            public const string InputFeatures = "in_features";
            public const string OutputFeatures = "out_feature_class";
            public const string LevelOfDetail = "level_of_detail";
            public const string GroupByFields = "group_by_fields";
            public const string AllowHoles = "allow_holes";
        }

        #endregion Public Static Fields

        #region Private Fields

        /// <summary>
        /// Restricts the input layer parameter to polygon layers.
        /// </summary>
        internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;
        /// <summary>
        /// Holds the last answer from CanBeExecutedInBackground, which starts as true; if a check
        /// throws, the method returns whatever this held before.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion Private Fields

        #region Public Constructors

        public XtConcaveHullTool()
            : base(Resources.ConcaveHullShortDescription, Resources.LocalizedText253)
        { }

        #endregion Public Constructors

        /// <summary>
        /// The checks run in a fixed order and the first that decides returns at once: an edit in
        /// progress, then a personal geodatabase input, then the IsFlagNotSet check, then the
        /// output workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception, such as a missing or mistyped parameter, is swallowed, and the stored
            // field is returned instead.
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // The input layer's own workspace is checked first, so a personal geodatabase
                // input forces foreground execution whatever the output is.
                if (((parameters[ParameterNames.InputFeatures] as XtFeatureLayerParameter).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When this check reports true, the output workspace is never examined and
                // background execution is allowed.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureClassParameter outputParameter = parameters[ParameterNames.OutputFeatures] as XtFeatureClassParameter;
                // An output with no workspace set yet counts as able to run in the background.
                _canBeExecutedInBackground = outputParameter.Workspace == null || !outputParameter.Workspace.IsPersonalGeodatabase();
            }
            catch
            {
            }
            // The field is only unset if it was assigned null, and GetValueOrDefault then turns
            // that into false.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var pInputLayer = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = InputFeaturesGeometryTypes
            };

            // The output schema takes its properties from the input through the dependency. It is
            // fixed to simple polygon features and keeps only the FID fields, plus any
            // AdditionalFields that UpdateParameters adds later.
            var pOutputFc = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output)
            {
                GpParameterEdit =
                {
                    Schema = new GPFeatureSchemaClass
                    {
                        CloneDependency = true,
                        GeometryType = esriGeometryType.esriGeometryPolygon,
                        GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                        FeatureType = esriFeatureType.esriFTSimple,
                        FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified,
                        FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsAllFIDsOnly
                    }
                }
            };
            // Making the output depend on the input lets the schema be derived from the input
            // layer and lets a default output be generated from it.
            pOutputFc.AddDependency(pInputLayer);

            var pGroupFields = new XtFieldsParameter(Name, ParameterNames.GroupByFields, XtParameterType.Optional, XtParameterDirection.Input);
            // Only these field types can be chosen for grouping, so other field types cannot be
            // used as group keys.
            pGroupFields.AddFilters(new[]
            {
               XtFieldType.Int16, XtFieldType.Int32, XtFieldType.Boolean,  XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Oid
            });
            pGroupFields.AddDependency(pInputLayer);
            // The level of detail is stored as a double in the range 0 to 100 and read later as a
            // percentage.
            var pLevel = new XtIntValueParameter(Name, ParameterNames.LevelOfDetail, XtParameterType.Required, XtParameterDirection.Input)
            {
                Value = 0.0,
                Minimum = 0.0,
                Maximum = 100.0,
                NumericFormat = "0,\\ #0\\%"
            };
            var pHolesPolicy = new XtEnumValueParameter<HolesPolicy>(Name, ParameterNames.AllowHoles, XtParameterType.Required, XtParameterDirection.Input, null);

            // Collection order here is the order the parameters appear in the tool dialog.
            var parameters = new XtParameters { pInputLayer, pOutputFc, pGroupFields, pLevel, pHolesPolicy };

            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            XtFeatureLayerParameter pFl = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            var outputParameter = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
            // Passes null for the environment reference when no environment manager is supplied.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, outputParameter, pFl);
            XtGpUtilities.UpdateOutputFileExtension(outputParameter, XtDatasetType.FeatureClass);

            //Update fields
            if (outputParameter.Workspace != null)
            {
                // outFields starts as an empty feature class field set, and the selected group
                // fields are added to it.
                IXtFields inFields, outFields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
                IEnumerable<IXtField> selectedFields = ((XtFieldsParameter)parameters[ParameterNames.GroupByFields]).SelectedFields;
                if (selectedFields != null)
                    if(selectedFields.Any())
                        outFields.Add(selectedFields.Select(a => a.Clone(new FieldCloneOptions { Editable = true , ForceSetEditable = true, TurnOidIntoInteger = true})));
                inFields = XtAoFactory.Instance.ConstructXtFields();
                // Field names are validated against the output workspace, so a name the workspace
                // rejects is replaced by its valid form before it reaches the schema.
                inFields.Add(outFields.Validate(outputParameter.Workspace).Select(vr => vr.ValidField));
                var pGpParameter = outputParameter.GpParameter3.Schema as IGPFeatureSchema;
                if (pGpParameter != null)
                    pGpParameter.AdditionalFields = inFields.Any() ? inFields.Bridge.OriginalObject as IFields : null;
            }
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ParameterNames.InputFeatures:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case ParameterNames.OutputFeatures:
                    if (!parameters[ParameterNames.InputFeatures].ValidateInputNotOutput(param))
                        result.AddError(Resources.LocalizedText209, XtErrorType.Unknown);

                    var pdsParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, pdsParam);
                    // The check for an existing dataset is skipped when the call comes from the
                    // geoprocessing tool itself.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, pdsParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case ParameterNames.LevelOfDetail:
                    var pLevel = param as IXtNumericParameter;
                    // A missing value is checked as 0, which is inside the range, so an empty
                    // level of detail raises no error here.
                    var value = pLevel.Value.GetValueOrDefault();
                    if (value < pLevel.Minimum || value > pLevel.Maximum)
                        result.AddError(String.Format(Resources.LocalizedText4710, pLevel.Minimum, pLevel.Maximum), XtErrorType.Unknown);
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var pInLayer = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            var pFeatureLayer = pInLayer.Layer.OriginalObject as IFeatureLayer;
            
            XtFeatureClassParameter pFeatureClass = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
            SoldeVikGPFeatureClassParameter pGpParameter = pFeatureClass.GpParameter;
            ParameterStatistics.WriteFeatureLayerInput(pInLayer, Name);
            ParameterStatistics.WriteFeatureClassInput(pFeatureClass, Name);
            // Only the selected features are used when the environment allows it, the layer is a
            // feature layer, and it actually has a selection. Otherwise every feature in the layer
            // is read.
            bool selection = pInLayer.CanUseSelectedObjects(gpEnvManager) && pFeatureLayer != null && LayerUtils.HasSelection(pFeatureLayer);
            ParameterStatistics.WriteFeatureLayerInputCount(pInLayer, Name, selection);
            object featureDataset = pGpParameter.FeatureDataset;
            // The output goes into the feature dataset when one is given, and otherwise straight
            // into the workspace.
            if (featureDataset == null)
            {
                featureDataset = pGpParameter.Workspace;
            }
            object dataset = featureDataset;
            double levelOfDetail = ((XtIntValueParameter)parameters[ParameterNames.LevelOfDetail]).Value.GetValueOrDefault();
            var pHolesPolicy = (XtEnumValueParameter<HolesPolicy>)parameters[ParameterNames.AllowHoles];
            ParameterStatistics.WriteEnumValue(pHolesPolicy, Name, StatisticsPropertyType.AllowHoles);
            var outputStorage = new OutputStorage();
            outputStorage.InitFromGpTool((IDataset)dataset, pGpParameter.FeatureClassName);
            IEnumerable<IXtField> groupFields = ((XtFieldsParameter)parameters[ParameterNames.GroupByFields]).SelectedFields;
            var pHullParams = new ConcaveHullParams
            {
                InputLayer = pFeatureLayer,
                UseSelected = selection,
                OutputStorage = outputStorage,
                AddToCurrentMap = true,
                UseGroup = groupFields.Any(),
                GroupFields = groupFields,
                CutOffMode = CutOffMode.Relative,
                CutOffValue = levelOfDetail / 100.0,
                HolesAllowed = pHolesPolicy.Value == HolesPolicy.SmallHolesAllowed
            };
            var operation = new ConcaveHullOperation(pHullParams);
            ReadOnlyCollection<string> outputNames;
            // The tracker's cancel object is passed through so the operation can be cancelled. The
            // names of the created outputs are returned but not used here.
            operation.CreateOutputFeatureClass(tracker != null ? tracker.TrackCancel : null, out outputNames);
        }

        [XtCustomizableProperty(0, Min = 0, Max = 100)]
        public int LevelOfDetail { get; set; }

        [XtCustomizableProperty(null)]
        public bool AllowHoles { get; set; }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var pLod = (XtIntValueParameter)(parameters[ParameterNames.LevelOfDetail]);
            // The double value is cast to int, which truncates it, so 37.9 is saved as 37 and a
            // missing value is saved as 0.
            LevelOfDetail = (int)pLod.Value.GetValueOrDefault();
            var pHolesPolicy = (XtEnumValueParameter<HolesPolicy>)(parameters[ParameterNames.AllowHoles]);
            // The enum is reduced to a single flag, true only for SmallHolesAllowed.
            AllowHoles = pHolesPolicy.Value == HolesPolicy.SmallHolesAllowed;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // Restores the values saved by SaveParametersState, mapping the flag back to
            // SmallHolesAllowed or HolesNotAllowed.
            base.LoadParametersState(parameters);
            ((XtIntValueParameter)(parameters[ParameterNames.LevelOfDetail])).Value = LevelOfDetail;
            ((XtEnumValueParameter<HolesPolicy>)(parameters[ParameterNames.AllowHoles])).Value = AllowHoles ? HolesPolicy.SmallHolesAllowed : HolesPolicy.HolesNotAllowed;
        }
    }
}
