/*
 * Draws a length label for each polyline or polygon feature that the base command passes in, after
 * a license check that must pass before the base drawing pass starts. InitializeDrawGeometry
 * builds two text symbols and an output spatial reference, and DrawFeature and GetPosition reuse
 * them for every feature, so it has to run before drawing. DrawFeature reads the split, unit and
 * decimal settings from the XtShowLengthTool singleton and may split a shape into components or
 * parts. It then draws one label per piece at a point inside the active view. GetCaption measures
 * each piece's curve length and formats it with a unit abbreviation or through the metric and
 * imperial scaling helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands {
  /// <summary>
  /// A command that displays feature lengths in map.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("460BD95B-515A-4178-AF78-6172B39A5B43")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ShowLengthCmd")]
  [ComVisible(true)]
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Provides a lot of advantages.")]
  public sealed class ShowLengthCmd : ShowCmdBase {
    #region Public Constants

    public const string _NAME = "ShowLength";

    #endregion

    #region Private Fields

    /// <summary>
    /// Text symbol for polyline labels, built in InitializeDrawGeometry from the tool's view size
    /// and color.
    /// </summary>
    private ISymbol _polylineDrawSymbol;
    /// <summary>
    /// Same as the polyline symbol but top-aligned, so the text's top edge sits on the label point.
    /// </summary>
    private ISymbol _polygonDrawSymbol;
    /// <summary>
    /// Reference that label positions are projected into; InitializeDrawGeometry takes it from the
    /// base class, because this class's override returns null.
    /// </summary>
    private ISpatialReference _outputSpatialReference;

    #endregion

    #region Constructor

    /// <summary>
    /// Caption and tooltip share one resource text, and the bitmap is looked up by the
    /// resource-based _name rather than by _NAME.
    /// </summary>
    public ShowLengthCmd() {
      _name = Resources.Jakq;
      _caption = Resources.ResourceText572;
      _toolTip = Resources.ResourceText572;
      _message = Resources.ResourceText563;

      _bitmap = ImageManager.GetBitmap(_name);
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The command is enabled only when the extension is on and the time-limited license check
    /// passes.
    /// </summary>
    protected override bool IsLicenseValid() {
      return IxdaVanExtensionHelper.Enabled
        && TimeLimitedLicense.Check(false, false);
    }

    /// <summary>
    /// Every failed license check below throws, so base.DoExecute and the drawing run only when all
    /// checks pass.
    /// </summary>
    protected override void DoExecute() {
      #region Check limits

      // A license bound to a machine needs a stored host ID equal to this machine's code.
      if (TimeLimitedLicense.Lic.NeedHostID && (!TimeLimitedLicense.Lic.HostID.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode))
        throw new SystemErrorFault();

      switch (TimeLimitedLicense.Lic.UsageType) {
        case LicenseUsageType.None:
          throw new InvalidStateFault();

        case LicenseUsageType.Perpetual:
        case LicenseUsageType.Trial:
          var startDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? DateTime.MinValue;

          // utcNow is raised to the latest of the start, creation and activation dates, and
          // endDate is lowered to the earliest applicable limit.
          var utcNow = DateTime.MinValue;
          var endDate = DateTime.MaxValue;

          if (utcNow < startDate)
            utcNow = startDate;

          if (TimeLimitedLicense.Lic.CreationDate != null
            && utcNow < TimeLimitedLicense.Lic.CreationDate)
            utcNow = TimeLimitedLicense.Lic.CreationDate.Value;

          if (TimeLimitedLicense.Lic.ActivationDate != null) {
            if (utcNow < TimeLimitedLicense.Lic.ActivationDate)
              utcNow = TimeLimitedLicense.Lic.ActivationDate.Value;

            // The activation limit counts days from activation: with a 30-day limit, endDate
            // becomes activation plus 30 days unless an earlier cap already applies.
            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0
              && endDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
              endDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
          }

          if (TimeLimitedLicense.Lic.ExpirationDate != null
            && TimeLimitedLicense.Lic.UseExpirationDate
            && endDate > TimeLimitedLicense.Lic.ExpirationDate)
            endDate = TimeLimitedLicense.Lic.ExpirationDate.Value;

          // DayLimit counts days from startDate, not from activation.
          if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0
            && endDate > startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
            endDate = startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

          var gracePeriod = new TimeSpan(1, 0, 0, 0);

          var now = DateTime.Now;

          var utcUtcNow = now.ToUniversalTime();

          // Fails when the latest recorded date is more than one day ahead of the current UTC
          // time, or when that time is past endDate.
          if (utcNow > utcUtcNow + gracePeriod || utcUtcNow > endDate)
            throw new SystemIssueFault();

          if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
            throw new NullReferenceFault();

          break;

        // A subscription passes if its main remainder is null or positive, or, once that is used
        // up, if extra time remains; a null extra remainder throws.
        case LicenseUsageType.Subscription:
          if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
            break;

          var serviceTimeLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

          if (serviceTimeLeft.TotalSeconds > 0)
            break;

          if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
            throw new OutOfMemoryException();

          var extraServiceTimeLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;

          if (extraServiceTimeLeft.TotalSeconds > 0)
            break;

          throw new OutOfMemoryException();

        default:
          throw new MemberAccessException();
      }

      #endregion

      base.DoExecute();
    }

    protected override string DrawingCaption {
      get { return Resource.ShowLengthCmd_DrawCaption; }
    }

    /// <summary>
    /// Returns null; InitializeDrawGeometry calls the base version directly, so labels still get
    /// the base class reference.
    /// </summary>
    protected override ISpatialReference GetOutputSpatialReference() {
      return null;
    }

    protected override Tuple<string, IEnumerable<IFeatureLayer>> Validate(IEnumerable<IFeatureLayer> layers) {
      return XtSingleton<XtShowLengthTool>.Instance.Validate(layers);
    }

    /// <summary>
    /// Metric unit texts are paired by index with powers of ten: index 0 with exponent 0 and index
    /// 1 with exponent 3, the meter and kilometer abbreviations.
    /// </summary>
    private static readonly string[] _Units = { Resources.ResourceText114, Resources.ResourceText104 };
    private static readonly List<int> _SubUnits = new List<int> { 0, 3 };

    /// <summary>
    /// Feet, yards and miles; _ImperialSubUnits holds the factor from the previous unit: 3 feet per
    /// yard and 1760 yards per mile.
    /// </summary>
    private static readonly string[] _ImperialUnits = { Resources.ResourceText084, Resources.ResourceText174, Resources.ResourceText124 };

    private static readonly List<int> _ImperialSubUnits = new List<int>{ 1, 3, 1760 };

    /// <summary>
    /// Only fixed units have entries; the Always modes have none, so the numeric GetCaption
    /// overload leaves their captions without a unit.
    /// </summary>
    private static readonly Dictionary<DisplayLengthUnits, string> _Abbreviations = new Dictionary<DisplayLengthUnits, string> {
      { DisplayLengthUnits.Inches, Resources.ResourceText094 },
      { DisplayLengthUnits.Feet, Resources.ResourceText084 },
      { DisplayLengthUnits.Yards, Resources.ResourceText174 },
      { DisplayLengthUnits.Miles, Resources.ResourceText124 },
      { DisplayLengthUnits.NauticalMiles, Resources.ResourceText034 },
      { DisplayLengthUnits.Meters, Resources.ResourceText114 },
      { DisplayLengthUnits.Kilometers, Resources.ResourceText104 }
    };

    /// <summary>
    /// Runs before any DrawFeature call, because the symbols and the projection target set here are
    /// used for every feature.
    /// </summary>
    protected override void InitializeDrawGeometry() {
      var view = XtSingleton<XtShowLengthTool>.Instance.View;

      _polylineDrawSymbol = new TextSymbolClass {
        Size = view.Size,
        Color = ColorFactory.Instance.CreateColor(view.Color)
      };

      _polygonDrawSymbol = new TextSymbolClass {
        Size = view.Size,
        Color = ColorFactory.Instance.CreateColor(view.Color),
        VerticalAlignment = esriTextVerticalAlignment.esriTVATop
      };

      _outputSpatialReference = base.GetOutputSpatialReference();
    }

    /// <summary>
    /// Accepts only a valid layer with a feature class whose shape type is polyline or polygon;
    /// every other type returns false.
    /// </summary>
    protected override bool IsFeatureLayerAcceptable(IFeatureLayer featureLayer) {
      if (featureLayer == null)
        return false;

      if (!((ILayer)featureLayer).IsLayerValid(true))
        return false;

      var featureClass = GetFeatureClass(featureLayer);

      if (featureClass == null)
        return false;

      switch (featureClass.ShapeType) {
        case esriGeometryType.esriGeometryPolyline:
          break;
        default:
          return featureClass.ShapeType == esriGeometryType.esriGeometryPolygon;
      }

      return true;
    }

    /// <summary>
    /// Cancellation is checked once per feature, and the exception aborts the whole drawing pass.
    /// </summary>
    protected override void DrawFeature(IFeature feature, IDisplay display, ITrackCancel trackCancel) {
      if (!trackCancel.Continue())
        throw new OperationCanceledException();

      var shape = feature.GetShape<IGeometry>();

      if (shape == null)
        return;

      var command = XtSingleton<XtShowLengthTool>.Instance;

      var symbol = shape.GeometryType == esriGeometryType.esriGeometryPolygon
        ? _polygonDrawSymbol
        : _polylineDrawSymbol;

      // For polygons the flag means split by component, for polylines split by part.
      var isIgnorePolygon = shape.GeometryType == esriGeometryType.esriGeometryPolygon
        ? command.SplitPolygons == SplitGeometry.SplitByComponent
        : command.SplitPolylines == SplitGeometry.SplitByPart;

      var spatialReference = command.GetSpatialReference();
      var unit = command.Units.DisplayUnits;
      var decimalPlaces = command.View.DecimalPlaces;

      // Each piece gets its own label, and the symbol is set again before each DrawText.
      foreach (var geometry in GetGeometries(shape, isIgnorePolygon)) {
        display.SetSymbol(symbol);
        display.DrawText(GetPosition(geometry), GetCaption(geometry, spatialReference, unit, decimalPlaces));
      }
    }

    /// <summary>
    /// Without splitting, returns the shape alone; polygons split into their components; any other
    /// shape is read as a geometry collection and each part is wrapped in a new single-part
    /// polyline with the shape's spatial reference, so a three-part line yields three measurable
    /// curves.
    /// </summary>
    private static IEnumerable<IGeometry> GetGeometries(IGeometry shape, bool isIgnorePolygon) {
      if (!isIgnorePolygon)
        return new List<IGeometry> { shape };

      var polygon = shape as IPolygon;

      if (polygon != null)
        return polygon.GetComponents();

      var allComponents = new List<IGeometry>();

      foreach (var component in ((IGeometryCollection)shape).AsEnumerable()) {
        var polyline = new PolylineClass {
          SpatialReference = shape.SpatialReference
        };

        polyline.AddGeometry(component, Type.Missing, Type.Missing);

        allComponents.Add(polyline);
      }

      return allComponents;
    }

    private IGeometry GetPosition(IGeometry shape) {
      // Clips the piece to the active view so the label lands on its visible portion; an empty
      // result is returned unprojected.
      shape = (Document as IMxDocument).ActiveView.Intersect(shape);

      if (shape.IsNullOrEmpty())
        return shape;

      var polygon = shape as IArea;

      // Areas are labeled at their label point, while lines keep the clipped line itself as the
      // text position.
      var position = polygon == null ? shape : polygon.LabelPoint;

      return position.CloneAndProject(_outputSpatialReference);
    }

    private static string GetCaption(IGeometry shape, ISpatialReference spatialReference, DisplayLengthUnits displayLengthUnits, int decimalPlaces) {
      // Builds "0." plus one '#' per decimal place: with 2 places the format is "0.##", so 12.3
      // prints "12.3" and 12 prints "12".
      var format = new StringBuilder().Append('0').Append('.').Append('#', decimalPlaces).ToString();

      // Measures in the tool's spatial reference when one is set, otherwise in the shape's own.
      if (spatialReference != null)
          shape = shape.CloneAndProject(spatialReference);

      var length = ((ICurve) shape).Length;

      spatialReference = shape.SpatialReference;

        // Unknown reference: prints the number, adding the chosen unit's abbreviation only if one
        // is mapped.
        if (SpatialReference.IsNullOrUnknown(spatialReference))
        return GetCaption(length, format, displayLengthUnits);

        // Geographic reference: prints the raw number without a unit.
        if (spatialReference is IGeographicCoordinateSystem)
        return length.ToString(format);

      // The projected reference's linear unit becomes the display unit used by AlwaysDefault.
      var projectedDisplayLengthUnits = SpatialReference.GetUnit(spatialReference).ConvertToDisplayLengthUnits();

      switch (displayLengthUnits) {
        case DisplayLengthUnits.AlwaysDefault:
          return GetCaption(length, format, projectedDisplayLengthUnits);

        case DisplayLengthUnits.AlwaysMetric:
          length = length.ConvertUnits(spatialReference, Units.Meters);

          return ToMetricString(length, decimalPlaces);

        case DisplayLengthUnits.AlwaysImperial:
          length = length.ConvertUnits(spatialReference, Units.Feet);

          return ToImperialString(length, format);

        default:
          length = length.ConvertUnits(spatialReference, displayLengthUnits.ConvertToUnits());

          // Converts from the reference's unit to the chosen fixed unit and appends its
          // abbreviation.
          return length.ToString(format) + ' ' + _Abbreviations[displayLengthUnits];
      }
    }

    private static string GetCaption(double length, string format, DisplayLengthUnits displayLengthUnits) {
      var caption = length.ToString(format);

      string unit;

      if (_Abbreviations.TryGetValue(displayLengthUnits, out unit))
        caption = caption + ' ' + unit;

      return caption;
    }

    #endregion

    /// <summary>
    /// The exponent is floor(log10 |length|), and the largest _SubUnits entry not above it picks
    /// the unit: 2500 gives exponent 3 and "2.5" kilometers, while 250 gives exponent 2 and "250"
    /// meters. Values below 1 have a negative exponent, and LastOrDefault then returns 0, so they
    /// stay in meters. The value is rounded to digits and its sign is applied again.
    /// </summary>
    public static string ToMetricString(double length, int digits = 0) {
      if (length == 0)
        return "0";

      var absoluteLength = Math.Abs(length);

      var unitIndex = Convert.ToInt32(Math.Floor(Math.Log(absoluteLength, 10)));

      var subUnitIndex = _SubUnits.LastOrDefault(a => a <= unitIndex);

      var normalizedLength = Math.Round(absoluteLength / Math.Pow(10, subUnitIndex), digits);

      var measurementIndex = _SubUnits.IndexOf(subUnitIndex);

      return String.Format("{0} {1}", Math.Sign(length) * normalizedLength, _Units[measurementIndex]);
    }

    /// <summary>
    /// Starts in feet and divides by 3, then by 1760, while the result stays above 1: 7920 feet
    /// becomes 2640 yards and then 1.5 miles. Exactly 3 feet gives 1 yard, which stops the loop, so
    /// it prints in feet.
    /// </summary>
    public static string ToImperialString(double length, string format) {
      if (length == 0)
        return "0";

      var absoluteLength = Math.Abs(length);

      int measurementIndex = 0;

      // Matches the three entries of _ImperialUnits; the loop starts at index 1 because index 0 is
      // the feet base.
      const int measurementCount = 3;

      for (int i = 1; i < measurementCount; i++) {
        var measurementLength = absoluteLength / _ImperialSubUnits[i];

        if (measurementLength <= 1)
          break;

        absoluteLength = measurementLength;

        measurementIndex = i;
      }

      length = Math.Sign(length) * absoluteLength;

      return length.ToString(format) + ' ' + _ImperialUnits[measurementIndex];
    }
  }
}
