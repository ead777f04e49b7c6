/*
 * Collects, for one or more input rasters, which bands to sample and which field name each band's
 * value goes to, then hands the point layer and that band-to-field mapping to an executor that
 * runs the extraction. ConstructParameters links four parameters: input rasters, a band map that
 * depends on both the rasters and the points, the point layer, and a derived output whose schema
 * follows the points. UpdateParameters refreshes the band map, auto-selects newly seen bands,
 * gives unnamed bands unique field names and publishes the new double fields on the output schema.
 * Execute rebuilds the same mapping per raster layer before running. The only state kept across
 * calls is the cached background-execution answer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using System;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    class XtExtractRasterValuesTool : XtBaseTool
    {
        /// <summary>
        /// Cached answer from the last CanBeExecutedInBackground call; starts true, so a failure on
        /// the very first call still allows background execution, while a failure on a later call
        /// repeats whatever was decided before.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtExtractRasterValuesTool()
            : base(EnvironmentUtilities.ToolNameSimple, Resources.LocalizedText303) { }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception below, such as a failed cast or a null point feature class, is
            // swallowed and the previously cached answer is returned.
            try
            {
                // it can NOT be executed in background while an edit session is in progress,
                //   if the list of raster datasets contains any personal geodatabase rasters
                //   or if the input points are stored in a personal geodatabase or a shapefile
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                ICollection<IRasterDataset> rasterDatasets = ((XtMultipleRasterDatasetParameter)parameters[EnvironmentUtilities.ParameterNameInputRasters]).RasterDatasets;
                if (rasterDatasets != null)
                {
                    // Null entries in the raster collection are skipped rather than failing the
                    // check.
                    foreach (IRasterDataset ds in rasterDatasets.Where(ds => !ReferenceEquals(ds, null)))
                    {
                        IWorkspace workspace = ((IDataset)ds).Workspace;
                        if (workspace != null && (workspace.IsPersonalGdbWorkspace()))
                        {
                            _canBeExecutedInBackground = false;
                            return _canBeExecutedInBackground.Value;
                        }
                    }
                }
                // If no feature class can be extracted, the cast yields null and the Workspace
                // access throws, landing in the catch below.
                var pointsfc = XtGpUtilities.ExtractFeatureClass(parameters[EnvironmentUtilities.ParameterNameInputPoints].GpParameter.GpValue);
                IWorkspace pointsws = ((IDataset)pointsfc).Workspace;
                // Background execution is allowed only when the point workspace is neither a
                // personal geodatabase nor a shapefile workspace.
                _canBeExecutedInBackground = !pointsws.IsPersonalGdbWorkspace() && !pointsws.IsShapefileWorkspace();
                return _canBeExecutedInBackground.Value;
            }
            catch { }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var raster = new XtMultipleRasterDatasetParameter(Name, EnvironmentUtilities.ParameterNameInputRasters, XtParameterType.Required, XtParameterDirection.Input);

            // Only point geometry is accepted for the input layer.
            var point = new XtFeatureLayerParameter(Name, EnvironmentUtilities.ParameterNameInputPoints, XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point
            };

            // The band map is registered as dependent on both the rasters and the points, since
            // its choices and field-name conflicts come from both.
            var bandToFieldMap = new XtBandMapParameter(Name, EnvironmentUtilities.ParameterNameCopyOptions, XtParameterType.Required, XtParameterDirection.Input);
            bandToFieldMap.AddDependency(raster);
            bandToFieldMap.AddDependency(point);
            var outtable = new XtFeatureClassParameter(Name, EnvironmentUtilities.ParameterNameOutputTable, XtParameterType.Derived, XtParameterDirection.Output);
            outtable.AddDependency(point);
            // CloneDependency makes the derived output copy the schema of the point input; extra
            // band fields are appended later through AdditionalFields in UpdateParameters.
            outtable.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                GeometryType = esriGeometryType.esriGeometryPoint,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
            };

            var parameters = new XtParameters
            {
                raster,
                bandToFieldMap,
                point,
                outtable
            };
            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var multipleRasterParameter = parameters[EnvironmentUtilities.ParameterNameInputRasters] as XtMultipleRasterDatasetParameter;
            var bandsMapTableParameter = parameters[EnvironmentUtilities.ParameterNameCopyOptions] as XtBandMapParameter;
            var inPointsParameter = parameters[EnvironmentUtilities.ParameterNameInputPoints] as XtFeatureLayerParameter;
            var outputPointsParameter = parameters[EnvironmentUtilities.ParameterNameOutputTable] as XtFeatureClassParameter;

            // correct the output dataset name
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outputPointsParameter, inPointsParameter);
            XtGpUtilities.UpdateOutputFileExtension(outputPointsParameter, XtDatasetType.FeatureClass);

            // Keys are captured before InitializeTable so bands that only appear after the table
            // is rebuilt can be told apart from ones already offered.
            var allowedBands = bandsMapTableParameter.AvailableKeys.ToList();
            bandsMapTableParameter.InitializeTable(multipleRasterParameter.GpParameter.GpValue as IGPValueTable);
            bandsMapTableParameter.MakeValueValid(parameters);
            var bands = bandsMapTableParameter.SelectedParameters;

            // Bands that are new to this refresh and not yet selected get auto-selected with their
            // default field name; e.g. old keys {A1} and a rebuilt table with A1, B1, B2 adds B1
            // and B2.
            var inputRasterBands = bandsMapTableParameter.Descriptions
                .Where(pair => !allowedBands.Contains(pair.Key) && !bands.ContainsKey(pair.Key))
                .ToList();
            foreach (var pair in inputRasterBands)
                bands.Add(pair.Key, pair.Value.DefaultFieldName);
            // Writes the selection back only when something was added.
            if (inputRasterBands.Count > 0)
                bandsMapTableParameter.SelectedParameters = bands;

            // Input field names are collected with qualifiers stripped, so generated names are
            // checked against plain column names.
            IFields inputFields = null;
            IGPValue inTableValue = inPointsParameter.GpParameter.GpValue;
            if (!inTableValue.IsEmpty())
            {
                var fc = XtGpUtilities.ExtractFeatureClass(inTableValue);
                if (fc != null)
                    inputFields = GetUnqualifiedFieldsCopy(TableUtils.GetSourceTable((ITable)fc));
            }

            IGPValue bandMapValue = bandsMapTableParameter.GpParameter.GpValue;
            IGPValueTable table = bandMapValue as IGPValueTable;

            // The cast to IGPValueTable is used only when the value is not empty.
            if (!bandMapValue.IsEmpty())
            {
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // First pass: drops rows with an empty band column (i-- re-reads the row that
                // shifts into position i) and gathers the field names already entered, compared
                // case-insensitively.
                for (int i = 0; i <table.RecordCount; ++i)
                {
                    if (table.GetValue(i, 0).IsEmpty())
                    {
                        table.RemoveRecord(i--);
                        continue;
                    }
                    IGPValue value = table.GetValue(i, 1);
                    if (value.IsEmpty())
                        continue;
                    string name = value.GetAsText();
                    names.Add(name);
                }
                int count = 0;
                int fieldIndex = 1;

                // Second pass fills each empty field name with the prefix plus a counter, skipping
                // numbers already used in the table or on the input; e.g. with prefix1 taken in
                // the table and prefix2 on the input, the first empty row gets prefix3.
                for (int i = 0; i < table.RecordCount; ++i)
                {
                    string name;

                    IGPValue value = table.GetValue(i, 1);
                    if (!value.IsEmpty())
                        continue;
                    do
                    {
                        // append a number to the field name prefix to get a unique name
                        name = Resources.RnFrts + fieldIndex.ToString(CultureInfo.InvariantCulture);
                        // fieldIndex is not reset between rows, so later rows continue from the
                        // last number tried.
                        fieldIndex++;
                    }
                    while (names.Contains(name) || (inputFields != null && inputFields.FindField(name) >= 0));

                    value.SetAsText(name);
                    names.Add(name);
                    count++;
                }
                // The value is reassigned only when at least one name was generated.
                if (count > 0)
                {
                    bandsMapTableParameter.GpParameter.GpValue = bandMapValue;
                }
            }

            // set extra output fields based on the selected raster bands
            IGPFeatureSchema schema = (IGPFeatureSchema)outputPointsParameter.GpParameter3.Schema;
            // Without a feature schema on the output there is nowhere to publish extra fields, so
            // the method stops here.
            if (schema == null)
                return;

            // Stays null when the input fields are unknown or no new name is needed, which clears
            // any extra fields set on an earlier refresh.
            IFieldsEdit outputExtraFields = null;
            if (inputFields != null)
            {
                // Distinct ensures two bands mapped to the same name yield one field; each added
                // field is typed double.
                foreach (string name in bands.Values.Distinct())
                {
                    if (inputFields.FindField(name) > 0)
                        continue;
                    if (outputExtraFields == null)
                        outputExtraFields = new FieldsClass();
                    var field = new FieldClass
                    {
                        Name = name,
                        Type = esriFieldType.esriFieldTypeDouble
                    };
                    outputExtraFields.AddField(field);
                }
            }
            schema.AdditionalFields = outputExtraFields;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // The band-map case returns its own result and ignores the incoming one; the other
            // cases add to the incoming result.
            switch (param.Name)
            {
                case EnvironmentUtilities.ParameterNameCopyOptions:
                    return ValidateRasterBand(param, parameters);
                case EnvironmentUtilities.ParameterNameInputPoints:
                    // ValidateInOutPoints returns an empty string when the dataset passes every
                    // check.
                    result.AddError(ValidateInOutPoints(param, parameters));
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case EnvironmentUtilities.ParameterNameOutputTable:
                    IXtDataSourceParameter output = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, output);
                    // The existence notice is skipped when validation comes from the geoprocessing
                    // tool; the name-length check always runs.
                    if (invokedFromGpTool)
                        break;
                    XtParameterValidator.NotifyIfDatasetExists(result, output, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var inPointsParameter = (XtFeatureLayerParameter)parameters[EnvironmentUtilities.ParameterNameInputPoints];
            IFeatureLayer featureLayer = inPointsParameter.GpParameter.FeatureLayer;
            var inPointFC = featureLayer.FeatureClass;
            // The selection is used only when the environment allows it, the user asked for it and
            // the layer actually has selected features.
            bool useSelection = inPointsParameter.CanUseSelectedObjects(gpEnvManager) && inPointsParameter.UseSelectedObjects && LayerUtils.HasSelection(featureLayer);

            var rasterDatasetsParameter = (XtMultipleRasterDatasetParameter)parameters[EnvironmentUtilities.ParameterNameInputRasters];
            var rasters = rasterDatasetsParameter.RasterLayers;
            var bandsMapTableParameter = (XtBandMapParameter)parameters[EnvironmentUtilities.ParameterNameCopyOptions];
            // These are the chosen field names; a band pair is kept below only if its field name
            // is among them.
            var selectedValues = bandsMapTableParameter.SelectedParameters.Values;
            IGPValue tableValue = rasterDatasetsParameter.GpParameter.GpValue;
            // The table is rebuilt from the current raster value so GetMapping works on the same
            // bands the user saw.
            bandsMapTableParameter.InitializeTable(tableValue as IGPValueTable);

            // figure out the raster bands to use for the point feature class and their corresponding output field names
            var rasterBandFieldMappings = new List<RasterBandFieldMapping>(rasters.Count);
            // One mapping per raster layer; pairs naming a field already on the point class are
            // kept but reported with an info message.
            foreach (IRasterLayer raster in rasters)
            {
                var fields = new RasterBandFieldMapping(raster);
                var pairs = bandsMapTableParameter.GetMapping(raster);
                foreach (var pair in pairs)
                {
                    if (!selectedValues.Contains(pair.FieldName))
                        continue;

                    if (inPointFC.FindField(pair.FieldName) >= 0)
                        ReportInfoMessage(string.Format(Resources.Text27, pair.FieldName), gpMessages);
                    fields.Add(pair);
                }
                // Rasters with no selected bands are left out of the executor's input entirely.
                if (fields.Count > 0)
                {
                    rasterBandFieldMappings.Add(fields);
                }
            }

            // Usage statistics are recorded before the extraction runs, so they are written even
            // if execution later fails.
            global::IxdaVan.ParameterStatistics.WriteRasterBandsInput(rasterDatasetsParameter, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerOutput(inPointsParameter, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerOverlayCount(inPointsParameter, Name, useSelection);
            global::IxdaVan.ParameterStatistics.WriteMultipleRasterInput(rasterDatasetsParameter, Name);
            global::IxdaVan.StatisticsRegistry.IncrementValue(Name, Statistics.StatisticsPropertyType.InputRastersCount, rasters.Count);

            var operation = new global::IxdaVan.RasterToPointExecutor(featureLayer, rasterBandFieldMappings, useSelection);
            // Cancellation is passed only when a tracker was supplied; otherwise null is passed.
            operation.Execute(tracker?.TrackCancel);
        }

        private IXtValidationResult ValidateRasterBand(IXtParameter param, IXtParameters parameters)
        {
            var rasterDatasetsParameter = (XtMultipleRasterDatasetParameter)parameters[EnvironmentUtilities.ParameterNameInputRasters];
            // With no rasters there are no bands to validate, so success is returned.
            if (rasterDatasetsParameter.IsEmpty ||
                rasterDatasetsParameter.RasterLayers == null ||
                !rasterDatasetsParameter.RasterLayers.Any())
                return XtValidationResultUtils.Success(param);

            var inPointsParameter = (XtFeatureLayerParameter)parameters[EnvironmentUtilities.ParameterNameInputPoints];
            var inputs = inPointsParameter.Layer == null ? null : inPointsParameter.Layer.AsTable;
            // Without an input table there is nothing to check field names against, so success is
            // returned.
            if (inputs == null)
                return XtValidationResultUtils.Success(param);

            IWorkspace workspace = (inPointsParameter.FeatureLayer as IDataset)?.Workspace;
            // The workspace wrapper is null when the point layer is not a dataset; validation then
            // proceeds without workspace information.
            var pointWorkspace = workspace != null ? XtAoFactory.Instance.ConstructXtWorkspace(workspace) : null;

            return XtParameterValidator.ValidateParametersParameter(
                param as IXtParametersParameter<RasterBand>,
                inputs,
                pointWorkspace,
                null,
                ValidationDatasetType.Feature);
        }

        private string ValidateInOutPoints(IXtParameter param, IXtParameters parameters)
        {
            // The result may be a table or a workspace; null means there is nothing to check yet.
            var dataset = XtCalculateGeometryTool.GetTableOrWorkspace(param as XtFeatureLayerParameter);
            if (dataset == null)
                return string.Empty;

            // Checks run in a fixed order and the first failing one decides the message:
            // read-only, being edited, multiple locks, then workspace edit and add-field
            // capability.
            if (DatasetUtils.IsReadOnly(dataset))
                return Resources.ResourceText083;

            if (DatasetUtils.IsBeingEdited(dataset))
                return Resources.LocalizedText045;

            if (DatasetUtils.HasMultipleLocks(dataset))
                return Resources.LocalizedText489;

            // When the dataset is itself a workspace it is used directly, otherwise its containing
            // workspace.
            var workspace = dataset as IWorkspace ?? dataset.Workspace;
                    
            // validate workspace is editable
            try
            {
                bool isEditable;
                if (WorkspaceExtensions.TryGetCanEdit(workspace, out isEditable) && !isEditable)
                    return Resources.LocalizedString246;
            }
            catch { }

            try
            {
                bool canAddField;
                if (WorkspaceExtensions.TryGetCanAddField(workspace, out canAddField) && !canAddField)
                    return Resources.LocalizedString256;
            }
            catch { }

            return string.Empty;
        }

        private static IFields GetUnqualifiedFieldsCopy(IClass @class)
        {
            // The field collection is cloned so renaming below leaves the class's own fields
            // untouched.
            IFields fields = (IFields)((IClone)@class.Fields).Clone();
            ISQLSyntax ss = ((IDataset)@class).Workspace as ISQLSyntax;
            // If the workspace does not expose ISQLSyntax, names are returned still qualified.
            if (ss != null)
            {
                foreach (IField field in fields.AsEnumerable())
                {
                    // ParseColumnName splits a qualified name into its parts and only the column
                    // part is kept; a name that fails to parse keeps its original form.
                    try
                    {
                        string catalog, schema, table, column;
                        ss.ParseColumnName(field.Name, out catalog, out schema, out table, out column);
                        ((IFieldEdit)field).Name = column;
                    }
                    catch { }
                }
            }
            return fields;
        }
    }
}
