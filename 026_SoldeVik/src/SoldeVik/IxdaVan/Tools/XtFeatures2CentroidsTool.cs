/*
 * Defines a geoprocessing tool that writes a point feature class of centroids for an input feature
 * layer, with optional grouping fields and an optional numeric weight field. ConstructParameters
 * builds the five parameters and UpdateParameters keeps them consistent: it fills in a default
 * output path and enables the weight field only when grouping fields are chosen.
 * ValidateParameterInternal checks the input and output parameters. Execute reads the values,
 * records usage statistics, checks that the output may be overwritten and hands the work to a
 * FeatureClassExporter. The chosen point location is kept in CenterLocation between runs through
 * Save/LoadParametersState.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Converters;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Creates a point feature class containing the centroids of the respective input features.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed partial class XtFeatures2CentroidsTool : XtBaseTool
    {
        #region Private Members

        #region Const Members
        /// <summary>
        /// These names are the keys used for every parameter lookup in this class;
        /// ToolNameToGenerateDefaultPath is the tool name passed when the default output path is
        /// generated.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "ShapesToCentroids";
        public const string InputFeaturesParamName        = "in_features";
        public const string OutputFeatureClassParamName   = "out_feature_class";
        public const string GroupByFieldParamName         = "group_by_field";
        public const string WeightByFieldParamName        = "weight_by_field";
        public const string PointLocationParamName        = "point_location";
        #endregion Const Members

        #region Private Fields
        /// <summary>
        /// Each of these types is added as a filter on the group-by fields parameter in
        /// ConstructParameters.
        /// </summary>
        private XtFieldType[] _groupingAllowedTypes = 
        {
            XtFieldType.String,
            XtFieldType.Double,
            XtFieldType.Single,
            XtFieldType.Integer,
            XtFieldType.SmallInteger,
            XtFieldType.Date,
            XtFieldType.Time
        };
        /// <summary>
        /// Only numeric types are allowed as filters on the weight field parameter.
        /// </summary>
        private XtFieldType[] _weigthAllowedTypes = 
        {
            XtFieldType.Double,
            XtFieldType.Single,
            XtFieldType.Integer,
            XtFieldType.SmallInteger
        };
        /// <summary>
        /// Caches the last background-execution decision. If a check throws, the previous value is
        /// returned unchanged, so the first call falls back to true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        #endregion Private Fields

        #endregion Private Members

        #region Constructor
        
        public XtFeatures2CentroidsTool()
            : base(Resources.Features2Centroid, Resources.LocalizedText263)
        {

        }
        #endregion Constructor

        #region Base Overrides

        /// <summary>
        /// The checks run in order and the first match decides. An edit in progress gives false, a
        /// personal geodatabase input gives false, and an unset flag gives true. Otherwise the
        /// answer depends on the output workspace not being a personal geodatabase.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // This assumes the input is a feature layer whose feature class implements
                // IDataset. A missing layer or a failed cast throws, and the empty catch below
                // swallows the exception.
                bool isPgdb = (((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace();

                if (isPgdb)
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                var geoParameter = parameters[OutputFeatureClassParamName].GpParameter as SoldeVikGPFeatureClassParameter;
                // If the output parameter is not a SoldeVikGPFeatureClassParameter, geoParameter
                // is null and the access throws. The exception is caught, and the cached value is
                // kept.
                _canBeExecutedInBackground = !geoParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                
            }

            // The field is never set to null in this class, so this returns whichever decision was
            // stored last.
            return _canBeExecutedInBackground.GetValueOrDefault();

        }

        public override IXtParameters ConstructParameters()
        {
            var fc = new XtFeatureLayerParameter(
                Name,
                InputFeaturesParamName,
                XtParameterType.Required,
                XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Bag
            };

            var fields = new XtFieldsParameter(
                Name,
                GroupByFieldParamName,
                XtParameterType.Optional,
                XtParameterDirection.Input);

            for (int i = 0; i < _groupingAllowedTypes.Length; i++)
            {
                XtFieldType type = _groupingAllowedTypes[i];
                fields.AddFilter(type);
            }
            // Ties the field list to the input layer, so the selectable grouping fields come from
            // the input features.
            fields.AddDependency(fc, false);

            XtFeatureClassParameter outFc = new XtFeatureClassParameter(
                Name,
                OutputFeatureClassParamName,
                XtParameterType.Required,
                XtParameterDirection.Output);
            // The output schema is cloned from its dependency, but its geometry is forced to
            // simple points whatever the input geometry type is.
            outFc.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                GeometryType = esriGeometryType.esriGeometryPoint,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };
            outFc.AddDependency(fc, false);
            
            XtFieldParameter paramWeightField = new XtFieldParameter(
                Name,
                WeightByFieldParamName,
                XtParameterType.Optional,
                XtParameterDirection.Input);

            for (int i = 0; i < _weigthAllowedTypes.Length; i++)
            {
                XtFieldType type = _weigthAllowedTypes[i];
                paramWeightField.AddFilter(type);
            }
            paramWeightField.AddDependency(fc, false);

            // The predicate accepts every enum value. The initial value comes from the persisted
            // CenterLocation property.
            XtEnumValueParameter<CentroidLocation> paramCentroidLocation = new XtEnumValueParameter<CentroidLocation>(
                Name,
                PointLocationParamName,
                XtParameterType.Required,
                XtParameterDirection.Input,
                p => true)
            {
                Value = this.CenterLocation
            };
            
            IXtParameters outParams = new XtParameters
            {
                fc,
                outFc,
                fields,
                paramWeightField,
                paramCentroidLocation
            };

            return outParams;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {

            // Only the input and output parameters get extra checks here; all other parameters
            // pass through with the result unchanged.
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;

                case OutputFeatureClassParamName:

                    // Adds an error when the input and output parameters fail
                    // ValidateInputNotOutput. The output name length is still checked afterwards,
                    // so both errors can be reported together.
                    if (!parameters[InputFeaturesParamName].ValidateInputNotOutput(parameters[OutputFeatureClassParamName]))
                    {
                        result.AddError(Resources.LocalizedText209);
                    }
                    var param2 = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, param2);

                    // The dataset-exists notice is skipped when validation comes from the GP tool
                    // itself. Otherwise it uses the tool runner's overwrite setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, param2, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }

                    break;
            }
            return result;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // Builds a default output path from the tool name and the input parameter. The
            // environment's AoRef is passed only when an environment manager is given.
            XtGpUtilities.GenerateDefaultOutputValue(
                gpEnvManager == null ? null : (object)gpEnvManager.AoRef,
                ToolNameToGenerateDefaultPath, 
                parameters[OutputFeatureClassParamName], 
                parameters[InputFeaturesParamName]);

            XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeatureClassParamName], XtDatasetType.FeatureClass);

            // The weight field is enabled only when at least one grouping field is selected. For
            // example, with no grouping fields it is disabled and cleared, so Execute finds no
            // weight field and uses index -1.
            bool weightParamPopulated = ((IXtFieldsParameter)parameters[GroupByFieldParamName]).SelectedFields.Any();
            parameters[WeightByFieldParamName].Enabled = weightParamPopulated;

            if (!weightParamPopulated)
            {
                ((XtFieldParameter)parameters[WeightByFieldParamName]).SelectedField = null;
            }

            UpdateCentroidLocation(parameters);
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var featureLayerParameter = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            var featLayer = featureLayerParameter.FeatureLayer;
            // selected is true only when selected objects may be used, the layer exists and it has
            // a selection. The same flag feeds the input count statistic and the exporter's
            // CopyAttributes.
            var useSelected = featureLayerParameter.CanUseSelectedObjects(gpEnvManager);

            var selected = useSelected && featLayer != null && featLayer.HasSelection();

            ParameterStatistics.WriteFeatureLayerInput(featureLayerParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(featureLayerParameter, Name, selected);

            IEnumerable<IField> groupingFields = ((SoldeVikGPFieldsListParameter)parameters[GroupByFieldParamName].GpParameter).SelectedFields;

            var weightFieldParameter = ((SoldeVikGPFieldParameter)parameters[WeightByFieldParamName].GpParameter).GpValue as IField;
            var weightFieldIndex = weightFieldParameter != null
                ? ((ITable)featLayer).FindField(weightFieldParameter.Name)
                : -1;

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseWeightField, weightFieldIndex >= 0);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.GroupByFieldsCount, groupingFields?.Count());

            var fcParam = (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];
            var outGpVal = fcParam.GpParameter;

            ParameterStatistics.WriteFeatureClassInput(fcParam, Name);
            var pointLocation = (XtEnumValueParameter<CentroidLocation>)parameters[PointLocationParamName];
            ParameterStatistics.WriteEnumValue(pointLocation, Name, StatisticsPropertyType.CentroidLocation);

            // Without an environment manager, overwriting is allowed. If the existing output
            // cannot be overwritten, an error is reported and nothing is exported.
            if (!XtGpUtilities.OverwriteDataset(outGpVal.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, fcParam.ValueAsText), gpMessages);
                return;
            }

            // The exporter leaves out the input shapes. Its target is the output's feature dataset
            // when there is one, otherwise the output workspace.
            FeatureClassExporter handler = new FeatureClassExporter
            {
                ExcludeShape = true, 
                SourceLayer = featLayer,
                CopyAttributes = selected,
                TargetWorkspace = (object)outGpVal.FeatureDataset ?? outGpVal.Workspace,
                OutputName = outGpVal.FeatureClassName,

                GroupFieldIndexes = groupingFields.Select(a => ((ITable)featLayer).FindField(a.Name)).Where(x=>x>-1).ToList(),
                CentroidFieldIndex = weightFieldIndex,
                CentroidLocation = pointLocation.Value
                
            };


            // Passes the tracker's cancel object when a tracker is given, otherwise null.
            handler.ExportFeatureClass(tracker?.TrackCancel);
        }

        /// <summary>
        /// After the base state is saved, the chosen point location is copied into CenterLocation
        /// so that it carries over to the next run.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var centerFieldParam = (XtEnumValueParameter<CentroidLocation>)parameters[PointLocationParamName];
            CenterLocation = centerFieldParam.Value;
        }

        /// <summary>
        /// Restores the point location from CenterLocation after the base state is loaded,
        /// overriding whatever value the parameter had.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var centerFieldParam = (XtEnumValueParameter<CentroidLocation>)parameters[PointLocationParamName];
            centerFieldParam.Value = CenterLocation;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Holds the point location between runs. It is written by SaveParametersState, read by
        /// LoadParametersState and used as the initial parameter value in ConstructParameters.
        /// </summary>
        [XtCustomizableProperty(CentroidLocation.Inside)]
        public CentroidLocation CenterLocation { get; set; }

        #endregion Properties

    }

}
