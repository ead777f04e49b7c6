/*
 * Simplifies polygon features from a source table and writes them to an output table, with a
 * per-row operator chosen by the Algorithm setting. In the default error-handling mode each
 * polygon is generalized by the tolerance. A row rejected by the small-part test is not written,
 * and an interior point of it goes to the point feature class through a buffered insert cursor. In
 * the Simplify mode each polygon is rebuilt from the simplified line features listed for its OID
 * in PolygonLines, by chaining their segments end to end into closed rings, and the smallest and
 * largest tolerance of those lines is kept per polygon. Output OIDs are mapped to source OIDs as
 * rows are written, so the overlap predicate can compare output shapes with source shapes and
 * DoFinish can key the tolerances by output OID. The operator copies the converter's settings in
 * its constructor, so they must be set before the operator is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;

namespace SoldeVik.Common.Converters
{
    public class PolygonSimplifyConverter : FeatureRestructurer
    {
        private SimplificationAlgorithm _algorithm;
        private double _minArea;

        private IFeatureClass _pointFeatureClass;
        private IList<int> _pointFieldMapping;
        private IFeatureClass _simplifiedLineFeatureClass;
        /// <summary>
        /// Indexed by source polygon OID. Each entry lists line feature OIDs in
        /// SimplifiedLineFeatureClass, which are used through Math.Abs when fetching shapes and as
        /// they stand when indexing the tolerance arrays.
        /// </summary>
        private List<int>[] _polygonLines;

        private double[] _pointX;
        private double[] _pointY;

        /// <summary>
        /// Indexed by line OID, the same values that PolygonLines holds. They are read only in the
        /// Simplify mode, and only when both arrays are set.
        /// </summary>
        private double[] _minToleranceValues;
        private double[] _maxToleranceValues;

        public PolygonSimplifyConverter(
            IAttributeTable attributeTable, bool useSelection, IQueryFilter filter = null)
            : base(attributeTable, useSelection, filter) { }

        public SimplificationAlgorithm Algorithm { get { return _algorithm; } set { _algorithm = value; } }

        public double MinArea { get { return _minArea; } set { _minArea = value; } }

        public IFeatureClass PointFeatureClass { get { return _pointFeatureClass; } set { _pointFeatureClass = value; } }

        public IList<int> PointFieldMapping { get { return _pointFieldMapping; } set { _pointFieldMapping = value; } }

        public IFeatureClass SimplifiedLineFeatureClass
        {
            get { return _simplifiedLineFeatureClass; }
            set { _simplifiedLineFeatureClass = value; }
        }

        public List<int>[] PolygonLines { get { return _polygonLines; } set { _polygonLines = value; } }

        public double[] PointX
        {
            get { return _pointX; }
            set { _pointX = value; }
        }

        public double[] PointY
        {
            get { return _pointY; }
            set { _pointY = value; }
        }

        /// <summary>
        /// RemoveBends gets the bend subclass, while KeepBends and any other value get the
        /// point-remove operator.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            switch (Algorithm)
            {
                case SimplificationAlgorithm.KeepBends:
                    return new PolygonPointRemoveSimplifyConverterOper(this);
                case SimplificationAlgorithm.RemoveBends:
                    return new PolygonBendSimplifyConverterOper(this);
                default:
                    return new PolygonPointRemoveSimplifyConverterOper(this);
            }
        }

        public double[] MinToleranceValues { get { return _minToleranceValues; } set { _minToleranceValues = value; } }

        public double[] MaxToleranceValues { get { return _maxToleranceValues; } set { _maxToleranceValues = value; } }

        public class PolygonPointRemoveSimplifyConverterOper : FeatureRestructurerOper
        {
            private IFeatureClass _destFeatureClass;
            /// <summary>
            /// The cursor and the feature buffer exist only when a point feature class was given,
            /// and the one buffer is reused for every inserted point.
            /// </summary>
            private IFeatureCursor _pointFeatureCursor;
            private IFeatureBuffer _pointFeatureBuffer;

            /// <summary>
            /// Counts inserted points so the buffered cursor is flushed after every 1000 of them.
            /// </summary>
            private int _insertedPointCounter;
            /// <summary>
            /// The lowest index at or after the last start of an unused curve in the current
            /// rebuild, or -1 once none is left. It picks where the next ring starts.
            /// </summary>
            private int _nextCurveIndex;
            protected HandlingTopologicalErrors _handlingErrors;
            protected double _tolerance;

            private IFeatureClass _resultFeatureClass;

            private double _minArea;

            private List<int>[] _polygonLines;

            public double[] _pointX;
            public double[] _pointY;
            private IFeatureClass _simplifiedLineFeatureClass;
            /// <summary>
            /// Maps the OID set by the base post-processing for each written row to the source row
            /// OID. It is filled in PostprocessRow and read by TestGeometryFunction and DoFinish.
            /// </summary>
            private Dictionary<int, int> pair = new Dictionary<int, int>();
            private PolygonSimplifyConverter converter2;
            /// <summary>
            /// Indexed by source polygon OID. These are allocated only in the Simplify mode, with
            /// the length of PolygonLines, so every processed source OID must be below that length.
            /// </summary>
            private double[] minTolerance;
            private double[] maxTolerance;

            public PolygonPointRemoveSimplifyConverterOper(PolygonSimplifyConverter converter) : base(converter)
            {
                converter2 = converter;

                _destFeatureClass = converter.PointFeatureClass;

                _tolerance = converter.Tolerance;

                _pointX = converter.PointX;
                _pointY = converter.PointY;
                _simplifiedLineFeatureClass = converter.SimplifiedLineFeatureClass;

                _minArea = converter.MinArea;

                _handlingErrors = converter.HandlingErrors;

                // The direct cast requires the source table to be a feature layer, or it throws.
                // Its feature class supplies the source shapes that the predicate compares
                // against.
                _resultFeatureClass = ((IFeatureLayer)converter.SourceTable).FeatureClass;

                // The error handler checks the output feature class with the same tolerance, using
                // TestGeometryFunction as its pair test.
                _topologyErrorHandler.SourceFeatureClass = converter.OutputTable as IFeatureClass;

                _topologyErrorHandler.FieldName = StringLookup.Decrypt("", 62838);

                _topologyErrorHandler.Tolerance = _tolerance;
                _topologyErrorHandler.Predicate = new OverlapChecker.OverlapPredicate(TestGeometryFunction);

                _topologyErrorHandler.ErrorHandling = _handlingErrors;

                _polygonLines = converter.PolygonLines;

                // In this mode PolygonLines must be set, because its Length is read here.
                if (_handlingErrors == HandlingTopologicalErrors.Simplify)
                {
                    minTolerance = new double[_polygonLines.Length];
                    maxTolerance = new double[_polygonLines.Length];
                }

                if (_destFeatureClass != null)
                {
                    // The insert cursor is opened with buffering, which is why features are
                    // flushed in batches and the cursor is released in DoFinish.
                    _pointFeatureCursor = _destFeatureClass.Insert(true);
                    _pointFeatureBuffer = _destFeatureClass.CreateFeatureBuffer();
                }
            }


            /// <summary>
            /// Compares two output shapes by their output OIDs, looking up their source shapes
            /// through pair, so both OIDs must already be recorded there or the lookup throws. It
            /// returns true on overlap, on a change in disjointness between the output pair and the
            /// source pair, or when both pairs are disjoint and their one-dimensional intersections
            /// differ in length. Otherwise it returns false for differing point counts or
            /// endpoints. If neither applies, it returns true only when the source polygons share
            /// endpoints and have equal length.
            /// </summary>
            private bool TestGeometryFunction(IGeometry geometry1, IGeometry geometry2, int oid1, int oid2)
            {
                bool c = (geometry1 as IRelationalOperator).Overlaps(geometry2);

                if (c)
                {
                    return true;
                }

                var a = (geometry1 as IRelationalOperator).Disjoint(geometry2);
                IGeometry other1 = _resultFeatureClass.GetFeature(pair[oid1]).Shape;
                IGeometry other = _resultFeatureClass.GetFeature(pair[oid2]).Shape;
                var b = (other1 as IRelationalOperator).Disjoint(other);

                if (b != a)
                {
                    return true;
                }

                if (b)
                {
                    var t1 = (geometry1 as ITopologicalOperator).Intersect(geometry2, esriGeometryDimension.esriGeometry1Dimension) as IPolyline;
                    var t2 = (other1 as ITopologicalOperator).Intersect(other, esriGeometryDimension.esriGeometry1Dimension) as IPolyline;

                    if (t2 != null)
                    {
                        if(t1 != null)
                        {
                            if(t1.Length != t2.Length)
                            {
                                return true;
                            }
                        }
                    }
                }

                IPointCollection p1 = geometry1 as IPointCollection;

                if (p1.PointCount != (geometry2 as IPointCollection).PointCount)
                {
                    return false;
                }

                if (!FeatureSimplifier.HasSameEndpoints(p1, (geometry2 as IPointCollection)))
                {
                    return false;
                }

                IPolygon poly1 = other1 as IPolygon;
                IPolygon poly2 = other as IPolygon;

                return FeatureSimplifier.HasSameEndpoints(poly1 as IPointCollection, poly2 as IPointCollection) && poly1.Length == poly2.Length;
            }

            /// <summary>
            /// Returning false leaves the row unwritten. Both branches work on a clone, so the
            /// row's own shape is not changed by the tests.
            /// </summary>
            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
            {
                if (_geometry == null)
                {
                    return false;
                }

                IGeometry oldGeometry = GeometryUtils.Clone<IGeometry>(_geometry);

                if (_handlingErrors == HandlingTopologicalErrors.Simplify)
                {
                    // When the small-part test reports true, the row is not written in this mode,
                    // and no point is inserted.
                    if (FeatureSimplifier.RemoveSmallParts(oldGeometry, _minArea))
                        return false;

                    int oid = row.OID;
                    // The OID indexes PolygonLines directly, so it must be below the array's
                    // length. A row with no line list is skipped.
                    if (_polygonLines == null || _polygonLines[oid] == null)
                    {
                        return false;
                    }

                    _geometry = SimplifyPolylines(oldGeometry, oid);
                }
                else
                {
                    // The default mode generalizes the clone with the full converter tolerance.
                    SimplifyPolyline(oldGeometry, _tolerance, row.OID);

                    if (FeatureSimplifier.RemoveSmallParts(oldGeometry, _minArea))
                    {
                        // The interior point is taken from the unsimplified current geometry, not
                        // from the generalized clone.
                        IPoint point = FeatureSimplifier.GetInteriorPoint(_geometry);

                        if (point != null)
                        {
                            InsertPoint(row, point);
                            _insertedPointCounter += 1;
                            // The flush runs at the 1000th, 2000th and later inserted points, only
                            // when a cursor exists.
                            if (_insertedPointCounter % 1000 == 0 && _pointFeatureCursor != null)
                            {
                                _pointFeatureCursor.Flush();
                            }
                        }
                        return false;

                    }
                    _geometry = oldGeometry;
                }

                WriteShape(_geometry);
                FillAttributes(_rConverter.FieldMapping, row);
                return true;
            }

            /// <summary>
            /// The base call runs first, because the recorded key is _oid as that call leaves it.
            /// </summary>
            protected override void PostprocessRow(IRow row, TrackCancelHelper tracker)
            {
                base.PostprocessRow(row, tracker);
                pair[_oid] = row.OID;
            }
            
            /// <summary>
            /// Takes the smallest MinToleranceValues entry and the largest MaxToleranceValues entry
            /// over the polygon's lines. For example, lines with minimums 0.5 and 0.2 and maximums
            /// 1.0 and 3.0 give 0.2 and 3.0. When the arrays are unset or the list is empty, the
            /// sentinels survive and the converter tolerance is stored instead.
            /// </summary>
            private IPolygon SimplifyPolylines(IGeometry geometry, int oid)
            {
                List<int> polyLinesOIDS = _polygonLines[oid];

                double minToleranceD = double.MaxValue;
                double maxToleranceD = double.MinValue;

                if (this.converter2.MinToleranceValues != null && this.converter2.MaxToleranceValues != null)
                {
                    foreach (int li in polyLinesOIDS)
                    {
                        double ld = converter2.MinToleranceValues[li];
                        if (minToleranceD > ld)
                        {
                            minToleranceD = ld;
                        }
                        double maxTrol = converter2.MaxToleranceValues[li];
                        if (maxToleranceD < maxTrol)
                        {
                            maxToleranceD = maxTrol;
                        }
                    }
                }

                minTolerance[oid] = minToleranceD != double.MaxValue
                    ? minToleranceD
                    : _tolerance;
                maxTolerance[oid] = maxToleranceD != double.MinValue ? maxToleranceD : _tolerance;

                // A polygon built from a single line that is already a polygon is returned as
                // given. Any other case is rebuilt from the line shapes.
                if (polyLinesOIDS.Count == 1)
                {
                    if (geometry.GeometryType == esriGeometryType.esriGeometryPolygon)
                    {
                        return geometry as IPolygon;
                    }
                    
                }
                return SimplifyPolylines(polyLinesOIDS, oid);
            }

            /// <summary>
            /// Gathers every segment of the listed line features in order and indexes them by
            /// endpoint. It then walks from a start point, following unused curves and flipping
            /// them as needed, until it returns to that point. Each ring that closes becomes a
            /// polygon part, and the walk continues from the first unused curve.
            /// </summary>
            private IPolygon SimplifyPolylines(List<int> polylinesOIDS, int oid)
            {
                ISegmentCollection innerRest = new RingClass();
                IGeometryCollection RESTResult = new PolygonClass();

                List<ICurve> curves = new List<ICurve>();

                // The static field is set from the XY tolerance of the processed feature class
                // before any PointWrapper is created here.
                PointWrapper._tolerance =
                    (((IGeoDataset)_featureClass).SpatialReference as ISpatialReferenceTolerance).XYTolerance;

                Dictionary<PointWrapper, List<int>> adjacencies =
                    new Dictionary<PointWrapper, List<int>>(new PointWrapperComparer());

                for (int i = 0; i < polylinesOIDS.Count; i++)
                {
                    int polylineOID = Math.Abs(polylinesOIDS[i]);

                    ISegmentCollection segmentInsides =
                        _simplifiedLineFeatureClass.GetFeature(polylineOID).Shape as ISegmentCollection;

                    for (int j = 0; j < segmentInsides.SegmentCount; j++)
                    {
                        ISegment segment = segmentInsides.get_Segment(j);
                        ICurve curve = segment as ICurve;

                        curves.Add(curve);
                        // FillAdjacencies indexes only the newest curve, so it must run once after
                        // each Add.
                        FillAdjacencies(adjacencies, curves);
                    }
                }

                _nextCurveIndex = 0;

                bool[] used = new bool[curves.Count];
                // The first ring starts at whichever point the dictionary enumerates first.
                var keyEnumerator = adjacencies.Keys.GetEnumerator();
                keyEnumerator.MoveNext();
                PointWrapper p = keyEnumerator.Current;

                do
                {
                    List<int> startAdjacencies = adjacencies[p];
                    // An entry of +k means curve k-1 starts at this point, and -k means it ends
                    // here. For example, curve index 2 is stored as +3 at its FromPoint and -3 at
                    // its ToPoint. A negative entry is reversed so that the curve leads away from
                    // the point.
                    int ci = Math.Abs(startAdjacencies[0]) - 1;
                    used[ci] = true;
                    AdvanceNextCurveIndex(used, ci);
                    ICurve cur = curves[ci];

                    if (startAdjacencies[0] < 0)
                        cur.ReverseOrientation();

                    PointWrapper nextPoint = new PointWrapper(cur.ToPoint);
                    innerRest.AddSegment(cur as ISegment);

                    do
                    {
                        // At the current end point, this takes the first adjacent curve not yet
                        // used, orients it away from the point, and appends it to the ring.
                        IList<int> cis = adjacencies[nextPoint];
                        bool foundedNew = false;

                        for (int i = 0; i < cis.Count; i++)
                        {
                            int ci2 = Math.Abs(cis[i]) - 1;
                            if (!used[ci2])
                            {
                                used[ci2] = true;
                                AdvanceNextCurveIndex(used, ci2);
                                cur = curves[ci2];

                                if (cis[i] < 0)
                                {
                                    cur.ReverseOrientation();
                                }

                                nextPoint = new PointWrapper(cur.ToPoint);
                                innerRest.AddSegment(cur as ISegment);

                                foundedNew = true;
                                break;
                            }
                        }

                        // When no unused curve touches the end point, the ring's first curve is
                        // marked unused again.
                        if (!foundedNew)
                        {
                            used[ci] = false;
                        }
                    } while (nextPoint != p);

                    // Only a closed ring is added as a polygon part, and a fresh ring is then
                    // started. An open ring stays and keeps collecting segments.
                    if (((ICurve)innerRest).IsClosed)
                    {
                        RESTResult.AddGeometry(innerRest as IGeometry);
                        innerRest = new RingClass();
                    }
                } while (_nextCurveIndex >= 0 && GetCorrectCurve(curves, out p));

                return RESTResult as IPolygon;
            }

            /// <summary>
            /// The cursor moves only when the curve just used is the one it points at. It scans
            /// forward to the first unused index. For example, with used = [T,T,F,T] and index 1
            /// just used, it moves to 2, and with no unused index after it, it becomes -1.
            /// </summary>
            private void AdvanceNextCurveIndex(bool[] used, int index)
            {
                if (_nextCurveIndex != index)
                {
                    return;
                }

                for (int i = index + 1; i < used.Length; i++)
                {
                    if (!used[i])
                    {
                        _nextCurveIndex = i;
                        return;
                    }
                }

                _nextCurveIndex = -1;
            }

            /// <summary>
            /// The next start point is the FromPoint of the curve at the cursor, which the caller
            /// has already checked is not -1.
            /// </summary>
            private bool GetCorrectCurve(List<ICurve> curves, out PointWrapper p)
            {
                p = new PointWrapper(curves[_nextCurveIndex].FromPoint);

                return true;
            }

            private void FillAdjacencies(Dictionary<PointWrapper, List<int>> adjacencies, List<ICurve> curves)
            {
                int i = curves.Count - 1;
                ICurve curve = curves[i];
                AddPointAdjacency(adjacencies, i + 1, curve.FromPoint);
                AddPointAdjacency(adjacencies, -(i + 1), curve.ToPoint);
            }

            /// <summary>
            /// The first sighting of a point creates its list, and any later match appends to it,
            /// so a shared vertex collects the entries of every curve that touches it.
            /// </summary>
            private void AddPointAdjacency(Dictionary<PointWrapper, List<int>> adjacencies, int ci, IPoint c)
            {
                PointWrapper p = new PointWrapper(c);
                if (adjacencies.ContainsKey(p))
                {
                    adjacencies[p].Add(ci);
                }
                else
                {
                    IList<int> addin = new List<int>();
                    adjacencies[p] = addin as List<int>;
                    addin.Add(ci);
                }
            }

            /// <summary>
            /// Halves the tolerance and generalizes a fresh clone until the result keeps more than
            /// two points. For example, a tolerance of 8 is tried as 4, then 2, then 1. Geometry
            /// with two or fewer points is returned unchanged.
            /// </summary>
            private IGeometry SimplifyPolyline(IGeometry geometry, int oid)
            {
                int pointsToSimplify = (geometry as IPointCollection).PointCount;

                if (pointsToSimplify <= 2)
                {
                    return geometry;
                }

                double tolerance = _tolerance;

                while (true)
                {
                    tolerance /= 2;

                    IGeometry oldGeometry = GeometryUtils.Clone<IGeometry>(geometry);
                    SimplifyPolyline(oldGeometry, tolerance, oid);

                    if ((oldGeometry as IPointCollection).PointCount > 2)
                    {
                        return oldGeometry;
                    }
                }
            }

            /// <summary>
            /// Works in place on the given geometry. Clearing IsKnownSimple makes
            /// TrySimplifyGeometry treat the generalized shape as possibly not simple. Generalize
            /// runs only when more than two points exist.
            /// </summary>
            public virtual void SimplifyPolyline(IGeometry geometry, double tolerance, int oid)
            {
                ITopologicalOperator2 topo = geometry as ITopologicalOperator2;

                if (topo == null)
                {
                    return;
                }

                topo.IsKnownSimple = false;

                IPolycurve polyCurve = geometry as IPolycurve;
                IPointCollection pointCollection = geometry as IPointCollection;

                if (polyCurve == null || pointCollection == null)
                {
                    return;
                }

                if (pointCollection.PointCount > 2)
                {
                    polyCurve.Generalize(tolerance);

                    TrySimplifyGeometry(topo);
                }
            }

            /// <summary>
            /// Rebuilds the tolerance arrays indexed by output OID from the ones indexed by source
            /// OID. They are one element longer than the polygon count so that an output OID equal
            /// to that count still fits.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                base.DoFinish(tracker);

                if (_handlingErrors == HandlingTopologicalErrors.Simplify)
                {
                    double[] minto = new double[minTolerance.Length + 1];
                    double[] maxto = new double[maxTolerance.Length + 1];

                    foreach (KeyValuePair<int,int> p in pair)
                    {
                        minto[p.Key] = minTolerance[p.Value];
                        maxto[p.Key] = maxTolerance[p.Value];
                    }

                    _topologyErrorHandler.WriteCoordinates(minto, maxto);
                }

                // Releasing the buffered insert cursor ends its use by this operator.
                if (_pointFeatureCursor != null)
                {
                    Marshal.ReleaseComObject(_pointFeatureCursor);
                }
            }

            /// <summary>
            /// Nothing is inserted when no point feature class was given. Exceptions from setting
            /// the shape or copying the mapped fields are caught, and the insert runs either way.
            /// </summary>
            private void InsertPoint(IRow nextRow, IPoint point)
            {
                if (_pointFeatureBuffer == null)

                    return;

                try
                {
                    _pointFeatureBuffer.Shape = point;

                    RowBufferExtensions.CopyFieldValues(_pointFeatureBuffer, converter2.PointFieldMapping, nextRow);
                }
                catch (Exception)
                {
                }

                _pointFeatureCursor.InsertFeature(_pointFeatureBuffer);
            }
        }

        /// <summary>
        /// Differs from its base only in the per-geometry simplify step.
        /// </summary>
        public class PolygonBendSimplifyConverterOper : PolygonPointRemoveSimplifyConverterOper
        {
            public PolygonBendSimplifyConverterOper(PolygonSimplifyConverter psc) : base(psc) { }

            /// <summary>
            /// Only constructs a PathSimplifier for the geometry and tolerance. The base Generalize
            /// and TrySimplifyGeometry steps are not run here.
            /// </summary>
            public override void SimplifyPolyline(IGeometry geometry, double tolerance, int oid)
            {
                PathSimplifier prs = new PathSimplifier(geometry, tolerance);
            }
        }
    }
}
