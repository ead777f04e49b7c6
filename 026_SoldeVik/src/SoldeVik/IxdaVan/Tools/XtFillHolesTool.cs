/*
 * Configures and runs a polygon decomposition step that takes an input polygon layer, an output
 * feature class, an optional maximum area and an optional ID field name. ConstructParameters
 * builds the four parameters and links output and ID field to the input by dependencies.
 * UpdateParameters keeps the output's default name, extension and extra schema fields in step with
 * the input. Execute reads the parameters, writes usage statistics, converts the area into the
 * input's spatial reference units and hands everything to PolygonDecomposeTool. The MaxArea and
 * IdField properties carry parameter values between runs through SaveParametersState and
 * LoadParametersState.
 */
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using System;

namespace SoldeVik.IxdaVan.Tools
{
  [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
  sealed class XtFillHolesTool : XtBaseTool
  {
    /// <summary>
    /// Holds the last background decision. It starts as true, so if the first check throws before
    /// any assignment the tool still reports true.
    /// </summary>
    private bool? _canBeExecutedInBackground = true;

    public XtFillHolesTool()
      : base(ToolNames.FillHoles, Resources.ToolIcon)
    { }

    /// <summary>
    /// The checks run in a fixed order and the first match wins. An edit in progress gives false,
    /// then an input in a personal geodatabase gives false, then an unset flag gives true, and only
    /// after that is the output workspace examined. Any exception, such as a failed cast leaving a
    /// null, is swallowed, and the previous cached answer is returned.
    /// </summary>
    public override bool CanBeExecutedInBackground(IXtParameters parameters)
    {
      try
      {
        if (NullableFlagChecks.IsEditInProgress())
        {
          _canBeExecutedInBackground = false;
          return this._canBeExecutedInBackground.Value;
        }

        var inputFL = (parameters[ParameterNames.InputFeatures] as XtFeatureLayerParameter).FeatureLayer;
        if (((IDataset)inputFL.FeatureClass).Workspace.IsPersonalGdbWorkspace())
        {
          _canBeExecutedInBackground = false;
          return this._canBeExecutedInBackground.Value;
        }

        // When this flag is not set, the output workspace is never inspected, so an output in a
        // personal geodatabase does not block background execution here.
        if (NullableFlagChecks.IsFlagNotSet())
        {
          _canBeExecutedInBackground = true;
          return this._canBeExecutedInBackground.Value;
        }

        var outputFC = parameters[ParameterNames.OutputFeatures].GpParameter as SoldeVikGPFeatureClassParameter;
        _canBeExecutedInBackground = !outputFC.Workspace.IsPersonalGdbWorkspace();
      }
      catch { }

      // The field is only ever assigned true or false in this class, so GetValueOrDefault returns
      // the last decision, not the false default.
      return this._canBeExecutedInBackground.GetValueOrDefault();
    }

    public override IXtParameters ConstructParameters()
    {
      // create parameters:
      var inputFeaturesParameter = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required, XtParameterDirection.Input)
      {
        SupportedGeometryTypes = XtGeometryType.Polygon,
      };

      // CloneDependency on the schema, together with the dependency added below, lets the output
      // schema follow the input layer while its geometry type stays polygon.
      var outputFeaturesParameter = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output)
      {
        GpParameterEdit =
        {
          Schema = new GPFeatureSchemaClass
          {
            CloneDependency = true,
            GeometryType = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon
          }
        }
      };
      outputFeaturesParameter.AddDependency(inputFeaturesParameter);

      // Minimum = 0 bounds the editor. A negative value is also caught in
      // ValidateParameterInternal, but only outside GP tool invocation.
      var maxAreaParameter = new XtAreaParameter(Name, ParameterNames.HoleMaximumArea, XtParameterType.Optional, XtParameterDirection.Input)
      {
        Minimum = 0
      };

      var addIdFieldParameter = new XtStringValueParameter(Name, ParameterNames.IdFieldName, XtParameterType.Optional, XtParameterDirection.Input, null);
      // The ID field depends on both input and output, so its name can be checked against the
      // fields of each.
      addIdFieldParameter.AddDependency(inputFeaturesParameter);
      addIdFieldParameter.AddDependency(outputFeaturesParameter);

      var parameters = new XtParameters
      {
        inputFeaturesParameter,
        outputFeaturesParameter,
        maxAreaParameter,
        addIdFieldParameter
      };

      return parameters;
    }

    public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      base.UpdateParameters(parameters, gpEnvManager);
      // The default output value is generated first, so the extension fix and the schema field
      // setup that follow operate on that filled-in output.
      XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, parameters[ParameterNames.OutputFeatures], parameters[ParameterNames.InputFeatures]);

      var outputParameter = parameters[ParameterNames.OutputFeatures];
      XtGpUtilities.UpdateOutputFileExtension(outputParameter, XtDatasetType.FeatureClass);
      XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InputFeatures], outputParameter, parameters[ParameterNames.IdFieldName]);
    }

    protected override IXtValidationResult ValidateParameterInternal(
      IXtValidationResult result,
      IXtParameter param,
      IXtParameters parameters,
      XtGpEnvManager gpEnvManager = null,
      bool invokedFromGpTool = false)
    {
      var paramName = param.Name;

      switch (paramName)
      {
        case ParameterNames.InputFeatures:
          XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
          break;
        case ParameterNames.OutputFeatures:
          {
            // ValidateOutputDataset yields OutputIsInputError when the input/output comparison
            // returns false, and String.Empty otherwise.
            result.AddError(ValidateOutputDataset(param, parameters), XtErrorType.FatalError);

            var inParam = param as IXtDataSourceParameter;

            XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, inParam);
            if (!invokedFromGpTool)
            {
              // The existence notice is skipped when called from the GP tool and uses the runner's
              // current overwrite setting.
              XtParameterValidator.NotifyIfDatasetExists(result, inParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }

            break;
          }
        case ParameterNames.HoleMaximumArea:
          {
            var inParam = param as XtAreaParameter;
            if (inParam.IsEmpty)
              break;

            var holeMaxArea = inParam.Area;
            // An empty area parameter is skipped above. A set value below zero, for example -5, is
            // a fatal error only when not invoked from the GP tool.
            if (holeMaxArea.HasValue && !invokedFromGpTool && holeMaxArea < 0)
              result.AddError(Resources.NegativeAreaError, XtErrorType.FatalError);

            break;
          }
        case ParameterNames.IdFieldName:
          var validate = XtGpUtilities.ValidateFieldName(parameters[ParameterNames.InputFeatures], parameters[ParameterNames.OutputFeatures], param);
          result.AddError(validate.Error, XtErrorType.FatalError);
          break;
      }

      return result;
    }

    public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
    {
      var inParamFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
      // The selection is used only when the environment allows it and the layer actually has
      // selected features. Otherwise the whole layer is processed.
      var useSelected = inParamFeatures.CanUseSelectedObjects(gpEnvManager) && inParamFeatures.HasSelectedObjects;

      ParameterStatistics.WriteFeatureLayerInput(inParamFeatures, Name);
      ParameterStatistics.WriteFeatureLayerInputCount(inParamFeatures, Name, useSelected);

      var outParamFeatures = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
      var outputFC = outParamFeatures.GpParameter as SoldeVikGPFeatureClassParameter;

      ParameterStatistics.WriteFeatureClassInput(outParamFeatures, Name);

      string idFieldName = ((XtStringValueParameter)parameters[ParameterNames.IdFieldName]).Value;

      // When the environment skip status is true for qualified field names, the ID field name is
      // blanked, which turns addIdField off below.
      if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, EnvironmentNames.QualifiedFieldNames, ParameterNames.IdFieldName))
      {
        idFieldName = String.Empty;
      }

      var addIdField = !String.IsNullOrEmpty(idFieldName);

      var maxArea = (XtAreaParameter)parameters[ParameterNames.HoleMaximumArea];

      // An unset area stays null here, but GetValueOrDefault turns it into 0 for both the
      // statistics and the conversion. So an empty parameter gives AreaThreshold = ConvertUnits(0,
      // units, spatialReference).
      var maxAreaValue = maxArea.Value.HasValue ? maxArea.Value.GetValueOrDefault() : (Double?)null;

      ParameterStatistics.WriteValuePosition(Name, maxAreaValue.GetValueOrDefault(), 0.0, StatisticsPropertyType.HoleMaxArea);
      ParameterStatistics.WriteAreaValue(maxArea, Name, StatisticsPropertyType.HoleMaxAreaUnits);
      StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

      // OutputStorage prefers the output's feature dataset and falls back to its workspace when
      // that is null.
      var decomposeParameters = new PolygonDecomposeParameters
      {
        InputLayer = inParamFeatures.FeatureLayer,
        UseInputLayerSelection = useSelected,
        OutputStorage = (object)outputFC.FeatureDataset ?? outputFC.Workspace,
        OutputDatasetName = outputFC.FeatureClassName,
        AreaThreshold = UnitConverter.ConvertUnits(maxAreaValue.GetValueOrDefault(), maxArea.XtAreaUnits, inParamFeatures.SpatialReference.Bridge.OriginalObject as ESRI.ArcGIS.Geometry.ISpatialReference),
        AddIdField = addIdField,
        IdFieldName = idFieldName
      };

      var executor = new PolygonDecomposeTool(decomposeParameters);
      executor.Execute((tracker != null) ? tracker.TrackCancel : null);

      // Each flag adds its own warning independently, so both can be reported for one run.
      if (executor.IsDecomposed)
        ReportWarningMessage(Resources.NoOutputWarning, gpMessages);

      if (executor.HasInvalidGeometry)
        ReportWarningMessage(Resources.PartialOutputWarning, gpMessages);
    }

    [XtCustomizableProperty]
    public MaxAreaConfig MaxArea { get; set; }

    [XtCustomizableProperty]
    public IdFieldConfig IdField { get; set; }

    /// <summary>
    /// Stored values are applied only when a config object exists. Otherwise the parameters keep
    /// whatever the base load gave them.
    /// </summary>
    public override void LoadParametersState(IXtParameters parameters)
    {
      base.LoadParametersState(parameters);
      if (MaxArea != null)
      {
        var holeMaxArea = (XtAreaParameter)parameters[ParameterNames.HoleMaximumArea];
        holeMaxArea.Value = MaxArea.Value;
        holeMaxArea.XtAreaUnits = MaxArea.Units;
      }

      if (IdField != null)
      {
        var outIdField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
        outIdField.AddField = IdField.Add;
        outIdField.Value = IdField.FieldName;
      }
    }

    /// <summary>
    /// The configs are created lazily. Because GetValueOrDefault is used, an empty area is saved as
    /// 0 rather than null, so a later load puts 0 into the parameter instead of leaving it empty.
    /// </summary>
    public override void SaveParametersState(IXtParameters parameters)
    {
      if (MaxArea == null)
        MaxArea = new MaxAreaConfig();
      var holeMaxArea = (XtAreaParameter)parameters[ParameterNames.HoleMaximumArea];
      MaxArea.Value = holeMaxArea.Value.GetValueOrDefault();
      MaxArea.Units = holeMaxArea.XtAreaUnits;

      if (IdField == null)
        IdField = new IdFieldConfig();
      var outIdField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
      IdField.FieldName = outIdField.Value;
      IdField.Add = outIdField.AddField;
    }

    private String ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
    {
      return (XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], parameters[ParameterNames.OutputFeatures]) == false)
        ? Resources.OutputIsInputError
        : String.Empty;
    }

    /// <summary>
    /// Units carries SquareKilometers as its customization attribute argument, and Value is
    /// nullable so that no area can be represented.
    /// </summary>
    public sealed class MaxAreaConfig
    {
      [XtCustomizableProperty]
      public Double? Value { get; set; }

      [XtCustomizableProperty(XtAreaUnits.SquareKilometers)]
      public XtAreaUnits Units { get; set; }
    }

    /// <summary>
    /// The attribute arguments give Add the value true and FieldName the value "ORIG_OID".
    /// </summary>
    public sealed class IdFieldConfig
    {
      [XtCustomizableProperty(true)]
      public Boolean Add { get; set; }

      [XtCustomizableProperty("ORIG_OID")]
      public String FieldName { get; set; }
    }
  }
}
