/*
 * Adds X, Y and optionally Z coordinate fields to an input feature layer and fills them from each
 * feature's geometry, as a geoprocessing tool built on XtBaseTool. ConstructParameters declares
 * six parameters keyed by the name constants, and UpdateParameters narrows their choices from the
 * input layer and the effective output spatial reference. Those choices are the point locations,
 * the XY format, whether Z is offered and the field types, and UpdateParameters also declares the
 * new fields on the derived output schema. ValidateParameterInternal rejects unsuitable inputs or
 * combinations, and Execute reads the same parameters, settles the final coordinate format and
 * spatial reference, then hands the work to XyCoordinateCalculator. SaveParametersState and
 * LoadParametersState copy the selections to and from the customizable properties so they carry
 * over between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.AddXYZ
{
    /// <summary>
    ///     The IxdaVan tool to add XYZ.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtAddXYZTool : XtBaseTool
    {
        /// <summary>
        /// Default field names used by the customizable FieldName properties of XCoordConfig,
        /// YCoordConfig and ZCoordConfig. The defaults shown in the fields parameter itself come
        /// from DefaultFieldNames instead.
        /// </summary>
        private const string XDefaultFieldName = "X";

        private const string YDefaultFieldName = "Y";

        private const string ZDefaultFieldName = "Z";

        /// <summary>
        /// The string values are the keys every parameter is created with in ConstructParameters
        /// and looked up by in all other methods here. Changing a value renames that parameter for
        /// every caller that uses the name.
        /// </summary>
        private const string InputFeaturesParamName = "in_features";

        private const string FieldsParamName = "fields";

        private const string PointLocationParamName = "point_location";

        private const string OutputSpatialReferenceParamName = "spatial_ref";

        private const string AngularUnitsFormatParamName = "angular_units_format";

        private const string OutputFeaturesParamName = "out_features";

        /// <summary>
        /// Output field type for each coordinate when the XY format is Double: X, Y and Z all
        /// become double fields.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, esriFieldType> DoubleFieldTypes =
            new Dictionary<CoordinateParameter, esriFieldType>
            {
                { CoordinateParameter.X, esriFieldType.esriFieldTypeDouble },
                { CoordinateParameter.Y, esriFieldType.esriFieldTypeDouble },
                { CoordinateParameter.Z, esriFieldType.esriFieldTypeDouble }
            };

        /// <summary>
        /// Output field type for each coordinate when a non-Double XY format is in effect: X and Y
        /// become string fields, while Z stays a double in either format.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, esriFieldType> StringFieldTypes =
            new Dictionary<CoordinateParameter, esriFieldType>
            {
                { CoordinateParameter.X, esriFieldType.esriFieldTypeString },
                { CoordinateParameter.Y, esriFieldType.esriFieldTypeString },
                { CoordinateParameter.Z, esriFieldType.esriFieldTypeDouble }
            };

        /// <summary>
        /// Default field name for each coordinate, taken from resources. ConstructParameters turns
        /// each entry into an XtParameterDescription, so the keys of this dictionary also decide
        /// which coordinates the fields parameter describes.
        /// </summary>
        private static readonly Dictionary<CoordinateParameter, string> DefaultFieldNames =
            new Dictionary<CoordinateParameter, string>
            {
                { CoordinateParameter.X, Resources.apmm },
                { CoordinateParameter.Y, Resources.apvo },
                { CoordinateParameter.Z, Resources.apdj }
            };

        /// <summary>
        /// Answer of the most recent CanBeExecutedInBackground call. It starts as true and persists
        /// between calls, so when the lookup throws, the previous answer is returned instead of a
        /// fresh one.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        ///     Constructor.
        /// </summary>
        public XtAddXYZTool()
            : base(Resources.apbk, Resources.LocalizedText313) { }

        /// <summary>
        ///     Gets or sets the X coordinate field.
        /// </summary>
        [XtCustomizableProperty(null)]
        public XCoordConfig XCoordField { get; set; }

        /// <summary>
        ///     Gets or sets the Y coordinate field.
        /// </summary>
        [XtCustomizableProperty(null)]
        public YCoordConfig YCoordField { get; set; }

        /// <summary>
        ///     Gets or sets the Z coordinate field.
        /// </summary>
        [XtCustomizableProperty(null)]
        public ZCoordConfig ZCoordField { get; set; }

        /// <summary>
        /// Gets or sets the XY format.
        /// </summary>
        [XtCustomizableProperty(XyConvertMode.Double)]
        public XyConvertMode XYCoordFormat { get; set; }

        /// <summary>
        /// Gets or sets the source point location.
        /// </summary>
        [XtCustomizableProperty(PointLocation.Centroid)]
        public PointLocation SourcePointLocation { get; set; }

        /// <summary>
        ///     Determines whether the instance can be executed in the background.
        /// </summary>
        /// <param name="parameters">
        ///     The parameters.
        /// </param>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Returns false while an edit session is in progress. Otherwise it returns true unless
            // the input layer's workspace is a personal geodatabase or a shapefile workspace. Any
            // exception is swallowed and the cached value from the previous call is returned,
            // which is true on the first call.
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // The casts assume the input parameter holds a feature layer whose feature class
                // is an IDataset. A failed cast or a null along the way ends up in the empty
                // catch.
                IWorkspace workspace =
                    ((IDataset)((XtFeatureLayerParameter)parameters[InputFeaturesParamName])
                        .FeatureLayer.FeatureClass).Workspace;
                _canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace() && !workspace.IsShapefileWorkspace();
            }
            catch { }
            // The field is never null here, because it starts as true and is only ever assigned
            // bool values.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        ///     Constructs the parameters.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // The input accepts point, multipoint, polyline and polygon layers. No other geometry
            // type is offered.
            XtFeatureLayerParameter inputFeaturesParam = new XtFeatureLayerParameter(Name,
                                                                                     InputFeaturesParamName,
                                                                                     XtParameterType.Required,
                                                                                     XtParameterDirection.Input)
            {
                SupportedGeometryTypes =
                    XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
            };

            // Gets one description per coordinate in DefaultFieldNames, and each starts as a Text
            // field with IsFieldTypeHardSpecified set. UpdateParameters and field validation later
            // rewrite FieldType to match the chosen XY format. The trailing array passes X, Y and
            // Z as the keys.
            XtParametersParameter<CoordinateParameter> fieldsParam =
                new XtParametersParameter<CoordinateParameter>(Name,
                                                               FieldsParamName,
                                                               XtParameterType.Required,
                                                               DefaultFieldNames.ToDictionary(kv => kv.Key,
                                                                                              kv =>
                                                                                              new XtParameterDescription
                                                                                              {
                                                                                                  DefaultFieldName
                                                                                                      = kv.Value,
                                                                                                  Description =
                                                                                                      ReflectionUtils
                                                                                                  .GetEnumDescription(kv.Key),
                                                                                                  DisplayName =
                                                                                                      ReflectionUtils
                                                                                                  .GetEnumDisplayName(kv.Key),
                                                                                                  FieldType =
                                                                                                      XtFieldType.Text,
                                                                                                  IsFieldTypeHardSpecified
                                                                                                      = true,
                                                                                                  ShowDescriptions
                                                                                                      = false
                                                                                              }),
                                                               new[]
                                                               {
                                                                   CoordinateParameter.X, CoordinateParameter.Y,
                                                                   CoordinateParameter.Z
                                                               });

            // Optional output coordinate system. When it is empty, UpdateParameters and the XY
            // format validation use the input layer's spatial reference instead.
            XtCoordinateSystemParameter outputSpatialReferenceParam = new XtCoordinateSystemParameter(Name,
                                                                                                      OutputSpatialReferenceParamName,
                                                                                                      XtParameterType.
                                                                                                          Optional,
                                                                                                      XtParameterDirection
                                                                                                          .Input);

            // Created without a value list. UpdateParameters fills it through ReInitialize from
            // the input shape type.
            XtEnumValueParameter<PointLocation> pointLocation = new XtEnumValueParameter<PointLocation>(Name,
                                                                                                        PointLocationParamName,
                                                                                                        XtParameterType.Optional,
                                                                                                        XtParameterDirection
                                                                                                            .Input);

            // Created without a value list. UpdateParameters and UpdateAngularParameter fill it
            // according to whether the output can be geographic.
            XtEnumValueParameter<XyConvertMode> outputAngularUnits
                = new XtEnumValueParameter<XyConvertMode>(Name,
                                                          AngularUnitsFormatParamName,
                                                          XtParameterType.Optional,
                                                          XtParameterDirection.Input);

            // Derived output standing for the modified input. The schema clones the input through
            // CloneDependency and applies no field rule of its own, and UpdateParameters later
            // sets the geometry type and AdditionalFields on it.
            XtFeatureClassParameter outputFeaturesParam = new XtFeatureClassParameter(Name,
                                                                                      OutputFeaturesParamName,
                                                                                      XtParameterType.Derived,
                                                                                      XtParameterDirection.Output)
            {
                GpParameterEdit =
                {
                    Schema = new GPFeatureSchemaClass
                             {
                                 CloneDependency = true,
                                 ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentAsSpecified,
                                 FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified,
                                 FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsNone,
                                 GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified
                             }
                }
            };

            // Ties the derived output, the output spatial reference and the fields parameter to
            // the input layer, and also ties the fields parameter to the XY format. The boolean
            // argument is interpreted by AddDependency.
            outputFeaturesParam.AddDependency(inputFeaturesParam, false);
            outputSpatialReferenceParam.AddDependency(inputFeaturesParam, true);
            fieldsParam.AddDependency(inputFeaturesParam, false);
            fieldsParam.AddDependency(outputAngularUnits, true);

            // Every other method looks parameters up by name, so the order of this collection does
            // not affect them.
            return new XtParameters
                   {
                       inputFeaturesParam,
                       fieldsParam,
                       pointLocation,
                       outputSpatialReferenceParam,
                       outputAngularUnits,
                       outputFeaturesParam
                   };
        }

        /// <summary>
        ///     Updates the parameters.
        /// </summary>
        /// <param name="parameters">
        ///     The parameters.
        /// </param>
        /// <param name="gpEnvManager">The GP environment manager</param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // Runs the base update first, then derives everything else from the input layer. With
            // an empty input, the shape type stays Missing, Z is assumed present and the spatial
            // reference stays null, which keeps every option open.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputLayerParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            XtGeometryType shapeType = XtGeometryType.Missing;
            bool hasZ = true;
            IXtSpatialReference fcSpatialReference = null;
            if (!inputLayerParam.IsEmpty)
            {
                shapeType = inputLayerParam.ShapeType;
                fcSpatialReference = inputLayerParam.SpatialReference;
                hasZ = inputLayerParam.HasZ;
            }

            // Update XY Format.
            XtCoordinateSystemParameter outputSpatialReferenceParam
                = (XtCoordinateSystemParameter)parameters[OutputSpatialReferenceParamName];
            // The effective output spatial reference is the chosen coordinate system, or the
            // input's own reference when none is chosen.
            IXtSpatialReference outputSpatialReference =
                outputSpatialReferenceParam.IsEmpty
                    ? fcSpatialReference
                    : outputSpatialReferenceParam.CoordinateSystem;

            // A null reference counts as possibly geographic, so every XY format stays listed
            // until a non-geographic system is known. Any other reference type limits the list to
            // Double alone.
            bool outputCanBeGeographic = outputSpatialReference == null ||
                                         outputSpatialReference.SpatialReferenceType
                                         == XtSpatialReferenceType.Geographic;

            XyConvertMode[] availableAngularUnits
                = outputCanBeGeographic
                      ? Enum.GetValues(typeof(XyConvertMode)).Cast<XyConvertMode>().ToArray()
                      : new[] { XyConvertMode.Double };

            XtEnumValueParameter<XyConvertMode> outputAngularParam
                = (XtEnumValueParameter<XyConvertMode>)parameters[AngularUnitsFormatParamName];
            // ReInitialize receives the current value together with the new list, so the existing
            // selection is passed along.
            outputAngularParam.ReInitialize(availableAngularUnits,
                                            outputAngularParam.Value);
            // angularSetting is the format that the code below actually uses. An empty parameter
            // means Double, and a non-Double choice drops back to Double when the effective
            // reference is null or projected. For example, with a projected output, a non-Double
            // value left in the parameter still produces Double field types.
            XyConvertMode angularSetting = outputAngularParam.IsEmpty
                                               ? XyConvertMode.Double
                                               : outputAngularParam.Value;
            if (angularSetting != XyConvertMode.Double)
            {
                if (outputSpatialReference == null ||
                    outputSpatialReference.SpatialReferenceType
                    == XtSpatialReferenceType.Projected)
                {
                    angularSetting = XyConvertMode.Double;
                }
            }

            // Update location points.
            XtEnumValueParameter<PointLocation> pointLocationParam
                = (XtEnumValueParameter<PointLocation>)parameters[PointLocationParamName];
            // Offers the point locations that GetPointLocations yields for the input shape type.
            // With no input the shape type is Missing, so every location is listed.
            pointLocationParam.ReInitialize(GetPointLocations(shapeType).ToArray(), pointLocationParam.Value);

            XtParametersParameter<CoordinateParameter> fieldsParam =
                (XtParametersParameter<CoordinateParameter>)parameters[FieldsParamName];

            // Update field parameter description
            foreach (XtParameterDescription fieldParameterDescription in fieldsParam.Descriptions.Values)
            {
                // Sets each description to Text for Double and to Float otherwise. The next loop
                // then assigns each of X, Y and Z its type from the chosen dictionary, so the
                // value left on each description comes from that dictionary.
                fieldParameterDescription.FieldType = angularSetting == XyConvertMode.Double
                                                          ? XtFieldType.Text
                                                          : XtFieldType.Float;
            }

            Dictionary<CoordinateParameter, esriFieldType> availableFieldTypes
                = angularSetting == XyConvertMode.Double
                      ? DoubleFieldTypes
                      : StringFieldTypes;
            foreach (KeyValuePair<CoordinateParameter, esriFieldType> pair in availableFieldTypes)
            {
                fieldsParam.Descriptions[pair.Key].FieldType = XtFieldUtils.ToXtFieldType(pair.Value);
            }

            // Z is offered only when the input has Z values and is not a polygon. With an empty
            // input, hasZ is true and the shape type is Missing, so Z stays available.
            IEnumerable<CoordinateParameter> availableCompnents =
                Enum.GetValues(typeof(CoordinateParameter)).Cast<CoordinateParameter>();
            if ((!hasZ || shapeType == XtGeometryType.Polygon))
            {
                availableCompnents = availableCompnents.Where(c => c != CoordinateParameter.Z);
            }

            fieldsParam.AvailableKeys = availableCompnents;
            // MakeValueValid is called only after AvailableKeys has been replaced, so it sees the
            // reduced key set.
            fieldsParam.MakeValueValid();

            // The output schema is reset on every update: its geometry type follows the input
            // shape, and AdditionalFields is cleared so that fields from an earlier selection are
            // dropped.
            XtFeatureClassParameter outputParam = (XtFeatureClassParameter)parameters[OutputFeaturesParamName];
            IGPFeatureSchema schema = outputParam.GpParameter3.Schema as IGPFeatureSchema;
            XtGpUtilities.UpdateSchemaGeometryType(outputParam, shapeType);
            schema.AdditionalFields = null;

            IDictionary<CoordinateParameter, string> selectedParameters = fieldsParam.SelectedParameters;

            if (null != selectedParameters &&
                selectedParameters.Any() == true)
            {
                // Add additional fields for X, Y, and Z.
                IXtFields fields = inputLayerParam.Fields;
                // Declares a field only for a selected name that the input does not already have.
                // A name that Find locates at index 0 or higher is left alone. When the input has
                // no fields, fieldIndex is null and every selected name is declared. Each new
                // field is nullable, editable, aliased by its own name and typed from
                // availableFieldTypes, so X in a non-Double format becomes a string field.
                IFieldsEdit addFields = new FieldsClass();
                foreach (var selectedParameter in selectedParameters)
                {
                    int? fieldIndex = fields?.Find(selectedParameter.Value);
                    if (!fieldIndex.HasValue || fieldIndex.Value < 0)
                    {
                        IFieldEdit field = new FieldClass
                                           {
                                               Name = selectedParameter.Value,
                                               IsNullable = true,
                                               Type = availableFieldTypes[selectedParameter.Key],
                                               AliasName = selectedParameter.Value,
                                               Required = false,
                                               Editable = true
                                           };
                        addFields.AddField(field);
                    }
                }

                // Assigned whenever something is selected, even if every selected name already
                // existed and no field was added. With no selection, AdditionalFields stays null
                // from the reset above.
                schema.AdditionalFields = addFields;
            }

            // Runs last and lists the XY formats once more, this time also enabling or disabling
            // the parameter.
            UpdateAngularParameter(parameters, outputSpatialReference);
        }

        /// <summary>
        /// Disables the XY format parameter when the reference is known and not geographic.
        /// Otherwise it enables the parameter and offers every XyConvertMode value, keeping the
        /// current one. Enabled is set through a cast to
        /// XtBaseParameter&lt;SoldeVikGPCollectionParameter&gt;.
        /// </summary>
        private void UpdateAngularParameter(IXtParameters parameters, IXtSpatialReference outputSpatialReference)
        {
            XyConvertMode[] modes = outputSpatialReference == null
                                    || outputSpatialReference.SpatialReferenceType == XtSpatialReferenceType.Geographic
                                        ? (XyConvertMode[])(Enum.GetValues(typeof(XyConvertMode)))
                                        : null;
            XtEnumValueParameter<XyConvertMode> param =
                (XtEnumValueParameter<XyConvertMode>)parameters[AngularUnitsFormatParamName];
            if (modes == null)
            {
                ((XtBaseParameter<SoldeVikGPCollectionParameter>)param).Enabled = false;
                return;
            }
            ((XtBaseParameter<SoldeVikGPCollectionParameter>)param).Enabled = true;
            param.ReInitialize(modes, param.Value);
        }

        /// <summary>
        ///     Validates the specified parameter.
        /// </summary>
        /// <param name="result">
        ///     The result.
        /// </param>
        /// <param name="param">
        ///     The parameter to validate.
        /// </param>
        /// <param name="parameters">
        ///     The parameters.
        /// </param>
        /// <param name="gpEnvManager">The Geoprocessing environment manager.</param>
        /// <param name="invokedFromGpTool">
        ///     The invoked from GP tool.
        /// </param>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                                         IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            // Validates one parameter per call, chosen by its name. Errors are added to the result
            // passed in, and any other name returns that result unchanged. Each case reads other
            // parameters by name, so it relies on the full set built by ConstructParameters.
            switch (param.Name)
            {
                case InputFeaturesParamName:
                    {
                        // Validate input.
                        IXtLayer layer = ((XtFeatureLayerParameter)param).Layer;
                        // Raster catalog layers and annotation feature classes are rejected with
                        // the same message, and the remaining input checks are skipped for them.
                        if (layer != null)
                        {
                            if (layer.LayerType == XtLayerType.RasterCatalogLayer)
                            {
                                result.AddError(Resources.LocalizedText53);
                                return result;
                            }

                            // When OriginalObject is not an IFeatureLayer, the annotation check is
                            // skipped.
                            var featureLayer = layer.AsTable.OriginalObject as IFeatureLayer;
                            if (!(featureLayer is null))
                            {
                                if (featureLayer.FeatureClass.FeatureType ==
                                    esriFeatureType.esriFTAnnotation)
                                {
                                    result.AddError(Resources.LocalizedText53);
                                    return result;
                                }
                            }
                        }

                        // Validate Editable.
                        IDataset dataset =
                            XtCalculateGeometryTool.GetTableOrWorkspace((XtFeatureLayerParameter)param);
                        // A null dataset from GetTableOrWorkspace skips all editability checks.
                        // The read-only, being-edited and multiple-lock checks run in that order,
                        // and only the first that applies is reported.
                        if (dataset != null)
                        {
                            if (dataset.IsReadOnly())
                            {
                                result.AddError(Resources.ResourceText083);
                            }
                            else if (dataset.IsBeingEdited())
                            {
                                result.AddError(Resources.LocalizedText045);
                            }
                            else if (dataset.HasMultipleLocks())
                            {
                                result.AddError(Resources.LocalizedText489);
                            }
                            else
                            {
                                // The dataset may be a workspace itself or a dataset inside one.
                                // Both checks below run on that workspace.
                                IWorkspace workspace = dataset is IWorkspace
                                                           ? (IWorkspace)dataset
                                                           : dataset.Workspace;

                                // check if data can be edited
                                try
                                {
                                    // An error is added only when the query succeeds and answers
                                    // no. A query that fails or throws adds nothing.
                                    if (workspace.TryGetCanEdit(out bool canEdit))
                                    {
                                        if (!canEdit)
                                        {
                                            result.AddError(Resources.LocalizedString246);
                                        }
                                    }
                                }

                                catch
                                {
                                }

                                //check if field can be added
                                try
                                {
                                    // Same pattern for whether fields can be added, which matters
                                    // because the output schema declares new fields.
                                    if (workspace.TryGetCanAddField(out bool canAddField))
                                    {
                                        if (!canAddField)
                                        {
                                            result.AddError(Resources.LocalizedString256);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Validate if contains rows
                        XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    }
                    break;
                case FieldsParamName:
                    {
                        // Field validation needs an input layer. Without one, the result is
                        // returned unchanged.
                        if (((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).Layer == null)
                        {
                            return result;
                        }

                        // Reads the XY format the way UpdateParameters does, with an empty value
                        // meaning Double. Unlike UpdateParameters, it does not fall back to Double
                        // for a projected reference.
                        XyConvertMode xyConvertMode = ((XtEnumValueParameter<XyConvertMode>)parameters[
                                                          AngularUnitsFormatParamName]).IsEmpty
                                                          ? XyConvertMode.Double
                                                          : ((XtEnumValueParameter<XyConvertMode>)parameters[
                                                                     AngularUnitsFormatParamName])
                                                      .Value;

                        // Validate Fields Parameter Descriptions.
                        XtParametersParameter<CoordinateParameter> xtParametersParameter =
                            (XtParametersParameter<CoordinateParameter>)param;

                        // Update field parameter description
                        foreach (KeyValuePair<CoordinateParameter, esriFieldType> pair in
                            (xyConvertMode == XyConvertMode.Double
                                 ? DoubleFieldTypes
                                 : StringFieldTypes))
                        {
                            // Refreshes the field types from the current format before the
                            // validator runs, so it checks against the types that format produces.
                            xtParametersParameter.Descriptions[pair.Key].FieldType
                                = XtFieldUtils.ToXtFieldType(pair.Value);
                        }

                        // Only validate if actually computing a field value.
                        if (xtParametersParameter.SelectedParameters.Count <= 0)
                        {
                            // With no coordinate selected there is nothing to validate, so the
                            // result goes back without field checks.
                            break;
                        }

                        // The dataset is passed as a table or as a workspace depending on its
                        // actual type, and the argument for the other kind is null.
                        IDataset dataset = XtCalculateGeometryTool.GetTableOrWorkspace(
                            (XtFeatureLayerParameter)parameters[InputFeaturesParamName]);

                        IWorkspace workspace = dataset as IWorkspace;
                        // The validator's return value replaces result. CustomValidator adds no
                        // checks of its own.
                        ITable table = dataset as ITable;
                        // Validate fields.
                        result =
                            XtParameterValidator.ValidateParametersParameter(
                                                                             xtParametersParameter,
                                                                             table != null
                                                                                 ? XtAoFactory.Instance.ConstructXtTable
                                                                                 (table)
                                                                                 : null,
                                                                             workspace != null
                                                                                 ? XtAoFactory.Instance
                                                                                     .ConstructXtWorkspace(workspace)
                                                                                 : null,
                                                                             null,
                                                                             ValidationDatasetType.Input,
                                                                             new CustomValidator(), false);
                    }
                    break;
                case OutputSpatialReferenceParamName:
                    {
                        XtCoordinateSystemParameter outputSpatialReferenceParam
                            = (XtCoordinateSystemParameter)param;
                        // No error is added when no output system is chosen or the input is empty.
                        if (outputSpatialReferenceParam.IsEmpty)
                        {
                            break;
                        }

                        IXtSpatialReference outputSpatialReference =
                            outputSpatialReferenceParam.CoordinateSystem;
                        // A null coordinate system is treated as projected, and the same holds for
                        // a null layer reference below.
                        XtSpatialReferenceType outputSpatialReferenceType = outputSpatialReference?.SpatialReferenceType
                                                                            ?? XtSpatialReferenceType.Projected;

                        XtFeatureLayerParameter inputLayerParam =
                            (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
                        if (inputLayerParam.IsEmpty)
                        {
                            break;
                        }

                        IXtSpatialReference layerSpatialReference = inputLayerParam.SpatialReference;
                        XtSpatialReferenceType layerSpatialReferenceType = layerSpatialReference?.SpatialReferenceType
                                                                           ?? XtSpatialReferenceType.Projected;
                        // Parsed as (layer is Projected) == (output is Projected), so validation
                        // passes when both are projected or neither is. For example, a geographic
                        // input with a projected output adds an error.
                        if (layerSpatialReferenceType == XtSpatialReferenceType.Projected ==
                            (outputSpatialReferenceType == XtSpatialReferenceType.Projected)
                           )
                        {
                            break;
                        }

                        result.AddError(Resources.ResourceString16);
                    }
                    break;
                case AngularUnitsFormatParamName:
                    {
                        XtEnumValueParameter<XyConvertMode> angularParam
                            = (XtEnumValueParameter<XyConvertMode>)param;
                        // Rejects a non-Double format when the effective reference is null or
                        // projected, where the effective reference is the chosen one, else the
                        // input's. An empty format or an empty input passes without checks.
                        if (angularParam.IsEmpty)
                        {
                            break;
                        }

                        XtFeatureLayerParameter inputLayerParam =
                            (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
                        if (inputLayerParam.IsEmpty)
                        {
                            break;
                        }

                        XtCoordinateSystemParameter outputSpatialReferenceParam =
                            (XtCoordinateSystemParameter)parameters[OutputSpatialReferenceParamName];
                        IXtSpatialReference outputSpatialReference = outputSpatialReferenceParam
                                                                             .IsEmpty
                                                                         ? inputLayerParam.SpatialReference
                                                                         : outputSpatialReferenceParam
                                                                             .CoordinateSystem;

                        if ((outputSpatialReference == null
                             || outputSpatialReference.SpatialReferenceType ==
                             XtSpatialReferenceType.Projected)
                            && angularParam.Value != XyConvertMode.Double)
                        {
                            result.AddError(Resources.LocalizedText06);
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        ///     Executes the specified tool using the specified parameters.
        /// </summary>
        public override void Execute(IXtParameters parameters,
                                     TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null,
                                     IGPMessages gpMessages = null)
        {
            // Takes features from the selection only when the environment allows selected objects
            // and the layer has a selection; otherwise all features are processed. The statistics
            // calls record the inputs and choices before any work starts.
            XtFeatureLayerParameter inputParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            IFeatureLayer inputFeatureLayer = inputParam.FeatureLayer;
            bool useSelection = inputParam.CanUseSelectedObjects(gpEnvManager)
                                && inputFeatureLayer.HasSelection();

            ParameterStatistics.WriteFeatureLayerInput(inputParam, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputParam, Name, useSelection);

            XtParametersParameter<CoordinateParameter> fieldsParam =
                (XtParametersParameter<CoordinateParameter>)parameters[FieldsParamName];
            IDictionary<CoordinateParameter, string> selectedParameters = fieldsParam.SelectedParameters;
            ParameterStatistics.WriteSelectedParameterNames(Name, fieldsParam);

            XtEnumValueParameter<PointLocation> pointLocationParam =
                (XtEnumValueParameter<PointLocation>)parameters[PointLocationParamName];
            ParameterStatistics.WriteEnumValue(pointLocationParam, Name, StatisticsPropertyType.PointLocation);
            XtEnumValueParameter<XyConvertMode> outputAngularParam
                = (XtEnumValueParameter<XyConvertMode>)parameters[AngularUnitsFormatParamName];
            XyConvertMode angularSetting = outputAngularParam.IsEmpty
                                               ? XyConvertMode.Double
                                               : outputAngularParam.Value;
            ParameterStatistics.WriteEnumValue(outputAngularParam, Name,
                                               StatisticsPropertyType.AngularUnitsFormat);

            // Unlike UpdateParameters, an empty output parameter gives null here rather than the
            // input's reference.
            ISpatialReference outputSpatialReference =
                ((XtCoordinateSystemParameter)parameters[OutputSpatialReferenceParamName]).Value;
            // For a non-Double format with no output reference, the geographic system behind the
            // layer's reference is used, or the feature class's when the layer yields none. A
            // projected system yields its underlying geographic system. If the result is still not
            // geographic, the format falls back to Double. For example, a projected feature class
            // with a non-Double format converts through that projection's geographic system.
            if (angularSetting != XyConvertMode.Double)
            {
                if (outputSpatialReference == null)
                {
                    IGeographicCoordinateSystem geographicCs =
                        GetGeographicCoordinateSystem(((IGeoDataset)inputFeatureLayer).SpatialReference);
                    if (geographicCs == null)
                    {
                        geographicCs =
                            GetGeographicCoordinateSystem(((IGeoDataset)inputFeatureLayer.FeatureClass)
                                                           .SpatialReference);
                    }

                    outputSpatialReference = geographicCs;
                }

                if (!(outputSpatialReference is IGeographicCoordinateSystem))
                {
                    angularSetting = XyConvertMode.Double;
                }
            }

            // Load-only mode is turned off when the feature class takes part in any relationship
            // class, or when it is a dimension feature class in a file geodatabase. Because &&
            // binds tighter than ||, the file geodatabase test applies only to the dimension case.
            bool loadOnlyMode = true;
            IFeatureClass featureClass = inputFeatureLayer.FeatureClass;
            if (featureClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny).AsEnumerable().Any()
                || featureClass.FeatureType == esriFeatureType.esriFTDimension
                && ((IDataset)featureClass).Workspace.IsFileGdbWorkspace())
            {
                loadOnlyMode = false;
            }

            // The calculator reads the layer as an IAttributeTable. ConvertCoordinates is on
            // exactly when the final format is not Double.
            XyCoordinateCalculator gpCalculateGeometry = new XyCoordinateCalculator(
                (IAttributeTable)inputFeatureLayer,
                useSelection)
            {
                ConvertCoordinates = angularSetting != XyConvertMode.Double,
                CoordinateFormat = angularSetting,
                PointLocation = pointLocationParam.Value,
                SpatialReference = outputSpatialReference,
                LoadOnlyMode = loadOnlyMode
            };

            string fieldName;
            // Only selected coordinates receive a field name. The calculator's name for an
            // unselected coordinate is left unset.
            if (selectedParameters.TryGetValue(CoordinateParameter.X, out fieldName))
            {
                gpCalculateGeometry.XFieldName = fieldName;
            }

            if (selectedParameters.TryGetValue(CoordinateParameter.Y, out fieldName))
            {
                gpCalculateGeometry.YFieldName = fieldName;
            }

            if (selectedParameters.TryGetValue(CoordinateParameter.Z, out fieldName))
            {
                gpCalculateGeometry.ZFieldName = fieldName;
            }

            // Runs with the tracker's cancel object when a tracker is given, and with null
            // otherwise.
            gpCalculateGeometry.Run(tracker?.TrackCancel, null);

            // When at least one feature was processed, the count is formatted into the resource
            // text and reported through ReportWarningMessage.
            if (gpCalculateGeometry.ProcessedCount > 0)
            {
                ReportWarningMessage(
                                     string.Format(Resources.LocalizedText37, gpCalculateGeometry.ProcessedCount),
                                     gpMessages);
            }
        }

        /// <summary>
        /// Saves the parameters state.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            // Copies the current parameter state into the customizable properties after the base
            // save. Missing configs are created first so that the Add and FieldName writes below
            // have targets.
            base.SaveParametersState(parameters);

            // Save field persistence
            XtParametersParameter<CoordinateParameter> fieldsParam =
                (XtParametersParameter<CoordinateParameter>)parameters[FieldsParamName];
            IDictionary<CoordinateParameter, string> selectedParameters = fieldsParam.SelectedParameters;

            SourcePointLocation = ((XtEnumValueParameter<PointLocation>)parameters[PointLocationParamName]).Value;
            XtEnumValueParameter<XyConvertMode> xyFormatParam
                                            = (XtEnumValueParameter<XyConvertMode>)parameters[AngularUnitsFormatParamName];
            XYCoordFormat = xyFormatParam.Value;

            if (XCoordField == null)
            {
                XCoordField = new XCoordConfig();
            }

            if (YCoordField == null)
            {
                YCoordField = new YCoordConfig();
            }

            if (ZCoordField == null)
            {
                ZCoordField = new ZCoordConfig();
            }

            // Add records whether the coordinate was selected. FieldName is overwritten only when
            // it was, so an unselected coordinate keeps its last saved name.
            XCoordField.Add = selectedParameters.TryGetValue(CoordinateParameter.X, out string value);

            if (XCoordField.Add)
            {
                XCoordField.FieldName = value;
            }

            YCoordField.Add = selectedParameters.TryGetValue(CoordinateParameter.Y, out value);

            if (YCoordField.Add)
            {
                YCoordField.FieldName = value;
            }

            ZCoordField.Add = selectedParameters.TryGetValue(CoordinateParameter.Z, out value);

            if (ZCoordField.Add)
            {
                ZCoordField.FieldName = value;
            }
        }

        /// <summary>
        /// Loads the parameters state.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            // Restores the point location and the XY format. Then, only if all three configs
            // exist, it sets each coordinate's default field name and selects the coordinates
            // whose Add is true.
            base.LoadParametersState(parameters);

            // Load field persistence
            XtParametersParameter<CoordinateParameter> fieldsParam =
                (XtParametersParameter<CoordinateParameter>)parameters[FieldsParamName];

            IDictionary<CoordinateParameter, XtParameterDescription> fieldDescs
                = fieldsParam.Descriptions;

            ((XtEnumValueParameter<PointLocation>)parameters[PointLocationParamName]).Value = SourcePointLocation;
            ((XtEnumValueParameter<XyConvertMode>)parameters[AngularUnitsFormatParamName]).Value = XYCoordFormat;

            // For example, with X.Add and Y.Add true and Z.Add false, only X and Y are selected.
            // If any config is null, the field selection stays as the base load left it.
            if (XCoordField != null && YCoordField != null && ZCoordField != null)
            {
                Dictionary<CoordinateParameter, string> stringlist = new Dictionary<CoordinateParameter, string>
                    {
                        { CoordinateParameter.X, XCoordField.FieldName },
                        { CoordinateParameter.Y, YCoordField.FieldName },
                        { CoordinateParameter.Z, ZCoordField.FieldName }
                    };

                foreach (KeyValuePair<CoordinateParameter, string> kv in stringlist)
                {
                    // Relies on Descriptions holding X, Y and Z, as ConstructParameters creates
                    // them. A null FieldName is written as it is.
                    fieldDescs[kv.Key].DefaultFieldName = kv.Value;
                }

                fieldsParam.SelectedParametersKeys = new Dictionary<CoordinateParameter, bool>
                                                         {
                                                             { CoordinateParameter.X, XCoordField.Add },
                                                             { CoordinateParameter.Y, YCoordField.Add },
                                                             { CoordinateParameter.Z, ZCoordField.Add }
                                                         }.Where(p => p.Value).Select(p => p.Key);
            }
        }

        /// <summary>
        /// Returns the geographic system beneath a projected one, or the reference itself when it
        /// is geographic. Any other reference, including null, gives null.
        /// </summary>
        private static IGeographicCoordinateSystem GetGeographicCoordinateSystem(
            ISpatialReference spatialReference)
        {
            if (spatialReference is IProjectedCoordinateSystem projectedCs)
            {
                return projectedCs.GeographicCoordinateSystem;
            }

            return spatialReference as IGeographicCoordinateSystem;
        }

        /// <summary>
        /// Centroid is offered for every shape type, and a point input gets only that. Missing,
        /// used when there is no input, yields every location. The iterator is lazy, so
        /// UpdateParameters materializes it with ToArray.
        /// </summary>
        private static IEnumerable<PointLocation> GetPointLocations(XtGeometryType geometryType)
        {
            yield return PointLocation.Centroid;

            switch (geometryType)
            {
                case XtGeometryType.Multipoint:
                    yield return PointLocation.Inside;
                    break;
                case XtGeometryType.Polyline:
                    yield return PointLocation.InsideLine;
                    yield return PointLocation.LineEnd;
                    break;
                case XtGeometryType.Polygon:
                    yield return PointLocation.Extent;
                    break;
                case XtGeometryType.Missing:
                    yield return PointLocation.Inside;
                    yield return PointLocation.InsideLine;
                    yield return PointLocation.LineEnd;
                    yield return PointLocation.Extent;
                    break;
            }
        }

        /// <summary>
        ///     Represents X bool field with the name.
        /// </summary>
        public sealed class XCoordConfig
        {
            /// <summary>
            /// Gets or sets a value indicating whether X coordinate field will be added to the tool output.
            /// </summary>
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }

            /// <summary>
            /// Gets or sets the name of the X coordinate field.
            /// </summary>
            [XtCustomizableProperty(XDefaultFieldName)]
            public string FieldName { get; set; }
        }

        /// <summary>
        ///     Represents Y bool field with the name.
        /// </summary>
        public sealed class YCoordConfig
        {
            /// <summary>
            /// Gets or sets a value indicating whether Y coordinate field will be added to the tool output.
            /// </summary>
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }

            /// <summary>
            /// Gets or sets the name of the Y coordinate field.
            /// </summary>
            [XtCustomizableProperty(YDefaultFieldName)]
            public string FieldName { get; set; }
        }

        /// <summary>
        ///     Represents Z bool field with the name.
        /// </summary>
        public sealed class ZCoordConfig
        {
            /// <summary>
            /// Gets or sets a value indicating whether Z coordinate field will be added to the tool output.
            /// </summary>
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }

            /// <summary>
            /// Gets or sets the name of the Z coordinate field.
            /// </summary>
            [XtCustomizableProperty(ZDefaultFieldName)]
            public string FieldName { get; set; }
        }

        #region Custom Validation

        /// <summary>
        /// Passed to ValidateParametersParameter. Its Validate method does nothing with the results
        /// it receives.
        /// </summary>
        private class CustomValidator : IXtFieldsCustomValidator
        {
            public void Validate(IReadOnlyList<XtFieldValidationResult> fieldValidationResults) { }
        }

        #endregion
    }
}
