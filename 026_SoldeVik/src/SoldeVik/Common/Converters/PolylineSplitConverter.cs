/*
 * Splits each input polyline feature into several output features, choosing the splitting strategy
 * from SplitMethod when MakeOperator builds the row operator. The vertex, distance, segment-count
 * and produce-intersecting methods wrap a GeometryConverter, and its output pieces are written one
 * per ProcessRow call. The intersect methods break the row's line into single-part polylines and
 * cut them by other lines from the same table, by features from SplitLayer, or by points from a
 * point SplitLayer. Each operator builds its pieces in PreprocessRow and drains them in
 * ProcessRow, copying the source row's attributes onto every piece.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.Common.Converters {
    public class PolylineSplitConverter : DecomposeConverter {
        private SplitPolylineMethod _splitMethod;
        private double _interval;
        private int _count;
        private bool _useTol;
        private double _tol;
        private bool _useSel;
        private IFeatureLayer _layer;
        private bool _useLayerSel;

        public PolylineSplitConverter(IAttributeTable attributeTable, bool useSelection, IQueryFilter filter)
            : base(attributeTable, useSelection, filter) {
        }

        public SplitPolylineMethod SplitMethod {
            get { return _splitMethod; }
            set { _splitMethod = value; }
        }

        /// <summary>
        /// Spacing passed to CurveSegmenter; only read for SplitPolylineMethod.DistanceFromStart.
        /// </summary>
        public double Interval {
            get { return _interval; }
            set { _interval = value; }
        }

        /// <summary>
        /// Number of pieces passed to CurveSplitter; only read for SplitPolylineMethod.Segments.
        /// </summary>
        public int SegCount {
            get { return _count; }
            set { _count = value; }
        }

        public bool UseTolerance {
            get { return _useTol; }
            set { _useTol = value; }
        }

        /// <summary>
        /// Search tolerance passed to SplitAtPoints when cutting by a point layer.
        /// </summary>
        public double PointTolerance {
            get { return _tol; }
            set { _tol = value; }
        }

        /// <summary>
        /// Whether the self-intersection query on the source table honours its selection
        /// (IntersectingLines only).
        /// </summary>
        public bool UseSelection {
            get { return _useSel; }
            set { _useSel = value; }
        }

        /// <summary>
        /// Layer whose features or points cut the input lines for
        /// SplitPolylineMethod.IntersectingLayer; its geometry type decides which operator is
        /// built.
        /// </summary>
        public IFeatureLayer SplitLayer {
            get { return _layer; }
            set { _layer = value; }
        }

        /// <summary>
        /// Whether only the selected features of SplitLayer are used as cutters.
        /// </summary>
        public bool UseSplitLayerSelection {
            get { return _useLayerSel; }
            set { _useLayerSel = value; }
        }

        /// <summary>
        /// Builds one operator per input cursor. Methods that only transform a single shape get a
        /// GeometryConverter wrapped by PolylineSplitConverterOperator, while the intersect methods
        /// return operators that query other features themselves.
        /// </summary>
        protected override global::IxdaVan.AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor) {
            global::IxdaVan.GeometryConverter gp = null;
            switch (SplitMethod) {
                case SplitPolylineMethod.DanglesAtVertices:
                    gp = new global::IxdaVan.PolylineSegmentSplitter();
                    break;
                case SplitPolylineMethod.DistanceFromStart:
                    gp = new global::IxdaVan.CurveSegmenter(Interval);
                    break;
                case SplitPolylineMethod.Segments:
                    gp = new global::IxdaVan.CurveSplitter(SegCount);
                    break;
                case SplitPolylineMethod.IntersectingLines:
                    // Lines are cut by other features of the same source table.
                    return new IntersectSplitConverterOperator(this);
                case SplitPolylineMethod.IntersectingLayer:
                    // A point layer needs SplitAtPoints; any other layer type is treated as cutter
                    // geometry, with polygons reduced to their boundaries in SplitStack.
                    if (LayerDetector.IsPointLayer(SplitLayer))
                        return new PointLayerSplitConverterOper(this);
                    else
                        return new OtherLayerSplitConverterOper(this);
                case SplitPolylineMethod.ProduceIntersectingLines:
                    gp = new global::IxdaVan.PolylineSplitter(
                        SoldeVik.IxdaVan.Core.Enums.ChangeDirectionMethod.IntersectingLines);
                    break;
                case SplitPolylineMethod.ProduceIntersectingLayer:
                    gp = new global::IxdaVan.PolylineSplitter(
                        SoldeVik.IxdaVan.Core.Enums.ChangeDirectionMethod.IntersectingLayer);
                    break;
            }

            return new PolylineSplitConverterOperator(gp, this);
        }
        #region operators

        /// <summary>
        /// Cuts each row's line by every SplitLayer feature that intersects it, reusing the base
        /// class's PushParts and SplitStack.
        /// </summary>
        protected class OtherLayerSplitConverterOper : IntersectSplitConverterOperator {

            public OtherLayerSplitConverterOper(PolylineSplitConverter psc)
                : base(psc) {
            }

            /// <summary>
            /// The row shape is a copy, so the in-place simplification done by PushParts leaves the
            /// stored feature untouched.
            /// </summary>
            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker) {
                IGeometry rowShape = ((IFeature)row).ShapeCopy;

                // Only the shape field is fetched, since the cutters need nothing else.
                ISpatialFilter spatFilter =
                    new SpatialFilterClass() {
                        Geometry = rowShape,
                        SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                        SubFields = _pscConverter.SplitLayer.FeatureClass.ShapeFieldName
                    };

                SelectionInputCursorCreator maker = 
                    new SelectionInputCursorCreator() {
                        Table = _pscConverter.SplitLayer as IAttributeTable,
                        UseSelection = _pscConverter.UseSplitLayerSelection,
                        Filter = spatFilter
                    };

                Stack<IGeometry> geos = new Stack<IGeometry>();
                this.PushParts(geos, rowShape);

                int count;
                ICursor records = maker.CreateCursor(tracker, out count);
                if (records != null) {
                    try {
                        IFeatureCursor featCur = (IFeatureCursor)records;
                        IFeature feat;

                        while ((feat = featCur.NextFeature()) != null) {
                            global::IxdaVan.AttributeTableProcessor.ThrowIfCancelled(tracker);
                            Stack<IGeometry> featGeos = new Stack<IGeometry>();
                            featGeos.Push(feat.Shape);
                            // Each intersecting feature is its own cutter, so the pieces from one
                            // cut become the input to the next; after three cutters a line may be
                            // split by all three.
                            geos = SplitStack(featGeos, geos);
                        }
                        
                    } finally {
                        // Releases the COM cursor even when cancellation throws inside the loop.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(records))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(records);
                    }
                }
                // Replaces the pieces left from the previous row; ProcessRow pops from this stack.
                _geometries = geos;
            }
        }

        /// <summary>
        /// Cuts lines at the points of a point SplitLayer. All points are read once in the
        /// constructor and reused for every row rather than queried per row.
        /// </summary>
        protected class PointLayerSplitConverterOper : IntersectSplitConverterOperator {

            private readonly IEnumVertex _pointVertices;
            private readonly IPointCollection _points;
            private readonly ISpatialReference _pointsSpatialRef;

            public PointLayerSplitConverterOper(PolylineSplitConverter psc)
                : base(psc) {
                // Points are gathered in the source table's spatial reference so they can be
                // compared directly with the row shapes.
                _pointsSpatialRef =
                    ((IGeoDataset)((global::IxdaVan.AttributeTableProcessor)psc).SourceTable).SpatialReference;
                
                _points = new PolylineClass();
                ((IGeometry)_points).SpatialReference = _pointsSpatialRef;
                var ssr = ((IGeoDataset)psc.SplitLayer).SpatialReference;
                // Projection or relabelling is only done when the split layer's spatial reference
                // differs from the source's.
                var needsProjection = 
                    !SoldeVik.Utils.AL.SpatialReference.IsEqual(ssr, _pointsSpatialRef);

                // With an unknown reference on either side, projecting is not possible, so the
                // point is just tagged with the source reference instead.
                var isUnknownSR =
                    SoldeVik.Utils.AL.SpatialReference.IsNullOrUnknown(ssr) ||
                    _pointsSpatialRef is IUnknownCoordinateSystem;
                
                // No spatial filter here: every point (or every selected point) of the layer is
                // loaded.
                var maker = new SelectionInputCursorCreator() {
                        Table = _pscConverter.SplitLayer as IAttributeTable,
                        UseSelection = _pscConverter.UseSplitLayerSelection
                    };

                // Built with a null argument because the constructor has no tracker from the
                // caller.
                TrackCancelHelper tracker =
                    new TrackCancelHelper(null);

                int count;
                ICursor records = maker.CreateCursor(tracker, out count);
                if (records != null) {
                    try {
                        IFeatureCursor featCur = (IFeatureCursor)records;
                        IFeature feat;

                        while ((feat = featCur.NextFeature()) != null) {
                            var pt = (IPoint)feat.ShapeCopy;
                            if (needsProjection) {
                                if (isUnknownSR) 
                                    pt.SpatialReference = _pointsSpatialRef;
                                else
                                    pt.Project(_pointsSpatialRef);
                                pt.SnapToSpatialReference();
                            }

                            // Empty point geometries are skipped so they never reach
                            // SplitAtPoints.
                            if (!pt.IsEmpty)
                                _points.AddPoint(pt);
                        }
                        
                    } finally {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(records))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(records);
                    }
                }
                
                // A single vertex enumerator is kept and rewound for each curve in SplitStack.
                _pointVertices = _points.EnumVertices.Clone();
            }

            /// <summary>
            /// Breaks the row into single-part lines and cuts them all with the shared point set
            /// and PointTolerance.
            /// </summary>
            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker) {
                IGeometry rowShape = ((IFeature)row).ShapeCopy;
                Stack<IGeometry> geos = new Stack<IGeometry>();
                PushParts(geos, rowShape);
                _geometries = 
                    SplitStack(
                        _pointVertices, 
                        geos, 
                        _pscConverter.PointTolerance);
            }

            /// <summary>
            /// Pops each curve from myStack and pushes either its split parts or the untouched
            /// curve onto a new stack, which comes back in reverse order of the input.
            /// </summary>
            private Stack<IGeometry> SplitStack(IEnumVertex points, Stack<IGeometry> myStack, double tolerance) {
                Stack<IGeometry> newCuts = new Stack<IGeometry>();

                while (myStack.Count != 0) {
                    IPolycurve2 curve = (IPolycurve2)myStack.Peek();

                    try {
                        // The shared enumerator must be rewound before each split; if that fails,
                        // the curve is dropped from the output.
                        points.Reset();
                    } catch {
                        myStack.Pop();
                        continue;
                    }

                    // SplitAtPoints is called with projection onto the curve and new parts
                    // enabled, so points within the tolerance of the line split it there.
                    if (curve.SplitAtPoints(points, true, true, tolerance).SplitHappened) {
                        IGeometryCollection geos =
                            curve as IGeometryCollection;

                        if (geos != null) {
                            for (int i = 0; i < geos.GeometryCount; i++) {
                                // Each part is rebuilt as its own polyline from cloned segments,
                                // so the output pieces share no segments with the curve.
                                ISegmentCollection polyPart = new PolylineClass();
                                ((IGeometry)polyPart).SpatialReference = _pointsSpatialRef;

                                ISegmentCollection segs = geos.get_Geometry(i) as ISegmentCollection;
                                for (int j = 0; j < segs.SegmentCount; j++) {
                                    ISegment seg = ((IClone)segs.get_Segment(j)).Clone() as ISegment;
                                    polyPart.AddSegment(seg);
                                }

                                newCuts.Push((IGeometry)polyPart);
                            }
                        }
                    } else
                        newCuts.Push((IGeometry)curve);

                    myStack.Pop();
                }
                return newCuts;
            }
        }

        /// <summary>
        /// Wraps a GeometryConverter: PreprocessRow obtains its pieces for the row and each
        /// ProcessRow writes the next piece.
        /// </summary>
        protected class PolylineSplitConverterOperator : DecomposeConverterOper {
            private readonly PolylineSplitConverter _pscConverter;
            private readonly global::IxdaVan.GeometryConverter _operator;
            private IEnumerator<IGeometry> _iterator;

            public PolylineSplitConverterOperator(global::IxdaVan.GeometryConverter geoprocessor, PolylineSplitConverter converter)
                : base(converter) {
                _pscConverter = converter;
                _operator = geoprocessor;
            }

            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker) {
                IGeometry rowShape = ((IFeature)row).ShapeCopy;
                IEnumerable<IGeometry> geos =
                    _operator.ConvertGeometry( rowShape, tracker );
                _iterator = geos.GetEnumerator();
            }

            /// <summary>
            /// Returns false once the converter's sequence for this row is exhausted; before that,
            /// each call writes exactly one piece with the row's attributes.
            /// </summary>
            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker) {
                if (!_iterator.MoveNext())
                    return false;

                IGeometry geo = _iterator.Current;
                WriteShape(geo);
                FillAttributes(_pscConverter.FieldMapping, row);
                return true;
            }
        }

        /// <summary>
        /// Cuts each row's line by the other lines of the source table that intersect it, and
        /// provides PushParts and SplitStack for the layer-based subclasses.
        /// </summary>
        protected class IntersectSplitConverterOperator : DecomposeConverterOper {
            protected readonly PolylineSplitConverter _pscConverter;
            /// <summary>
            /// Pieces for the current row; replaced in PreprocessRow and drained by ProcessRow.
            /// </summary>
            protected Stack<IGeometry> _geometries;

            public IntersectSplitConverterOperator(PolylineSplitConverter psc)
                : base(psc) {
                _pscConverter = psc;
                _geometries = new Stack<IGeometry>();
            }

            protected override void DoFinish(TrackCancelHelper tracker) {
            }

            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker) {
                IGeometry rowShape = ((IFeature)row).ShapeCopy;

                IFeatureClass fc = row.Table as IFeatureClass;

                // Excludes the row itself by OID; without this every line would intersect and try
                // to cut itself.
                string whereClause = fc.OIDFieldName + " <> " + row.OID;
                // The filter gets a clone so that PushParts, which simplifies rowShape in place,
                // cannot change the query geometry.
                ISpatialFilter spatFilter =
                    new SpatialFilterClass() {
                        Geometry = GeometryUtils.Clone(rowShape),
                        SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                        SubFields = fc.ShapeFieldName,
                        WhereClause = whereClause
                    };

                // The query runs against the same table being processed, honouring UseSelection.
                SelectionInputCursorCreator maker =
                    new SelectionInputCursorCreator() {
                        Table = ((global::IxdaVan.AttributeTableProcessor)_pscConverter).SourceTable,
                        Filter = spatFilter,
                        UseSelection = _pscConverter.UseSelection
                    };

                Stack<IGeometry> geos = new Stack<IGeometry>();
                this.PushParts(geos, rowShape);

                int count;
                ICursor cursor = maker.CreateCursor(tracker, out count);
                if (cursor != null) {
                    try {
                        IFeatureCursor featCur = (IFeatureCursor)cursor;
                        IFeature feat;

                        while ((feat = featCur.NextFeature()) != null) {
                            global::IxdaVan.AttributeTableProcessor.ThrowIfCancelled(tracker);
                            Stack<IGeometry> featGeos = new Stack<IGeometry>();
                            featGeos.Push(feat.Shape);
                            geos = SplitStack(featGeos, geos);
                        }

                    } finally {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(cursor))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    }
                }
                
                _geometries = geos;
                
            }

            /// <summary>
            /// Each call pops and writes one piece; false is returned once the stack is empty. For
            /// a row with three pieces, the first three calls write output and the fourth returns
            /// false.
            /// </summary>
            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker) {
                var count = _geometries.Count;
                var i = 0;

                while (count > i) {
                    IGeometry geo = _geometries.Pop();
                    WriteShape(geo);
                    FillAttributes(_pscConverter.FieldMapping, row);
                    return true;
                }

                return false;
            }

            protected override void PostprocessRow(IRow row, TrackCancelHelper tracker) {
            }

            /// <summary>
            /// Simplifies inShape in place, then pushes each of its parts as a separate single-part
            /// polyline with the same Z/M awareness and spatial reference. A two-part multipart
            /// line therefore adds two entries to otherside.
            /// </summary>
            internal void PushParts(Stack<IGeometry> otherside, IGeometry inShape) {
                var inGeom = (ITopologicalOperator2)inShape;
                global::IxdaVan.AttributeTableProcessor.SimplifyGeometry(inGeom, true);
                var insideGords = (IGeometryCollection)inGeom;
                for (int i = 0; i < insideGords.GeometryCount; i++) {
                    PolylineClass polyPart = new PolylineClass();
                    ((IZAware)polyPart).ZAware = ((IZAware)inShape).ZAware;
                    ((IMAware)polyPart).MAware = ((IMAware)inShape).MAware;

                    polyPart.SpatialReference = inShape.SpatialReference;
                    // Each part is simplified again on its own after being wrapped, so every
                    // pushed polyline is a simple single-part line.
                    polyPart.AddGeometry(insideGords.get_Geometry(i));

                    global::IxdaVan.AttributeTableProcessor.SimplifyGeometry((ITopologicalOperator)polyPart, true);
                    otherside.Push(polyPart);
                }
            }

            /// <summary>
            /// Applies each cutter in cuts to every geometry in geometries. The pieces produced by
            /// one cutter become the geometries for the next, so the returned stack holds the line
            /// cut by all cutters.
            /// </summary>
            protected Stack<IGeometry> SplitStack(Stack<IGeometry> cuts, Stack<IGeometry> geometries) {
                Stack<IGeometry> newCuts = new Stack<IGeometry>();
                while (cuts.Count != 0) {
                    // Non-line cutters are reduced to their boundary, for example a polygon's
                    // outline; a point's boundary is empty and leads nowhere.
                    IPolyline4 cutter = cuts.Peek() as IPolyline4;

                    if (cutter == null) {
                        var cutterOp = cuts.Peek() as ITopologicalOperator;
                        if (cutterOp != null)
                            cutter = cutterOp.Boundary as IPolyline4;
                    }

                    // The cutter is removed before checking it, so an unusable one is just skipped
                    // and geometries carries over unchanged.
                    cuts.Pop();
                    if (cutter == null)
                        continue;

                    // The cutter is projected into the reference of the top geometry, which means
                    // all geometries are taken to share one spatial reference.
                    if (geometries.Count > 0) {
                        cutter = GeometryUtils.CloneAndProject(cutter,
                                geometries.Peek().SpatialReference);
                        cutter.SnapToSpatialReference();
                    }

                    // The cutter is simplified once per cutter, not once per subject.
                    cutter.SimplifyEx(true);
                    while (geometries.Count != 0) {

                        IGeometry leftGeo = null, rightGeo = null;

                        IPolyline4 subject = geometries.Peek() as IPolyline4;

                        // Before trying to perform a TouchCut, simplify the geometry.
                        subject.SimplifyEx(true);

                        // When TouchCut throws, a fallback splits the subject into the part it
                        // shares with the cutter and the remainder.
                        try {
                            subject.TouchCut(cutter, out leftGeo, out rightGeo);

                        } catch {
                            var subjectOp = (ITopologicalOperator)subject;

                            try {
                                // Only a one-dimensional overlap can produce a line result; if the
                                // intersection is not a polyline, both sides stay null and the
                                // subject passes through unchanged.
                                var union = subjectOp.Intersect(cutter, esriGeometryDimension.esriGeometry1Dimension);

                                var lUnion = union as IPolyline;

                                if (lUnion != null) {
                                    var diff = subjectOp.Difference(union);
                                    leftGeo = lUnion;
                                    rightGeo = diff;
                                }

                            } catch {
                            }
                        }

                        bool everythingIsFine = true;

                        bool hasLeft = leftGeo != null && !leftGeo.IsEmpty;
                        bool hasRight = rightGeo != null && !rightGeo.IsEmpty;

                        // True when exactly one side has geometry: the subject is treated as not
                        // split and its parts are pushed as a clone.
                        if (!hasLeft ^ !hasRight) {
                            everythingIsFine = false;
                            PushParts(newCuts,
                                (IGeometry)((IClone) subject).Clone());
                        }

                        // Both sides present means a real split. In any other case except the
                        // one-sided result, the original subject is kept as is.
                        if (everythingIsFine && hasLeft && hasRight) {
                            var subjectLength = subject.Length;
                            var rightLength = ((IPolyline)rightGeo).Length;
                            var leftLength = ((IPolyline)leftGeo).Length;

                            double testLength = rightLength + leftLength;
                            // If the two pieces lose more than 5% of the length, the missing part
                            // is added back to the piece it touches. For a subject of 100 with
                            // pieces 40 and 50, the gap is 10%, so the 10-unit difference is
                            // merged into the left or the right piece.
                            if (Math.Abs((subjectLength - testLength) / subjectLength) > .05) {
                                var union = ((ITopologicalOperator)leftGeo).Union(rightGeo);
                                var diff = ((ITopologicalOperator)subject).Difference(union);
                                if (((IRelationalOperator)diff).Touches(leftGeo)) {
                                    leftGeo = ((ITopologicalOperator)diff).Union(leftGeo);
                                } else if (((IRelationalOperator)diff).Touches(rightGeo)) {
                                    rightGeo = ((ITopologicalOperator)diff).Union(rightGeo);
                                }
                            }

                            PushParts(newCuts, leftGeo);
                            PushParts(newCuts, rightGeo);

                            everythingIsFine = false;
                        }

                        // Reached only when nothing was pushed for this subject, so the unsplit
                        // geometry is carried over.
                        if (everythingIsFine)
                            newCuts.Push(geometries.Peek());
                        geometries.Pop();
                    }

                    // The pieces from this cutter become the input for the next cutter, and a
                    // fresh stack collects the next round.
                    geometries = newCuts;
                    newCuts = new Stack<IGeometry>();
                }

                // If cuts was empty, the input stack is returned unchanged.
                return geometries;
            }
        }

        #endregion
    }
}
