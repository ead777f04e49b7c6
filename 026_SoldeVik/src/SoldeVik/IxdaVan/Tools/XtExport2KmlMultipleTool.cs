/*
 * Exports several map layers, feature layers or raster layers, to one KML output file as a
 * geoprocessing tool. ConstructParameters builds the parameter set and links dependent parameters
 * to the input list. UpdateParameters then enables or disables options and narrows enum choices
 * from the chosen layers. Each block is guarded by a HasBeenValidated flag that
 * ValidateParameterInternal sets after checking a parameter. Execute turns the final values into a
 * KmlExportSettings, works out the export boundary, records usage statistics and runs a
 * LayerExporter. SaveParametersState and LoadParametersState copy option values to and from the
 * customizable properties at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.Executors.Kml.ExportToKml;

namespace SoldeVik.IxdaVan.Tools
{
    using ESRI.ArcGIS.ADF;

    /// <summary>
    /// Registered as a hidden customizable tool in the components group; the XtCustomizableProperty
    /// defaults at the end of the class supply its initial option values.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtExport2KmlMultipleTool : XtBaseTool
    {
        #region Constants

        public const string ToolNameToGenerateDefaultPath = "ExportToKML";
        public const string IN_FEATURES_DERIVED = "in_features_derived";

        #endregion

        #region Fields

        /// <summary>
        /// Keeps the last answer of CanBeExecutedInBackground. When a later check throws, the catch
        /// leaves this value untouched and it is returned again, so a failure on the very first
        /// call yields true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes the internal tool name and its localized display text to the base tool.
        /// </summary>
        public XtExport2KmlMultipleTool()
            : base("Export2KmlMultiple", Resources.LocalizedText253) { }

        #endregion

        #region Overrides of XtGpTool

        /// <summary>
        /// Looks up a resource string for the current UI culture; the key comes from StringLookup
        /// and is used as it stands.
        /// </summary>
        public string GpFunctionName
        {
            get
            {
                return Resources.ResourceManager.GetString(StringLookup.Decrypt("", 60411),
                                                           SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture);
            }
        }

        /// <summary>
        /// Returns false while an edit session is in progress, or when any input layer that has a
        /// workspace lives in a personal geodatabase; otherwise true. Any exception, such as the
        /// cast of the input parameter failing, is swallowed and the cached field value is returned
        /// instead.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // The false result is stored as well as returned, so a later call that throws
                // before recomputing also reports false.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                var layerParameter = (XtMultipleLayerParameter)parameters[XtExport2KmlSingleTool.IN_FEATURES];

                // Layers without a workspace are skipped. For example, with three layers where
                // only the second sits in a personal geodatabase, Any is true and the result is
                // false.
                _canBeExecutedInBackground =
                    !layerParameter.Layers
                        .Where(x => x.HasWorkspace)
                        .Any(x => x.Workspace.IsPersonalGeodatabase());
            }
            catch { }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds all 21 parameters and wires their dependencies. Most option parameters depend on
        /// the input layer list, so they refresh when it changes. Field pickers depend on the
        /// derived features parameter, which exposes the fields of a single input layer.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // Input Layer
            var inputLayerParameter = new XtMultipleLayerParameter(Name, XtExport2KmlSingleTool.IN_FEATURES, XtParameterType.Required,
                                                           XtParameterDirection.Input);
            // The input list accepts both feature classes and raster datasets; later code
            // separates them by checking which entries yield a feature layer.
            inputLayerParameter.SupportDatasets(XtDatasetType.FeatureClass, XtDatasetType.RasterDataset);

            // Derived Features
            var derivedFeaturesParameter = new XtFeatureLayerParameter(Name, StringLookup.Decrypt("", 59766), XtParameterType.Derived,
                                                                       XtParameterDirection.Input);
            // The derived parameter only gets a data source path when exactly one feature layer is
            // chosen (see UpdateParameters), so the label, folder, altitude and time field lists
            // are filled only in that case.
            derivedFeaturesParameter.AddDependency(inputLayerParameter);

            // Output File
            var outputFileParameter = new XtFileParameter(Name, XtExport2KmlSingleTool.IN_OUT_KML_FILE, XtParameterType.Required,
                                                          XtParameterDirection.Output)
                                          {
                                              AppendAllFilesFilter = true,
                                              DesiredExtension = StringLookup.Decrypt("", 58250)
                                          };
            // The file dialog filter lists two extensions under one caption; the first of them is
            // also the desired extension that UpdateOutputFileExtension enforces.
            outputFileParameter.AddFilter(Resources.ResourceString40,
                                          new[] { StringLookup.Decrypt("", 58250), StringLookup.Decrypt("", 61787) });
            outputFileParameter.AddDependency(inputLayerParameter, true);

            // Image Format
            var imageFormatParameter = new XtEnumValueParameter<KmlImageType>(Name, "format", XtParameterType.Conditional,
                                                                   XtParameterDirection.Input);
            imageFormatParameter.AddDependency(inputLayerParameter);

            // Label By
            var labelByParameter = new XtEnumValueParameter<KmlLabelByType>(Name, "label_by", XtParameterType.Required,
                                                                  XtParameterDirection.Input);           
            labelByParameter.AddDependency(inputLayerParameter);

            // Label Field
            var labelFieldParameter = new XtFieldParameter(Name, XtExport2KmlSingleTool.IN_LABEL_FIELD, XtParameterType.Conditional,
                                                                XtParameterDirection.Input);
            // Label field choices come from the derived features, so they are empty whenever
            // several layers are selected.
            labelFieldParameter.AddDependency(derivedFeaturesParameter);

            // Point Location
            var labelPointLocationParameter = new XtEnumValueParameter<KmlLabelPointLocation>(Name, "point_location", XtParameterType.Conditional,
                                                                                   XtParameterDirection.Input);

            // Folders Type
            var foldersTypeParameter = new XtEnumValueParameter<KmlFoldersType>(Name, StringLookup.Decrypt("", 58192), XtParameterType.Required,
                                                              XtParameterDirection.Input);

            // Folder Field
            var folderFieldParameter = new XtFieldParameter(Name, XtExport2KmlSingleTool.IN_FOLDER_FIELD, XtParameterType.Conditional,
                                                                XtParameterDirection.Input);
            folderFieldParameter.AddDependency(derivedFeaturesParameter);

            // Boundaries Type
            var boundariesTypeParameter = new XtEnumValueParameter<KmlExtractionBoundariesType>(Name, "extraction_area", XtParameterType.Required,
                                                                             XtParameterDirection.Input);

            // Extent
            var extentParameter = new XtExtentParameter(Name, XtExport2KmlSingleTool.IN_EXTENT, XtParameterType.Conditional,
                                                                XtParameterDirection.Input);

            // Features
            var featuresParameter = new XtFeatureLayerParameter(Name, KmlConstants.IN_MASK_FEATURES, XtParameterType.Conditional, XtParameterDirection.Input);
            // Only polygon layers may serve as the mask used by the ByFeatures extraction
            // boundary.
            featuresParameter.SupportedGeometryTypes = XtGeometryType.Polygon;

            // Altitude Type
            var altitudeTypeParameter = new XtEnumValueParameter<KmlAltitudeType>(Name, XtExport2KmlSingleTool.IN_ALTITUDE_MODE, XtParameterType.Required,
                                                                 XtParameterDirection.Input);
            // The altitude type choices are rebuilt from the input layers in UpdateParameters, so
            // this must depend on the input list.
            altitudeTypeParameter.AddDependency(inputLayerParameter);

            // Altitude Field
            var altitudeFieldParameter = new XtFieldParameter(Name, XtExport2KmlSingleTool.IN_ALTITUDE_FIELD, XtParameterType.Conditional,
                                                                  XtParameterDirection.Input);
            // Maps each XtFieldType to its Esri field type and keeps only the numeric ones, so the
            // altitude field can only be a number field.
            var esriFieldTypeEnumerator =
                    Enum.GetValues(typeof(XtFieldType))
                        .Cast<XtFieldType>()
                        .Where(t => FieldTypeHelper.IsNumericField(XtFieldUtils.ToEsriFieldType(t)))
                        .GetEnumerator();

            // The enumerator is walked and disposed by hand; the finally block disposes it even if
            // AddFilter throws.
            try
            {
                while (esriFieldTypeEnumerator.MoveNext())
                {
                    XtFieldType currentType = esriFieldTypeEnumerator.Current;                   
                    altitudeFieldParameter.AddFilter(currentType);
                }
            }
            finally
            {
                // Clean up.
                if (esriFieldTypeEnumerator != null) esriFieldTypeEnumerator.Dispose();
            }
            // Numeric field choices are filtered here, but the fields themselves come from the
            // derived features parameter.
            altitudeFieldParameter.AddDependency(derivedFeaturesParameter);

            // Altitude Value
            var altitudeValueParameter = new XtDoubleValueParameter(Name, XtExport2KmlSingleTool.IN_ALTITUDE_VALUE, XtParameterType.Conditional,
                                                                    XtParameterDirection.Input)
                                             {
                                                 Minimum = 0
                                             };            

            // Units
            var unitsParameter = new XtEnumValueParameter<KmlAltitudeUnitsType>(Name, "units_type", XtParameterType.Conditional,
                                                           XtParameterDirection.Input);

            // Mode
            var modeParameter = new XtEnumValueParameter<KmlAltitudeModeType>(Name, "mode_type", XtParameterType.Conditional,
                                                           XtParameterDirection.Input)
                                    {
                                        Value = KmlAltitudeModeType.RelativeToGround
                                    };

            // Extrude
            var extrudeParameter = new XtEnumValueParameter<KmlExtrudeType>(Name, "extrude_type", XtParameterType.Conditional,
                                                       XtParameterDirection.Input);

            // Time Type
            var timeTypeParameter = new XtEnumValueParameter<KmlTimeType>(Name, XtExport2KmlSingleTool.IN_TIME_MODE, XtParameterType.Conditional,
                                                        XtParameterDirection.Input);

            // Start Time Field
            var startTimeFieldParameter = new XtFieldParameter(Name, XtExport2KmlSingleTool.IN_TIME_START, XtParameterType.Conditional,
                                                                   XtParameterDirection.Input);
            // Start and end time fields accept only date fields and also depend on the time type,
            // so switching the time mode refreshes them.
            startTimeFieldParameter.AddFilter(XtFieldType.Date);
            startTimeFieldParameter.AddDependency(derivedFeaturesParameter);
            startTimeFieldParameter.AddDependency(timeTypeParameter);
            
            // End Time Field
            var endTimeFieldParameter = new XtFieldParameter(Name, XtExport2KmlSingleTool.IN_TIME_END, XtParameterType.Conditional,
                                                                 XtParameterDirection.Input);
            // Same filters and dependencies as the start field; UpdateParameters enables this one
            // only for BeginEndField.
            endTimeFieldParameter.AddFilter(XtFieldType.Date);
            endTimeFieldParameter.AddDependency(derivedFeaturesParameter);
            endTimeFieldParameter.AddDependency(timeTypeParameter);

            // Reuses the enumerator variable for field types that can be turned into strings; the
            // same set filters both the label field and the folder field.
            esriFieldTypeEnumerator =
                    Enum.GetValues(typeof(XtFieldType))
                        .Cast<XtFieldType>()
                        .Where(t => XtExport2KmlSingleTool.IsConvertibleToString(t))
                        .GetEnumerator();

            try
            {
                while (esriFieldTypeEnumerator.MoveNext())
                {
                    XtFieldType currentType = esriFieldTypeEnumerator.Current;
                    labelFieldParameter.AddFilter(currentType);
                    folderFieldParameter.AddFilter(currentType);
                }
            }
            finally
            {
                // Clean up.
                if (esriFieldTypeEnumerator != null) esriFieldTypeEnumerator.Dispose();
            }

            // The collection order differs from the order of construction (image format comes
            // last), so parameters are always looked up by name, never by position.
            return new XtParameters
            {
                inputLayerParameter,
                derivedFeaturesParameter,
                outputFileParameter,
                labelByParameter,
                labelFieldParameter,
                labelPointLocationParameter,
                foldersTypeParameter,
                folderFieldParameter,
                boundariesTypeParameter,
                extentParameter,
                featuresParameter,
                altitudeTypeParameter,
                altitudeFieldParameter,
                altitudeValueParameter,
                modeParameter,
                unitsParameter,
                extrudeParameter,
                timeTypeParameter,
                startTimeFieldParameter,
                endTimeFieldParameter,
                imageFormatParameter
            };
        }

        /// <summary>
        /// Recomputes which options are enabled and which enum values are offered. Most blocks run
        /// only while the driving parameter's HasBeenValidated flag is still false; the time field
        /// switches at the end run on every call.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, so the values read below reflect its changes.
            base.UpdateParameters(parameters, gpEnvManager);

            var multipleLayerParameter = (XtMultipleLayerParameter) parameters[XtExport2KmlSingleTool.IN_FEATURES];

            var derivedFeaturesParameter = (XtFeatureLayerParameter)parameters[StringLookup.Decrypt("", 59766)];

            var outKmlFile = (XtFileParameter)parameters["out_kml_file"];

            var mapExportOptions =
                (XtEnumValueParameter<KmlLabelByType>)parameters["label_by"];

            var foldersTypeParameter =
                (XtEnumValueParameter<KmlFoldersType>) parameters[StringLookup.Decrypt("", 58192)];

            var timeTypeParameter =
                (XtEnumValueParameter<KmlTimeType>)parameters[XtExport2KmlSingleTool.IN_TIME_MODE];

            var startTimeFieldParameter =
                (XtFieldParameter)parameters["time_start"];

            var endTimeFieldParameter =
                (XtFieldParameter)parameters["time_end"];

            var labelFieldParameter =
                (XtFieldParameter) parameters[XtExport2KmlSingleTool.IN_LABEL_FIELD];

            var foldersFieldParameter =
                (XtFieldParameter) parameters[XtExport2KmlSingleTool.IN_FOLDER_FIELD];

            var boundariesTypeParameter = (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["extraction_area"];

            var altitudeTypeParameter = (XtEnumValueParameter<KmlAltitudeType>)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_MODE];

            var altitudeValueParameter =
                (XtDoubleValueParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_VALUE];

            var altitudeFieldParameter =
                (XtFieldParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_FIELD];

            var labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters["point_location"];

            var featuresParameter = (XtFeatureLayerParameter)parameters[KmlConstants.IN_MASK_FEATURES];

            var extentParameter = (XtExtentParameter)parameters[KmlConstants.IN_EXTENT];

            // True when at least one input feature layer is not point or multipoint; null means
            // not yet computed, in which case the label block below computes it.
            bool? isShpTarget = null;

            // Gdb
            if (!multipleLayerParameter.GpParameter.HasBeenValidated)
            {
                // Pairs each data source with the feature layer extracted from its GP value and
                // drops entries without one, so selectedLayers can be shorter than
                // DataSourcesCount.
                Pair<IXtSingleDataSource, IFeatureLayer>[] selectedLayers =
                    Enumerable.Range(0, multipleLayerParameter.DataSourcesCount)
                        .Select(
                            a =>
                            new Pair<IXtSingleDataSource, IFeatureLayer>(multipleLayerParameter[a],
                                                                         XtGpUtilities.ExtractFeatureLayer(
                                                                             multipleLayerParameter.GpParameter.
                                                                                 GetValue(a))))
                        .Where(x => x.Second != null).ToArray();

                // For example, one point layer plus one polygon layer gives true; two point layers
                // give false.
                isShpTarget = selectedLayers.Any(x => !IsPoint(x.Second.GetShapeType()));

                // A single feature layer exposes its path for field lookups; with zero or several,
                // the path is cleared and field pickers have nothing to list.
                derivedFeaturesParameter.DataSourcePath = selectedLayers.Length == 1 ? selectedLayers[0].DataSource.DataSourcePath : null;

                // Several feature layers are treated as a group target, where no single field list
                // exists and field-driven options are removed.
                var isGdbTarget = multipleLayerParameter.DataSourcesCount != 0 && selectedLayers.Length > 1;
                var altitudesTypes = new List<KmlAltitudeType>();                

                // Note that All is true on an empty sequence. With only raster inputs,
                // selectedLayers is empty and FeatureDriven is still removed; DataSourcesCount !=
                // 0 stops this when nothing is selected.
                if (multipleLayerParameter.DataSourcesCount != 0 && selectedLayers.All(
                        fl => !fl.Second.FeatureClass.GetHasZ()))
                {
                    // FeatureDriven altitude needs Z values, so it is hidden when no selected
                    // layer has Z.
                    altitudesTypes.Add(KmlAltitudeType.FeatureDriven);
                }

                if (isGdbTarget)
                {
                    // FieldDriven altitude needs a single layer's field list, so it is hidden for
                    // several layers.
                    altitudesTypes.Add(KmlAltitudeType.FieldDriven);
                }

                // When the list is empty, exclude is false and every altitude type is offered
                // again; this restores choices after the input changes back.
                ProcessEnumValueParameters(parameters, KmlConstants.IN_ALTITUDE_MODE, altitudesTypes, altitudesTypes.Any());

                // Field-driven folders, field-based time modes and field-driven labels are hidden
                // for several layers and restored otherwise.
                ProcessEnumValueParameters(parameters, StringLookup.Decrypt("", 58192), new[] { KmlFoldersType.FieldDriven }, isGdbTarget);
                ProcessEnumValueParameters(parameters, XtExport2KmlSingleTool.IN_TIME_MODE, new[] { KmlTimeType.BeginField, KmlTimeType.BeginEndField }, isGdbTarget);
                ProcessEnumValueParameters(parameters, "label_by", new[] { KmlLabelByType.FieldDriven }, isGdbTarget);

                // Labeling is enabled when nothing is chosen yet or when at least one input is a
                // feature layer; it is disabled for inputs with no feature layer at all.
                mapExportOptions.Enabled = multipleLayerParameter.DataSourcesCount == 0 ||
                    selectedLayers.Length != 0;
                // Folders can only be set for zero or one data source; Execute reads a disabled
                // folders parameter as None.
                foldersTypeParameter.Enabled = multipleLayerParameter.DataSourcesCount <= 1;
            }

            // Generates the default output file path from the inputs, using the AoRef of the
            // environment manager when one is given and null otherwise.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, StringLookup.Decrypt("", 61934),
                                                     outKmlFile, multipleLayerParameter, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outKmlFile, XtDatasetType.Unknown);

            // Gets point constants for enable points parameter.
            if (!mapExportOptions.GpParameter.HasBeenValidated)
            {
                // Label point creation options.
                KmlLabelByType labelByType = mapExportOptions.Value;
                labelFieldParameter.Enabled = labelByType == KmlLabelByType.FieldDriven ? true : false;

                // Computes the non-point test here only when the Gdb block above was skipped
                // because the input list was already validated.
                if (!isShpTarget.HasValue)
                {
                    isShpTarget = Enumerable.Range(0, multipleLayerParameter.DataSourcesCount)
                        .Select(a => new SingleValue<IFeatureLayer>(
                                         XtGpUtilities.ExtractFeatureLayer(multipleLayerParameter.GpParameter.GetValue(a))))
                        .Where(x => x.Value != null).ToArray()
                        .Any(x => !IsPoint(x.Value.GetShapeType()));
                }

                // Parameter label point creation.
                if (multipleLayerParameter.DataSourcesCount >= 1 && !isShpTarget.Value)
                {
                    // When every input feature layer is a point or multipoint, no label point
                    // location applies and the option is disabled; for example, two point layers.
                    labelPointLocationParameter.Enabled = false;
                }
                else
                {
                    // Otherwise the location matters only when labels are created at all.
                    labelPointLocationParameter.Enabled = mapExportOptions.Value != KmlLabelByType.None;
                }
            }
            
            if (!foldersTypeParameter.GpParameter.HasBeenValidated)
            {
                // Folders creation options.
                KmlFoldersType foldersType = foldersTypeParameter.Value;
                // The folder field is needed only for field-driven folders.
                foldersFieldParameter.Enabled = foldersType == KmlFoldersType.FieldDriven;
            }
            
            // Parameters altitude options 
            if (!altitudeTypeParameter.GpParameter.HasBeenValidated)
            {
                // Altitude.
                KmlAltitudeType altitudeMode = altitudeTypeParameter.Value;                
                // Exactly one of the constant value and the altitude field is enabled, and only
                // for ConstantValue or FieldDriven; for any other altitude type both are disabled.
                altitudeValueParameter.Enabled = altitudeMode == KmlAltitudeType.ConstantValue;
                altitudeFieldParameter.Enabled = altitudeMode == KmlAltitudeType.FieldDriven;                   
            }

            // Parameters input option
            if (!boundariesTypeParameter.GpParameter.HasBeenValidated)
            {
                var inputType = boundariesTypeParameter.Value;
                // Looks the parameters up again by name, which returns the same objects as
                // extentParameter and featuresParameter; only the input matching the boundary type
                // stays enabled.
                parameters[extentParameter.Name].Enabled = inputType == KmlExtractionBoundariesType.ByExtent;
                parameters[featuresParameter.Name].Enabled = inputType == KmlExtractionBoundariesType.ByFeatures;
            }

            // Time options
            KmlTimeType timeType = timeTypeParameter.Value;
            // BeginField enables only the start field and BeginEndField enables both; any other
            // time type disables both.
            startTimeFieldParameter.Enabled = timeType == KmlTimeType.BeginEndField || timeType == KmlTimeType.BeginField;
            endTimeFieldParameter.Enabled = timeType == KmlTimeType.BeginEndField;
        }

        /// <summary>
        /// Collects the layers and option values, works out the export area, builds the settings,
        /// records statistics and runs the exporter. The exporter is always disposed, even when
        /// export throws.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var outputParameterBase0 = (XtFileParameter)parameters["out_kml_file"];

            var altitudeTypeParameter = (XtEnumValueParameter<KmlAltitudeType>)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_MODE];

            var altitudeValueParameter =
                (XtDoubleValueParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_VALUE];                            

            var unitsParameter =
               (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["units_type"];

            var modeParameter =
                (XtEnumValueParameter<KmlAltitudeModeType>)parameters["mode_type"];

            var altitudeFieldParameter =
            (XtFieldParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_FIELD];

            var boundariesTypeParameter = (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["extraction_area"];
                     
            var labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters["label_by"];

            var labelFieldParameter = (XtFieldParameter)parameters[XtExport2KmlSingleTool.IN_LABEL_FIELD];

            var labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters["point_location"];

            var foldersTypeParameter =
                (XtEnumValueParameter<KmlFoldersType>)parameters[StringLookup.Decrypt("", 58192)];

            var  foldersFieldParameter =
                (XtFieldParameter)parameters[XtExport2KmlSingleTool.IN_FOLDER_FIELD];

            var startTimeFieldParameter =
                (XtFieldParameter)parameters["time_start"];

            var extrudeParameter = (XtEnumValueParameter<KmlExtrudeType>)parameters["extrude_type"];

            var timeTypeParameter =
                (XtEnumValueParameter<KmlTimeType>)parameters[XtExport2KmlSingleTool.IN_TIME_MODE];
            int dataSourceCount = 0;

            var endTimeFieldParameter =
                (XtFieldParameter)parameters["time_end"];

            var imageFormatParameter =
                (XtEnumValueParameter<KmlImageType>)parameters[XtExport2KmlSingleTool.IN_IMAGE_FORMAT];

            var extractionAreaType = boundariesTypeParameter.Value;

            var altitudeMode = altitudeTypeParameter.Value;

            var altitudeUnits = unitsParameter.Value;

            var mode = modeParameter.Value;

            var labelByType = labelByParameter.Value;

            // A disabled folders parameter, such as with several inputs, counts as None whatever
            // value it still holds.
            var foldersType = foldersTypeParameter.Enabled ? foldersTypeParameter.Value : KmlFoldersType.None;

            var extrudeType = extrudeParameter.Value;

            var layerNames = new List<ILayer>();

            XtMultipleLayerParameter data = (XtMultipleLayerParameter)parameters[XtExport2KmlSingleTool.IN_FEATURES];
            // Keeps only data sources whose element wraps an ILayer, so layerNames may hold fewer
            // entries than DataSourcesCount.
            for (; dataSourceCount < data.DataSourcesCount; dataSourceCount++)
            {
                var selectedLayer = data[dataSourceCount].DataElement as IXtLayer;
                if (selectedLayer != null &&
                    (selectedLayer.OriginalObject as ILayer) != null)
                    layerNames.Add(selectedLayer.OriginalObject as ILayer);

            }

            // An explicit extent, or the union of mask features, when the boundary type asks for
            // one.
            var selectedScreenArea = ConstructBoundaries(parameters);

            if (selectedScreenArea == null)
            {
                // Without a boundary, it falls back to the union of the layers' areas of interest,
                // skipping nulls. This also runs for the None type, while UseBound stays false in
                // that case.
                selectedScreenArea = GeometryUtils.Union(layerNames.Select(x => x.AreaOfInterest).Where(x => x != null), null);
            }

            bool useSelectedObjects = false;

            // Selected features are used only when the environment allows selections and the input
            // has some selected.
            if (data.CanUseSelectedObjects(gpEnvManager))
            {
                useSelectedObjects = data.HasSelectedObjects;
            }

            // Only feature layers are inspected, so raster inputs never make this true.
            bool hasNonPointLayers = data.Layers.Select(x => x.OriginalObject).OfType<IFeatureLayer>().Any(fl => !IsPoint(fl.GetShapeType()));

            // LabelingType is Active only for FieldDriven labels. Folders by field also need a
            // non-empty field name. A null altitude value becomes 0. Any unit other than Meters
            // maps to feet. Absolute and RelativeToGround map directly and any other mode to
            // RelativeToSeaLevel. Extrude is set only for Absolute. Label points are added only
            // when labeling is on and a non-point feature layer exists.
            var exportSettings = new KmlExportSettings
            {
                InputPath = outputParameterBase0.FullName,
                CommonOptions = new KmlCommonOptions
                    {
                        UseAltitude = altitudeMode != KmlAltitudeType.None,
                        CreateLabels = labelByType != KmlLabelByType.None,
                        LabelingType = labelByType != KmlLabelByType.FieldDriven ? ActivationState.Inactive : ActivationState.Active,
                        CreateFoldersByField = foldersType == KmlFoldersType.FieldDriven && !String.IsNullOrEmpty(foldersFieldParameter.SelectedFieldName),
                        UseBound = extractionAreaType != KmlExtractionBoundariesType.None,
                        BySelection = useSelectedObjects,
                        LabelField = labelFieldParameter.SelectedFieldName,
                        ClassField = foldersFieldParameter.SelectedFieldName,
                        ImageFormat = imageFormatParameter.Value == KmlImageType.Jpg ? KmlImgFormat.Jpeg : KmlImgFormat.Png
                    },
                AltitudeOptions = new KmlAltitudeOptions
                {
                    AltitudeType = altitudeMode,
                    AltitudeField = altitudeFieldParameter.SelectedFieldName,
                    AltitudeValue = altitudeValueParameter.Value.HasValue ? altitudeValueParameter.Value.GetValueOrDefault() : 0,
                    AltitudeUnits = altitudeUnits == KmlAltitudeUnitsType.Meters ? ExtrudeAltUnits.Meters : ExtrudeAltUnits.Feets,
                    AltitudeMode = mode == KmlAltitudeModeType.Absolute ? ExtrudeAltMode.Absolute : mode == KmlAltitudeModeType.RelativeToGround ? ExtrudeAltMode.RelativeToGround : ExtrudeAltMode.RelativeToSeaLevel,
                    Extrude = extrudeType == KmlExtrudeType.Absolute
                },
                LabelPointOptions = new KmlLabelPointOptions
                    {
                        Add = (labelByType != KmlLabelByType.None && hasNonPointLayers),
                        Hide = true,
                        Location = labelPointLocationParameter.Value
                    },
                TimeOptions = new KmlTimeOptions
                    {
                        Type = timeTypeParameter.Value,
                        StartTimeField = startTimeFieldParameter.SelectedFieldName,
                        EndTimeField = endTimeFieldParameter.SelectedFieldName
                    }
            };

            // Records the chosen output and options under the tool name for usage statistics;
            // extrude is stored as a boolean below rather than as an enum value.
            ParameterStatistics.WriteFileOutput(outputParameterBase0, Name);
            ParameterStatistics.WriteEnumValue(labelByParameter, Name, StatisticsPropertyType.Labeling);
            ParameterStatistics.WriteEnumValue(labelPointLocationParameter, Name, StatisticsPropertyType.LabelPointsLocation);
            ParameterStatistics.WriteEnumValue(foldersTypeParameter, Name, StatisticsPropertyType.Folders);
            ParameterStatistics.WriteEnumValue(boundariesTypeParameter, Name, StatisticsPropertyType.Boundaries);
            ParameterStatistics.WriteEnumValue(altitudeTypeParameter, Name, StatisticsPropertyType.Altitude);
            ParameterStatistics.WriteEnumValue(modeParameter, Name, StatisticsPropertyType.AltitudeMode);
            ParameterStatistics.WriteEnumValue(unitsParameter, Name, StatisticsPropertyType.AltitudeUnits);
            ParameterStatistics.WriteEnumValue(unitsParameter, Name, StatisticsPropertyType.AltitudeUnits);

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.Extrude, extrudeType == KmlExtrudeType.Absolute);
            ParameterStatistics.WriteEnumValue(timeTypeParameter, Name, StatisticsPropertyType.Time);
            ParameterStatistics.WriteEnumValue(imageFormatParameter, Name, StatisticsPropertyType.RasterFormat);


            var xpt = new LayerExporter(exportSettings, selectedScreenArea, layerNames.ToArray(), IntPtr.Zero);

            try
            {
                string outFileName;
                // A failed layer validation only adds a warning, with the text returned in
                // outFileName, and the export still runs.
                if (!xpt.ValidateLayers(out outFileName))
                {
                    if (gpMessages != null)
                        gpMessages.AddWarning(outFileName);
                }

                // Passes the cancel tracker when there is one, null otherwise.
                xpt.Execute(tracker != null ? tracker.TrackCancel : null);

            }
            finally
            {
                ((IDisposable)xpt).Dispose();
            }
        }

        /// <summary>
        /// Runs per-parameter checks by name and, when not called from the GP tool, marks the
        /// parameter as validated. That flag is what the guarded blocks in UpdateParameters test.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
                                                                 XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case XtExport2KmlSingleTool.IN_FEATURES:
                    {
                        // Per-layer errors need a collection result keyed by data source path; any
                        // other result type leaves the switch at once and also skips the
                        // no-records warning.
                        var resultEx = result as IXtCollectionValidationResult<string>;
                        if (resultEx == null)
                        {
                            break;
                        }
                        var layerParameter = (XtMultipleLayerParameter)parameters[XtExport2KmlSingleTool.IN_FEATURES];
                        for (int i = 0; i < layerParameter.DataSourcesCount; i++)
                        {
                            IXtSingleDataSource currentDataSource = layerParameter[i];

                            // Feature and annotation layers both provide an original object; the
                            // annotation layer is used only when the feature layer cast gives
                            // nothing.
                            var curFeatureLayer = currentDataSource.DataElement as XtFeatureLayer;
                            var curAnnoLayer = currentDataSource.DataElement as XtAnnotationLayer;
                            var inObject = curFeatureLayer != null ? curFeatureLayer.OriginalObject : null;
                            if (inObject == null)
                                inObject = curAnnoLayer != null ? curAnnoLayer.OriginalObject : null;

                            IFeatureLayer fl;
                            if ((fl = inObject as IFeatureLayer) != null)
                            {
                                IFeatureClass featureClass = fl.FeatureClass;
                                // Dimension feature classes shown through a geo feature layer are
                                // rejected.
                                if (fl is IGeoFeatureLayer && featureClass.FeatureType == esriFeatureType.esriFTDimension)
                                {
                                    resultEx[currentDataSource.DataSourcePath]
                                    .AddError(Resources.ResourceString38,
                                              XtErrorType.Unknown);
                                }

                                // A missing or unknown spatial reference is an error, since the
                                // layer cannot be placed in KML coordinates.
                                if (((IGeoDataset)fl).SpatialReference.IsNullOrUnknown())
                                {
                                    resultEx[currentDataSource.DataSourcePath].AddError(Resources.LocalizedString212,
                                                                XtErrorType.Unknown);
                                }
                            }

                            else
                            {
                                // Entries without a feature layer are checked as raster layers,
                                // with the same spatial reference rule.
                                XtRasterLayer rasterLayer = currentDataSource.DataElement as XtRasterLayer;
                                var fileRasterLayer = rasterLayer != null ? rasterLayer.OriginalObject : null;
                                IRasterLayer inputRasterLayer;
                                if ((inputRasterLayer = fileRasterLayer as IRasterLayer) != null)
                                {
                                    if (((IGeoDataset)inputRasterLayer).SpatialReference.IsNullOrUnknown())
                                    {
                                        resultEx[currentDataSource.DataSourcePath].AddError(Resources.LocalizedString212,
                                                                    XtErrorType.Unknown);
                                    }
                                }
                            }
                        }
                        // Also warns when the chosen inputs hold no records.
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtMultipleDataSourceParameter);
                        break;
                    }
                case XtExport2KmlSingleTool.IN_OUT_KML_FILE:
                    {
                        IXtFileParameter p = (param as IXtFileParameter);

                        // Checks the output name length and, outside the GP tool, reports an
                        // existing output according to the runner's overwrite setting.
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, p);

                        if (!invokedFromGpTool)
                            XtParameterValidator.NotifyIfDatasetExists(result, p,
                                                                       XtSingleton<GpToolRunner>.
                                                                           Instance.OverwriteOutput);
                    }
                    break;
                case XtExport2KmlSingleTool.IN_ALTITUDE_VALUE:
                    // The value is checked only in ConstantValue mode. A null value compares as
                    // not less than 0, so an empty value adds no error here.
                    if (((XtEnumValueParameter<KmlAltitudeType>)parameters[KmlConstants.IN_ALTITUDE_MODE]).Value == KmlAltitudeType.ConstantValue)
                    {
                        var altitudeValue = (param as XtDoubleValueParameter).Value;
                        if (altitudeValue < 0)
                        {
                            // The minimum 0 is passed into the localized message.
                            result.AddError(string.Format(Resources.ResourceString45, 0), XtErrorType.Unknown);
                        }
                    }
                    break;
                case XtExport2KmlSingleTool.IN_LABEL_POINT_LOCATION:
                    {
                        var labelByType = (XtEnumValueParameter<KmlLabelByType>)parameters[XtExport2KmlSingleTool.IN_LABEL_BY];
                        var features = (XtMultipleLayerParameter)parameters[XtExport2KmlSingleTool.IN_FEATURES];
                        // A label point location is required when labels are on, the value is
                        // empty and at least one input feature layer has point geometry.
                        var anyPoints = features.Layers.OfType<XtFeatureLayer>().Any(x => x.GeometryType == XtGeometryType.Point);

                        if (labelByType.Value != KmlLabelByType.None && anyPoints && param.IsEmpty)
                        {
                            result.AddError(Resources.ResourceString50, XtErrorType.Unknown);
                        }
                    }
                    break;
                case KmlConstants.IN_MASK_FEATURES:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;               
            }


            // Sets the flag only once and never clears it here.
            if (!invokedFromGpTool && param.GpParameter.HasBeenValidated == false)
                param.GpParameter.HasBeenValidated = true;

            return result;
        }

        /// <summary>
        /// Copies the current option values into the customizable properties after the base state
        /// is saved. A null altitude value is stored as 0, and extrude is stored as true only for
        /// Absolute.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var ImgFormatParameter = (XtEnumValueParameter<KmlImageType>)parameters[XtExport2KmlSingleTool.IN_IMAGE_FORMAT];
            ImageFormat = ImgFormatParameter.Value;

            var labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters[XtExport2KmlSingleTool.IN_LABEL_BY];
            LabelBy = labelByParameter.Value;

            var labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters[XtExport2KmlSingleTool.IN_LABEL_POINT_LOCATION];
            LabelPointLocation = labelPointLocationParameter.Value;

            var foldersTypeParameter = (XtEnumValueParameter<KmlFoldersType>)parameters[StringLookup.Decrypt("", 58192)];
            FoldersType = foldersTypeParameter.Value;

            var boundariesTypeParameter =
                (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["extraction_area"];
            ExtractionBoundariesType = boundariesTypeParameter.Value;

            var altitudeMode = (XtEnumValueParameter<KmlAltitudeType>)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_MODE];
            Altitude = altitudeMode.Value;

            var altitudeValueParameter =
                (XtDoubleValueParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_VALUE];
            AltitudeValue = altitudeValueParameter.Value.HasValue ? altitudeValueParameter.Value.GetValueOrDefault() : 0;

            var unitsParameter =
                (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["units_type"];
            AltitudeUnits = unitsParameter.Value;

            var modeParameter =
                (XtEnumValueParameter<KmlAltitudeModeType>)parameters["mode_type"];
            AltitudeMode = modeParameter.Value;

            var extrudeParameter = (XtEnumValueParameter<KmlExtrudeType>)parameters["extrude_type"];
            Extrude = extrudeParameter.Value == KmlExtrudeType.Absolute ? true : false;

            var timeTypeParameter =
                (XtEnumValueParameter<KmlTimeType>)parameters[XtExport2KmlSingleTool.IN_TIME_MODE];
            TimeType = timeTypeParameter.Value;
        }

        /// <summary>
        /// Restores option values from the customizable properties after the base state is loaded;
        /// extrude false becomes RelativeToGround.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var ImageFormatParameter = (XtEnumValueParameter<KmlImageType>)parameters[XtExport2KmlSingleTool.IN_IMAGE_FORMAT];
            ImageFormatParameter.Value = ImageFormat;

            var labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters[XtExport2KmlSingleTool.IN_LABEL_BY];
            labelByParameter.Value = LabelBy;

            var labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters[XtExport2KmlSingleTool.IN_LABEL_POINT_LOCATION];
            labelPointLocationParameter.Value = LabelPointLocation;

            var foldersTypeParameter = (XtEnumValueParameter<KmlFoldersType>)parameters[StringLookup.Decrypt("", 58192)];
            foldersTypeParameter.Value = FoldersType;

            var boundariesTypeParameter =
                (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["extraction_area"];
            boundariesTypeParameter.Value = ExtractionBoundariesType;

            var altitudeMode = (XtEnumValueParameter<KmlAltitudeType>)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_MODE];
            altitudeMode.Value = Altitude;

            var altitudeValueParameter =
                (XtDoubleValueParameter)parameters[XtExport2KmlSingleTool.IN_ALTITUDE_VALUE];
            altitudeValueParameter.Value = AltitudeValue;

            var unitsParameter =
                (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["units_type"];
            unitsParameter.Value = AltitudeUnits;

            var modeParameter =
                (XtEnumValueParameter<KmlAltitudeModeType>)parameters["mode_type"];
            modeParameter.Value = AltitudeMode;

            var extrudeParameter = (XtEnumValueParameter<KmlExtrudeType>)parameters["extrude_type"];
            extrudeParameter.Value = Extrude ? KmlExtrudeType.Absolute : KmlExtrudeType.RelativeToGround ;

            var timeTypeParameter =
                (XtEnumValueParameter<KmlTimeType>)parameters[XtExport2KmlSingleTool.IN_TIME_MODE];
            timeTypeParameter.Value = TimeType;
        }

        /// <summary>
        /// Rebuilds the enum choices, either all values minus excludeConstants or all values, and
        /// passes the current value to ReInitialize. For example, folders with exclude true keep
        /// every KmlFoldersType member except FieldDriven.
        /// </summary>
        private static void ProcessEnumValueParameters<TEnum>(IXtParameters parameters, string optionsParameterName,
                                             IEnumerable<TEnum> excludeConstants, bool exclude) where TEnum : struct
        {
            var options = (XtEnumValueParameter<TEnum>)parameters[optionsParameterName];

            var newConstants = (exclude
                                    ? Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Except(excludeConstants)
                                    : Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToArray()).ToArray();

            options.ReInitialize(newConstants, options.Value);
        }

        /// <summary>
        /// True when any input feature layer wraps an object that is not an IGeoFeatureLayer.
        /// </summary>
        public bool IsInputSpecial(IXtParameters parameters)
        {
            var data = (XtMultipleLayerParameter)parameters[XtExport2KmlSingleTool.IN_FEATURES];
            return data.Layers.OfType<XtFeatureLayer>()
                       .Any(x => x.OriginalObject is IGeoFeatureLayer == false);
        }

        /// <summary>
        /// For such inputs, every parameter except input, output, extraction area, extent and image
        /// format is disabled; otherwise every parameter is enabled again.
        /// </summary>
        private void SetParametersEnabled(IXtParameters parameters)
        {
            if(IsInputSpecial(parameters))
            {
                foreach (IXtParameter parameter in parameters)
                {
                    switch (parameter.Name)
                    {
                        case XtExport2KmlSingleTool.IN_FEATURES:
                        case XtExport2KmlSingleTool.IN_OUT_KML_FILE:
                        case "extraction_area":
                        case KmlConstants.IN_EXTENT:
                        case XtExport2KmlSingleTool.IN_IMAGE_FORMAT:
                            break;
                        default:
                            parameter.Enabled = false;
                            break;
                    }
                }
            }
            else
            {
                foreach (var parameter in parameters)
                {
                    parameter.Enabled = true;
                }
            }          
        }

        /// <summary>
        /// Returns null for None and for unknown types. ByExtent yields null when the extent's
        /// AoRef is not an IEnvelope. ByFeatures yields the union of the mask features, and Execute
        /// then uses its own fallback when the result is null.
        /// </summary>
        private static IGeometry ConstructBoundaries(IXtParameters parameters)
        {
            switch (((XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["extraction_area"]).Value)
            {
                case KmlExtractionBoundariesType.None:
                    return null;
                case KmlExtractionBoundariesType.ByExtent:
                    return ((XtExtentParameter)parameters[XtExport2KmlSingleTool.IN_EXTENT]).AoRef as IEnvelope;
                case KmlExtractionBoundariesType.ByFeatures:
                    return GetBoundariesByFeatures(((XtFeatureLayerParameter)parameters[KmlConstants.IN_MASK_FEATURES]));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Throws on a null parameter and returns null when it has no feature layer. Otherwise it
        /// uses the selected mask features when selections are allowed and present, or all features
        /// otherwise. Each non-empty shape is simplified and the shapes are unioned into one
        /// polygon in the mask layer's spatial reference. ConstructBoundaries does not pass
        /// gpEnvManager, so it stays null there.
        /// </summary>
        private static IGeometry GetBoundariesByFeatures(XtFeatureLayerParameter maskLayerParameter, XtGpEnvManager gpEnvManager = null)
        {
            IGeometryCollection geometryCollection;
            IGeometry maskGeometry;
            ICursor cursor;

            if (maskLayerParameter == null)
            {
                throw new ArgumentNullException("maskLayerParameter");
            }

            IFeatureLayer maskFeatureLayer = maskLayerParameter.FeatureLayer;
            {
                if (maskFeatureLayer == null)
                {
                    return null;
                }

                ISelectionSet selectionSet = (maskLayerParameter.CanUseSelectedObjects(gpEnvManager) &&
                                              maskLayerParameter.HasSelectedObjects)
                                                 ? maskFeatureLayer.GetSelectionSet()
                                                 : null;

                geometryCollection = new GeometryBagClass();
                maskGeometry = new PolygonClass { SpatialReference = ((IGeoDataset)maskFeatureLayer).SpatialReference };

                cursor = null;
                IFeatureCursor selectedFeatures = null;
                try
                {
                    if (selectionSet != null)
                    {
                        // Both searches pass true, which asks for a recycling cursor that reuses
                        // one feature object for each row.
                        selectionSet.Search(null, true, out cursor);
                        selectedFeatures = cursor as IFeatureCursor;
                    }
                    else
                    {
                        selectedFeatures = maskFeatureLayer.FeatureClass.Search(null, true);
                    }

                    IFeature feature;
                    while ((feature = selectedFeatures.NextFeature()) != null)
                    {
                        // ShapeCopy is needed because the recycling cursor reuses the feature; the
                        // bag must hold an independent geometry per feature.
                        IGeometry geometry = feature.ShapeCopy;

                        if (!geometry.IsNullOrEmpty())
                        {
                            // Simplifying each shape first gives the union topologically correct
                            // input.
                            geometry.Simplify();
                            object missing = Type.Missing;
                            geometryCollection.AddGeometry(geometry, ref missing, ref missing);
                        }
                    }

                    ((ITopologicalOperator)maskGeometry).ConstructUnion(geometryCollection as IEnumGeometry);
                }
                finally
                {
                    // Clean up
                    if (cursor != null)
                        Marshal.ReleaseComObject(cursor);
                    if (selectedFeatures != null)
                        Marshal.ReleaseComObject(selectedFeatures);
                }

                return maskGeometry;
            }
        }

        /// <summary>
        /// Multipoints count as points for all the label and altitude decisions above.
        /// </summary>
        private static bool IsPoint(esriGeometryType geometryType)
        {
            return geometryType == esriGeometryType.esriGeometryPoint ||
                   geometryType == esriGeometryType.esriGeometryMultipoint;
        }

        #endregion

        #region Custom parameters

        /// <summary>
        /// Defaults for the options saved and restored by the state methods; JPG is the default
        /// raster image format.
        /// </summary>
        [XtCustomizableProperty(KmlImageType.Jpg)]
        public KmlImageType ImageFormat { get; set; }

        [XtCustomizableProperty(KmlLabelByType.None)]
        public KmlLabelByType LabelBy { get; set; }

        [XtCustomizableProperty(KmlLabelPointLocation.PolygonCentroid)]
        public KmlLabelPointLocation LabelPointLocation { get; set; }

        [XtCustomizableProperty(KmlFoldersType.None)]
        public KmlFoldersType FoldersType { get; set; }

        [XtCustomizableProperty(KmlExtractionBoundariesType.None)]
        public KmlExtractionBoundariesType ExtractionBoundariesType { get; set; }

        [XtCustomizableProperty(KmlAltitudeType.None)]
        public KmlAltitudeType Altitude { get; set; }

        /// <summary>
        /// Default constant altitude is 2000, with a customization minimum of 0 that matches the
        /// validation rule.
        /// </summary>
        [XtCustomizableProperty(2000d, Min = 0d)]
        public double AltitudeValue { get; set; }

        /// <summary>
        /// True restores the extrude parameter to Absolute; false restores it to RelativeToGround.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool Extrude { get; set; }

        [XtCustomizableProperty(KmlAltitudeModeType.RelativeToGround)]
        public KmlAltitudeModeType AltitudeMode { get; set; }
        /// <summary>
        /// Meters is the default; any other unit maps to feet during export.
        /// </summary>
        [XtCustomizableProperty(KmlAltitudeUnitsType.Meters)]
        public KmlAltitudeUnitsType AltitudeUnits { get; set; }

        /// <summary>
        /// With no time mode by default, both time field pickers start disabled.
        /// </summary>
        [XtCustomizableProperty(KmlTimeType.None)]
        public KmlTimeType TimeType { get; set; }

        #endregion
    }
}
