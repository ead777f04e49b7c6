/*
 * Turns each nearest-feature result into a feature in OutputFeatureClass: a two-point polyline
 * from the source point to the near point, plus the chosen attribute columns. PrepareExecution
 * builds the NearSearch and stores the tracker, and MakeOperator hands both to
 * NearDecomposeOperator, so it relies on PrepareExecution having run first. For each input row,
 * PreprocessRow fetches and caches all results once. Each later ProcessRow call emits the next
 * result and returns false once the results or MaxResults run out. Column indexes are looked up by
 * name in the operator's own RowBuffer, and any column it cannot find is skipped.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Tools.Near;

// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    internal sealed class NearDecomposeConverter : DecomposeConverter
    {
        private TrackCancelHelper _mTracker;
        private NearSearch _mParameters;
        private NearFieldIndexesHolder _mFieldsIndexes;
        private NearOptions _mOptions;
        private IFeatureLayer[] _mNearLayers;
        /// <summary>
        /// Backs LabelTrimmed; becomes true when any path value was cut to fit its column and is
        /// never reset here.
        /// </summary>
        private bool _mBOverly;

        public NearDecomposeConverter(IAttributeTable inputTable, bool bFromSelection)
            : base(inputTable, bFromSelection, null)
        {
            // The input cursor reuses one row object, so rows must not be kept between calls.
            Creator.Recycling = true;
        }

        public NearFieldIndexesHolder FieldIndexes
        {
            get { return _mFieldsIndexes; }
            set { _mFieldsIndexes = value; }
        }
        public NearOptions Parameters
        {
            get { return _mOptions; }
            set { _mOptions = value; }
        }
        public IFeatureLayer[] FeatureLayers
        {
            get { return _mNearLayers; }
            set { _mNearLayers = value; }
        }
        public bool LabelTrimmed
        {
            get { return _mBOverly; }
            set { _mBOverly = value; }
        }

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            // Unlike NearConverter, FlagThree is always true here, whatever the options; the other
            // flags and units follow the options in the same way.
            var measurementSettings = new MeasurementSettings
                                          {
                                              FlagOne = _mOptions.ShowLines,
                                              FlagTwo = _mOptions.ShowPoints,
                                              FlagThree = true,
                                              FlagFour = _mOptions.UseYField || _mOptions.UseInputXField,
                                              FlagFive = _mOptions.UseXField,
                                              LengthMeasurement = _mOptions.LengthType,
                                              MapUnits = _mOptions.DistanceUnits,
                                              Tolerance = _mOptions.SearchRadius,
                                              DisplayUnits = _mOptions.RadiusUnits
                                          };

            // MakeOperator reads this tracker and the NearSearch, so PrepareExecution must run
            // before it.
            _mTracker = tracker;
            _mParameters = new NearSearch(SourceTable, FeatureLayers, measurementSettings, _mTracker);
        }

        protected override RowOperator MakeOperator(ICursor inputCursor)
        {
            return new NearDecomposeOperator(this, _mParameters, _mTracker);
        }

        private sealed class NearDecomposeOperator : DecomposeConverterOper
        {
            private readonly NearDecomposeConverter _mParent;
            private readonly NearSearch _mParameters;
            private readonly NearFieldIndexesHolder _mFieldsIndexes;
            private readonly TrackCancelHelper _mTracker;
            /// <summary>
            /// True when the output class uses a different coordinate system from the search,
            /// compared without the vertical system; in that case each line's endpoints are
            /// projected.
            /// </summary>
            private readonly bool _mBProjection;
            private IReadOnlyList<NearSearch.NearResult> _mNearResult;
            private int _mIResultIndex;
            /// <summary>
            /// Used to add an array of points to the polyline in one call.
            /// </summary>
            private readonly IGeometryBridge2 _mGeometryBridge =
                (IGeometryBridge2) SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment();

            public NearDecomposeOperator(NearDecomposeConverter parent, NearSearch nearParameters, TrackCancelHelper tracker)
                : base(parent)
            {
                _mParent = parent;
                _mTracker = tracker;
                _mParameters = nearParameters;
                ISpatialReference outputSpatialReference = ((IGeoDataset) _mParent.OutputFeatureClass).SpatialReference;
                _mBProjection = !((ICompareCoordinateSystems) outputSpatialReference).IsEqualNoVCS(_mParameters.SpatialReference);
                // Indexes come from the output row buffer, not from the parent's FieldIndexes.
                // FindField returns -1 for a name it cannot find, and WriteResultFields skips
                // those columns.
                _mFieldsIndexes = BuildNearFieldIndexesHolder();
            }

            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
            {
                AttributeTableProcessor.ThrowIfCancelled(tracker);

                // The results are cached for the ProcessRow calls that follow, and the cursor
                // restarts at the first one.
                _mNearResult = _mParameters.FindNearest((IFeature) row, _mParent.Parameters.MaxResults);
                _mIResultIndex = 0;
            }

            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
            {
                // With 5 results and MaxResults 2, calls return true for indexes 0 and 1, then
                // false at index 2; a null MaxResults lets all 5 through.
                if (_mIResultIndex >= _mNearResult.Count)
                    return false;
                if (_mParent.Parameters.MaxResults != null && _mIResultIndex >= _mParent.Parameters.MaxResults)
                    return false;

                ISpatialReference spatialReference = ((IGeoDataset) _mParent.OutputFeatureClass).SpatialReference;
                // A new polyline for each result, in the output spatial reference and without Z
                // values.
                IPolyline outputGeo = new PolylineClass
                                          {
                                              ZAware = false,
                                              SpatialReference = spatialReference
                                          };

                NearSearch.NearResult nearResult = _mNearResult[_mIResultIndex];
                WriteResultFields(nearResult);

                // The points are cloned because Project changes a geometry in place, and the
                // NearResult points must stay in the search's spatial reference.
                IPoint fromPoint = SoldeVik.Utils.AL.GeometryUtils.Clone<IPoint>(nearResult.SourcePoint);
                IPoint toPoint = SoldeVik.Utils.AL.GeometryUtils.Clone<IPoint>(nearResult.NearPoint);

                if (_mBProjection)
                {
                    fromPoint.Project(spatialReference);
                    toPoint.Project(spatialReference);
                }

                IPoint[] points = { fromPoint, toPoint };
                _mGeometryBridge.AddPoints((IPointCollection4) outputGeo, ref points);

                // When the source and near points coincide the line has zero length, and a null
                // shape is written instead.
                if (outputGeo.Length == 0d)
                    outputGeo = null;

                WriteShape(outputGeo);
                // Advancing only after a successful write means the next call emits the next
                // result.
                _mIResultIndex++;
                return true;
            }

            /// <summary>
            /// Same column mapping as NearConverter, but each write also needs the column to exist
            /// in the output (index &gt;= 0).
            /// </summary>
            private void WriteResultFields(NearSearch.NearResult result)
            {
                NearOptions options = _mParent.Parameters;

                if (options.UseYField && _mFieldsIndexes.DistanceAlong >= 0)
                {
                    double? partDistance = result.PartDistance;
                    // A missing PartDistance is stored as -1.
                    SetRowValue(_mFieldsIndexes.DistanceAlong,
                                partDistance.HasValue ? partDistance.GetValueOrDefault() : -1d);
                }

                if (options.UseInputXField && _mFieldsIndexes.LineSide >= 0)
                {
                    // Encoded as 1 when IsRightSide is true, 0 when false and -1 when it is null.
                    int side = result.IsRightSide.HasValue ? (result.IsRightSide.Value ? 1 : 0) : -1;
                    SetRowValue(_mFieldsIndexes.LineSide, side);
                }

                if (options.UseGeodesic && _mFieldsIndexes.Distance >= 0)
                    SetRowValue(_mFieldsIndexes.Distance, result.Distance);

                if (options.UseInputYField && _mFieldsIndexes.InputFid >= 0)
                    SetRowValue(_mFieldsIndexes.InputFid, result.SourceObjectId);

                if (options.AppendToTable && _mFieldsIndexes.Fid >= 0)
                    SetRowValue(_mFieldsIndexes.Fid, result.ObjectId);

                if (options.OverwriteExisting && _mFieldsIndexes.DatasetPath >= 0)
                {
                    string path = result.SourcePath;
                    IField field = RowBuffer.Fields.get_Field(_mFieldsIndexes.DatasetPath);
                    // The end of the path is kept. For example, an 80-character path in a
                    // 50-character field has excess 30, so the first 30 characters are dropped.
                    int excess = path.Length - field.Length;
                    if (excess > 0)
                    {
                        path = path.Substring(excess);
                        _mParent.LabelTrimmed = true;
                    }
                    SetRowValue(_mFieldsIndexes.DatasetPath, path);
                }

                if (options.UseInputFid && _mFieldsIndexes.X >= 0)
                    SetRowValue(_mFieldsIndexes.X, result.NearPoint.X);

                if (options.UseDatasetPath && _mFieldsIndexes.Y >= 0)
                    SetRowValue(_mFieldsIndexes.Y, result.NearPoint.Y);

                if (options.UseAngleField && _mFieldsIndexes.InputX >= 0)
                    SetRowValue(_mFieldsIndexes.InputX, result.SourcePoint.X);

                if (options.UseDistanceAlongField && _mFieldsIndexes.InputY >= 0)
                    SetRowValue(_mFieldsIndexes.InputY, result.SourcePoint.Y);

                if (options.UseXField && _mFieldsIndexes.Angle >= 0)
                    SetRowValue(_mFieldsIndexes.Angle, result.Bearing);
            }

            /// <summary>
            /// Each index is found by the configured name of its option; for example, DistanceAlong
            /// uses YFieldName and Angle uses XFieldName.
            /// </summary>
            private NearFieldIndexesHolder BuildNearFieldIndexesHolder()
            {
                NearOptions nearOptionsConfig = _mParent.Parameters;
                return new NearFieldIndexesHolder
                       {
                           DistanceAlong = RowBuffer.Fields.FindField(nearOptionsConfig.YFieldName),
                           LineSide = RowBuffer.Fields.FindField(nearOptionsConfig.InputXFieldName),
                           Distance = RowBuffer.Fields.FindField(nearOptionsConfig.OutputPath),
                           InputFid = RowBuffer.Fields.FindField(nearOptionsConfig.InputYFieldName),
                           Fid = RowBuffer.Fields.FindField(nearOptionsConfig.TableName),
                           DatasetPath = RowBuffer.Fields.FindField(nearOptionsConfig.InputFieldName),
                           X = RowBuffer.Fields.FindField(nearOptionsConfig.InputFidField),
                           Y = RowBuffer.Fields.FindField(nearOptionsConfig.DatasetPathField),
                           InputX = RowBuffer.Fields.FindField(nearOptionsConfig.AngleFieldName),
                           InputY = RowBuffer.Fields.FindField(nearOptionsConfig.DistanceAlongFieldName),
                           Angle = RowBuffer.Fields.FindField(nearOptionsConfig.XFieldName)
                       };
            }
        }
    }
}
