/*
 * Prepares, validates and runs ThiessenPolygonsExecutor, which takes a point or multipoint layer
 * and a polygon boundary layer and writes a new polygon feature class. ConstructParameters creates
 * four parameters whose order must match the Parameters enum, because every method reads them by
 * casting that enum to an index. UpdateParameters fills in the default output path and schema and
 * records whether the point and boundary layers are limited to their selections. The validators
 * read _processOnlySelection and Execute reads both flags, so they reflect the last
 * UpdateParameters call. Execute checks overwrite and input validity, then passes layers, output
 * location and the optional ID field name to the executor.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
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
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Marked customizable in the Components group; SaveParametersState and LoadParametersState
    /// move the ID field settings through the hidden IdField property.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal class XtBuildConstrainedThiessenPolygonsTool : XtBaseTool
    {
        /// <summary>
        /// Base name handed to XtGpUtilities.GenerateDefaultOutputValue when UpdateParameters
        /// builds the default output path.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "ConstrainedThiessenPolygons";

        /// <summary>
        /// True until UpdateParameters recomputes it; decides whether the point layer is read
        /// through its selection set during validation and execution.
        /// </summary>
        private bool _processOnlySelection = true;

        /// <summary>
        /// Boundary-layer counterpart of _processOnlySelection, recomputed by UpdateParameters and
        /// passed to the executor as UseSelectedFeatures2.
        /// </summary>
        private bool _processOnlySelectionPoly = true;

        public XtBuildConstrainedThiessenPolygonsTool()
            : base("Build Constrained Thiessen Polygons",
                   Resources.LocalizedText303) { }

        /// <summary>
        /// Holds the add-field flag and field name that SaveParametersState copies out of the
        /// IdField parameter and LoadParametersState copies back.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Last decision made by CanBeExecutedInBackground; when a later check throws, this cached
        /// value is returned instead, and it starts as true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Checks run in order and the first match wins: an edit in progress or a personal
        /// geodatabase input gives false, IsFlagNotSet gives true, and otherwise the answer depends
        /// on whether the output workspace is a personal geodatabase.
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

                // The cast chain throws if the parameter holds no layer or feature class; the
                // catch below then falls back to the cached value.
                if (((IDataset) ((XtFeatureLayerParameter) parameters[(int) Parameters.InFeatures])
                    .FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // The as-cast yields null for a different parameter type, and the following
                // dereference then throws into the catch, returning the previous decision.
                var outFcName = parameters[(int) Parameters.OutFeatureClass].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !outFcName.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // Any failure keeps the earlier answer; for example, if the first call throws, the
                // result is true because the field starts as true.
                return _canBeExecutedInBackground.GetValueOrDefault();
            }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            // Only point and multipoint layers are accepted as the sites for the polygons.
            var inputFeatureLayerParam = new XtFeatureLayerParameter(Name,
                                                                     Parameters.InFeatures.ToString(),
                                                                     XtParameterType.Required,
                                                                     XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint
            };

            var outFcParam = new XtFeatureClassParameter(Name,
                                                                     Parameters.OutFeatureClass.ToString(),
                                                                     XtParameterType.Required,
                                                                     XtParameterDirection.Output);
            // The output depends on the input so the schema below can clone the input's fields.
            outFcParam.AddDependency(inputFeatureLayerParam, false);
            // Output schema: polygon geometry, fields cloned from the dependency, and the feature
            // type taken from the first dependency, which is the input layer.
            outFcParam.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryType = esriGeometryType.esriGeometryPolygon,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
            };

            // The boundary layer is restricted to polygon geometry; ValidateBoundaryDataset checks
            // the shape type again.
            var inBoundaryFeatureLayerParam = new XtFeatureLayerParameter(Name,
                                                                     Parameters.InBoundary.ToString(),
                                                                     XtParameterType.Required,
                                                                     XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon
            };

            // Optional name of an ID field, with no default value; it depends on both input and
            // output so field-name validation can compare it with each.
            var idFieldNameParam = new XtStringValueParameter(Name,
                                                               Parameters.IdField.ToString(),
                                                               XtParameterType.Optional,
                                                               XtParameterDirection.Input,
                                                               null);
            idFieldNameParam.AddDependency(inputFeatureLayerParam, false);
            idFieldNameParam.AddDependency(outFcParam, false);
            
            // Insertion order sets the indexes: input 0, output 1, boundary 2, ID field 3,
            // matching the Parameters enum.
            var parameters = new XtParameters
            {
                inputFeatureLayerParam,
                outFcParam,
                inBoundaryFeatureLayerParam,
                idFieldNameParam
            };

            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Base processing runs first, then the output value, schema and selection flags are
            // refreshed from the current parameter state.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeature = (XtFeatureLayerParameter) parameters[(int) Parameters.InFeatures];

            var outFc = (XtFeatureClassParameter) parameters[(int) Parameters.OutFeatureClass];
            var inBoundary = (XtFeatureLayerParameter)parameters[(int)Parameters.InBoundary];

            #region Set Out FC value

            // gpEnvManager is optional, so a null AoRef is passed when it is absent.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null,
                                                     ToolNameToGenerateDefaultPath,
                                                     outFc,
                                                     inputFeature,
                                                     includeAoName: false);

            // Adjusts the output file extension for a vector dataset after the default path is
            // set.
            XtGpUtilities.UpdateOutputFileExtension(outFc, XtDatasetType.Vector);

            #endregion

            #region SetUp Schema

            // Adds the ID field parameter's extra field to the output schema built from the input.
            XtGpUtilities.SetupSchemaAdditionalFields(inputFeature,
                                                      outFc,
                                                      parameters[(int)Parameters.IdField]);
            #endregion

            // All three conditions must hold; a layer with selected features but
            // UseSelectedObjects off gives false, so the whole layer is processed.
            _processOnlySelection = inputFeature.CanUseSelectedObjects(gpEnvManager) &&
                                    inputFeature.UseSelectedObjects &&
                                    inputFeature.HasSelectedObjects;
            // Same rule applied to the boundary layer.
            _processOnlySelectionPoly = inBoundary.CanUseSelectedObjects(gpEnvManager) &&
                                        inBoundary.UseSelectedObjects &&
                                        inBoundary.HasSelectedObjects;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                                         IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            string paramName = param.Name;

            // Dispatches on the parameter name, so each parameter is validated only by its own
            // branch.
            if (paramName == Parameters.InFeatures.ToString())
            {
                // The dataset check is skipped when the result already carries errors, and also
                // when called from inside geoprocessing.
                if (!result.HasErrors) //run this validation only first
                    if (!invokedFromGpTool) //run the following validations only when called from the tool (not inside GP)
                        result.AddError(ValidateInputDataset(param, parameters), XtErrorType.Error);

                // Adds a warning, not an error, when the layer has no records.
                result.WarnIfNoRecords(param as IXtDataSourceParameter);
            }
            else if (paramName == Parameters.OutFeatureClass.ToString())
            {
                // Rejects an output that is the same dataset as the input, then checks the name
                // length.
                result.AddError(ValidateOutputDataset(param, parameters), XtErrorType.Error);

                var dsParameter = param as IXtDataSourceParameter;
                result.ErrorIfDatasetNameIsTooLong(dsParameter);

                if (!invokedFromGpTool) //run the following validations only when called from the tool (not inside GP)
                {
                    // Whether an existing dataset is reported depends on the runner's current
                    // overwrite setting.
                    result.NotifyIfDatasetExists(dsParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
            }
            else if (paramName == Parameters.InBoundary.ToString())
            {
                // Boundary validation follows the same skip rules as the input branch.
                if (!result.HasErrors) //run this validation only first
                {
                    if (!invokedFromGpTool) //run the following validations only when called from the tool (not inside GP)
                        result.AddError(ValidateBoundaryDataset(param, parameters), XtErrorType.Error);
                }

                result.WarnIfNoRecords(param as IXtDataSourceParameter);
            }
            else if (paramName == Parameters.IdField.ToString())
            {
                // A non-empty message from ValidateIdFieldName becomes an error.
                result.AddError(ValidateIdFieldName(param, parameters), XtErrorType.Error);
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            #region Get Parameters

            var inputFeaturesParam = (XtFeatureLayerParameter) parameters[(int) Parameters.InFeatures];
            var outFcParam = (XtFeatureClassParameter) parameters[(int) Parameters.OutFeatureClass];
            // The raw GP parameter supplies both the value used for the overwrite check and the
            // output workspace, dataset and class name.
            SoldeVikGPFeatureClassParameter paramOutFc = outFcParam.GpParameter;
            IGPValue paramOutFcValue = paramOutFc.GpValue;
            var inBoundaryParam = (XtFeatureLayerParameter) parameters[(int) Parameters.InBoundary];

            // Writes usage statistics before any checks, so they are recorded even when execution
            // stops early.
            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParam, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParam, Name, _processOnlySelection);
            ParameterStatistics.WriteFeatureClassInput(outFcParam, Name);
            ParameterStatistics.WriteFeatureLayerOverlay(inBoundaryParam, Name);

            #region Overwrite Output

            // With no environment manager, overwriting is allowed; when the existing dataset is
            // not overwritten, an error is reported and nothing is executed.
            if (!paramOutFcValue.OverwriteDataset(
                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Tools.Properties.Resources.LocalizedString334,
                                  paramOutFcValue.GetAsText()),
                    gpMessages);
                return;
            }

            #endregion

            #endregion

            #region Validation

            // invokedFromGpTool is true here, so _processOnlySelection is used as computed rather
            // than being combined with UseSelectedObjects again.
            var message1 = ValidateInputDataset(inputFeaturesParam, parameters, true, gpEnvManager);
            if (!string.IsNullOrEmpty(message1))
            {
                ReportErrorMessage(message1, gpMessages);
                return;
            }

            #endregion

            // Get The Parameters
            #region Get Outputs

            object outStorage = paramOutFc.FeatureDataset == null ? (object) paramOutFc.Workspace : paramOutFc.FeatureDataset;
            // Output goes into the feature dataset when one is set, otherwise straight into the
            // workspace held in outStorage.
            var outFCName = paramOutFc.FeatureClassName;

            #endregion

            #region AddIdField

            var addIdFieldParam = (XtStringValueParameter)parameters[(int)Parameters.IdField];
            string addIdFieldParamValue = addIdFieldParam.Value;

            // When the environment reports the increment_value skip for IdField, the field name is
            // cleared, so no ID field name reaches the executor.
            if (gpEnvManager.GetEnvironmentSkipStatus("increment_value",
                                                      Parameters.IdField.ToString()))
                addIdFieldParamValue = string.Empty;
            // Both conditions must hold; for example, AddField true with a value of "  " gives
            // false. This flag feeds only the statistics registry, while the executor receives the
            // name itself.
            bool addFieldId = addIdFieldParam.AddField && !string.IsNullOrWhiteSpace(addIdFieldParamValue);

            StatisticsRegistry.SetValue(Name,
                                        StatisticsPropertyType.AddInputIdField,
                                        addFieldId);

            #endregion

            #region Execute

            IFeatureLayer inputFeatureLayer = inputFeaturesParam.FeatureLayer;
            // Despite its name, this variable holds the boundary layer, passed below as
            // InputFeatureLayer2.
            IFeatureLayer outputFc = inBoundaryParam.FeatureLayer;

            // The executor gets both layers with their own selection flags, the output location
            // and name, and the possibly cleared ID field name.
            ThiessenPolygonsExecutor tool = new ThiessenPolygonsExecutor
            {
                InputFeatureLayer = inputFeatureLayer,
                UseSelectedFeatures = _processOnlySelection,
                OutputStorage = outStorage,
                OutputFeatureClassName = outFCName,
                IdFieldName = addIdFieldParamValue,
                UseSelectedFeatures2 = _processOnlySelectionPoly,
                InputFeatureLayer2 = outputFc
            };
            // Cancellation is forwarded only when a tracker was supplied.
            tool.Execute(tracker != null ? tracker.TrackCancel : null);

            #endregion
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var addIdFieldParam = (XtStringValueParameter)parameters[(int)Parameters.IdField];

            // Saves the ID field settings into the customizable property; LoadParametersState
            // restores them in the same pairing.
            IdField.Add = addIdFieldParam.AddField;
            IdField.FieldName = addIdFieldParam.Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var addIdFieldParam = (XtStringValueParameter)parameters[(int)Parameters.IdField];

            // Restores what SaveParametersState stored, after the base state is loaded.
            addIdFieldParam.AddField = IdField.Add;
            addIdFieldParam.Value = IdField.FieldName;
        }

        #region Private Validation

        /// <summary>
        /// Returns an empty string when valid, or a localized message; the message becomes an error
        /// in ValidateParameterInternal or stops Execute.
        /// </summary>
        private string ValidateInputDataset(IXtParameter param,
                                            IXtParameters parameters,
                                            bool invokedFromGpTool = false,
                                            XtGpEnvManager gpEnvManager = null)
        {
            var featureLayerParameter = (XtFeatureLayerParameter)parameters[(int)Parameters.InFeatures];
            IFeatureLayer featureLayer = featureLayerParameter.FeatureLayer;

            // A layer that is not set yet produces no message here.
            if (featureLayer == null)
                return string.Empty;
            if (!LayerChecker.IsFeatureLayerValid(featureLayer, true))
                return Resources.LocalizedString27;

            // Outside geoprocessing, the cached flag is also combined with the parameter's current
            // UseSelectedObjects setting.
            bool useSelectedFeatures = _processOnlySelection;
            if (!invokedFromGpTool)
                useSelectedFeatures &= featureLayerParameter.UseSelectedObjects;

            int rowsCount, selectedCount;
            TableUtils.GetRowsCount(featureLayer as IAttributeTable, out rowsCount, out selectedCount);

            var displayTable = featureLayer as IDisplayTable;
            if (displayTable == null)
                return Resources.LocalizedString27;

            // A null filter means every row, either every selected row or every row of the display
            // table.
            IQueryFilter queryFilter = null;
            ICursor cursor;
            if (useSelectedFeatures)
                displayTable.DisplaySelectionSet.Search(queryFilter, true, out cursor);
            else
                cursor = displayTable.SearchDisplayTable(queryFilter, true);

            // Failing to open a cursor counts as an invalid input layer.
            if (cursor == null)
            {
                return Resources.LocalizedString27;
            }

            return string.Empty;
        }

        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            // Fails when the input and output refer to the same dataset.
            if (!parameters[(int) Parameters.InFeatures].ValidateInputNotOutput(parameters[(int) Parameters.OutFeatureClass]))
                return Resources.LocalizedText209;
            return string.Empty;
        }

        private string ValidateIdFieldName(IXtParameter param, IXtParameters parameters)
        {
            var addCountFieldNameParam = (XtStringValueParameter)param;

            // Checks the requested name against the output fields and refuses a name equal to the
            // input, returning only the error text.
            return parameters[(int)Parameters.InFeatures].ValidateFieldName(parameters[(int)Parameters.OutFeatureClass],
                addCountFieldNameParam,
                fieldsToValidateAgainst: null,
                validateIntersectionWithOutput: true,
                disallowSameAsInput: true).Error;
        }

        /// <summary>
        /// Same checks as ValidateInputDataset, applied to the boundary layer, plus a polygon
        /// shape-type check.
        /// </summary>
        private string ValidateBoundaryDataset(IXtParameter param,
                                            IXtParameters parameters,
                                            bool invokedFromGpTool = false,
                                            XtGpEnvManager gpEnvManager = null)
        {
            var featureLayerParameter = (XtFeatureLayerParameter)parameters[(int)Parameters.InBoundary];
            IFeatureLayer featureLayer = featureLayerParameter.FeatureLayer;

            if (featureLayer == null)
                return string.Empty;
            if (!LayerChecker.IsFeatureLayerValid(featureLayer, true))
                return Resources.LocalizedString27;

            bool useSelectedFeatures = _processOnlySelection;
            if (!invokedFromGpTool)
                useSelectedFeatures &= featureLayerParameter.UseSelectedObjects;

            int rowsCount, selectedCount;
            TableUtils.GetRowsCount(featureLayer as IAttributeTable, out rowsCount, out selectedCount);

            // Any non-polygon boundary layer is reported with the same invalid-layer message.
            if (LayerUtils.GetShapeType(featureLayer) != esriGeometryType.esriGeometryPolygon)
            {
                return Resources.LocalizedString27;
            }

            var displayTable = featureLayer as IDisplayTable;
            if (displayTable == null)
                return Resources.LocalizedString27;

            IQueryFilter queryFilter = null;
            ICursor cursor;
            if (useSelectedFeatures)
                displayTable.DisplaySelectionSet.Search(queryFilter, true, out cursor);
            else
                cursor = displayTable.SearchDisplayTable(queryFilter, true);

            if (cursor == null)
            {
                return Resources.LocalizedString27;
            }

            try
            {
                var pointcount = 0;
                IFeature aFeature = null;
                IGeometry geo = null;
                while ((aFeature = cursor.NextRow() as IFeature) != null && pointcount < 2)
                {
                    geo = aFeature.Shape;

                    if (!geo.IsNullOrEmpty())
                    {
                        if (geo.GeometryType == esriGeometryType.esriGeometryMultipoint)
                        {
                            pointcount = pointcount + ((IPointCollection) geo).PointCount;
                        }
                        else
                        {
                            pointcount++;
                        }
                    }
                }
            }
            finally
            {
                // Releases the cursor's COM reference in finally, so it is freed even when reading
                // a row throws.
                if (cursor != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(cursor))
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    }
                }
            }

            return string.Empty;
        }
        #endregion

        #region Parameters Enumerator

        /// <summary>
        /// Values are indexes into the collection built by ConstructParameters; reordering either
        /// side makes every cast in this class read the wrong parameter.
        /// </summary>
        private enum Parameters
        {
            InFeatures = 0,
            OutFeatureClass = 1,
            InBoundary = 2,
            IdField = 3
        }

        #endregion
    }
}
