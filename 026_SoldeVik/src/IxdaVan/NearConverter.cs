/*
 * Writes the results of a nearest-feature search into a flat output table, one row per result.
 * CreateInputCursor stores the tracker that MakeOperator later passes on, so MakeOperator relies
 * on that call having come first. MakeOperator turns the NearOptions into MeasurementSettings,
 * builds one NearSearch over the source table and the near layers, and hands it to NearOperator.
 * For each input row the operator gets that row's results and inserts up to MaxResults rows
 * through a single insert cursor and row buffer, then releases the cursor when processing
 * finishes. Parameters, OutputTable, FieldIndexes and FeatureLayers must be set before processing
 * starts.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.Near;
using BriteTra.Resources;

// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    internal sealed class NearConverter : AttributeTableProcessor
    {
        /// <summary>
        /// Stays null until CreateInputCursor runs, and is then shared with NearSearch and
        /// NearOperator.
        /// </summary>
        private TrackCancelHelper _mTracker;
        private NearSearch _mNearSearch;
        /// <summary>
        /// Becomes UseSelection on the input cursor, so true limits the run to the selected rows of
        /// SourceTable.
        /// </summary>
        private readonly bool _mBFromSelection;
        private NearOptions _mOptions;
        private ITable _mOutputTable;
        private NearFieldIndexesHolder _mFieldsIndexes;
        private IFeatureLayer[] _mNearLayers;
        /// <summary>
        /// Set to true by NearOperator when a path value had to be cut to fit its column; nothing
        /// here resets it to false.
        /// </summary>
        private bool _mBLabelTrimmed;

        public NearConverter(IAttributeTable inputTable, bool bFromSelection)
            : base(inputTable, false)
        {
            _mBFromSelection = bFromSelection;
        }

        public NearOptions Parameters
        {
            get { return _mOptions; }
            set { _mOptions = value; }
        }
        public ITable OutputTable
        {
            get { return _mOutputTable; }
            set { _mOutputTable = value; }
        }
        public NearFieldIndexesHolder FieldIndexes
        {
            get { return _mFieldsIndexes; }
            set { _mFieldsIndexes = value; }
        }
        public IFeatureLayer[] FeatureLayers
        {
            get { return _mNearLayers; }
            set { _mNearLayers = value; }
        }
        public bool LabelTrimmed
        {
            get { return _mBLabelTrimmed; }
            set { _mBLabelTrimmed = value; }
        }

        /// <summary>
        /// Reads all of SourceTable with no filter. Recycling is on, so the cursor reuses its row
        /// object, and no row reference should be kept past a single DoOperate call.
        /// </summary>
        protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            _mTracker = tracker;
            return new SelectionInputCursorCreator
                       {
                           Table = SourceTable,
                           Filter = null,
                           UseSelection = _mBFromSelection,
                           Recycling = true
                       }.CreateCursor(tracker, out count);
        }

        protected override RowOperator MakeOperator(ICursor inputCursor)
        {
            // FlagThree is true if either UseInputFid or UseDatasetPath is set (the options that
            // write NearPoint X and Y), FlagFour if UseYField or UseInputXField is set
            // (DistanceAlong and LineSide), and FlagFive follows UseXField (Angle).
            var measurementSettings = new MeasurementSettings
                                          {
                                              FlagOne = Parameters.ShowLines,
                                              FlagTwo = Parameters.ShowPoints,
                                              FlagThree = Parameters.UseInputFid || Parameters.UseDatasetPath,
                                              FlagFour = Parameters.UseYField || Parameters.UseInputXField,
                                              FlagFive = Parameters.UseXField,
                                              LengthMeasurement = Parameters.LengthType,
                                              MapUnits = Parameters.DistanceUnits,
                                              Tolerance = Parameters.SearchRadius,
                                              DisplayUnits = Parameters.RadiusUnits
                                          };

            _mNearSearch = new NearSearch(SourceTable, FeatureLayers, measurementSettings, _mTracker);
            return new NearOperator(this, _mNearSearch, _mTracker);
        }

        protected override IDataset GetOutputDataset()
        {
            return (IDataset) OutputTable;
        }

        private sealed class NearOperator : RowOperator
        {
            /// <summary>
            /// Read on every result for Parameters and FieldIndexes, and written back through
            /// LabelTrimmed.
            /// </summary>
            private readonly NearConverter _mParent;
            private readonly NearSearch _mNearSearch;
            private readonly TrackCancelHelper _mTracker;
            /// <summary>
            /// One buffered insert cursor and one row buffer serve the whole run; each result
            /// overwrites the enabled columns of the buffer before it is inserted.
            /// </summary>
            private readonly ICursor _mInsertCursor;
            private readonly IRowBuffer _mRowBuffer;
            private IReadOnlyList<NearSearch.NearResult> _mNearResults;
            private int _mIResultIndex;

            public NearOperator(NearConverter parent, NearSearch nearSearch, TrackCancelHelper tracker)
            {
                _mParent = parent;
                _mNearSearch = nearSearch;
                _mTracker = tracker;
                _mRowBuffer = _mParent.OutputTable.CreateRowBuffer();
                _mInsertCursor = _mParent.OutputTable.Insert(true);
            }

            protected override string DoDescription(long count)
            {
                return string.Format(Resource.TransferConvertCommandProcess, count);
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                AttributeTableProcessor.ThrowIfCancelled(tracker);

                // MaxResults goes to FindNearest and is enforced again by the loop below, so no
                // more rows are written even if more results come back.
                _mNearResults = _mNearSearch.FindNearest((IFeature) row, _mParent.Parameters.MaxResults);
                _mIResultIndex = 0;

                int? maxResults = _mParent.Parameters.MaxResults;
                // A null MaxResults means no limit. For example, with MaxResults 3 and 5 results,
                // 3 rows are inserted; with null, all 5 are; with 0, none are.
                int limit = maxResults.HasValue ? maxResults.GetValueOrDefault() : int.MaxValue;

                while (_mIResultIndex < _mNearResults.Count && _mIResultIndex < limit)
                {
                    AttributeTableProcessor.ThrowIfCancelled(tracker);
                    WriteResultFields(_mNearResults[_mIResultIndex]);
                    _mInsertCursor.InsertRow(_mRowBuffer);
                    _mIResultIndex++;
                }
            }

            protected override void DoFinish(TrackCancelHelper tracker)
            {
                // The insert cursor is a COM object, so it is released here instead of waiting for
                // the garbage collector.
                if (_mInsertCursor != null && Marshal.IsComObject(_mInsertCursor))
                    Marshal.ReleaseComObject(_mInsertCursor);

                base.DoFinish(tracker);
            }

            /// <summary>
            /// Each option writes one column at its index from FieldIndexes; a column whose option
            /// is off keeps its value in the shared buffer.
            /// </summary>
            private void WriteResultFields(NearSearch.NearResult result)
            {
                NearOptions options = _mParent.Parameters;
                NearFieldIndexesHolder indexes = _mParent.FieldIndexes;

                if (options.UseYField)
                {
                    double? partDistance = result.PartDistance;
                    // A missing PartDistance is stored as -1.
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.DistanceAlong,
                                                      partDistance.HasValue ? partDistance.GetValueOrDefault() : -1d);
                }

                if (options.UseInputXField)
                {
                    // Encoded as 1 when IsRightSide is true, 0 when false and -1 when it is null.
                    int side = result.IsRightSide.HasValue ? (result.IsRightSide.Value ? 1 : 0) : -1;
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.LineSide, side);
                }

                if (options.UseGeodesic)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.Distance, result.Distance);

                if (options.UseInputYField)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.InputFid, result.SourceObjectId);

                if (options.AppendToTable)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.Fid, result.ObjectId);

                if (options.OverwriteExisting)
                {
                    string path = result.SourcePath;
                    IField field = _mRowBuffer.Fields.get_Field(indexes.DatasetPath);
                    // The path keeps its end. For example, a 120-character path in a 100-character
                    // field has excess 20, so the first 20 characters are dropped and the flag is
                    // raised.
                    int excess = path.Length - field.Length;
                    if (excess > 0)
                    {
                        path = path.Substring(excess);
                        _mParent.LabelTrimmed = true;
                    }
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.DatasetPath, path);
                }

                if (options.UseInputFid)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.X, result.NearPoint.X);

                if (options.UseDatasetPath)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.Y, result.NearPoint.Y);

                if (options.UseAngleField)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.InputX, result.SourcePoint.X);

                if (options.UseDistanceAlongField)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.InputY, result.SourcePoint.Y);

                if (options.UseXField)
                    RowBufferExtensions.SetFieldValue(_mRowBuffer, indexes.Angle, result.Bearing);
            }
        }
    }
}
