/*
 * Defines the parameters of a feature statistics geoprocessing tool and routes every later phase
 * to one of three singleton implementations, picked by the out_type value: Append, OutputTable or
 * OutputFeatureClass. ConstructParameters builds six parameters. UpdateParameters then rewires the
 * fields parameter's dependency and the enabled outputs for the chosen mode, and
 * ValidateParameterInternal, Execute and GetRealTool forward to that same singleton.
 * SaveParametersState and LoadParametersState move the mode, and each statistic's on/off flag and
 * field name, between the parameters and 32 nested config objects. Static helpers map each
 * statistic to a field type, a default field name, per-geometry and per-mode subsets, validated
 * field names and a new IField.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using FieldNameValidator = SoldeVik.Utils.AL.FieldNameValidator;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Calculates basic geometry statistics for every feature (FID or OID, XMin, XMax, YMin, YMax, number of vertices, number of parts, interior ring count, exterior ring count, center X and Y, nearest to center X and Y and Z, M, and Z).
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public sealed class XtFeatureStatisticsTool : XtBaseTool
    {
        #region Constants

        /// <summary>
        /// Key of the input feature layer parameter. The methods below index the parameters with
        /// the same literal text, so this value and those literals must stay equal for lookups by
        /// key to find the parameter.
        /// </summary>
        internal const string InputFeaturesParamName = "in_features";
        /// <summary>
        /// Key of the parameter that holds the selected statistics and their output field names.
        /// Every method that reads it casts it to XtParametersParameter&lt;FeatureStatistics&gt;.
        /// </summary>
        internal const string FieldsParamName = "fields";
        /// <summary>
        /// Key of the standalone table output. UpdateParameters enables it only when out_type is
        /// OutputTable.
        /// </summary>
        internal const string OutputTableParamName = "out_table";
        /// <summary>
        /// Key of the derived output whose schema follows the input features through
        /// first-dependency rules. UpdateParameters never changes its Enabled flag, unlike the two
        /// new-dataset outputs.
        /// </summary>
        internal const string OutputFeaturesParamName = "out_features";
        /// <summary>
        /// Key of the new feature class output. UpdateParameters enables it only when out_type is
        /// OutputFeatureClass.
        /// </summary>
        internal const string OutputFeatureClassParamName = "out_feature_class";
        /// <summary>
        /// Key of the mode selector. Every dispatching method casts the parameter under this key to
        /// XtEnumValueParameter&lt;FeatureStatisticsOutputType&gt; and branches on its Value.
        /// </summary>
        private const string OutputTypeParamName = "out_type";

        /// <summary>
        /// Default field name for the feature identifier, an Integer statistic that every geometry
        /// list offers and Append mode drops. Each default name in this block has at most ten
        /// characters, the dBASE limit that shapefile field names share; IRingCount and ERingCount
        /// reach exactly ten.
        /// </summary>
        private const string FidDefaultFieldName = "FeatureID";
        /// <summary>
        /// Default name for the extent's minimum X, typed Double. OutputFeatureClass mode drops all
        /// four extent statistics, and the Point list has none of them.
        /// </summary>
        private const string ExtentXMinDefaultFieldName = "ExtXMin";
        /// <summary>
        /// Default name for the extent's maximum X, typed Double.
        /// </summary>
        private const string ExtentXMaxDefaultFieldName = "ExtXMax";
        /// <summary>
        /// Default name for the extent's minimum Y, typed Double.
        /// </summary>
        private const string ExtentYMinDefaultFieldName = "ExtYMin";
        /// <summary>
        /// Default name for the extent's maximum Y, typed Double.
        /// </summary>
        private const string ExtentYMaxDefaultFieldName = "ExtYMax";
        /// <summary>
        /// Default name for the vertex count, one of the five statistics that GetFieldType maps to
        /// Integer.
        /// </summary>
        private const string VerticesCountDefaultFieldName = "VertCount";
        /// <summary>
        /// Default name for the part count, Integer. Multipoints, polylines and polygons offer it.
        /// </summary>
        private const string PartsCountDefaultFieldName = "PartCount";
        /// <summary>
        /// Default name for the interior ring count. It is exactly ten characters long, and only
        /// the Polygon list offers it.
        /// </summary>
        private const string IntRingCountDefaultFieldName = "IRingCount";
        /// <summary>
        /// Default name for the exterior ring count, also ten characters, Integer and offered only
        /// for polygons.
        /// </summary>
        private const string ExtRingCountDefaultFieldName = "ERingCount";
        /// <summary>
        /// Default name for the center X coordinate, which appears in all four geometry lists.
        /// </summary>
        private const string CenterXDefaultFieldName = "CenterX";
        /// <summary>
        /// Default name for the center Y coordinate, which also appears in all four geometry lists.
        /// </summary>
        private const string CenterYDefaultFieldName = "CenterY";
        /// <summary>
        /// Default name for the X of the nearest-to-center value, offered only in the MultiPoint
        /// list.
        /// </summary>
        private const string NearestToCenterXDefaultFieldName = "NearCentX";
        /// <summary>
        /// Default name for the Y of the nearest-to-center value, also offered only for
        /// multipoints.
        /// </summary>
        private const string NearestToCenterYDefaultFieldName = "NearCentY";
        /// <summary>
        /// Default name for the start X coordinate, offered only for polylines.
        /// </summary>
        private const string FromXDefaultFieldName = "FromX";
        /// <summary>
        /// Default name for the start Y coordinate, offered only for polylines.
        /// </summary>
        private const string FromYDefaultFieldName = "FromY";
        /// <summary>
        /// Default name for the end X coordinate, offered only for polylines.
        /// </summary>
        private const string ToXDefaultFieldName = "ToX";
        /// <summary>
        /// Default name for the end Y coordinate, offered only for polylines.
        /// </summary>
        private const string ToYDefaultFieldName = "ToY";
        /// <summary>
        /// Default name for the label point X, offered only for polygons.
        /// </summary>
        private const string LabelXDefaultFieldName = "LabelX";
        /// <summary>
        /// Default name for the label point Y, offered only for polygons.
        /// </summary>
        private const string LabelYDefaultFieldName = "LabelY";
        /// <summary>
        /// Default name for the Area statistic, Double and offered only for polygons.
        /// </summary>
        private const string AreaDefaultFieldName = "Area";
        /// <summary>
        /// Default name for Length, which both the Polyline and the Polygon lists offer.
        /// </summary>
        private const string LengthDefaultFieldName = "Length";
        /// <summary>
        /// Default name for the single Z value, which only the Point list offers.
        /// </summary>
        private const string ZDefaultFieldName = "Z";
        /// <summary>
        /// Default name for the minimum Z, offered for multipoints, polylines and polygons.
        /// </summary>
        private const string ZMinDefaultFieldName = "ZMin";
        /// <summary>
        /// Default name for the maximum Z, offered for the same three geometry kinds.
        /// </summary>
        private const string ZMaxDefaultFieldName = "ZMax";
        /// <summary>
        /// Default name for the average Z, offered for the same three geometry kinds.
        /// </summary>
        private const string ZAvgDefaultFieldName = "ZAvg";
        /// <summary>
        /// Default name for the single M value, which only the Point list offers.
        /// </summary>
        private const string MDefaultFieldName = "M";
        /// <summary>
        /// Default name for the minimum M, offered for multipoints, polylines and polygons.
        /// </summary>
        private const string MMinDefaultFieldName = "MMin";
        /// <summary>
        /// Default name for the maximum M, offered for the same three geometry kinds.
        /// </summary>
        private const string MMaxDefaultFieldName = "MMax";
        /// <summary>
        /// Default name for the average M, offered for the same three geometry kinds.
        /// </summary>
        private const string MAvgDefaultFieldName = "MAvg";
        /// <summary>
        /// Default name for the azimuth, a Double offered only for polylines.
        /// </summary>
        private const string AzimuthDefaultFieldName = "Azimuth";
        /// <summary>
        /// Default name for the rhumb statistic. It is offered only for polylines and is the one
        /// statistic that GetFieldType maps to Float.
        /// </summary>
        private const string RhumbDefaultFieldName = "Rhumb";
        /// <summary>
        /// Default name for the direction angle, a Double offered only for polylines.
        /// </summary>
        private const string DirAngleDefaultFieldName = "DirAngle";

        #endregion

        #region Constructor

        /// <summary>
        /// Registers the tool under the name XtFeatureStatisticsTool with the localized text
        /// Resources.LocalizedText313. Nothing else is assigned, so every config property starts as
        /// null until something sets it; SaveParametersState creates any config that is still null.
        /// </summary>
        public XtFeatureStatisticsTool()
            : base("XtFeatureStatisticsTool", Resources.LocalizedText313)
        {
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// The chosen output mode, persisted across runs. SaveParametersState copies it from
        /// out_type, and ConstructParameters and LoadParametersState copy it back. Its attribute
        /// default is Append, and it is marked hidden.
        /// </summary>
        [XtCustomizableProperty(FeatureStatisticsOutputType.Append, IsHidden = true)]
        public FeatureStatisticsOutputType OutputType { get; set; }

        /// <summary>
        /// Customizable direction calculation setting with PlanarMethod as its attribute default.
        /// Unlike OutputType, it is not hidden, and the state methods in this class neither copy it
        /// into the parameters nor read it from them.
        /// </summary>
        [XtCustomizableProperty(FeatureStatisticsDirectionCalculationMethod.PlanarMethod)]
        public FeatureStatisticsDirectionCalculationMethod DirectionCalculationMethod { get; set; }


        #endregion

        #region Public Static Methods

        /// <summary>
        /// Maps a statistic to the storage type of its output field. The five count-like members
        /// (Fid, ExtRingCount, IntRingCount, PartsCount and VertsCount) give Integer, Rhumb alone
        /// gives Float, and the other 26 listed members give Double.
        /// GetFeatureStatisticsDescriptions, GetFixedFieldsDescriptions and ConstructField all call
        /// it, so changing one case changes the described, validated and created field type
        /// together.
        /// </summary>
        public static XtFieldType GetFieldType(FeatureStatistics parameter)
        {
            switch (parameter)
            {
                case FeatureStatistics.Fid:
                case FeatureStatistics.ExtRingCount:
                case FeatureStatistics.IntRingCount:
                case FeatureStatistics.PartsCount:
                case FeatureStatistics.VertsCount:
                    return XtFieldType.Integer;
                case FeatureStatistics.ExtXMin:
                case FeatureStatistics.ExtXMax:
                case FeatureStatistics.ExtYMin:
                case FeatureStatistics.ExtYMax:
                case FeatureStatistics.CenterX:
                case FeatureStatistics.CenterY:
                case FeatureStatistics.NearestToCenterX:
                case FeatureStatistics.NearestToCenterY:
                case FeatureStatistics.FromX:
                case FeatureStatistics.FromY:
                case FeatureStatistics.ToX:
                case FeatureStatistics.ToY:
                case FeatureStatistics.LabelX:
                case FeatureStatistics.LabelY:
                case FeatureStatistics.Area:
                case FeatureStatistics.Length:
                case FeatureStatistics.Z:
                case FeatureStatistics.ZMin:
                case FeatureStatistics.ZMax:
                case FeatureStatistics.ZAvg:
                case FeatureStatistics.M:
                case FeatureStatistics.MMin:
                case FeatureStatistics.MMax:
                case FeatureStatistics.MAvg:
                case FeatureStatistics.Azimuth:
                case FeatureStatistics.DirAngle:
                    return XtFieldType.Double;
                case FeatureStatistics.Rhumb:
                    return XtFieldType.Float;
                // Any value that is not listed, for example an integer cast to FeatureStatistics,
                // throws ArgumentException naming the parameter. GetFeatureStatisticsDescriptions
                // calls this method for each of its entries, so an unmapped entry there would
                // throw as soon as the descriptions are built.
                default:
                    throw new ArgumentException("Unexpected value.", "parameter");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the tool's six parameters and their schema dependencies, returned in the order
        /// input features, fields, out_type, out_feature_class, out_table and out_features. The two
        /// new outputs clone their schema from the input but take none of its fields, while
        /// out_features follows the input in every rule. UpdateParameters later replaces the
        /// dependency of the fields parameter according to out_type.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // The input layer accepts four geometry kinds combined as flags.
            // GetFeatureStatistics(XtGeometryType) has a list for each single kind and returns
            // every statistic for any other value.
            XtFeatureLayerParameter inputFe = new XtFeatureLayerParameter(Name, "in_features", XtParameterType.Required, XtParameterDirection.Input)
                                       {
                                           SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.MultiPoint | XtGeometryType.Polyline | XtGeometryType.Polygon
                                       };
            // Required output feature class. UpdateParameters enables it only in
            // OutputFeatureClass mode.
            XtFeatureClassParameter outputFc = new XtFeatureClassParameter(Name, "out_feature_class", XtParameterType.Required, XtParameterDirection.Output);
            // Required output table. UpdateParameters enables it only in OutputTable mode.
            XtTableParameter outputTb = new XtTableParameter(Name, "out_table", XtParameterType.Required, XtParameterDirection.Output);
            // CloneDependency starts the feature class schema from the dependency, and FieldsRule
            // None carries none of the dependency's fields. The geometry type and feature type use
            // the values given here, polygon and simple, rather than taking them from the input.
            outputFc.GpParameterEdit.Schema = new ESRI.ArcGIS.Geoprocessing.GPFeatureSchemaClass
            {
                CloneDependency = true,
                FieldsRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFieldsType.esriGPSchemaFieldsNone,
                GeometryType = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon,
                GeometryTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                FeatureType = ESRI.ArcGIS.Geodatabase.esriFeatureType.esriFTSimple,
                FeatureTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };
            // The table schema is also cloned from its dependency with FieldsRule None, so the
            // input's attribute fields are not part of it.
            outputTb.GpParameterEdit.Schema = new ESRI.ArcGIS.Geoprocessing.GPTableSchemaClass
            {
                CloneDependency = true,
                FieldsRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFieldsType.esriGPSchemaFieldsNone
            };
            // Both new outputs depend on the input so that their cloned schemas have a source.
            // Every dependency on the input in this method passes false as the flag.
            outputFc.AddDependency(inputFe, false);
            outputTb.AddDependency(inputFe, false);
            // The fields parameter offers every FeatureStatistics member, with descriptions built
            // for ReadCreate editing; Cast only retypes the array as
            // IEnumerable<FeatureStatistics>. Its initial dependency on the input matches what the
            // Append branch of UpdateParameters sets.
            XtParametersParameter<FeatureStatistics> fields = new XtParametersParameter<FeatureStatistics>(Name, "fields", XtParameterType.Required, GetFeatureStatisticsDescriptions(true), ((FeatureStatistics[])Enum.GetValues(typeof(FeatureStatistics))).Cast<FeatureStatistics>());
            fields.AddDependency(inputFe, false);
            // The mode selector is seeded from the OutputType property, so a saved mode reappears
            // whenever the parameters are rebuilt.
            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = new XtEnumValueParameter<FeatureStatisticsOutputType>(Name, "out_type", XtParameterType.Required, XtParameterDirection.Input)
                                                                           {
                                                                               Value = OutputType
                                                                           };
            // Derived output: it is produced by the tool rather than entered, and its schema is
            // derived from the input features.
            XtFeatureClassParameter appendTo = new XtFeatureClassParameter(Name, "out_features", XtParameterType.Derived, XtParameterDirection.Output);
            // Every rule here follows the first dependency, so the extent, feature type, fields
            // and geometry type of out_features mirror the input features added as its dependency
            // below.
            appendTo.GpParameterEdit.Schema = new ESRI.ArcGIS.Geoprocessing.GPFeatureSchemaClass
            {
                CloneDependency = true,
                ExtentRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaExtentType.esriGPSchemaExtentFirstDependency,
                FeatureTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
                FieldsRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFieldsType.esriGPSchemaFieldsFirstDependency,
                GeometryTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType.esriGPSchemaGeometryFirstDependency
            };
            // The input features depend on out_type. This is the only dependency in the method
            // that passes true.
            inputFe.AddDependency(outputType, true);
            appendTo.AddDependency(inputFe, false);

            // The collection initializer adds the parameters in the order listed. The other
            // methods look them up by key, not by position.
            return new XtParameters()
                {
                    inputFe,
                    fields,
                    outputType,
                    outputFc,
                    outputTb,
                    appendTo
                };
        }
        
        /// <summary>
        /// Runs the base update, then reconfigures for the selected mode. The fields parameter gets
        /// exactly one dependency (the input, out_table or out_feature_class), only the matching
        /// new output stays enabled, every field description gets its editing type, and the
        /// matching singleton adjusts the parameters last. Example: switching to OutputTable makes
        /// fields depend on out_table, enables out_table, disables out_feature_class and sets
        /// Create on all 32 descriptions.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, so the mode-specific settings below override anything it
            // set on these parameters.
            base.UpdateParameters(parameters, gpEnvManager);

            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            IXtParameter inputFe = parameters["in_features"];
            IXtParameter outputFc = parameters["out_feature_class"];
            IXtParameter outputTb = parameters["out_table"];
            FeatureStatisticsOutputType selectedOutputType = outputType.Value;
            XtParametersParameter<FeatureStatistics> fields = (XtParametersParameter<FeatureStatistics>)parameters["fields"];
            // Dependencies are cleared on every call so they do not pile up as the mode changes.
            // An out_type value with no case below leaves fields with no dependency and the
            // Enabled flags as they were.
            fields.ResetDependencies();

            switch (selectedOutputType)
            {
                // Append: fields follow the input features, and both new-dataset outputs are
                // disabled.
                case FeatureStatisticsOutputType.Append:
                    fields.AddDependency(inputFe, false);
                    outputFc.Enabled = false;
                    outputTb.Enabled = false;
                    // ReadCreate is the value that GetFeatureStatisticsDescriptions(true) assigns.
                    // It is applied again here because the other two branches overwrite the same
                    // description objects with Create.
                    foreach (XtParameterDescription paramDescription in fields.Descriptions.Values)
                        paramDescription.EditingTypes = XtParameterEditingType.ReadCreate;
                    // The Append implementation is called after the shared settings above, so its
                    // changes take precedence.
                    XtSingleton<XtFeatureStatisticsTool_AppendNewFields>.Instance.UpdateParameters(parameters, gpEnvManager);
                    break;
                // OutputTable: fields follow out_table, which is the only new-dataset output left
                // enabled.
                case FeatureStatisticsOutputType.OutputTable:
                    fields.AddDependency(outputTb, false);
                    outputFc.Enabled = false;
                    outputTb.Enabled = true;
                    // Create is set on every description in both modes that write a new dataset.
                    foreach (XtParameterDescription paramDescription in fields.Descriptions.Values)
                        paramDescription.EditingTypes = XtParameterEditingType.Create;
                    // The table implementation adjusts the parameters after the shared settings,
                    // so its changes take precedence.
                    XtSingleton<XtFeatureStatisticsTool_OutputTable>.Instance.UpdateParameters(parameters, gpEnvManager);
                    break;
                // OutputFeatureClass: fields follow out_feature_class, which is the only
                // new-dataset output left enabled, and the descriptions use Create as in
                // OutputTable mode.
                case FeatureStatisticsOutputType.OutputFeatureClass:
                    fields.AddDependency(outputFc, false);
                    outputFc.Enabled = true;
                    outputTb.Enabled = false;
                    foreach (XtParameterDescription paramDescription in fields.Descriptions.Values)
                        paramDescription.EditingTypes = XtParameterEditingType.Create;
                    // The feature class implementation adjusts the parameters last.
                    XtSingleton<XtFeatureStatisticsTool_OutputFeatureClass>.Instance.UpdateParameters(parameters, gpEnvManager);
                    break;
            }
        }

        /// <summary>
        /// Passes validation of one parameter to the singleton for the current mode. The incoming
        /// result argument is not passed along, so the delegate's result is what this method
        /// returns. An out_type value with no case validates as success.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            // out_type is read on each call, so validation follows the mode currently held in the
            // parameters, not the saved OutputType property.
            switch (outputType.Value)
            {
                case FeatureStatisticsOutputType.Append:
                    return XtSingleton<XtFeatureStatisticsTool_AppendNewFields>.Instance.ValidateParameter(param, parameters, gpEnvManager, invokedFromGpTool);
                case FeatureStatisticsOutputType.OutputTable:
                    return XtSingleton<XtFeatureStatisticsTool_OutputTable>.Instance.ValidateParameter(param, parameters, gpEnvManager, invokedFromGpTool);
                case FeatureStatisticsOutputType.OutputFeatureClass:
                    return XtSingleton<XtFeatureStatisticsTool_OutputFeatureClass>.Instance.ValidateParameter(param, parameters, gpEnvManager, invokedFromGpTool);
                default:
                    return XtValidationResultUtils.Success();
            }
        }

        /// <summary>
        /// Runs the implementation for the current mode with the same tracker, environment manager
        /// and message sink. An out_type value with no case returns without doing any work.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            switch (outputType.Value)
            {
                case FeatureStatisticsOutputType.Append:
                    XtSingleton<XtFeatureStatisticsTool_AppendNewFields>.Instance.Execute(parameters, tracker, gpEnvManager, gpMessages);
                    break;
                case FeatureStatisticsOutputType.OutputTable:
                    XtSingleton<XtFeatureStatisticsTool_OutputTable>.Instance.Execute(parameters, tracker, gpEnvManager, gpMessages);
                    break;
                case FeatureStatisticsOutputType.OutputFeatureClass:
                    XtSingleton<XtFeatureStatisticsTool_OutputFeatureClass>.Instance.Execute(parameters, tracker, gpEnvManager, gpMessages);
                    break;
            }
        }

        /// <summary>
        /// Returns the singleton that implements the current mode, the same instance that
        /// UpdateParameters, validation and Execute use for that mode.
        /// </summary>
        public override IXtTool GetRealTool(IXtParameters parameters)
        {
            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            switch (outputType.Value)
            {
                case FeatureStatisticsOutputType.Append:
                    return XtSingleton<XtFeatureStatisticsTool_AppendNewFields>.Instance;
                case FeatureStatisticsOutputType.OutputTable:
                    return XtSingleton<XtFeatureStatisticsTool_OutputTable>.Instance;
                case FeatureStatisticsOutputType.OutputFeatureClass:
                    return XtSingleton<XtFeatureStatisticsTool_OutputFeatureClass>.Instance;
                // Only an out_type value with no case falls back to the base tool lookup.
                default:
                    return base.GetRealTool(parameters);
            }
        }

        /// <summary>
        /// Stores the dialog state in the customizable properties. The mode goes into OutputType,
        /// and for each of the 32 statistics Add records whether it is selected and FieldName
        /// records its chosen name. Example: if SelectedParameters holds only Area mapped to
        /// AreaM2, Area becomes Add true with FieldName AreaM2, and CenterX gets Add false with its
        /// FieldName left unchanged.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            // The base state is saved before this tool's own properties are written.
            base.SaveParametersState(parameters);
            XtEnumValueParameter<FeatureStatisticsOutputType> type = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            // Persisting the mode lets ConstructParameters and LoadParametersState restore it
            // later.
            this.OutputType = type.Value;
            // SelectedParameters maps each selected statistic to its output field name. Any
            // statistic missing from it is treated as deselected below.
            IDictionary<FeatureStatistics, string> fields = ((XtParametersParameter<FeatureStatistics>)parameters["fields"]).SelectedParameters;

            // Each config is created only if it is missing, so the assignments below never
            // dereference null. Afterwards all 32 configs exist, which is the condition
            // LoadParametersState requires before it restores anything.
            if (this.Area == null) this.Area = new AreaConfig();
            if (this.CenterX == null) this.CenterX = new CenterXConfig();
            if (this.CenterY == null) this.CenterY = new CenterYConfig();
            if (this.ExtRingCount == null) this.ExtRingCount = new ExtRingCountConfig();
            if (this.ExtXMin == null) this.ExtXMin = new ExtXMinConfig();
            if (this.ExtXMax == null) this.ExtXMax = new ExtXMaxConfig();
            if (this.ExtYMin == null) this.ExtYMin = new ExtYMinConfig();
            if (this.ExtYMax == null) this.ExtYMax = new ExtYMaxConfig();
            if (this.Fid == null) this.Fid = new FidConfig();
            if (this.FromX == null) this.FromX = new FromXConfig();
            if (this.FromY == null) this.FromY = new FromYConfig();
            if (this.IntRingCount == null) this.IntRingCount = new IntRingCountConfig();
            if (this.LabelX == null) this.LabelX = new LabelXConfig();
            if (this.LabelY == null) this.LabelY = new LabelYConfig();
            if (this.Length == null) this.Length = new LengthConfig();
            if (this.M == null) this.M = new MConfig();
            if (this.MMin == null) this.MMin = new MMinConfig();
            if (this.MMax == null) this.MMax = new MMaxConfig();
            if (this.MAvg == null) this.MAvg = new MAvgConfig();
            if (this.NearestToCenterX == null) this.NearestToCenterX = new NearestToCenterXConfig();
            if (this.NearestToCenterY == null) this.NearestToCenterY = new NearestToCenterYConfig();
            if (this.PartsCount == null) this.PartsCount = new PartsCountConfig();
            if (this.ToX == null) this.ToX = new ToXConfig();
            if (this.ToY == null) this.ToY = new ToYConfig();
            if (this.VertsCount == null) this.VertsCount = new VertsCountConfig();
            if (this.Z == null) this.Z = new ZConfig();
            if (this.ZMin == null) this.ZMin = new ZMinConfig();
            if (this.ZMax == null) this.ZMax = new ZMaxConfig();
            if (this.ZAvg == null) this.ZAvg = new ZAvgConfig();
            if (this.Azimuth == null) this.Azimuth = new AzimuthConfig();
            if (this.Rhumb == null) this.Rhumb = new RhumbConfig();
            if (this.DirAngle == null) this.DirAngle = new DirAngleConfig();


            // TryGetValue both sets Add and fetches the name. The name is written only when the
            // statistic is selected, so a deselected statistic keeps its previous FieldName and
            // gets it back when it is selected again.
            this.Area.Add = fields.TryGetValue(FeatureStatistics.Area, out var tgv1);
            if (this.Area.Add) this.Area.FieldName = tgv1;

            this.CenterX.Add = fields.TryGetValue(FeatureStatistics.CenterX, out var tgv2);
            if (this.CenterX.Add) this.CenterX.FieldName = tgv2;

            this.CenterY.Add = fields.TryGetValue(FeatureStatistics.CenterY, out var tgv3);
            if (this.CenterY.Add) this.CenterY.FieldName = tgv3;

            // The ring counts are offered only for polygons, but their flags are saved here
            // whatever the input geometry.
            this.ExtRingCount.Add = fields.TryGetValue(FeatureStatistics.ExtRingCount, out var tgv4);
            if (this.ExtRingCount.Add) this.ExtRingCount.FieldName = tgv4;

            this.ExtXMin.Add = fields.TryGetValue(FeatureStatistics.ExtXMin, out var tgv5);
            if (this.ExtXMin.Add) this.ExtXMin.FieldName = tgv5;
            this.ExtXMax.Add = fields.TryGetValue(FeatureStatistics.ExtXMax, out var tgv6);
            if (this.ExtXMax.Add) this.ExtXMax.FieldName = tgv6;

            this.ExtYMin.Add = fields.TryGetValue(FeatureStatistics.ExtYMin, out var tgv7);
            if (this.ExtYMin.Add) this.ExtYMin.FieldName = tgv7;
            this.ExtYMax.Add = fields.TryGetValue(FeatureStatistics.ExtYMax, out var tgv8);
            if (this.ExtYMax.Add) this.ExtYMax.FieldName = tgv8;

            // Fid follows the same pattern. GetFeatureStatistics drops it in Append mode, yet its
            // flag is still saved from whatever the fields parameter holds.
            this.Fid.Add = fields.TryGetValue(FeatureStatistics.Fid, out var tgv9);
            if (this.Fid.Add) this.Fid.FieldName = tgv9;

            this.FromX.Add = fields.TryGetValue(FeatureStatistics.FromX, out var tgv10);
            if (this.FromX.Add) this.FromX.FieldName = tgv10;
            this.FromY.Add = fields.TryGetValue(FeatureStatistics.FromY, out var tgv11);
            if (this.FromY.Add) this.FromY.FieldName = tgv11;

            this.IntRingCount.Add = fields.TryGetValue(FeatureStatistics.IntRingCount, out var tgv12);
            if (this.IntRingCount.Add) this.IntRingCount.FieldName = tgv12;

            this.LabelX.Add = fields.TryGetValue(FeatureStatistics.LabelX, out var tgv13);
            if (this.LabelX.Add) this.LabelX.FieldName = tgv13;
            this.LabelY.Add = fields.TryGetValue(FeatureStatistics.LabelY, out var tgv14);
            if (this.LabelY.Add) this.LabelY.FieldName = tgv14;

            this.Length.Add = fields.TryGetValue(FeatureStatistics.Length, out var tgv15);
            if (this.Length.Add) this.Length.FieldName = tgv15;

            this.M.Add = fields.TryGetValue(FeatureStatistics.M, out var tgv16);
            if (this.M.Add) this.M.FieldName = tgv16;
            this.MMin.Add = fields.TryGetValue(FeatureStatistics.MMin, out var tgv17);
            if (this.MMin.Add) this.MMin.FieldName = tgv17;
            this.MMax.Add = fields.TryGetValue(FeatureStatistics.MMax, out var tgv18);
            if (this.MMax.Add) this.MMax.FieldName = tgv18;
            this.MAvg.Add = fields.TryGetValue(FeatureStatistics.MAvg, out var tgv19);
            if (this.MAvg.Add) this.MAvg.FieldName = tgv19;

            // The nearest-to-center pair appears only in the MultiPoint list, and it is saved like
            // the others.
            this.NearestToCenterX.Add = fields.TryGetValue(FeatureStatistics.NearestToCenterX, out var tgv20);
            if (this.NearestToCenterX.Add) this.NearestToCenterX.FieldName = tgv20;
            this.NearestToCenterY.Add = fields.TryGetValue(FeatureStatistics.NearestToCenterY, out var tgv21);
            if (this.NearestToCenterY.Add) this.NearestToCenterY.FieldName = tgv21;

            this.PartsCount.Add = fields.TryGetValue(FeatureStatistics.PartsCount, out var tgv22);
            if (this.PartsCount.Add) this.PartsCount.FieldName = tgv22;

            this.ToX.Add = fields.TryGetValue(FeatureStatistics.ToX, out var tgv23);
            if (this.ToX.Add) this.ToX.FieldName = tgv23;
            this.ToY.Add = fields.TryGetValue(FeatureStatistics.ToY, out var tgv24);
            if (this.ToY.Add) this.ToY.FieldName = tgv24;

            this.VertsCount.Add = fields.TryGetValue(FeatureStatistics.VertsCount, out var tgv25);
            if (this.VertsCount.Add) this.VertsCount.FieldName = tgv25;

            // Z and M here are the single values that only the Point list offers; the Min, Max and
            // Avg triples that follow belong to the other geometry kinds.
            this.Z.Add = fields.TryGetValue(FeatureStatistics.Z, out var tgv26);
            if (this.Z.Add) this.Z.FieldName = tgv26;
            this.ZMin.Add = fields.TryGetValue(FeatureStatistics.ZMin, out var tgv27);
            if (this.ZMin.Add) this.ZMin.FieldName = tgv27;
            this.ZMax.Add = fields.TryGetValue(FeatureStatistics.ZMax, out var tgv28);
            if (this.ZMax.Add) this.ZMax.FieldName = tgv28;
            this.ZAvg.Add = fields.TryGetValue(FeatureStatistics.ZAvg, out var tgv29);
            if (this.ZAvg.Add) this.ZAvg.FieldName = tgv29;

            // Azimuth, Rhumb and DirAngle are offered only for polylines. Rhumb is the one Float
            // statistic.
            this.Azimuth.Add = fields.TryGetValue(FeatureStatistics.Azimuth, out var tgv30);
            if (this.Azimuth.Add) this.Azimuth.FieldName = tgv30;
            this.Rhumb.Add = fields.TryGetValue(FeatureStatistics.Rhumb, out var tgv31);
            if (this.Rhumb.Add) this.Rhumb.FieldName = tgv31;
            this.DirAngle.Add = fields.TryGetValue(FeatureStatistics.DirAngle, out var tgv32);
            if (this.DirAngle.Add) this.DirAngle.FieldName = tgv32;
        }

        /// <summary>
        /// Restores the dialog from the customizable properties. The mode is restored first; then,
        /// only if all 32 configs exist, each statistic's default field name and the set of
        /// selected statistics are restored. If any config is null, for example before
        /// SaveParametersState has ever run, the descriptions keep their constant default names and
        /// the selection stays as built.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            XtEnumValueParameter<FeatureStatisticsOutputType> outputType = (XtEnumValueParameter<FeatureStatisticsOutputType>)parameters["out_type"];
            // The mode is applied even when configs are missing, so after loading out_type always
            // matches the OutputType property.
            FeatureStatisticsOutputType selectedOutputType = OutputType;
            outputType.Value = selectedOutputType;

            XtParametersParameter<FeatureStatistics> fields = (XtParametersParameter<FeatureStatistics>)parameters["fields"];
            // These are the same description objects that UpdateParameters edits, so setting
            // DefaultFieldName here changes the names stored on this parameter's own descriptions.
            IDictionary<FeatureStatistics, XtParameterDescription> fieldsDescriptions = fields.Descriptions;

            // All-or-nothing check: a single null config skips both the name restore and the
            // selection restore, which keeps the dictionary initializers below from dereferencing
            // null.
            if (this.Area != null && this.CenterX != null && this.CenterY != null && this.ExtRingCount != null &&
                this.ExtXMax != null && this.ExtXMin != null && this.ExtYMax != null && this.ExtYMin != null &&
                this.Fid != null && this.FromX != null && this.FromY != null && this.IntRingCount != null &&
                this.LabelX != null && this.LabelY != null && this.Length != null && this.M != null &&
                this.MAvg != null && this.MMax != null && this.MMin != null && this.NearestToCenterX != null &&
                this.NearestToCenterY != null && this.PartsCount != null && this.ToX != null && this.ToY != null &&
                this.VertsCount != null && this.Z != null && this.ZAvg != null && this.ZMax != null &&
                this.ZMin != null && this.Azimuth != null && this.Rhumb != null && this.DirAngle != null)
            {
                // Saved field names keyed by statistic. A collection initializer throws on a
                // duplicate key, so each statistic must appear exactly once.
                Dictionary<FeatureStatistics, string> defaultFieldNames = new Dictionary<FeatureStatistics, string>
                                                                          {
                                                                              {FeatureStatistics.Area, Area.FieldName},
                                                                              {FeatureStatistics.CenterX, CenterX.FieldName},
                                                                              {FeatureStatistics.CenterY, CenterY.FieldName},
                                                                              {FeatureStatistics.ExtRingCount, ExtRingCount.FieldName},
                                                                              {FeatureStatistics.ExtXMax, ExtXMax.FieldName},
                                                                              {FeatureStatistics.ExtXMin, ExtXMin.FieldName},
                                                                              {FeatureStatistics.ExtYMax, ExtYMax.FieldName},
                                                                              {FeatureStatistics.ExtYMin, ExtYMin.FieldName},
                                                                              {FeatureStatistics.Fid, Fid.FieldName},
                                                                              {FeatureStatistics.FromX, FromX.FieldName},
                                                                              {FeatureStatistics.FromY, FromY.FieldName},
                                                                              {FeatureStatistics.IntRingCount, IntRingCount.FieldName},
                                                                              {FeatureStatistics.LabelX, LabelX.FieldName},
                                                                              {FeatureStatistics.LabelY, LabelY.FieldName},
                                                                              {FeatureStatistics.Length, Length.FieldName},
                                                                              {FeatureStatistics.M, M.FieldName},
                                                                              {FeatureStatistics.MAvg, MAvg.FieldName},
                                                                              {FeatureStatistics.MMax, MMax.FieldName},
                                                                              {FeatureStatistics.MMin, MMin.FieldName},
                                                                              {FeatureStatistics.NearestToCenterX, NearestToCenterX.FieldName},
                                                                              {FeatureStatistics.NearestToCenterY, NearestToCenterY.FieldName},
                                                                              {FeatureStatistics.PartsCount, PartsCount.FieldName},
                                                                              {FeatureStatistics.ToX, ToX.FieldName},
                                                                              {FeatureStatistics.ToY, ToY.FieldName},
                                                                              {FeatureStatistics.VertsCount, VertsCount.FieldName},
                                                                              {FeatureStatistics.Z, Z.FieldName},
                                                                              {FeatureStatistics.ZAvg, ZAvg.FieldName},
                                                                              {FeatureStatistics.ZMax, ZMax.FieldName},
                                                                              {FeatureStatistics.ZMin, ZMin.FieldName},
                                                                              {FeatureStatistics.Azimuth, Azimuth.FieldName},
                                                                              {FeatureStatistics.Rhumb, Rhumb.FieldName},
                                                                              {FeatureStatistics.DirAngle, DirAngle.FieldName}
                                                                          };
                // Indexing by key requires every statistic to be present in fields.Descriptions,
                // and the dictionary from GetFeatureStatisticsDescriptions has an entry for each
                // one. A null FieldName is copied as it is.
                foreach (var pair in defaultFieldNames)
                {
                    fieldsDescriptions[pair.Key].DefaultFieldName = pair.Value;
                }

                // The selection becomes the keys whose Add is true; for example, Add true on Area
                // and Length only yields Area and Length. The Where and Select form a deferred
                // query over this local dictionary, and that query is what gets assigned.
                fields.SelectedParametersKeys = new Dictionary<FeatureStatistics, bool>
                                                {
                                                    {FeatureStatistics.Area, Area.Add},
                                                    {FeatureStatistics.CenterX, CenterX.Add},
                                                    {FeatureStatistics.CenterY, CenterY.Add},
                                                    {FeatureStatistics.ExtRingCount, ExtRingCount.Add},
                                                    {FeatureStatistics.ExtXMax, ExtXMax.Add},
                                                    {FeatureStatistics.ExtXMin, ExtXMin.Add},
                                                    {FeatureStatistics.ExtYMax, ExtYMax.Add},
                                                    {FeatureStatistics.ExtYMin, ExtYMin.Add},
                                                    {FeatureStatistics.Fid, Fid.Add},
                                                    {FeatureStatistics.FromX, FromX.Add},
                                                    {FeatureStatistics.FromY, FromY.Add},
                                                    {FeatureStatistics.IntRingCount, IntRingCount.Add},
                                                    {FeatureStatistics.LabelX, LabelX.Add},
                                                    {FeatureStatistics.LabelY, LabelY.Add},
                                                    {FeatureStatistics.Length, Length.Add},
                                                    {FeatureStatistics.M, M.Add},
                                                    {FeatureStatistics.MAvg, MAvg.Add},
                                                    {FeatureStatistics.MMax, MMax.Add},
                                                    {FeatureStatistics.MMin, MMin.Add},
                                                    {FeatureStatistics.NearestToCenterX, NearestToCenterX.Add},
                                                    {FeatureStatistics.NearestToCenterY, NearestToCenterY.Add},
                                                    {FeatureStatistics.PartsCount, PartsCount.Add},
                                                    {FeatureStatistics.ToX, ToX.Add},
                                                    {FeatureStatistics.ToY, ToY.Add},
                                                    {FeatureStatistics.VertsCount, VertsCount.Add},
                                                    {FeatureStatistics.Z, Z.Add},
                                                    {FeatureStatistics.ZAvg, ZAvg.Add},
                                                    {FeatureStatistics.ZMax, ZMax.Add},
                                                    {FeatureStatistics.ZMin, ZMin.Add},
                                                    {FeatureStatistics.Azimuth, Azimuth.Add},
                                                    {FeatureStatistics.Rhumb, Rhumb.Add},
                                                    {FeatureStatistics.DirAngle, DirAngle.Add}
                                                }.Where(p => p.Value).Select(p => p.Key);
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Settings for the Area statistic. The attribute default is null, so the property stays
        /// null until SaveParametersState or the customization layer assigns it.
        /// </summary>
        [XtCustomizableProperty(null)]
        public AreaConfig Area { get; set; }

        /// <summary>
        /// Settings for CenterX, filled and restored together with the other configs.
        /// </summary>
        [XtCustomizableProperty(null)]
        public CenterXConfig CenterX { get; set; }

        /// <summary>
        /// Settings for CenterY, filled and restored together with the other configs.
        /// </summary>
        [XtCustomizableProperty(null)]
        public CenterYConfig CenterY { get; set; }

        /// <summary>
        /// Settings for the exterior ring count.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ExtRingCountConfig ExtRingCount { get; set; }

        /// <summary>
        /// Settings for the extent's minimum X.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ExtXMinConfig ExtXMin { get; set; }

        /// <summary>
        /// Settings for the extent's maximum X.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ExtXMaxConfig ExtXMax { get; set; }

        /// <summary>
        /// Settings for the extent's minimum Y.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ExtYMinConfig ExtYMin { get; set; }

        /// <summary>
        /// Settings for the extent's maximum Y.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ExtYMaxConfig ExtYMax { get; set; }

        /// <summary>
        /// Settings for the feature identifier statistic.
        /// </summary>
        [XtCustomizableProperty(null)]
        public FidConfig Fid { get; set; }

        /// <summary>
        /// Settings for the start X coordinate.
        /// </summary>
        [XtCustomizableProperty(null)]
        public FromXConfig FromX { get; set; }

        /// <summary>
        /// Settings for the start Y coordinate.
        /// </summary>
        [XtCustomizableProperty(null)]
        public FromYConfig FromY { get; set; }

        /// <summary>
        /// Settings for the interior ring count.
        /// </summary>
        [XtCustomizableProperty(null)]
        public IntRingCountConfig IntRingCount { get; set; }

        /// <summary>
        /// Settings for the label point X.
        /// </summary>
        [XtCustomizableProperty(null)]
        public LabelXConfig LabelX { get; set; }

        /// <summary>
        /// Settings for the label point Y.
        /// </summary>
        [XtCustomizableProperty(null)]
        public LabelYConfig LabelY { get; set; }

        /// <summary>
        /// Settings for Length.
        /// </summary>
        [XtCustomizableProperty(null)]
        public LengthConfig Length { get; set; }

        /// <summary>
        /// Settings for the single M value.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MConfig M { get; set; }

        /// <summary>
        /// Settings for the minimum M.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MMinConfig MMin { get; set; }

        /// <summary>
        /// Settings for the maximum M.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MMaxConfig MMax { get; set; }

        /// <summary>
        /// Settings for the average M.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MAvgConfig MAvg { get; set; }

        /// <summary>
        /// Settings for the nearest-to-center X.
        /// </summary>
        [XtCustomizableProperty(null)]
        public NearestToCenterXConfig NearestToCenterX { get; set; }

        /// <summary>
        /// Settings for the nearest-to-center Y.
        /// </summary>
        [XtCustomizableProperty(null)]
        public NearestToCenterYConfig NearestToCenterY { get; set; }

        /// <summary>
        /// Settings for the part count.
        /// </summary>
        [XtCustomizableProperty(null)]
        public PartsCountConfig PartsCount { get; set; }

        /// <summary>
        /// Settings for the end X coordinate.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ToXConfig ToX { get; set; }

        /// <summary>
        /// Settings for the end Y coordinate.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ToYConfig ToY { get; set; }

        /// <summary>
        /// Settings for the vertex count.
        /// </summary>
        [XtCustomizableProperty(null)]
        public VertsCountConfig VertsCount { get; set; }

        /// <summary>
        /// Settings for the single Z value.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ZConfig Z { get; set; }

        /// <summary>
        /// Settings for the minimum Z.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ZMinConfig ZMin { get; set; }

        /// <summary>
        /// Settings for the maximum Z.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ZMaxConfig ZMax { get; set; }

        /// <summary>
        /// Settings for the average Z.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ZAvgConfig ZAvg { get; set; }

        /// <summary>
        /// Settings for the azimuth.
        /// </summary>
        [XtCustomizableProperty(null)]
        public AzimuthConfig Azimuth { get; set; }

        /// <summary>
        /// Settings for the rhumb statistic.
        /// </summary>
        [XtCustomizableProperty(null)]
        public RhumbConfig Rhumb { get; set; }

        /// <summary>
        /// Settings for the direction angle. It is the last of the 32 configs that
        /// LoadParametersState requires to be non-null.
        /// </summary>
        [XtCustomizableProperty(null)]
        public DirAngleConfig DirAngle { get; set; }


        #endregion

        #region Internal Classes

        /// <summary>
        /// Holds whether the Area statistic is selected and the name of its output field. Every
        /// config class below has the same two hidden properties, whose attribute defaults are Add
        /// true and the matching default-name constant.
        /// </summary>
        public sealed class AreaConfig
        {
            /// <summary>
            /// Selection flag. SaveParametersState writes it from SelectedParameters, and
            /// LoadParametersState turns the flags back into SelectedParametersKeys.
            /// </summary>
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            /// <summary>
            /// Output field name. It is kept while Add is false, so a statistic that is selected
            /// again gets its last name back.
            /// </summary>
            [XtCustomizableProperty(AreaDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// CenterX selection and name, with CenterX as the default name and Double as the field
        /// type.
        /// </summary>
        public sealed class CenterXConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(CenterXDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// CenterY selection and name, with CenterY as the default name and Double as the field
        /// type.
        /// </summary>
        public sealed class CenterYConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(CenterYDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Exterior ring count selection and name, with ERingCount as the default name and Integer
        /// as the field type.
        /// </summary>
        public sealed class ExtRingCountConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ExtRingCountDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Extent minimum X selection and name, with ExtXMin as the default name.
        /// </summary>
        public sealed class ExtXMinConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ExtentXMinDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Extent maximum X selection and name, with ExtXMax as the default name.
        /// </summary>
        public sealed class ExtXMaxConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ExtentXMaxDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }


        /// <summary>
        /// Extent minimum Y selection and name, with ExtYMin as the default name.
        /// </summary>
        public sealed class ExtYMinConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ExtentYMinDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Extent maximum Y selection and name, with ExtYMax as the default name.
        /// </summary>
        public sealed class ExtYMaxConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ExtentYMaxDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Feature identifier selection and name, with FeatureID as the default name and Integer as
        /// the field type.
        /// </summary>
        public sealed class FidConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(FidDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Start X selection and name, with FromX as the default name.
        /// </summary>
        public sealed class FromXConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(FromXDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Start Y selection and name, with FromY as the default name.
        /// </summary>
        public sealed class FromYConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(FromYDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Interior ring count selection and name, with IRingCount as the default name and Integer
        /// as the field type.
        /// </summary>
        public sealed class IntRingCountConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(IntRingCountDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Label X selection and name, with LabelX as the default name.
        /// </summary>
        public sealed class LabelXConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(LabelXDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Label Y selection and name, with LabelY as the default name.
        /// </summary>
        public sealed class LabelYConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(LabelYDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Length selection and name, with Length as the default name and Double as the field type.
        /// </summary>
        public sealed class LengthConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(LengthDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Single M selection and name, with M as the default name.
        /// </summary>
        public sealed class MConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(MDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Minimum M selection and name, with MMin as the default name.
        /// </summary>
        public sealed class MMinConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(MMinDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Maximum M selection and name, with MMax as the default name.
        /// </summary>
        public sealed class MMaxConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(MMaxDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Average M selection and name, with MAvg as the default name.
        /// </summary>
        public sealed class MAvgConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(MAvgDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Nearest-to-center X selection and name, with NearCentX as the default name.
        /// </summary>
        public sealed class NearestToCenterXConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(NearestToCenterXDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Nearest-to-center Y selection and name, with NearCentY as the default name.
        /// </summary>
        public sealed class NearestToCenterYConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(NearestToCenterYDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Part count selection and name, with PartCount as the default name and Integer as the
        /// field type.
        /// </summary>
        public sealed class PartsCountConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(PartsCountDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// End X selection and name, with ToX as the default name.
        /// </summary>
        public sealed class ToXConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ToXDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// End Y selection and name, with ToY as the default name.
        /// </summary>
        public sealed class ToYConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ToYDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Vertex count selection and name, with VertCount as the default name and Integer as the
        /// field type.
        /// </summary>
        public sealed class VertsCountConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(VerticesCountDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Single Z selection and name, with Z as the default name.
        /// </summary>
        public sealed class ZConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ZDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Minimum Z selection and name, with ZMin as the default name.
        /// </summary>
        public sealed class ZMinConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ZMinDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Maximum Z selection and name, with ZMax as the default name.
        /// </summary>
        public sealed class ZMaxConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ZMaxDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Average Z selection and name, with ZAvg as the default name.
        /// </summary>
        public sealed class ZAvgConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(ZAvgDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Azimuth selection and name, with Azimuth as the default name and Double as the field
        /// type.
        /// </summary>
        public sealed class AzimuthConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(AzimuthDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Rhumb selection and name, with Rhumb as the default name and Float as the field type.
        /// </summary>
        public sealed class RhumbConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(RhumbDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Direction angle selection and name, with DirAngle as the default name and Double as the
        /// field type.
        /// </summary>
        public sealed class DirAngleConfig
        {
            [XtCustomizableProperty(true, IsHidden = true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(DirAngleDefaultFieldName, IsHidden = true)]
            public string FieldName { get; set; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs the chosen field names through FieldNameValidator against the target workspace and
        /// object class description, and returns the corrected description for each statistic. Keys
        /// and descriptions come from two enumerations of the same unmodified dictionary, so index
        /// a in both arrays refers to the same entry. Example: a dictionary holding Area with name
        /// Area and Fid with name FeatureID yields a Double and an Integer description, and
        /// FixedFieldsDescriptions[0] and [1] are paired with whichever keys were enumerated first
        /// and second.
        /// </summary>
        internal static IDictionary<FeatureStatisticsParameterEnum, FieldNameValidator.FieldDescription> GetFixedFieldsDescriptions(
            IDictionary<FeatureStatistics, string> fieldNames,
            IWorkspace workspace,
            IObjectClassDescription objectClassDescription)
        {
            // The keys are copied into an array so that position a can be matched to the
            // validator's output afterwards.
            FeatureStatistics[] fieldNamesKeys = fieldNames.Keys.ToArray();
            // Each description carries the chosen name and the esri field type derived through
            // GetFieldType, so a statistic that GetFieldType does not list throws here, before any
            // validation.
            FieldNameValidator.FieldDescription[] fieldsDescriptions = fieldNames.Select(fieldName => new FieldNameValidator.FieldDescription(fieldName.Value, GetFieldType(fieldName.Key).ToEsriFieldType())).ToArray();
            // All names go to the validator in a single call, together with the workspace and the
            // object class description; null is passed as its second argument.
            var result = FieldNameValidator.Validate(fieldsDescriptions, null, workspace, objectClassDescription);
            // Results are paired by position, so this relies on FixedFieldsDescriptions having at
            // least as many entries as the input, in the same order. The cast to
            // FeatureStatisticsParameterEnum keeps each key's underlying integer value.
            return Enumerable.Range(0, fieldsDescriptions.Length)
                             .ToDictionary(a => (FeatureStatisticsParameterEnum) fieldNamesKeys[a], a => result.FixedFieldsDescriptions[a]);
        }

        /// <summary>
        /// Lists the statistics that apply to one geometry kind: 5 for Point, 17 for MultiPoint, 23
        /// for Polyline and 21 for Polygon, each list starting with Fid. Any other value, including
        /// a combination of flags, gets every FeatureStatistics member.
        /// </summary>
        public static IEnumerable<FeatureStatistics> GetFeatureStatistics(XtGeometryType geometryType)
        {
            switch (geometryType)
            {
                // Points get the single Z and M values instead of the Min, Max and Avg triples,
                // and no extent, count, length or area statistics.
                case XtGeometryType.Point:
                    return new[]
                           {
                               FeatureStatistics.Fid,
                               FeatureStatistics.CenterX,
                               FeatureStatistics.CenterY,
                               FeatureStatistics.Z,
                               FeatureStatistics.M
                           };
                // MultiPoint is the only kind that offers the nearest-to-center coordinates.
                case XtGeometryType.MultiPoint:
                    return new[]
                           {
                               FeatureStatistics.Fid,
                               FeatureStatistics.ExtXMin,
                               FeatureStatistics.ExtXMax,
                               FeatureStatistics.ExtYMin,
                               FeatureStatistics.ExtYMax,
                               FeatureStatistics.VertsCount,
                               FeatureStatistics.PartsCount,
                               FeatureStatistics.CenterX,
                               FeatureStatistics.CenterY,
                               FeatureStatistics.NearestToCenterX,
                               FeatureStatistics.NearestToCenterY,
                               FeatureStatistics.ZMin,
                               FeatureStatistics.ZMax,
                               FeatureStatistics.ZAvg,
                               FeatureStatistics.MMin,
                               FeatureStatistics.MMax,
                               FeatureStatistics.MAvg
                           };
                // Polyline alone offers the start and end coordinates and the three direction
                // statistics Azimuth, Rhumb and DirAngle, and it shares Length with Polygon.
                case XtGeometryType.Polyline:
                    return new[]
                           {
                               FeatureStatistics.Fid,
                               FeatureStatistics.ExtXMin,
                               FeatureStatistics.ExtXMax,
                               FeatureStatistics.ExtYMin,
                               FeatureStatistics.ExtYMax,
                               FeatureStatistics.VertsCount,
                               FeatureStatistics.PartsCount,
                               FeatureStatistics.CenterX,
                               FeatureStatistics.CenterY,
                               FeatureStatistics.FromX,
                               FeatureStatistics.FromY,
                               FeatureStatistics.ToX,
                               FeatureStatistics.ToY,
                               FeatureStatistics.Length,
                               FeatureStatistics.ZMin,
                               FeatureStatistics.ZMax,
                               FeatureStatistics.ZAvg,
                               FeatureStatistics.MMin,
                               FeatureStatistics.MMax,
                               FeatureStatistics.MAvg,
                               FeatureStatistics.Azimuth,
                               FeatureStatistics.Rhumb,
                               FeatureStatistics.DirAngle
                           };
                // Polygon alone offers the two ring counts, the label coordinates and Area.
                case XtGeometryType.Polygon:
                    return new[]
                           {
                               FeatureStatistics.Fid,
                               FeatureStatistics.ExtXMin,
                               FeatureStatistics.ExtXMax,
                               FeatureStatistics.ExtYMin,
                               FeatureStatistics.ExtYMax,
                               FeatureStatistics.VertsCount,
                               FeatureStatistics.PartsCount,
                               FeatureStatistics.IntRingCount,
                               FeatureStatistics.ExtRingCount,
                               FeatureStatistics.CenterX,
                               FeatureStatistics.CenterY,
                               FeatureStatistics.LabelX,
                               FeatureStatistics.LabelY,
                               FeatureStatistics.Area,
                               FeatureStatistics.Length,
                               FeatureStatistics.ZMin,
                               FeatureStatistics.ZMax,
                               FeatureStatistics.ZAvg,
                               FeatureStatistics.MMin,
                               FeatureStatistics.MMax,
                               FeatureStatistics.MAvg
                           };
                // Example: Point combined with Polygon matches no single case and falls through to
                // the full list of enum members.
                default:
                    return ((FeatureStatistics[])Enum.GetValues(typeof(FeatureStatistics))).Cast<FeatureStatistics>();
            }
        }

        /// <summary>
        /// Filters all FeatureStatistics members by output mode. Append drops Fid,
        /// OutputFeatureClass drops the four extent bounds, and OutputTable and any other value
        /// keep every member.
        /// </summary>
        public static IEnumerable<FeatureStatistics> GetFeatureStatistics(FeatureStatisticsOutputType outputType)
        {
            IEnumerable<FeatureStatistics> result = ((FeatureStatistics[])Enum.GetValues(typeof(FeatureStatistics))).Cast<FeatureStatistics>();
            switch (outputType)
            {
                case FeatureStatisticsOutputType.Append:
                    // Example: in Append mode the result is every member except Fid, still in enum
                    // order.
                    return result.Where(x => x != FeatureStatistics.Fid);
                case FeatureStatisticsOutputType.OutputTable:
                    return result;
                case FeatureStatisticsOutputType.OutputFeatureClass:
                    // Four inequalities remove ExtXMin, ExtXMax, ExtYMin and ExtYMax and keep the
                    // rest in enum order.
                    return result.Where(x => x != FeatureStatistics.ExtXMin && x != FeatureStatistics.ExtXMax && x != FeatureStatistics.ExtYMin && x != FeatureStatistics.ExtYMax);
                default:
                    return result;
            }
        }

        /// <summary>
        /// Builds one description for each of the 32 statistics. Each takes its constant default
        /// field name, the display name and description that ReflectionUtils reads from the enum
        /// member, and the type from GetFieldType, with ShowDescriptions off.
        /// canUpdateExistingFields true gives ReadCreate and false gives Create; UpdateParameters
        /// later overwrites the editing type for the current mode.
        /// </summary>
        internal static IDictionary<FeatureStatistics, XtParameterDescription> GetFeatureStatisticsDescriptions(bool canUpdateExistingFields)
        {
           // A new dictionary is built on every call, so the DefaultFieldName and EditingTypes
           // changes that LoadParametersState and UpdateParameters make to one parameter's
           // descriptions do not reach the result of any other call.
           return new Dictionary<FeatureStatistics, XtParameterDescription>
                  {
                      {FeatureStatistics.Fid, new XtParameterDescription
                                              {
                                                  DefaultFieldName = FidDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Fid),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Fid),
                                                  FieldType = GetFieldType(FeatureStatistics.Fid),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ExtXMin, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ExtentXMinDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ExtXMin),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ExtXMin),
                                                  FieldType = GetFieldType(FeatureStatistics.ExtXMin),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ExtXMax, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ExtentXMaxDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ExtXMax),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ExtXMax),
                                                  FieldType = GetFieldType(FeatureStatistics.ExtXMax),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ExtYMin, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ExtentYMinDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ExtYMin),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ExtYMin),
                                                  FieldType = GetFieldType(FeatureStatistics.ExtYMin),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ExtYMax, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ExtentYMaxDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ExtYMax),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ExtYMax),
                                                  FieldType = GetFieldType(FeatureStatistics.ExtYMax),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.VertsCount, new XtParameterDescription
                                              {
                                                  DefaultFieldName = VerticesCountDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.VertsCount),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.VertsCount),
                                                  FieldType = GetFieldType(FeatureStatistics.VertsCount),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.PartsCount, new XtParameterDescription
                                              {
                                                  DefaultFieldName = PartsCountDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.PartsCount),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.PartsCount),
                                                  FieldType = GetFieldType(FeatureStatistics.PartsCount),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.IntRingCount, new XtParameterDescription
                                              {
                                                  DefaultFieldName = IntRingCountDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.IntRingCount),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.IntRingCount),
                                                  FieldType = GetFieldType(FeatureStatistics.IntRingCount),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ExtRingCount, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ExtRingCountDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ExtRingCount),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ExtRingCount),
                                                  FieldType = GetFieldType(FeatureStatistics.ExtRingCount),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.CenterX, new XtParameterDescription
                                              {
                                                  DefaultFieldName = CenterXDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.CenterX),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.CenterX),
                                                  FieldType = GetFieldType(FeatureStatistics.CenterX),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.CenterY, new XtParameterDescription
                                              {
                                                  DefaultFieldName = CenterYDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.CenterY),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.CenterY),
                                                  FieldType = GetFieldType(FeatureStatistics.CenterY),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.NearestToCenterX, new XtParameterDescription
                                              {
                                                  DefaultFieldName = NearestToCenterXDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.NearestToCenterX),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.NearestToCenterX),
                                                  FieldType = GetFieldType(FeatureStatistics.NearestToCenterX),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.NearestToCenterY, new XtParameterDescription
                                              {
                                                  DefaultFieldName = NearestToCenterYDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.NearestToCenterY),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.NearestToCenterY),
                                                  FieldType = GetFieldType(FeatureStatistics.NearestToCenterY),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.FromX, new XtParameterDescription
                                              {
                                                  DefaultFieldName = FromXDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.FromX),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.FromX),
                                                  FieldType = GetFieldType(FeatureStatistics.FromX),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.FromY, new XtParameterDescription
                                              {
                                                  DefaultFieldName = FromYDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.FromY),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.FromY),
                                                  FieldType = GetFieldType(FeatureStatistics.FromY),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ToX, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ToXDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ToX),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ToX),
                                                  FieldType = GetFieldType(FeatureStatistics.ToX),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ToY, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ToYDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ToY),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ToY),
                                                  FieldType = GetFieldType(FeatureStatistics.ToY),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.LabelX, new XtParameterDescription
                                              {
                                                  DefaultFieldName = LabelXDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.LabelX),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.LabelX),
                                                  FieldType = GetFieldType(FeatureStatistics.LabelX),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.LabelY, new XtParameterDescription
                                              {
                                                  DefaultFieldName = LabelYDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.LabelY),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.LabelY),
                                                  FieldType = GetFieldType(FeatureStatistics.LabelY),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.Area, new XtParameterDescription
                                              {
                                                  DefaultFieldName = AreaDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Area),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Area),
                                                  FieldType = GetFieldType(FeatureStatistics.Area),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.Length, new XtParameterDescription
                                              {
                                                  DefaultFieldName = LengthDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Length),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Length),
                                                  FieldType = GetFieldType(FeatureStatistics.Length),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.Z, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ZDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Z),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Z),
                                                  FieldType = GetFieldType(FeatureStatistics.Z),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ZMin, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ZMinDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ZMin),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ZMin),
                                                  FieldType = GetFieldType(FeatureStatistics.ZMin),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ZMax, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ZMaxDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ZMax),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ZMax),
                                                  FieldType = GetFieldType(FeatureStatistics.ZMax),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.ZAvg, new XtParameterDescription
                                              {
                                                  DefaultFieldName = ZAvgDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.ZAvg),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.ZAvg),
                                                  FieldType = GetFieldType(FeatureStatistics.ZAvg),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.M, new XtParameterDescription
                                              {
                                                  DefaultFieldName = MDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.M),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.M),
                                                  FieldType = GetFieldType(FeatureStatistics.M),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.MMin, new XtParameterDescription
                                              {
                                                  DefaultFieldName = MMinDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.MMin),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.MMin),
                                                  FieldType = GetFieldType(FeatureStatistics.MMin),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.MMax, new XtParameterDescription
                                              {
                                                  DefaultFieldName = MMaxDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.MMax),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.MMax),
                                                  FieldType = GetFieldType(FeatureStatistics.MMax),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.MAvg, new XtParameterDescription
                                              {
                                                  DefaultFieldName = MAvgDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.MAvg),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.MAvg),
                                                  FieldType = GetFieldType(FeatureStatistics.MAvg),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.Azimuth, new XtParameterDescription
                                              {
                                                  DefaultFieldName = AzimuthDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Azimuth),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Azimuth),
                                                  FieldType = GetFieldType(FeatureStatistics.Azimuth),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.Rhumb, new XtParameterDescription
                                              {
                                                  DefaultFieldName = RhumbDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.Rhumb),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.Rhumb),
                                                  FieldType = GetFieldType(FeatureStatistics.Rhumb),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      },
                      {FeatureStatistics.DirAngle, new XtParameterDescription
                                              {
                                                  DefaultFieldName = DirAngleDefaultFieldName,
                                                  Description = ReflectionUtils.GetEnumDescription(FeatureStatistics.DirAngle),
                                                  DisplayName = ReflectionUtils.GetEnumDisplayName(FeatureStatistics.DirAngle),
                                                  FieldType = GetFieldType(FeatureStatistics.DirAngle),
                                                  EditingTypes = canUpdateExistingFields ? XtParameterEditingType.ReadCreate : XtParameterEditingType.Create,
                                                  ShowDescriptions = false
                                              }
                      }
                  };
        }

        /// <summary>
        /// Creates an unsaved field definition for one statistic with the given name. The type
        /// comes from GetFieldType, and the field is optional, nullable and editable. Example:
        /// ConstructField with Rhumb and the name Rhumb yields a field whose type is converted from
        /// XtFieldType.Float.
        /// </summary>
        internal static IField ConstructField(FeatureStatistics statistics, string fieldName)
        {
            IField field = new FieldClass();
            // The FieldClass object is created through IField, and its setters live on IFieldEdit,
            // which is reached by casting the same object.
            IFieldEdit fieldEdit = (IFieldEdit)field;
            // The _2 members are the ArcObjects setter forms of the field's properties.
            fieldEdit.Name_2 = fieldName;
            // The XtFieldType is converted with ToEsriFieldType, so a statistic without a
            // GetFieldType case throws before any field is returned.
            fieldEdit.Type_2 = GetFieldType(statistics).ToEsriFieldType();
            // The field is not required and accepts nulls, so a row can exist without a value in
            // it.
            fieldEdit.Required_2 = false;
            fieldEdit.IsNullable_2 = true;
            fieldEdit.Editable_2 = true;

            // The same object is returned as IField, with every property set through the edit
            // interface above.
            return field;
        }

        #endregion
    }
}
