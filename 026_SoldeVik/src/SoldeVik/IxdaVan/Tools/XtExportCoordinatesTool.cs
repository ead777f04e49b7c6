/*
 * Exports the coordinates of points taken from input features (centroids, vertices, part, ring or
 * label points, depending on geometry) to a text file, optionally with attribute fields.
 * ConstructParameters builds the input layer, output file, X/Y/Z selection, point category, output
 * coordinate system, angular format and extra-field parameters, and wires their dependencies.
 * UpdateParameters then narrows the point categories, angular formats and coordinate field types
 * to fit the input geometry and output coordinate system, and ValidateParameterInternal checks
 * each parameter. Execute first checks the license state, then gathers the parameter values into
 * an ExportCoordinatesParameters object for ExportCoordinatesExecutor and writes usage statistics
 * afterwards. LoadParametersState and SaveParametersState copy settings between the parameters and
 * the customizable properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;

using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.Licensing;
using ObriNo.Licensing.Core;
using BriteTra.Executors;
using SoldeVik.IxdaVan.Tools.AddXYZ;
using ESRI.ArcGIS.Geometry;
using System.IO;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Defines the X Tools Pro tool to export the coordinates (x, y, and z) of feature vertices to a
    /// text file.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components,
        IsHidden = true)]
    internal sealed class XtExportCoordinatesTool : XtBaseTool
    {
        /// <summary>
        /// Default output column names for the X, Y and Z values, used until a saved field name
        /// replaces them.
        /// </summary>
        private const string XDefaultFieldName = "X";
        
        private const string YDefaultFieldName = "Y";
        
        private const string ZDefaultFieldName = "Z";

        /// <summary>
        /// Source of the coordinates parameter's descriptions in ConstructParameters; each entry
        /// becomes a hard-specified double field with its default name.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, string> DefaultFieldNames =
            new Dictionary<CoordinateParameter, string>
            {
                { CoordinateParameter.X, XDefaultFieldName },
                { CoordinateParameter.Y, YDefaultFieldName },
                { CoordinateParameter.Z, ZDefaultFieldName }
            };
        
        /// <summary>
        /// Field types used while coordinates are written as plain numbers, that is when the
        /// effective angular format is XyConvertMode.None; UpdateFieldsParameter picks either this
        /// map or StringFieldTypes.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, esriFieldType> DoubleFieldTypes =
            new Dictionary<CoordinateParameter, esriFieldType>
            {
                { CoordinateParameter.X, esriFieldType.esriFieldTypeDouble },
                { CoordinateParameter.Y, esriFieldType.esriFieldTypeDouble },
                { CoordinateParameter.Z, esriFieldType.esriFieldTypeDouble }
            };

        /// <summary>
        /// Point categories offered for each input geometry type. ESRIGeometryNull stands for an
        /// empty input and lists every category, so nothing is narrowed before a layer is chosen; a
        /// geometry type missing from this map gets only Vertices through GetPointLocations.
        /// </summary>
        private static readonly Dictionary<XtGeometryType, ExportPointCategory[]> PointLocations =
            new Dictionary<XtGeometryType, ExportPointCategory[]>
            {
                {
                    XtGeometryType.ESRIGeometryPoint,
                    new[] { ExportPointCategory.Centroids }
                },
                {
                    XtGeometryType.ESRIGeometryLine,
                    new [] { ExportPointCategory.Centroids, ExportPointCategory.Vertices }
                },
                {
                    XtGeometryType.ESRIGeometryPolygon,
                    new [] { ExportPointCategory.Centroids, ExportPointCategory.Parts,
                             ExportPointCategory.Exteriors, ExportPointCategory.Holes,
                             ExportPointCategory.Vertices, ExportPointCategory.LabelPoints }
                },
                {
                    XtGeometryType.ESRIGeometryMultiPatch,
                    new [] { ExportPointCategory.Centroids, ExportPointCategory.Vertices,
                             ExportPointCategory.Rings }
                },
                {
                    XtGeometryType.ESRIGeometryNull,
                    new [] { ExportPointCategory.Centroids, ExportPointCategory.Vertices,
                             ExportPointCategory.LabelPoints, ExportPointCategory.Parts,
                             ExportPointCategory.Exteriors, ExportPointCategory.Holes,
                             ExportPointCategory.Rings }
                },
            };

        /// <summary>
        /// Field types used when an angular format is in effect: X and Y switch to string fields
        /// while Z keeps the double type, so only the horizontal values change type.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, esriFieldType> StringFieldTypes =
            new Dictionary<CoordinateParameter, esriFieldType>
            {
                { CoordinateParameter.X, esriFieldType.esriFieldTypeString },
                { CoordinateParameter.Y, esriFieldType.esriFieldTypeString },
                { CoordinateParameter.Z, esriFieldType.esriFieldTypeDouble }
            };

        /// <summary>
        /// Initializes a new instance of the <see cref="XtExportCoordinatesTool"/> class.
        /// </summary>
        public XtExportCoordinatesTool()
            : base("Export Coordinates", Resources.LocalizedText253) { }

        /// <summary>
        /// Persisted tool settings: LoadParametersState copies them into the parameters and
        /// SaveParametersState reads them back, so the values carry from one save to the next load.
        /// </summary>
        [XtCustomizableProperty]
        public ExportPointCategory SourcePointCategory { get; set; }
        
        /// <summary>
        /// Saved X coordinate choice, holding whether to export X (Add) and its column name
        /// (FieldName); the Y and Z configs below work the same way.
        /// </summary>
        [XtCustomizableProperty]
        public XtAddXYZTool.XCoordConfig XCoordField { get; set; }
        
        /// <summary>
        /// Saved angular format, restored into the angular_units_format parameter.
        /// </summary>
        [XtCustomizableProperty]
        public XyConvertMode XYCoordFormat { get; set; }
        
        [XtCustomizableProperty]
        public XtAddXYZTool.YCoordConfig YCoordField { get; set; }
        
        [XtCustomizableProperty]
        public XtAddXYZTool.ZCoordConfig ZCoordField { get; set; }

        /// <inheritdoc />
        public override IXtParameters ConstructParameters()
        {
            // The input accepts point, line, polygon and multipatch layers; apart from
            // ESRIGeometryNull, these are also the keys of PointLocations.
            XtFeatureLayerParameter inputFeaturesParam =
                new XtFeatureLayerParameter(Name, "in_features",
                    XtParameterType.Required, XtParameterDirection.Input)
                {
                    SupportedGeometryTypes = XtGeometryType.ESRIGeometryPoint |
                                             XtGeometryType.ESRIGeometryLine |
                                             XtGeometryType.ESRIGeometryPolygon |
                                             XtGeometryType.ESRIGeometryMultiPatch
                };
            // Output defaults to a .txt file; UpdateParameters also applies the text-table
            // extension on every refresh.
            XtFileParameter outFileParam =
                new XtFileParameter(Name, "out_file", XtParameterType.Required,
                    XtParameterDirection.Output)
                {
                    AppendAllFilesFilter = true,
                    DesiredExtension = "txt"
                };
            // Depends on the input layer, whose value UpdateParameters passes to
            // GenerateDefaultOutputValue when it derives the default output.
            outFileParam.AddDependency(inputFeaturesParam);
            outFileParam.AddFilter(Resources.ResourceText28, "txt");
            outFileParam.AddFilter(Resources.ResourceText24, "txt");
            outFileParam.AddDependency(inputFeaturesParam);
            
            // Builds one description per coordinate from DefaultFieldNames, each a hard-specified
            // double field with its enum display name; the last argument selects X, Y and Z by
            // default. UpdateFieldsParameter later rewrites the field types and the available
            // keys.
            XtParametersParameter<CoordinateParameter> coordinatesParam =
                new XtParametersParameter<CoordinateParameter>(Name, Resources.axme,
                    XtParameterType.Required, DefaultFieldNames.ToDictionary(
                        kv => kv.Key, kv => new XtParameterDescription
                        {
                            Description = ReflectionUtils.GetEnumDescription(kv.Key),
                            DisplayName = ReflectionUtils.GetEnumDisplayName(kv.Key),
                            DefaultFieldName = kv.Value,
                            FieldType = XtFieldType.Double,
                            IsFieldTypeHardSpecified = true,
                            ShowDescriptions = false
                        }),
                    new[] { CoordinateParameter.X, CoordinateParameter.Y, CoordinateParameter.Z });
            // Depends on the input layer because Z is dropped from the available keys for inputs
            // without Z values and for multipatches.
            coordinatesParam.AddDependency(inputFeaturesParam);
            
            // Point category choice; UpdatePointTypeParameter replaces its allowed values with the
            // PointLocations entry for the input geometry.
            XtEnumValueParameter<ExportPointCategory> sourcePtCatParam =
                new XtEnumValueParameter<ExportPointCategory>(Name, Resources.aqbj,
                    XtParameterType.Required, XtParameterDirection.Input, null);
            sourcePtCatParam.AddDependency(inputFeaturesParam, urgent: false);

            // Optional output coordinate system; when it is left empty, UpdateParameters and
            // validation both use the input layer's spatial reference instead.
            XtCoordinateSystemParameter spatialRefParam =
                new XtCoordinateSystemParameter(Name, "spatial_ref", XtParameterType.Optional,
                    XtParameterDirection.Input);
            spatialRefParam.AddDependency(inputFeaturesParam, urgent: true);

            // Angular format is offered only for geographic output or for output with no known
            // spatial reference; see UpdateAngularParameter.
            XtEnumValueParameter<XyConvertMode> angularUnitsParameter =
                new XtEnumValueParameter<XyConvertMode>(Name, "angular_units_format",
                    XtParameterType.Optional, XtParameterDirection.Input, null);
            // Coordinates depend on the angular format because choosing a format switches X and Y
            // between double and string field types.
            coordinatesParam.AddDependency(angularUnitsParameter, urgent: true);
            angularUnitsParameter.AddDependency(inputFeaturesParam, urgent: false);
            angularUnitsParameter.AddDependency(spatialRefParam, urgent: false);

            // Optional extra attribute columns; the filters limit the choices to field types the
            // attribute exporter supports and leave out object ID types.
            XtFieldsParameter fieldsParam =
                new XtFieldsParameter(Name, "fields", XtParameterType.Optional,
                    XtParameterDirection.Input);
            fieldsParam.AddFilters(
                Enum.GetValues(typeof(esriFieldType)).Cast<esriFieldType>()
                     .Where(ExportAttributesToFileExecutor.IsFieldTypeSupported)
                     .Where(ExportAttributesToFileExecutor.IsNotOIDFieldType)
                     .Select(t => XtFieldUtils.ToXtFieldType(t)));
            fieldsParam.AddDependency(inputFeaturesParam);

            // Returns the seven parameters; Execute and the other methods look them up by name
            // rather than by position.
            return new XtParameters
            {
                inputFeaturesParam,
                outFileParam,
                coordinatesParam,
                sourcePtCatParam,
                spatialRefParam,
                angularUnitsParameter,
                fieldsParam,
            };
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">
        /// The feature layer could not be retrieved or opened.
        /// </exception>
        public override void Execute(IXtParameters parameters,
            TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            // When the license is tied to a host, a missing host ID or one that differs from
            // MachineIdentity.MachineCode stops the tool before any work is done.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new global::IxdaVan.NullRefFault162();
            }

            // Each usage type gets its own check, and an unrecognised type raises
            // NotSupportedException, so the tool runs only for Perpetual, Trial or a Subscription
            // that passes.
            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // A missing protection date falls back to year 1, which equals
                    // DateTime.MinValue and so leaves validFrom unchanged below.
                    DateTime protectionDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue
                        ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1);
                    // Builds a validity window: validFrom is raised to the latest of the
                    // protection, creation and activation dates, and validTo is lowered to the
                    // earliest of the activation limit, the expiration date and the day limit.
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    if (validFrom < protectionDate)
                        validFrom = protectionDate;
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                        if (validFrom < License.TimeLimitedLicense.Lic.CreationDate)
                            validFrom = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (validFrom < License.TimeLimitedLicense.Lic.ActivationDate)
                            validFrom = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        // Null, zero and negative activation limits are ignored, so only a
                        // positive day count, counted from the activation date, shortens validTo.
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                            if (License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                            {
                                if (validTo > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    validTo = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                    }
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // The expiration date applies only when UseExpirationDate is set.
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (validTo > License.TimeLimitedLicense.Lic.ExpirationDate)
                                validTo = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                    // The day limit counts from protectionDate. Example: an activation limit of 30
                    // and a day limit of 10, both counted from the same start date, leave validTo
                    // at start plus 10 days, the earlier bound.
                    if (License.TimeLimitedLicense.Lic.DayLimit != null)
                        if (License.TimeLimitedLicense.Lic.DayLimit > 0)
                        {
                            if (validTo > protectionDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                validTo = protectionDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    // now is compared in UTC; the one-day allowance lets validFrom be up to a day
                    // ahead of now, while validTo gets no such slack.
                    TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
                    DateTime now = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= now + oneDay) || !(now <= validTo))
                        throw new global::IxdaVan.NullRefFault163();
                    if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new global::IxdaVan.NotSupportedFault164();
                    break;

                // A subscription fails only when its remaining time is known and used up and no
                // extra days remain either; a remaining time of null passes.
                case LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0d)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                                License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d)
                                throw new global::IxdaVan.InvalidOpFault165();
                        }

                    break;

                // A license with no usage type never runs the tool.
                case LicenseUsageType.None:
                    throw new global::IxdaVan.GenericFault166();

                default:
                    throw new NotSupportedException();
            }
            
            // Parameters are looked up by the same keys ConstructParameters used, and the casts
            // expect the types created there.
            XtFeatureLayerParameter inputFeaturesParam =
                (XtFeatureLayerParameter)parameters["in_features"];
            XtParametersParameter<CoordinateParameter> coordinatesParam =
                (XtParametersParameter<CoordinateParameter>)parameters[Resources.axme];
            XtEnumValueParameter<ExportPointCategory> ptTypeParam =
                (XtEnumValueParameter<ExportPointCategory>)parameters[Resources.aqbj];
            XtFileParameter outFileParam =
                (XtFileParameter)parameters["out_file"];
            // The selected attribute fields; their names become the extra columns passed to the
            // executor.
            IXtField[] coordFields = ((IXtFieldsParameter)parameters["fields"])
                .SelectedFields.ToArray();
            XtEnumValueParameter<XyConvertMode> angularUnitsFormat =
                (XtEnumValueParameter<XyConvertMode>)parameters["angular_units_format"];
            XtCoordinateSystemParameter outSpatialRefParam =
                (XtCoordinateSystemParameter)parameters["spatial_ref"];

            IFeatureLayer esriFeatureLayer = inputFeaturesParam.FeatureLayer;

            IDictionary<CoordinateParameter, string> coordinateFields =
                coordinatesParam.SelectedParameters;

            List<string> fieldNames = null;
            if(coordFields != null)
            {
                // Extra column names, kept in selection order.
                fieldNames = coordFields.Select(f => f.Name).
                    ToList();
            }

            // A missing feature layer stops the run with the localized message before any layer
            // access.
            if (esriFeatureLayer == null)
                throw new InvalidOperationException(Resources.aqcs);

            ISpatialReference outputSpatialReference = outSpatialRefParam.Value;
            
            IAttributeTable sourceTable = null;
            bool useSelection = false;
            // When the input is wrapped as an IXtLayer, its original object supplies the attribute
            // table, its object ID field name is put first in the column list, and its selection
            // state decides whether the selection may be used.
            IXtLayer xLayer = inputFeaturesParam.Layer;
            if (xLayer != null)
            {
                sourceTable = xLayer.OriginalObject as IAttributeTable;
                // FirstOrDefault gives null when no field has the TableOID type.
                var oidFieldName = xLayer.AsTable.Fields.Where(f => f.Type == XtFieldType.TableOID).Select(s => s.Name).FirstOrDefault();
                fieldNames.Insert(0, oidFieldName);
                useSelection = xLayer.HasSelection;
            }
            // Selected features are used only when the layer has a selection and the input
            // parameter allows selected objects under the current environment.
            bool useSelected = useSelection && inputFeaturesParam.CanUseSelectedObjects(gpEnvManager);

            // All values gathered above reach the executor in one ExportCoordinatesParameters
            // object; SelectedXYZ maps each chosen coordinate to its output column name.
            var executor = new ExportCoordinatesExecutor(
                new ExportCoordinatesParameters
                {
                    InputLayer = esriFeatureLayer,
                    InputTable = sourceTable,
                    UseInputLayerSelection = useSelected,
                    OutputSpatialReference = outputSpatialReference,
                    PointType = ptTypeParam.Value,
                    OutputFile = outFileParam.FullName,
                    FieldNames = fieldNames,
                    SelectedXYZ = coordinateFields,
                    AngularUnitsMode = angularUnitsFormat.Value
                });
            // Runs the export with the optional tracker; if it throws, none of the statistics
            // below are written.
            executor.Execute(tracker);

            // Records usage statistics: the point category, input layer count and details, the
            // chosen coordinates, and whether extra fields were exported.
            global::IxdaVan.StatisticsRegistry.SetValue(Name,
                StatisticsPropertyType.PointType,
                ptTypeParam.Value);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParam, Name,
                inputFeaturesParam.UseSelectedObjects);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParam, Name);
            global::IxdaVan.StatisticsRegistry.SetJoinedValues(Name,
                StatisticsPropertyType.CoordinatesToExport,
                coordinatesParam.SelectedParametersKeys.OfType<object>());
            global::IxdaVan.StatisticsRegistry.SetValue(Name,
                StatisticsPropertyType.ExportAdditionalFields,
                coordFields.Any());
        }

        /// <inheritdoc />
        public override void LoadParametersState(IXtParameters parameters)
        {
            // Base state is loaded first, then the point category and angular format are copied
            // from the saved properties.
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<ExportPointCategory>)parameters[Resources.aqbj]).Value =
                SourcePointCategory;
            ((XtEnumValueParameter<XyConvertMode>)parameters["angular_units_format"]).Value =
                XYCoordFormat;
            XtParametersParameter<CoordinateParameter> coordinates =
                (XtParametersParameter<CoordinateParameter>)parameters[Resources.axme];
            IDictionary<CoordinateParameter, XtParameterDescription> coordFieldDescriptions =
                coordinates.Descriptions;
            // Saved coordinate choices are applied only when all three configs exist, which
            // SaveParametersState ensures once it has run; otherwise the defaults from
            // ConstructParameters stay.
            if (XCoordField != null && YCoordField != null && ZCoordField != null)
            {
                // Saved column names replace the default names in the descriptions.
                foreach (KeyValuePair<CoordinateParameter, string> nv in new Dictionary<CoordinateParameter, string>
                {
                    { CoordinateParameter.X, XCoordField.FieldName },
                    { CoordinateParameter.Y, YCoordField.FieldName },
                    { CoordinateParameter.Z, ZCoordField.FieldName }
                })
                    coordFieldDescriptions[nv.Key].DefaultFieldName = nv.Value;
                // Only coordinates whose Add flag is true stay selected; for example, X and Y
                // added with Z not added selects X and Y.
                coordinates.SelectedParametersKeys = new Dictionary<CoordinateParameter, bool>
                {
                    { CoordinateParameter.X, XCoordField.Add },
                    { CoordinateParameter.Y, YCoordField.Add },
                    { CoordinateParameter.Z, ZCoordField.Add }
                }
                    .Where(p => p.Value).Select(p => p.Key);
            }
        }

        /// <inheritdoc />
        public override void SaveParametersState(IXtParameters parameters)
        {
            // Mirror of LoadParametersState: reads the current parameter values back into the
            // customizable properties.
            base.SaveParametersState(parameters);
            XtParametersParameter<CoordinateParameter> coordinates =
                (XtParametersParameter<CoordinateParameter>)parameters[Resources.axme];
            IDictionary<CoordinateParameter, string> coordFields =
                coordinates.SelectedParameters;

            var xyCoordFormat =
                (XtEnumValueParameter<XyConvertMode>)parameters["angular_units_format"];
            var sourcePtCat =
                (XtEnumValueParameter<ExportPointCategory>)parameters[Resources.aqbj];
            
            XYCoordFormat = xyCoordFormat.Value;
            SourcePointCategory = sourcePtCat.Value;

            // Configs are created on the first save, so the flags and names below always have an
            // object to land in.
            if (XCoordField == null)
                XCoordField = new XtAddXYZTool.XCoordConfig();
            if (YCoordField == null)
                YCoordField = new XtAddXYZTool.YCoordConfig();
            if (ZCoordField == null)
                ZCoordField = new XtAddXYZTool.ZCoordConfig();

            // Add records whether the coordinate is selected, and the name is overwritten only
            // when it is, so a deselected coordinate keeps its last saved column name.
            XCoordField.Add = coordFields.TryGetValue(CoordinateParameter.X, out string xField);
            if (XCoordField.Add)
                XCoordField.FieldName = xField;
            
            YCoordField.Add = coordFields.TryGetValue(CoordinateParameter.Y, out string yField);
            if (YCoordField.Add)
                YCoordField.FieldName = yField;
            
            ZCoordField.Add = coordFields.TryGetValue(CoordinateParameter.Z, out string zField);
            if (ZCoordField.Add)
                ZCoordField.FieldName = zField;
        }

        /// <inheritdoc />
        public override void UpdateParameters(IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, then the default output path and extension are refreshed
            // from the input.
            base.UpdateParameters(parameters, gpEnvManager);
            XtFeatureLayerParameter inputFeaturesParam =
                (XtFeatureLayerParameter)parameters["in_features"];
            IXtFileParameter fileParam = parameters.Get<IXtFileParameter>("out_file");

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name,
                fileParam, inputFeaturesParam, false, false, false);
            XtGeometryType inputFeaturesGeometryType;
            IXtSpatialReference inputFeaturesSpatialReference;
            bool inputFeaturesHasZ;

            XtGpUtilities.UpdateOutputFileExtension(fileParam, XtDatasetType.TextTable);
            // With no input, ESRIGeometryNull offers every point category, the spatial reference
            // is null and hasZ is true, so Z stays available.
            if (!inputFeaturesParam.IsEmpty)
            {
                inputFeaturesGeometryType = inputFeaturesParam.ShapeType;
                inputFeaturesSpatialReference = inputFeaturesParam.SpatialReference;
                inputFeaturesHasZ = inputFeaturesParam.HasZ;
            }
            else
            {
                inputFeaturesGeometryType = XtGeometryType.ESRIGeometryNull;
                inputFeaturesSpatialReference = null;
                inputFeaturesHasZ = true;
            }

            XtCoordinateSystemParameter outSpatialRefParam =
                (XtCoordinateSystemParameter)parameters["spatial_ref"];

            // An explicit output coordinate system overrides the input's; validation resolves the
            // output spatial reference the same way.
            IXtSpatialReference outputSpatialReference = outSpatialRefParam.IsEmpty
                                                              ? inputFeaturesSpatialReference
                                                              : outSpatialRefParam.CoordinateSystem;
            
            // The angular format is refreshed before the fields because UpdateFieldsParameter
            // reads its value to pick the field types.
            UpdateAngularParameter(parameters, outputSpatialReference);
            UpdatePointTypeParameter(parameters, inputFeaturesGeometryType);
            UpdateFieldsParameter(parameters, outputSpatialReference,
                inputFeaturesGeometryType, inputFeaturesHasZ);
        }

        /// <inheritdoc />
        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Each case checks only the named parameter; names without a case pass through with
            // the result unchanged.
            switch (param.Name)
            {
                case "in_features":
                    // No record-count warning is given for an empty input or for one that already
                    // has an error.
                    if (param.IsEmpty || result.HasError())
                        break;
                    var inputFeaturesParam = (XtFeatureLayerParameter)param;
                    XtParameterValidator.WarnIfNoRecords(result, inputFeaturesParam);
                    break;
                case "fields":
                    // The limit on extra fields depends on the output extension; an output name
                    // without an extension skips the check.
                    string extension =
                        GetFileExtension(parameters.Get<IXtFileParameter>("out_file").FullName);
                    if (String.IsNullOrWhiteSpace(extension))
                        break;
                    // Text output allows at most 16384 selected fields, and the same number is
                    // passed into the localized error message.
                    if (FileExtensions.Equals(extension, "txt") &&
                        ((IXtFieldsParameter)param).SelectedFields.Count() > 16384)
                        result.AddError(
                            String.Format(Resources.LocalizedString416, 16384));
                    break;
                case "out_file":
                    var fileParam = param as IXtFileParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, fileParam);
                    // The notice about an existing file is skipped when validation is invoked from
                    // the geoprocessing tool.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, fileParam,
                            XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case "angular_units_format":
                    var angularUnitsParam = (XtEnumValueParameter<XyConvertMode>)param;
                    if (angularUnitsParam.IsEmpty)
                        break;
                    var inputFeaturesParam1 = (XtFeatureLayerParameter)parameters["in_features"];
                    if (inputFeaturesParam1.IsEmpty)
                        break;
                    var outSpatialRefParam =
                        (XtCoordinateSystemParameter)parameters["spatial_ref"];
                    IXtSpatialReference outputSpatialReference =
                        outSpatialRefParam.IsEmpty
                            ? inputFeaturesParam1.SpatialReference
                            : outSpatialRefParam.CoordinateSystem;
                    // Because && binds tighter than ||, this passes when the output spatial
                    // reference is known and not XtNone, or when no angular format is chosen; a
                    // chosen format without a usable coordinate system is an error.
                    if (outputSpatialReference != null &&
                        outputSpatialReference.SpatialReferenceType != XtSpatialReferenceType.XtNone ||
                        angularUnitsParam.Value == XyConvertMode.None)
                        break;
                    result.AddError(Resources.LocalizedText06);
                    break;
                case "spatial_ref":
                    var outSpatialRefParam1 = (XtCoordinateSystemParameter)param;
                    if (outSpatialRefParam1.IsEmpty)
                        break;
                    // An explicitly chosen coordinate system of type XtNone is an error; an empty
                    // parameter falls back to the input's reference instead.
                    if (outSpatialRefParam1.CoordinateSystem.SpatialReferenceType !=
                        XtSpatialReferenceType.XtNone)
                        break;
                    result.AddError(Resources.ResourceString16);
                    break;
            }
            return result;
        }
        
        private static string GetFileExtension(string fileName)
        {
            // Path.GetExtension returns the extension with its dot, which is trimmed: out.txt
            // gives txt, while a name with no extension gives null. An ArgumentException from an
            // invalid path also gives null.
            try
            {
                var ext = Path.GetExtension(fileName);
                if (!String.IsNullOrEmpty(ext))
                    return ext.TrimStart('.');
            }
            catch (ArgumentException) { }

            return null;
        }

        private static ExportPointCategory[] GetPointLocations(
            XtGeometryType geometryType)
        {
            // Geometry types missing from PointLocations fall back to Vertices only.
            return PointLocations.TryGetValue(geometryType, out ExportPointCategory[] locations)
                       ? locations
                       : new [] { ExportPointCategory.Vertices };
        }

        private void UpdateAngularParameter(IXtParameters parameters,
            IXtSpatialReference outputSpatialReference)
        {
            // Angular formats are offered when the output spatial reference is null or geographic;
            // for any other type the parameter is disabled and its choices are left alone.
            var angularUnits = outputSpatialReference == null ||
                               outputSpatialReference.SpatialReferenceType == XtSpatialReferenceType.XtGeographic
                                   ? (XyConvertMode[])Enum.GetValues(typeof(XyConvertMode))
                                   : null;
            var angularUnitsParam =
                (XtEnumValueParameter<XyConvertMode>)
                parameters["angular_units_format"];
            if (angularUnits == null)
            {
                angularUnitsParam.Enabled = false;
                return;
            }
            angularUnitsParam.Enabled = true;
            // Every XyConvertMode value is offered again, and the current value is passed along.
            angularUnitsParam.ReInitialize(angularUnits, angularUnitsParam.Value);
        }

        private void UpdateFieldsParameter(IXtParameters parameters,
            IXtSpatialReference outputSpatialReference,
            XtGeometryType inputFeaturesGeometryType, bool hasZ)
        {
            XtEnumValueParameter<XyConvertMode> angularUnitsParam =
                (XtEnumValueParameter<XyConvertMode>)parameters["angular_units_format"];

            // An empty parameter counts as None, and a chosen format falls back to None when the
            // output spatial reference is null or XtNone, which matches the validation error for
            // that case.
            XyConvertMode angularUnits = !angularUnitsParam.IsEmpty
                                             ? angularUnitsParam.Value
                                             : XyConvertMode.None;

            if (angularUnits != XyConvertMode.None)
                if (outputSpatialReference == null ||
                    outputSpatialReference.SpatialReferenceType == XtSpatialReferenceType.XtNone)
                    angularUnits = XyConvertMode.None;

            XtParametersParameter<CoordinateParameter> coordinatesParam =
                (XtParametersParameter<CoordinateParameter>)parameters[Resources.axme];
            // Example: a geographic output with an angular format set switches the X and Y
            // descriptions to string while Z stays double; with None, all three are double.
            var coordinateFieldTypes = angularUnits == XyConvertMode.None
                                         ? DoubleFieldTypes
                                         : StringFieldTypes;
            foreach (KeyValuePair<CoordinateParameter,
            XtParameterDescription> nv in coordinatesParam.Descriptions)
                nv.Value.FieldType = XtFieldUtils.ToXtFieldType(coordinateFieldTypes[nv.Key]);

            IEnumerable<CoordinateParameter> availableParameters =
                Enum.GetValues(typeof(CoordinateParameter))
                    .Cast<CoordinateParameter>();
            // Z is removed from the available keys when the input has no Z values or is a
            // multipatch.
            if (!hasZ || inputFeaturesGeometryType == XtGeometryType.ESRIGeometryMultiPatch)
                availableParameters = availableParameters.Where(c => c != CoordinateParameter.Z);
            coordinatesParam.AvailableKeys = availableParameters.ToArray();
        }

        private void UpdatePointTypeParameter(IXtParameters parameters,
            XtGeometryType inputFeaturesGeometryType)
        {
            XtEnumValueParameter<ExportPointCategory> ptTypeParam =
                (XtEnumValueParameter<ExportPointCategory>)parameters[Resources.aqbj];
            // Point categories are narrowed to those valid for the input geometry.
            ExportPointCategory[] availablePointLocations =
                GetPointLocations(inputFeaturesGeometryType);
            ptTypeParam.ReInitialize(availablePointLocations, ptTypeParam.Value);
        }

        /// <summary>
        /// Public constants for the parameter name strings.
        /// </summary>
        public static class ParameterNames
        {
            public const string AngularUnitsFormatParameterName = "angular_units_format";
            public const string FieldsParameterName = "fields";
            public const string SourceFieldsParameterName = "source_fields";
            public const string InFeaturesParameterName = "in_features";
            public const string OutFileParameterName = "out_file";
            public const string PointTypeParameterName = "point_type";
            public const string SpatialRefParameterName = "spatial_ref";
        }
    }
}
