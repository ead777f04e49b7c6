/*
 * Reads source rows through a cursor that is sorted by the group fields and writes one or more
 * output rows for each run of equal group-key values. GroupedRowOperation sets up the sorted
 * cursor, and one of its nested row writers consumes the rows in that order. Each writer asks a
 * GroupKeyTracker whether the current row starts a new group. When it does, the writer flushes
 * what it gathered for the previous group to the output cursor, resets its accumulators and
 * captures the new key values. DoFinish flushes the last group, since no later key change triggers
 * it. The writers differ only in what a flush writes: aggregated attributes with one merged shape,
 * key values for each collected geometry, or one key value handed to the geometry collector.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;

namespace IxdaVan
{
    internal abstract class GroupedRowOperation : CursorCreatorConverter<SortedCursorCreator2>
    {
        private GroupConverterData _converterData;

        protected GroupedRowOperation(IAttributeTable table, bool useSelection, IQueryFilter query, IFeatureClass output, GroupConverterData data)
            : this(table, useSelection, query, output as ITable, data)
        {
        }

        protected GroupedRowOperation(IAttributeTable table, bool useSelection, IQueryFilter query, ITable output, GroupConverterData data)
            : base(table, false, query)
        {
            ConverterData = data;
            base.Creator.UseSelection = useSelection;
            // Sorting by the group fields makes the rows of one group arrive next to each other,
            // which GroupKeyTracker needs because it compares each row only with the last captured
            // keys. The optional order field then orders rows inside a group.
            base.Creator.SortFields = GetOrderByClause(data.GroupFieldIndexes, data.OrderField);
            OutputTable = output;
        }

        public GroupConverterData ConverterData
        {
            get { return _converterData; }
            private set { _converterData = value; }
        }

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            ResetUneditableIndexes(ConverterData.FieldMapping);
        }

        /// <summary>
        /// Field indexes that resolve to null are skipped. The first geometry field ends the list:
        /// with group indexes [2, 5, 7] where field 5 is geometry, only the names of fields 2 and 5
        /// are returned, and field 7 and the order field are left out.
        /// </summary>
        private string GetOrderByClause(IEnumerable<int> groupFields, IField orderField)
        {
            var fields = ((ITable)SourceTable).Fields;
            var fieldNames = new List<string>();
            
            foreach (int index in groupFields)
            {
                var field = fields.get_Field(index);
                if (field == null)
                    continue;

                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                {
                    fieldNames.Add(field.Name);
                    return string.Join(StringLookup.Decrypt("", 60992), fieldNames.ToArray());
                }

                fieldNames.Add(field.Name);
            }

            if (orderField != null)
                fieldNames.Add(orderField.Name);

            return string.Join(StringLookup.Decrypt("", 60992), fieldNames.ToArray());
        }

        public static ISpatialReference GetSpatialReference(IDataset dataset)
        {
            // Gives null when the dataset is null or is not a geo dataset, such as a plain table.
            // Callers then treat the spatial reference as unknown.
            var geoDataset = dataset as IGeoDataset;
            if (geoDataset != null)
                return geoDataset.SpatialReference;

            return null;
        }

        #region Nested types

        /// <summary>
        /// Holds the state of the group being built: the tracker of its key values, the collected
        /// shapes and the attribute aggregators.
        /// </summary>
        protected class AggregatingRowWriter : AttributeTableOutput.RowWriter
        {
            protected readonly GroupedRowOperation Parent;
            protected readonly GroupKeyTracker grouper;
            protected readonly IGeometryCollector MergeGeometry;
            protected readonly AggregatorCollection rowCollector;
            protected readonly ISpatialReference outputSpatialRef;
            /// <summary>
            /// Stays false when either spatial reference is unknown, so shapes are then added
            /// without being projected.
            /// </summary>
            protected readonly bool needsProjection;

            private int _rowCount;

            public AggregatingRowWriter(
                GroupedRowOperation parent,
                IGeometryCollector mergeGeometry,
                List<Aggregator> fieldConverters) : base(parent)
            {
                this.Parent = parent;
                this.grouper = new GroupKeyTracker(parent.ConverterData.GroupFieldIndexes);
                this.MergeGeometry = mergeGeometry;
                this.rowCollector = new AggregatorCollection(fieldConverters);
                outputSpatialRef = parent.ConverterData.OutputSpatialReference;

                var input = GetSpatialReference(Parent.SourceTable.AttributeTable as IDataset);

                if (input != null && outputSpatialRef != null)
                {
                    // Shapes are projected when the references differ, or when they match but
                    // their XY tolerances do not.
                    this.needsProjection = !((IClone)input).IsEqual((IClone)outputSpatialRef) ||
                                           !((ISpatialReferenceTolerance) input).IsXYToleranceEqual(outputSpatialRef);
                }
            }

            /// <summary>
            /// Example: rows with keys A, A, B. Row 1 starts a group, but nothing is flushed
            /// because _rowCount is 0. Row 2 only accumulates. Row 3 flushes group A and then
            /// starts group B.
            /// </summary>
            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                PreprocessRow(row);
                if (grouper.MatchesCurrentGroup(row))
                {
                    // The finally block resets the group state even if the flush throws, so the
                    // next group never mixes with rows of the failed one.
                    try
                    {
                        // save attribute values.
                        if (_rowCount > 0)
                            FlushAggregates();
                    }
                    finally
                    {
                        _rowCount = 0;

                        // flush existing data.
                        if (MergeGeometry != null)
                            MergeGeometry.Commit();
                        // Keys are captured only after the flush, so a flush still sees the
                        // previous group's key values, which subclass flushes write out.
                        grouper.CaptureGroupValues(row);
                        rowCollector.ResetAll();
                    }
                }

                // accumulate shape.
                if (row is IFeature && MergeGeometry != null)
                {
                    // ShapeCopy is used so that simplifying and projecting change a copy and not
                    // the source feature.
                    var shape = ((IFeature) row).ShapeCopy;
                    AttributeTableProcessor.SimplifyGeometry(shape as ITopologicalOperator, true);
                    if (needsProjection && shape != null)
                        shape.Project(outputSpatialRef);

                    // Null and empty shapes are not collected, but the row's attributes are still
                    // aggregated.
                    if (shape != null && !shape.IsEmpty)
                        MergeGeometry.Add(shape);
                }

                // accumulate data.
                rowCollector.Add(row);
                // A zero count means no rows have been gathered, so there is nothing to flush.
                _rowCount++;

                PostprocessRow(row);
            }

            protected override string DoDescription(long count)
            {
                return string.Format(SoldeVik.Common.Properties.Resources.TextResource28, count);
            }

            protected virtual void PreprocessRow(IRow row)
            { }

            protected virtual void FlushAggregates()
            {
                // The merged geometry may be null when there is no collector or it returns
                // nothing. In that case no shape is written, but attributes are still written.
                IGeometry geometry = null;
                if (MergeGeometry != null)
                    geometry = MergeGeometry.GetGeometry(Parent.ConverterData.UseOrder);

                // project merged geometry and write it.
                if (geometry != null)
                {
                    geometry.Project(outputSpatialRef);
                    this.WriteShape(geometry);
                }

                // save attribute values.
                foreach (var item in rowCollector.Aggregators)
                {
                    // Aggregators with no output field (index -1) and no-op aggregators add
                    // nothing to the row.
                    if (item is NoOpAggregator)
                        continue;

                    if (item.OutputRowIndex == -1)
                        continue;

                    // Geometry aggregators get the merged geometry, which may be null, before
                    // their value is read, so their value can depend on it.
                    var converter = item as GeometryAggregator;
                    if (converter != null)
                        converter.ProcessGeometry(geometry);

                    // Null becomes DBNull, but shapefile outputs are then given null instead.
                    // Other outputs receive DBNull.
                    object value = item.Value;
                    if (value == null)
                        value = DBNull.Value;

                    if (value == DBNull.Value)
                    {
                        if (SoldeVik.Utils.AL.TableUtils.IsShapefileDataset(Parent.GetOutputDataset()))
                            value = null;
                    }

                    // save value to output row.
                    this.SetRowValue(item.OutputRowIndex, value);
                }

                // Exactly one output row is inserted for each group.
                this.Cursor.InsertRow(this.RowBuffer);
            }

            protected virtual void PostprocessRow(IRow row)
            { }

            /// <summary>
            /// The last group is flushed here, and the collector is cleared even if that flush
            /// fails.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                if (_rowCount > 0)
                {
                    try
                    {
                        FlushAggregates();
                    }
                    finally
                    {
                        if (MergeGeometry != null)
                            MergeGeometry.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one output row for each geometry the collector returns for a group, with the
        /// group key values copied into the given output fields. The aggregators are never reset,
        /// fed or read. Shapes are collected as they are, without being simplified or projected.
        /// </summary>
        protected class GroupIndexRowWriter : AggregatingRowWriter
        {
            private int _count = 0;
            private List<int> _outputIndexes;
            private bool _useNullValues;

            public GroupIndexRowWriter(
                GroupedRowOperation parent,
                IGeometryCollector mergeGeometry,
                List<int> outputIndexes,
                List<Aggregator> fieldConverters,
                bool useNullValues)
                : base(parent, mergeGeometry, fieldConverters)
            {
                _outputIndexes = outputIndexes;
                _useNullValues = useNullValues;
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                PreprocessRow(row);

                if (grouper.MatchesCurrentGroup(row))
                {
                    try
                    {
                        if (_count > 0)
                            FlushAggregates();
                    }
                    finally
                    {
                        // Only the count, the collector and the keys are reset, because this
                        // writer keeps no attribute aggregates.
                        _count = 0;

                        // flush existing data.
                        if (MergeGeometry != null)
                            MergeGeometry.Commit();
                        grouper.CaptureGroupValues(row);
                    }
                }

                // accumulate shape.
                if (row is IFeature && MergeGeometry != null)
                {
                    var shape = ((IFeature) row).ShapeCopy;
                    if (shape != null && !shape.IsEmpty)
                        MergeGeometry.Add(shape);
                }

                ++_count;

                PostprocessRow(row);
            }

            protected override void FlushAggregates()
            {
                if (MergeGeometry != null)
                {
                    var geoms = MergeGeometry.GetGeometries();
                    foreach (var geom in geoms)
                    {
                        WriteShape(geom);

                        // The i-th captured key goes to the i-th output index. The output index
                        // list must not be longer than the group key list.
                        if (_outputIndexes != null && _outputIndexes.Count > 0)
                        {
                            // save group values.
                            var keys = grouper.GroupKeyList;
                            object value;
                            int index;

                            for (int i = 0; i < _outputIndexes.Count; i++)
                            {
                                value = keys[i].Value;
                                if (value == null || Convert.IsDBNull(value))
                                {
                                    // Missing key values are written as null when _useNullValues
                                    // is set, and as DBNull otherwise.
                                    bool useNull = _useNullValues;
                                    value = (useNull)
                                                ? null
                                                : DBNull.Value;
                                }
                                index = _outputIndexes[i];
                                this.RowBuffer.set_Value(index, value);
                            }
                        }

                        // With no collector nothing is inserted, so groups produce no rows.
                        this.Cursor.InsertRow(this.RowBuffer);
                    }
                }
            }

            /// <summary>
            /// Flushes the group still open when the rows run out.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                if (_count > 0)
                {
                    try
                    {
                        FlushAggregates();
                    }
                    finally
                    {
                        MergeGeometry.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// For each group, puts the first group key value into one output field and lets the
        /// geometry collector insert the group's rows itself.
        /// </summary>
        protected class IndexedValueRowWriter : AggregatingRowWriter
        {
            private int _count;
            private readonly int _valueFieldIndex;

            public IndexedValueRowWriter(
                GroupedRowOperation parent,
                IGeometryCollector mergeGeometry,
                int mergeFieldIndex,
                List<Aggregator> fieldConverters)
                : base(parent, mergeGeometry, fieldConverters)
            {
                _valueFieldIndex = mergeFieldIndex;
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                PreprocessRow(row);

                if (grouper.MatchesCurrentGroup(row))
                {
                    try
                    {
                        if (_count > 0)
                            FlushAggregates();
                    }
                    finally
                    {
                        _count = 0;

                        // flush existing data.
                        if (MergeGeometry != null)
                            MergeGeometry.Commit();
                        grouper.CaptureGroupValues(row);
                    }
                }

                // accumulate shape.
                if (row is IFeature && MergeGeometry != null)
                {
                    var shape = ((IFeature) row).ShapeCopy;
                    if (shape != null && !shape.IsEmpty)
                        MergeGeometry.Add(shape);
                }

                _count++;

                PostprocessRow(row);
            }

            protected override void FlushAggregates()
            {
                // Without a collector a flush writes nothing, not even the key value.
                if (MergeGeometry == null)
                    return;

                // save group value.
                if (_valueFieldIndex >= 0)
                {
                    var keys = grouper.GroupKeyList;
                    if (keys != null && keys.Count > 0)
                        RowBuffer.set_Value(_valueFieldIndex, keys[0].Value);
                }

                // The collector decides how many rows it inserts through the cursor and the
                // prepared row buffer.
                MergeGeometry.WriteTo(this.Cursor, this.RowBuffer);
            }

            protected override void DoFinish(TrackCancelHelper tracker)
            {
                if (_count > 0)
                {
                    try
                    {
                        FlushAggregates();
                    }
                    finally
                    {
                        if (MergeGeometry != null)
                            MergeGeometry.Clear();
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Remembers the key values of the current group and reports whether a row starts a new group.
    /// </summary>
    internal class GroupKeyTracker
    {
        private int _count = 0;
        private readonly List<GroupKey> _keys;

        public GroupKeyTracker(List<int> fields)
        {
            _keys = new List<GroupKey>(fields.Count());
            // Creates one key per field index, in the given order. Their values stay null until
            // the first capture.
            _keys.AddRange(fields.Select(index => new GroupKey { ColumnIndex = index }));
        }

        /// <summary>
        /// Returns true when the row starts a new group: always for the first row, and later
        /// whenever any key value differs. With no key fields, every row after the first returns
        /// false, so the whole input forms one group.
        /// </summary>
        public bool MatchesCurrentGroup(IRow row)
        {
            if (_count == 0)
                return true;

            // Keys are compared from last to first, and the first difference ends the check.
            // Example: captured (A, 1) and row (A, 2) differ at the last key, so this returns
            // true. object.Equals compares boxed numbers and strings by value.
            for (int i = _keys.Count - 1; i >= 0; --i )
            {
                object rowValue = row.get_Value(_keys[i].ColumnIndex);
                if (!object.Equals(_keys[i].Value, rowValue))
                    return true;
            }

            return false;
        }

        public void CaptureGroupValues(IRow row)
        {
            foreach (var item in _keys)
                item.Value = row.get_Value(item.ColumnIndex);

            // The count only tells whether a group has been captured yet. It is never reset.
            _count++;
        }

        internal List<GroupKey> GroupKeyList
        {
            get { return _keys; }
        }

        internal class GroupKey
        {
            private int _columnIndex;
            private object _value;

            internal int ColumnIndex
            {
                get { return _columnIndex; }
                set { _columnIndex = value; }
            }

            internal object Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }
    }
}
