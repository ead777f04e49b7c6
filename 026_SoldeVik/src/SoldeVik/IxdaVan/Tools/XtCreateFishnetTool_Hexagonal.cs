/*
 * Builds a polygon feature class of hexagonal cells covering an extent. ConstructParameters
 * declares the inputs. UpdateParameters keeps the edge length, width and cell area consistent by
 * deriving two of them from whichever one the hexagon mode selects. ValidateParameterInternal
 * reports errors and warnings for each parameter. Execute copies the values into a FishnetBuilder
 * set up from the shared XtCreateFishnetTool instance, records usage statistics and runs the
 * builder; that tool's static helpers also supply the extent and background checks.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Fishnet;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    internal sealed partial class XtCreateFishnetTool_Hexagonal : XtBaseTool
    {
        #region Instance Construction

        /// <summary>
        /// Passes a fixed identifier and localized display text to the base tool.
        /// </summary>
        public XtCreateFishnetTool_Hexagonal() : base("createfishnethex", Resources.LocalizedText253) { }

        #endregion

        /// <summary>
        /// Background execution follows the same rule as the rectangular fishnet tool, applied to
        /// this tool's parameter set.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters) =>
            XtCreateFishnetTool.ToolCanBeExecutedInBackground(parameters);

        public override IXtParameters ConstructParameters()
        {
            // The output schema is restricted to polygons, the geometry type Execute later sets on
            // the builder.
            var outputFeatureClass = new
                XtFeatureClassParameter(Label_Parameter, Name_OutputFeatureClass, XtParameterType.Required, XtParameterDirection.Output)
            {
                GpParameterEdit = { Schema = new GPFeatureSchemaClass { GeometryType = esriGeometryType.esriGeometryPolygon } }
            };


            var extentParam = new XtExtentParameter(Label_Parameter, Name_Extent, XtParameterType.Required, XtParameterDirection.Input);

            // A Minimum of double.MinValue lets the rotation take negative angles; the orientation
            // parameter below does the same.
            var paramRotation = new
                XtDoubleValueParameter(Label_Parameter, Name_Rotation, XtParameterType.Optional, XtParameterDirection.Input)
            { Minimum = double.MinValue };

            var paramOverlay = new XtFeatureLayerParameter(Label_Parameter, Name_Overlap_Layer, XtParameterType.Optional, XtParameterDirection.Input)
            { SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon };

            // The hexagon mode defaults to EdgeLength, so at first the height field is the
            // editable size input and UpdateParameters derives width and area from it.
            var hexParameter = new XtEnumValueParameter<HexagonParameter>(Label_Parameter, Name_Hexagon, XtParameterType.Required, XtParameterDirection.Input) { Value = HexagonParameter.EdgeLength };

            // The height parameter holds the hexagon edge length; all three size parameters are
            // registered as dependent on the extent parameter.
            var paramCellHeight = new XtLengthValueParameter(Label_Parameter, Name_Height, XtParameterType.Optional, XtParameterDirection.Input);
            paramCellHeight.AddDependency(extentParam, true);

            var paramCellWidth = new XtLengthValueParameter(Label_Parameter, Name_Width, XtParameterType.Optional, XtParameterDirection.Input);
            paramCellWidth.AddDependency(extentParam, true);

            var areaParameter = new XtAreaParameter(Label_Parameter, Name_Area, XtParameterType.Optional, XtParameterDirection.Input);
            areaParameter.AddDependency(extentParam, true);

            var paramCellOrientation = new XtDoubleValueParameter(Label_Parameter, Name_Orientation, XtParameterType.Optional, XtParameterDirection.Input)
            { Minimum = double.MinValue };

            // FilterParameters looks these up by name and returns them in this same order.
            return new XtParameters
            {
                outputFeatureClass,
                extentParam,
                hexParameter,
                paramCellHeight,
                paramCellWidth,
                areaParameter,
                paramCellOrientation,
                paramRotation,
                paramOverlay
            };
        }

        public override IXtParameters FilterParameters(IXtParameters parameters) =>
            new XtParameters
            {
                parameters[Name_OutputFeatureClass], parameters[Name_Extent], parameters[Name_Hexagon],
                parameters[Name_Height], parameters[Name_Width], parameters[Name_Area], parameters[Name_Orientation],
                parameters[Name_Rotation], parameters[Name_Overlap_Layer]
            };

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtGpUtilities.UpdateOutputFileExtension(parameters[Name_OutputFeatureClass], XtDatasetType.FeatureClass);

            var currentVal = parameters[Name_Hexagon] as XtEnumValueParameter<HexagonParameter>;

            var height = parameters[Name_Height] as XtLengthValueParameter;
            var width = parameters[Name_Width] as XtLengthValueParameter;
            var area = parameters[Name_Area] as XtAreaParameter;

            var extent = parameters[Name_Extent] as XtExtentParameter;

            // Sizes are derived only when the extent has a value and a non-empty geometry, because
            // the defaults scale from its shorter side; the Enabled flags at the end are set even
            // without an extent.
            if (extent.Value != null && !((XtGeometry)extent.Extent).IsEmpty)
            {
                // The extent's spatial reference supplies the source units when converting the
                // extent-based defaults.
                var outputSR = (ISpatialReference)extent.Extent.SpatialReference.OriginalObject;

                switch (currentVal.Value)
                {
                    case HexagonParameter.EdgeLength:
                        // A default is seeded only when all three size fields are blank (area
                        // counts as blank when not positive). The edge becomes one fifteenth of
                        // the shorter extent side, so a 300 by 150 extent gives an edge of 10.
                        if (height.IsEmpty && width.IsEmpty && (
                            area.IsEmpty || area.Value <= 0))
                        {
                            height.Value = UnitConverter.ConvertUnits(Math.Min(extent.Extent.Height, extent.Extent.Width) / 15d, outputSR, height.Units);
                        }

                        var edgeLength = height.Length ?? 0;
                        if (edgeLength > 0)
                        {
                            var currentLen = UnitConverter.ConvertUnits(edgeLength, height.Units, width.Units);
                            // Width is edge times sqrt(3)/2. Area is 1.5*sqrt(3)*edge², computed
                            // in square meters and then converted to the area parameter's units.
                            // An edge of 10 m gives a width of about 8.66 m and an area of about
                            // 259.81 m².
                            width.Value = currentLen * Math.Sqrt(3) / 2;

                            var edgeInMeters = UnitConverter.ConvertUnits(edgeLength, height.XtUnits, Units.METERS);
                            area.Value =
                                UnitConverter.ConvertUnits(
                                    1.5 * Math.Sqrt(3) * (edgeInMeters * edgeInMeters), XtAreaUnits.SQUARE_METERS, area.XtAreaUnits);
                        }
                        break;

                    case HexagonParameter.Width:
                        if (height.IsEmpty && width.IsEmpty && (
                            area.IsEmpty || area.Value <= 0))
                        {
                            // The width default is sqrt(3)/2 times the edge default (shorter side
                            // / 15), so it describes the same hexagon EdgeLength mode would seed;
                            // a shorter side of 150 gives about 8.66.
                            width.Value = UnitConverter.ConvertUnits(Math.Min(extent.Extent.Height, extent.Extent.Width) * Math.Sqrt(3) / 30d, outputSR, width.Units);
                        }

                        var widthLength = width.Length ?? 0;
                        if (widthLength > 0)
                        {
                            var currentLen = UnitConverter.ConvertUnits(widthLength, width.Units, height.Units);
                            // Inverting the width formula gives edge = 2*width/sqrt(3), and area =
                            // 2*sqrt(3)*width², which equals 1.5*sqrt(3)*edge². A width of 8.66 m
                            // gives back an edge of about 10 m and an area of about 259.8 m².
                            height.Value = 2 * currentLen / Math.Sqrt(3);

                            var widthInMeters = UnitConverter.ConvertUnits(widthLength, width.XtUnits, Units.METERS);
                            area.Value =
                                UnitConverter.ConvertUnits(
                                    2 * Math.Sqrt(3) * (widthInMeters * widthInMeters),
                                        XtAreaUnits.SQUARE_METERS, area.XtAreaUnits);
                        }
                        break;

                    case HexagonParameter.Area:
                        if (height.IsEmpty && width.IsEmpty && (
                            area.IsEmpty || area.Value <= 0))
                        {
                            // The area default is the hexagon area of the same seeded edge. The
                            // edge is converted to meters first, so the square-meter formula
                            // applies before conversion to the area units.
                            var edge = UnitConverter.ConvertUnits(Math.Min(extent.Extent.Height, extent.Extent.Width) / 15d, outputSR, Units.METERS);
                            area.Value = UnitConverter.ConvertUnits(1.5 * Math.Sqrt(3) * (edge * edge), XtAreaUnits.SQUARE_METERS, area.XtAreaUnits);
                        }

                        var cellArea = area.Area ?? 0;
                        if (cellArea > 0)
                        {
                            var currentArea = UnitConverter.ConvertUnits(cellArea, area.XtAreaUnits, XtAreaUnits.SQUARE_METERS);

                            // Edge is recovered as sqrt(2A/(3*sqrt(3))) and width as
                            // sqrt(A/(2*sqrt(3))), the inverses of the two area formulas above. An
                            // area of 259.81 m² yields an edge of 10 m and a width of about 8.66
                            // m.
                            var edge = Math.Sqrt(2 * currentArea / (3 * Math.Sqrt(3)));
                            height.Value = UnitConverter.ConvertUnits(edge, Units.METERS, height.XtUnits);
                            width.Value = UnitConverter.ConvertUnits(Math.Sqrt(currentArea / (2 * Math.Sqrt(3))),
                                Units.METERS,
                                width.XtUnits);
                        }
                        break;

                    default: break;
                }
            }

            // Only the size parameter that matches the selected mode stays editable; the other two
            // display derived values.
            height.Enabled = (currentVal.Value == HexagonParameter.EdgeLength);
            width.Enabled = (currentVal.Value == HexagonParameter.Width);
            area.Enabled =  (currentVal.Value == HexagonParameter.Area);
        }

        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case Name_OutputFeatureClass:
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, param as IXtDataSourceParameter);
                    // The dataset-exists notice is skipped when validation comes from the GP tool
                    // itself; otherwise it honours the runner's overwrite setting.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, param as IXtDataSourceParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;

                case Name_Extent:
                    result.AddError(XtCreateFishnetTool.ValidateExtent((XtExtentParameter)param));
                    break;

                case Name_Height:
                    // Height is checked only in EdgeLength mode, since the other modes derive it.
                    // An empty or non-positive value is an error only when the field is enabled
                    // and the call comes from the GP tool.
                    if (((XtEnumValueParameter<HexagonParameter>)parameters[Name_Hexagon]).Value == HexagonParameter.EdgeLength)
                    {
                        var heightParam = param as XtLengthValueParameter;

                        if (heightParam.Enabled && invokedFromGpTool && (heightParam.IsEmpty || heightParam.Length <= 0))
                            result.AddError(Resources.LocalizedString213);

                        var xtUnits = heightParam.XtUnits;
                        // A unit warning is added only for a geographic extent with a linear unit;
                        // degrees or an unknown unit end the case without a warning.
                        if (!XtCreateFishnetTool.IsExtentGeographic(parameters) || xtUnits == Units.DEGREES || xtUnits == Units.UNKNOWN) break;
                        result.AddWarning(Resources.LocalizedString383);
                    }
                    break;

                case Name_Width:
                    // The height rules apply here to the width in Width mode.
                    if (((XtEnumValueParameter<HexagonParameter>)parameters[Name_Hexagon]).Value == HexagonParameter.Width)
                    {
                        var widthParam = param as XtLengthValueParameter;

                        if (widthParam.Enabled && invokedFromGpTool && (widthParam.IsEmpty || widthParam.Length <= 0))
                            result.AddError(Resources.LocalizedString223);

                        var xtUnits = widthParam.XtUnits;
                        if (!XtCreateFishnetTool.IsExtentGeographic(parameters) || xtUnits == Units.DEGREES || xtUnits == Units.UNKNOWN) break;
                        result.AddWarning(Resources.LocalizedString383);
                    }

                    break;

                case Name_Area:
                    if (((XtEnumValueParameter<HexagonParameter>)parameters[Name_Hexagon]).Value == HexagonParameter.Area)
                    {
                        var areaParam = param as XtAreaParameter;
                        if (areaParam.Enabled && invokedFromGpTool && (areaParam.IsEmpty || areaParam.Area <= 0))
                            result.AddError(Resources.LocalizedString183);

                        // Unlike the length cases, any geographic extent triggers the area
                        // warning, whatever units are chosen.
                        if (XtCreateFishnetTool.IsExtentGeographic(parameters))
                            result.AddWarning(Resources.LocalizedString373);
                    }
                    break;

                case Name_Overlap_Layer:
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Customization is applied to the shared rectangular fishnet tool before its
            // CellsGenerationOrigin is read, so the builder receives the customized value.
            var instance = XtSingleton<XtCreateFishnetTool>.Instance;
            XtToolCustomizer.Apply(instance);
            var toolParams =
                new FishnetBuilder
                {
                    CellsGenerationOrigin = instance.CellsGenerationOrigin
                };


            var outputFeatureClass = (XtFeatureClassParameter)parameters[Name_OutputFeatureClass];
            var gpOutputFeatureClass = outputFeatureClass.GpParameter;
            // Output goes into the feature dataset when the GP output names one, otherwise
            // straight into the workspace; the cast to object lets both types share the
            // null-coalescing expression.
            toolParams.OutputStorage = (object)gpOutputFeatureClass.FeatureDataset ?? gpOutputFeatureClass.Workspace;
            toolParams.OutputFeatureClassName = gpOutputFeatureClass.FeatureClassName;
            ParameterStatistics.WriteFeatureClassInput(outputFeatureClass, Name);

            var p = (XtEnumValueParameter<HexagonParameter>)parameters[Name_Hexagon];
            ParameterStatistics.WriteEnumValue(p, Name, StatisticsPropertyType.HexagonParameter);

            toolParams.OutputFeatureClassGeometryType = esriGeometryType.esriGeometryPolygon;
            toolParams.CellType = CellType.Hexagonal;

            var extentParam = (XtExtentParameter)parameters[Name_Extent];
            toolParams.Extent = extentParam.Value;

            toolParams.CreateSpatialIndex = true;

            // A blank rotation becomes 0, and the cell orientation below defaults the same way.
            double rotationAngle = ((XtDoubleValueParameter)parameters[Name_Rotation]).Value ?? 0;
            toolParams.RotationAngle = rotationAngle;

            ParameterStatistics.WriteValuePosition(Name, rotationAngle, 0d, StatisticsPropertyType.FishnetRotationAngle);

            var param = (XtFeatureLayerParameter)parameters[Name_Overlap_Layer];
            toolParams.OverlayLayer = param.IsEmpty
                ? null
                : param.FeatureLayer;
            if (toolParams.OverlayLayer != null)
            {
                // Only selected features are used when the environment allows selections, the
                // layer has a selection and the parameter asks for it; otherwise the whole layer
                // is overlaid.
                toolParams.OnlyOverlayLayerSelection = param.CanUseSelectedObjects(gpEnvManager) && param.HasSelectedObjects && param.UseSelectedObjects;
                ParameterStatistics.WriteFeatureLayerOverlay(param, Name);
                ParameterStatistics.WriteFeatureLayerSplitCount(param, Name, toolParams.OnlyOverlayLayerSelection);
            }


            // All three size values are passed whatever the mode, with blanks as 0; the Height
            // parameter maps to Edge and the Width parameter to Radius.
            var edge = (XtLengthValueParameter)parameters[Name_Height];
            toolParams.HexParameters.Edge = edge.Value ?? 0;
            toolParams.HexParameters.EdgeUnits = edge.XtUnits;
            ParameterStatistics.WriteLengthValue(edge, Name, StatisticsPropertyType.EdgeLengthUnits);

            var width = (XtLengthValueParameter)parameters[Name_Width];
            toolParams.HexParameters.Radius = width.Value ?? 0;
            toolParams.HexParameters.RadiusUnits = width.XtUnits;
            ParameterStatistics.WriteLengthValue(width, Name, StatisticsPropertyType.RadiusUnits);

            var area = (XtAreaParameter)parameters[Name_Area];
            toolParams.HexParameters.Area = area.Value ?? 0;
            toolParams.HexParameters.AreaUnits = area.XtAreaUnits;
            ParameterStatistics.WriteAreaValue(area, Name, StatisticsPropertyType.AreaUnits);

            double cellAngle = ((XtDoubleValueParameter)parameters[Name_Orientation]).Value ?? 0;
            toolParams.HexParameters.Angle = cellAngle;

            ParameterStatistics.WriteValuePosition(
                Name, cellAngle,
                0d,
                StatisticsPropertyType.CellRotationAngle);

            // Run the tool.
            toolParams.Execute(tracker?.TrackCancel);
        }
    }
}
