/*
 * Builds polygon features from point features. The tool declares five parameters: an input point
 * layer, an output polygon feature class, an optional group field, an optional order field and a
 * tolerance. It validates each parameter by name, and fills in a default output path with a
 * shapefile extension. Execute reads the parameter values, records parameter statistics, packs the
 * values into a Many2OneParams object, checks whether the output may be overwritten, and only then
 * hands the work to a Many2OneProcessor. Whether the tool can run in the background depends on
 * both workspaces, and the answer is cached in a field between calls.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools.Customization;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Utilities;
using System;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.PointsToPolygons
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtPoints2PolygonsTool : XtBaseTool
    {
        /// <summary>
        /// Passed to GenerateDefaultOutputValue in UpdateParameters as the tool name used to build
        /// the default output path.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "PolygonsFromPoints";

        #region parameters' names

        public const string InputFeaturesParamName = "in_features";

        public const string OutputFeatureClassParamName = "out_feature_class";

        public const string GroupByFieldParamName = "group_by_field";

        public const string OrderByFieldParamName = "order_by_field";

        public const string ToleranceParamName = "tolerance";

        #endregion        parameters' names

        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground and starts as true, so a failure on
        /// the very first call still reports that background execution is allowed.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtPoints2PolygonsTool() : base(Resources.PointsToPolygonsFullName, Properties.Resources.LocalizedText263) { }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // The input layer's workspace is checked first, and a personal geodatabase input
                // returns false without looking at the output. Any failed cast or null along this
                // chain lands in the empty catch.
                if ((((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }
                // This line is reached only when the input is not in a personal geodatabase, so
                // the output workspace alone decides the result.
                _canBeExecutedInBackground = !(((SoldeVikGPFeatureClassParameter) parameters[OutputFeatureClassParamName].GpParameter).Workspace.IsPersonalGdbWorkspace());
            }
            catch
            {
            }
            // If an exception skipped the assignments above, the value cached by the previous call
            // is returned. The field is never set to null here, so GetValueOrDefault returns that
            // stored value.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            // Input Features 
            var inFeaturesParam = new XtFeatureLayerParameter(Name, InputFeaturesParamName, XtParameterType.Required, XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.Point };
            // Output Feature Class 
            var outFeatureClassParam = new XtFeatureClassParameter(Name, OutputFeatureClassParamName, XtParameterType.Required, XtParameterDirection.Output)
                {
                    GpParameterEdit =
                    {
                        Schema = new GPFeatureSchemaClass
                        {
                            CloneDependency = true,
                            GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                            GeometryType = esriGeometryType.esriGeometryPolygon,
                            FeatureType = esriFeatureType.esriFTSimple,
                            FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
                        }
                    }
                };
            // Making the output depend on the input lets the schema's CloneDependency and
            // FeatureTypeRule settings take the feature type from the input layer, while the
            // geometry type stays polygon.
            outFeatureClassParam.AddDependency(inFeaturesParam, false);
            // Group By Field (optional) 
            var groupFieldParam = new XtFieldParameter(Name, GroupByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
            // OID is not in this list, so the object ID cannot be chosen as a group field,
            // although it can be chosen for ordering below.
            groupFieldParam.AddFilters(new[] { XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Date });
            groupFieldParam.AddDependency(inFeaturesParam, false);
            // Order By Field (optional) 
            var orderFieldParam = new XtFieldParameter(Name, OrderByFieldParamName, XtParameterType.Optional, XtParameterDirection.Input);
            // The same types as the group field, plus OID, so points can be ordered by their
            // object ID.
            orderFieldParam.AddFilters(new[] { XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Date });
            orderFieldParam.AddDependency(inFeaturesParam, false);
            // Tolerance 
            var toleranceParam = new XtLengthValueParameter(Name, ToleranceParamName, XtParameterType.Optional, XtParameterDirection.Input);
            // Name-based lookups such as parameters[InputFeaturesParamName] elsewhere in this
            // class rely on the names given here.
            return new XtParameters { inFeaturesParam, outFeatureClassParam, groupFieldParam, orderFieldParam, toleranceParam };
        }

        /// <summary>
        /// Each call validates a single parameter selected by its name and adds any errors or
        /// warnings to the passed result, which is then returned.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                // [Rule 5]
                //  Input Features parameter should contain at least one row with positive geometry.
                case InputFeaturesParamName:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case OutputFeatureClassParamName:
                    // check that input_feature and output_feature_class are not the same
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName], parameters[OutputFeatureClassParamName]))
                        result.AddError(Resources.LocalizedText209);
                    var outputParam = param as IXtDataSourceParameter;
                    // Check if too long name is provided 
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParam);
                    // Check if file/feature class with such name already exists - INFORMING about overwrite
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outputParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case GroupByFieldParamName:
                    var groupField = (XtFieldParameter)param;
                    // Without an OID, a group field is required. For example, a layer lacking an
                    // OID with an empty group field gets the error.
                    if (!((XtFeatureLayerParameter) parameters[InputFeaturesParamName]).HasOID && string.IsNullOrEmpty(groupField.SelectedFieldName))
                    {    // [Rule 24] If Input Features doesn’t have OID and Group By Field is not set, exit with error.    
                        result.AddError(Resources.LocalizedString192);
                    }
                    break;
                case OrderByFieldParamName:
                    var orderByField = (XtFieldParameter) param;
                    // The opposite condition to the group rule: without an OID, setting an order
                    // field is itself an error.
                    if (!((XtFeatureLayerParameter) parameters[InputFeaturesParamName]).HasOID && !string.IsNullOrEmpty(orderByField.SelectedFieldName))
                    {
                        result.AddError(Resources.LocalizedString202);
                    }
                    break;
            }
            return result;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, then the default output path is generated from the
            // input, and the shapefile extension is applied last.
            base.UpdateParameters(parameters, gpEnvManager);
            // When gpEnvManager is null, null is passed as the AoRef argument.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath, parameters[OutputFeatureClassParamName], parameters[InputFeaturesParamName], false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeatureClassParamName], XtDatasetType.Shp);
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // obtain parameters from GUI
            var inFeaturesParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            var inFeatures = inFeaturesParam.FeatureLayer;
            var groupBy = ((XtFieldParameter)parameters[GroupByFieldParamName]).SelectedField;
            var orderBy = ((XtFieldParameter)parameters[OrderByFieldParamName]).SelectedFieldName;
            var tolParam = (XtLengthValueParameter)parameters[ToleranceParamName];
            var tol = tolParam.GpParameter;
            ParameterStatistics.WriteToleranceUnits(tolParam, Name);

            var outFClassParam = (XtFeatureClassParameter)parameters[OutputFeatureClassParamName];
            var outFClass = outFClassParam.GpParameter;
            ParameterStatistics.WriteFeatureLayerInput(inFeaturesParam, Name);
            ParameterStatistics.WriteFeatureClassInput(outFClassParam, Name);

            // only proceed if the output dataset can be overwritten.
            var outFClassNameInfo = new OutputStorage();
            // The output location is the feature dataset when the output sits in one; otherwise
            // the workspace itself is used as the dataset.
            outFClassNameInfo.InitFromGpTool(outFClass.FeatureDataset ?? (IDataset)outFClass.Workspace, outFClass.FeatureClassName);

            // Only selected features are processed when the parameter permits it and the layer is
            // non-null and actually has a selection. If any of these is false, the whole layer is
            // used.
            var useSelected = inFeaturesParam.CanUseSelectedObjects(gpEnvManager) && ((inFeatures != null) && inFeatures.HasSelection());
            ParameterStatistics.WriteFeatureLayerInputCount(inFeaturesParam, Name, useSelected);
            // prepare parameters for algorithm run
            var paramsM2O = new Many2OneParams
            {
                InputLayer = inFeatures,
                UseSelected = useSelected,
                OutputStorage = outFClassNameInfo,
                AddToCurrentMap = true,  // to follow UD standard implicitly
                UseGroup = groupBy != null,
                GroupFields = groupBy != null ? new[] { groupBy } : null,
                UseOrder = !string.IsNullOrWhiteSpace(orderBy),
                OrderFieldName = orderBy,
                Tolerance = new Tolerance { Units = tol.Units, Value = tol.Value }
            };

            // With no gpEnvManager the overwrite flag defaults to true. When overwriting is
            // refused, an error naming the output is reported and nothing is processed, even
            // though paramsM2O has already been built.
            if (!XtGpUtilities.OverwriteDataset(outFClass.GpValue, gpEnvManager?.OverwriteOutput ?? true))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, ((XtBaseParameter<SoldeVikGPFeatureClassParameter>)outFClassParam).ValueAsText), gpMessages);
                return;
            }

            var engine = new Many2OneProcessor(paramsM2O);
            ReadOnlyCollection<string> outPolylineNames;
            // With a null tracker, a null cancel tracker is passed. The returned output names are
            // not used after this call.
            engine.CreateOutputFeatureClass(tracker?.TrackCancel, out outPolylineNames);
        }
    }
}
