/*
 * Gathers stateless extension helpers that connect ArcObjects and .NET: mapping field types to CLR
 * types and display names, building query and spatial-filter cursors, finding views, windows and
 * commands in the ArcMap application, adding IDs to selection sets, flashing geometries and
 * picking representative points, plus small string, object, collection and color utilities. The
 * only shared value is the static GUID pattern, which is read from resources once. Null handling
 * varies by helper: some return null or false, some throw, and the search helpers do not check
 * their receiver.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using esriSystem = ESRI.ArcGIS.esriSystem;
using Properties = SoldeVik.AttributeInfo.Properties;

namespace AttributeTable
{
  internal static partial class GeoExtensions
  {
    /// <summary>
    /// Global IDs and XML fields map to string, and OID shares int with Integer; any unlisted field
    /// type also falls back to string rather than failing.
    /// </summary>
    internal static Type FieldTypeToClrType (this esriFieldType fieldType) {
      switch (fieldType) {
        case esriFieldType.esriFieldTypeBlob :
          return typeof(ESRI.ArcGIS.esriSystem.IMemoryBlobStream);
        case esriFieldType.esriFieldTypeDate:
          return typeof(DateTime);
        case esriFieldType.esriFieldTypeDouble:
          return typeof(double);
        case esriFieldType.esriFieldTypeGUID:
          return typeof(Guid);
        case esriFieldType.esriFieldTypeGeometry:
          return typeof(IGeometry);
        case esriFieldType.esriFieldTypeGlobalID:
          return typeof(string);
        case esriFieldType.esriFieldTypeInteger:
          return typeof(int);
        case esriFieldType.esriFieldTypeOID:
          return typeof(int);
        case esriFieldType.esriFieldTypeRaster:
          return typeof(IRasterValue);
        case esriFieldType.esriFieldTypeSingle:
          return typeof(float);
        case esriFieldType.esriFieldTypeSmallInteger:
          return typeof(short);
        case esriFieldType.esriFieldTypeString:
          return typeof(string);
        case esriFieldType.esriFieldTypeXML:
          return typeof(string);
        default:
          return typeof(string);
      }
    }

    /// <summary>
    /// Unlike FieldTypeToClrType, an unlisted field type throws here instead of getting a default.
    /// </summary>
    internal static string FieldTypeToString (this esriFieldType fieldType) {
      switch (fieldType) {
        case esriFieldType.esriFieldTypeBlob :
          return ResourceLoader.LookupString (3965);
        case esriFieldType.esriFieldTypeDate:
          return ResourceLoader.LookupString (3845);
        case esriFieldType.esriFieldTypeDouble:
          return ResourceLoader.LookupString (3859);
        case esriFieldType.esriFieldTypeGUID:
          return ResourceLoader.LookupString (3937);
        case esriFieldType.esriFieldTypeGeometry:
          return ResourceLoader.LookupString (3956);
        case esriFieldType.esriFieldTypeGlobalID:
          return ResourceLoader.LookupString (3946);
        case esriFieldType.esriFieldTypeInteger:
          return ResourceLoader.LookupString (3872);
        case esriFieldType.esriFieldTypeOID:
          return ResourceLoader.LookupString (3854);
        case esriFieldType.esriFieldTypeRaster:
          return ResourceLoader.LookupString (3942);
        case esriFieldType.esriFieldTypeSingle:
          return ResourceLoader.LookupString (3880);
        case esriFieldType.esriFieldTypeSmallInteger:
          return ResourceLoader.LookupString (3878);
        case esriFieldType.esriFieldTypeString:
          return ResourceLoader.LookupString (3866);
        case esriFieldType.esriFieldTypeXML:
          return ResourceLoader.LookupString (3920);
        default:
          throw new ArgumentOutOfRangeException(ResourceLoader.LookupString (3932));
      }
    }

    internal static string GeometryDefDescription (this IGeometryDef geometryDef) {
      if (geometryDef == null)
        throw new ArgumentNullException (ResourceLoader.LookupString (3906));

      // In each case the combined M-and-Z test must come first, since the single HasM or HasZ
      // tests would also match a geometry that has both.
      switch (geometryDef.GeometryType) {
        case esriGeometryType.esriGeometryMultipoint:
          if (geometryDef.HasM && geometryDef.HasZ) return Properties.Resources.StringResource82;
          if (geometryDef.HasM) return Properties.Resources.StringResource81;
          if (geometryDef.HasZ) return Properties.Resources.StringResource83;
          return Properties.Resources.StringResource80;

        case esriGeometryType.esriGeometryPoint:
          if (geometryDef.HasM && geometryDef.HasZ) return Properties.Resources.StringResource86;
          if (geometryDef.HasM) return Properties.Resources.StringResource85;
          if (geometryDef.HasZ) return Properties.Resources.StringResource87;
          return Properties.Resources.StringResource84;

        case esriGeometryType.esriGeometryPolygon:
          if (geometryDef.HasM && geometryDef.HasZ) return Properties.Resources.StringResource90;
          if (geometryDef.HasM) return Properties.Resources.StringResource89;
          if (geometryDef.HasZ) return Properties.Resources.StringResource91;
          return Properties.Resources.StringResource88;

        case esriGeometryType.esriGeometryPolyline:
          if (geometryDef.HasM && geometryDef.HasZ) return Properties.Resources.StringResource94;
          if (geometryDef.HasM) return Properties.Resources.StringResource93;
          if (geometryDef.HasZ) return Properties.Resources.StringResource95;
          return Properties.Resources.StringResource92;

        case esriGeometryType.esriGeometryLine:
          if (geometryDef.HasM && geometryDef.HasZ) return Properties.Resources.StringResource78;
          if (geometryDef.HasM) return Properties.Resources.StringResource77;
          if (geometryDef.HasZ) return Properties.Resources.StringResource79;
          return Properties.Resources.StringResource76;
      }

      // Geometry types outside the five listed ones get an empty description.
      return string.Empty;
    }

    /// <summary>
    /// An empty or null subFields leaves the new filter's default sub-fields in place; with
    /// recycling true the returned cursor reuses one row object, so rows must be copied before the
    /// next fetch.
    /// </summary>
    internal static ICursor SearchTable (this ITable table, string whereClause, string subFields, bool recycling) {
      var f = new QueryFilterClass { WhereClause = whereClause };

      if (!string.IsNullOrEmpty (subFields))
        f.SubFields = subFields;

      var c = table.Search (f, recycling);

      return c;
    }

    /// <summary>
    /// Same filter construction as SearchTable, but the query runs through the display table.
    /// </summary>
    internal static ICursor SearchDisplayTable (this IDisplayTable displayTable, string whereClause, string subFields, bool recycling) {
      var f = new QueryFilterClass { WhereClause = whereClause };

      if (!string.IsNullOrEmpty (subFields))
        f.SubFields = subFields;

      var c = displayTable.SearchDisplayTable (f, recycling);

      return c;
    }

    internal static IFeatureClass GetSelectedFeatureClass (this IContentsView contentsView) {
      if (contentsView == null)
        return null;

      var layer = contentsView.SelectedItem as IFeatureLayer;
      // Returns null when the selected item is not a feature layer or the layer reports itself as
      // not valid.
      if (layer == null || !layer.Valid)
        return null;

      return layer.FeatureClass;
    }

    internal static IContentsView GetContentsView (this IApplication application, int index) {
      // Only indexes 0 and 1 are accepted; any other index yields null rather than reaching
      // get_ContentsView.
      if (application == null || index < 0 || index > 1)
        return null;

      // The cast throws if the application's document is not an IMxDocument.
      var document = (IMxDocument)application.Document;

      var view = document.get_ContentsView (index);
      return view;
    }

    internal static IDockableWindow GetDockableWindow (this IApplication application, string windowId) {
      var manager = application as IDockableWindowManager;

      // A null application also ends up here, because the as-cast yields null.
      if (manager == null)
        throw new ApplicationException (ResourceLoader.LookupString (3254));

      var id = new esriSystem.UIDClass { Value = windowId };
      var window = manager.GetDockableWindow (id);

      return window;
    }

    /// <summary>
    /// Returns true only when a command item with the given UID was found and its Execute returned;
    /// a null application or an unknown ID gives false.
    /// </summary>
    internal static bool ExecuteCommand (this IApplication application, string commandId, int subType = -1) {
      bool executed = false;

      if (application != null) {
        var ext = new esriSystem.UIDClass { Value = commandId };

        // The default of -1 means no subtype, so SubType is set only for zero or above.
        if (subType > -1)
          ext.SubType = subType;

        var cli = application.Document.CommandBars.Find (ext, false, false);

        if (cli != null) {
          cli.Execute();
          executed = true;
        }
      }

      return executed;
    }

    #region string
    internal static string ReplaceFirstOccurrence (this string text, string search, string replacement, bool ignoreCase) {
      var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;

      // An empty search matches at index 0, so the replacement is then inserted at the front; for
      // example "a-b-b" with search "b" and replacement "c" gives "a-c-b".
      int k = text.IndexOf (search, comparison);
      return k < 0 ? text : text.Remove (k, search.Length).Insert (k, replacement);
    }

    /// <summary>
    /// Static field read once, when the class is initialized, and shared by every TryParseGuid
    /// call.
    /// </summary>
    static readonly string GuidPattern = ResourceLoader.LookupString (3698);

    internal static bool TryParseGuid (this string text, out Guid guid) {
      if (text == null)
        throw new ArgumentNullException (ResourceLoader.LookupString (3100));

      // The Guid constructor runs only after the regex accepts the text; otherwise the out value
      // is Guid.Empty.
      if (System.Text.RegularExpressions.Regex.IsMatch (text, GuidPattern)) {
        guid = new Guid (text);
        return true;
      }

      guid = Guid.Empty;

      return false;
    }
    #endregion

    #region esriSystem
    internal static bool IsNumericFormatDifferent (this esriSystem.INumericFormat format, esriSystem.INumericFormat other) {
      // Two null formats count as equal, and exactly one null counts as different.
      if (format == null)
        return other != null;

      if (other == null)
        return true;

      var equal = ((esriSystem.IClone)format).IsEqual ((esriSystem.IClone)other);
      // Throws when the clone comparison and the property-by-property comparison disagree, that is
      // when IsEqual reports equal but a property differs, or reports unequal while all seven
      // properties match.
      if (equal == (format.AlignmentOption != other.AlignmentOption ||
          format.AlignmentWidth != other.AlignmentWidth ||
          format.RoundingOption != other.RoundingOption ||
          format.RoundingValue != other.RoundingValue ||
          format.ShowPlusSign != other.ShowPlusSign ||
          format.UseSeparator != other.UseSeparator ||
          format.ZeroPad != other.ZeroPad)
        )
        throw new ApplicationException (ResourceLoader.LookupString (3299));

      return !equal;
    }
    #endregion

    #region System.Object
    internal static bool IsNullOrDBNull (this object value) {
      return value == null || Convert.IsDBNull (value);
    }

    internal static bool IsBlankValue (this object value) {
      // Besides null and DBNull, a value whose ToString is empty counts as blank, such as an empty
      // string; a string of spaces does not.
      if (value == null || Convert.IsDBNull (value))
        return true;

      return string.IsNullOrEmpty (value.ToString());
    }
    #endregion

    #region Generics
    /// <summary>
    /// Compares as multisets, so order is ignored but repeat counts matter: [a,a,b] against [b,a,a]
    /// is true, against [a,b,b] is false because the second b finds a zero count. A null element
    /// throws, since Dictionary does not accept null keys.
    /// </summary>
    internal static bool HasSameElements<T> (this System.Collections.Generic.IList<T> first, System.Collections.Generic.ICollection<T> second) where T : IEquatable<T> {
      if (first.Count != second.Count)
        return false;

      var counts = new System.Collections.Generic.Dictionary<T, int>();

      foreach (var i in first) {
        int cnt;

        if (counts.TryGetValue (i, out cnt))
          counts[i] = cnt + 1;
        else
          counts.Add (i, 1);
      }

      foreach (var i in second) {
        int cnt;

        if (counts.TryGetValue (i, out cnt)) {
          if (cnt == 0)
            return false;

          counts[i] = cnt - 1;
        }
        else
          return false;
      }

      // With equal lengths and no early exit, this confirms that every count went back to zero.
      return System.Linq.Enumerable.All (counts.Values, IsZeroCount<T>);
    }

    static bool IsZeroCount<T> (int i) where T : IEquatable<T> {
      return i == 0;
    }
    #endregion

    #region GeoDatabaseUI
    internal static IAttributeTable GetAttributeTable (this IMxDocument document) {
      if (document == null)
        return null;

      return document.SelectedItem as IAttributeTable;
    }

    internal static bool HasAttributeTable (this IMxDocument document) {
      var att = GetAttributeTable (document);

      if (att == null)
        return false;

      return att.AttributeTable != null;
    }
    #endregion

    /// <summary>
    /// The int casts truncate toward zero, so a Left of 10.7 becomes 10 and a Top of -0.5 becomes
    /// 0.
    /// </summary>
    internal static ESRI.ArcGIS.Display.tagRECT ToTagRectF (this System.Drawing.RectangleF rectangle) {
      var ok = new ESRI.ArcGIS.Display.tagRECT () {
        top = (int)rectangle.Top,
        left = (int)rectangle.Left,
        right = (int)rectangle.Right,
        bottom = (int)rectangle.Bottom
      };

      return ok;
    }

    internal static ESRI.ArcGIS.Display.tagRECT ToTagRect (this System.Drawing.Rectangle rectangle) {
      var ok2 = new ESRI.ArcGIS.Display.tagRECT () {
        top = rectangle.Top,
        left = rectangle.Left,
        right = rectangle.Right,
        bottom = rectangle.Bottom
      };

      return ok2;
    }

    /// <summary>
    /// Does nothing when the geometry, color or display is null; geometry types other than polygon,
    /// polyline, point and multipoint pass through StartDrawing and FinishDrawing without drawing
    /// anything.
    /// </summary>
    public static void FlashGeometry (this IGeometry geometry, IRgbColor color, IScreenDisplay2 display, int delay) {
      if (geometry == null)
        return;

      if (color == null)
        return;

      if (display == null)
        return;

      // Brings the window up to date before drawing, so the XOR pass is applied over a finished
      // picture.
      display.UpdateWindow();

      display.StartDrawing (display.hDC, (short)esriScreenCache.esriNoScreenCache);

      switch (geometry.GeometryType) {
        case esriGeometryType.esriGeometryPolygon :
          ISimpleFillSymbol fs = new SimpleFillSymbolClass();
          fs.Color = color;
          ISymbol s = (ISymbol)fs;
          // NotXOrPen inverts the XOR of screen and pen; drawing the same shape twice returns
          // every pixel to its original value, so the second draw erases the flash.
          s.ROP2 = esriRasterOpCode.esriROPNotXOrPen;
          display.SetSymbol (s);
          display.DrawPolygon (geometry);

          // Blocks the calling thread for delay milliseconds while the highlight stays visible.
          System.Threading.Thread.Sleep (delay);

          display.DrawPolygon (geometry);
          break;

        case esriGeometryType.esriGeometryPolyline :
          ISimpleLineSymbol ls = new SimpleLineSymbolClass();
          ls.Width = 4;
          ls.Color = color;
          s = (ISymbol)ls;
          s.ROP2 = esriRasterOpCode.esriROPNotXOrPen;
          display.SetSymbol (s);
          display.DrawPolyline (geometry);

          System.Threading.Thread.Sleep (delay);

          display.DrawPolyline (geometry);
          break;

        case esriGeometryType.esriGeometryPoint :
          ISimpleMarkerSymbol ms = new SimpleMarkerSymbolClass();
          ms.Style = esriSimpleMarkerStyle.esriSMSCircle;
          ms.Size = 12;
          ms.Color = color;
          s = (ISymbol)ms;
          s.ROP2 = esriRasterOpCode.esriROPNotXOrPen;
          display.SetSymbol (s);
          display.DrawPoint (geometry);

          System.Threading.Thread.Sleep (delay);

          display.DrawPoint (geometry);
          break;

        case esriGeometryType.esriGeometryMultipoint :
          ms = new SimpleMarkerSymbolClass();
          ms.Style = esriSimpleMarkerStyle.esriSMSCircle;
          ms.Size = 12;
          ms.Color = color;
          s = (ISymbol)ms;
          s.ROP2 = esriRasterOpCode.esriROPNotXOrPen;
          display.SetSymbol (s);
          display.DrawMultipoint (geometry);

          System.Threading.Thread.Sleep (delay);

          display.DrawMultipoint (geometry);
          break;
      }

      display.FinishDrawing();
    }

    /// <summary>
    /// Points return a copy of the shape, multipoints the centroid of their envelope, polylines the
    /// point halfway along their length, polygons their area centroid, and any other type null.
    /// </summary>
    public static IPoint GetRepresentativePoint (this IFeature feature) {
      var esgt = feature.Shape.GeometryType;
      IPoint p;

      switch (esgt) {
        case esriGeometryType.esriGeometryPoint:
          return (IPoint)feature.ShapeCopy;
        case esriGeometryType.esriGeometryMultipoint:
          return ((IArea)feature.Shape.Envelope).Centroid;
        case esriGeometryType.esriGeometryPolyline:
          var g = feature.Shape;
          // The output point takes the line's spatial reference, and QueryPoint fills it at ratio
          // 0.5 of the length without extending the line.
          p = new PointClass() { SpatialReference = g.SpatialReference };
          ((IPolyline)g).QueryPoint (esriSegmentExtension.esriNoExtension, 0.5, true, p);
          break;
        case esriGeometryType.esriGeometryPolygon:
          return ((IArea)feature.Shape).Centroid;
        default:
          return null;
      }

      return p;
    }

    /// <summary>
    /// Each channel is first plus second minus 255; for example R values of 200 and 100 give 45. A
    /// sum under 255 produces a negative channel, which Color.FromArgb rejects with an exception.
    /// </summary>
    public static System.Drawing.Color BlendColors (this System.Drawing.Color first, System.Drawing.Color second) {
      var r = first.R - 255 + second.R;
      var g = first.G - 255 + second.G;
      var blue = first.B - 255 + second.B;
      var a = first.A - 255 + second.A;

      return System.Drawing.Color.FromArgb (a, r, g, blue);
    }

    public static System.Collections.Generic.List<T> CloneAll<T> (this System.Collections.Generic.IList<T> items) where T : ICloneable {
      // The capacity is set up front; null entries stay null in the copy instead of being cloned.
      var list = new System.Collections.Generic.List<T> (items.Count);

      list.AddRange (System.Linq.Enumerable.Select (items, CloneOrDefault<T>));

      return list;
    }

    private static T CloneOrDefault<T> (T c) where T : ICloneable {
      if (c == null)
        return default(T);

      return (T)c.Clone();
    }

    public static void AddIds (this ISelectionSet selectionSet, System.Collections.Generic.IEnumerable<int> ids) {
      if (ids == null)
        return;

      // An int array is used as is, while any other sequence is copied into one so it can be
      // passed by ref to AddList.
      var arr = ids as int[] ?? System.Linq.Enumerable.ToArray (ids);

      // An empty ID list skips creating the helper object and calling AddList.
      if (arr.Length > 0) {
        IGeoDatabaseBridge2 gdb = new GeoDatabaseHelperClass();
        gdb.AddList (selectionSet, ref arr);
      }
    }

    public static IFeatureCursor SpatialSearch (this IFeatureClass featureClass, IGeometry geometry, esriSpatialRelEnum spatialRel, string whereClause, bool recycling) {
      // The spatial test is applied to the class's own shape field, combined with the attribute
      // where clause.
      ISpatialFilter sf = new SpatialFilterClass {
        Geometry = geometry,
        GeometryField = featureClass.ShapeFieldName,
        SpatialRel = spatialRel,
        WhereClause = whereClause
      };

      return featureClass.Search ((IQueryFilter)sf, recycling);
    }

    public static IFeatureCursor SpatialSearchSelection (this ISelectionSet selectionSet, IGeometry geometry, esriSpatialRelEnum spatialRel, string whereClause, bool recycling) {
      // only works for FeatureClass selections
      var fc = selectionSet.Target as IFeatureClass;

      if (fc == null)
        return null;

      ISpatialFilter sf = new SpatialFilterClass {
        Geometry = geometry,
        GeometryField = fc.ShapeFieldName,
        SpatialRel = spatialRel,
        WhereClause = whereClause
      };

      ICursor c;
      // Searching the selection set limits results to the selected rows; the cursor it returns is
      // then cast to a feature cursor.
      selectionSet.Search ((IQueryFilter)sf, recycling, out c);

      return (IFeatureCursor)c;
    }

    public static double GetXyTolerance (this ISpatialReference spatialReference) {
      double xyTol = ((ISpatialReferenceTolerance)spatialReference).XYTolerance;

      // When the stored tolerance is not flagged as OK, four times the XY resolution is used
      // instead, so a resolution of 0.0001 gives 0.0004.
      if (((ISpatialReferenceTolerance)spatialReference).XYToleranceValid != esriSRToleranceEnum.esriSRToleranceOK)
        xyTol = 4d * ((ISpatialReferenceResolution)spatialReference).get_XYResolution (false);

      return xyTol;
    }
  }
}
