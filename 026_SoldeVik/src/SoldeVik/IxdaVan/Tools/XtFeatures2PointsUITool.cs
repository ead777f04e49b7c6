/*
 * Defines the user-facing front end of a tool that turns polyline and polygon features into point
 * features. ConstructParameters builds the input, output, point type, direction, interval, count
 * and ID-field parameters, and every later step looks them up by the name constants.
 * UpdateParameters and ValidateParameterInternal enable and check these parameters according to
 * the chosen point type. GetRealTool picks one of three singleton tools by point type. Execute
 * converts the interval into input spatial reference units, records statistics and runs the points
 * tool against the output dataset or workspace. SaveParametersState and LoadParametersState copy
 * values between the parameters and the customizable properties so settings carry over between
 * uses.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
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
using SoldeVik.IxdaVan.Tools.FeaturesToPoints;

namespace SoldeVik.IxdaVan.Tools
{
  [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
  public sealed class XtFeatures2PointsUITool : XtBaseTool
  {
    #region Constants

    /// <summary>
    /// These names are the keys for every parameter lookup in this class, and ConstructParameters
    /// creates the parameters under exactly these names.
    /// </summary>
    public const string InputFeaturesParamName = "in_features";
    public const string OutputFeaturesParamName = "out_feature_class";
    public const string PointTypeParamName = "point_type";
    public const string PointDirectionParamName = "point_direction";
    public const string IdFieldNameParamName = "id_field_name";
    public const string IntervalParamName = "interval";
    public const string PointsNumberParamName = "points_number";

    #endregion

    #region Fields

    /// <summary>
    /// Static, so it is shared by every instance and every call of ToolCanBeExecutedInBackground.
    /// It holds the last decision, which is returned unchanged whenever one of the checks throws,
    /// and it starts as true.
    /// </summary>
    private static bool? _canBeExecutedInBackground = true;

    #endregion

    #region Properties

    [XtCustomizableProperty(PointCategory.VertexToPoint, IsHidden = true)]
    public PointCategory PointType { get; set; }

    /// <summary>
    /// SaveParametersState writes this count and LoadParametersState restores it into the count
    /// parameter; the bounds of 2 to 10000 match that parameter.
    /// </summary>
    [XtCustomizableProperty(10, Min = 2, Max = 10000, IsHidden = true)]
    public int PointCount { get; set; }

    [XtCustomizableProperty(IsHidden = true)]
    public PointDirection PointDirection { get; set; }

    [XtCustomizableProperty(IsHidden = true)]
    public IntervalConfig Interval { get; set; }

    /// <summary>
    /// The setter is private, and SaveParametersState is the only code here that creates and fills
    /// this value.
    /// </summary>
    [XtCustomizableProperty(IsHidden = true)]
    public XtIdField IdField { get; private set; }

    /// <summary>
    /// Execute reads this to decide whether the interval is converted through the vertical
    /// coordinate system, and passes it to the points tool as ZAware.
    /// </summary>
    [XtCustomizableProperty(true)]
    public bool Feature2PointsZAware { get; set; }

    /// <summary>
    /// Holds the persisted interval. Value is nullable, so an unset interval stays unset through
    /// save and load.
    /// </summary>
    public sealed class IntervalConfig
    {
      [XtCustomizableProperty(IsHidden = true)]
      public double? Value { get; set; }

      [XtCustomizableProperty(IsHidden = true)]
      public Units Units { get; set; }
    }

    #endregion

    #region Constructor

    public XtFeatures2PointsUITool()
      : base(XtLng.gs("PointsFromFeatures_displayName", "Features To Points"), Properties.Resources.LocalizedText263)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Checks run in priority order and each outcome is stored in the static field before
    /// returning. An edit in progress or a personal geodatabase input gives false, and an unset
    /// flag gives true. Otherwise the result is true unless the output workspace is a personal
    /// geodatabase.
    /// </summary>
    public static bool ToolCanBeExecutedInBackground(IXtParameters parameters)
    {
      // Any exception, such as a missing parameter or a failed cast, is swallowed, and the method
      // then returns whatever the static field held from an earlier step or call.
      try
      {
        if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
        {
          XtFeatures2PointsUITool._canBeExecutedInBackground = false;
          return XtFeatures2PointsUITool._canBeExecutedInBackground.Value;
        }

        if (((IDataset)((XtFeatureLayerParameter)parameters[XtFeatures2PointsUITool.InputFeaturesParamName]).FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
        {
          XtFeatures2PointsUITool._canBeExecutedInBackground = false;
          return XtFeatures2PointsUITool._canBeExecutedInBackground.Value;
        }

        if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
        {
          XtFeatures2PointsUITool._canBeExecutedInBackground = true;
          return XtFeatures2PointsUITool._canBeExecutedInBackground.Value;
        }

        // If the output's GP parameter is of another type, the as cast gives null, and the next
        // line then throws into the empty catch.
        SoldeVikGPFeatureClassParameter outputLayer = parameters[XtFeatures2PointsUITool.OutputFeaturesParamName].GpParameter as SoldeVikGPFeatureClassParameter;
        XtFeatures2PointsUITool._canBeExecutedInBackground = !outputLayer.Workspace.IsPersonalGdbWorkspace();
      }
      catch
      {
      }

      // GetValueOrDefault would turn null into false, but nothing here sets the field to null, so
      // this returns the last stored decision.
      return XtFeatures2PointsUITool._canBeExecutedInBackground.GetValueOrDefault();
    }

    public override IXtParameters ConstructParameters()
    {
      // Only polyline and polygon layers are accepted as input.
      XtFeatureLayerParameter inputLayer = new XtFeatureLayerParameter(this.Name, XtFeatures2PointsUITool.InputFeaturesParamName) { SupportedGeometryTypes = XtGeometryType.Polyline | XtGeometryType.Polygon };
      XtFeatureClassParameter outFeatures = new XtFeatureClassParameter(this.Name, XtFeatures2PointsUITool.OutputFeaturesParamName, XtParameterType.Required, SoldeVik.IxdaVan.Core.XtParameterDirection.Output);
      // The output schema forces simple point features, clones from its dependency and takes its
      // extent from the first dependency, which is the input layer linked just below.
      outFeatures.GpParameterEdit.Schema = new GPFeatureSchemaClass()
      {
        CloneDependency = true,
        GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
        GeometryType = esriGeometryType.esriGeometryPoint,
        FeatureType = esriFeatureType.esriFTSimple,
        FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified,
        ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentFirstDependency
      };
      outFeatures.AddDependency(inputLayer);
      XtEnumValueParameter<PointCategory> pointType = new XtEnumValueParameter<PointCategory>(this.Name, XtFeatures2PointsUITool.PointTypeParamName);
      XtEnumValueParameter<PointDirection> pointDirection = new XtEnumValueParameter<PointDirection>(this.Name, XtFeatures2PointsUITool.PointDirectionParamName) { Value = PointDirection.Inside };
      // The defaults are 1 with a minimum of 0. A value of zero or less is still rejected in
      // ValidateParameterInternal when the interval point type is chosen.
      XtLengthValueParameter interval = new XtLengthValueParameter(this.Name, XtFeatures2PointsUITool.IntervalParamName) { Minimum = 0, Value = 1 };
      interval.AddDependency(inputLayer);
      // The range of 2 to 10000 and the default of 10 match the PointCount attribute and the
      // checks in ValidateParameterInternal. The n0 format shows a whole number with group
      // separators.
      XtIntValueParameter pointsNumber = new XtIntValueParameter(this.Name, XtFeatures2PointsUITool.PointsNumberParamName)
      {
        Minimum = 2,
        Maximum = 10000,
        Value = 10,
        NumericFormat = @"n0"
      };
      // This parameter is optional and depends on both input and output, so
      // SetupSchemaAdditionalFields and ValidateFieldName can weigh the field against both.
      XtStringValueParameter idField = new XtStringValueParameter(this.Name, XtFeatures2PointsUITool.IdFieldNameParamName, XtParameterType.Optional);
      idField.AddDependency(inputLayer);
      idField.AddDependency(outFeatures);

      // Each parameter is fetched later by its name constant, so the names given above must stay
      // in step with those constants.
      XtParameters parameters = new XtParameters();
      parameters.Add(inputLayer);
      parameters.Add(outFeatures);
      parameters.Add(pointType);
      parameters.Add(pointDirection);
      parameters.Add(interval);
      parameters.Add(pointsNumber);
      parameters.Add(idField);

      return parameters;
    }

    /// <summary>
    /// Both evenly distributed variants get their own singleton tools, and the six other listed
    /// categories share XtFeatures2PointsTool. Any other value falls back to the base
    /// implementation. For example, EvenlyDistributedPointsByCount returns the
    /// XtFeatures2PointsTool_EqPointsNumber instance.
    /// </summary>
    public override IXtTool GetRealTool(IXtParameters parameters)
    {
      switch (((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value)
      {
        case PointCategory.EvenlyDistributedPointsByInterval:
          return XtSingleton<XtFeatures2PointsTool_EqPointsInterval>.Instance;
        case PointCategory.EvenlyDistributedPointsByCount:
          return XtSingleton<XtFeatures2PointsTool_EqPointsNumber>.Instance;
        case PointCategory.VertexToPoint:
        case PointCategory.StartPoint:
        case PointCategory.EndPoint:
        case PointCategory.MidPoint:
        case PointCategory.PointsAlongLine:
        case PointCategory.PerpendicularsByInterval:
          return XtSingleton<XtFeatures2PointsTool>.Instance;
        default:
          return base.GetRealTool(parameters);
      }
    }

    public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      // The base update runs first. The default output value is then generated from the input and
      // given a feature class extension.
      base.UpdateParameters(parameters, gpEnvManager);
      XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, StatisticsPropertyType.InputFeatureClassExtension.ToString(), parameters[XtFeatures2PointsUITool.OutputFeaturesParamName], parameters[XtFeatures2PointsUITool.InputFeaturesParamName]);

      XtGpUtilities.UpdateOutputFileExtension(parameters[XtFeatures2PointsUITool.OutputFeaturesParamName], XtDatasetType.FeatureClass);

      PointCategory pointType = ((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value;
      // Only the parameter that matches the point type is enabled: interval for
      // EvenlyDistributedPointsByInterval and count for EvenlyDistributedPointsByCount. Every
      // other type disables both.
      parameters[XtFeatures2PointsUITool.IntervalParamName].Enabled = (pointType == PointCategory.EvenlyDistributedPointsByInterval);
      parameters[XtFeatures2PointsUITool.PointsNumberParamName].Enabled = (pointType == PointCategory.EvenlyDistributedPointsByCount);

      XtGpUtilities.SetupSchemaAdditionalFields(parameters[XtFeatures2PointsUITool.InputFeaturesParamName], parameters[XtFeatures2PointsUITool.OutputFeaturesParamName], parameters[XtFeatures2PointsUITool.IdFieldNameParamName]);
    }

    /// <summary>
    /// Each call validates one parameter, chosen by its name. A name with no case here leaves the
    /// incoming result unchanged.
    /// </summary>
    protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
    {
      switch (param.Name)
      {
        case XtFeatures2PointsUITool.InputFeaturesParamName:
          XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
          break;

        case XtFeatures2PointsUITool.OutputFeaturesParamName:
          // An error is added when ValidateInputNotOutput reports that input and output are the
          // same, but the name-length and existing-dataset checks still run afterwards.
          if (XtGpUtilities.ValidateInputNotOutput(parameters[XtFeatures2PointsUITool.InputFeaturesParamName], parameters[XtFeatures2PointsUITool.OutputFeaturesParamName]))
          {
            result.AddError(Properties.Resources.LocalizedText209);
          }

          IXtDataSourceParameter outputDataSource = param as IXtDataSourceParameter;
          XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputDataSource);
          // The existing-dataset notice is skipped when the call comes from the GP tool. Otherwise
          // it uses the runner's overwrite setting.
          if (!invokedFromGpTool)
          {
            XtParameterValidator.NotifyIfDatasetExists(result, outputDataSource, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
          }
          break;

        case XtFeatures2PointsUITool.IdFieldNameParamName:
          // The result is cast to FieldValidationResult, and its Error is added to result as
          // returned.
          var idValidationResult = XtGpUtilities.ValidateFieldName(parameters[XtFeatures2PointsUITool.InputFeaturesParamName], parameters[XtFeatures2PointsUITool.OutputFeaturesParamName], param) as XtGpUtilities.FieldValidationResult;
          result.AddError(idValidationResult.Error);
          break;

        case XtFeatures2PointsUITool.IntervalParamName:
          // Interval checks run only for the interval point type, which matches the enabling done
          // in UpdateParameters.
          if (((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value == PointCategory.EvenlyDistributedPointsByInterval)
          {
            XtLengthValueParameter interval = (XtLengthValueParameter)parameters[XtFeatures2PointsUITool.IntervalParamName];
            IGPValue inputValue = ((SoldeVikGPParameterBase)((XtBaseParameter<SoldeVikGPFeatureLayerParameter>)((XtFeatureLayerParameter)parameters[XtFeatures2PointsUITool.InputFeaturesParamName])).GpParameter).GpValue;
            if (inputValue != null && !inputValue.IsEmpty())
            {
              IDEGeoDataset inputGeoDataset = GpUtils.GetDETable(inputValue) as IDEGeoDataset;
              // The tolerance check runs only when called from the GP tool and the input resolves
              // to a geodataset; the single & evaluates both operands.
              if (inputGeoDataset != null & invokedFromGpTool)
              {
                ISpatialReference sr = inputGeoDataset.SpatialReference;
                double xyTolerance = ((ISpatialReferenceTolerance)sr).XYTolerance;
                double? intervalValue = interval.Value;
                double intervalNumber = intervalValue.GetValueOrDefault();
                ESRI.ArcGIS.esriSystem.esriUnits intervalUnits = interval.Units;
                // Converts the interval into the input spatial reference units. A missing or
                // non-positive interval becomes 0 without conversion.
                double convIntevral = intervalNumber > 0 ? UnitConverter.ConvertUnits(intervalNumber, intervalUnits, (ISpatialReferenceInfo)sr) : 0;
                // A clone takes the converted interval as its XY tolerance, so the input's own
                // spatial reference stays unchanged. If that tolerance is not valid, the error
                // message reports the original XY tolerance.
                ISpatialReferenceTolerance srTolerance = ((ESRI.ArcGIS.esriSystem.IClone)sr).Clone() as ISpatialReferenceTolerance;
                srTolerance.XYTolerance = convIntevral;
                if (srTolerance.XYToleranceValid != esriSRToleranceEnum.esriSRToleranceOK)
                {
                  result.AddError(string.Format(Properties.Resources.Text51, xyTolerance));
                }
              }
            }
            // This runs only if no error is recorded yet, including errors passed in. A set value
            // of zero or less fails and a null value passes. For example, -5 gives an error, while
            // null gives GetValueOrDefault 0 but HasValue false, so no error.
            if (!result.HasErrors)
            {
              double? intervalValue = interval.Value;
              double minimumInterval = 0;
              if (intervalValue.GetValueOrDefault() <= minimumInterval & intervalValue.HasValue)
              {
                result.AddError(string.Format(Properties.Resources.Text51, 0));
              }
            }
          }
          break;

        case XtFeatures2PointsUITool.PointsNumberParamName:
          if (((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value == PointCategory.EvenlyDistributedPointsByCount)
          {
            // A null count is treated as 10. Both bounds report the same range message, so 1 and
            // 10001 each produce one error.
            double pointCount = ((IXtNumericParameter)parameters[XtFeatures2PointsUITool.PointsNumberParamName]).Value.GetValueOrDefault(10);
            if (pointCount < 2)
            {
              result.AddError(string.Format(Properties.Resources.ResourceText03, 2, 10000));
            }
            if (pointCount > 10000)
            {
              result.AddError(string.Format(Properties.Resources.ResourceText03, 2, 10000));
            }
          }
          break;
      }

      return result;
    }

    public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
    {
      XtFeatureLayerParameter inputLayerParameter = (XtFeatureLayerParameter)parameters[XtFeatures2PointsUITool.InputFeaturesParamName];
      IFeatureLayer inputLayer = inputLayerParameter.FeatureLayer;
      // Selected features are used only when the environment allows it, the layer exists and the
      // layer has a selection.
      bool useInputLayerSelection = inputLayerParameter.CanUseSelectedObjects(gpEnvManager) && inputLayer != null && inputLayer.HasSelection();

      XtFeatureClassParameter outputParameter = (XtFeatureClassParameter)parameters[XtFeatures2PointsUITool.OutputFeaturesParamName];
      SoldeVikGPFeatureClassParameter outFeatures = outputParameter.GpParameter;

      // These statistics are recorded before the overwrite check, so they are written even when
      // that check stops the run.
      global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputLayerParameter, base.Name);
      global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputLayerParameter, base.Name, useInputLayerSelection);
      global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputParameter, base.Name);

      // Interval stays 0 unless a positive value is set and an input layer exists.
      double Interval = 0;
      var intervalConfig = (XtLengthValueParameter)parameters[XtFeatures2PointsUITool.IntervalParamName];
      double intervalValue = intervalConfig.Value.GetValueOrDefault();
      ESRI.ArcGIS.esriSystem.esriUnits intervalUnits = intervalConfig.Units;
      if ((intervalValue > 0) & (inputLayer != null))
      {
        ISpatialReferenceInfo inputSr = ((IGeoDataset)inputLayer.FeatureClass).SpatialReference;
        // When Z-aware and the input has a vertical coordinate system, the interval is converted
        // using that vertical system; otherwise the input spatial reference is used.
        if (Feature2PointsZAware)
        {
          if ((!(inputSr as ISpatialReference3 == null)) && (!(((ISpatialReference3)inputSr).VerticalCoordinateSystem == null)))
          {
            inputSr = ((ISpatialReference3)inputSr).VerticalCoordinateSystem as ISpatialReferenceInfo;
          }
        }
        Interval = UnitConverter.ConvertUnits(intervalValue, intervalUnits, inputSr);
      }

      // A null count defaults to 10.
      int pointCount = Convert.ToInt32(((XtIntValueParameter)parameters[XtFeatures2PointsUITool.PointsNumberParamName]).Value.GetValueOrDefault(10));

      XtEnumValueParameter<PointCategory> pointTypeParameter = (XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName];
      PointCategory pointType = pointTypeParameter.Value;
      global::IxdaVan.ParameterStatistics.WriteEnumValue(pointTypeParameter, base.Name, StatisticsPropertyType.PointType);

      string idField = ((XtStringValueParameter)parameters[XtFeatures2PointsUITool.IdFieldNameParamName]).Value;
      // When the skip status holds for the output coordinate system environment, the ID field name
      // is cleared. This also turns off AddIdField further down.
      if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, XtGeoprocessingConstants.Environment.OutputCoordinateSystem, XtFeatures2PointsUITool.IdFieldNameParamName))
      {
        idField = string.Empty;
      }

      // addIdField needs both the AddField flag and a non-empty name, and it only goes to
      // statistics. The tool's own AddIdField below depends only on the name being non-empty.
      bool addIdField;
      if (((XtStringValueParameter)parameters[XtFeatures2PointsUITool.IdFieldNameParamName]).AddField)
      {
        addIdField = ((idField == null ? false : idField.Length != 0));
      }
      else
      {
        addIdField = false;
      }
      global::IxdaVan.StatisticsRegistry.SetValue(base.Name, StatisticsPropertyType.AddInputIdField, addIdField);

      // Without an environment manager, overwriting counts as allowed. If OverwriteDataset reports
      // failure, an error is reported and the tool does not run.
      if (!XtGpUtilities.OverwriteDataset(((SoldeVikGPParameterBase)outFeatures).GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
      {
        this.ReportErrorMessage(string.Format(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString334, outputParameter.ValueAsText), gpMessages);
      }
      else
      {
        // Output goes into the feature dataset when the output has one, and otherwise straight
        // into the workspace.
        object outputDatasetOrWorkspace = outFeatures.FeatureDataset;
        if (outputDatasetOrWorkspace == null)
        {
          outputDatasetOrWorkspace = outFeatures.Workspace;
        }
        string outFeatureClassName = outFeatures.FeatureClassName;

        // The tracker is dereferenced for its cancel object, so callers must supply one.
        new global::IxdaVan.FeaturesToPointsTool(new Features2PointsParameters()
        {
          InputLayer = inputLayer,
          UseInputLayerSelection = useInputLayerSelection,
          OutputStorage = outputDatasetOrWorkspace,
          OutputDatasetName = outFeatureClassName,
          AddIdField = (!string.IsNullOrEmpty(idField)),
          IdFieldName = idField,
          Interval = Interval,
          PointType = pointType,
          PointsNumber = Convert.ToInt32(pointCount),
          ZAware = Feature2PointsZAware,
        }).Execute(tracker.TrackCancel);
      }
    }

    #endregion

    #region Service Persistance

    /// <summary>
    /// Copies current parameter values into the customizable properties after the base state is
    /// saved. Interval and IdField are created on the first save.
    /// </summary>
    public override void SaveParametersState(IXtParameters parameters)
    {
      base.SaveParametersState(parameters);

      this.PointType = ((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value;

      if (this.Interval == null) { this.Interval = new IntervalConfig(); }
      XtLengthValueParameter interval = (XtLengthValueParameter)parameters[XtFeatures2PointsUITool.IntervalParamName];
      this.Interval.Value = interval.Value;
      // Units come from XtUnits, the same property that LoadParametersState restores.
      this.Interval.Units = interval.XtUnits;

      this.PointDirection = ((XtEnumValueParameter<PointDirection>)parameters[XtFeatures2PointsUITool.PointDirectionParamName]).Value;
      // A null count is stored as 0, not 10, and LoadParametersState writes it back unchanged.
      this.PointCount = Convert.ToInt32(((XtIntValueParameter)parameters[XtFeatures2PointsUITool.PointsNumberParamName]).Value.GetValueOrDefault());

      if (this.IdField == null) { this.IdField = new XtIdField(); }
      XtStringValueParameter v_IdFieldParameter = (XtStringValueParameter)parameters[XtFeatures2PointsUITool.IdFieldNameParamName];
      this.IdField.Add = v_IdFieldParameter.AddField;
      this.IdField.FieldName = v_IdFieldParameter.Value;
    }

    /// <summary>
    /// Writes the stored properties back into the parameters. Interval and IdField are applied only
    /// when present, so the parameters keep their constructed defaults when nothing was saved.
    /// </summary>
    public override void LoadParametersState(IXtParameters parameters)
    {
      base.LoadParametersState(parameters);

      ((XtEnumValueParameter<PointCategory>)parameters[XtFeatures2PointsUITool.PointTypeParamName]).Value = this.PointType;

      if (this.Interval != null)
      {
        XtLengthValueParameter interval = (XtLengthValueParameter)parameters[XtFeatures2PointsUITool.IntervalParamName];
        interval.Value = this.Interval.Value;
        interval.XtUnits = (this.Interval.Units);
      }

      ((XtEnumValueParameter<PointDirection>)parameters[XtFeatures2PointsUITool.PointDirectionParamName]).Value = this.PointDirection;
      ((XtIntValueParameter)parameters[XtFeatures2PointsUITool.PointsNumberParamName]).Value = this.PointCount;

      if (this.IdField != null)
      {
        XtStringValueParameter v_IdFieldParameter = (XtStringValueParameter)parameters[XtFeatures2PointsUITool.IdFieldNameParamName];
        v_IdFieldParameter.AddField = this.IdField.Add;
        v_IdFieldParameter.Value = this.IdField.FieldName;
      }
    }

    #endregion
  }
}
