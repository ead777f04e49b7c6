/*
 * Sets up and runs a kernel density analysis that produces an output raster from point, line or
 * polygon features. ConstructParameters builds the parameter set. Validation checks each parameter
 * against the chosen neighborhood shape, the input extent and the raster grid size that the cell
 * size implies. SaveParametersState and LoadParametersState move the kernel, neighborhood, area
 * units and angles between the parameters and the customizable properties. Execute records usage
 * statistics, checks the input extent and cell size again, converts every length into the input's
 * spatial reference units and passes it all to DensityExecutor. The helpers take the extent from
 * selected features when selection applies, otherwise from the layer, and can grow it by the
 * neighborhood radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;
using ITable = ESRI.ArcGIS.Geodatabase.ITable;
using IxdaVanValidationMessages = SoldeVik.IxdaVan.Tools.Properties.Resources;

namespace SoldeVik.IxdaVan.Tools.Density
{
    /// <summary>
    /// Registers the tool as customizable in the Components group, so its properties marked
    /// XtCustomizableProperty carry the defaults given in their attributes.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal class XtDensityTool : XtBaseTool
    {
        #region Constants

        /// <summary>
        /// Geometry filter handed to the input layer parameter in ConstructParameters; points,
        /// lines and areas are all accepted.
        /// </summary>
        private const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Point | XtGeometryType.Line | XtGeometryType.Area;

        /// <summary>
        /// Numeric field types the RadiusField parameter accepts. That parameter's selected field
        /// becomes PopulationFieldName in Execute, so only these numeric types can feed it.
        /// </summary>
        private static readonly XtFieldType[] _popFieldAllowedTypes =
        {
            XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double
        };

        /// <summary>
        /// Default sizes, in input spatial reference units, that UpdateLengthParameters writes into
        /// unaltered size parameters when the kernel is Uniform. Width and Height are 2 because
        /// GetRadius uses half of a rectangle side, so a 2 x 2 rectangle reaches as far as a radius
        /// of 1. The minor and inner radii are 0.5 so that they stay below the major and outer
        /// radii and pass the ordering checks in validation.
        /// </summary>
        private static readonly Dictionary<string, double> SizeParametersCoefficients = new Dictionary<string, double>
        {
            {XtParameterName.Radius, 1},
            {XtParameterName.MajorRadius, 1},
            {XtParameterName.MinorRadius, 0.5},
            {XtParameterName.OuterRadius, 1},
            {XtParameterName.InnerRadius, 0.5},
            {XtParameterName.Width, 2},
            {XtParameterName.Height, 2},
            {XtParameterName.WedgeRadius, 1}
        };

        /// <summary>
        /// Templates FindPopulationField tries in order. Each string is compared with field names
        /// as plain text, first by case-insensitive equality and then by case-insensitive prefix.
        /// </summary>
        private static readonly string[] PopulationFieldTemplates = { "^([A-Za-z0-9]_)*POPULATION(_[A-Za-z0-9])*$", "^([A-Za-z0-9]_)*POP(_[A-Za-z0-9])*$" };

        /// <summary>
        /// Maps each size or angle parameter name to the neighborhood shape it belongs to. Angle,
        /// StartAngle and EndAngle appear here but not in the size coefficients, because they are
        /// not lengths.
        /// </summary>
        private static readonly Dictionary<string, DensityNeighborhoodType> SizeParametersNeighborhoodTypes = new Dictionary<string, DensityNeighborhoodType>
        {
            {XtParameterName.Radius, DensityNeighborhoodType.Circle},
            {XtParameterName.MajorRadius, DensityNeighborhoodType.Ellipse},
            {XtParameterName.MinorRadius, DensityNeighborhoodType.Ellipse},
            {XtParameterName.Angle, DensityNeighborhoodType.Ellipse},
            {XtParameterName.InnerRadius, DensityNeighborhoodType.Donut},
            {XtParameterName.OuterRadius, DensityNeighborhoodType.Donut},
            {XtParameterName.Height, DensityNeighborhoodType.Rectangle},
            {XtParameterName.Width, DensityNeighborhoodType.Rectangle},
            {XtParameterName.StartAngle, DensityNeighborhoodType.Wedge},
            {XtParameterName.EndAngle, DensityNeighborhoodType.Wedge},
            {XtParameterName.WedgeRadius, DensityNeighborhoodType.Wedge}
        };

        #endregion

        #region Fields

        /// <summary>
        /// Keeps the last answer of CanBeExecutedInBackground. If a call throws before it assigns a
        /// value, the value from the previous call, or the initial true, is returned. The shown
        /// code only ever assigns true or false.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes the toolbox tool identifier and the localized display text to the base tool.
        /// </summary>
        public XtDensityTool()
            : base("XTDensityAnalysis_tbx.Free Fall Surfaces", IxdaVanValidationMessages.LocalizedText303)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// When true, FindPopulationField does not fall back to the input layer's fields.
        /// UpdateLengthParameters asks for the real extent, and GetInputFeaturesExtent also honours
        /// UseInputSelection.
        /// </summary>
        public bool DialogMode { get; set; }

        /// <summary>
        /// Used only in dialog mode. When null, GetInputFeaturesExtent falls back to the input
        /// parameter's own UseSelectedObjects flag.
        /// </summary>
        public bool? UseInputSelection { get; set; }

        /// <summary>
        /// Defaults to true. When set, GetInputFeaturesExtent grows the envelope by GetRadius, and
        /// Execute passes the flag on to DensityExecutor.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool ExpandExtent { get; set; }

        /// <summary>
        /// Saved from and restored into the KernelFunction parameter by SaveParametersState and
        /// LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(KernelFunctionType.Quartic, IsHidden = true)]
        public KernelFunctionType KernelFunction { get; set; }

        /// <summary>
        /// Saved from and restored into the NeighborhoodType parameter by SaveParametersState and
        /// LoadParametersState.
        /// </summary>
        [XtCustomizableProperty(DensityNeighborhoodType.Circle, IsHidden = true)]
        public DensityNeighborhoodType NeighborhoodType { get; set; }

        /// <summary>
        /// Holds the ellipse rotation angle between sessions. It is null until SaveParametersState
        /// creates it, and LoadParametersState skips it while it is null.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public EllipseConfig Ellipse { get; set; }

        /// <summary>
        /// Holds the wedge start and end angles between sessions. It is created lazily by
        /// SaveParametersState, just like Ellipse.
        /// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public WedgeConfig Wedge { get; set; }

        /// <summary>
        /// Saved from and restored into the OutputUnits parameter; its attribute default matches
        /// that parameter's square kilometer default.
        /// </summary>
        [XtCustomizableProperty(XtAreaUnits.SquareKilometers, IsHidden = true)]
        public XtAreaUnits AreaUnits { get; set; }

        /// <summary>
        /// Customizable raster type, restricted to the three values listed in its attribute.
        /// </summary>
        [XtCustomizableProperty(XtRasterType.Integer, Values = new object[] { XtRasterType.Integer, XtRasterType.Float, XtRasterType.Double })]
        public XtRasterType RasterType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Decides whether the tool may run in the background by checking four conditions in order.
        /// An edit in progress or an input in a personal geodatabase forces false. An unset flag
        /// forces true. Otherwise the result is true unless the output raster goes to a personal
        /// geodatabase. Any exception, such as a failed cast or a null layer, is swallowed, and the
        /// stored value is returned instead.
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

                // The input layer's feature class is cast to IDataset so that its workspace type
                // can be tested.
                if (((IDataset)((XtFeatureLayerParameter)parameters[XtParameterName.InputFeatureLayer]).FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // Reached only when the flag is set, so the output workspace decides the result.
                var outputRasterParameter = parameters[XtParameterName.OutputRaster] as XtRasterDatasetParameter;

                _canBeExecutedInBackground = !outputRasterParameter.GpParameter.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds every parameter with its defaults and dependencies. The neighborhood defaults to
        /// Circle, the kernel to Quartic and the output units to square kilometers. All size and
        /// angle parameters are optional, because only those of the selected shape are checked in
        /// validation.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputFeaturesParameter = new XtFeatureLayerParameter(Name, XtParameterName.InputFeatureLayer)
            {
                SupportedGeometryTypes = InputFeaturesGeometryTypes
            };
            var outputRasterParameter = new XtRasterDatasetParameter(Name, XtParameterName.OutputRaster, XtParameterType.Required, XtParameterDirection.Output);
            // The output raster and the radius field both depend on the input layer. The field
            // dependency lets the field list follow the chosen layer.
            outputRasterParameter.AddDependency(inputFeaturesParameter);

            var radiusParameter = new XtLengthValueParameter(Name, XtParameterName.Radius, XtParameterType.Optional);
            var radiusFieldParameter = new XtFieldParameter(Name, XtParameterName.RadiusField, XtParameterType.Optional);
            radiusFieldParameter.AddDependency(inputFeaturesParameter);
            var angleParameter = new XtDoubleValueParameter(Name, XtParameterName.Angle, XtParameterType.Optional);
            var neigborhoodTypeParameter = new XtEnumValueParameter<DensityNeighborhoodType>(Name, XtParameterName.NeighborhoodType, XtParameterType.Required) { Value = DensityNeighborhoodType.Circle };
            var majorRadiusParameter = new XtLengthValueParameter(Name, XtParameterName.MajorRadius, XtParameterType.Optional);
            var minorRadiusParameter = new XtLengthValueParameter(Name, XtParameterName.MinorRadius, XtParameterType.Optional);
            var innerRadiusParameter = new XtLengthValueParameter(Name, XtParameterName.InnerRadius, XtParameterType.Optional);
            var outerRadiusParameter = new XtLengthValueParameter(Name, XtParameterName.OuterRadius, XtParameterType.Optional);
            var heightParameter = new XtLengthValueParameter(Name, XtParameterName.Height, XtParameterType.Optional);
            var widthParameter = new XtLengthValueParameter(Name, XtParameterName.Width, XtParameterType.Optional);
            var wedgeRadiusParameter = new XtLengthValueParameter(Name, XtParameterName.WedgeRadius, XtParameterType.Optional);
            var startAngleParameter = new XtDoubleValueParameter(Name, XtParameterName.StartAngle, XtParameterType.Optional);
            var endAngleParameter = new XtDoubleValueParameter(Name, XtParameterName.EndAngle, XtParameterType.Optional);
            var cellSizeParameter = new XtLengthValueParameter(Name, XtParameterName.CellSize, XtParameterType.Required);
            var outputUnitsParameter = new XtEnumValueParameter<XtAreaUnits>(Name, XtParameterName.OutputUnits, XtParameterType.Optional) { Value = XtAreaUnits.SquareKilometers };
            var kernelFunctionParameter = new XtEnumValueParameter<KernelFunctionType>(Name, XtParameterName.KernelFunction, XtParameterType.Required) { Value = KernelFunctionType.Quartic };

            // Limits the population field choices to the numeric types in _popFieldAllowedTypes.
            radiusFieldParameter.AddFilters(_popFieldAllowedTypes);
            // Cell size depends on both the input layer and the radius, the two things that shape
            // the extent checked in ValidateCellSize.
            cellSizeParameter.AddDependency(inputFeaturesParameter, true);
            cellSizeParameter.AddDependency(radiusParameter, true);

            // Collection order sets the order of the parameters; later code looks parameters up by
            // name, not by position.
            var parameters = new XtParameters
            {
                inputFeaturesParameter,
                outputRasterParameter,
                radiusFieldParameter,
                cellSizeParameter,
                kernelFunctionParameter,
                neigborhoodTypeParameter,
                radiusParameter,
                majorRadiusParameter,
                minorRadiusParameter,
                angleParameter,
                innerRadiusParameter,
                outerRadiusParameter,
                heightParameter,
                widthParameter,
                startAngleParameter,
                endAngleParameter,
                wedgeRadiusParameter,
                outputUnitsParameter
            };

            return parameters;
        }

        /// <summary>
        /// Validates one parameter at a time against the rest. Each size parameter is checked only
        /// when its neighborhood shape is selected. The paired radii check their ordering from both
        /// sides, so the error attaches to whichever parameter is being validated. The input layer
        /// and kernel are read before the switch because most cases need them.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var inputFeaturesParameter = (XtFeatureLayerParameter)parameters[XtParameterName.InputFeatureLayer];
            var kernelFunction = ((XtEnumValueParameter<KernelFunctionType>)parameters[XtParameterName.KernelFunction]).Value;

            switch (param.Name)
            {
                case XtParameterName.InputFeatureLayer:
                    // When not called from the geoprocessing tool, the real extent is calculated
                    // and used, so dialog validation looks at actual features.
                    result.AddError(this.ValidateInputFeatures(param, parameters, invokedFromGpTool, !invokedFromGpTool));
                    break;

                case XtParameterName.OutputRaster:
                    XtParameterValidator.ValidateRasterDatasetParameter(param, result);
                    // Adds the error from ValidateOutputDataset when the output is the same as the
                    // input.
                    result.AddError(this.ValidateOutputDataset(param, parameters));

                    IXtDataSourceParameter outputDatasetParameter = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputDatasetParameter);

                    // Tells the user about an existing output only during interactive validation,
                    // using the runner's overwrite setting.
                    if (!invokedFromGpTool)
                    {
                        XtParameterValidator.NotifyIfDatasetExists(result, outputDatasetParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;

                case XtParameterName.CellSize:
                    result.AddError(this.ValidateCellSize(param, parameters, invokedFromGpTool, !invokedFromGpTool));
                    break;

                case XtParameterName.Radius:
                    {
                        // The radius must be positive only for a Circle with a non-empty input and
                        // the Uniform kernel. An empty Length is null, and null <= 0 is false in
                        // C#, so an unset radius raises no error here.
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Circle || inputFeaturesParameter.IsEmpty || (kernelFunction != KernelFunctionType.Uniform))
                        {
                            break;
                        }
                        var pRadius = param as XtLengthValueParameter;
                        if (pRadius.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                        }
                    }
                    break;
                // The ellipse requires major >= minor. The minor value is converted into the
                // major's units before the comparison. For example, a major of 1 km and a minor of
                // 800 m gives a converted minor of 0.8 km, which passes.
                case XtParameterName.MajorRadius:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Ellipse)
                        {
                            break;
                        }
                        var pMajorRadius = param as XtLengthValueParameter;
                        var pMinorRadius = (XtLengthValueParameter)parameters[XtParameterName.MinorRadius];
                        var minorRadiusValue = pMinorRadius.Length;
                        // The positive check applies only with the Uniform kernel. After this
                        // error, break skips the ordering check.
                        if (!inputFeaturesParameter.IsEmpty && kernelFunction == KernelFunctionType.Uniform && pMajorRadius.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                            break;
                        }
                        // A null minor length becomes 0 only when a unit conversion happens; with
                        // equal units a null minor makes the comparison false, so no error is
                        // added.
                        if (pMinorRadius.Units != pMajorRadius.Units)
                        {
                            minorRadiusValue = UnitConverter.ConvertUnits(pMinorRadius.Length.GetValueOrDefault(), pMinorRadius.Units, pMajorRadius.Units);
                        }
                        if (pMajorRadius.Length < minorRadiusValue)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText445);
                        }
                    }
                    break;
                // Mirrors the MajorRadius case from the minor side: the major is converted into
                // the minor's units, and an error is added when the minor is larger.
                case XtParameterName.MinorRadius:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Ellipse)
                        {
                            break;
                        }
                        var pMinorRadius = param as XtLengthValueParameter;
                        var pMajorRadius = (XtLengthValueParameter)parameters[XtParameterName.MajorRadius];
                        var majorRadiusValue = pMajorRadius.Length;
                        if (!inputFeaturesParameter.IsEmpty && kernelFunction == KernelFunctionType.Uniform && pMinorRadius.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                            break;
                        }
                        if (pMinorRadius.Units != pMajorRadius.Units)
                        {
                            majorRadiusValue = UnitConverter.ConvertUnits(pMajorRadius.Length.GetValueOrDefault(), pMajorRadius.Units, pMinorRadius.Units);
                        }
                        if (pMinorRadius.Length > majorRadiusValue)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText455);
                        }
                    }
                    break;
                // The donut requires inner <= outer. Unlike the circle and ellipse cases, the
                // positive check here does not depend on the kernel function.
                case XtParameterName.InnerRadius:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Donut)
                        {
                            break;
                        }
                        var pInnerRadiusParameter = param as XtLengthValueParameter;
                        var pOuterRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.OuterRadius];
                        var outerRadiusValue = pOuterRadiusParameter.Length;
                        if (!inputFeaturesParameter.IsEmpty && pInnerRadiusParameter.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                            break;
                        }
                        // The outer radius is converted into the inner radius's units so that both
                        // lengths are compared on one scale.
                        if (pOuterRadiusParameter.Units != pInnerRadiusParameter.Units)
                        {
                            outerRadiusValue = UnitConverter.ConvertUnits(pOuterRadiusParameter.Length.GetValueOrDefault(), pOuterRadiusParameter.Units, pInnerRadiusParameter.Units);
                        }
                        if (pInnerRadiusParameter.Length > outerRadiusValue)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText425);
                        }
                    }
                    break;
                // Mirrors the InnerRadius case: the inner radius is converted into the outer's
                // units, and an error is added when the outer is smaller.
                case XtParameterName.OuterRadius:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Donut)
                        {
                            break;
                        }
                        var pOuterRadiusParameter = param as XtLengthValueParameter;
                        var pIntRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.InnerRadius];
                        var innerRadiusValue = pIntRadiusParameter.Length;
                        if (!inputFeaturesParameter.IsEmpty && pOuterRadiusParameter.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                            break;
                        }
                        if (pIntRadiusParameter.Units != pOuterRadiusParameter.Units)
                        {
                            innerRadiusValue = UnitConverter.ConvertUnits(pIntRadiusParameter.Length.GetValueOrDefault(), pIntRadiusParameter.Units, pOuterRadiusParameter.Units);
                        }
                        if (pOuterRadiusParameter.Length < innerRadiusValue)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText465);
                        }
                    }
                    break;
                // Width and Height share their own error message, which differs from the radius
                // message used by the other shapes.
                case XtParameterName.Width:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Rectangle)
                        {
                            break;
                        }
                        var pWidthParameter = param as XtLengthValueParameter;

                        // The rectangle check ignores the kernel and only needs a non-empty input.
                        if (!inputFeaturesParameter.IsEmpty && pWidthParameter.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText435);
                        }
                    }
                    break;
                case XtParameterName.Height:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Rectangle)
                        {
                            break;
                        }
                        var pHeightParameter = param as XtLengthValueParameter;
                        if (!inputFeaturesParameter.IsEmpty && pHeightParameter.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText435);
                        }
                    }
                    break;
                // The wedge radius must be positive when the input is not empty; the wedge angles
                // are not checked here.
                case XtParameterName.WedgeRadius:
                    {
                        if (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value != DensityNeighborhoodType.Wedge)
                        {
                            break;
                        }
                        var pWedgeRadiusParameter = param as XtLengthValueParameter;

                        if (!inputFeaturesParameter.IsEmpty && pWedgeRadiusParameter.Length <= 0)
                        {
                            result.AddError(IxdaVanValidationMessages.LocalizedText475);
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Picks a population field automatically when none is chosen yet. It uses the field list
        /// of the field parameter itself and, outside dialog mode, falls back to the input layer's
        /// fields. Each template is tried in order, first as an exact name and then as a name
        /// prefix, and the first match wins. Nothing changes when no field matches.
        /// </summary>
        private void FindPopulationField(IXtParameters parameters)
        {
            var radiusFieldParameter = (XtFieldParameter)parameters[XtParameterName.RadiusField];
            if (!radiusFieldParameter.IsEmpty)
            {
                return;
            }

            var currentFields = radiusFieldParameter.Fields;
            if (currentFields == null)
            {
                if (!DialogMode)
                {
                    currentFields = ((XtFeatureLayerParameter)parameters[XtParameterName.InputFeatureLayer]).Fields;
                }
            }
            if (currentFields == null)
            {
                return;
            }

            // SelectMany keeps the order template 1 exact, template 1 prefix, template 2 exact,
            // template 2 prefix, so an exact POPULATION name beats any POP name.
            var compatibleFields = PopulationFieldTemplates.SelectMany(a => new[]
            {
                currentFields.FirstOrDefault(f => f.Name.Equals(a, StringComparison.OrdinalIgnoreCase)),
                currentFields.FirstOrDefault(f => f.Name.StartsWith(a, StringComparison.OrdinalIgnoreCase))
            }).FirstOrDefault(f => f != null);

            if (compatibleFields == null)
            {
                return;
            }

            radiusFieldParameter.SelectedField = compatibleFields;
        }

        /// <summary>
        /// Fills in default lengths from the input extent. The cell size is set only when the user
        /// has not altered it, and the shape sizes are set only for the Uniform kernel and only
        /// where unaltered. It returns early when there is no input, the extent is empty, the
        /// tolerance is invalid, or either side of the extent is below the XY tolerance.
        /// </summary>
        private void UpdateLengthParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            var inputFeaturesParameter = parameters[XtParameterName.InputFeatureLayer] as XtFeatureLayerParameter;
            if (inputFeaturesParameter == null || inputFeaturesParameter.Layer == null || inputFeaturesParameter.IsEmpty)
            {
                return;
            }

            // Outside dialog mode the extent is read as if called from the tool. In dialog mode
            // the real extent is calculated. Expansion stays on by default, so ExpandExtent can
            // enlarge the envelope.
            IEnvelope inputFeaturesEnvelope = GetInputFeaturesExtent(parameters, !DialogMode, DialogMode, gpEnvManager);

            if (inputFeaturesEnvelope == null || inputFeaturesEnvelope.IsEmpty)
            {
                return;
            }

            var inputFeaturesSpatialReference = GetInputSpatialReference(inputFeaturesParameter);
            var xyTolerance = inputFeaturesParameter.SpatialReference.OriginalObject as ISpatialReferenceTolerance;
            if (xyTolerance == null || xyTolerance.XYToleranceValid != esriSRToleranceEnum.esriSRToleranceOK || inputFeaturesEnvelope.Width < xyTolerance.XYTolerance || inputFeaturesEnvelope.Height < xyTolerance.XYTolerance)
            {
                return;
            }

            // The shorter side of the extent is the base for the cell size.
            double min = Math.Min(inputFeaturesEnvelope.Width, inputFeaturesEnvelope.Height);

            var cellSizeParameter = (XtLengthValueParameter)parameters[XtParameterName.CellSize];

            if (!cellSizeParameter.GpParameter.Altered)
            {
                IMap activeMap = XtGpUtilities.GpUtilities.GetMap();
                if (activeMap != null)
                {
                    // The cell size units follow the active map's units when a map is available;
                    // otherwise the current units are kept.
                    cellSizeParameter.Units = activeMap.MapUnits;
                }

                // The default cell is 1/250 of the shorter side, converted from input units into
                // the cell size units. For example, a 50,000 m by 20,000 m extent gives 20,000 /
                // 250 = 80 m.
                cellSizeParameter.Value = UnitConverter.ConvertUnits(min / 250, inputFeaturesSpatialReference, cellSizeParameter.Units);
            }

            if (((XtEnumValueParameter<KernelFunctionType>)parameters[XtParameterName.KernelFunction]).Value != KernelFunctionType.Uniform)
            {
                return;
            }

            // Each coefficient is taken as a length in input spatial reference units and converted
            // into the parameter's units, so a Radius of 1 means one input unit.
            foreach (var prop in SizeParametersCoefficients)
            {
                var lengthValueParameter = parameters[prop.Key] as XtLengthValueParameter;
                if (lengthValueParameter == null || lengthValueParameter.GpParameter.Altered)
                {
                    continue;
                }
                lengthValueParameter.Value = UnitConverter.ConvertUnits(prop.Value, inputFeaturesSpatialReference, lengthValueParameter.Units);
            }
        }

        /// <summary>
        /// Restores the tool state after the base restore. Angles come from Ellipse and Wedge only
        /// when those objects exist, so a tool that was never saved keeps the parameter defaults.
        /// The neighborhood, output units and kernel are always copied from the properties.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var neigborhoodTypeParameter = (XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType];
            var ellipse = this.Ellipse;
            if (ellipse != null)
            {
                ((XtDoubleValueParameter)parameters[XtParameterName.Angle]).Value = new Nullable<double>(this.Ellipse.Angle);
            }

            var wedge = this.Wedge;
            if (wedge != null)
            {
                ((XtDoubleValueParameter)parameters[XtParameterName.StartAngle]).Value = new Nullable<double>(this.Wedge.StartAngle);
                ((XtDoubleValueParameter)parameters[XtParameterName.EndAngle]).Value = new Nullable<double>(this.Wedge.EndAngle);
            }

            neigborhoodTypeParameter.Value = this.NeighborhoodType;
            ((XtEnumValueParameter<XtAreaUnits>)parameters[XtParameterName.OutputUnits]).Value = this.AreaUnits;
            ((XtEnumValueParameter<KernelFunctionType>)parameters[XtParameterName.KernelFunction]).Value = this.KernelFunction;
        }

        /// <summary>
        /// Saves the tool state after the base save. It copies the kernel, neighborhood and area
        /// units into properties and creates Ellipse and Wedge on first use. An empty angle is
        /// stored as 0, so a later LoadParametersState restores 0 rather than an empty value.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            KernelFunction = ((XtEnumValueParameter<KernelFunctionType>)parameters[XtParameterName.KernelFunction]).Value;
            NeighborhoodType = ((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value;
            AreaUnits = ((XtEnumValueParameter<XtAreaUnits>)parameters[XtParameterName.OutputUnits]).Value;
            var ellipse = this.Ellipse;
            if (ellipse == null)
            {
                this.Ellipse = new EllipseConfig();
            }

            XtDoubleValueParameter angleParameter = (XtDoubleValueParameter)parameters[XtParameterName.Angle];
            var ellipseConfig = this.Ellipse;
            double? value = angleParameter.Value;
            ellipseConfig.Angle = ((value != null) ? value.GetValueOrDefault() : 0);

            if (this.Wedge == null)
            {
                this.Wedge = new WedgeConfig();
            }
            XtDoubleValueParameter startAngleParameter = (XtDoubleValueParameter)parameters[XtParameterName.StartAngle];
            var wedgeConfig = this.Wedge;
            value = startAngleParameter.Value;
            wedgeConfig.StartAngle = ((value != null) ? value.GetValueOrDefault() : 0);

            XtDoubleValueParameter endAngleParameter = (XtDoubleValueParameter)parameters[XtParameterName.EndAngle];
            var wedgeConfig2 = this.Wedge;
            value = endAngleParameter.Value;
            wedgeConfig2.EndAngle = ((value != null) ? value.GetValueOrDefault() : 0);
        }

        /// <summary>
        /// Runs the density analysis. It gathers every parameter and writes usage statistics,
        /// including only the sizes of the selected shape. It then checks overwrite permission, the
        /// input extent and the cell size, reporting the first error and returning. Only then does
        /// it build and run DensityExecutor. Statistics are written before these checks, so they
        /// are recorded even for runs that stop early.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var rasterDatasetParameter = (XtRasterDatasetParameter)parameters[XtParameterName.OutputRaster];
            var outputRasterParameter = rasterDatasetParameter.GpParameter;
            var inputFeaturesParameter = (XtFeatureLayerParameter)parameters[XtParameterName.InputFeatureLayer];

            var inputFeatureLayer = inputFeaturesParameter.FeatureLayer;
            var outputRasterWorkspace = outputRasterParameter.Workspace;
            // The output file name comes from the geoprocessing value's data element, and the
            // workspace and extension come from the same output parameter.
            var outputRasterFilename = ((IDataElement)outputRasterParameter.GpValue).GetFile();
            var outputRasterExtension = outputRasterParameter.Extension;
            var spatialReference = ((IGeoDataset)inputFeatureLayer).SpatialReference;

            var radiusParameter = (XtLengthValueParameter)parameters[XtParameterName.Radius];
            var majorRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.MajorRadius];
            var minorRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.MinorRadius];
            var innerRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.InnerRadius];
            var outerRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.OuterRadius];
            var heightParameter = (XtLengthValueParameter)parameters[XtParameterName.Height];
            var widthParameter = (XtLengthValueParameter)parameters[XtParameterName.Width];
            var wedgeRadiusParameter = (XtLengthValueParameter)parameters[XtParameterName.WedgeRadius];

            // Empty angles default to 0 for both the statistics and the executor.
            var rotationAngle = ((XtDoubleValueParameter)parameters[XtParameterName.Angle]).Value ?? 0;
            var startAngle = ((XtDoubleValueParameter)parameters[XtParameterName.StartAngle]).Value ?? 0;
            var endAngle = ((XtDoubleValueParameter)parameters[XtParameterName.EndAngle]).Value ?? 0;
            var cellSizeParameter = (XtLengthValueParameter)parameters[XtParameterName.CellSize];

            var areaUnitsParameter = (XtEnumValueParameter<XtAreaUnits>)parameters[XtParameterName.OutputUnits];
            // The tool's area unit enum is converted to the Esri unit value the executor expects.
            var areaUnits = UnitConverter.ConvertToEsriUnits(areaUnitsParameter.Value);

            var neigborhoodTypeParameter = (XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType];
            var neigborhoodType = neigborhoodTypeParameter.Value;

            var kernelFunctionParameter = (XtEnumValueParameter<KernelFunctionType>)parameters[XtParameterName.KernelFunction];
            var kernelFunction = kernelFunctionParameter.Value;

            // The selection is used only when the environment allows selected objects and the
            // layer actually has a selection.
            var outFieldLayerSelected = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager)
                                        && inputFeatureLayer.HasSelection();

            var populationField = ((XtFieldParameter)parameters[XtParameterName.RadiusField]).SelectedField;
            // Without a selected field, PopulationFieldName is null.
            var iTableField = (populationField != null ? populationField.OriginalObject : null) as IField;

            ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, outFieldLayerSelected);
            ParameterStatistics.WriteRasterDatasetOutput(rasterDatasetParameter, Name);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UsePopulationField, iTableField != null);
            ParameterStatistics.WriteEnumValue(kernelFunctionParameter, Name, StatisticsPropertyType.KernelFunction);
            ParameterStatistics.WriteEnumValue(neigborhoodTypeParameter, Name, StatisticsPropertyType.Neighborhood);

            // Only the sizes of the active neighborhood shape are recorded; the other shapes'
            // parameters are skipped.
            switch (neigborhoodType)
            {
                case DensityNeighborhoodType.Circle:
                    {
                        ParameterStatistics.WriteLengthValue(radiusParameter, Name, StatisticsPropertyType.CircleRadiusUnits);
                        break;
                    }
                case DensityNeighborhoodType.Ellipse:
                    {
                        ParameterStatistics.WriteLengthValue(majorRadiusParameter, Name, StatisticsPropertyType.MajorRadiusUnits);
                        ParameterStatistics.WriteLengthValue(minorRadiusParameter, Name, StatisticsPropertyType.MinorRadiusUnits);
                        ParameterStatistics.WriteValuePosition(Name, rotationAngle, 0, StatisticsPropertyType.RotationAngle);
                        break;
                    }
                case DensityNeighborhoodType.Donut:
                    {
                        ParameterStatistics.WriteLengthValue(innerRadiusParameter, Name, StatisticsPropertyType.InnerRadiusUnits);
                        ParameterStatistics.WriteLengthValue(outerRadiusParameter, Name, StatisticsPropertyType.OuterRadiusUnits);
                        break;
                    }
                case DensityNeighborhoodType.Rectangle:
                    {
                        ParameterStatistics.WriteLengthValue(heightParameter, Name, StatisticsPropertyType.HeightUnits);
                        ParameterStatistics.WriteLengthValue(widthParameter, Name, StatisticsPropertyType.WidthUnits);
                        break;
                    }
                case DensityNeighborhoodType.Wedge:
                    {
                        ParameterStatistics.WriteLengthValue(wedgeRadiusParameter, Name, StatisticsPropertyType.WedgeRadiusUnits);
                        ParameterStatistics.WriteValuePosition(Name, startAngle, 0, StatisticsPropertyType.WedgeStartAngle);
                        ParameterStatistics.WriteValuePosition(Name, endAngle, 0, StatisticsPropertyType.WedgeEndAngle);
                        break;
                    }
            }

            ParameterStatistics.WriteLengthValue(cellSizeParameter, Name, StatisticsPropertyType.CellSizeUnits);
            ParameterStatistics.WriteEnumValue(areaUnitsParameter, Name, StatisticsPropertyType.AreaUnits);

            // When no environment manager is given, overwrite is allowed. A refusal reports the
            // output name and stops before any validation or processing.
            if (!XtGpUtilities.OverwriteDataset(outputRasterParameter.GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(IxdaVanValidationMessages.LocalizedString384, rasterDatasetParameter.ValueAsText), gpMessages);
                return;
            }

            // Validation runs again here as the tool, with the real extent and the environment
            // manager, because the data may have changed since the dialog checked it.
            var error1 = ValidateInputFeatures(inputFeaturesParameter, parameters, true, true);
            if (!string.IsNullOrEmpty(error1))
            {
                ReportErrorMessage(error1, gpMessages);
                return;
            }

            var error2 = ValidateCellSize(cellSizeParameter, parameters, true, true, gpEnvManager);
            if (!string.IsNullOrEmpty(error2))
            {
                ReportErrorMessage(error2, gpMessages);
                return;
            }

            // Every length is converted into the input spatial reference units, including the
            // sizes of unselected shapes. Empty or non-length values become 0 through
            // ConvertValue.
            DensityExecutor density = new DensityExecutor
            {
                InputFeatureLayer = inputFeatureLayer,
                OutputRasterWorkspace = outputRasterWorkspace,
                OutputRasterFileName = outputRasterFilename,
                OutputRasterExtension = outputRasterExtension,
                SpatialReference = spatialReference,
                Radius = ConvertValue(radiusParameter, spatialReference),
                MajorRadius = ConvertValue(majorRadiusParameter, spatialReference),
                MinorRadius = ConvertValue(minorRadiusParameter, spatialReference),
                InnerRadius = ConvertValue(innerRadiusParameter, spatialReference),
                OuterRadius = ConvertValue(outerRadiusParameter, spatialReference),
                Height = ConvertValue(heightParameter, spatialReference),
                Width = ConvertValue(widthParameter, spatialReference),
                WedgeRadius = ConvertValue(wedgeRadiusParameter, spatialReference),
                CellSize = ConvertValue(cellSizeParameter, spatialReference),
                Angle = rotationAngle,
                StartAngle = startAngle,
                EndAngle = endAngle,
                AreaUnits = areaUnits,
                PopulationFieldName = iTableField != null ? iTableField.Name : null,
                NeighborhoodType = neigborhoodType,
                KernelFunction = kernelFunction,
                ExpandExtent = ExpandExtent,
                CanUseSelectedObjects = outFieldLayerSelected
            };
            // A missing tracker means the executor runs without cancel tracking.
            density.Execute(tracker != null ? tracker.TrackCancel : null, gpMessages);
        }

        /// <summary>
        /// Returns an empty string when the input is acceptable or cannot be judged, and an error
        /// message otherwise. The extent is taken without neighborhood expansion, so the check sees
        /// only the features themselves. A null or empty extent is an error. When the tolerance is
        /// valid, an extent narrower or shorter than the XY tolerance is also an error, as with a
        /// single point or features on one horizontal line.
        /// </summary>
        private string ValidateInputFeatures(IXtParameter param, IXtParameters parameters, bool invokedFromGpTool, bool calculateRealExtent, XtGpEnvManager gpEnvManager = null)
        {
            var inputFeaturesParameter = param as XtFeatureLayerParameter;
            if (inputFeaturesParameter == null || inputFeaturesParameter.IsEmpty || inputFeaturesParameter.FeatureLayer == null)
            {
                return string.Empty;
            }

            if (calculateRealExtent && inputFeaturesParameter.FeatureLayer == null)
            {
                return string.Empty;
            }

            IEnvelope inputFeaturesEnvelope = GetInputFeaturesExtent(parameters, invokedFromGpTool, calculateRealExtent, gpEnvManager, false);

            if (inputFeaturesEnvelope.IsNullOrEmpty())
            {
                return IxdaVanValidationMessages.LocalizedText484;
            }

            var inputFeaturesSpatialReference = inputFeaturesParameter.SpatialReference.OriginalObject as ISpatialReferenceTolerance;
            // An unusable tolerance skips the size test and passes the input.
            if (inputFeaturesSpatialReference == null || inputFeaturesSpatialReference.XYToleranceValid != esriSRToleranceEnum.esriSRToleranceOK || (inputFeaturesEnvelope.Width >= inputFeaturesSpatialReference.XYTolerance && inputFeaturesEnvelope.Height >= inputFeaturesSpatialReference.XYTolerance))
            {
                return string.Empty;
            }

            return IxdaVanValidationMessages.LocalizedText484;
        }

        /// <summary>
        /// Returns the input extent in the input spatial reference, or null when there is no layer.
        /// With a selection in use, the envelope covers only the selected features with non-empty
        /// shapes; otherwise it is the parameter's Extent. When both expandExtent and ExpandExtent
        /// are true, each side grows by GetRadius. For example, a 10 km wide extent with a 1 km
        /// radius becomes 12 km wide.
        /// </summary>
        private IEnvelope GetInputFeaturesExtent(IXtParameters parameters, bool invokedFromGpTool, bool calculateRealExtent, XtGpEnvManager gpEnvManager, bool expandExtent = true)
        {
            var inputFeaturesParameter = (XtFeatureLayerParameter)parameters[XtParameterName.InputFeatureLayer];
            IFeatureLayer inFeatureLayer = (inputFeaturesParameter != null) ? inputFeaturesParameter.FeatureLayer : null;
            if (inFeatureLayer == null || inputFeaturesParameter.IsEmpty)
            {
                return null;
            }
            // Without an environment manager, any selection on the layer counts.
            var outFieldLayerSelected = (gpEnvManager == null || inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager))
                                    && inFeatureLayer.HasSelection();

            if (DialogMode)
            {
                // In dialog mode the selection must also be wanted, through UseInputSelection or,
                // when that is null, the parameter's own flag.
                outFieldLayerSelected &= UseInputSelection ?? inputFeaturesParameter.UseSelectedObjects;
            }

            var inputFeaturesEnvelope = outFieldLayerSelected
                ? LayerGeometryHelpers.GetFeaturesExtent(inFeatureLayer.GetFeatures((IQueryFilter)null, outFieldLayerSelected, true).Where(x => !x.Shape.IsNullOrEmpty()), null)
                : ((XtGeometry)inputFeaturesParameter.Extent).Bridge.Geometry as IEnvelope;

            var spatialReference = this.GetInputSpatialReference(inputFeaturesParameter);
            if (inputFeaturesEnvelope != null)
            {
                // Projecting puts the envelope into the same units that GetRadius converts lengths
                // into.
                inputFeaturesEnvelope.Project(spatialReference);
            }

            if (!expandExtent || !ExpandExtent || inputFeaturesEnvelope.IsNullOrEmpty())
            {
                return inputFeaturesEnvelope;
            }

            var radius = GetRadius(parameters, spatialReference);
            // With asRatio false the expansion is additive, so the radius is added on every side.
            inputFeaturesEnvelope.Expand(radius, radius, false);

            return inputFeaturesEnvelope;
        }

        /// <summary>
        /// Unwraps the Esri spatial reference from the input parameter's wrapper, returning null
        /// when the parameter or its reference is missing.
        /// </summary>
        private ISpatialReference GetInputSpatialReference(XtFeatureLayerParameter inFeaturesParameter)
        {
            if (inFeaturesParameter == null)
            {
                return null;
            }

            IXtSpatialReference spatialReference = inFeaturesParameter.SpatialReference;
            return ((spatialReference != null) ? spatialReference.OriginalObject : null) as ISpatialReference;
        }

        /// <summary>
        /// Checks that the cell size gives a usable grid over the extent, which is expanded when
        /// ExpandExtent is on. It returns an empty string when there is no input, no cell size or
        /// no extent. It returns an error for a non-positive size, for zero rows or columns, for
        /// too many cells, or for a single cell with a file geodatabase output.
        /// </summary>
        private string ValidateCellSize(IXtParameter param, IXtParameters parameters, bool invokedFromGpTool, bool calculateRealExtent, XtGpEnvManager gpEnvManager = null)
        {
            var inputFeaturesParameter = parameters[XtParameterName.InputFeatureLayer] as XtFeatureLayerParameter;

            if (inputFeaturesParameter == null || inputFeaturesParameter.IsEmpty)
            {
                return string.Empty;
            }

            var inputFeaturesSpatialReference = this.GetInputSpatialReference(inputFeaturesParameter);

            var pCellSizeLengthValueParameter = param as XtLengthValueParameter;
            if (pCellSizeLengthValueParameter == null || pCellSizeLengthValueParameter.IsEmpty)
            {
                return string.Empty;
            }

            if (pCellSizeLengthValueParameter.Length <= 0)
            {
                return IxdaVanValidationMessages.LocalizedString042;
            }

            IFeatureLayer inFeatureLayer = inputFeaturesParameter.FeatureLayer;

            if (calculateRealExtent)
            {
                if (inFeatureLayer == null)
                {
                    return string.Empty;
                }
            }

            IEnvelope inputFeaturesEnvelope = this.GetInputFeaturesExtent(parameters, invokedFromGpTool, calculateRealExtent, gpEnvManager);

            if (inputFeaturesEnvelope == null)
            {
                return string.Empty;
            }

            double fXMin;
            double fYMin;
            double fXMax;
            double fYMax;
            inputFeaturesEnvelope.QueryCoords(out fXMin, out fYMin, out fXMax, out fYMax);

            // The cell size is converted into input units so that it matches the extent's
            // coordinates.
            double fCellSizeInFeaturesUnits = UnitConverter.ConvertUnits(pCellSizeLengthValueParameter.Value.GetValueOrDefault(),
                pCellSizeLengthValueParameter.Units,
                inputFeaturesSpatialReference);

            // Adding half a cell before truncation rounds to the nearest count. For example, a
            // 1,000 unit span with a 300 unit cell gives (1000 + 150) / 300 = 3.83, so 3 cells.
            // The column count comes from the Y span and the row count from the X span; only their
            // product and their zero tests are used.
            long nColCount = (int)((fYMax - fYMin + fCellSizeInFeaturesUnits / 2) / fCellSizeInFeaturesUnits);
            long nRowCount = (int)((fXMax - fXMin + fCellSizeInFeaturesUnits / 2) / fCellSizeInFeaturesUnits);

            // A count of zero means the span is smaller than half a cell.
            if (nRowCount <= 0 || nColCount <= 0)
            {
                return IxdaVanValidationMessages.LocalizedText493;
            }

            // The total cell count must not exceed the fixed limit.
            if (nColCount * nRowCount > 274877906944)
            {
                return IxdaVanValidationMessages.LocalizedText493;
            }

            // A 1 x 1 grid is rejected only when the output goes to a file geodatabase.
            if (nColCount == 1 && nRowCount == 1 && ((XtRasterDatasetParameter)parameters[XtParameterName.OutputRaster]).GpParameter.Workspace.IsFileGdbWorkspace())
            {
                return IxdaVanValidationMessages.LocalizedText493;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives the distance the neighborhood reaches from a feature, in the given spatial
        /// reference units. A circle uses its radius, an ellipse the larger radius, a donut the
        /// outer radius, a rectangle half its larger side and a wedge its radius. For example, a 4
        /// km by 2 km rectangle gives 2 km. An unknown shape gives 0, which leaves the extent
        /// unexpanded.
        /// </summary>
        private double GetRadius(IXtParameters parameters, ISpatialReference spatialReference)
        {
            switch (((XtEnumValueParameter<DensityNeighborhoodType>)parameters[XtParameterName.NeighborhoodType]).Value)
            {
                case DensityNeighborhoodType.Circle: return ConvertValue(parameters[XtParameterName.Radius], spatialReference);
                case DensityNeighborhoodType.Ellipse: return Math.Max(ConvertValue(parameters[XtParameterName.MajorRadius], spatialReference),
                                                                      ConvertValue(parameters[XtParameterName.MinorRadius], spatialReference));
                case DensityNeighborhoodType.Donut: return ConvertValue(parameters[XtParameterName.OuterRadius], spatialReference);
                case DensityNeighborhoodType.Rectangle: return Math.Max(ConvertValue(parameters[XtParameterName.Height], spatialReference) / 2,
                                                                        ConvertValue(parameters[XtParameterName.Width], spatialReference) / 2);
                case DensityNeighborhoodType.Wedge: return ConvertValue(parameters[XtParameterName.WedgeRadius], spatialReference);
            }

            return 0;
        }

        /// <summary>
        /// Converts a length parameter from its own units into the spatial reference units. A
        /// parameter that is not a length parameter, or an empty value, gives 0 rather than
        /// failing.
        /// </summary>
        private static double ConvertValue(IXtParameter parameter, ISpatialReference spatialReference)
        {
            var valueParameter = parameter as XtLengthValueParameter;
            if (valueParameter == null)
            {
                return 0;
            }

            var value = valueParameter.Value;
            return UnitConverter.ConvertUnits(value.GetValueOrDefault(), valueParameter.Units, spatialReference);
        }

        /// <summary>
        /// Returns an error when the output raster is the same dataset as the input layer, and an
        /// empty string otherwise.
        /// </summary>
        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
        {
            if (!XtGpUtilities.ValidateInputNotOutput(parameters[XtParameterName.InputFeatureLayer], parameters[XtParameterName.OutputRaster]))
            {
                return IxdaVanValidationMessages.LocalizedText209;
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores the ellipse rotation angle, which defaults to 0 through its attribute.
        /// </summary>
        public sealed class EllipseConfig
        {
            #region Properties

            [XtCustomizableProperty(0d)]
            public double Angle { get; set; }

            #endregion
        }

        /// <summary>
        /// Stores the wedge angles. By attribute default the wedge starts at 0 and ends at 90.
        /// </summary>
        public sealed class WedgeConfig
        {
            #region Properties

            [XtCustomizableProperty(0d)]
            public double StartAngle { get; set; }

            [XtCustomizableProperty(90d)]
            public double EndAngle { get; set; }

            #endregion
        }

        #endregion
    }
}
