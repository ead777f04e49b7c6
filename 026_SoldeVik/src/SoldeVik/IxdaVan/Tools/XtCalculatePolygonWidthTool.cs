/*
 * Runs a hidden geoprocessing tool that takes a polygon feature layer and hands the work to
 * CalculatePolygonWidthExecutor, which writes an output feature class with a width field and
 * optional original-id and part-id fields. ConstructParameters builds the five parameters with
 * their dependency links, UpdateParameters fills in the default output path and schema fields, and
 * ValidateParameterInternal checks each parameter by name. Execute reads the parameter values,
 * applies the width default and the environment skip settings, runs the executor and then records
 * statistics. SaveParametersState copies the three field-name parameters into customizable
 * properties, and LoadParametersState copies them back only once a save has created them.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.CalculatePolygonWidth;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
  [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
  internal sealed class XtCalculatePolygonWidthTool : XtBaseTool
  {
    /// <summary>
    /// Public so it can be used as the tool name when UpdateParameters generates the default output
    /// path.
    /// </summary>
    public const string ToolNameToGenerateDefaultPath = "CalculatePolygonWidth";
    /// <summary>
    /// Also used by Execute when the width field name parameter comes back empty.
    /// </summary>
    private const string _defaultWidthFieldName = "WIDTH";
    private const string _defaultOrigIdFieldName = "ORIG_OID";
    private const string _defaultPartIdFieldName = "PART_ID";
    private const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;
    /// <summary>
    /// Holds the last answer of CanBeExecutedInBackground; if a check throws before a new value is
    /// stored, the method returns whatever was stored before, starting with true.
    /// </summary>
    private bool? _canBeExecutedInBackground = true;

    public XtCalculatePolygonWidthTool()
      : base("CalculatePolygonWidth", Resources.LocalizedText263)
    {
    }

    /// <summary>
    /// Checks run in a fixed order and the first match decides. An edit in progress gives false, a
    /// personal geodatabase input gives false, an unset flag gives true, and only otherwise does
    /// the output workspace decide. For example, a file geodatabase input with the flag set and a
    /// personal geodatabase output gives false.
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

        // A failed cast or a null layer, feature class or workspace here throws, and the exception
        // is swallowed by the catch below.
        if ((((XtFeatureLayerParameter) parameters[ParameterNames.InFeatures]).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }

        if (NullableFlagChecks.IsFlagNotSet())
        {
          _canBeExecutedInBackground = true;
          return _canBeExecutedInBackground.Value;
        }

        var outFeat = (XtFeatureClassParameter) parameters[ParameterNames.OutFeatureClass];
        // A null output workspace counts as not personal, so the result is true.
        if (outFeat.Workspace != null
            && outFeat.Workspace.IsPersonalGeodatabase())
          _canBeExecutedInBackground = false;
        else
          _canBeExecutedInBackground = true;
      }
      catch { }
      // Nothing in this method sets the field to null, so this returns the value stored above or
      // the previous one if an exception skipped every assignment.
      return _canBeExecutedInBackground.GetValueOrDefault();
    }

    public override IXtParameters ConstructParameters()
    {
      // Restricting the geometry types limits the input to polygon layers.
      var inputFeatures = new XtFeatureLayerParameter(Name, ParameterNames.InFeatures)
      {
        SupportedGeometryTypes = InputFeaturesGeometryTypes
      };
      var outputFeatures = new XtFeatureClassParameter(Name, ParameterNames.OutFeatureClass, XtParameterType.Required, XtParameterDirection.Output);
      var widthFieldName = new XtStringValueParameter(Name, ParameterNames.WidthFieldName)
      {
        Value = _defaultWidthFieldName
      };

      // The two id field parameters are optional but still start with default names, so they are
      // written unless cleared or skipped.
      var polygonIdFieldName = new XtStringValueParameter(Name, ParameterNames.PolygonIdFieldName, XtParameterType.Optional, XtParameterDirection.Input, null)
      {
        Value = _defaultOrigIdFieldName
      };
      var partIdFieldName = new XtStringValueParameter(Name, ParameterNames.PartIdFieldName, XtParameterType.Optional, XtParameterDirection.Input, null)
      {
        Value = _defaultPartIdFieldName
      };

      // Create dependency links.
      outputFeatures.AddDependency(inputFeatures);
      // Each field-name parameter depends on both input and output, so schema updates and
      // field-name validation can see the input fields and the output dataset.
      widthFieldName.AddDependency(inputFeatures);
      widthFieldName.AddDependency(outputFeatures);
      polygonIdFieldName.AddDependency(outputFeatures);
      polygonIdFieldName.AddDependency(inputFeatures);
      partIdFieldName.AddDependency(outputFeatures);
      partIdFieldName.AddDependency(inputFeatures);
      // The output schema sets point as the geometry type with the max rule, and takes the feature
      // type from the first dependency, which is the input layer.
      outputFeatures.GpParameterEdit.Schema = new GPFeatureSchemaClass
      {
        GeometryType = esriGeometryType.esriGeometryPoint,
        GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
        FeatureType = esriFeatureType.esriFTSimple,
        FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
      };

      // The parameters are added in the same order they are declared in ParameterNames.
      var parameters = new XtParameters();
      parameters.Add(inputFeatures);
      parameters.Add(outputFeatures);
      parameters.Add(widthFieldName);
      parameters.Add(polygonIdFieldName);
      parameters.Add(partIdFieldName);
      return parameters;
    }

    public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      // The base update runs first, so the default output path and schema fields are computed on
      // parameters it has already refreshed.
      base.UpdateParameters(parameters, gpEnvManager);

      var inputLayer = (XtFeatureLayerParameter) parameters[ParameterNames.InFeatures];
      var outputFeatures = (XtFeatureClassParameter) parameters[ParameterNames.OutFeatureClass];
      // gpEnvManager may be null, in which case a null reference is passed on.
      XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, ToolNameToGenerateDefaultPath, outputFeatures, inputLayer);

      var widthFieldNameParameter = parameters[ParameterNames.WidthFieldName];
      var polygonIdFieldNameParameter = parameters[ParameterNames.PolygonIdFieldName];
      var partIdFieldNameParameter = parameters[ParameterNames.PartIdFieldName];
      // Registers the width, polygon id and part id fields as extra output fields based on the
      // input and output parameters.
      XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InFeatures], parameters[ParameterNames.OutFeatureClass], widthFieldNameParameter, polygonIdFieldNameParameter, partIdFieldNameParameter);
      // Runs last, so the extension is adjusted on the output value generated above.
      XtGpUtilities.UpdateOutputFileExtension(outputFeatures, XtDatasetType.FeatureClass);
    }

    protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
    {
      // Parameters whose names are not listed here come back with the result unchanged.
      switch (param.Name)
      {
        case ParameterNames.InFeatures:
          XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
          break;

        case ParameterNames.OutFeatureClass:
          // Using the input as the output adds an error, but the length and existence checks still
          // run.
          if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InFeatures], param))
            result.AddError(Resources.LocalizedText209);
          var featureConsumer = param as IXtDataSourceParameter;
          XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, featureConsumer);
          // The existing-dataset notice is given only outside a geoprocessing run and follows the
          // runner's overwrite setting.
          if (!invokedFromGpTool)
            XtParameterValidator.NotifyIfDatasetExists(result, featureConsumer, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
          break;

        case ParameterNames.WidthFieldName:
        case ParameterNames.PolygonIdFieldName:
        case ParameterNames.PartIdFieldName:
          // All three field names, the width name included, are checked as optional fields against
          // both input and output.
          var fieldCheckResult = XtGpUtilities.ValidateFieldName(parameters[ParameterNames.InFeatures], parameters[ParameterNames.OutFeatureClass], param, optional: true);
          result.AddError(fieldCheckResult.Error);
          break;
      }
      return result;
    }

    public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
    {
      var inputFeatures = (XtFeatureLayerParameter) parameters[ParameterNames.InFeatures];
      var inputLayer = inputFeatures.Layer.OriginalObject as IFeatureLayer;
      // Selected features are used only when the environment allows it and the layer actually has
      // a selection; otherwise the whole layer is processed.
      var useSelectedFeatures = inputFeatures.CanUseSelectedObjects(gpEnvManager) && inputFeatures.HasSelectedObjects;
      ParameterStatistics.WriteFeatureLayerInput(inputFeatures, Name);
      ParameterStatistics.WriteFeatureLayerInputCount(inputFeatures, Name, useSelectedFeatures);

      var outputFeatures = (XtFeatureClassParameter) parameters[ParameterNames.OutFeatureClass];
      var outputGpParameter = outputFeatures.GpParameter;
      ParameterStatistics.WriteFeatureClassInput(outputFeatures, Name);
      // A target feature dataset takes precedence over the workspace as the place to create the
      // output.
      var outputStorage = (object) outputGpParameter.FeatureDataset ?? outputGpParameter.Workspace;
      var distinctOutputFeatureClassName = outputGpParameter.FeatureClassName;
      string widthFieldName = ((XtStringValueParameter) parameters[ParameterNames.WidthFieldName]).ValueAsText;
      // Use default output field name if user input an empty field name
      if (string.IsNullOrEmpty(widthFieldName))
        widthFieldName = _defaultWidthFieldName;

      // Skipped output fields get an empty name
      string xorigIdFieldName = ((XtStringValueParameter)parameters[ParameterNames.PolygonIdFieldName]).ValueAsText;
      // Unlike the width field, an empty id field name is not replaced by its default, and the
      // environment can suppress these fields but not the width field.
      if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, Resources.Env_Output, ParameterNames.PolygonIdFieldName))
        xorigIdFieldName = string.Empty;
      string partIdFieldName = ((XtStringValueParameter) parameters[ParameterNames.PartIdFieldName]).ValueAsText;
      if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, Resources.Env_Output, ParameterNames.PartIdFieldName))
        partIdFieldName = string.Empty;

      // A spatial index is always requested for the output.
      var args = new CalculatePolygonWidthExecutor
      {
        // Input
        InputLayer = inputLayer,
        InputLayerUseSelectedFeatures = useSelectedFeatures,

        // Output
        OutputStorage = outputStorage,
        CreateSpatialIndex = true,
        OutputFeatureClassName = distinctOutputFeatureClassName,

        // Output field names
        WidthFieldName = widthFieldName,
        OrigIdFieldName = xorigIdFieldName,
        PartIdFieldName = partIdFieldName
      };
      // With no tracker, a null cancel object is passed.
      args.Execute(tracker?.TrackCancel);

      // Width units come from the input layer's spatial reference; when there is none, neither the
      // unit nor the output count statistic is written.
      IUnit outputWidthUnits = null;
      var spf = inputFeatures.SpatialReference?.OriginalObject as ISpatialReference;
      if (spf != null) outputWidthUnits = spf.GetUnit();
      if (outputWidthUnits != null)
      {
        StatisticsRegistry.SetValue(Name, StatisticsPropertyType.WidthUnits,
                                    outputWidthUnits.Alias);
        ParameterStatistics.WriteDataSourceCount(outputFeatures, Name, StatisticsPropertyType.OutputDataCount, false);
      }
    }

    public override void LoadParametersState(IXtParameters parameters)
    {
      base.LoadParametersState(parameters);

      // The comparison with default(object) is a null check.
      var xtWidthField = WidthField;
      if (xtWidthField != default(object))
      {
        var widthFieldName = (XtStringValueParameter) parameters[ParameterNames.WidthFieldName];
        widthFieldName.AddField = WidthField.Add;
        widthFieldName.Value = WidthField.FieldName;
      }
      // Each stored field is restored independently, so a null one leaves its parameter's current
      // value untouched.
      if (PolygonIdField != null)
      {
        var polygonIdFieldName = (XtStringValueParameter) parameters[ParameterNames.PolygonIdFieldName];
        polygonIdFieldName.AddField = PolygonIdField.Add;
        polygonIdFieldName.Value = PolygonIdField.FieldName;
      }
      if (PartIdField != null)
      {
        var partIdFieldName = (XtStringValueParameter) parameters[ParameterNames.PartIdFieldName];
        partIdFieldName.AddField = PartIdField.Add;
        partIdFieldName.Value = PartIdField.FieldName;
      }
    }

    /// <summary>
    /// Missing field objects are created first, so after the first save all three properties are
    /// non-null and a later load restores all of them.
    /// </summary>
    public override void SaveParametersState(IXtParameters parameters)
    {
      base.SaveParametersState(parameters);

      if (WidthField == null)
        WidthField = new XtWidthField();

      if (PolygonIdField == null)
        PolygonIdField = new XtIdField();

      if (PartIdField == null)
        PartIdField = new XtPartIdField();

      var widthFieldName = (XtStringValueParameter) parameters[ParameterNames.WidthFieldName];
      var polygonIdFieldName = (XtStringValueParameter) parameters[ParameterNames.PolygonIdFieldName];
      var partIdFieldName = (XtStringValueParameter) parameters[ParameterNames.PartIdFieldName];

      WidthField.FieldName = widthFieldName.Value;
      WidthField.Add = widthFieldName.AddField;

      PolygonIdField.FieldName = polygonIdFieldName.Value;
      PolygonIdField.Add = polygonIdFieldName.AddField;
      
      PartIdField.FieldName = partIdFieldName.Value;
      PartIdField.Add = partIdFieldName.AddField;
    }

    /// <summary>
    /// The setters are private, so within this class only SaveParametersState assigns these
    /// properties.
    /// </summary>
    [XtCustomizableProperty(null, IsHidden = true)]
    public XtWidthField WidthField { get; private set; }

    [XtCustomizableProperty(null, IsHidden = true)]
    public XtIdField PolygonIdField { get; private set; }

    [XtCustomizableProperty(null, IsHidden = true)]
    public XtPartIdField PartIdField { get; private set; }

    /// <summary>
    /// These names are the keys used to look up every parameter in the collection.
    /// </summary>
    public static class ParameterNames
    {
      public const string InFeatures = "in_features";
      public const string OutFeatureClass = "out_feature_class";
      public const string WidthFieldName = "width_field_name";
      public const string PolygonIdFieldName = "polygon_id_field_name";
      public const string PartIdFieldName = "part_id_field_name";
    }
  }
}
