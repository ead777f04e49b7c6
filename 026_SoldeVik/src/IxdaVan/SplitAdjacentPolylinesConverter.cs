/*
 * Turns each source feature's boundary into polyline pieces that are written as separate output
 * rows, using one of three row operators chosen by AdjacentMethod. Each operator fills a stack of
 * geometries in PreprocessRow, and each ProcessRow call pops one piece and writes it as the output
 * shape. The plain operator writes the whole boundary. The two spatially filtered operators query
 * intersecting source features and split the boundary into shared and unshared segments. Progress
 * messages are posted every 100 rows, and the spatial operators also force a garbage collection at
 * that point.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
    internal class SplitAdjacentPolylinesConverter : Multipart2SinglepartConverter
    {
        private SplitAdjacentPolylinesMethod method;
        private string firstFieldName;
        private string secondFieldName;

        public SplitAdjacentPolylinesConverter( IAttributeTable inputTable, bool sourceHasSelection, IQueryFilter sourceFilter )
            : base(inputTable,sourceHasSelection,sourceFilter)
        {
        }

        /// <summary>Gets or sets the method for splitting adjacent polylines.</summary>
        public SplitAdjacentPolylinesMethod AdjacentMethod
        {
            // Read by MakeOperator when it picks the row operator.
            get { return method; }
            set { method = value; }
        }

        /// <summary>Gets or sets the field name in which to write the object ID of the source feature.</summary>
        public string FirstFieldName
        {
            get { return firstFieldName; }
            set { firstFieldName = value; }
        }

        /// <summary>Gets or sets the field name in which to write the object ID of the adjacent feature.</summary>
        public string SecondFieldName
        {
            get { return secondFieldName; }
            set { secondFieldName = value; }
        }

        /// <summary>
        /// Connections maps to the shared-segment operator that records object ID pairs, and
        /// Vertices maps to the repeated-split operator.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator( ICursor inputCursor )
        {
            switch ( AdjacentMethod )
            {
                case SplitAdjacentPolylinesMethod.Connections:
                    return new BoundaryDifferenceOperator( this );
                case SplitAdjacentPolylinesMethod.Vertices:
                    return new BoundaryIntersectionOperator( this );
                // Any value other than Connections or Vertices falls back to writing each
                // feature's whole boundary.
                default:
                    return new BoundaryOperator( this );
            }
        }

        /// <summary>
        /// Base for all three operators. It counts processed rows against the total passed to
        /// DoDescription.
        /// </summary>
        private class ProgressReportingOperator : Multipart2SinglepartConverter.Multipart2SinglepartConverterOper
        {
            private long totalCount;
            private long processedCount;

            /// <summary>
            /// Holds the pieces still to be written for the current row. Because it is LIFO, pieces
            /// are written in the reverse of the order they were pushed.
            /// </summary>
            protected Stack<IGeometry> geometries = new Stack<IGeometry>();

            public ProgressReportingOperator( Multipart2SinglepartConverter converter )
                : base( converter )
            {
            }

            protected override string DoDescription( long count )
            {
                // Saved only so that the progress message can show processed rows against the
                // total.
                totalCount = count;
                return base.DoDescription( count );
            }

            protected override void PostprocessRow( IRow row, TrackCancelHelper tracker )
            {
                processedCount++;
                // With 1,000 rows, the message is updated at rows 100, 200 and so on, up to 1,000,
                // and CollectGarbage runs at each of those rows. Here it does nothing, but
                // SpatialFilteredOperator overrides it.
                if ( processedCount % 100 == 0 )
                {
                    tracker.Message = string.Format( Resources.TextResource12, processedCount, totalCount );
                    CollectGarbage();
                }
                base.PostprocessRow( row, tracker );
            }

            protected virtual void CollectGarbage()
            {
            }
        }

        /// <summary>
        /// Writes the boundary of each non-empty feature as one output piece, with attributes
        /// copied through the field mapping.
        /// </summary>
        private class BoundaryOperator : ProgressReportingOperator
        {
            public BoundaryOperator( Multipart2SinglepartConverter converter )
                : base( converter )
            {
            }

            protected override void PreprocessRow( IRow row, TrackCancelHelper tracker )
            {
                var geometry = GetInputGeometry( (IFeature) row );
                // Null or empty shapes push nothing, so the following ProcessRow finds an empty
                // stack and returns false.
                if ( GeometryUtils.IsNullOrEmpty( geometry ) )
                {
                    return;
                }
                geometries.Push( geometry );
            }

            /// <summary>
            /// Returns true after writing one popped piece, and false once the stack holds nothing.
            /// </summary>
            protected override bool ProcessRow( IRow row, TrackCancelHelper tracker )
            {
                if ( geometries.Count > 0 )
                {
                    var item = geometries.Pop();
                    this.WriteShape( item );
                    // Attributes come from the source row through the converter's FieldMapping, so
                    // every piece of a feature carries the same values.
                    FillAttributes( _converter.FieldMapping, row );
                    return true;
                }
                return false;
            }

            protected override IGeometry GetInputGeometry( IFeature feature )
            {
                // For a polygon, the boundary is its outline as a polyline, and null stands in for
                // a missing or empty input.
                var geometry = base.GetInputGeometry( feature );
                if ( !GeometryUtils.IsNullOrEmpty( geometry ) )
                {
                    return ((ITopologicalOperator) geometry).Boundary;
                }
                return null;
            }
        }

        /// <summary>
        /// Adds a reusable spatial query that finds source features intersecting a given geometry,
        /// read through the converter's selection setting.
        /// </summary>
        private abstract class SpatialFilteredOperator : ProgressReportingOperator
        {
            private string oidFieldName;
            private string shapeFieldName;
            private ISpatialFilter spatialFilter;
            private SelectionInputCursorCreator cursorCreator;

            public SpatialFilteredOperator( SplitAdjacentPolylinesConverter converter )
                : base( converter )
            {
                // Requires the source table's AttributeTable to be a feature class, or this cast
                // throws.
                var fc = (IFeatureClass) converter.SourceTable.AttributeTable;
                oidFieldName = fc.OIDFieldName;
                shapeFieldName = fc.ShapeFieldName;
                // One filter object is shared by every query, fetching only the OID and shape
                // fields.
                spatialFilter = new SpatialFilterClass
                {
                    SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                    SubFields = string.Join( " ", new[] {oidFieldName, shapeFieldName} ),
                    GeometryField = shapeFieldName
                };
                // A recycling cursor reuses its row object between NextFeature calls, so callers
                // read each feature's shape and OID before moving to the next one.
                cursorCreator = new SelectionInputCursorCreator
                {
                    Table = _converter.SourceTable,
                    Filter = spatialFilter,
                    UseSelection = _converter.UseSelection,
                    Recycling = true
                };
            }

            /// <summary>
            /// Returns null for a null or empty geometry. Otherwise it points the shared filter at
            /// the geometry, sets a where clause formatted from the OID field name and the given
            /// oid, and opens a cursor.
            /// </summary>
            protected IFeatureCursor QueryFeatures( int oid, IGeometry geometry )
            {
                if ( GeometryUtils.IsNullOrEmpty( geometry ) )
                {
                    return null;
                }
                // Because the filter is shared, each call overwrites the geometry and where clause
                // of the previous query.
                spatialFilter.Geometry = geometry;
                spatialFilter.WhereClause = String.Format( StringLookup.Decrypt( "", 59744 ), oidFieldName, oid );
                var tracker = new TrackCancelHelper( null );
                int count;
                return cursorCreator.CreateCursor( tracker, out count ) as IFeatureCursor;
            }

            /// <summary>
            /// Waits for pending finalizers before collecting. Only PostprocessRow calls this,
            /// every 100 rows.
            /// </summary>
            protected override void CollectGarbage()
            {
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Splits each boundary into segments shared with higher-OID neighbours plus a leftover,
        /// and pairs each piece with the two object IDs written to FirstFieldName and
        /// SecondFieldName.
        /// </summary>
        private class BoundaryDifferenceOperator : SpatialFilteredOperator
        {
            /// <summary>
            /// Kept parallel to geometries: every push onto one is matched by a push onto the
            /// other, so the pops in ProcessRow stay aligned.
            /// </summary>
            private Stack<SplitRecord> records = new Stack<SplitRecord>();
            /// <summary>
            /// Shared segments emitted for earlier rows. It is never cleared, and later boundaries
            /// subtract these so a segment already written is not written again from the other
            /// feature.
            /// </summary>
            private List<IGeometry> processedParts = new List<IGeometry>();
            private int firstFieldIndex;
            private int secondFieldIndex;

            public BoundaryDifferenceOperator( SplitAdjacentPolylinesConverter converter )
                : base( converter )
            {
                // FindField returns -1 when a name is absent from the output table.
                firstFieldIndex = _converter.OutputTable.FindField( converter.FirstFieldName );
                secondFieldIndex = _converter.OutputTable.FindField( converter.SecondFieldName );
            }

            protected override void PreprocessRow( IRow row, TrackCancelHelper tracker )
            {
                IGeometry fg;
                int duoid;
                IPolyline intersection;
                var thisOid = row.OID;
                var s = ((IFeature) row).Shape;
                var geom = (ITopologicalOperator2) s;
                if ( geom == null )
                {
                    return;
                }
                // The boundary replaces the shape and is simplified before any relational or
                // topological operation on it.
                s = geom.Boundary;
                geom = (ITopologicalOperator2) s;
                AttributeTableProcessor.SimplifyGeometry( geom, true );
                tracker.VerifyCancellation<UserCancelException>();

                // Parts that are disjoint from the current boundary are skipped. Each overlapping
                // part is subtracted, narrowing both geom and s.
                foreach ( var part in processedParts )
                {
                    if ( ((IRelationalOperator) s).Disjoint( part ) )
                    {
                        continue;
                    }
                    geom = (ITopologicalOperator2) geom.Difference( part );
                    s = AttributeTableProcessor.SimplifyGeometry( geom, true ) as IGeometry;
                }
                IFeatureCursor cursor = QueryFeatures( thisOid, s );
                if ( cursor != null )
                {
                    try
                    {
                        IFeature otherFeature;
                        while ( ( otherFeature = cursor.NextFeature() ) != null )
                        {
                            tracker.VerifyCancellation<UserCancelException>();

                            fg = otherFeature.Shape;
                            duoid = otherFeature.OID;
                            // Pairs are handled only from the smaller-OID side. For features 5 and
                            // 9 sharing an edge, the piece is produced while row 5 is processed,
                            // and row 9 skips neighbour 5.
                            if ( duoid < thisOid )
                            {
                                continue;
                            }
                            fg = ((ITopologicalOperator2) fg).Boundary;

                            // Asking for a 1-dimensional result keeps only shared line segments
                            // and drops points where boundaries merely touch.
                            intersection = geom.Intersect( fg,
                                esriGeometryDimension.esriGeometry1Dimension ) as IPolyline;
                            AttributeTableProcessor.SimplifyGeometry( intersection as ITopologicalOperator, true );

                            // Example: a boundary of length 10 sharing 3 units with the neighbour
                            // yields a 3-unit piece recorded as this OID and the neighbour's OID.
                            // The remaining 7 units become geom, which the next neighbour is
                            // tested against.
                            var difference = geom.Difference( intersection ) as IPolyline;
                            if ( !GeometryUtils.IsNullOrEmpty( intersection ) )
                            {
                                geometries.Push( intersection );
                                processedParts.Add( intersection );
                                records.Push( new SplitRecord( thisOid, duoid ) );
                            }
                            geom = (ITopologicalOperator2) difference;
                            s = AttributeTableProcessor.SimplifyGeometry( geom, true ) as IGeometry;
                        }
                    }
                    finally
                    {
                        // Releases the COM cursor even when VerifyCancellation throws
                        // UserCancelException partway through.
                        if ( cursor != null )
                        {
                            Marshal.ReleaseComObject( cursor );
                        }
                    }
                }
                // Whatever boundary remains after removing shared segments is written with
                // TargetOid -1, meaning no neighbour.
                if ( !GeometryUtils.IsNullOrEmpty( s ) )
                {
                    geometries.Push( s );
                    records.Push( new SplitRecord( thisOid, -1 ) );
                }
            }

            /// <summary>
            /// Only the two OID fields and the shape are written here; no field mapping is applied
            /// in this operator.
            /// </summary>
            protected override bool ProcessRow( IRow row, TrackCancelHelper tracker )
            {
                if ( geometries.Count > 0 )
                {
                    var info = records.Pop();
                    this.SetRowValue( firstFieldIndex, info.SourceOid );
                    this.SetRowValue( secondFieldIndex, info.TargetOid );
                    this.WriteShape( geometries.Pop() );
                    return true;
                }
                return false;
            }

            /// <summary>
            /// One immutable pair of object IDs: the row being split and the neighbour that shares
            /// the piece, or -1.
            /// </summary>
            internal class SplitRecord
            {
                private int sourceOid;
                private int targetOid;

                public SplitRecord( int fo, int so )
                {
                    SourceOid = fo;
                    TargetOid = so;
                }

                public int SourceOid
                {
                    get { return sourceOid; }
                    private set { sourceOid = value; }
                }

                public int TargetOid
                {
                    get { return targetOid; }
                    private set { targetOid = value; }
                }
            }
        }

        /// <summary>
        /// Splits each boundary repeatedly against intersecting features, keeping both the shared
        /// and unshared pieces, and copies the source attributes onto every piece.
        /// </summary>
        private class BoundaryIntersectionOperator : SpatialFilteredOperator
        {
            public BoundaryIntersectionOperator( SplitAdjacentPolylinesConverter converter )
                : base( converter )
            {
            }

            protected override void PreprocessRow( IRow row, TrackCancelHelper tracker )
            {
                IGeometry fg;
                IPolyline intersection, difference;

                var thisOid = row.OID;
                var s = ((IFeature) row).Shape;
                var geom = (ITopologicalOperator2) s;
                if ( geom == null )
                {
                    return;
                }
                // Both the shape and the boundary taken from it are simplified before use.
                AttributeTableProcessor.SimplifyGeometry( geom, true );
                s = geom.Boundary;

                IFeatureCursor cursor = QueryFeatures( thisOid, s );
                var parts = new Stack<IGeometry>();
                parts.Push( s );
                if ( cursor != null )
                {
                    try
                    {
                        IFeature otherFeature;
                        while ( ( otherFeature = cursor.NextFeature() ) != null )
                        {
                            tracker.VerifyCancellation<UserCancelException>();
                            fg = otherFeature.Shape;
                            var otherOperator = (ITopologicalOperator2) fg;
                            AttributeTableProcessor.SimplifyGeometry( otherOperator, true );
                            fg = otherOperator.Boundary;

                            // Only the top of the stack is split by each neighbour. Starting from
                            // [B], neighbour 1 gives [I1, D1]. Neighbour 2 then pops D1 and gives
                            // [I1, I2, D2], so I1 is never split again.
                            var geotopOp = (ITopologicalOperator2) parts.Pop();
                            AttributeTableProcessor.SimplifyGeometry( geotopOp, true );
                            intersection = geotopOp.Intersect( fg, esriGeometryDimension.esriGeometry1Dimension ) as IPolyline;
                            AttributeTableProcessor.SimplifyGeometry( geotopOp, true );
                            difference = geotopOp.Difference( intersection ) as IPolyline;
                            AttributeTableProcessor.SimplifyGeometry( geotopOp, true );

                            // Empty results are not pushed, so if the popped piece does not meet
                            // this neighbour, only its difference goes back on the stack.
                            if ( !GeometryUtils.IsNullOrEmpty( intersection ) )
                            {
                                parts.Push( intersection );
                            }
                            if ( !GeometryUtils.IsNullOrEmpty( difference ) )
                            {
                                parts.Push( difference );
                            }
                        }
                    }
                    finally
                    {
                        if ( cursor != null )
                        {
                            Marshal.ReleaseComObject( cursor );
                        }
                    }
                }
                // Replaces the shared stack with this row's pieces, so anything left over from a
                // previous row is dropped.
                geometries = parts;
            }

            /// <summary>
            /// Writes one piece per call with the source row's mapped attributes, and returns false
            /// once the stack is exhausted.
            /// </summary>
            protected override bool ProcessRow( IRow row, TrackCancelHelper tracker )
            {
                if ( geometries.Count > 0 )
                {
                    this.WriteShape( geometries.Pop() );
                    FillAttributes( _converter.FieldMapping, row );
                    return true;
                }
                return false;
            }
        }
    }
}
