/*
 * Builds a fishnet grid of cells by acting as a front tool: it defines one parameter set that
 * covers both hexagonal and rectangular cells, then forwards updating, validation, execution and
 * real-tool lookup to a hexagonal or rectangular singleton chosen by the cell shape parameter.
 * Every method looks parameters up by metadata id and casts them to concrete parameter types, so
 * the ids and types used here must match those created in ConstructParameters. The customizable
 * properties keep a saved copy of selected values: SaveParametersState copies parameter values
 * into them and LoadParametersState writes them back. Static helpers decide whether the tool may
 * run in the background and check the extent.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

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
    using SoldeVik.IxdaVan.Tools.Customization;

    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    public sealed class XtCreateFishnetTool : XtBaseTool
    {
        /// <summary>
        /// Passes a localized display name and a resource string to the base tool; the body adds
        /// nothing.
        /// </summary>
        public XtCreateFishnetTool() : base(LocalizationManager.GetString("SoldeVik_IxdaVan_Tools_XtCreateFishnetTool_DisplayName"), Properties.Resources.LocalizedText253)
        {
        }

        /// <summary>
        /// Static, so the value is shared by every instance and every call. It holds the last
        /// background decision so that the catch block in ToolCanBeExecutedInBackground can return
        /// it; before any decision it returns true, from this initializer.
        /// </summary>
        private static bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// The checks run in a fixed order and the first match wins: an edit in progress gives
        /// false; a chosen extent layer in a personal geodatabase gives false; an unset flag gives
        /// true; otherwise the answer is whether the output workspace is not a personal
        /// geodatabase. Any exception thrown along the way returns the previous decision instead of
        /// failing.
        /// </summary>
        public static bool ToolCanBeExecutedInBackground(IXtParameters parameters)
        {
            bool result;

            try
            {
                // An edit in progress rules out background execution, whatever the parameters
                // hold.
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    result = _canBeExecutedInBackground.Value;
                }
                else
                {
                    // check if the extent layer is in a personal geodatabase.
                    var outputFeatureLayerParam = (XtFeatureLayerParameter)parameters[XtCreateFishnetToolMetadata.XtCreateFishnetLayerId];
                    // IsEmpty is tested first so that FeatureLayer is only read when a layer was
                    // actually chosen; the layer parameter is optional.
                    if (!outputFeatureLayerParam.IsEmpty && ((IDataset)outputFeatureLayerParam.FeatureLayer.FeatureClass).Workspace.IsPersonalGdbWorkspace())
                    {
                        _canBeExecutedInBackground = false;
                        result = _canBeExecutedInBackground.Value;
                    }
                    else
                    {
                        // When this flag is not set, the output workspace is never inspected and
                        // background execution is allowed.
                        if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                        {
                            _canBeExecutedInBackground = true;
                            result = _canBeExecutedInBackground.Value;
                        }
                        else
                        {
                            // The as cast gives null if the parameter has another type; the next
                            // line would then throw, and the catch returns the earlier decision.
                            var polygonFeatureClassParameter = parameters[XtCreateFishnetToolMetadata.FishnetFeatureClassId].GpParameter as SoldeVikGPFeatureClassParameter;
                            _canBeExecutedInBackground = !polygonFeatureClassParameter.Workspace.IsPersonalGdbWorkspace();
                            result = _canBeExecutedInBackground.Value;
                        }
                    }
                }
            }
            catch
            {
                // Returns the last stored decision, which is true if no earlier call got as far as
                // setting one.
                result = _canBeExecutedInBackground.GetValueOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Creates the parameters for both cell shapes at once; the current cell shape decides
        /// later which of them the delegated tools use. Only the cell angle, fishnet angle, index
        /// names and extent layer are optional; all the others are required.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // Fishnet output feature class
            var fishnetFeatureClass = new XtFeatureClassParameter(ToolName, XtCreateFishnetToolMetadata.FishnetFeatureClassId, XtParameterType.Required, XtParameterDirection.Output);
            
            // Cell Shape
            var cellShape = new XtEnumValueParameter<FishnetCellShape>(ToolName, XtCreateFishnetToolMetadata.CellShapeId, XtParameterType.Required, XtParameterDirection.Input);
            
            // Fishnet extent
            var extent = new XtExtentParameter(ToolName, XtCreateFishnetToolMetadata.XtCreateFishnetExtentId, XtParameterType.Required, XtParameterDirection.Input);
            
            // Rectangular controls
            var parameter = new XtEnumValueParameter<RectangleSideParameter>(ToolName, XtCreateFishnetToolMetadata.RectParamId, XtParameterType.Required, XtParameterDirection.Input);
            var rectRowsCount = new XtIntValueParameter(ToolName, XtCreateFishnetToolMetadata.RectRowsCountId, XtParameterType.Required, XtParameterDirection.Input);
            var rectColumnsCount = new XtIntValueParameter(ToolName, XtCreateFishnetToolMetadata.RectColumnsCountId, XtParameterType.Required, XtParameterDirection.Input);
            var rectCellHeight = new XtLengthValueParameter(ToolName, XtCreateFishnetToolMetadata.RectCellHeightId, XtParameterType.Required, XtParameterDirection.Input);
            var rectCellWidth = new XtLengthValueParameter(ToolName, XtCreateFishnetToolMetadata.RectCellWidthId, XtParameterType.Required, XtParameterDirection.Input);
            // The rectangle cell sizes, and below the hexagon sizes and the cell area, depend on
            // the extent with the flag true. The index name parameters depend on the output
            // feature class with the flag false.
            rectCellHeight.AddDependency(extent, true);
            rectCellWidth.AddDependency(extent, true);
            
            // Hexagonal controls
            var hexagonHeight = new XtLengthValueParameter(ToolName, XtCreateFishnetToolMetadata.HexagonDHId, XtParameterType.Required, XtParameterDirection.Input) { Value = 0.0 };
            var hexagonWidth = new XtLengthValueParameter(ToolName, XtCreateFishnetToolMetadata.HexagonRId, XtParameterType.Required, XtParameterDirection.Input) { Value = 0.0 };
            var cellArea = new XtAreaParameter(ToolName, XtCreateFishnetToolMetadata.CellAreaId, XtParameterType.Required, XtParameterDirection.Input);
            cellArea.AddDependency(extent, true);
            hexagonWidth.AddDependency(extent, true);
            hexagonHeight.AddDependency(extent, true);

            var hexagonParameter = new XtEnumValueParameter<HexagonParameter>(ToolName, XtCreateFishnetToolMetadata.HexagonParameterId, XtParameterType.Required, XtParameterDirection.Input);
            // Double.MinValue is the most negative double, so the cell angle accepts negative
            // values. The fishnet angle below keeps its parameter's default minimum.
            var cellAngle = new XtDoubleValueParameter(ToolName, XtCreateFishnetToolMetadata.CellAngleID, XtParameterType.Optional, XtParameterDirection.Input) { Minimum = Double.MinValue };

            var fishnetAngle = new XtDoubleValueParameter(ToolName, XtCreateFishnetToolMetadata.XtCreateFishnetAngleId, XtParameterType.Optional, XtParameterDirection.Input);
            var geotypeParameter = new XtEnumValueParameter<FishnetGeometryType>(ToolName, XtCreateFishnetToolMetadata.GeometryTypeId, XtParameterType.Required, XtParameterDirection.Input);

            // Extent layer
            var extentLayer = new XtFeatureLayerParameter(ToolName, XtCreateFishnetToolMetadata.XtCreateFishnetLayerId, XtParameterType.Optional, XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.All };

            // Columns parameter and index types
            var rectOriginParam = new XtEnumValueParameter<RectangleSideParameter>(ToolName, XtCreateFishnetToolMetadata.RectOriginId, XtParameterType.Required, XtParameterDirection.Input);
            var rectRowsIndex = new XtEnumValueParameter<IndexType>(ToolName, XtCreateFishnetToolMetadata.RectRowIndexTypeId, XtParameterType.Required, XtParameterDirection.Input);
            var rectColumnsIndex = new XtEnumValueParameter<IndexType>(ToolName, XtCreateFishnetToolMetadata.RectColumnIndexTypeId, XtParameterType.Required, XtParameterDirection.Input);
            
            // Row Index, Column Index
            var rectRowsName = new XtStringValueParameter(ToolName, XtCreateFishnetToolMetadata.RectRowIndexNameId, XtParameterType.Optional, XtParameterDirection.Input);
            var rectColumnsName = new XtStringValueParameter(ToolName, XtCreateFishnetToolMetadata.RectColumnIndexNameId, XtParameterType.Optional, XtParameterDirection.Input);
            rectRowsName.AddDependency(fishnetFeatureClass, false);
            rectColumnsName.AddDependency(fishnetFeatureClass, false);

            // Everything goes into a single collection whatever the shape; all other methods reach
            // members by id, not by position.
            return new XtParameters { fishnetFeatureClass, extent, cellShape, hexagonParameter,
                                    hexagonHeight, hexagonWidth,
                                    cellArea, cellAngle, parameter, rectRowsCount,
                                    rectCellHeight, rectRowsIndex, rectRowsName,
                                    rectOriginParam, rectColumnsCount, rectCellWidth,
                                    rectColumnsIndex, rectColumnsName,
                                    geotypeParameter, fishnetAngle, extentLayer };
        }

        /// <summary>
        /// Restricts the geometry type choices to match the cell shape, then lets the matching
        /// shape tool update the rest. For a shape value other than Hexagon or Rectangle nothing is
        /// changed.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            var cellshape = ((XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId]).Value;
            var paramFishnetGeometryType = (XtEnumValueParameter<FishnetGeometryType>)parameters[XtCreateFishnetToolMetadata.GeometryTypeId];

            // Polylines option list
            FishnetGeometryType[] validPolylinesGeometryTypes = { FishnetGeometryType.Polyline };
            // Polygons option list
            FishnetGeometryType[] validPolygonsGeometryTypes = { FishnetGeometryType.Polygon };

            // Hexagon or Rectangle
            if (cellshape == FishnetCellShape.Hexagon)
            {
                // Update Fishnet polygon only
                paramFishnetGeometryType.ReInitialize(validPolygonsGeometryTypes, FishnetGeometryType.Polygon);
                
                // Update Hexagonal controls
                XtSingleton<XtCreateFishnetTool_Hexagonal>.Instance.UpdateParameters(parameters, gpEnvManager);
            }
            else if (cellshape == FishnetCellShape.Rectangle)
            {
                // Rectangles allow both Polygon and Polyline and keep the current value. For
                // example, switching from Hexagon back to Rectangle leaves Polygon selected but
                // offers Polyline again.
                paramFishnetGeometryType.ReInitialize(validPolygonsGeometryTypes.Concat(validPolylinesGeometryTypes).ToArray(), paramFishnetGeometryType.Value);

                // Update Rectangular controls
                XtSingleton<XtCreateFishnetTool_Rectangular>.Instance.UpdateParameters(parameters, gpEnvManager);
            }
        }

        /// <summary>
        /// Validation is delegated whole to the shape tool; for any other shape value no validation
        /// runs and gpMessages is not touched.
        /// </summary>
        public override void ValidateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var cellshape = ((XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId]).Value;

            // Hexagon or Rectangle
            if (cellshape == FishnetCellShape.Hexagon)
            {
                // Validate Hexagonal controls
                XtSingleton<XtCreateFishnetTool_Hexagonal>.Instance.ValidateParameters(parameters, gpEnvManager, gpMessages);
            }
            else if (cellshape == FishnetCellShape.Rectangle)
            {
                // Validate Rectangular controls
                XtSingleton<XtCreateFishnetTool_Rectangular>.Instance.ValidateParameters(parameters, gpEnvManager, gpMessages);
            }
        }

        /// <summary>
        /// Validates one parameter through the shape tool, always passing false as the last
        /// argument. For any other shape value it returns success, so an unknown shape never blocks
        /// a parameter.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var cellshape = ((XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId]).Value;
            // Hexagon or Rectangle
            if (cellshape == FishnetCellShape.Hexagon)
            {
                return XtSingleton<XtCreateFishnetTool_Hexagonal>.Instance.ValidateParameter(param, parameters, gpEnvManager, invokedFromGpTool, false);                        
            }
            else if (cellshape == FishnetCellShape.Rectangle)
            {
                return XtSingleton<XtCreateFishnetTool_Rectangular>.Instance.ValidateParameter(param, parameters, gpEnvManager, invokedFromGpTool, false);
            }
            else
            {
                IXtValidationResult validationResult = XtValidationResultUtils.Success();
                return validationResult;
            }
        }

        /// <summary>
        /// Runs only the tool for the current shape with the same tracker, environment and
        /// messages; any other shape value makes execution do nothing.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var cellshape = ((XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId]).Value;
            
            // Hexagon or Rectangle
            if (cellshape == FishnetCellShape.Hexagon)
            {
                XtSingleton<XtCreateFishnetTool_Hexagonal>.Instance.Execute(parameters, tracker, gpEnvManager, gpMessages);
            }
            else if (cellshape == FishnetCellShape.Rectangle)
            {
                XtSingleton<XtCreateFishnetTool_Rectangular>.Instance.Execute(parameters, tracker, gpEnvManager, gpMessages);
            }
        }

        /// <summary>
        /// Calls the Real Tool used to create the output feature class.
        /// If it's a Hexagonal cell shape, it will call the hexagonal tool
        /// If it's a rectangular cell shape, it will call the rectangular cell
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>An IXtTool type</returns>
        public override IXtTool GetRealTool(IXtParameters parameters)
        {
            // The shape is read on every call, so the returned tool always follows the current
            // parameter value rather than a saved one.
            var cellshape = ((XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId]).Value;

            // Hexagon or Rectangle
            if (cellshape == FishnetCellShape.Hexagon)
            {
                return XtSingleton<XtCreateFishnetTool_Hexagonal>.Instance;
            }
            else if (cellshape == FishnetCellShape.Rectangle)
            {
                return XtSingleton<XtCreateFishnetTool_Rectangular>.Instance;
            }
            // Any shape other than Hexagon or Rectangle falls back to the base tool's answer.
            return base.GetRealTool(parameters);
        }

        /// <summary>
        /// Saved with the tool's customization and defaulting to Extent. Unlike the hidden
        /// properties below, it is neither written by SaveParametersState nor read by
        /// LoadParametersState in this class.
        /// </summary>
        [XtCustomizableProperty(FishnetCellsGenerationOrigin.Extent)]
        public FishnetCellsGenerationOrigin CellsGenerationOrigin { get; set; }

        /// <summary>
        /// Hidden customizable properties that SaveParametersState fills and LoadParametersState
        /// applies; the attribute argument is each one's default.
        /// </summary>
        [XtCustomizableProperty(FishnetCellShape.Rectangle, IsHidden = true)]
        public FishnetCellShape CellShape { get; set; }

        [XtCustomizableProperty(HexagonParameter.WidthHeight, IsHidden = true)]
        public HexagonParameter HexagonParameter { get; set; }

        [XtCustomizableProperty(FishnetGeometryType.Polygon, IsHidden = true)]
        public FishnetGeometryType FishnetGeometryType { get; set; }

        /// <summary>
        /// Rows and Columns stay null until SaveParametersState creates them, unless customization
        /// loading sets them.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public RowsConfig Rows { get; set; }

        [XtCustomizableProperty(IsHidden = true)]
        public ColumnsConfig Columns { get; set; }

        [XtCustomizableProperty(IsHidden = true)]
        public double CellAngle { get; set; }

        [XtCustomizableProperty(IsHidden = true)]
        public double FishnetAngle { get; set; }

        /// <summary>
        /// Calls the base save first, then copies this tool's values into the properties. Rows and
        /// Columns are created on first use, so a save always leaves them non-null.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var cellShapeParameter = (XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId];
            CellShape = cellShapeParameter.Value;

            var geometryTypeParameter = (XtEnumValueParameter<FishnetGeometryType>)parameters[XtCreateFishnetToolMetadata.GeometryTypeId];
            FishnetGeometryType = geometryTypeParameter.Value;

            var hexagonParameter = (XtEnumValueParameter<HexagonParameter>)parameters[XtCreateFishnetToolMetadata.HexagonParameterId];
            HexagonParameter = hexagonParameter.Value;

            if (Rows == null)
            { 
                Rows = new RowsConfig();
            }
            
            var parameterRows = (XtEnumValueParameter<RectangleSideParameter>)parameters[XtCreateFishnetToolMetadata.RectParamId];
            Rows.Parameter = parameterRows.Value;
            
            var rowsCount = (XtIntValueParameter)parameters[XtCreateFishnetToolMetadata.RectRowsCountId];
            // An empty row count is stored as 0 because GetValueOrDefault replaces null before the
            // conversion.
            Rows.Count = Convert.ToInt32(rowsCount.Value.GetValueOrDefault());

            var rectRowsIndex = (XtEnumValueParameter<IndexType>)parameters[XtCreateFishnetToolMetadata.RectRowIndexTypeId];
            Rows.IndexType = rectRowsIndex.Value;

            var rectRowsName = (XtStringValueParameter)parameters[XtCreateFishnetToolMetadata.RectRowIndexNameId];
            Rows.IndexFieldName = rectRowsName.Value;
            
            if (Columns == null)
            { 
                Columns = new ColumnsConfig();
            }

            // Columns.Parameter is taken from the origin parameter (RectOriginId), whereas
            // Rows.Parameter comes from RectParamId.
            var parameterColumn = (XtEnumValueParameter<RectangleSideParameter>)parameters[XtCreateFishnetToolMetadata.RectOriginId];
            Columns.Parameter = parameterColumn.Value;
            
            var columnsCount = (XtIntValueParameter)parameters[XtCreateFishnetToolMetadata.RectColumnsCountId];
            Columns.Count = Convert.ToInt32(columnsCount.Value.GetValueOrDefault());

            var rectColumnsName = (XtStringValueParameter)parameters[XtCreateFishnetToolMetadata.RectColumnIndexNameId];
            Columns.IndexFieldName = rectColumnsName.Value;

            var rectColumnsIndex = (XtEnumValueParameter<IndexType>)parameters[XtCreateFishnetToolMetadata.RectColumnIndexTypeId];
            Columns.IndexType = rectColumnsIndex.Value;

            var cellAngle = (XtDoubleValueParameter)parameters[XtCreateFishnetToolMetadata.CellAngleID];
            // Empty optional angles are stored as 0, so a later LoadParametersState writes 0 back
            // rather than leaving the angle empty.
            CellAngle = cellAngle.Value.GetValueOrDefault();

            var fishnetAngle = (XtDoubleValueParameter)parameters[XtCreateFishnetToolMetadata.XtCreateFishnetAngleId];
            FishnetAngle = fishnetAngle.Value.GetValueOrDefault();
        }

        /// <summary>
        /// Calls the base load first, then writes the saved properties into the parameters, in the
        /// reverse direction of SaveParametersState. Cell shape, geometry type, hexagon mode and
        /// both angles are always written; the row and column values are only written when their
        /// config objects exist.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var paramCellShape = (XtEnumValueParameter<FishnetCellShape>)parameters[XtCreateFishnetToolMetadata.CellShapeId];
            paramCellShape.Value = CellShape;

            var paramGeometryType = (XtEnumValueParameter<FishnetGeometryType>)parameters[XtCreateFishnetToolMetadata.GeometryTypeId];
            paramGeometryType.Value = FishnetGeometryType;
            
            var paramHexagon = (XtEnumValueParameter<HexagonParameter>)parameters[XtCreateFishnetToolMetadata.HexagonParameterId];
            paramHexagon.Value = HexagonParameter;

            // With no saved Rows, the row parameters keep whatever values they already had.
            if (Rows != null)
            {
                var paramRows = (XtEnumValueParameter<RectangleSideParameter>)parameters[XtCreateFishnetToolMetadata.RectParamId];
                paramRows.Value = Rows.Parameter;

                var paramRowsIndex = (XtEnumValueParameter<IndexType>)parameters[XtCreateFishnetToolMetadata.RectRowIndexTypeId];
                paramRowsIndex.Value = Rows.IndexType;
                
                var rowsCount = (XtIntValueParameter)parameters[XtCreateFishnetToolMetadata.RectRowsCountId];
                rowsCount.Value = Rows.Count;

                var rectRowsName = (XtStringValueParameter)parameters[XtCreateFishnetToolMetadata.RectRowIndexNameId];
                rectRowsName.Value = Rows.IndexFieldName;
            }
            
            // Likewise, the column parameters are left alone when Columns is null.
            if (Columns != null)
            {
                var paramColumns = (XtEnumValueParameter<RectangleSideParameter>)parameters[XtCreateFishnetToolMetadata.RectOriginId];
                paramColumns.Value = Columns.Parameter;
                var columnsCount = (XtIntValueParameter)parameters[XtCreateFishnetToolMetadata.RectColumnsCountId];
                columnsCount.Value = Columns.Count;

                var rectColumnsName = (XtStringValueParameter)parameters[XtCreateFishnetToolMetadata.RectColumnIndexNameId];
                rectColumnsName.Value = Columns.IndexFieldName;

                var paramColumnsIndex = (XtEnumValueParameter<IndexType>)parameters[XtCreateFishnetToolMetadata.RectColumnIndexTypeId];
                paramColumnsIndex.Value = Columns.IndexType;
            }

            var cellAngle = (XtDoubleValueParameter)parameters[XtCreateFishnetToolMetadata.CellAngleID];
            cellAngle.Value = CellAngle;

            var fishnetAngle = (XtDoubleValueParameter)parameters[XtCreateFishnetToolMetadata.XtCreateFishnetAngleId];
            fishnetAngle.Value = FishnetAngle;
        }

        /// <summary>
        /// Reports whether the chosen extent uses a geographic spatial reference. It returns false
        /// when there is no extent and when the extent has no spatial reference.
        /// </summary>
        public static bool IsExtentGeographic(IXtParameters parameters)
        {
            var extentParameter = (XtExtentParameter)parameters[XtCreateFishnetToolMetadata.XtCreateFishnetExtentId];
            var env = extentParameter.Extent;

            if (env == null)
            {
                return false;
            }

            var sr = env.SpatialReference;
            // A missing spatial reference gives a null type; the lifted comparison null ==
            // Geographic is false, so no null check is needed on the next line.
            var srType = sr == null ? null : (XtSpatialReferenceType?)sr.SpatialReferenceType;
            return srType == XtSpatialReferenceType.Geographic;
        }

        /// <summary>
        /// Only an extent given as explicit values is checked, and the text from
        /// XtGpUtilities.ValidateExtent is returned. Every other kind of extent reported by
        /// ExtractEnvelope returns an empty string without checking.
        /// </summary>
        public static string ValidateExtent(XtExtentParameter extentParameter)
        {
            esriGPExtentEnum type;
            var env = GpUtils.ExtractEnvelope(extentParameter.GpParameter.GpValue, out type);
            if (type == esriGPExtentEnum.esriGPExtentValue)
            {
                return XtGpUtilities.ValidateExtent(env);
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Saved row settings with their customization defaults: side Left, count 10,
        /// LeftToRightThenBottomToTop indexing and field name Y_Index.
        /// </summary>
        public sealed class RowsConfig
        {
            [XtCustomizableProperty(RectangleSideParameter.Left)]
            public RectangleSideParameter Parameter { get; set; }

            /// <summary>
            /// Used when rows were never customized; SaveParametersState overwrites it with the
            /// current value, or 0 if that value is empty.
            /// </summary>
            [XtCustomizableProperty(10)]
            public int Count { get; set; }

            [XtCustomizableProperty(IndexType.LeftToRightThenBottomToTop)]
            public IndexType IndexType { get; set; }

            [XtCustomizableProperty("Y_Index")]
            public string IndexFieldName { get; set; }
        }

        /// <summary>
        /// Saved column settings with the same defaults as RowsConfig except the index field name,
        /// which is X_Index.
        /// </summary>
        public sealed class ColumnsConfig
        { 
            [XtCustomizableProperty(RectangleSideParameter.Left)]
            public RectangleSideParameter Parameter { get; set; }

            [XtCustomizableProperty(10)]
            public int Count { get; set; }

            [XtCustomizableProperty(IndexType.LeftToRightThenBottomToTop)]
            public IndexType IndexType { get; set; }

            /// <summary>
            /// Keeps the column index field separate by default from the row field Y_Index.
            /// </summary>
            [XtCustomizableProperty("X_Index")]
            public string IndexFieldName { get; set; }
        }
    }
}
