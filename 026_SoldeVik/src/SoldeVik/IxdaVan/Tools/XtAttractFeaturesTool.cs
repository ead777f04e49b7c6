/*
 * Exposes an alignment operation as a geoprocessing tool that takes point, multipoint, envelope or
 * polyline input features and polyline baseline features. ConstructParameters builds six
 * parameters, and UpdateParameters and ValidateParameterInternal react as their values change.
 * Execute reads the final values and converts the optional maximum distance into the input layer's
 * spatial reference units. It then fills a PolygonAligner and runs it with the cancel tracker.
 * SaveParametersState and LoadParametersState copy the maximum distance, baseline crossing option
 * and id field between the parameters and the hidden customizable properties at the end of the
 * class.
 */
namespace SoldeVik.IxdaVan.Tools
{
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geoprocessing;
  using ESRI.ArcGIS.Geometry;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using SoldeVik.Common.Converters;
  using SoldeVik.Utils.AL;
  using SoldeVik.IxdaVan.Core;
  using SoldeVik.IxdaVan.Core.Enums;
  using SoldeVik.IxdaVan.Core.Geoprocessing;
  using SoldeVik.IxdaVan.Core.Utilities;
  using SoldeVik.IxdaVan.Core.Validation;
  using SoldeVik.IxdaVan.Logging;
  using SoldeVik.IxdaVan.Tools.Customization;
  using SoldeVik.IxdaVan.Tools.Properties;

  /// <summary>
  /// This tool moves input vertices (i.e. features) to a specified baseline.
  /// </summary>
  [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
  internal sealed class XtAttractFeaturesTool : XtBaseTool
  {
    /// <summary>
    /// Persisted form of the optional maximum distance, kept in MaxDistance. Value stays null when
    /// the parameter was left empty at save time.
    /// </summary>
    public sealed class MaxDistanceConfig
    {
      [XtCustomizableProperty(null)]
      public Double? Value { get; set; }

      [XtCustomizableProperty(null)]
      public Units Units { get; set; }
    }

    /// <summary> Defines parameter names for better code readability. </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "The class members are used via reflection.")]
    // ReSharper disable once ClassNeverInstantiated.Global
    public static class ParameterNames
    {
      /// <summary>
      /// Every lookup into the parameter collection and every case label in
      /// ValidateParameterInternal goes through these constants, so the string values are what tie
      /// a parameter object to its role.
      /// </summary>
      public const String InFeatures = "in_features",
                          InBaseline = "in_baseline",
                          OutFeatureClass = "out_feature_class",
                          InBaselineCrossing = "in_baseline_crossing",
                          MaxDistanceParam = "max_distance",
                          IdFieldNameParam = "id_field_name";
    }

    /// <summary>
    /// The flags are combined with bitwise OR and assigned to SupportedGeometryTypes of the input
    /// features parameter; a geometry type missing from this set cannot be chosen as input.
    /// </summary>
    internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Envelope |
                                                               XtGeometryType.Multipoint |
                                                               XtGeometryType.Point |
                                                               XtGeometryType.Polyline;
    /// <summary>
    /// Only polylines are accepted as baselines.
    /// </summary>
    internal const XtGeometryType BaselineFeaturesGeometryTypes = XtGeometryType.Polyline;
    /// <summary>
    /// Initial value of the crossing parameter in ConstructParameters; it matches the default given
    /// to the BaselineCrossing property's attribute.
    /// </summary>
    private const BaselineCrossingOption DefaultBaselineCrossing = BaselineCrossingOption.Disallow;

    /// <summary>
    /// Initializes a new instance of the <see cref="XtAttractFeaturesTool"/> class.
    /// </summary>
    public XtAttractFeaturesTool()
      : base(global::IxdaVan.StringLookup.Decrypt("", 60692), Resources.LocalizedText263) { }

    /// <summary>
    /// Checks if the tool/tool parameters could possibly process too many features so that
    /// IxdaVan might make this tool run in the background.
    /// </summary>
    /// <param name="parameters"> The parameters. </param>
    /// <returns>
    /// <see langword="true" /> if the background processing is possible.
    /// </returns>
    public override Boolean CanBeExecutedInBackground(IXtParameters parameters)
    {
      // Each branch stores its answer in _canBeExecutedInBackground before returning, so if
      // anything throws, the catch falls through to the last stored answer.
      try
      {
        // An active edit session always rules out background execution, before any parameter is
        // read.
        if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }

        // personal geodatabase inputs are not processed in the background
        XtFeatureLayerParameter inputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InFeatures];
        // Personal geodatabase input or baseline data keeps the tool in the foreground; the two
        // checks have the same form, one per input layer.
        if (WorkspaceExtensions.IsPersonalGdbWorkspace((inputFeatures.FeatureLayer.FeatureClass as IDataset).Workspace))
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }

        XtFeatureLayerParameter inputBaseline = (XtFeatureLayerParameter)parameters[ParameterNames.InBaseline];
        if (WorkspaceExtensions.IsPersonalGdbWorkspace((inputBaseline.FeatureLayer.FeatureClass as IDataset).Workspace))
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }

        // When this flag is not set, the output workspace is not inspected and background
        // execution is allowed.
        if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
        {
          _canBeExecutedInBackground = true;
          return _canBeExecutedInBackground.Value;
        }

        // cache the output parameter
        XtFeatureClassParameter o = (XtFeatureClassParameter)parameters[ParameterNames.OutFeatureClass];
        // A missing output workspace counts as allowed; only a personal geodatabase output forces
        // foreground execution.
        _canBeExecutedInBackground = o.Workspace == null || !o.Workspace.IsPersonalGeodatabase();
        return (Boolean)_canBeExecutedInBackground;
      }
      catch
      {
        // ignore
      }

      // GetValueOrDefault turns a null cache into false. Because the field starts as true, an
      // exception on the very first call returns true.
      return _canBeExecutedInBackground.GetValueOrDefault();
    }

    /// <summary>
    ///  Generates a new <see cref="IXtParameters" /> collection.
    /// </summary>
    /// <returns>
    /// The generated <see cref="IXtParameters" /> collection.
    /// </returns>
    public override IXtParameters ConstructParameters()
    {
      // The input features parameter is the dependency for the output, crossing and id field
      // parameters below, so it is created first.
      XtFeatureLayerParameter flpInputFeatures =
        new XtFeatureLayerParameter(Name, ParameterNames.InFeatures, XtParameterType.Required, XtParameterDirection.Input)
        {
          SupportedGeometryTypes = InputFeaturesGeometryTypes
        };

      XtFeatureLayerParameter flpInputBaseline =
        new XtFeatureLayerParameter(Name, ParameterNames.InBaseline, XtParameterType.Required, XtParameterDirection.Input)
        {
          SupportedGeometryTypes = BaselineFeaturesGeometryTypes
        };

      XtFeatureClassParameter fcpOutputFeatureClass =
        new XtFeatureClassParameter(Name, ParameterNames.OutFeatureClass, XtParameterType.Required, XtParameterDirection.Output);

      fcpOutputFeatureClass.GpParameterEdit.Schema = new GPFeatureSchemaClass
      {
        CloneDependency = true,
        GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
        FeatureType = esriFeatureType.esriFTSimple,
        FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
        FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsFirstDependencyFIDs
      };
      // Without this dependency, the schema rules above would have no source to clone from.
      fcpOutputFeatureClass.AddDependency(flpInputFeatures);

      // The crossing parameter depends on the input features because UpdateParameters switches it
      // on or off by their shape type.
      XtEnumValueParameter<BaselineCrossingOption> evpBaselineCrossing =
        new XtEnumValueParameter<BaselineCrossingOption>(Name, ParameterNames.InBaselineCrossing, XtParameterType.Required, XtParameterDirection.Input)
        {
          Value = DefaultBaselineCrossing
        };
      evpBaselineCrossing.AddDependency(flpInputFeatures);

      // Optional; Minimum 0 is backed by the negative-value check in ValidateParameterInternal.
      XtLengthValueParameter lvpMaxDistance =
        new XtLengthValueParameter(Name, ParameterNames.MaxDistanceParam, XtParameterType.Optional, XtParameterDirection.Input)
        {
          Minimum = 0
        };

      XtStringValueParameter svpIdFieldName =
        new XtStringValueParameter(Name, ParameterNames.IdFieldNameParam, XtParameterType.Optional, XtParameterDirection.Input);
      // The id field depends on both input and output so that SetupSchemaAdditionalFields and
      // ValidateFieldName can check the name against both.
      svpIdFieldName.AddDependency(flpInputFeatures);
      svpIdFieldName.AddDependency(fcpOutputFeatureClass);

      // Collection order sets the order in which the parameters are listed; lookups elsewhere go
      // by name, not position.
      IXtParameters parameters = new XtParameters
            {
                flpInputFeatures,
                flpInputBaseline,
                fcpOutputFeatureClass,
                evpBaselineCrossing,
                lvpMaxDistance,
                svpIdFieldName
            };

      return parameters;
    }

    /// <summary>
    /// Updates the parameters based on other parameters.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="gpEnvManager">The geoprocessing environment manager.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="parameters" /> is <see langword="null" />.
    /// </exception>
    public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      // The base update runs first so the derived defaults below work on current values.
      base.UpdateParameters(parameters, gpEnvManager);

      XtFeatureLayerParameter flpInputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InFeatures];
      XtFeatureClassParameter fcpOutputFeatureClass = (XtFeatureClassParameter)parameters[ParameterNames.OutFeatureClass];
      // With no environment manager, a null AoRef is passed on when the default output value is
      // generated.
      XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, fcpOutputFeatureClass, flpInputFeatures);

      XtGpUtilities.UpdateOutputFileExtension(fcpOutputFeatureClass, XtDatasetType.FeatureClass);

      // setup the Id field option schema
      XtGpUtilities.SetupSchemaAdditionalFields(
        parameters[ParameterNames.InFeatures],
        parameters[ParameterNames.OutFeatureClass],
        parameters[ParameterNames.IdFieldNameParam]);

      // The crossing option is only adjusted once the input layer has a value, since ShapeType is
      // needed.
      if (flpInputFeatures != null && !flpInputFeatures.IsEmpty)
      {
        XtGeometryType st = flpInputFeatures.ShapeType;
        XtEnumValueParameter<BaselineCrossingOption> evpBaselineCrossing =
          (XtEnumValueParameter<BaselineCrossingOption>)parameters[ParameterNames.InBaselineCrossing];

        // Point input fixes the crossing option at AllowWithReplacement and disables it. If the
        // input later changes to another type, the else branch re-enables it once and resets it to
        // Disallow. Because that branch runs only while the option is disabled, a user's later
        // choice is not overwritten on each update.
        if (st == XtGeometryType.Point)
        {
          evpBaselineCrossing.Enabled = false;
          evpBaselineCrossing.Value = BaselineCrossingOption.AllowWithReplacement;
        }
        else if (!evpBaselineCrossing.Enabled)
        {
          evpBaselineCrossing.Enabled = true;
          evpBaselineCrossing.Value = BaselineCrossingOption.Disallow;
        }
      }
    }

    /// <summary>
    /// Validates the parameter.
    /// </summary>
    /// <param name="result">The validation result.</param>
    /// <param name="param">The parameter to validate.</param>
    /// <param name="parameters">
    /// The other parameters (referenced by <paramref name="param" />).
    /// </param>
    /// <param name="gpEnvManager">
    /// The geoprocessing environment manager.
    /// </param>
    /// <param name="invokedFromGpTool">
    /// Indicates if the param is being validated during a normal GP tool execution.
    /// Returns <see langword="true" /> if invoked via <see cref="UpdateParameters" /> or
    /// when the tool's Execute method is called.
    /// Having this flag ensures we don't secretly run validation checks only when parameter's
    /// values are updated in the dialog window because validation result is ignored there.
    /// </param>
    /// <returns>
    /// The validation result.
    /// </returns>
    protected override IXtValidationResult ValidateParameterInternal(
      IXtValidationResult result,
      IXtParameter param,
      IXtParameters parameters,
      XtGpEnvManager gpEnvManager = null,
      Boolean invokedFromGpTool = false)
    {
      switch (param.Name)
      {
        case ParameterNames.OutFeatureClass:
          // Writing the result over the input dataset is rejected.
          if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InFeatures], param))
          {
            // the output must not be the same as the input
            result.AddError(Resources.LocalizedText209);
          }

          var outputParam = param as IXtDataSourceParameter;
          result.ErrorIfDatasetNameIsTooLong(outputParam);

          // The existing-dataset notice is only produced outside a real tool run, using the
          // runner's overwrite setting.
          if (!invokedFromGpTool)
          {
            result.NotifyIfDatasetExists(outputParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
          }

          break;

        case ParameterNames.IdFieldNameParam:
          // Validates the id field name against the input and output schemas; the error text from
          // the result is passed straight to AddError.
          XtGpUtilities.FieldValidationResult fldValid = XtGpUtilities.ValidateFieldName(
            parameters[ParameterNames.InFeatures],
            parameters[ParameterNames.OutFeatureClass],
            param);

          result.AddError(fldValid.Error);
          break;

        case ParameterNames.MaxDistanceParam:
          XtLengthValueParameter lvp = (XtLengthValueParameter)param;

          // An empty length is valid because the parameter is optional and Execute then passes no
          // limit.
          if (lvp.IsEmpty ||
              lvp.Length == null)
          {
            break;
          }

          Double? distance = lvp.Length;
          Double minValue = 0;

          // Length is non-null here, so the lifted comparison is ordinary: 0 or 12.5 passes, and
          // -5 adds the error.
          if (!(distance < minValue))
          {
            break;
          }

          result.AddError(Resources.LocalizedText022);
          break;

        case ParameterNames.InFeatures:
          // No records in the input only produces a warning, not an error.
          result.WarnIfNoRecords(param as IXtDataSourceParameter);
          break;
      }

      return result;
    }

    /// <summary>
    /// Executes the specified tool.
    /// </summary>
    /// <param name="parameters">
    /// The tool parameters.
    /// </param>
    /// <param name="tracker">
    /// The tracker.
    /// </param>
    /// <param name="gpEnvManager">
    /// The geoprocessing environment manager.
    /// </param>
    /// <param name="gpMessages">
    /// The geoprocessing messages.
    /// </param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="parameters" /> is <see langword="null" />.
    /// </exception>
    public override void Execute(
      IXtParameters parameters,
      TrackCancelHelper tracker = null,
      XtGpEnvManager gpEnvManager = null,
      IGPMessages gpMessages = null)
    {
      XtFeatureLayerParameter inputFeaturesParam = (XtFeatureLayerParameter)parameters[ParameterNames.InFeatures];
      // The underlying layer objects are passed on rather than the parameter wrappers; selection
      // use is decided separately below.
      IFeatureLayer inputFeatureLayer = inputFeaturesParam.Layer.OriginalObject as IFeatureLayer;

      XtFeatureLayerParameter inputBaselineParam = (XtFeatureLayerParameter)parameters[ParameterNames.InBaseline];

      IFeatureLayer inputBaselineLayer = inputBaselineParam.Layer.OriginalObject as IFeatureLayer;

      XtFeatureClassParameter outputFeatureClassParam = (XtFeatureClassParameter)parameters[ParameterNames.OutFeatureClass];
      SoldeVikGPFeatureClassParameter outputFeatureClass = outputFeatureClassParam.GpParameter;
      // When the output lies inside a feature dataset, that dataset is the target; otherwise the
      // workspace is used.
      Object outputStorage = outputFeatureClass.FeatureDataset ?? (Object)outputFeatureClass.Workspace;
      String outputClassName = outputFeatureClass.FeatureClassName;

      XtStringValueParameter idFieldNameParam = (XtStringValueParameter)parameters[ParameterNames.IdFieldNameParam];
      String idFieldName = idFieldNameParam.ValueAsText;
      // The id field is added only when the environment does not mark the option as skipped and a
      // non-blank name was given; a blank name turns it off regardless of the environment.
      Boolean addIdField = !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, Environment.SoldeVikOption, ParameterNames.IdFieldNameParam) &&
                           !String.IsNullOrWhiteSpace(idFieldName);

      XtLengthValueParameter distParam = (XtLengthValueParameter)parameters[ParameterNames.MaxDistanceParam];
      Double? maxDistance = null;

      // With no distance entered, maxDistance stays null and the aligner gets no limit. Otherwise
      // the length is converted from the chosen units into the input feature class's spatial
      // reference, so a value entered in meters is expressed in that data's units.
      if (distParam.Value != null)
      {
        maxDistance = UnitConverter.ConvertUnits(distParam.Length.Value, distParam.Units,
          (ISpatialReferenceInfo)((IGeoDataset)inputFeatureLayer.FeatureClass).SpatialReference);
      }

      // Each layer's selection is honoured only when the environment allows selected objects and
      // that layer has a selection; otherwise the whole layer is processed.
      global::IxdaVan.PolygonAligner socket = new global::IxdaVan.PolygonAligner
      {
        InputFeatureLayer = inputFeatureLayer,
        InputLayerUseSelectedFeatures = inputFeaturesParam.CanUseSelectedObjects(gpEnvManager) &&
                                        inputFeaturesParam.HasSelectedObjects,
        BaselineLayer = inputBaselineLayer,
        BaselineLayerUseSelectedFeatures = inputBaselineParam.CanUseSelectedObjects(gpEnvManager) &&
                                           inputBaselineParam.HasSelectedObjects,

        OutputStorage = outputStorage,
        CreateSpatialIndex = true,
        OutputFeatureClassName = outputClassName,
        AddIdField = addIdField,

        BaselineCrossing = ((XtEnumValueParameter<BaselineCrossingOption>)parameters[ParameterNames.InBaselineCrossing]).Value,
        IdFieldName = idFieldName,
        MaxDistance = maxDistance
      };

      // Without a tracker, null is passed and the aligner runs with no cancel tracker.
      socket.Execute(tracker?.TrackCancel);
    }

    /// <summary>
    /// Loads the parameters state from XML.
    /// </summary>
    /// <param name="parameters">The tool parameters.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="parameters" /> is <see langword="null" />.
    /// </exception>
    public override void LoadParametersState(IXtParameters parameters)
    {
      base.LoadParametersState(parameters);

      // Without a saved MaxDistance, the distance parameter keeps its constructed empty value.
      var maxDist = MaxDistance;

      if (maxDist != null)
      {
        XtLengthValueParameter lvp =
          (XtLengthValueParameter)parameters[ParameterNames.MaxDistanceParam];

        // The saved Value may be null, in which case the parameter is set back to empty while its
        // units are still restored.
        lvp.Value = MaxDistance.Value;
        lvp.XtUnits = MaxDistance.Units;
      }

      ((XtEnumValueParameter<BaselineCrossingOption>)parameters[ParameterNames.InBaselineCrossing]).Value =
        BaselineCrossing;

      // Without saved IdField state, the parameter keeps the values it was constructed with.
      if (IdField != null)
      {
        XtStringValueParameter svpId =
          (XtStringValueParameter)parameters[ParameterNames.IdFieldNameParam];

        svpId.AddField = IdField.Add;
        svpId.Value = IdField.FieldName;
      }
    }

    /// <summary>
    /// Saves the parameters state into XML.
    /// </summary>
    /// <param name="parameters">
    /// The tool parameters.
    /// </param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="parameters" /> is <see langword="null" />.
    /// </exception>
    public override void SaveParametersState(IXtParameters parameters)
    {
      base.SaveParametersState(parameters);

      // The config object is created on first save, so later loads always find one after any save.
      if (MaxDistance == null)
      {
        MaxDistance = new MaxDistanceConfig();
      }

      XtLengthValueParameter lvp =
        (XtLengthValueParameter)parameters[ParameterNames.MaxDistanceParam];

      // Value and units are copied even when the parameter is empty, so an empty distance
      // round-trips as a null Value.
      MaxDistance.Value = lvp.Value;
      MaxDistance.Units = lvp.XtUnits;

      BaselineCrossing = ((XtEnumValueParameter<BaselineCrossingOption>)parameters[ParameterNames.InBaselineCrossing]).Value;

      // IdField has a private setter, so this save path is where the object is created in this
      // class.
      if (IdField == null)
      {
        IdField = new XtIdField();
      }

      XtStringValueParameter svpId = (XtStringValueParameter)parameters[ParameterNames.IdFieldNameParam];
      IdField.Add = svpId.AddField;
      IdField.FieldName = svpId.Value;
    }

    #region Properties

    /// <summary>
    /// Hidden customizable settings that persist the tool's options between SaveParametersState and
    /// LoadParametersState.
    /// </summary>
    [XtCustomizableProperty(null, IsHidden = true)]
    public MaxDistanceConfig MaxDistance { get; set; }

    [XtCustomizableProperty(BaselineCrossingOption.Disallow, IsHidden = true)]
    public BaselineCrossingOption BaselineCrossing { get; set; }

    [XtCustomizableProperty(null, IsHidden = true)]
    public XtIdField IdField { get; private set; }

    #endregion

    #region Fields

    /// <summary>
    /// Starts as true and is overwritten by each CanBeExecutedInBackground call that reaches an
    /// assignment.
    /// </summary>
    private Boolean? _canBeExecutedInBackground = true;

    #endregion
  }
}
