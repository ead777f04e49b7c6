/*
 * Converts polyline features into a point feature class whose points are spaced at a fixed
 * distance along each line. ConstructParameters defines five parameters and their dependencies,
 * FilterParameters selects the same five from a larger set, and UpdateParameters fills in a
 * default output path. ValidateParameterInternal checks each parameter by name. Execute converts
 * the interval into the input's coordinate units, resolves the output location and ID field, and
 * passes everything to a FeaturesToPointsTool run. The Z-aware flag, ID field helper and
 * customizations come from the shared XtFeatures2PointsUITool singleton, so this tool and that UI
 * tool use the same settings.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.FeaturesToPoints;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    internal sealed class XtFeatures2PointsTool_EqPointsInterval : XtBaseTool
    {
        /// <summary>
        /// UpdateParameters passes the same "FeaturesToPoints" text as a literal, so changing this
        /// value does not change the default output name.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "FeaturesToPoints";

        /// <summary>
        /// The methods below look parameters up by literal strings equal to these constants, so
        /// renaming a parameter means changing both the constant and every literal.
        /// </summary>
        private const string InputFeaturesParamName = "in_features";

        private const string OutputFeaturesParamName = "out_feature_class";

        private const string IntervalParamName = "interval";

        private const string IdFieldNameParamName = "id_field_name";

        private const string PointDirectionParamName = "point_direction";

        public XtFeatures2PointsTool_EqPointsInterval() : base("XtFeatures2PointsTool", Resources.LocalizedText263)
        {
        }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // The background decision comes from the UI tool's static helper, so both tools give
            // the same answer for the same parameters.
            return XtFeatures2PointsUITool.ToolCanBeExecutedInBackground(parameters);
        }

        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            // The new collection holds the five parameters in the order ConstructParameters adds
            // them.
            XtParameters xtParameters = new XtParameters();
            xtParameters.Add(parameters["in_features"]);
            xtParameters.Add(parameters["out_feature_class"]);
            xtParameters.Add(parameters["interval"]);
            xtParameters.Add(parameters["point_direction"]);
            xtParameters.Add(parameters["id_field_name"]);
            return xtParameters;
        }

        public override IXtParameters ConstructParameters()
        {
            // Only polyline inputs are accepted, because points are placed along line length.
            XtFeatureLayerParameter xtFeatureLayerParameter = new XtFeatureLayerParameter(Name, "in_features", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.AnyPolyline
            };
            XtFeatureClassParameter xtFeatureClassParameter = new XtFeatureClassParameter(Name, "out_feature_class", XtParameterType.Required, XtParameterDirection.Output);
            // With CloneDependency set, the output schema is built from the parameter it depends
            // on (added below), while its geometry type is fixed to point and its feature type to
            // simple.
            xtFeatureClassParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryTypeRule = (esriGPSchemaGeometryType)3,
                GeometryType = esriGeometryType.esriGeometryPoint,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = (esriGPSchemaFeatureType)1
            };
            xtFeatureClassParameter.AddDependency(xtFeatureLayerParameter, false);
            XtLengthValueParameter xtLengthValueParameter = new XtLengthValueParameter(Name, "interval", XtParameterType.Required, XtParameterDirection.Input);
            // The minimum is 0, so a zero interval can be entered here; ValidateParameterInternal
            // then rejects values that are zero or below.
            xtLengthValueParameter.Minimum = 0;
            xtLengthValueParameter.Value = 1.0;
            xtLengthValueParameter.AddDependency(xtFeatureLayerParameter, false);
            XtEnumValueParameter<PointDirection> xtEnumValueParameter = new XtEnumValueParameter<PointDirection>(Name, "point_direction", XtParameterType.Required, XtParameterDirection.Input, null);
            // Optimized is the preselected point direction.
            xtEnumValueParameter.Value = PointDirection.Optimized;
            XtIdField idField = XtSingleton<XtFeatures2PointsUITool>.Instance.IdField;
            XtStringValueParameter xtStringValueParameter = new XtStringValueParameter(Name, "id_field_name", XtParameterType.Optional, XtParameterDirection.Input);
            // The field-adding callback comes from the shared UI tool's ID field, so both tools
            // add the ID field the same way.
            xtStringValueParameter.AddField = idField.Add;
            xtStringValueParameter.AddDependency(xtFeatureLayerParameter, false);
            // The ID field name depends on both input and output because its validation checks the
            // name against both datasets.
            xtStringValueParameter.AddDependency(xtFeatureClassParameter, false);
            XtStringValueParameter xtStringValueParameter2 = xtStringValueParameter;
            XtParameters xtParameters = new XtParameters();
            xtParameters.Add(xtFeatureLayerParameter);
            xtParameters.Add(xtFeatureClassParameter);
            xtParameters.Add(xtLengthValueParameter);
            xtParameters.Add(xtEnumValueParameter);
            xtParameters.Add(xtStringValueParameter2);
            return xtParameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, then the default output path is derived from the input.
            // A null environment manager passes a null reference to the path generator.
            base.UpdateParameters(parameters, gpEnvManager);
            XtGpUtilities.GenerateDefaultOutputValue((gpEnvManager != null) ? gpEnvManager.AoRef : null, "FeaturesToPoints", parameters["out_feature_class"], parameters["in_features"], false, false, false);
            // The extension is adjusted after the default path is set, so a generated path also
            // gets the extension that matches a feature class.
            XtGpUtilities.UpdateOutputFileExtension(parameters["out_feature_class"], XtDatasetType.FeatureClass);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case "in_features":
                    {
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                        break;
                    }
                case "out_feature_class":
                    {
                        // Choosing the input dataset as the output is reported as an error. Name
                        // length is still checked after that.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters["in_features"], parameters["out_feature_class"]))
                        {
                            result.AddError(Resources.LocalizedText209, (XtErrorType)(-1));
                        }
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, param as IXtDataSourceParameter);
                        if (!invokedFromGpTool)
                        {
                            // The existing-dataset notice appears only outside a geoprocessing run
                            // and uses the runner singleton's overwrite setting.
                            XtParameterValidator.NotifyIfDatasetExists(result, param as IXtDataSourceParameter, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                        }
                        break;
                    }
                case "id_field_name":
                    {
                        XtGpUtilities.FieldValidationResult fieldValidationResult = XtGpUtilities.ValidateFieldName(parameters["in_features"], parameters["out_feature_class"], param, null, true, true);
                        // The field-name error is added whatever the validation returned, so
                        // AddError receives the Error value even when the name is acceptable.
                        result.AddError(fieldValidationResult.Error, (XtErrorType)(-1));
                        break;
                    }
                case "interval":
                    {
                        XtLengthValueParameter xtLengthValueParameter = (XtLengthValueParameter)parameters["interval"];
                        IGPValue gpValue = ((XtFeatureLayerParameter)parameters["in_features"]).GpParameter.GpValue;
                        // The tolerance check runs only when the input has a value that resolves
                        // to a geodataset. Otherwise only the sign check below applies.
                        if (gpValue != null && !gpValue.IsEmpty() && GpUtils.GetDETable(gpValue) is IDEGeoDataset iDEGeoDataset)
                        {
                            double num = xtLengthValueParameter.Value ?? 0.0;
                            ISpatialReference spatialReference = iDEGeoDataset.SpatialReference;
                            double xYTolerance = ((ISpatialReferenceTolerance)spatialReference).XYTolerance;
                            esriUnits units = xtLengthValueParameter.Units;
                            // A positive interval is converted into the spatial reference's units.
                            // A zero or negative interval skips conversion and gives 0.
                            double num2 = (num > 0.0) ? UnitConverter.ConvertUnits(num, units, (ISpatialReferenceInfo)spatialReference) : 0.0;
                            // The tolerance is tried on a clone, so the input dataset's own
                            // spatial reference is not changed. The interval is accepted only when
                            // the clone reports the expected validity code for a tolerance equal
                            // to the converted interval.
                            ISpatialReferenceTolerance obj = ((IClone)spatialReference).Clone() as ISpatialReferenceTolerance;
                            obj.XYTolerance = num2;
                            if (obj.XYToleranceValid != (esriSRToleranceEnum)3)
                            {
                                // The message shows the dataset's real XY tolerance, not the
                                // rejected interval.
                                result.AddError(string.Format(Resources.Text51, xYTolerance), (XtErrorType)(-1));
                            }
                        }
                        // If the result already holds any error, such as the tolerance error
                        // above, the sign check is skipped, so the tolerance message is not
                        // followed by a second interval error.
                        if (result.HasErrors)
                        {
                            break;
                        }
                        double? value = xtLengthValueParameter.Value;
                        // A null interval adds no error here. Zero or a negative value gives an
                        // error that reports 0 as the bound.
                        if (value.HasValue && value.GetValueOrDefault() <= 0.0)
                        {
                            result.AddError(string.Format(Resources.Text51, 0), (XtErrorType)(-1));
                        }
                        break;
                    }
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Customizations are applied before any parameter is read.
            XtToolCustomizer.Apply(XtSingleton<XtFeatures2PointsUITool>.Instance);
            XtFeatureLayerParameter inputFeaturesParam = (XtFeatureLayerParameter)parameters["in_features"];
            IFeatureLayer featureLayer = inputFeaturesParam.FeatureLayer;
            XtLengthValueParameter xtLengthValueParameter = (XtLengthValueParameter)parameters["interval"];
            // A missing interval becomes 0. Because of the check below, a zero interval is passed
            // on unconverted as 0.
            double num = xtLengthValueParameter.Value ?? 0.0;
            esriUnits units = xtLengthValueParameter.Units;
            XtFeatureClassParameter xtFeatureClassParameter = (XtFeatureClassParameter)parameters["out_feature_class"];
            SoldeVikGPFeatureClassParameter gpParameter = xtFeatureClassParameter.GpParameter;
            double interval = 0.0;
            // Conversion needs both a positive interval and a feature layer. For example, 5 meters
            // against a reference measured in feet becomes about 16.4.
            if (num > 0.0 && featureLayer != null)
            {
                ISpatialReferenceInfo spatialReference = ((IGeoDataset)featureLayer.FeatureClass).SpatialReference;
                if (XtSingleton<XtFeatures2PointsUITool>.Instance.Feature2PointsZAware)
                {
                    ISpatialReference3 val;
                    // When Z-awareness is on and the reference has a vertical coordinate system,
                    // the interval is converted in vertical units instead of horizontal ones.
                    if ((val = (spatialReference as ISpatialReference3)) != null && val.VerticalCoordinateSystem != null)
                    {
                        spatialReference = val.VerticalCoordinateSystem;
                    }
                }
                interval = UnitConverter.ConvertUnits(num, units, spatialReference);
            }
            XtEnumValueParameter<PointDirection> xtEnumValueParameter = (XtEnumValueParameter<PointDirection>)parameters["point_direction"];
            string text = ((XtStringValueParameter)parameters["id_field_name"]).Value;
            // When the environment marks the ID field as skipped, the name is cleared, so
            // AddIdField becomes false.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "workspace", "id_field_name"))
            {
                text = string.Empty;
            }
            // With no environment manager, overwriting is allowed. If the existing output cannot
            // be overwritten, an error is reported and nothing is created.
            if (!XtGpUtilities.OverwriteDataset(gpParameter.GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, xtFeatureClassParameter.ValueAsText), gpMessages);
                return;
            }
            // The output goes into the feature dataset when one is set, otherwise directly into
            // the workspace.
            object obj = gpParameter.FeatureDataset ?? gpParameter.Workspace;
            string featureClassName = gpParameter.FeatureClassName;
            Features2PointsParameters inParams = new Features2PointsParameters
            {
                InputLayer = featureLayer,
                UseInputLayerSelection = (inputFeaturesParam.CanUseSelectedObjects(gpEnvManager) && featureLayer != null && LayerUtils.HasSelection(featureLayer)),
                OutputStorage = obj,
                OutputDatasetName = featureClassName,
                AddIdField = !string.IsNullOrEmpty(text),
                IdFieldName = text,
                Interval = interval,
                PointType = PointCategory.CreateEquidistantPoints,
                Direction = xtEnumValueParameter.Value,
                ZAware = XtSingleton<XtFeatures2PointsUITool>.Instance.Feature2PointsZAware
            };
            // The run uses the tracker's cancel object, so cancelling through the tracker can stop
            // the conversion.
            new global::IxdaVan.FeaturesToPointsTool(inParams).Execute(tracker.TrackCancel);
        }
    }
}
