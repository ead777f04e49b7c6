/*
 * Keeps four groups of processing options (simplify, smooth, square-off and disperse) as
 * customizable properties and copies them to and from six optional input parameters.
 * ConstructParameters builds those parameters with their ranges and starting values.
 * SaveParametersState copies parameter values into the option objects and creates any missing
 * objects on the way. LoadParametersState copies stored options back into the parameters and skips
 * any group or sub-object that is null. Parameters are found by the string keys in ParameterNames,
 * so construction, saving and loading must all use the same constants.
 */
using System;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.General, IsHidden = true)]
    internal sealed class XtInteractiveOptions : XtBaseTool
    {
        #region Private consts

        /// <summary>
        /// Joined with Resource.ToolNameSuffix in the constructor to form the tool name passed to
        /// the base class.
        /// </summary>
        private const String ToolName = "InteractiveOptions";

        #endregion Private consts

        #region Private methods

        /// <summary>
        /// Makes sure Simplify, its Tolerance and its MinArea exist, then copies both parameter
        /// values and their units into them. The casts assume the parameters were built by
        /// ConstructParameters; a parameter of another type under the same key throws
        /// InvalidCastException.
        /// </summary>
        private void SaveSimplifyOptions(IXtParameters parameters)
        {
            SimplifyOptions simplifyOptions = Simplify;

            if (simplifyOptions == null)
            {
                Simplify = new SimplifyOptions();
            }

            // Reads through the Simplify property, not the local, because the local is still null
            // when a new SimplifyOptions was just created above.
            LengthOptions lengthOption = Simplify.Tolerance;

            if (lengthOption == null)
            {
                Simplify.Tolerance = lengthOption = new LengthOptions();
            }

            XtLengthValueParameter simplifyTolerance = (XtLengthValueParameter)(parameters[ParameterNames.SimplifyParameterNames.SimplifyTolerance]);

            // An empty parameter value is stored as 0, the same as the LengthOptions default.
            lengthOption.Value = simplifyTolerance.Value ?? 0;
            lengthOption.Units = simplifyTolerance.XtUnits;

            AreaOptions areaOptions = Simplify.MinArea;

            if (areaOptions == null)
            {
                Simplify.MinArea = areaOptions = new AreaOptions();
            }

            XtAreaParameter simplifyMinArea = (XtAreaParameter)(parameters[ParameterNames.SimplifyParameterNames.SimplifyMinArea]);

            // An empty minimum area is stored as 0, the same as the AreaOptions default.
            areaOptions.Value = simplifyMinArea.Value ?? 0;
            areaOptions.Units = simplifyMinArea.XtAreaUnits;
        }

        /// <summary>
        /// Does the reverse of SaveSimplifyOptions but creates nothing. If Simplify is null the
        /// method returns at once. A null Tolerance or MinArea leaves that parameter as it is, so
        /// it keeps the value from ConstructParameters or from an earlier load.
        /// </summary>
        private void LoadSimplifyOptions(IXtParameters parameters)
        {
            SimplifyOptions simplifyOptions = Simplify;

            if (simplifyOptions == null)
            {
                return;
            }

            LengthOptions lengthOption = simplifyOptions.Tolerance;

            if (lengthOption != null)
            {
                XtLengthValueParameter simplifyTolerance = (XtLengthValueParameter)(parameters[ParameterNames.SimplifyParameterNames.SimplifyTolerance]);

                simplifyTolerance.Value = lengthOption.Value;
                simplifyTolerance.XtUnits = lengthOption.Units;
            }

            AreaOptions areaOptions = simplifyOptions.MinArea;

            if (areaOptions != null)
            {
                XtAreaParameter simplifyMinArea = (XtAreaParameter)(parameters[ParameterNames.SimplifyParameterNames.SimplifyMinArea]);

                simplifyMinArea.Value = areaOptions.Value;
                simplifyMinArea.XtAreaUnits = areaOptions.Units;
            }
        }

        /// <summary>
        /// Creates Smooth if needed and stores only the level of detail. HandlingTopologicalErrors
        /// has no matching parameter and is neither saved nor loaded here.
        /// </summary>
        private void SaveSmoothOptions(IXtParameters parameters)
        {
            SmoothOptions smoothOptions = Smooth;

            if (smoothOptions == null)
            {
                Smooth = new SmoothOptions();
            }

            XtIntValueParameter smoothDetail = (XtIntValueParameter)(parameters[ParameterNames.SmoothParameterNames.SmoothLevelOfDetail]);

            // An empty value becomes 0 before conversion, so the stored level of detail can fall
            // outside the 50 to 500 range given to the parameter.
            Smooth.LevelOfDetail = Convert.ToInt32(smoothDetail.Value ?? 0);
        }

        /// <summary>
        /// Returns without touching the parameter when Smooth is null, so the parameter keeps its
        /// value of 100 from ConstructParameters.
        /// </summary>
        private void LoadSmoothOptions(IXtParameters parameters)
        {
            SmoothOptions smoothOptions = Smooth;

            if (smoothOptions == null)
            {
                return;
            }

            XtIntValueParameter smoothDetail = (XtIntValueParameter)(parameters[ParameterNames.SmoothParameterNames.SmoothLevelOfDetail]);

            smoothDetail.Value = smoothOptions.LevelOfDetail;
        }

        /// <summary>
        /// Same pattern as SaveSmoothOptions: creates SquareOffPolygons on demand, then reads
        /// through the property so the new object is the one written.
        /// </summary>
        private void SaveSquareOffPolygonsOptions(IXtParameters parameters)
        {
            SquareOffPolygonsOptions squareOffPolygonsOptions = SquareOffPolygons;

            if (squareOffPolygonsOptions == null)
            {
                SquareOffPolygons = new SquareOffPolygonsOptions();
            }

            XtIntValueParameter squareOffMaxDeviation = (XtIntValueParameter)(parameters[ParameterNames.SquareOffParameterNames.SquareOffMaxDeviation]);

            // An empty deviation is stored as 0.
            SquareOffPolygons.MaxDeviation = (int)(squareOffMaxDeviation.Value ?? 0);
        }

        private void LoadSquareOffPolygonsOptions(IXtParameters parameters)
        {
            SquareOffPolygonsOptions squareOffPolygonsOptions = SquareOffPolygons;

            if (squareOffPolygonsOptions == null)
            {
                return;
            }

            XtIntValueParameter squareOffMaxDeviation = (XtIntValueParameter)(parameters[ParameterNames.SquareOffParameterNames.SquareOffMaxDeviation]);

            squareOffMaxDeviation.Value = squareOffPolygonsOptions.MaxDeviation;
        }

        /// <summary>
        /// Assigns the new object to both the property and the local, so later lines can use the
        /// local without reading the property again.
        /// </summary>
        private void SaveDispersePointsOptions(IXtParameters parameters)
        {
            DispersePointsOptions dispersePoints = DispersePoints;

            if (dispersePoints == null)
            {
                DispersePoints = dispersePoints = new DispersePointsOptions();
            }

            LengthOptions lengthOption = dispersePoints.Tolerance;

            if (lengthOption == null)
            {
                dispersePoints.Tolerance = lengthOption = new LengthOptions();
            }

            XtLengthValueParameter disperseTolerance = (XtLengthValueParameter)(parameters[ParameterNames.DisperseParameterNames.DisperseTolerance]);

            lengthOption.Value = disperseTolerance.Value ?? 0;
            lengthOption.Units = disperseTolerance.XtUnits;

            RadiusOptions radiusOption = dispersePoints.Radius;

            if (radiusOption == null)
            {
                dispersePoints.Radius = radiusOption = new RadiusOptions();
            }

            XtLengthValueParameter disperseRadius = (XtLengthValueParameter)(parameters[ParameterNames.DisperseParameterNames.DisperseRadius]);

            // An empty radius is stored as 1, matching the RadiusOptions default of 1, while an
            // empty tolerance above is stored as 0. For example, a cleared radius field saves
            // Value 1 with the units the parameter currently shows.
            radiusOption.Value = disperseRadius.Value ?? 1;
            radiusOption.Units = disperseRadius.XtUnits;
        }

        /// <summary>
        /// Returns when DispersePoints is null. Tolerance and Radius are loaded separately, so a
        /// stored radius is applied even when no tolerance object exists.
        /// </summary>
        private void LoadDispersePointsOptions(IXtParameters parameters)
        {
            DispersePointsOptions dispersePoints = DispersePoints;

            if (dispersePoints == null)
            {
                return;
            }

            LengthOptions lengthOption = dispersePoints.Tolerance;

            if (lengthOption != null)
            {
                XtLengthValueParameter disperseTolerance = (XtLengthValueParameter)(parameters[ParameterNames.DisperseParameterNames.DisperseTolerance]);

                disperseTolerance.Value = lengthOption.Value;
                disperseTolerance.XtUnits = lengthOption.Units;
            }

            RadiusOptions radiusOption = dispersePoints.Radius;

            if (radiusOption != null)
            {
                XtLengthValueParameter disperseRadius = (XtLengthValueParameter)(parameters[ParameterNames.DisperseParameterNames.DisperseRadius]);

                disperseRadius.Value = radiusOption.Value;
                disperseRadius.XtUnits = radiusOption.Units;
            }
        }

        #endregion Private methods

        #region XtBaseTool overrides

        /// <summary>
        /// Builds the tool name from ToolName followed by Resource.ToolNameSuffix, and passes an
        /// empty string as the second base argument.
        /// </summary>
        public XtInteractiveOptions() : base($"{ToolName}{Resource.ToolNameSuffix}", String.Empty)
        {
        }

        /// <summary>
        /// All six parameters share the Optional type and the Input direction. Each starting value
        /// here matches the default on the related option property, so a fresh tool and a fresh
        /// options object agree.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            const XtParameterType Type = XtParameterType.Optional;
            const XtParameterDirection Direction = XtParameterDirection.Input;

            // Both simplify parameters take a minimum of 0 and no maximum.
            XtLengthValueParameter simplifyTolerance = new XtLengthValueParameter(Name, ParameterNames.SimplifyParameterNames.SimplifyTolerance, Type, Direction) { Minimum = 0 };
            XtAreaParameter simplifyMinArea = new XtAreaParameter(Name, ParameterNames.SimplifyParameterNames.SimplifyMinArea, Type, Direction) { Minimum = 0 };

            // The level of detail is limited to 50 to 500 and starts at 100, the same value as the
            // SmoothOptions.LevelOfDetail default.
            XtIntValueParameter smoothDetail = new XtIntValueParameter(Name, ParameterNames.SmoothParameterNames.SmoothLevelOfDetail, Type, Direction) { Minimum = 50, Maximum = 500, Value = 100 };

            // The deviation is limited to 1 to 44 and starts at 10, matching the
            // SquareOffPolygonsOptions.MaxDeviation default.
            XtIntValueParameter squareOffMaxDeviation = new XtIntValueParameter(Name, ParameterNames.SquareOffParameterNames.SquareOffMaxDeviation, Type, Direction) { Minimum = 1, Maximum = 44, Value = 10, NumericFormat = XtNumericFormat.Integer000 };

            // Unlike the simplify pair, neither disperse parameter is given a minimum.
            XtLengthValueParameter disperseTolerance = new XtLengthValueParameter(Name, ParameterNames.DisperseParameterNames.DisperseTolerance, Type, Direction);
            XtLengthValueParameter disperseRadius = new XtLengthValueParameter(Name, ParameterNames.DisperseParameterNames.DisperseRadius, Type, Direction);

            // The disperse pair is the only linked pair here: the radius parameter registers a
            // dependency on the tolerance parameter with the invert flag set.
            disperseRadius.AddDependency(disperseTolerance, invert: true);

            // The order in this collection does not affect saving or loading, which look
            // parameters up by name.
            return new XtParameters()
            {
                simplifyTolerance,
                simplifyMinArea,
                smoothDetail,
                squareOffMaxDeviation,
                disperseTolerance,
                disperseRadius
            };
        }

        /// <summary>
        /// Returns the incoming result unchanged, so this tool adds no checks for any of its
        /// parameters.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            return result;
        }

        /// <summary>
        /// Calls the base class first, then each group. The groups touch separate properties and
        /// parameter keys, so their order among themselves does not matter.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            SaveSimplifyOptions(parameters);
            SaveSmoothOptions(parameters);
            SaveSquareOffPolygonsOptions(parameters);
            SaveDispersePointsOptions(parameters);
        }

        /// <summary>
        /// Same order as SaveParametersState: base state first, then each option group in turn.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            LoadSimplifyOptions(parameters);
            LoadSmoothOptions(parameters);
            LoadSquareOffPolygonsOptions(parameters);
            LoadDispersePointsOptions(parameters);
        }

        #endregion XtBaseTool overrides

        #region Public properties

        /// <summary>
        /// Starts as null. The save methods create it when needed, and the load methods treat null
        /// as nothing stored.
        /// </summary>
        [XtCustomizableProperty(null)]
        public SimplifyOptions Simplify { get; set; }

        [XtCustomizableProperty(null)]
        public SmoothOptions Smooth { get; set; }

        [XtCustomizableProperty(null)]
        public SquareOffPolygonsOptions SquareOffPolygons { get; set; }

        [XtCustomizableProperty(null)]
        public DispersePointsOptions DispersePoints { get; set; }

        #endregion Public properties

        #region Public classes

        /// <summary>
        /// Holds the tolerance and radius for dispersing points. Either may be null until
        /// SaveDispersePointsOptions fills it.
        /// </summary>
        public sealed class DispersePointsOptions
        {
            [XtCustomizableProperty(null)]
            public LengthOptions Tolerance { get; set; }

            [XtCustomizableProperty(null)]
            public RadiusOptions Radius { get; set; }
        }

        public sealed class SquareOffPolygonsOptions
        {
            [XtCustomizableProperty(10, IsHidden = true)]
            public int MaxDeviation { get; set; }
        }

        public sealed class SmoothOptions
        {
            /// <summary>
            /// Only Break and Fix are offered as values, with Break as the default.
            /// </summary>
            [XtCustomizableProperty(HandlingTopologicalErrors.Break, Values = new Object[] { HandlingTopologicalErrors.Break, HandlingTopologicalErrors.Fix })]
            public HandlingTopologicalErrors HandlingTopologicalErrors { get; set; }

            [XtCustomizableProperty(100)]
            public int LevelOfDetail { get; set; }
        }

        public sealed class SimplifyOptions
        {
            [XtCustomizableProperty(null)]
            public LengthOptions Tolerance { get; set; }

            [XtCustomizableProperty(null)]
            public AreaOptions MinArea { get; set; }
        }

        /// <summary>
        /// Holds a distance and its unit. It is used for both the simplify and the disperse
        /// tolerance, with a default of 0 meters.
        /// </summary>
        public sealed class LengthOptions
        {
            [XtCustomizableProperty(0d)]
            public Double Value { get; set; }

            [XtCustomizableProperty(Localization2.Units.Meters)]
            public Localization2.Units Units { get; set; }
        }

        public sealed class AreaOptions
        {
            [XtCustomizableProperty(0d)]
            public Double Value { get; set; }

            [XtCustomizableProperty(Localization2.XtAreaUnits.SquareMeters)]
            public Localization2.XtAreaUnits Units { get; set; }
        }

        /// <summary>
        /// Has the same shape as LengthOptions but defaults to 1 meter. That default matches the
        /// value used in SaveDispersePointsOptions when the radius parameter is empty.
        /// </summary>
        public sealed class RadiusOptions
        {
            [XtCustomizableProperty(1d)]
            public Double Value { get; set; }

            [XtCustomizableProperty(Localization2.Units.Meters)]
            public Localization2.Units Units { get; set; }
        }

        #endregion Public classes

        #region Public consts

        /// <summary>
        /// These keys name the parameters in ConstructParameters and find them again in every save
        /// and load method. Changing a key in one place only would make the lookup fail or return
        /// the wrong parameter.
        /// </summary>
        public static class ParameterNames
        {
            public static class SimplifyParameterNames
            {
                public const String SimplifyTolerance = "simplify_tolerance";
                public const String SimplifyMinArea = "simplify_min_area";
            }

            public static class SmoothParameterNames
            {
                public const String SmoothLevelOfDetail = "smooth_level_of_detail";
            }

            public static class SquareOffParameterNames
            {
                public const String SquareOffMaxDeviation = "square_off_max_deviation";
            }

            public static class DisperseParameterNames
            {
                public const String DisperseTolerance = "disperse_tolerance";
                public const String DisperseRadius = "disperse_radius";
            }
        }

        #endregion Public consts
    }
}
