/*
 * Finds sliver parts of the input polygons and, depending on SliverModification, drops them, keeps
 * them as separate output rows, or merges each into a neighbouring part. Each polygon is split
 * into connected components, and SliverFilter marks a component as a sliver when its area stays
 * under MaxArea and its shape factor lies in [ShapeFactorMin, ShapeFactorMax]. For the merge
 * modes, PrepareExecution first runs FindSlivers over all rows, then FindParents, which uses a
 * spatial index and GetParentInfo to pick one receiving feature per sliver. SliverOperator
 * receives the resulting parent-to-slivers map and writes each remaining part as its own row,
 * uniting assigned slivers into their parent's non-sliver part; ERASE drops slivers and NONE
 * writes them on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Properties;
using SoldeVik.IxdaVan.Core.Enums;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace SoldeVik.Common.Converters {
    public sealed class EliminateSliversConverter : Multipart2SinglepartConverter {
        /// <summary>
        /// Running count of Intersect calls in GetParentInfo; the memory check runs only when this
        /// count lands exactly on a multiple of 250.
        /// </summary>
        private int _Add_isAreaLess;

        /// <summary>
        /// Maps each ShapeFactorType to the calculator that SliverFilter uses; Verifier indexes it
        /// with ShapeFactor, so a type missing here throws KeyNotFoundException on first Verifier
        /// use.
        /// </summary>
        private readonly Dictionary<ShapeFactorType, ShapeFactorCalculator> _computeShapeFactors;
        /// <summary>
        /// Created on first use from the CLSID of GeoDatabaseHelperClass; it fetches features by
        /// lists of OIDs.
        /// </summary>
        private readonly Lazy<IGeoDatabaseBridge2> _geoDatabaseBridge2;
        /// <summary>
        /// Parent feature OID → sliver parts (owner OID, component index) to be united into that
        /// parent; stays empty for ERASE and NONE.
        /// </summary>
        private Dictionary<int, IEnumerable<SliverPart>> _parentsWithSlivers;
        private TrackCancelHelper _tracker;
        private SliverFilter _verifier;

        public EliminateSliversConverter(IAttributeTable table, bool useSelection) : base(table, useSelection, null) {
            _computeShapeFactors = new Dictionary<ShapeFactorType, ShapeFactorCalculator> {
                {ShapeFactorType.AREAERROR, new PowerShapeCalculator()},
                {ShapeFactorType.COMPACTNESS, new PolsbyPopperCalculator()}
            };
            _geoDatabaseBridge2 = new Lazy<IGeoDatabaseBridge2>(
                () =>
                    (IGeoDatabaseBridge2)
                        Activator.CreateInstance(Type.GetTypeFromCLSID(typeof (GeoDatabaseHelperClass).GUID)));
            _parentsWithSlivers = new Dictionary<int, IEnumerable<SliverPart>>();
            base.Creator.Recycling = true;
        }

        public double MaxArea { get; set; }
        public ShapeFactorType ShapeFactor { get; set; }
        public double ShapeFactorMin { get; set; }
        public double ShapeFactorMax { get; set; }
        public SliverModificationType SliverModification { get; set; }
        public string OriginFieldName { get; set; }

        /// <summary>
        /// Built once, on first access, from the properties as they are then, so later changes to
        /// MaxArea, ShapeFactor or the limits do not reach the cached filter.
        /// </summary>
        private SliverFilter Verifier => _verifier ?? (_verifier = new SliverFilter {
                                                                MaxArea = this.MaxArea,
                                                                ComputeShapeFactor = _computeShapeFactors[ShapeFactor],
                                                                ShapeFactorMin = ShapeFactorMin,
                                                                ShapeFactorMax = ShapeFactorMax
                                                            });

        /// <summary>
        /// The operator gets the dictionary that is current at this call, so the assignments from
        /// FindParents reach it only if PrepareExecution has already replaced _parentsWithSlivers.
        /// </summary>
        protected override global::IxdaVan.AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor) {
            return new SliverOperator(this, _parentsWithSlivers, Verifier, _tracker);
        }

        protected override void PrepareExecution(TrackCancelHelper tracker) {
            base.PrepareExecution(tracker);

            // Kept for MakeOperator, which passes it on to SliverOperator.
            _tracker = tracker;

            // Only the merge modes need to know which feature receives each sliver, so ERASE and
            // NONE skip the two extra passes over the data.
            if (SliverModification == SliverModificationType.ERASE
                || SliverModification == SliverModificationType.NONE) return;

            var slivers = FindSlivers(tracker, out var sliversWithgidsWithoutCandidates);

            _parentsWithSlivers = FindParents(tracker, slivers, sliversWithgidsWithoutCandidates);
        }

        /// <summary>
        /// Chooses the feature that will absorb each sliver part and returns parent OID → list of
        /// SliverPart (owner OID, component index). Candidate parents are limited to features that
        /// have a non-sliver part and are found through a spatial index; GetParentInfo ranks the
        /// parts of each intersecting candidate. A sliver that meets no indexed feature, or for
        /// which GetParentInfo finds nothing, is left out and is later written as its own row.
        /// </summary>
        private Dictionary<int, IEnumerable<SliverPart>> FindParents(TrackCancelHelper tracker,
                                                                     IDictionary<int, IEnumerable<int>>
                                                                         slivers,
                                                                     IList<int> sliversWithgidsWithoutCandidates) {
            var parentsWithSlivers = new Dictionary<int, IEnumerable<SliverPart>>();

            if (SliverModification == SliverModificationType.ERASE) return parentsWithSlivers;

            if (SliverModification == SliverModificationType.NONE) return parentsWithSlivers;

            // With no feature owning a non-sliver part there is nothing to index, and with no
            // slivers there is nothing to assign; either way the result is empty.
            if (!sliversWithgidsWithoutCandidates.Any()) return parentsWithSlivers;

            if (!slivers.Any()) return parentsWithSlivers;

            var inputFeatureClass = (IFeatureClass) ((global::IxdaVan.AttributeTableProcessor) this).Table;

            var featureIndex = default(FeatureIndexClass);

            var sliverIDsWithoutCandidates = default(IFeatureCursor);

            var parents = default(IFeatureCursor);

            {
                var sliverIDs = sliversWithgidsWithoutCandidates.ToArray();

                sliverIDsWithoutCandidates =
                    _geoDatabaseBridge2.Value.GetFeatures(inputFeatureClass, ref sliverIDs,
                                                          true);

                // The index holds only the features in sliversWithgidsWithoutCandidates, that is,
                // those with a non-sliver part, and it must be built before IntersectedFeatures is
                // queried.
                featureIndex = new FeatureIndexClass
                               {
                                   FeatureClass = (IFeatureClass) ((global::IxdaVan.AttributeTableProcessor) this).Table,
                                   FeatureCursor = sliverIDsWithoutCandidates
                               };

                featureIndex.Index(tracker.TrackCancel, null);

                // Features that own slivers are read again so that their sliver geometry can be
                // rebuilt, because FindSlivers stored only the indexes.
                var parentIDsWithSliverentsSlivers =
                    slivers.Keys.ToArray();

                parents =
                    _geoDatabaseBridge2.Value.GetFeatures(inputFeatureClass, ref parentIDsWithSliverentsSlivers,
                                                          true);
            }

            var scratch = -1;

            // Total number of sliver parts, used as the denominator in progress messages.
            var count = slivers.SelectMany(i => i.Value).Count();

            try {
                var parent = default(IFeature);

                while ((parent = parents.NextFeature()) != null) {
                    var parentId = parent.OID;

                    // Recomputed with geometry this time, because FindSlivers asked for null
                    // values in place of the sliver polygons.
                    var polygonWithZeroIoMGids = Verifier.GetGidPolygonWithPossibleZeroIoM(parent.ShapeCopy as IPolygon4);

                    if (polygonWithZeroIoMGids == null) continue;

                    // The parents cursor was built from slivers.Keys, so every feature it returns
                    // has an entry here.
                    foreach (var index in slivers[parentId]) {
                        ReportProgress(tracker, SoldeVik.Common.Properties.Resources.TextResource16,
                                       ++scratch, count);

                        var prevSliverInfo = new SliverPart(parentId, index);

                        var sliverPolygon = polygonWithZeroIoMGids.SliverPolygons[index];

                        object indexes;

                        // Returns the OIDs of indexed features whose extents meet the sliver;
                        // GetParentInfo then runs the exact geometric tests.
                        featureIndex.IntersectedFeatures(sliverPolygon, out indexes);

                        var candidates = indexes as int[];

                        // A sliver with no indexed neighbour gets no parent.
                        if (candidates == null) continue;

                        if (candidates.Length == 0) continue;

                        var sliverFeaturesFromCandidates =
                            _geoDatabaseBridge2.Value.GetFeatures(inputFeatureClass, ref candidates, true);

                        try {
                            var parentInfo = GetParentInfo(prevSliverInfo,
                                                           sliverPolygon, sliverFeaturesFromCandidates);

                            if (parentInfo == null) continue;

                            // Only the OID of the winning part's feature becomes the key; the
                            // part's index is not stored. Example: sliver (3, 2) with winner (7,
                            // -1) adds SliverPart(3, 2) to the list under key 7.
                            var sliversWithGids = !parentsWithSlivers.TryGetValue(parentInfo.GID, out var val)
                                                      ? parentsWithSlivers[parentInfo.GID] = new List<SliverPart>()
                                                      : val;

                            ((IList<SliverPart>) sliversWithGids).Add(prevSliverInfo);
                        } finally {
                            // Each candidate cursor is released as soon as its sliver is done,
                            // instead of waiting for the outer finally.
                            if (sliverFeaturesFromCandidates != null) Marshal.ReleaseComObject(sliverFeaturesFromCandidates);
                        }
                    }

                    ReportProgress(tracker, SoldeVik.Common.Properties.Resources.TextResource16,
                                   ++scratch, count);
                }
            } finally {
                if (parents != null) Marshal.ReleaseComObject(parents);
                if (sliverIDsWithoutCandidates != null) Marshal.ReleaseComObject(sliverIDsWithoutCandidates);
            }

            return parentsWithSlivers;
        }

        /// <summary>
        /// Scans every component of every candidate feature, taking the non-sliver union under key
        /// -1 and each sliver under its index, and keeps the best-scoring one. A part is skipped if
        /// it is the sliver itself, is empty, is disjoint from the sliver or has a smaller area.
        /// MERGE scores a part by its area, and only when it shares a boundary of positive length;
        /// MERGE_BORDER scores by the shared boundary length, or 0. A tie goes to the later part,
        /// because only a strictly smaller score is rejected. Returns null when no part passes.
        /// </summary>
        private SliverPart GetParentInfo(SliverPart prevSliverInfo, IGeometry sliver,
                                                       IFeatureCursor  parent) {
            var candidate = default(SliverPart);

            // Starts below any possible score, so the first part that passes the filters becomes
            // the candidate, even with a score of 0 under MERGE_BORDER.
            var candidateValue = double.MinValue;

            for (var parentFeature = parent.NextFeature(); parentFeature != null; parentFeature = parent.NextFeature()) {
                var parentId = parentFeature.OID;

                var parentPolygons =
                    Verifier.GetGidPolygonWithPossibleZeroIoM(parentFeature.ShapeCopy as IPolygon4);

                if (parentPolygons == null) continue;

                // Copied so the merged non-sliver part can be added under key -1 without changing
                // the PolygonParts dictionary.
                var polygons = new Dictionary<int, IGeometry>(parentPolygons.SliverPolygons);

                if (!GeometryUtils.IsNullOrEmpty(parentPolygons.FeaturePolygons)) {
                    polygons.Add(-1, parentPolygons.FeaturePolygons);
                }

                foreach (var parentPolygon in polygons) {
                    // A sliver is never matched with itself, but other parts of the same feature,
                    // its non-sliver union included, can still win.
                    if (prevSliverInfo.GID == parentId && prevSliverInfo.Index == parentPolygon.Key) continue;

                    var currentParentPolygon = parentPolygon.Value;

                    if (GeometryUtils.IsNullOrEmpty(currentParentPolygon)) continue;

                    if (((IRelationalOperator) currentParentPolygon).Disjoint(sliver)) continue;

                    // A part smaller than the sliver cannot absorb it; e.g. a 4 m² sliver never
                    // goes to a 3 m² neighbour.
                    if (((IArea) currentParentPolygon).Area < ((IArea) sliver).Area) continue;

                    if (!(currentParentPolygon is ITopologicalOperator geometryToTest)) continue;

                    var currentValue = 0.0;

                    // Tries the shared boundary first, then the area overlap, then shared points,
                    // each only when the previous result is empty; a result made only of points is
                    // not an ICurve and so gives no boundary length.
                    var sliversIntersection = geometryToTest.Intersect(sliver, esriGeometryDimension.esriGeometry1Dimension);

                    _Add_isAreaLess++;

                    if (GeometryUtils.IsNullOrEmpty(sliversIntersection)) {
                        sliversIntersection = geometryToTest.Intersect(sliver, esriGeometryDimension.esriGeometry2Dimension);
                        _Add_isAreaLess++;

                        if (GeometryUtils.IsNullOrEmpty(sliversIntersection)) {
                            sliversIntersection = geometryToTest.Intersect(sliver, esriGeometryDimension.esriGeometry0Dimension);
                            _Add_isAreaLess++;
                        }
                    }

                    // Every 250 counted intersections, if the process working set exceeds 512 MB,
                    // forces full collections so pending finalizers run in between; any error in
                    // this check is ignored.
                    if (_Add_isAreaLess % 250 == 0) {
                        try {
                            if (System.Environment.WorkingSet / (1 << 20) > 512) {
                                System.GC.Collect();
                                System.GC.WaitForPendingFinalizers();
                                System.GC.Collect();
                            }
                        } catch { }
                    }

                    var commonBoundary = sliversIntersection as ICurve;

                    switch (SliverModification) {
                        // Example: a sliver that touches part A (area 500) and part B (area 2000)
                        // along positive-length boundaries goes to B.
                        case SliverModificationType.MERGE:
                            if (GeometryUtils.IsNullOrEmpty(sliversIntersection)) continue;
                            if (commonBoundary == null || commonBoundary.Length < double.Epsilon) continue;
                            var parentArea = currentParentPolygon as IArea;
                            currentValue = parentArea != null ? parentArea.Area : 0;
                            break;
                        // Example: 12 m of boundary shared with A and 30 m shared with B picks B,
                        // whatever their areas.
                        case SliverModificationType.MERGE_BORDER:
                            currentValue = !GeometryUtils.IsNullOrEmpty(sliversIntersection) && commonBoundary != null
                                               ? commonBoundary.Length
                                               : 0;
                            break;
                        // Any mode other than the two merges stops the whole pass with an
                        // exception.
                        default:
                            throw new NotImplementedException(string.Format("Unknown:/> {0}", SliverModification));
                    }

                    if (currentValue < candidateValue) continue;

                    candidateValue = currentValue;

                    // Records the owning feature's OID and the winning part's key, which is -1 for
                    // the non-sliver union.
                    candidate = new SliverPart(parentId, parentPolygon.Key);
                }
            }

            return candidate;
        }

        /// <summary>
        /// Reads every input row once, splits each shape into components and returns owner OID →
        /// indexes of its sliver components. The out list receives the OIDs of features with a
        /// non-empty non-sliver part; a feature with both kinds of part appears in both.
        /// </summary>
        private IDictionary<int, IEnumerable<int>> FindSlivers(TrackCancelHelper tracker,
                                                               out IList<int> sliversWithGidsWithoutCandidates) {
            var result = new Dictionary<int, IEnumerable<int>>();

            sliversWithGidsWithoutCandidates = new List<int>();

            var count = 0;

            var inputFeatureCursor = (IFeatureCursor) CreateInputCursor(tracker, out count);

            int scratch;

            scratch = -1;

            try {
                var feature = inputFeatureCursor.NextFeature();

                while (feature != null) {
                    ReportProgress(tracker, SoldeVik.Common.Properties.Resources.TextResource17, ++scratch, count);

                    var geometryID = feature.OID;

                    // insertNullValue true keeps only the keys, so no sliver geometry is held for
                    // the whole table; FindParents rebuilds it when needed.
                    var polygonWithZeroIoMGids =
                        Verifier.GetGidPolygonWithPossibleZeroIoM(feature.ShapeCopy as IPolygon4,
                                                                  true);

                    if (polygonWithZeroIoMGids != null) {
                        if (!GeometryUtils.IsNullOrEmpty(polygonWithZeroIoMGids.FeaturePolygons)) {
                            sliversWithGidsWithoutCandidates.Add(geometryID);
                        }

                        if (polygonWithZeroIoMGids.SliverPolygons != null) {
                            if (polygonWithZeroIoMGids.SliverPolygons.Any()) {
                                // Stores the dictionary's key collection; its values are null
                                // placeholders and are not used.
                                result.Add(geometryID, polygonWithZeroIoMGids.SliverPolygons.Keys);
                            }
                        }
                    }

                    feature = inputFeatureCursor.NextFeature();
                }

                // After the loop the counter equals the number of rows read.
                ReportProgress(tracker, SoldeVik.Common.Properties.Resources.TextResource17, ++scratch, count);
            } finally {
                if (inputFeatureCursor != null) Marshal.ReleaseComObject(inputFeatureCursor);
            }

            return result;
        }

        /// <summary>
        /// Checks for cancellation before every message, so a cancel request stops FindSlivers and
        /// FindParents at the next row or sliver; the format gets current and total as arguments 0
        /// and 1.
        /// </summary>
        private void ReportProgress(TrackCancelHelper tracker, string messageFormat, int current, int total) {
            tracker.VerifyCancellation<UserCancelException>();
            tracker.Message = string.Format(messageFormat, current, total);
        }

        private abstract class ShapeFactorCalculator {
            public abstract double ComputeShapeFactorGeometry(IGeometry geometry);
        }

        /// <summary>
        /// Polsby-Popper compactness 4πA/P² gives 1 for a circle, about 0.785 for a square and
        /// about 0.503 for a 1 × 4 rectangle (A 4, P 10). Empty shapes and non-polygons score 0.
        /// </summary>
        private sealed class PolsbyPopperCalculator : ShapeFactorCalculator {
            public override double ComputeShapeFactorGeometry(IGeometry geometry) {
                if (GeometryUtils.IsNullOrEmpty(geometry)) return 0.0;

                var polygon = geometry as IPolygon;

                if (polygon == null) return 0.0;

                var area = ((IArea) geometry).Area;

                var length = ((ICurve) geometry).Length;

                return 4*Math.PI*area/(length*length);
            }
        }

        /// <summary>
        /// Computes (16A/P²)^1.45399, which is 1 for a square; a 1 × 4 rectangle gives 0.64^1.45399
        /// ≈ 0.52. Zero perimeter, empty shapes and non-polygons score 0.
        /// </summary>
        private sealed class PowerShapeCalculator : ShapeFactorCalculator {
            public override double ComputeShapeFactorGeometry(IGeometry geometry) {
                if (GeometryUtils.IsNullOrEmpty(geometry)) return 0.0;

                var polygon = geometry as IPolygon;

                if (polygon == null) return 0.0;

                var area = ((IArea) geometry).Area;

                var length = ((ICurve) geometry).Length;

                return length != 0 ? Math.Pow(16*area/(length*length), 1.45399) : 0;
            }
        }

        /// <summary>
        /// Result of splitting one polygon: all non-sliver components merged into FeaturePolygons,
        /// and sliver components keyed by their position in the polygon's ConnectedComponentBag.
        /// </summary>
        private sealed class PolygonParts {
            private IGeometry _featurePolygons;

            private IDictionary<int, IGeometry> _sliverPolygons;

            public PolygonParts() {
                FeaturePolygons = null;
                SliverPolygons = new Dictionary<int, IGeometry>();
            }

            public IGeometry FeaturePolygons {
                get => _featurePolygons;
                set => _featurePolygons = value;
            }

            public IDictionary<int, IGeometry> SliverPolygons {
                get => _sliverPolygons;
                set => _sliverPolygons = value;
            }
        }

        private sealed class SliverFilter {
            private ShapeFactorCalculator _computeShapeFactor;
            private double _shapeFactorMin;
            private double _shapeFactorMax;
            private double _maxArea;

            public ShapeFactorCalculator ComputeShapeFactor {
                get => _computeShapeFactor;
                set => _computeShapeFactor = value;
            }

            public double ShapeFactorMin {
                get => _shapeFactorMin;
                set => _shapeFactorMin = value;
            }

            public double ShapeFactorMax {
                get => _shapeFactorMax;
                set => _shapeFactorMax = value;
            }

            public double MaxArea {
                get => _maxArea;
                set => _maxArea = value;
            }

            /// <summary>
            /// Splits the polygon with ConnectedComponentBag, giving one outer ring with its holes
            /// per component, and sorts each component with CanBeZeroIoM. Returns null for an empty
            /// shape or when no bag is produced. FeaturePolygons always starts as an empty polygon
            /// in the input's spatial reference, so it is non-null but may stay empty. Callers use
            /// indexes from one call in later calls on the same feature, which relies on the
            /// components coming out in the same order.
            /// </summary>
            public PolygonParts GetGidPolygonWithPossibleZeroIoM(IPolygon4 geometry, bool insertNullValue = false) {
                if (GeometryUtils.IsNullOrEmpty(geometry)) return null;

                if (!(geometry.ConnectedComponentBag is IGeometryCollection polygons)) return null;

                var result = new PolygonParts {FeaturePolygons = new PolygonClass {SpatialReference = geometry.SpatialReference}};

                var featurePolygon = (IGeometryCollection) result.FeaturePolygons;

                for (var index = 0; index < polygons.GeometryCount; index++) {
                    var polygon = polygons.Geometry[index];

                    if (CanBeZeroIoM(polygon)) {
                        // With insertNullValue the key still marks the sliver, but no geometry is
                        // kept for it.
                        result.SliverPolygons.Add(index, insertNullValue ? null : polygon);
                    } else {
                        featurePolygon.AddGeometryCollection((IGeometryCollection) polygon);
                    }
                }

                return result;
            }

            /// <summary>
            /// True means the component counts as a sliver. Empty or non-area shapes always count;
            /// otherwise the area must not exceed MaxArea, a test that is off when MaxArea is 0 or
            /// less, and the shape factor must lie in [ShapeFactorMin, ShapeFactorMax] inclusive.
            /// Example: MaxArea 10 rejects a 25 m² part before any shape factor is computed.
            /// </summary>
            private bool CanBeZeroIoM(IGeometry geometry) {
                if (GeometryUtils.IsNullOrEmpty(geometry)) return true;

                var area = geometry as IArea;

                if (area == null) return true;

                if (MaxArea > double.Epsilon) {
                    var currentArea = ((IArea) geometry).Area;

                    if (currentArea > MaxArea) return false;
                }

                var shapeFactor = ComputeShapeFactor.ComputeShapeFactorGeometry(geometry);

                if (shapeFactor > ShapeFactorMax) return false;

                if (shapeFactor < ShapeFactorMin) return false;

                return true;
            }
        }

        /// <summary>
        /// Per-row writer: PreprocessRow decides which parts of the row are still to be written,
        /// and each ProcessRow call writes one of them, uniting assigned slivers into the
        /// non-sliver part in the merge modes.
        /// </summary>
        private sealed class SliverOperator : Multipart2SinglepartConverterOper {
            private readonly EliminateSliversConverter _converter;
            private readonly IDictionary<int, IEnumerable<SliverPart>> _parentsWithSlivers;
            private readonly IFeatureClass _parentFeatureClass;
            private readonly SliverFilter _verifier;
            private readonly TrackCancelHelper _tracker;
            private long _totalParents;
            /// <summary>
            /// Starts at -1 so that the first pre-increment in PreprocessRow shows 0.
            /// </summary>
            private long _totalParentsProcessed = -1;
            /// <summary>
            /// Parts of the current row still to be written, with key -1 for the non-sliver union
            /// and the component index for slivers; PreprocessRow refills it for every row.
            /// </summary>
            private readonly Dictionary<int, IGeometry> _parentPolygonsGIDs;
            private int _origingFieldIndex = -1;
            private int _areaFieldIndex = -1;
            private int _lengthFieldIndex = -1;
            /// <summary>
            /// Counts unions in Unite for the memory check; it grows by 2, so the check fires every
            /// 125 unions.
            /// </summary>
            private int _sliverCheck;

            /// <summary>
            /// Sliver owner OID → indexes of its parts that were assigned to a parent; those parts
            /// are not written on their own.
            /// </summary>
            private readonly Dictionary<int, int[]> _sliversWithParents;

            public SliverOperator(EliminateSliversConverter converter,
                                  IDictionary<int, IEnumerable<SliverPart>> parentWithSlivers,
                                  SliverFilter checker,
                                  TrackCancelHelper tracker) : base(converter) {
                _parentPolygonsGIDs = new Dictionary<int, IGeometry>();
                _sliversWithParents = new Dictionary<int, int[]>();
                _converter = converter;

                if (!string.IsNullOrEmpty(_converter.OriginFieldName)) {
                    // -1 when no origin field is named or the field is not found; WriteOrigin then
                    // does nothing.
                    _origingFieldIndex = _converter.OutputFeatureClass.FindField(_converter.OriginFieldName);
                }

                _parentFeatureClass = (IFeatureClass) ((global::IxdaVan.AttributeTableProcessor) _converter).Table;
                _parentsWithSlivers = parentWithSlivers;
                _verifier = checker;
                _tracker = tracker;

                {
                    var areaFieldObj = converter.OutputFeatureClass.AreaField;

                    if (areaFieldObj != null) {
                        _areaFieldIndex = _converter.OutputFeatureClass.FindField(areaFieldObj.Name);
                    }

                    var lengthFieldObj = converter.OutputFeatureClass.LengthField;

                    if (lengthFieldObj != null) {
                        _lengthFieldIndex = _converter.OutputFeatureClass.FindField(lengthFieldObj.Name);
                    }
                }

                // Inverts the parent map. Example: {7: [(3,0),(3,2)], 9: [(4,1)]} becomes {3:
                // [0,2], 4: [1]}.
                _sliversWithParents = _parentsWithSlivers.SelectMany(i => i.Value).GroupBy(g => g.GID)
                                                         .ToDictionary(g => g.Key,
                                                                       g =>
                                                                       g.Select(gid => gid.Index).ToArray());
            }

            protected override string DoDescription(long count) {
                // Row total from the base, used as the denominator of the progress message.
                _totalParents = count;

                return base.DoDescription(count);
            }

            /// <summary>
            /// Rebuilds the current row's parts and queues those to be written. ERASE queues only
            /// the non-sliver union; other modes also queue slivers that were not assigned to a
            /// parent. A null split leaves the queue empty and sets the origin to NOT_CANDIDATE.
            /// </summary>
            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker) {
                var polygon = (IFeature) row;

                var parentPolygons =
                    _verifier.GetGidPolygonWithPossibleZeroIoM(polygon.ShapeCopy as IPolygon4);

                var gid = polygon.OID;

                _sliversWithParents.TryGetValue(gid, out var parentsGids);

                // Cleared before the null check so that parts of the previous row can never be
                // written for this one.
                _parentPolygonsGIDs.Clear();

                if (parentPolygons == null) {
                    WriteOrigin(EliminateSliversOriginType.NOT_CANDIDATE);

                    return;
                }

                // Queued even when empty; ProcessRow skips empty entries.
                _parentPolygonsGIDs.Add(-1, parentPolygons.FeaturePolygons);

                WriteOrigin(parentPolygons.SliverPolygons.Any()
                                ? EliminateSliversOriginType.EXISITING_PARENT
                                : EliminateSliversOriginType.NOT_CANDIDATE);

                if (_converter.SliverModification == SliverModificationType.ERASE) return;

                foreach (var pair in parentPolygons.SliverPolygons) {
                    if (parentsGids == null || !parentsGids.Contains(pair.Key)) {
                        _parentPolygonsGIDs.Add(pair.Key, pair.Value);
                    }
                }

                _tracker.VerifyCancellation<UserCancelException>();

                _tracker.Message = string.Format(Resources.TextResource12, ++_totalParentsProcessed,
                                                 _totalParents);
            }

            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker) {
                // When no non-empty part is left, this row is finished.
                if (!_parentPolygonsGIDs.Any(p => !GeometryUtils.IsNullOrEmpty(p.Value))) return false;

                var gid = row.OID;

                // Takes whichever non-empty entry the dictionary enumerates first; it is removed
                // below, so a further call on the same row writes the next one.
                var first = _parentPolygonsGIDs.First(p => !GeometryUtils.IsNullOrEmpty(p.Value));

                var newGid = first.Key;

                var newFeature = first.Value;

                // A non-negative key is a standalone sliver component, so its origin is
                // overwritten with SLIVER.
                if (newGid >= 0) {
                    WriteOrigin(EliminateSliversOriginType.SLIVER);
                }

                // Slivers assigned to this feature are added only to its non-sliver union (key
                // -1).
                if ((_converter.SliverModification == SliverModificationType.MERGE
                     || _converter.SliverModification == SliverModificationType.MERGE_BORDER)
                    && newGid == -1) {
                    newFeature = Unite(gid, newFeature);
                }

                _parentPolygonsGIDs.Remove(newGid);

                this.WriteShape(newFeature);

                // Attributes are copied from the source row to every part it produces.
                FillAttributes(_converter.FieldMapping, row);

                WriteArea(newFeature);

                return true;
            }

            /// <summary>
            /// Unions into unionBase every sliver recorded under this feature's OID. Each owner
            /// feature is fetched once and its shape split again to recover the sliver geometry by
            /// index, and each sliver is simplified before the union. When nothing is recorded,
            /// returns the simplified base without setting MERGED.
            /// </summary>
            private IGeometry Unite(int gid, IGeometry unionBase) {
                var result = GeometryUtils.Simplify(unionBase);

                if (!_parentsWithSlivers.TryGetValue(gid, out var parentsWithGids)) return result;

                if (!parentsWithGids.Any()) return result;

                // Distinct, so each owner feature is fetched once even when several of its slivers
                // go to this parent.
                var parentIds = parentsWithGids.Select(i => i.GID).Distinct().ToArray();

                var parentsWithGidsSearch = _converter._geoDatabaseBridge2.Value.GetFeatures(_parentFeatureClass,
                    ref parentIds, true);

                try {
                    for (var parent = parentsWithGidsSearch.NextFeature(); parent != null; parent = parentsWithGidsSearch.NextFeature()) {
                        var slivers = _verifier.GetGidPolygonWithPossibleZeroIoM(parent.ShapeCopy as IPolygon4);

                        if (slivers == null) continue;

                        var parentPolygons = slivers.SliverPolygons;

                        // parentsWithGids holds SliverPart(owner OID, index); only the entries
                        // owned by the current feature are taken, and their index selects the
                        // sliver component.
                        foreach (var valuePair in parentsWithGids.Where(a => a.GID == parent.OID).Select(a => parentPolygons[a.Index])) {
                            result = (IGeometry)((ITopologicalOperator)result).Union(GeometryUtils.Simplify(valuePair));

                            _sliverCheck += 2;

                            // Same memory check as in GetParentInfo, but with a 1024 MB threshold.
                            if (_sliverCheck % 250 == 0) {
                                try {
                                    if (System.Environment.WorkingSet / (1 << 20) > 1024) {
                                        System.GC.Collect();
                                        System.GC.WaitForPendingFinalizers();
                                        System.GC.Collect();
                                    }
                                } catch { }
                            }

                            _tracker.VerifyCancellation<UserCancelException>();
                        }
                    }
                } finally {
                    if (parentsWithGidsSearch != null) Marshal.ReleaseComObject(parentsWithGidsSearch);
                }

                // Marks the result as merged; this is written after the origin set in
                // PreprocessRow.
                WriteOrigin(EliminateSliversOriginType.MERGED);

                return result;
            }

            private void WriteOrigin(EliminateSliversOriginType origin) {
                // Does nothing when there is no origin field; the enum name is stored as text.
                if (_origingFieldIndex < 0) return;

                this.SetRowValue(_origingFieldIndex, origin.ToString());
            }

            /// <summary>
            /// Fills the output's area and length fields, when the feature class has them, from the
            /// geometry that was actually written.
            /// </summary>
            private void WriteArea(IGeometry geometry) {
                if (_areaFieldIndex >= 0) {
                    this.SetRowValue(_areaFieldIndex, ((IArea) geometry).Area);
                }

                if (_lengthFieldIndex < 0) return;

                this.SetRowValue(_lengthFieldIndex, ((ICurve) geometry).Length);
            }
        }

        /// <summary>
        /// Identifies one component: GID is the owning feature's OID, and Index is its position in
        /// ConnectedComponentBag, or -1 for the non-sliver union.
        /// </summary>
        private sealed class SliverPart {
            public SliverPart(int a, int b) {
                this.GID =
                    a;
                Index = b;
            }

            public int GID { get; set; }
            public int Index { get; set; }
        }
    }
}
