/*
 * Exports a single feature or raster layer to a KML file. ConstructParameters builds the named
 * parameter set, and every other method looks parameters up by those same string keys, so a key
 * must be renamed everywhere at once. UpdateParameters narrows the enum choices and enables or
 * disables dependent inputs to fit the chosen layer. ValidateParameterInternal checks one
 * parameter at a time. Execute turns the values into KmlExportSettings plus an optional clipping
 * geometry and runs a LayerExporter. SaveParametersState and LoadParametersState copy the option
 * values to and from the customizable properties, which keeps them between sessions.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;
using BriteTra.Executors.Kml.ExportToKml;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Registers the tool in the Components group of the customization framework but keeps it
    /// hidden from the list.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtExport2KmlSingleTool : XtBaseTool
    {
        #region ToolName

        public const string ToolNameToGenerateDefaultPath = "ExportToKML";

        #endregion

        #region Constructors

        public XtExport2KmlSingleTool() :
            base("Export To KML", Properties.Resources.LocalizedText253)
        { }

        #endregion

        #region CanBeExecutedInBackground

        /// <summary>
        /// Holds the result passed to ValidateParameterInternal so the private Validate* helpers
        /// can add errors to it. It is only valid during and after that call.
        /// </summary>
        private IXtValidationResult _validationResult;
        /// <summary>
        /// Starts as true and keeps its value between calls, so any branch below that does not
        /// assign it returns whatever the previous call stored.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Background execution is refused while an edit session is open, and also when the input
        /// data lives in a personal geodatabase workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // An open edit session forces false before any layer inspection, whatever the
                // input.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // This cast, and every member access below, sits inside the try block, so a
                // missing or unexpected input parameter or layer falls through to the empty catch
                // instead of throwing.
                XtFeatureLayerAndRasterDatasetParameter fl = (XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"];

                // For a feature layer the workspace is reached through the feature class cast to
                // IDataset, and the result is the negation of the personal geodatabase test.
                if (fl.Layer.LayerType == XtLayerType.FeatureLayer)
                    _canBeExecutedInBackground = !((fl.Layer.OriginalObject as ESRI.ArcGIS.Carto.IFeatureLayer).FeatureClass as ESRI.ArcGIS.Geodatabase.IDataset).Workspace.IsPersonalGdbWorkspace();
                else if (fl.Layer.LayerType == XtLayerType.RasterLayer)
                {
                    // A raster with no workspace leaves the stored value unchanged. For example,
                    // after an earlier call stored false, such a raster also gets false.
                    var ws = ((fl.RasterDataset) as IDataset).Workspace;
                    if (ws != null)
                        _canBeExecutedInBackground = !ws.IsPersonalGdbWorkspace();
                }
            }
            catch { }

            // In the code shown the field is never set to null, so this returns the last stored
            // flag.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        #endregion

        #region ConstructParameters

        /// <summary>
        /// Creates all twenty parameters, sets their filters, defaults and dependencies on the
        /// input layer, and returns them in the order they appear in the collection. The image
        /// format parameter is created early but added last.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtFeatureLayerAndRasterDatasetParameter inputParameter = new XtFeatureLayerAndRasterDatasetParameter(Name, "InputData");
            // The output is a required outgoing file with a .kml extension. It depends on the
            // input so a default output path can be generated from it.
            var outputParameter = new XtFileParameter(Name, "Layer", XtParameterType.Required, XtParameterDirection.Out)
            {
                AppendAllFilesFilter = true,
                DesiredExtension = ".kml"
            };
            outputParameter.AddFilter(Properties.Resources.ResourceString40, ALC.KmlFileExtensions);
            outputParameter.AddDependency(inputParameter, true);

            // The image format only applies to the way rasters are written. Execute maps Jpeg to
            // JPEG and any other value to PNG.
            var imageTypeParameter = new XtEnumValueParameter<KmlImageType>(Name, "ImageFormat", XtParameterType.Optional);
            imageTypeParameter.AddDependency(inputParameter, false);

            var labelByParameter = new XtEnumValueParameter<KmlLabelByType>(Name, "LabelBy", XtParameterType.Required);
            labelByParameter.AddDependency(inputParameter, false);

            var labelFieldParameter = new XtFieldParameter(Name, "LabelField", XtParameterType.Optional);
            labelFieldParameter.AddDependency(inputParameter, false);

            var labelPointLocationParameter = new XtEnumValueParameter<KmlLabelPointLocation>(Name, "LabelPointLocation", XtParameterType.Optional);

            var foldersTypeParameter = new XtEnumValueParameter<KmlFoldersType>(Name, "FoldersType", XtParameterType.Required);

            var foldersFieldParameter = new XtFieldParameter(Name, "FoldersField", XtParameterType.Optional);
            foldersFieldParameter.AddDependency(inputParameter, false);

            var boundariesParameter = new XtEnumValueParameter<KmlExtractionBoundariesType>(Name, "Boundaries", XtParameterType.Required);

            var extentBoundariesParameter = new XtExtentParameter(Name, "Extent", XtParameterType.Optional);

            var featureLayerBoundariesParameter = new XtFeatureLayerParameter(Name, "Mask", XtParameterType.Optional)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon
            };

            var extrudeByParameter = new XtEnumValueParameter<KmlAltitudeType>(Name, "ExtrudeBy", XtParameterType.Required);
            extrudeByParameter.AddDependency(inputParameter, false);

            // The extrude field only offers numeric field types, because its value is used as an
            // altitude.
            var extrudeFieldParameter = new XtFieldParameter(Name, "ExtrudeField", XtParameterType.Optional);
            // Every XtFieldType value is tested with IsNumeric, so the filter follows
            // FieldTypeHelper and not a fixed list.
            IEnumerable<XtFieldType> numericFieldTypes = Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>().Where(t => IsNumeric(t));
            foreach (var ft in numericFieldTypes)
            {
                extrudeFieldParameter.AddFilter(ft);
            }
            extrudeFieldParameter.AddDependency(inputParameter, false);

            // The minimum of 0 matches the check in ValidateParameterInternal, which rejects
            // negative constant extrude values.
            var extrudeValueParameter = new XtDoubleValueParameter(Name, "ExtrudeValue", XtParameterType.Optional) { Minimum = 0 };

            // Defaults to relative-to-ground altitude, which matches the AltitudeMode property
            // default.
            var altitudeModeParameter = new XtEnumValueParameter<KmlAltitudeModeType>(Name, "AltitudeMode", XtParameterType.Optional)
            {
                Value = KmlAltitudeModeType.Ground_Relative
            };

            var altitudeUnitsParameter = new XtEnumValueParameter<KmlAltitudeUnitsType>(Name, "AltitudeUnits", XtParameterType.Optional);

            var extrudeParameter = new XtEnumValueParameter<KmlExtrudeType>(Name, "Extrude", XtParameterType.Optional);

            var timeTypeParameter = new XtEnumValueParameter<KmlTimeType>(Name, "TimeType", XtParameterType.Optional);

            var timeStartFieldParameter = new XtFieldParameter(Name, "TimeStartField", XtParameterType.Optional);
            // Label and folder fields share one filter of simple field types whose values can be
            // shown as text. The loop adds each type to both parameters.
            IEnumerable<XtFieldType> convertibleFieldTypes = Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>().Where(t => IsConvertibleToString(t));
            foreach (var ft in convertibleFieldTypes)
            {
                labelFieldParameter.AddFilter(ft);
                foldersFieldParameter.AddFilter(ft);
            }
            // Time start and end fields accept only Date fields. They depend on both the input and
            // the time type, so they refresh when either changes.
            timeStartFieldParameter.AddFilter(XtFieldType.Date);
            timeStartFieldParameter.AddDependency(inputParameter, false);
            timeStartFieldParameter.AddDependency(timeTypeParameter, false);

            var timeEndFieldParameter = new XtFieldParameter(Name, "TimeEndField", XtParameterType.Optional);
            timeEndFieldParameter.AddFilter(XtFieldType.Date);
            timeEndFieldParameter.AddDependency(inputParameter, false);
            timeEndFieldParameter.AddDependency(timeTypeParameter, false);

            // The order here is the order in which the parameters are listed.
            var parameters = new XtParameters
                                 {
                                     inputParameter,
                                     outputParameter,
                                     labelByParameter,
                                     labelFieldParameter,
                                     labelPointLocationParameter,
                                     foldersTypeParameter,
                                     foldersFieldParameter,
                                     boundariesParameter,
                                     extentBoundariesParameter,
                                     featureLayerBoundariesParameter,
                                     extrudeByParameter,
                                     extrudeFieldParameter,
                                     extrudeValueParameter,
                                     altitudeModeParameter,
                                     altitudeUnitsParameter,
                                     extrudeParameter,
                                     timeTypeParameter,
                                     timeStartFieldParameter,
                                     timeEndFieldParameter,
                                     imageTypeParameter
                                 };

            return parameters;
        }

        #endregion

        #region UpdateParameters

        /// <summary>
        /// Runs after the base update. It first fills default values and the enabled state for
        /// special input, then restricts the ExtrudeBy, FoldersType, LabelBy and TimeType choices
        /// to the input, and last enables each dependent field only for the option that uses it.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerAndRasterDatasetParameter inputDataParameter = (XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"];
            var inputLayer = inputDataParameter.Layer;
            var labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters["LabelBy"];
            var timeTypeParameter = (XtEnumValueParameter<KmlTimeType>)parameters["TimeType"];
            IXtParameter timeStartFieldParameter = parameters["TimeStartField"];
            IXtParameter timeEndFieldParameter = parameters["TimeEndField"];
            XtFileParameter outputPathParameter = (XtFileParameter)parameters["Layer"];

            #region Constructing defaults
            // Generates a default output path from the input layer when the output is not yet set.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, "Layer", outputPathParameter, inputDataParameter, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(parameters["Layer"], XtDatasetType.ShapeFile);
            // This runs before the enabling logic below. Every later Enabled assignment overrides
            // what it set for the same parameter.
            SetParametersEnabled(parameters);
            #endregion Constructing defaults

            // True only when a layer is chosen and it is not a feature layer, such as a raster. An
            // empty input counts as feature input here.
            bool nonFeatureInput = (!inputDataParameter.IsEmpty && !(inputLayer is IXtFeatureLayer));

            var altitudes = new List<KmlAltitudeType>();

            // FromMap is removed when a layer is chosen whose feature class does not report Z
            // values. A raster has no feature class, so the null chain also removes it.
            if (!inputDataParameter.IsEmpty && (inputDataParameter.AoRef as ESRI.ArcGIS.Carto.IFeatureLayer)?.FeatureClass?.GetHasZ() != true)
                altitudes.Add(KmlAltitudeType.FromMap);
            // Field-based altitude needs attribute fields, so it is dropped for non-feature input.
            // A raster therefore loses both FromMap and Field, while a feature layer with Z values
            // keeps every choice.
            if (nonFeatureInput)
                altitudes.Add(KmlAltitudeType.Field);

            // The exclusion is applied only when at least one value was collected. ExtrudeField is
            // enabled only while ExtrudeBy equals Field.
            ProcessEnumValueParameters<KmlAltitudeType>(parameters, "ExtrudeBy", "ExtrudeField", altitudes, KmlAltitudeType.Field, altitudes.Any());

            // For non-feature input, folder grouping by field is removed. FoldersField is enabled
            // only when ByField is selected.
            ProcessEnumValueParameters<KmlFoldersType>(parameters, "FoldersType", "FoldersField", new[] { KmlFoldersType.ByField }, KmlFoldersType.ByField, nonFeatureInput);

            // For non-feature input, labelling by Name is removed. LabelField is enabled only
            // while LabelBy is Name.
            ProcessEnumValueParameters<KmlLabelByType>(parameters, "LabelBy", "LabelField", new[] { KmlLabelByType.Name }, KmlLabelByType.Name, nonFeatureInput);

            // Non-feature input is limited to None and Extrude time types. Feature input gets
            // every KmlTimeType value.
            var timeTypes = nonFeatureInput ? new[] { KmlTimeType.None, KmlTimeType.Extrude } : Enum.GetValues(typeof(KmlTimeType)).Cast<KmlTimeType>().ToArray();
            timeTypeParameter.ReInitialize(timeTypes, timeTypeParameter.Value);

            // The value is read after ReInitialize, so the enabling below follows the value the
            // parameter holds after re-initialization.
            var timeType = timeTypeParameter.Value;

            // TimeStamp needs only a start field, while TimeSpan needs both a start and an end
            // field. Any other type disables both.
            timeStartFieldParameter.Enabled = timeType == KmlTimeType.TimeStamp || timeType == KmlTimeType.TimeSpan;
            timeEndFieldParameter.Enabled = timeType == KmlTimeType.TimeSpan;

            var extrudeType = ((XtEnumValueParameter<KmlAltitudeType>)parameters["ExtrudeBy"]).Value;
            // The constant extrude value is only editable when ExtrudeBy is Constant.
            parameters["ExtrudeValue"].Enabled = extrudeType == KmlAltitudeType.Constant;

            var boundariesType = ((XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["Boundaries"]).Value;
            // Extent and Mask are mutually exclusive. Each is enabled only for its own boundaries
            // type, and both are disabled for None.
            parameters["Extent"].Enabled = boundariesType == KmlExtractionBoundariesType.Extent;
            parameters["Mask"].Enabled = boundariesType == KmlExtractionBoundariesType.OtherLayer;

            var inputFeatureLayer = inputLayer as XtFeatureLayer;
            // Label point placement only matters when labels are created for a feature layer whose
            // geometry is neither Point nor Multipoint.
            parameters["LabelPointLocation"].Enabled = labelByParameter.Value != KmlLabelByType.None &&
                                                      inputFeatureLayer != null &&
                                                      !IsPoint(inputFeatureLayer.GeometryType.ToEsriGeometryType());
        }

        #endregion

        #region Execute

        /// <summary>
        /// Reads every parameter, builds the export settings and the clipping geometry, records
        /// usage statistics, and then runs the exporter on the single input layer.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
        {
            XtFileParameter outputPathParameter = (XtFileParameter)parameters["Layer"];
            XtEnumValueParameter<KmlAltitudeType> extrudeTypeEnum = (XtEnumValueParameter<KmlAltitudeType>)parameters["ExtrudeBy"];
            KmlAltitudeType extrudeType = extrudeTypeEnum.Value;
            XtFieldParameter extrudeFieldParameter = (XtFieldParameter)parameters["ExtrudeField"];
            XtDoubleValueParameter extrudeValueParameter = (XtDoubleValueParameter)parameters["ExtrudeValue"];
            XtEnumValueParameter<KmlAltitudeUnitsType> extrusionUnitsEnum = (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["AltitudeUnits"];
            KmlAltitudeUnitsType trusionUnits = extrusionUnitsEnum.Value;
            XtEnumValueParameter<KmlAltitudeModeType> extrusionModeEnum = (XtEnumValueParameter<KmlAltitudeModeType>)parameters["AltitudeMode"];
            KmlAltitudeModeType trusionMode = extrusionModeEnum.Value;
            XtEnumValueParameter<KmlLabelByType> labelByEnum = (XtEnumValueParameter<KmlLabelByType>)parameters["LabelBy"];
            KmlLabelByType labelBy = labelByEnum.Value;
            XtFieldParameter labelFieldParameter = (XtFieldParameter)parameters["LabelField"];
            XtEnumValueParameter<KmlLabelPointLocation> labelPointLocation = (XtEnumValueParameter<KmlLabelPointLocation>)parameters["LabelPointLocation"];
            XtEnumValueParameter<KmlFoldersType> foldersTypeEnum = (XtEnumValueParameter<KmlFoldersType>)parameters["FoldersType"];
            XtFieldParameter folderFieldParameter = (XtFieldParameter)parameters["FoldersField"];
            XtEnumValueParameter<KmlExtractionBoundariesType> boundariesEnum = (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["Boundaries"];
            KmlExtractionBoundariesType boundariesType = boundariesEnum.Value;
            XtFeatureLayerAndRasterDatasetParameter sourceParameter = (XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"];
            XtEnumValueParameter<KmlTimeType> timeTypeEnum = (XtEnumValueParameter<KmlTimeType>)parameters["TimeType"];
            XtFieldParameter startFieldEnum = (XtFieldParameter)parameters["TimeStartField"];
            XtFieldParameter endFieldEnum = (XtFieldParameter)parameters["TimeEndField"];
            XtEnumValueParameter<KmlImageType> WntImageTypeEnum = (XtEnumValueParameter<KmlImageType>)parameters["ImageFormat"];
            KmlImageType wantedImageType = WntImageTypeEnum.Value;
            KmlExtrudeType WntExtrudeByEnum = ((XtEnumValueParameter<KmlExtrudeType>)parameters["Extrude"]).Value;

            // The input is taken as an ArcObjects layer. A feature layer also yields the
            // IFeatureLayer below, while a raster leaves that null.
            var source = sourceParameter.AoRef as ESRI.ArcGIS.Carto.ILayer;

            var shapefileParameter = source as ESRI.ArcGIS.Carto.IFeatureLayer;

            // When no boundary geometry is built, the layer's own area of interest is used. This
            // happens for None, for an unknown type, or when the mask has no feature layer.
            ESRI.ArcGIS.Geometry.IGeometry boundaries = constructBoundaries(parameters) ?? source.AreaOfInterest;

            // Label points are added only for labelled, non-point feature layers, and are always
            // marked hidden. For example, a labelled polygon layer gets them, while a point layer
            // or a raster does not.
            KmlLabelPointOptions kpo = new KmlLabelPointOptions
            {
                Add = labelBy != KmlLabelByType.None && shapefileParameter != null && !IsPoint(shapefileParameter.GetShapeType()),
                Hide = true,
                Location = labelPointLocation.Value
            };

            // The selection is used only when the environment allows it and the layer actually has
            // selected objects. Otherwise every object is exported.
            bool bySelection = sourceParameter.CanUseSelectedObjects(gpEnvManager) && sourceParameter.HasSelectedObjects;
            // Folders by field are turned on by whether a folder field name is set, not by the
            // FoldersType value.
            var options = new KmlCommonOptions
            {
                UseAltitude = extrudeType != KmlAltitudeType.None,
                CreateLabels = labelBy != KmlLabelByType.None,
                LabelingType = labelBy == KmlLabelByType.Name ? ActivationState.Name : ActivationState.Label,
                CreateFoldersByField = !String.IsNullOrEmpty(folderFieldParameter.SelectedFieldName),
                UseBound = boundariesType != KmlExtractionBoundariesType.None,
                BySelection = bySelection,
                LabelField = labelFieldParameter.SelectedFieldName,
                ClassField = folderFieldParameter.SelectedFieldName,
                ImageFormat = wantedImageType == KmlImageType.Jpeg ? Configs.KmlImgFormat.Jpeg : Configs.KmlImgFormat.Png
            };

            // A missing constant altitude becomes 0.0. Units other than Meters map to Feet, and
            // modes other than Ground_Absolute or Ground_Relative map to None.
            var altitudeOptions = new KmlAltitudeOptions
            {
                AltitudeType = extrudeType,
                AltitudeField = extrudeFieldParameter.SelectedFieldName,
                AltitudeValue = extrudeValueParameter.Value ?? 0.0d,
                AltitudeUnits = trusionUnits == KmlAltitudeUnitsType.Meters ? Configs.ExtrudeAltUnits.Meters : Configs.ExtrudeAltUnits.Feet,
                AltitudeMode = trusionMode == KmlAltitudeModeType.Ground_Absolute ? Configs.ExtrudeAltMode.Absolute :
                (trusionMode == KmlAltitudeModeType.Ground_Relative ? Configs.ExtrudeAltMode.Relative : Configs.ExtrudeAltMode.None),
                Extrude = WntExtrudeByEnum == KmlExtrudeType.Yes
            };

            var timeOptions = new KmlTimeOptions
            {
                Type = timeTypeEnum.Value,
                StartTimeField = startFieldEnum.SelectedFieldName,
                EndTimeField = endFieldEnum.SelectedFieldName
            };

            // InputPath receives the output file path chosen in the Layer parameter.
            var exportSettings = new KmlExportSettings
            {
                InputPath = outputPathParameter.FullName,
                CommonOptions = options,
                AltitudeOptions = altitudeOptions,
                LabelPointOptions = kpo,
                TimeOptions = timeOptions
            };

            // Statistics are written before the export starts, so they are recorded even if the
            // export later throws.
            ParameterStatistics.WriteFeatureLayerOrRasterInput(sourceParameter, Name);
            ParameterStatistics.WriteFeatureLayerOrRasterCount(sourceParameter, Name, bySelection);
            ParameterStatistics.WriteFileOutput(outputPathParameter, Name);
            ParameterStatistics.WriteEnumValue<KmlLabelByType>(labelByEnum, Name, StatisticsPropertyType.Labeling);
            ParameterStatistics.WriteEnumValue<KmlLabelPointLocation>(labelPointLocation, Name, StatisticsPropertyType.LabelPointsLocation);
            ParameterStatistics.WriteEnumValue<KmlFoldersType>(foldersTypeEnum, Name, StatisticsPropertyType.Folders);
            ParameterStatistics.WriteEnumValue<KmlExtractionBoundariesType>(boundariesEnum, Name, StatisticsPropertyType.Boundaries);
            ParameterStatistics.WriteEnumValue<KmlAltitudeType>(extrudeTypeEnum, Name, StatisticsPropertyType.Altitude);
            ParameterStatistics.WriteEnumValue<KmlAltitudeModeType>(extrusionModeEnum, Name, StatisticsPropertyType.AltitudeMode);
            ParameterStatistics.WriteEnumValue<KmlAltitudeUnitsType>(extrusionUnitsEnum, Name, StatisticsPropertyType.AltitudeUnits);
            // Extrude is stored directly as a boolean, because it has no enum writer like the
            // other options.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.Extrude, WntExtrudeByEnum == KmlExtrudeType.Yes);
            ParameterStatistics.WriteEnumValue<KmlTimeType>(timeTypeEnum, Name, StatisticsPropertyType.Time);
            ParameterStatistics.WriteEnumValue<KmlImageType>(WntImageTypeEnum, Name, StatisticsPropertyType.RasterFormat);

            // The exporter gets the settings, the clipping geometry, a one-element layer array and
            // a zero handle. It is disposed in the finally block.
            var commonTool = new LayerExporter(exportSettings, boundaries, new[] { source }, IntPtr.Zero);
            try
            {
                string errorMessage;
                // A failed layer validation does not stop the export: the message becomes a
                // warning, or is dropped when there is no message sink.
                if (!commonTool.ValidateLayers(out errorMessage))
                {
                    if (gpMessages != null)
                        gpMessages.AddWarning(errorMessage);
                }

                // Without a tracker, a null cancel tracker is passed on.
                commonTool.Execute(tracker?.TrackCancel);
            }
            finally
            {
                ((IDisposable)commonTool)?.Dispose();
            }
        }

        #endregion

        #region Dialogs-related logic

        /// <summary>
        /// Stores the result so the private helpers can report into it, then applies checks chosen
        /// by the name of the parameter being validated. Other names pass through unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            _validationResult = result;

            switch (param.Name)
            {
                case "InputData":
                    var inputData = (XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"];
                    // An empty input is not checked here, so only a chosen layer is validated.
                    if (!inputData.IsEmpty)
                        ValidateInputData(inputData.AoRef);
                    break;
                case "Layer":
                    var outputFileParameter = param as IXtFileParameter;
                    // The name-length check always runs. The existence notice is skipped when the
                    // call comes from a geoprocessing tool.
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFileParameter);

                    if (invokedFromGpTool) break;

                    // Whether an existing output counts as a problem depends on the runner's
                    // OverwriteOutput setting.
                    XtParameterValidator.NotifyIfDatasetExists( result, outputFileParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput );
                    break;
                case "ExtrudeValue":
                    {
                        // The value is only checked while ExtrudeBy is Constant, the only case
                        // where it is enabled.
                        if (((XtEnumValueParameter<KmlAltitudeType>)parameters["ExtrudeBy"]).Value != KmlAltitudeType.Constant)
                            break;

                        double extrudeValue = 0;

                        // A null value compares as false, so it adds no error. For example, -5
                        // adds the error, while 0 is accepted because the limit is inclusive.
                        if (((XtDoubleValueParameter)param).Value < extrudeValue)
                            result.AddError(string.Format(Properties.Resources.ResourceString45, extrudeValue), XtErrorType.SoldeVikError);
                    }
                    break;
                case "LabelPointLocation":
                    {
                        var labelBy = ((XtEnumValueParameter<KmlLabelByType>)parameters["LabelBy"]).Value;
                        var inputFeatureParameter = ((XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"]).Layer as XtFeatureLayer;
                        // A location is required only when labels are created for a feature layer.
                        // Here only Point geometry is exempt, so a Multipoint layer still needs a
                        // value.
                        if ( labelBy == KmlLabelByType.None ||
                            inputFeatureParameter == null || 
                            (inputFeatureParameter as XtFeatureLayer)?.GeometryType == XtGeometryType.Point)
                            break;

                        if (param.IsEmpty)
                        {
                            result.AddError(Properties.Resources.ResourceString50, XtErrorType.SoldeVikError);
                        }
                        break;
                    }
                case "Mask":
                    // For the mask layer, only a warning is added when it has no records.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;                
                default: break;
            }

            return result;
        }

        /// <summary>
        /// Sends feature layers and raster layers to their own checks. Any other object adds an
        /// error.
        /// </summary>
        private void ValidateInputData(object originalObject)
        {
            ESRI.ArcGIS.Carto.IFeatureLayer featureLayer;
            ESRI.ArcGIS.Carto.IRasterLayer rasterLayer;
            if ((featureLayer = originalObject as ESRI.ArcGIS.Carto.IFeatureLayer) != null)
                ValidateFeatureLayer(featureLayer);
            else if ((rasterLayer = originalObject as ESRI.ArcGIS.Carto.IRasterLayer) != null)
                ValidateRasterLayer(rasterLayer);
            else
                _validationResult.AddError(Properties.Resources.LocalizedString122, XtErrorType.SoldeVikError);
        }

        /// <summary>
        /// A feature layer gets the spatial reference check and then the dimension check, both
        /// reporting into _validationResult.
        /// </summary>
        private void ValidateFeatureLayer(ESRI.ArcGIS.Carto.IFeatureLayer featureLayer)
        {
            ValidateSpatialReference(featureLayer);
            WarnIfDimensionType(featureLayer);
        }

        private void ValidateRasterLayer(ESRI.ArcGIS.Carto.IRasterLayer rasterLayer)
        {
            ValidateSpatialReference(rasterLayer);
        }

        /// <summary>
        /// Layers that do not implement IGeoDataset are skipped. For the rest, a null or unknown
        /// spatial reference is an error.
        /// </summary>
        private void ValidateSpatialReference(ESRI.ArcGIS.Carto.ILayer layer)
        {
            ESRI.ArcGIS.Geodatabase.IGeoDataset dataset = layer as ESRI.ArcGIS.Geodatabase.IGeoDataset;
            if (dataset == null)
                return;
            if (dataset.SpatialReference.IsNullOrUnknown())
                _validationResult.AddError(Properties.Resources.LocalizedString212, XtErrorType.SoldeVikError);
        }

        /// <summary>
        /// Adds an error, not a warning, when a geo feature layer's feature class is a dimension
        /// feature class. Other feature layers are not checked.
        /// </summary>
        private void WarnIfDimensionType(ESRI.ArcGIS.Carto.IFeatureLayer featureLayer)
        {
            IFeatureClass featureClass = featureLayer.FeatureClass;
            if (featureLayer is ESRI.ArcGIS.Carto.IGeoFeatureLayer)
            {
                if (featureClass.FeatureType == esriFeatureType.esriFTDimension)
                    _validationResult.AddError(Properties.Resources.ResourceString38, XtErrorType.SoldeVikError);
            }
        }

        #endregion

        #region Properties

        #region ImageFormat

        /// <summary>
        /// The customizable properties below hold option defaults between sessions.
        /// SaveParametersState and LoadParametersState copy them to and from the parameters.
        /// </summary>
        [XtCustomizableProperty(KmlImageType.Jpeg)]
        public KmlImageType ImageFormat { get; set; }

        #endregion ImageFormat

        #region LabelBy and LabelField

        [XtCustomizableProperty(KmlLabelByType.None)]
        public KmlLabelByType LabelBy { get; set; }

        #endregion

        #region LabelPointLocation

        [XtCustomizableProperty(KmlLabelPointLocation.TopRight)]
        public KmlLabelPointLocation LabelPointLocation { get; set; }

        #endregion

        #region LabelType and SchemaField

        [XtCustomizableProperty(KmlFoldersType.Single)]
        public KmlFoldersType FoldersType { get; set; }

        #endregion

        #region ExtractionBoundariesType

        [XtCustomizableProperty(KmlExtractionBoundariesType.None)]
        public KmlExtractionBoundariesType ExtractionBoundariesType { get; set; }

        #endregion

        #region ExtrudeBy and ExtrudeField

        [XtCustomizableProperty(KmlAltitudeType.None)]
        public KmlAltitudeType ExtrudeBy { get; set; }

        #endregion

        #region ExtrudeValue

        /// <summary>
        /// Default constant extrude value of 2000, with a minimum of 0 to match the ExtrudeValue
        /// parameter.
        /// </summary>
        [XtCustomizableProperty(2000.0d, Min = 0.0d)]
        public double ExtrudeValue { get; set; }

        #endregion

        #region ExtrudeType

        /// <summary>
        /// Stores the Extrude parameter as a boolean: Yes maps to true, and any other value maps to
        /// false.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool Use3DView { get; set; }

        #endregion

        #region ExtrudeModeType

        [XtCustomizableProperty(KmlAltitudeModeType.Ground_Relative)]
        public KmlAltitudeModeType AltitudeMode { get; set; }

        #endregion

        #region ExtrudeUnits

        [XtCustomizableProperty(KmlAltitudeUnitsType.Meters)]
        public KmlAltitudeUnitsType AltitudeUnits { get; set; }

        #endregion

        #region TimeType and TimeFiled

        [XtCustomizableProperty(KmlTimeType.None)]
        public KmlTimeType TimeType { get; set; }

        #endregion

        #endregion Properties

        #region Private Members

        #region consructBoudaries

        /// <summary>
        /// Turns the Boundaries choice into a clipping geometry. It returns null for None and for
        /// unknown values, which makes Execute fall back to the layer's area of interest.
        /// </summary>
        private static ESRI.ArcGIS.Geometry.IGeometry constructBoundaries(IXtParameters parameters)
        {
            switch (((XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["Boundaries"]).Value)
            {
                case KmlExtractionBoundariesType.None:
                    return null;
                case KmlExtractionBoundariesType.Extent:
                    // Null is returned when the extent's object is not an IGeometry.
                    return ((XtExtentParameter)parameters["Extent"]).AoRef as ESRI.ArcGIS.Geometry.IGeometry;
                case KmlExtractionBoundariesType.OtherLayer:
                    return getBoundariesByFeatures((XtFeatureLayerParameter)parameters["Mask"]);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unions the polygon shapes of the mask layer into one polygon in the layer's spatial
        /// reference. It uses only the selected features when selection may be used and some exist,
        /// and otherwise every feature.
        /// </summary>
        private static ESRI.ArcGIS.Geometry.IGeometry getBoundariesByFeatures(
            XtFeatureLayerParameter maskLayerParameter, XtGpEnvManager gpEnvManager = null)
        {
            // A null parameter throws, while a parameter with no feature layer returns null so the
            // caller can fall back.
            if (maskLayerParameter == null)
                throw new ArgumentNullException("maskLayerParameter");

            var layer = maskLayerParameter.FeatureLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
            if (layer == null)
                return null;

            // The only call passes no environment manager, so CanUseSelectedObjects receives null
            // here.
            var selection = !maskLayerParameter.CanUseSelectedObjects(gpEnvManager) || !maskLayerParameter.HasSelectedObjects
                                ? null
                                : layer.GetSelectionSet();
            
            ICursor cursor = null;
            IFeatureCursor featureCursor = null;
            try
            {
                if (selection != null)
                {
                    // A recycling cursor is used in both branches, so each feature object may be
                    // reused. ShapeCopy below gives each geometry its own copy before it is stored
                    // in the bag.
                    selection.Search(null, true, out cursor);
                    featureCursor = (IFeatureCursor) cursor;
                }
                else
                {
                    featureCursor = layer.FeatureClass.Search(null, true);
                }

                var bag
                                    = new ESRI.ArcGIS.Geometry.GeometryBagClass();

                var constructedBoundaries = new ESRI.ArcGIS.Geometry.PolygonClass();
                // The union result takes the mask layer's spatial reference.
                constructedBoundaries.SpatialReference = ((IGeoDataset) layer).SpatialReference;

                IFeature feature;
                ESRI.ArcGIS.Geometry.IGeometry shapeCopy;
                while ((feature = featureCursor.NextFeature()) != null)
                {
                    shapeCopy = feature.ShapeCopy;
                    // Null or empty shapes are skipped. The rest are simplified before the union
                    // so they are valid topology input.
                    if (!shapeCopy.IsNullOrEmpty())
                    {
                        shapeCopy.Simplify();
                        bag.AddGeometry(shapeCopy, Type.Missing, Type.Missing);
                    }
                }

                // ConstructUnion merges every collected polygon in one call, through the bag's
                // IEnumGeometry interface.
                constructedBoundaries.ConstructUnion(bag as ESRI.ArcGIS.Geometry.IEnumGeometry);

                return constructedBoundaries;
            }
            finally
            {
                // The COM cursors are released in finally, so they are freed on the return and on
                // any exception.
                if (cursor != null)
                    Marshal.ReleaseComObject(cursor);
                if (featureCursor != null)
                    Marshal.ReleaseComObject(featureCursor);
            }
        }

        #endregion consructBoudaries

        #region ProcessUnitOptions

        /// <summary>
        /// Offers every TEnum value, minus excludeConstants when exclude is true, then enables the
        /// field parameter only while the option equals fieldConstant. For example, with exclude
        /// false every value stays and the field follows the current selection.
        /// </summary>
        public static void ProcessEnumValueParameters<TEnum>(IXtParameters parameters, string optionsParameterName,
             string fieldParameterName, IEnumerable<TEnum> excludeConstants, TEnum fieldConstant, bool exclude) where TEnum : struct
        {
            var optionsParameter = (XtEnumValueParameter<TEnum>)parameters[optionsParameterName];
            IXtParameter fieldParameter = parameters[fieldParameterName];

            // Except also drops duplicate values, though enum values from GetValues are already
            // distinct.
            TEnum[] availableValues = exclude ? Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Except(excludeConstants).ToArray() : Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToArray();

            // The current value is passed back in so a valid selection can be kept after the list
            // changes.
            optionsParameter.ReInitialize(availableValues, optionsParameter.Value);
            fieldParameter.Enabled = optionsParameter.Value.Equals(fieldConstant);            
        }

        #endregion

        /// <summary>
        /// Used as the filter for label and folder fields. The Xt field type is converted to the
        /// ESRI type before the simple-field test.
        /// </summary>
        public static bool IsConvertibleToString(XtFieldType fieldType)
        {
            return FieldTypeHelper.IsSimpleField(fieldType.ToEsriFieldType());
        }

        /// <summary>
        /// Used as the filter for the extrude field, with the same conversion before the numeric
        /// test.
        /// </summary>
        public static bool IsNumeric(XtFieldType fieldType)
        {
            return FieldTypeHelper.IsNumericField(fieldType.ToEsriFieldType());
        }

        /// <summary>
        /// Both Point and Multipoint count as point geometry. Such layers need no separate label
        /// points.
        /// </summary>
        private static bool IsPoint(ESRI.ArcGIS.Geometry.esriGeometryType geometryType)
        {
            return geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint ||
                   geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryMultipoint;
        }
        #endregion Private Members

        /// <summary>
        /// After the base save, copies each option parameter into its customizable property. A null
        /// extrude value is stored as 0.0.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            //Options
            XtEnumValueParameter<KmlImageType> imageType = (XtEnumValueParameter<KmlImageType>)parameters["ImageFormat"];
            ImageFormat = (KmlImageType)imageType.Value;

            XtEnumValueParameter<KmlLabelByType> labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters["LabelBy"];
            LabelBy = (KmlLabelByType)labelByParameter.Value;

            XtEnumValueParameter<KmlLabelPointLocation> labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters["LabelPointLocation"];
            LabelPointLocation = (KmlLabelPointLocation)labelPointLocationParameter.Value;

            XtEnumValueParameter<KmlFoldersType> foldersTypeParameter = (XtEnumValueParameter<KmlFoldersType>)parameters["FoldersType"];
            FoldersType = (KmlFoldersType)foldersTypeParameter.Value;

            XtEnumValueParameter<KmlExtractionBoundariesType> boundaryTypeParameter = (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["Boundaries"];
            ExtractionBoundariesType = (KmlExtractionBoundariesType)boundaryTypeParameter.Value;

            XtDoubleValueParameter extrudeValueParameter = (XtDoubleValueParameter)parameters["ExtrudeValue"];
            var wntValue = extrudeValueParameter.Value;
            // A null value becomes 0.0 because the property is a non-nullable double.
            ExtrudeValue = (wntValue.HasValue) ? wntValue.Value : 0.0;

            XtEnumValueParameter<KmlAltitudeType> extrudeTypeParameter = (XtEnumValueParameter<KmlAltitudeType>)parameters["ExtrudeBy"];
            ExtrudeBy = (KmlAltitudeType)extrudeTypeParameter.Value;

            XtEnumValueParameter<KmlExtrudeType> extrudeByParameter = (XtEnumValueParameter<KmlExtrudeType>)parameters["Extrude"];
            // Use3DView is true only when the Extrude parameter is Yes.
            Use3DView = extrudeByParameter.Value == KmlExtrudeType.Yes;

            XtEnumValueParameter<KmlAltitudeModeType> extrudeModeParameter = (XtEnumValueParameter<KmlAltitudeModeType>)parameters["AltitudeMode"];
            AltitudeMode = (KmlAltitudeModeType)extrudeModeParameter.Value;

            XtEnumValueParameter<KmlAltitudeUnitsType> extrudeUnitsParameter = (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["AltitudeUnits"];
            AltitudeUnits = (KmlAltitudeUnitsType)extrudeUnitsParameter.Value;

            XtEnumValueParameter<KmlTimeType> timeTypeParameter = (XtEnumValueParameter<KmlTimeType>)parameters["TimeType"];
            TimeType = (KmlTimeType)timeTypeParameter.Value;
        }

        /// <summary>
        /// The reverse of SaveParametersState: after the base load, copies each stored property
        /// into its parameter.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            //Options
            XtEnumValueParameter<KmlImageType> imageType = (XtEnumValueParameter<KmlImageType>)parameters["ImageFormat"];
            imageType.Value = (KmlImageType)ImageFormat;

            XtEnumValueParameter<KmlLabelByType> labelByParameter = (XtEnumValueParameter<KmlLabelByType>)parameters["LabelBy"];
            labelByParameter.Value = (KmlLabelByType)LabelBy;

            XtEnumValueParameter<KmlLabelPointLocation> labelPointLocationParameter = (XtEnumValueParameter<KmlLabelPointLocation>)parameters["LabelPointLocation"];
            labelPointLocationParameter.Value = (KmlLabelPointLocation)LabelPointLocation;

            XtEnumValueParameter<KmlFoldersType> foldersTypeParameter = (XtEnumValueParameter<KmlFoldersType>)parameters["FoldersType"];
            foldersTypeParameter.Value = (KmlFoldersType)FoldersType;

            XtEnumValueParameter<KmlExtractionBoundariesType> boundaryTypeParameter = (XtEnumValueParameter<KmlExtractionBoundariesType>)parameters["Boundaries"];
            boundaryTypeParameter.Value = (KmlExtractionBoundariesType)ExtractionBoundariesType;

            XtDoubleValueParameter extrudeValueParameter = (XtDoubleValueParameter)parameters["ExtrudeValue"];
            extrudeValueParameter.Value = new double?(ExtrudeValue);

            XtEnumValueParameter<KmlAltitudeType> wntExtrudeTypeParameter = (XtEnumValueParameter<KmlAltitudeType>)parameters["ExtrudeBy"];
            wntExtrudeTypeParameter.Value = (KmlAltitudeType)ExtrudeBy;

            XtEnumValueParameter<KmlExtrudeType> wntExtrudeByParameter = (XtEnumValueParameter<KmlExtrudeType>)parameters["Extrude"];
            // The boolean is written back as Yes or No, so any other stored enum value cannot be
            // restored.
            wntExtrudeByParameter.Value = Use3DView ? KmlExtrudeType.Yes : KmlExtrudeType.No;

            XtEnumValueParameter<KmlAltitudeModeType> wntExtrudeModeParameter = (XtEnumValueParameter<KmlAltitudeModeType>)parameters["AltitudeMode"];
            wntExtrudeModeParameter.Value = (KmlAltitudeModeType)AltitudeMode;

            XtEnumValueParameter<KmlAltitudeUnitsType> wntExtrudeUnitsParameter = (XtEnumValueParameter<KmlAltitudeUnitsType>)parameters["AltitudeUnits"];
            wntExtrudeUnitsParameter.Value = (KmlAltitudeUnitsType)AltitudeUnits;

            XtEnumValueParameter<KmlTimeType> wntTimeTypeParameter = (XtEnumValueParameter<KmlTimeType>)parameters["TimeType"];
            wntTimeTypeParameter.Value = (KmlTimeType)TimeType;
        }

        /// <summary>
        /// True when a layer is chosen that is a feature layer but not an IGeoFeatureLayer.
        /// Rasters, empty input and geo feature layers all give false.
        /// </summary>
        public bool IsInputSpecial(IXtParameters parameters)
        {
            XtFeatureLayerAndRasterDatasetParameter inputDataParameter = (XtFeatureLayerAndRasterDatasetParameter)parameters["InputData"];

            var shapefileParameter = inputDataParameter != null ? inputDataParameter.AoRef as ESRI.ArcGIS.Carto.IFeatureLayer : null;

            // The IsEmpty test reads inputDataParameter directly, so a missing InputData parameter
            // would throw here despite the null check above.
            if (!inputDataParameter.IsEmpty && shapefileParameter != null && !(shapefileParameter is ESRI.ArcGIS.Carto.IGeoFeatureLayer))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For special input, disables every parameter except the five listed ones, which keep
        /// their state. For any other input, enables all parameters. Later steps in
        /// UpdateParameters may then change individual parameters.
        /// </summary>
        private void SetParametersEnabled(IXtParameters parameters)
        {
            // NOTICE: Don't need to disable output and input...
            bool enableAll = !IsInputSpecial(parameters);
            if (!enableAll)
            {
                foreach (IXtParameter param in parameters)
                {
                    switch (param.Name)
                    {
                        // These five parameters keep their current Enabled state for special
                        // input. They cover the input, the output, the boundaries type, the extent
                        // and the image format.
                        case "InputData":
                        case "Layer":
                        case "Boundaries":
                        case "Extent":
                        case "ImageFormat":
                            break;
                        default:
                            param.Enabled = enableAll;
                            break;
                    }
                }
            }
            else
            {
                foreach (IXtParameter param in parameters)
                {
                    // Re-enables every parameter so a choice disabled for an earlier special input
                    // becomes usable again.
                    param.Enabled = enableAll;
                }
            }
        }
    }
}
