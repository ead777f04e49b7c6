/*
 * Copies the features of an input layer into a newly created output feature class, turning each
 * polygon about its centroid so that one of its edges runs parallel to a segment of the nearest
 * baseline feature. Execute checks the license state and the parameters, builds the output schema
 * (replacing any existing class of that name) and then calls Populate, which reads each input
 * feature, projects it to the output spatial reference and writes the result of GetOutputGeometry.
 * Populate first sets the shared baseline fields (_baselineFeatureClass, _isBaselineAnotherSR,
 * _distanceCalculator) and builds the quadtree of baseline envelopes that GetTargetPolyline
 * searches. Baseline shapes are cached by OID in _baselineGeometries. _geometryZValues carries the
 * Z values of one geometry from StoreZValues to RestoreZValues.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using DB = SoldeVik.Utils.AL.DatasetUtils;
using GeometryCF = SoldeVik.Utils.AL.GeometryUtils;
using LayerGDB = SoldeVik.Utils.AL.LayerUtils;
using static SoldeVik.Common.Licensing.License;
using QuadTreeEx = SoldeVik.Algorithms.Core.QuadTree<IxdaVan.RectangleRecord>;

namespace SoldeVik.IxdaVan.Tools.AlignPolygons
{
  public class AlignPolygonsExecutor
  {
    /// <summary>
    /// Baseline shapes keyed by OID, filled lazily by GetBaselineGeometry and already projected to
    /// the output spatial reference when needed. Entries stay for the life of the executor, so each
    /// baseline feature is fetched and projected at most once.
    /// </summary>
    private Dictionary<int, IGeometry> _baselineGeometries = new Dictionary<int, IGeometry>();
    /// <summary>
    /// Z values keyed by (part index, point index). StoreZValues clears and refills this map for a
    /// single geometry, and RestoreZValues reads it back by the same keys.
    /// </summary>
    private Dictionary<Tuple<int, int>, double> _geometryZValues = new Dictionary<Tuple<int, int>, double>();

    /// <summary>
    /// Used for bulk point transfers (QueryWKSPoints, QueryPoints, AddPoints, AddGeometries) when
    /// rings are rotated and boundaries are built.
    /// </summary>
    protected IGeometryBridge2 _geometryBridge = (IGeometryBridge2)SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment();

    /// <summary>
    /// Created in Populate for the output spatial reference. It converts baseline geometries to
    /// VpPoint and measures nearest-segment distances in GetTargetPolyline.
    /// </summary>
    private SpheroidDistance _distanceCalculator;
    /// <summary>
    /// Starting size of the search envelope in GetTargetPolyline. BuildQuadTree sets it from the
    /// baseline extent and the baseline feature count.
    /// </summary>
    private double _defaultEnvelopeSize;
    private IFeatureClass _baselineFeatureClass;
    /// <summary>
    /// True when the baseline spatial reference differs from the output one, ignoring vertical
    /// systems. In that case baseline envelopes and shapes are projected before use.
    /// </summary>
    private bool _isBaselineAnotherSR;

    #region Properties

    public IFeatureLayer InputFeatureLayer { get; set; }

    public bool InputLayerUseSelectedFeatures { get; set; }

    public IFeatureLayer BaselineLayer { get; set; }

    public bool BaselineLayerUseSelectedFeatures { get; set; }

    /// <summary>
    /// Must be an IWorkspace or an IFeatureDataset, because the OutputWorkspace getter casts to the
    /// second type when the first does not match.
    /// </summary>
    public object OutputStorage { get; set; }

    public string OutputFeatureClassName { get; set; }

    public ISpatialReference OutputSpatialReference { get; set; }

    public bool CreateSpatialIndex { get; set; }

    public bool AddIdField { get; set; }

    public string IdFieldName { get; set; }

    /// <summary>
    /// When null or negative, the search envelope keeps growing until a baseline candidate is
    /// found. When zero or more, only the source envelope widened by this value is searched, and
    /// farther results are dropped. When null, CalculateRotationAngle also skips rings whose
    /// nearest point is a baseline end point.
    /// </summary>
    public double? MaxDistance { get; set; }

    #endregion Properties

    #region Calculated properties

    /// <summary>
    /// Returns the storage itself when it is a workspace. Otherwise it treats the storage as a
    /// feature dataset and takes that dataset's workspace.
    /// </summary>
    private IWorkspace OutputWorkspace
    {
      get
      {
        IWorkspace workspace = OutputStorage as IWorkspace;
        if (workspace == null) workspace = ((IFeatureDataset)OutputStorage).Workspace;
        return workspace;
      }
    }

    #endregion Calculated properties

    #region Public methods

    /// <summary>
    /// Returns the created output feature class. The order of steps is license check, parameter
    /// validation, defaults, field setup, creation, population and then the optional spatial index.
    /// A cancellation through trackCancel surfaces as OperationCanceledException.
    /// </summary>
    public IFeatureClass Execute(ITrackCancel trackCancel = null)
    {
      // When the license requires a host id, the id must be present and equal to this machine's
      // code, or the call throws.
      if (TimeLimitedLicense.Lic.NeedHostID)
      {
        if (!TimeLimitedLicense.Lic.HostID.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
          throw new Exception();
      }

      // The usage type chooses the time check. None and any unlisted type throw at once. Perpetual
      // and Trial must fall inside a date window. Subscription needs remaining days.
      switch (TimeLimitedLicense.Lic.UsageType)
      {
        case ObriNo.Licensing.Core.LicenseUsageType.None:
          throw new Exception();

        case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
        case ObriNo.Licensing.Core.LicenseUsageType.Trial:
        {
          // min is the protection date, or year 1 when there is none. The window starts at the
          // latest of min, the creation date and the activation date. It ends at the earliest of
          // activation plus ActivationLimit days, the expiration date (only when UseExpirationDate
          // is set) and min plus DayLimit days. For example, activation on day A with
          // ActivationLimit 30 and no other limits gives till = A + 30 days.
          var min = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
          var från = DateTime.MinValue; // earliest start date
          var till = DateTime.MaxValue; // latest end date

          // start
          if (från < min) från = min;

          if (TimeLimitedLicense.Lic.CreationDate != null)
            if (från < TimeLimitedLicense.Lic.CreationDate.Value)
              från = TimeLimitedLicense.Lic.CreationDate.Value;

          if (TimeLimitedLicense.Lic.ActivationDate != null)
          {
            if (från < TimeLimitedLicense.Lic.ActivationDate.Value)
              från = TimeLimitedLicense.Lic.ActivationDate.Value;

            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit > 0)
              if (till > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                till = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
          }

          // end
          if (TimeLimitedLicense.Lic.ExpirationDate != null)
            if (TimeLimitedLicense.Lic.UseExpirationDate)
              if (till > TimeLimitedLicense.Lic.ExpirationDate.Value)
                till = TimeLimitedLicense.Lic.ExpirationDate.Value;

          if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit > 0)
            if (till > min.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
              till = min.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

          // Gives one day of slack on the start side: the current UTC time may be up to 24 hours
          // before från and still pass. No slack is given at the end.
          var period = new TimeSpan(1, 0, 0, 0);

          var now = DateTime.Now;
          var nowUtc = now.ToUniversalTime();

          if (!(från <= nowUtc + period && nowUtc <= till))
            throw new InvalidOpFault011();

          if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
            throw new NotSupportedFault012();

          break;
        }

        // A subscription passes when DaysLeftByUsageType is null or still positive. Otherwise it
        // passes when positive extra days remain, and it throws in every other case.
        case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
          if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null || TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds > 0)
            break;

          if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
            if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds > 0)
              break;

          throw new GenericFault013();

        default:
          throw new GenericFault014();
      }

      // Throws when the input layer, baseline layer or output storage is null, or when the output
      // name is null or empty.
      ValidateParameters();

      using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
      {
        #region Init track cancel

        trackCancelHelper.Message = Resources.LocalizedText0411;

        #endregion Init track cancel

        #region Destructure input

        var inputFeatureClass = InputFeatureLayer.FeatureClass;

        #endregion Destructure input

        #region Set defaults

        // With no output spatial reference given, the tool takes the input feature class's
        // reference and falls back to the layer's reference when the class has none.
        if (OutputSpatialReference == null)
        {
          var spatialRef = ((IGeoDataset)(object)inputFeatureClass).SpatialReference;
          if (spatialRef == null)
            spatialRef = ((IGeoDataset)(object)InputFeatureLayer).SpatialReference;

          OutputSpatialReference = spatialRef;
        }

        var outWorkspace = OutputWorkspace;

        // The name is first adjusted for the target workspace. Any feature class already bearing
        // that adjusted name is removed so that creation below can succeed.
        var outFeatureClassName = DB.CorrectDatasetName(outWorkspace, OutputFeatureClassName, true);
        if (DB.NameExists(outWorkspace, esriDatasetType.esriDTFeatureClass, outFeatureClassName))
          DB.RemoveDatasetForcibly(outWorkspace, esriDatasetType.esriDTFeatureClass, outFeatureClassName);

        // The detected output table type drives field cloning and field-name casing below.
        var outGxTableType = TableUtils.DetectGxTableType((IDataset)outWorkspace);

        #endregion Set defaults

        #region Update output fields

        var inputFields = inputFeatureClass.Fields;
        var inputGeometryType = inputFeatureClass.ShapeType;
        var fieldIndexesToDrop = new List<int>();
        // fieldIndexesToDrop is shared with CloneFields here. When an id field is requested, it
        // also gets the input OID index. The same list then steers the field mapping and
        // CopyFieldValues in Populate.
        var outputFields = inputFields.CloneFields(
          outGxTableType, inputGeometryType, fieldIndexesToDrop);

        outputFields.UpdateAliases(InputFeatureLayer as ILayerFields);

        // Adds a new field named IdFieldName. The input OID field index is also placed in the drop
        // list.
        if (AddIdField)
        {
          var idField = FieldExtensionMethods.CreateIdField(IdFieldName);
          ((IFieldsEdit)outputFields).AddField(idField);
          fieldIndexesToDrop.Add(inputFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
        }

        outputFields.ResetServiceFieldsMapping(fieldIndexesToDrop);

        #endregion Update output fields

        #region Create output feature class

        #region Update correct field name case

        DB.CorrectFieldNames(((IDataset)inputFeatureClass).Workspace, outWorkspace, outGxTableType, ref outputFields);

        #endregion Update correct field name case

        var outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage,
          outFeatureClassName, OutputSpatialReference, inputFeatureClass.FeatureType,
          inputGeometryType, outputFields, true);

        // Refreshes the field mapping against the fields the created class actually has. The
        // workspace's SQL syntax is passed when the workspace provides one, and null otherwise.
        outputFields.UpdateFieldMappingEx(outputFeatureClass.Fields, outWorkspace as ISQLSyntax, fieldIndexesToDrop);

        #endregion Create output feature class

        #region Populate

        // Inserts run inside a load-only scope. The editing state is set to false first. The
        // finally block then passes whether Populate threw, and the exception is rethrown
        // unchanged.
        using (var outDisp = new LoadOnlyScope(outputFeatureClass))
        {
          var outEditMan = new ShapefileWorkspaceEditor(outWorkspace);
          var failed = false;
          outEditMan.SetEditingState(false);

          try
          {
            Populate(outputFeatureClass, fieldIndexesToDrop, trackCancelHelper);
          }
          catch (Exception)
          {
            failed = true;
            throw;
          }
          finally
          {
            outEditMan.SetEditingState(failed, "");
          }
        }

        // Checks once more for cancellation after all features are written and before the optional
        // spatial index.
        trackCancelHelper.VerifyCancellation<OperationCanceledException>();

        // An index is built only when it is requested and the output is recognised as a shapefile
        // dataset.
        if (CreateSpatialIndex)
        {
          if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
          {
            trackCancelHelper.Message = Resources.LocalizedText0511;
            FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
          }
        }

        #endregion Populate

        return outputFeatureClass;
      }
    }

    /// <summary>
    /// Counts the features for the progress message and sets the shared baseline state and the
    /// quadtree. It then writes one output feature per input feature through a buffered insert
    /// cursor, reusing one feature buffer.
    /// </summary>
    private void Populate(IFeatureClass outputFeatureClass, IList<int> fieldIndexesToDrop, TrackCancelHelper trackCancel)
    {
      var now = DateTime.UtcNow;

      #region Init track cancel

      var layer = InputFeatureLayer;
      var selectedOnly = InputLayerUseSelectedFeatures;
      int featureCountSelected, featureCountInLayer;
      LayerGDB.CountLayerFeatures((ILayer)layer, out featureCountSelected, out featureCountInLayer);
      // This count only feeds the progress message. The progressor is reset further down from
      // GetFeatureCount.
      var featureCountTotal = selectedOnly ? featureCountSelected : featureCountInLayer;

      trackCancel.SetProgressorValues(0, featureCountTotal, 1);
      trackCancel.Message = string.Format(BriteTra.Resources.Resource.TransferConvertCommandProcess, featureCountTotal);

      #endregion Init track cancel

      var outputSpatialReference = OutputSpatialReference;
      // Input shapes are projected only when the input spatial reference differs from the output
      // one, ignoring vertical systems.
      var isAnotherSR = !((ICompareCoordinateSystems)(object)outputSpatialReference).IsEqualNoVCS(((IGeoDataset)InputFeatureLayer.FeatureClass).SpatialReference);

      // These three fields must be set before BuildQuadTree and GetOutputGeometry, which read
      // them.
      _baselineFeatureClass = BaselineLayer.FeatureClass;
      _isBaselineAnotherSR = !((ICompareCoordinateSystems)OutputSpatialReference).IsEqualNoVCS(((IGeoDataset)_baselineFeatureClass).SpatialReference);
      _distanceCalculator = new SpheroidDistance(OutputSpatialReference, false);

      // The tree is null when the baseline extent is empty. In that case every shape is copied
      // without rotation.
      var tree = this.BuildQuadTree();

      #region Populate

      IFeatureCursor insCursor = null;

      try
      {
        var featureBuffer = outputFeatureClass.CreateFeatureBuffer();

        // The one feature buffer is overwritten for each feature: its shape first, then the copied
        // attribute values.
        insCursor = outputFeatureClass.Insert(true);
        var hasSelection = LayerGDB.HasSelection(InputFeatureLayer);
        var featureCount = LayerGDB.GetFeatureCount(InputFeatureLayer, null, hasSelection);

        // The progress bar steps once per 1% of features, using integer division. For example, 250
        // features give trackStep 2, so Step runs at i = 2, 4, and so on. Fewer than 100 features
        // give a step of 1.
        var trackStep = featureCount / 100;
        if (trackStep == 0) trackStep = 1;
        trackCancel.SetProgressorValues(0, featureCount, trackStep);

        var i = 0;
        foreach (var feature in LayerGDB.GetFeatures(InputFeatureLayer, null, hasSelection, true))
        {
          var shape = feature.Shape;
          // Project changes the shape object fetched from the feature in place before it is
          // aligned.
          if (isAnotherSR) shape.Project(OutputSpatialReference);

          trackCancel.VerifyCancellation<OperationCanceledException>();

          featureBuffer.Shape = this.GetOutputGeometry(tree, shape, OutputSpatialReference);
          RowBufferExtensions.CopyFieldValues((IRowBuffer)featureBuffer, fieldIndexesToDrop, (IRow)feature);
          insCursor.InsertFeature(featureBuffer);

          if (++i % trackStep != 0) continue; // track progress

          trackCancel.Step();
        }
      }
      finally
      {
        // The insert cursor is released even when a conversion fails or the run is cancelled.
        if (insCursor != null) Marshal.ReleaseComObject(insCursor);
      }

      #endregion Populate
    }

    #endregion Public methods

    #region Protected methods

    /// <summary>Returns a copy of the given geometry rotated to align with the nearest baseline feature.</summary>
    /// <param name="inputGeometry">The geometry to align.</param>
    protected virtual IGeometry GetOutputGeometry(QuadTreeEx tree, IGeometry inputGeometry, ISpatialReference spatialRef)
    {
      // Without a baseline index, the shape is returned as a plain copy.
      if (tree == null)
        return (IGeometry)((IClone)inputGeometry).Clone();

      // Densify works on a clone, so the caller's geometry is never changed by the steps below.
      var densified = this.Densify(inputGeometry);

      var angle = this.CalculateRotationAngle(tree, densified);
      // An angle of exactly zero returns a copy of the original, undensified geometry. Any nonzero
      // angle returns the densified geometry rotated.
      if (angle == 0)
        return (IGeometry)((IClone)inputGeometry).Clone();

      // Rotation rebuilds the rings from WKSPoint values, which carry only X and Y. Z values are
      // therefore saved beforehand and written back by (part, point) position afterward.
      var isZAware = ((IZAware)densified).ZAware;
      if (isZAware)
        StoreZValues(densified);

      var rotated = this.RotatePolygon(densified, angle, spatialRef);

      if (isZAware)
        RestoreZValues(rotated);

      return rotated;
    }

    /// <summary>
    /// Records the Z of every vertex under its (part, point) index, after clearing the previous
    /// geometry's entries. A geometry that is not a point collection leaves the map unchanged.
    /// </summary>
    protected void StoreZValues(IGeometry geometry)
    {
      var pc = geometry as IPointCollection;
      if (pc == null) return;
      _geometryZValues.Clear();
      var vertices = pc.EnumVertices; IPoint pnt; int partIdx, ptIdx;
      vertices.Reset();
      vertices.Next(out pnt, out partIdx, out ptIdx);
      while (pnt != null)
      {
        _geometryZValues[new Tuple<int, int>(partIdx, ptIdx)] = pnt.Z;
        vertices.Next(out pnt, out partIdx, out ptIdx);
      }
    }

    /// <summary>
    /// Marks the geometry as Z-aware and writes back each stored Z at the same (part, point) index.
    /// This expects every vertex of this geometry to have an entry saved by StoreZValues.
    /// </summary>
    protected void RestoreZValues(IGeometry geometry)
    {
      ((IZAware)geometry).ZAware = true;
      var pc = geometry as IPointCollection;
      if (pc == null) return;
      var vertices = pc.EnumVertices; IPoint pnt; int partIdx, ptIdx;
      vertices.Reset();
      vertices.Next(out pnt, out partIdx, out ptIdx);
      while (pnt != null)
      {
        vertices.put_Z(_geometryZValues[new Tuple<int, int>(partIdx, ptIdx)]);
        vertices.Next(out pnt, out partIdx, out ptIdx);
      }
    }

    /// <summary>
    /// Re-simplifies the geometry (IsKnownSimple is set false to force it) and takes its centroid
    /// as the one pivot for all rings, so all parts turn together. The new polygon receives each
    /// exterior ring followed by its interior rings. The cast to IPolygon4 limits this method to
    /// polygons.
    /// </summary>
    private IGeometry RotatePolygon(IGeometry geometry, double angle, ISpatialReference spatialReference)
    {
      var topologicalOperator = geometry as ITopologicalOperator2;
      if (topologicalOperator != null)
      {
        topologicalOperator.IsKnownSimple = false;
        topologicalOperator.Simplify();
      }

      double x, y;
      ((IArea)geometry).Centroid.QueryCoords(out x, out y);

      var polygon = new PolygonClass { SpatialReference = spatialReference };
      var polygon4 = (IPolygon4)geometry;
      var exteriorRings = (IEnumGeometry)polygon4.ExteriorRingBag;
      exteriorRings.Reset();

      IRing exteriorRing;
      while ((exteriorRing = (IRing)exteriorRings.Next()) != null)
      {
        var exterior = new IGeometry[] { RotateRing(exteriorRing, angle, x, y) };
        _geometryBridge.AddGeometries(polygon, ref exterior);

        var interiorRings = (IEnumGeometry)polygon4.get_InteriorRingBag(exteriorRing);
        interiorRings.Reset();

        IRing interiorRing;
        while ((interiorRing = (IRing)interiorRings.Next()) != null)
        {
          var interior = new IGeometry[] { RotateRing(interiorRing, angle, x, y) };
          _geometryBridge.AddGeometries(polygon, ref interior);
        }
      }

      return polygon;
    }

    /// <summary>
    /// Rotates counter-clockwise by angle radians about (centerX, centerY): x' = dx·cos − dy·sin +
    /// cx and y' = dx·sin + dy·cos + cy. For example, the point (cx+1, cy) with angle π/2 becomes
    /// (cx, cy+1). The ring must hold at least one point, because wksPointArray[0] is passed by
    /// reference.
    /// </summary>
    private IRing RotateRing(IRing ring, double angle, double centerX, double centerY)
    {
      var aPointCollection = (IPointCollection4)ring;

      var wksPointArray = new WKSPoint[aPointCollection.PointCount];
      _geometryBridge.QueryWKSPoints(aPointCollection, 0, ref wksPointArray);

      var sine = Math.Sin(angle);
      var cosine = Math.Cos(angle);

      for (var i = 0; i < wksPointArray.Length; i++)
      {
        var dx = wksPointArray[i].X - centerX;
        var dy = wksPointArray[i].Y - centerY;
        wksPointArray[i].X = dx * cosine - dy * sine + centerX;
        wksPointArray[i].Y = dx * sine + dy * cosine + centerY;
      }

      var ringClass = new RingClass();
      ringClass.AddWKSPoints(wksPointArray.Length, ref wksPointArray[0]);
      return ringClass;
    }

    /// <summary>
    /// Returns null for an empty baseline extent. The default envelope size is 4 × max(height,
    /// width) / featureCount. For example, a 1000 × 500 extent with 100 features gives 4 × max(5,
    /// 10) = 40. A zero result, as from a degenerate extent, falls back to 0.04.
    /// </summary>
    private QuadTreeEx BuildQuadTree()
    {
      var geoDataset = (IGeoDataset)_baselineFeatureClass;

      var extent = geoDataset.Extent;
      if (extent.IsEmpty)
        return null;

      if (_isBaselineAnotherSR)
        extent.Project(OutputSpatialReference);

      // RowCount(null) counts every row in the class, even when only selected features are indexed
      // below.
      var featureCount = ((ITable)_baselineFeatureClass).RowCount(null);
      _defaultEnvelopeSize = 4 * Math.Max(extent.Height / featureCount, extent.Width / featureCount);
      if (_defaultEnvelopeSize == 0) _defaultEnvelopeSize = 0.04;

      double minX, minY, maxX, maxY;
      extent.QueryCoords(out minX, out minY, out maxX, out maxY);

      var featuresQuad = new List<RectangleRecord>();
      IEnvelope envelope = new EnvelopeClass();
      var hasSelection = LayerGDB.HasSelection(BaselineLayer);

      // Skips empty shapes and envelopes that become empty after projection. Each record keeps the
      // feature OID as Ordinal so that GetBaselineGeometry can fetch the shape later.
      foreach (var feature in LayerGDB.GetFeatures(BaselineLayer, null, hasSelection, true))
      {
        var shape = feature.Shape;
        if (GeometryCF.IsNullOrEmpty(shape))
          continue;
        shape.QueryEnvelope(envelope);

        if (_isBaselineAnotherSR)
          envelope.Project(OutputSpatialReference);

        if (!envelope.IsEmpty)
        {
          featuresQuad.Add(new RectangleRecord { Bounds4 = GeometryHelper.EnvelopeToRectangle(envelope), Ordinal = feature.OID });
        }
      }

      extent.PutCoords(minX, minY, maxX, maxY);
      // The tree covers the baseline extent and uses the XY tolerance of the baseline dataset's
      // spatial reference, not the output one.
      var tree = new QuadTreeEx(GeometryHelper.EnvelopeToRectangle(extent), ((ISpatialReferenceTolerance)geoDataset.SpatialReference).XYTolerance);

      for (var i = 0; i < featuresQuad.Count; i++)
        tree.Insert(featuresQuad[i]);

      return tree;
    }

    /// <summary>
    /// Override this method if you want something else than simply returning the exterior ring of polygons.
    /// </summary>
    protected virtual IGeometry GetExteriorRing(IGeometry geometry)
    {
      // Returns only the first exterior ring. GetTargetPolyline uses it as the source boundary in
      // its overlap test.
      var enumGeometry = (IEnumGeometry)((IPolygon4)geometry).ExteriorRingBag;
      enumGeometry.Reset();
      return enumGeometry.Next();
    }

    /// <summary>
    /// For each exterior ring, finds a target baseline segment and compares it with every segment
    /// of the ring, trying both directions of each. The angle with the smallest difference is kept
    /// across all rings. The result is the target angle minus the source angle, or 0 when no target
    /// is found. For example, target 0.3 against source 3.5 gives a reversed source of 0.358, a
    /// difference of 0.058 and an angle of −0.058.
    /// </summary>
    private double CalculateRotationAngle(QuadTreeEx tree, IGeometry geometry)
    {
      if (GeometryCF.IsNullOrEmpty(geometry))
        return 0;

      var exteriorRings = (IEnumGeometry)((IPolygon4)geometry).ExteriorRingBag;
      exteriorRings.Reset();

      var minDifference = double.MaxValue;
      double angle = 0;

      IGeometry ring;
      while ((ring = exteriorRings.Next()) != null)
      {
        // GetTargetPolyline may overwrite this point's X and Y with the source coordinates
        // recorded for the chosen candidate.
        var sourcePoint = new VpPoint { Geometry = ring };

        VpPoint targetPoint;
        int targetSegment;
        double distance;
        bool targetContactsWithSource;
        var targetPolyline = GetTargetPolyline(tree, geometry, sourcePoint,
          out targetPoint, out targetSegment, out distance, out targetContactsWithSource);

        if (targetPolyline == null)
          continue;

        // Without contact, a nearest point that falls on the target's first from-point or last
        // to-point means the ring lies beyond an end of the baseline. Such rings are skipped when
        // MaxDistance is null. Otherwise FindNearestVertex refines the match from every vertex of
        // the geometry. A single-segment target passes both checks.
        if (!targetContactsWithSource)
        {
          var nearestPoint = new PointClass
          {
            X = targetPoint.X,
            Y = targetPoint.Y,
            SpatialReference = targetPolyline.SpatialReference
          };

          if (targetSegment == 0)
          {
            var fromPoint = new PointClass();
            ((IPolyline)targetPolyline).QueryFromPoint(fromPoint);

            if (((IRelationalOperator)nearestPoint).Equals((IGeometry)fromPoint))
            {
              if (!MaxDistance.HasValue)
                continue;

              this.FindNearestVertex(geometry as IPointCollection, (ICurve)targetPolyline, sourcePoint, targetPoint, ref distance);
            }
          }

          if (targetSegment == ((ISegmentCollection)targetPolyline).SegmentCount - 1)
          {
            var toPoint = new PointClass();
            ((IPolyline)targetPolyline).QueryToPoint(toPoint);

            if (((IRelationalOperator)nearestPoint).Equals((IGeometry)toPoint))
            {
              if (!MaxDistance.HasValue)
                continue;

              this.FindNearestVertex(geometry as IPointCollection, (ICurve)targetPolyline, sourcePoint, targetPoint, ref distance);
            }
          }
        }

        var targetAngle = AngleCalculator.QueryAngleInRadians(targetPolyline, targetSegment);
        // Angles are treated as lying in [0, 2π). The reverse direction is found by subtracting π
        // from angles at or above π and adding π to the rest.
        var reversedTargetAngle = targetAngle >= Math.PI ? targetAngle - Math.PI : targetAngle + Math.PI;

        var segmentCount = ((ISegmentCollection)ring).SegmentCount;
        for (var i = 0; i < segmentCount; i++)
        {
          var sourceAngle = AngleCalculator.QueryAngleInRadians(ring, i);
          var reversedSourceAngle = sourceAngle >= Math.PI ? sourceAngle - Math.PI : sourceAngle + Math.PI;

          UpdateBestAngle(ref minDifference, ref angle, targetAngle, sourceAngle);
          UpdateBestAngle(ref minDifference, ref angle, reversedTargetAngle, sourceAngle);
          UpdateBestAngle(ref minDifference, ref angle, targetAngle, reversedSourceAngle);
          UpdateBestAngle(ref minDifference, ref angle, reversedTargetAngle, reversedSourceAngle);
        }
      }

      return angle;
    }

    #region Target polyline selection methods

    /// <summary>
    /// Finds the baseline geometry nearest to the given polygon.
    /// </summary>
    /// <param name="tree">The spatial index of the baseline features.</param>
    /// <param name="geometry">The polygon of the input source feature.</param>
    /// <param name="sourcePoint">The point on the source geometry that is measured from.</param>
    /// <returns>The nearest baseline geometry, or null if none qualifies.</returns>
    protected IGeometry GetTargetPolyline(QuadTreeEx tree, IGeometry geometry, VpPoint sourcePoint,
      out VpPoint targetPoint, out int targetSegment, out double distance, out bool targetContactsWithSource)
    {
      #region Initial setup

      // These reset values are what callers see on an early null return: segment −1 and distance
      // 0.
      targetPoint = null;
      targetSegment = -1;
      distance = 0;
      targetContactsWithSource = false;

      var currentOid = -1;
      // Point and multipoint inputs are measured point-to-polyline. All other inputs use the
      // nearest-segment distance.
      var isPointInput = geometry.GeometryType == esriGeometryType.esriGeometryPoint || geometry.GeometryType == esriGeometryType.esriGeometryMultipoint;
      var enumExterior = GetExteriorRing(geometry);
      const double envelopeExpansionRatio = 1.2;
      double xch = 0;
      double ych = 0;

      // Starts from an envelope built from the geometry and _defaultEnvelopeSize, then made
      // square.
      var searchEnvelope = EnvelopeHelpers.WithDefaultSize(geometry, _defaultEnvelopeSize);
      EnvelopeHelpers.SquareEnvelope(searchEnvelope);

      List<RectangleRecord> candidates;
      // With a non-negative MaxDistance, the search uses the squared source envelope widened by
      // MaxDistance once, and returns null when nothing is found. Otherwise the envelope grows by
      // a factor of 1.2 on each pass until the tree returns a candidate: a side of 40 becomes 48,
      // then 57.6.
      while (true)
      {
        if (MaxDistance != null && MaxDistance >= 0)
        {
          var maxDistance = MaxDistance.Value;
          searchEnvelope = geometry.Envelope;
          EnvelopeHelpers.SquareEnvelope(searchEnvelope);
          searchEnvelope.Expand(maxDistance, maxDistance, false);
        }
        else
        {
          searchEnvelope.Expand(envelopeExpansionRatio, envelopeExpansionRatio, true);
        }

        candidates = tree.Query(GeometryHelper.EnvelopeToRectangle(searchEnvelope));

        if (MaxDistance != null && MaxDistance >= 0)
        {
          if (candidates.Count == 0)
            return null;
        }

        if (candidates.Count > 0)
          break;
      }

      #endregion Initial setup

      // distance now starts at MaxValue so that the first measured candidate always wins.
      distance = double.MaxValue;
      var checkedOids = new HashSet<int>();

      var relationalOperator = (IRelationalOperator2)geometry;

      var partIndex = -1;
      var segmentIndex = -1;
      for (var i = 0; i < candidates.Count; i++)
      {
        var candidate = candidates[i];
        var candidateGeometry = this.GetBaselineGeometry(candidate.Ordinal);
        var touches = false;
        var disjoint = true;
        // An exception from Touches or Disjoint is swallowed. This leaves touches false and
        // disjoint true, so the candidate is treated as not in contact.
        try
        {
          touches = relationalOperator.Touches(candidateGeometry);
        }
        catch
        {
        }

        if (!touches)
        {
          try
          {
            disjoint = relationalOperator.Disjoint(candidateGeometry);
          }
          catch
          {
          }
        }

        // On contact, a polyline is built from the first exterior ring's points. If it overlaps
        // the candidate, null is returned and no alignment is made. Otherwise the distance becomes
        // 0 for touching or −1 for crossing. Area geometries then take the candidate segment
        // nearest the centroid, and the break skips the remaining candidates.
        if (touches || !disjoint)
        {
          var source = enumExterior as IPointCollection4;
          if (source == null)
            return null;

          var points = new IPoint[source.PointCount];
          for (var j = 0; j < points.Length; j++)
            points[j] = new PointClass();

          _geometryBridge.QueryPoints(source, 0, ref points);

          var boundary = new PolylineClass { SpatialReference = geometry.SpatialReference };
          _geometryBridge.AddPoints((IPointCollection4)boundary, ref points);

          if (((IRelationalOperator2)boundary).Overlaps(candidateGeometry))
            return null;

          targetContactsWithSource = true;
          distance = touches ? 0 : -1;
          currentOid = candidate.Ordinal;

          if (!(geometry is IArea))
            return candidateGeometry;

          targetSegment = this.FindSegmentNearestToCentroid(geometry, (IPolyline)candidateGeometry);

          if (targetSegment < 0)
            return null;

          break;
        }

        if (!checkedOids.Contains(candidate.Ordinal))
          checkedOids.Add(candidate.Ordinal);

        // partIndex and segmentIndex are updated by reference for each candidate. They are copied
        // to targetSegment only when this candidate is the closest so far.
        var candidatePoint = _distanceCalculator.ToVpPoint(candidateGeometry, false);
        var candidateDistance = isPointInput
          ? sourcePoint.DistanceToPolyline(_distanceCalculator, (global::IxdaVan.Polyline)(object)candidatePoint)
          : _distanceCalculator.NearestSegmentDistance(sourcePoint, candidatePoint, ref partIndex, ref segmentIndex);

        if (distance > candidateDistance)
        {
          distance = candidateDistance;
          targetSegment = segmentIndex;
          currentOid = candidate.Ordinal;
          targetPoint = candidatePoint;
          xch = sourcePoint.X;
          ych = sourcePoint.Y;
        }
      }

      // A second query widens the squared source envelope by the best distance found. For example,
      // a best distance of 15 widens each side by 15. This catches closer candidates that were
      // outside the first hit rectangle, and OIDs already measured are skipped.
      var expansion = distance;

      searchEnvelope = geometry.Envelope;
      EnvelopeHelpers.SquareEnvelope(searchEnvelope);
      searchEnvelope.Expand(expansion, expansion, false);

      candidates = tree.Query(GeometryHelper.EnvelopeToRectangle(searchEnvelope));

      for (var i = 0; i < candidates.Count; i++)
      {
        var candidate = candidates[i];
        if (checkedOids.Contains(candidate.Ordinal))
          continue;

        var candidateGeometry = this.GetBaselineGeometry(candidate.Ordinal);
        var candidatePoint = _distanceCalculator.ToVpPoint(candidateGeometry, false);
        var candidateDistance = isPointInput
          ? sourcePoint.DistanceToPolyline(_distanceCalculator, (global::IxdaVan.Polyline)(object)candidatePoint)
          : _distanceCalculator.NearestSegmentDistance(sourcePoint, candidatePoint, ref partIndex, ref segmentIndex);

        if (distance > candidateDistance)
        {
          distance = candidateDistance;
          targetSegment = segmentIndex;
          currentOid = candidate.Ordinal;
          targetPoint = candidatePoint;
          xch = sourcePoint.X;
          ych = sourcePoint.Y;
        }
      }

      // Returns null when no candidate was ever chosen. Results beyond a non-negative MaxDistance
      // are also dropped, while the contact distances 0 and −1 always pass.
      if (currentOid < 0)
        return null;

      if (MaxDistance != null)
      {
        if (MaxDistance >= 0 && distance > MaxDistance.Value)
          return null;
      }

      var targetGeometry = this.GetBaselineGeometry(currentOid);

      // Restores sourcePoint to the X and Y it had when the winning candidate was measured.
      sourcePoint.X = xch;
      sourcePoint.Y = ych;

      return targetGeometry;
    }

    /// <summary>
    /// Projects each vertex onto the curve with its tangents extended. Any distance below the
    /// incoming one replaces it, moving source to the vertex and target to the projected point. If
    /// vertices lie on both sides of the curve, distance becomes −1, which marks a crossing.
    /// </summary>
    private void FindNearestVertex(IPointCollection vertexCollection, ICurve curve,
      VpPoint source, VpPoint target, ref double distance)
    {
      if (vertexCollection == null)
        return;

      var curvePoint = new PointClass();
      double distanceAlongCurve = 0;
      double distanceFromCurve = 0;
      var hasRightSide = false;
      var hasLeftSide = false;

      for (var i = 0; i < vertexCollection.PointCount; i++)
      {
        var vertex = vertexCollection.get_Point(i);
        var rightSide = false;

        curve.QueryPointAndDistance(esriSegmentExtension.esriExtendTangents, vertex,
          false, curvePoint, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);

        if (!hasRightSide)
          hasRightSide = rightSide;

        if (!hasLeftSide)
          hasLeftSide = !rightSide;

        if (distanceFromCurve >= distance) continue;
        distance = distanceFromCurve;

        source.X = vertex.X;
        source.Y = vertex.Y;

        target.X = curvePoint.X;
        target.Y = curvePoint.Y;
      }

      if (hasLeftSide && hasRightSide)
        distance = -1;
    }

    /// <summary>
    /// Projects the centroid onto the polyline without extension, then walks the cumulative segment
    /// lengths until they reach that distance along the curve. For example, segments of 10, 5 and
    /// 20 with a distance of 12 return 1. The method returns −1 if the total length stays short of
    /// the distance.
    /// </summary>
    private int FindSegmentNearestToCentroid(IGeometry geometry, IPolyline polyline)
    {
      var nearestPoint = new PointClass();
      double distanceAlongCurve = 0;
      double distanceFromCurve = 0;
      var rightSide = false;

      polyline.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, ((IArea)geometry).Centroid,
        false, nearestPoint, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);

      var segments = (ISegmentCollection)polyline;
      var segmentCount = segments.SegmentCount;
      var length = 0.0;

      for (var i = 0; i < segmentCount; i++)
      {
        length += segments.get_Segment(i).Length;
        if (length >= distanceAlongCurve)
          return i;
      }

      return -1;
    }

    /// <summary>
    /// Only a strictly smaller difference replaces the current best, so on ties the earlier pair
    /// wins.
    /// </summary>
    private static void UpdateBestAngle(ref double minDifference, ref double angle, double targetAngle, double sourceAngle)
    {
      var difference = Math.Abs(sourceAngle - targetAngle);
      if (difference < minDifference)
      {
        minDifference = difference;
        angle = targetAngle - sourceAngle;
      }
    }

    /// <summary>
    /// Fetches the feature by OID on first use and projects its shape in place when the baseline
    /// reference differs. Later calls return the same cached object.
    /// </summary>
    private IGeometry GetBaselineGeometry(int oid)
    {
      if (!_baselineGeometries.ContainsKey(oid))
      {
        var shape = _baselineFeatureClass.GetFeature(oid).Shape;
        if (_isBaselineAnotherSR)
          shape.Project(OutputSpatialReference);

        _baselineGeometries[oid] = shape;
      }

      return _baselineGeometries[oid];
    }

    #endregion Target polyline selection methods

    /// <summary>
    /// The empty-name check reuses the message key of the null-name check but raises a different
    /// exception type.
    /// </summary>
    private void ValidateParameters()
    {
      if (InputFeatureLayer == null)
        throw new RequiredParameterNullException(StringLookup.Decrypt("", 61089));

      if (BaselineLayer == null)
        throw new RequiredParameterNullException(StringLookup.Decrypt("", 61681));

      if (OutputStorage == null)
        throw new RequiredParameterNullException(StringLookup.Decrypt("", 63314));

      if (OutputFeatureClassName == null)
        throw new RequiredParameterNullException(StringLookup.Decrypt("", 60296));

      if (OutputFeatureClassName.Length == 0)
        throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 60296));
    }

    /// <summary>
    /// Densifies curves and simplifies a clone, so the caller's geometry stays unchanged.
    /// </summary>
    protected IGeometry Densify(IGeometry inputGeometry)
    {
      var clone = (IGeometry)((IClone)inputGeometry).Clone();
      ShapeReader.DensifyCurves(clone);
      GeometryCF.Simplify(clone);
      return clone;
    }

    #endregion Protected methods
  }
}
