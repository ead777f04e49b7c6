/*
 * Copies rows from an attribute table into an output table, marking runs of rows that share the
 * same values in the chosen fields, and optionally the same geometry. CreateInputCursor builds a
 * cursor sorted so that the chosen non-shape fields lead. MakeOperator then hands each row in that
 * order to RowWriteOperator. The operator notices when the chosen field values change from one row
 * to the next. When the shape field is chosen, it holds each run's geometries in memory and splits
 * the run into groups of equal geometry before writing. Each written row can carry a grouping
 * index that marks the first row of a group or numbers the groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace IxdaVan
{
    /// <summary>
    /// The base constructor receives false together with the input table; ProcessingSettings holds
    /// every choice that drives the sort and the output.
    /// </summary>
    sealed class FieldOrderedCursorTool : AttributeTableProcessor
    {
        private ProcessingSettings _parameter;

        /// <summary>
        /// Holds the tracker passed to CreateInputCursor so that MakeOperator can give it to the
        /// geometry comparer; it stays null until CreateInputCursor has run.
        /// </summary>
        private TrackCancelHelper _tracker;

        public FieldOrderedCursorTool(IAttributeTable inputTable, ProcessingSettings parameter)
            : base(inputTable, false)
        {
            _parameter = parameter;
        }

        private TrackCancelHelper Tracker
        {
            get { return _tracker; }
            set { _tracker = value; }
        }

        /// <summary>
        /// Returns null when the table is not a feature class, so a plain table never has a shape
        /// field.
        /// </summary>
        private string ShapeFieldName
        {
            get
            {
                IFeatureClass inputFeatureClass = Table as IFeatureClass;
                return inputFeatureClass == null ? null : inputFeatureClass.ShapeFieldName;
            }
        }

        /// <summary>
        /// Returns -1 unless the shape field is among the chosen fields; a value of -1 makes the
        /// operator skip geometry grouping and write rows straight away.
        /// </summary>
        private int ShapeFieldIndex
        {
            get
            {
                var shapeField = ShapeFieldName;
                if (!_parameter.FieldNames.Contains(shapeField))
                    return -1;

                return Table.FindField(shapeField);
            }
        }

        /// <summary>
        /// Lists the chosen fields without the shape field. It is lazy and re-filters on each
        /// enumeration, so every consumer sees the current FieldNames.
        /// </summary>
        private IEnumerable<string> ExceptField
        {
            get
            {
                return _parameter.FieldNames.Where(f => f != ShapeFieldName);
            }
        }

        /// <summary>
        /// Builds the sort keys: each chosen non-shape field sorts ascending first, followed by any
        /// FieldOrderList entries whose names (case-insensitive) are not already keys. For example,
        /// FieldNames {Shape, A} and FieldOrderList {A desc, B desc} give A asc, B desc. Making the
        /// chosen fields lead keeps rows with equal values next to each other, which FlagsChanged
        /// relies on.
        /// </summary>
        private IEnumerable<FieldOrderInfo> FieldOrderInfos
        {
            get
            {
                var exceptFieldList =
                    ExceptField.Select(f => f.ToLower()).ToList();

                return
                    ExceptField.Select(fName => new FieldOrderInfo() { FieldName = fName, SortOrder = SortOrder.Asc })
                    .Union(_parameter.FieldOrderList.Where(a => !exceptFieldList.Contains((a.FieldName.ToLower()))));
            }
        }

        /// <summary>
        /// Records the tracker first, because MakeOperator reads it afterwards to set CancelTracker
        /// on the operator.
        /// </summary>
        protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            Tracker = tracker;
            var reader = new SortedCursorCreator
            {
                SortFields = FieldOrderInfos.ToList(),
                Table = SourceTable,
                Filter = null,
                UseSelection = _parameter.UseSelection,
                Recycling = true
            };
            return reader.CreateCursor(tracker, out count);
        }

        /// <summary>
        /// Field indexes are resolved lazily with FindField, and the shape field is left out
        /// because geometry is compared separately through GeometryFieldIndex.
        /// </summary>
        protected override RowOperator MakeOperator(ICursor inputCursor)
        {
            var settings = new RowWriteOperator.OperatorSettings
            {
                InputTable = this.Table,
                OutputTable = _parameter.OutputTable,
                FieldIndexes = ExceptField.Select(f => Table.FindField(f)),
                GeometryFieldIndex = this.ShapeFieldIndex,
                GroupingIndexField = _parameter.GroupingIndexField,
                CopyFieldIndexes = _parameter.CopyFieldIndexes,
                OutputEnabled = _parameter.OutputEnabled,
                GroupingMode = _parameter.GroupingMode,
                OutputRecordsMode = _parameter.OutputRecordsMode,
                XYTolerance = _parameter.XYTolerance,
                ZTolerance = _parameter.ZTolerance,
                CompareMAware = _parameter.CompareMAware,
                CompareZAware = _parameter.CompareZAware,
                CancelTracker = Tracker
            };
            return new RowWriteOperator(settings);
        }

        protected override IDataset GetOutputDataset()
        {
            return (IDataset)_parameter.OutputTable;
        }

        /// <summary>
        /// Streams sorted rows and detects runs of equal chosen-field values. With a geometry field
        /// it holds a run until the next change or DoFinish and then writes it one geometry group
        /// at a time; otherwise it writes each row as it arrives.
        /// </summary>
        private sealed class RowWriteOperator : RowOperator
        {
            private OperatorSettings _param;

            private ICursor _outputCursor;

            private IRowBuffer _outputRowBuffer;

            /// <summary>
            /// Holds the last seen value for each compared field index. Every value starts as null,
            /// so the first row counts as a change unless all of its compared values equal null.
            /// </summary>
            private readonly IDictionary<int, object> _flagValues;

            /// <summary>
            /// Counts how many groups have started, including groups whose rows ShouldWrite then
            /// skips; one_base mode writes this count as the group number.
            /// </summary>
            private int _writeCount;

            /// <summary>
            /// Holds the object IDs and geometry copies of the current run, waiting for WriteRows.
            /// </summary>
            private List<GeometryHolder> _inputRowHolders;

            public RowWriteOperator(OperatorSettings settings)
            {
                _inputRowHolders = new List<GeometryHolder>();
                _param = settings;
                _outputRowBuffer = _param.OutputTable.CreateRowBuffer();
                // One insert cursor and one reused row buffer serve every write; DoFinish releases
                // the cursor.
                _outputCursor = _param.OutputTable.Insert(true);
                _flagValues = _param.FieldIndexes.ToDictionary(i => i, i => (object)null);
            }

            protected override string DoDescription(long count)
            {
                return string.Format(Resources.TextResource28, count);
            }

            /// <summary>
            /// The previous run is written before the current row is buffered, so the current row
            /// becomes the start of the new run.
            /// </summary>
            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                bool isFirst = false;
                // When FieldIndexes is empty, FlagsChanged always returns false, so in geometry
                // mode every row joins a single run that is written only in DoFinish.
                if (FlagsChanged(row))
                {
                    isFirst = true;
                    SetFlags(row);
                    WriteRows();
                }

                if (_param.GeometryFieldIndex >= 0)
                {
                    var geometry = row.Value[_param.GeometryFieldIndex] as IGeometry;
                    // Empty geometries are stored as null, and the rest are cloned so the buffered
                    // copy does not depend on the row object after the cursor moves on.
                    geometry = GeometryUtils.IsNullOrEmpty(geometry) ? null : GeometryUtils.Clone<IGeometry>(geometry);
                    SetTolerance(geometry);
                    this._inputRowHolders.Add(new GeometryHolder()
                    {
                        ObjectId = row.OID,
                        Geometry = geometry
                    });
                }
                else
                {
                    // Without geometry grouping, isFirst is true only for the row that started a
                    // new run.
                    WriteRow(row, isFirst);
                }
            }

            /// <summary>
            /// Writes the last run, which no later change of values would trigger, and only then
            /// releases the insert cursor.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                WriteRows();

                if (_outputCursor != null && Marshal.IsComObject(_outputCursor))
                    Marshal.ReleaseComObject(_outputCursor);

                base.DoFinish(tracker);
            }

            /// <summary>
            /// Changes the tolerances on the clone's spatial reference so that later equality tests
            /// use them.
            /// </summary>
            private void SetTolerance(IGeometry geometry)
            {
                if (GeometryUtils.IsNullOrEmpty(geometry))
                    return;

                var spatialRef = geometry.SpatialReference;
                var spatialTolerance = spatialRef as ISpatialReferenceTolerance;
                var spatialResolution = spatialRef as ISpatialReferenceResolution;
                // The XY tolerance is applied only when it is at least twice the XY resolution;
                // otherwise the existing tolerance stays. For example, with a resolution of
                // 0.0001, a tolerance of 0.0002 is applied and 0.00015 is not. The Z tolerance is
                // set in every case.
                if (_param.XYTolerance >= spatialResolution.XYResolution[true] * 2)
                    spatialTolerance.XYTolerance = _param.XYTolerance;
                spatialTolerance.ZTolerance = _param.ZTolerance;
            }

            private void WriteRows()
            {
                // Does nothing in direct-write mode or when no rows are held, so the calls from
                // DoOperate and DoFinish are harmless there.
                if (_param.GeometryFieldIndex < 0 || !_inputRowHolders.Any())
                    return;

                // Each chunk holds the object IDs of one geometry group. Its rows are fetched
                // again from the input table so that all of their field values can be copied.
                foreach (var rows in GetNextChunks())
                {
                    ICursor cursor = null;
                    try
                    {
                        cursor = _param.InputTable.GetRows(rows, true);
                        // The first row returned for each group is marked as the group's first
                        // row.
                        bool isFirst = true;
                        IRow row;
                        while ((row = cursor.NextRow()) != null)
                        {
                            WriteRow(row, isFirst);

                            isFirst = false;
                        }
                    }
                    finally
                    {
                        if (cursor != null)
                            Marshal.ReleaseComObject(cursor);
                    }
                }

                // Clearing the buffer here keeps the next run from including rows of this one.
                _inputRowHolders.Clear();
            }

            /// <summary>
            /// The group count goes up before the ShouldWrite check, so groups that are left out
            /// still advance the numbering.
            /// </summary>
            private void WriteRow(IRow row, bool isFirst)
            {
                if (isFirst)
                    _writeCount++;

                if (!ShouldWrite(isFirst))
                    return;

                RowBufferExtensions.CopyFieldValues(_outputRowBuffer, _param.CopyFieldIndexes, row);

                SetGroupingIndex(isFirst);

                _outputCursor.InsertRow(_outputRowBuffer);
            }

            /// <summary>
            /// With OutputEnabled only the first row of each group is written. In Duplicates mode
            /// only the rows after the first are written. Otherwise every row is written.
            /// </summary>
            private bool ShouldWrite(bool isFirst)
            {
                if (_param.OutputEnabled && !isFirst)
                    return false;

                if (_param.OutputRecordsMode == OutputRecordsOption.Duplicates)
                    return !isFirst;

                return true;
            }

            /// <summary>
            /// A negative GroupingIndexField turns the index off. zero_base writes 0 on a group's
            /// first row and 1 on the rest. one_base writes the group number, so groups of 3 and 2
            /// rows get 1,1,1,2,2. Any other mode writes 0.
            /// </summary>
            private void SetGroupingIndex(bool isFirst)
            {
                if (_param.GroupingIndexField < 0)
                    return;
                int index = 0;
                switch (_param.GroupingMode)
                {
                    case GroupingIndexType.zero_base:
                        index = isFirst ? 0 : 1;
                        break;
                    case GroupingIndexType.one_base:
                        index = _writeCount;
                        break;
                }
                _outputRowBuffer.set_Value(_param.GroupingIndexField, index);
            }

            /// <summary>
            /// Stores the values of the current row so the next row is compared against them.
            /// </summary>
            private void SetFlags(IRow row)
            {
                foreach (var index in _param.FieldIndexes)
                    _flagValues[index] = row.Value[index];
            }

            /// <summary>
            /// Returns true at the first compared field whose value differs under object.Equals.
            /// </summary>
            private bool FlagsChanged(IRow row)
            {
                foreach (var pair in _flagValues)
                {
                    if (!object.Equals(pair.Value, row.Value[pair.Key]))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Groups the held rows by geometry in buffer order. Each group's key is the geometry
            /// of its first member, and a run of null geometries forms one group.
            /// </summary>
            private IEnumerable<int[]> GetNextChunks()
            {
                return
                    this._inputRowHolders.GroupBy(
                        holder => holder.Geometry,
                        holder => holder,
                        new GeometryEqualityComparer()
                        {
                            CancelTracker = _param.CancelTracker,
                            CompareZAware = _param.CompareZAware,
                            CompareMAware = _param.CompareMAware
                        }).Select(group => group.Select(holder => holder.ObjectId).ToArray());
            }

            public sealed class OperatorSettings
            {
                public ITable InputTable { get; set; }

                public ITable OutputTable { get; set; }

                public IEnumerable<int> FieldIndexes { get; set; }

                public int GeometryFieldIndex { get; set; }

                public int GroupingIndexField { get; set; }

                public IList<int> CopyFieldIndexes { get; set; }

                public bool OutputEnabled { get; set; }

                public GroupingIndexType GroupingMode { get; set; }

                public OutputRecordsOption OutputRecordsMode { get; set; }

                public double XYTolerance { get; set; }

                public double ZTolerance { get; set; }

                public bool CompareMAware { get; set; }

                public bool CompareZAware { get; set; }

                public TrackCancelHelper CancelTracker { get; set; }
            }

            /// <summary>
            /// Pairs an object ID with its geometry copy, or with null when the geometry was empty.
            /// </summary>
            internal sealed class GeometryHolder
            {
                public int ObjectId { get; set; }

                public IGeometry Geometry { get; set; }
            }

            /// <summary>
            /// Groups geometries by geometric equality. GetHashCode always returns 0, so GroupBy
            /// compares each geometry with the key of every group found so far.
            /// </summary>
            internal sealed class GeometryEqualityComparer : IEqualityComparer<IGeometry>
            {
                /// <summary>
                /// Counts calls to Equals so that cancellation is checked once every 1000
                /// comparisons.
                /// </summary>
                private int _count;

                public bool CompareMAware { get; set; }

                public bool CompareZAware { get; set; }

                public TrackCancelHelper CancelTracker { get; set; }

                public bool Equals(IGeometry geometry1, IGeometry geometry2)
                {
                    bool isEmpty1 = GeometryUtils.IsNullOrEmpty(geometry1);
                    bool isEmpty2 = GeometryUtils.IsNullOrEmpty(geometry2);
                    // Two null-or-empty geometries count as equal; one empty and one not are
                    // unequal.
                    if (isEmpty1 && isEmpty2)
                        return true;
                    if (isEmpty1 || isEmpty2)
                        return false;

                    bool? isEqual = null;
                    // When both flags are set, the full clone equality of IClone.IsEqual decides
                    // the result.
                    if (this.CompareMAware && this.CompareZAware)
                    {
                        isEqual = ((IClone)geometry1).IsEqual(geometry2 as IClone);
                    }
                    else if (this.CompareMAware ^ this.CompareZAware)
                    {
                        // When only one flag is set, awareness of that dimension is switched off
                        // on both geometries for the comparison and then restored to its earlier
                        // value. Geometries that lack the interface fall back to a plain IsEqual
                        // below.
                        if (this.CompareMAware)
                        {
                            var mAware1 = geometry1 as IMAware;
                            var mAware2 = geometry2 as IMAware;
                            if (mAware1 != null && mAware2 != null)
                            {
                                bool oldMAware1 = mAware1.MAware;
                                bool oldMAware2 = mAware2.MAware;
                                mAware1.MAware = false;
                                mAware2.MAware = false;
                                isEqual = ((IClone)geometry1).IsEqual(geometry2 as IClone);
                                mAware1.MAware = oldMAware1;
                                mAware2.MAware = oldMAware2;
                            }
                        }
                        else
                        {
                            var zAware1 = geometry1 as IZAware;
                            var zAware2 = geometry2 as IZAware;
                            if (zAware1 != null && zAware2 != null)
                            {
                                bool oldZAware1 = zAware1.ZAware;
                                bool oldZAware2 = zAware2.ZAware;
                                zAware1.ZAware = false;
                                zAware2.ZAware = false;
                                isEqual = ((IClone)geometry1).IsEqual(geometry2 as IClone);
                                zAware1.ZAware = oldZAware1;
                                zAware2.ZAware = oldZAware2;
                            }
                        }
                        if (isEqual.HasValue == false)
                            isEqual = ((IClone)geometry1).IsEqual(geometry2 as IClone);
                    }
                    else
                        isEqual = ((IRelationalOperator)geometry1).Equals(geometry2);

                    // The check goes through CancelTracker, so a cancelled run stops part-way
                    // through grouping with UserCancelException.
                    if (++_count % 1000 == 0)
                    {
                        CancelTracker.VerifyCancellation<UserCancelException>();
                    }

                    // Reached with a value in every branch; GetValueOrDefault would yield false
                    // only if none were set.
                    return isEqual.GetValueOrDefault();
                }

                public int GetHashCode(IGeometry obj)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Plain settings holder that the tool reads when it builds the sort keys and the operator
        /// settings. GroupingIndexField is a field index in the output buffer, with a negative
        /// value turning it off, and FieldNames may include the shape field to enable geometry
        /// grouping.
        /// </summary>
        public class ProcessingSettings
        {
            private bool _useSelection;

            private ITable _outputTable;

            private IList<int> _copyFieldIndexes;

            private IEnumerable<string> _fieldNames;

            private IList<FieldOrderInfo> _fieldOrderList;

            private int _groupingIndexField;

            private bool _outputEnabled;

            private OutputRecordsOption _outputRecordsMode;

            private GroupingIndexType _groupingMode;

            private double _xyTolerance;

            private double _zTolerance;

            private bool _compareMAware;

            private bool _compareZAware;

            public bool UseSelection
            {
                get { return _useSelection; }
                set { _useSelection = value; }
            }

            public ITable OutputTable
            {
                get { return _outputTable; }
                set { _outputTable = value; }
            }

            public IList<int> CopyFieldIndexes
            {
                get { return _copyFieldIndexes; }
                set { _copyFieldIndexes = value; }
            }

            public IEnumerable<string> FieldNames
            {
                get { return _fieldNames; }
                set { _fieldNames = value; }
            }

            public IList<FieldOrderInfo> FieldOrderList
            {
                get { return _fieldOrderList; }
                set { _fieldOrderList = value; }
            }

            public int GroupingIndexField
            {
                get { return _groupingIndexField; }
                set { _groupingIndexField = value; }
            }

            public bool OutputEnabled
            {
                get { return _outputEnabled; }
                set { _outputEnabled = value; }
            }

            public OutputRecordsOption OutputRecordsMode
            {
                get { return _outputRecordsMode; }
                set { _outputRecordsMode = value; }
            }

            public GroupingIndexType GroupingMode
            {
                get { return _groupingMode; }
                set { _groupingMode = value; }
            }

            public double XYTolerance
            {
                get { return _xyTolerance; }
                set { _xyTolerance = value; }
            }

            public double ZTolerance
            {
                get { return _zTolerance; }
                set { _zTolerance = value; }
            }

            public bool CompareMAware
            {
                get { return _compareMAware; }
                set { _compareMAware = value; }
            }

            public bool CompareZAware
            {
                get { return _compareZAware; }
                set { _compareZAware = value; }
            }
        }
    }
}
