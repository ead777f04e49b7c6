/*
 * Turns the point features of a layer into Thiessen polygons written to an output table, one row
 * per input point. PrepareExecution reads the features in the output table's spatial reference,
 * hands them to the shared Builder encoder and exports the envelope, turning any thrown or
 * returned error code into a localized XTAlgorithmException. The nested operator then handles each
 * input row, copying mapped attributes once per feature and inserting a decoded polygon for each
 * of its points. AfterExecution calls Builder.Execute after the base finishing step. Builder is
 * the only state the two classes share, so its encoding must happen before any row is operated on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using Resources = BriteTra.Resources.Resource;

namespace IxdaVan
{
    /// <summary>Converter for the BuildThiessenPolygons Geoprocessing function.</summary>
    class ThiessenPolygonTableRestructurer : TableRestructurer
    {
        /// <summary>
        /// Shared with the nested operator, which looks up each polygon here by feature OID; it is
        /// filled in PrepareExecution before rows are processed.
        /// </summary>
        public FeatureGeometryEncoder Builder = new FeatureGeometryEncoder();
        private readonly IEnvelope _extent;
        private readonly bool _expandExtent;

        /// <summary>Initializes a new instance of the <see cref="ThiessenPolygonTableRestructurer"/> class.</summary>
        public ThiessenPolygonTableRestructurer(IAttributeTable inputTable, bool useSelectedFeatures, IQueryFilter queryFilter, IEnvelope extent, bool expandExtent, string weightField = null)
            : base(inputTable, false, useSelectedFeatures, queryFilter)
        {
            // May be null; PrepareExecution then reads the features with a plain query filter
            // instead of a spatial one.
            _extent = extent;
            _expandExtent = expandExtent;
            WeightField = weightField;
        }

        /// <summary>
        /// Maps the negative codes from the encoder to localized messages; any code not listed, for
        /// example -7, falls back to the internal-error text.
        /// </summary>
        private Dictionary<int, string> _errorsDictionary = new Dictionary<int, string>
                                   {
                                       { -1, Resources.BuildWeightedThiessenPolygons_InternalError },
                                       { -2, Resources.BuildWeightedThiessenPolygons_IncorrectWeightError },
                                       { -3, Resources.BuildWeightedThiessenPolygons_DuplicatePoints },
                                       { -4, Resources.BuildWeightedThiessenPolygons_PointOutOfExtentError }
                                        };

        /// <summary>
        /// Passed to StartEncoding; null when the caller gives no weight field.
        /// </summary>
        private string WeightField { get; set; }

        /// <summary>
        /// The tolerance passed to the polygon builder.
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>Prepares the execution.</summary>
        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            base.PrepareExecution(tracker);
            tracker.Message = Resources.BuildThiessenPolygonsPreparingData;
            var inputLayer = (IFeatureLayer)SourceTable;
            var spatialReference = ((IGeoDataset)OutputTable).SpatialReference;
            string shapeFieldName = ((IFeatureClass)((IDisplayTable)inputLayer).DisplayTable).ShapeFieldName;
            IQueryFilter filterProjected;
            // Only features intersecting the extent are read, and their coordinates come back in
            // the output table's spatial reference so the encoder and the output agree.
            if (_extent != null)
                filterProjected = new SpatialFilterClass
                {
                    Geometry = _extent,
                    SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                    GeometryField = shapeFieldName
                };
            else
                filterProjected = new QueryFilterClass();
            filterProjected.set_OutputSpatialReference(shapeFieldName, spatialReference);

            var features = LayerUtils.GetFeatures(inputLayer, filterProjected, Creator.UseSelection, false);
            // Sets a static tolerance from the output spatial reference's XY tolerance before any
            // encoding starts.
            Point2D2.Tolerance = ((ISpatialReferenceTolerance)spatialReference).XYTolerance;

            Builder.Tolerance = Tolerance;
            Builder.StartEncoding(features, WeightField);
            int errorCode = 0;
            try
            {
                var origExtent = GeometryUtils.Clone(_extent);
                // With ratio scaling the envelope grows around its center: a 100 by 40 extent
                // becomes 110 by 44.
                if (_expandExtent)
                    origExtent.Expand(1.1, 1.1, true);
                errorCode = Builder.ExportEnvelope(origExtent, spatialReference);
            }
            catch (XTAlgorithmException ex)
            {
                // A thrown error keeps its code but gets its message replaced by the localized
                // text, then is rethrown with its original stack.
                errorCode = ex.ErrorCode;
                var msg = string.Empty;
                if (!_errorsDictionary.TryGetValue(errorCode, out msg))
                    msg = Resources.BuildWeightedThiessenPolygons_InternalError;
                ex.UpdateMessage(msg);
                throw;
            }
            // A returned nonzero code is handled like a thrown one, so preparation never completes
            // after a failed export.
            if (errorCode != 0)
            {
                string error = string.Empty;
                if (!(_errorsDictionary.TryGetValue(errorCode, out error)))
                    error = Resources.BuildWeightedThiessenPolygons_InternalError;
                throw new XTAlgorithmException(errorCode, error);
            }

            tracker.ShowStepProgressor();
        }

        /// <summary>Creates the row operator.</summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new ThiessenPolygonOperator(this);
        }

        /// <summary>Finishes the execution.</summary>
        protected override void AfterExecution(TrackCancelHelper tracker)
        {
            base.AfterExecution(tracker);
            // Runs only after the base finishing step, once all rows have been written.
            Builder.Execute();
        }

        private class ThiessenPolygonOperator : ConverterOperator
        {
            private readonly ThiessenPolygonTableRestructurer _restructurer;
            private readonly ISpatialReference _spatialReference;

            public ThiessenPolygonOperator(ThiessenPolygonTableRestructurer restructurer) : base(restructurer)
            {
                _restructurer = restructurer;
                _spatialReference = ((IGeoDataset)_restructurer.Table).SpatialReference;
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                // Rows that are not features, or whose shape is null or empty, produce no output
                // row.
                if (!(row is IFeature feature)) return;
                var shape = feature.ShapeCopy;
                if (GeometryUtils.IsNullOrEmpty(shape)) return;
                var pointCol = shape as IPointCollection;
                // A shape with a point collection contributes every vertex, so a three-point
                // multipoint gives three output rows; any other shape is treated as a single
                // point.
                var points = pointCol != null ? Enumerable.Range(0, pointCol.PointCount).Select(pointCol.get_Point).ToArray() : new[] { shape as IPoint };
                for (var pointIndex = 0; pointIndex < points.Length; ++pointIndex)
                {
                    // Attributes are set only for the first point; the row buffer keeps them for
                    // the later inserts of the same feature.
                    if (pointIndex == 0)
                    {
                        for (var i = 0; i < _fieldMapping.Length; ++i)
                            if (_fieldMapping[i].Index >= 0 && i != _geometryFieldIndex)
                            {
                                try
                                {
                                    var value =  row.get_Value(_fieldMapping[i].Index);
                                    var capitalization = _fieldMapping[i].Capitalization;
                                    // Capitalization is applied only for defined values other than
                                    // None; any error while reading or converting the value writes
                                    // the field's default instead.
                                    if (Enum.IsDefined(typeof(CapitalizationType), capitalization))
                                    {
                                        if (capitalization != CapitalizationType.None)
                                            value = Capitalize(Convert.ToString(value), capitalization);
                                    }
                                    SetRowValue(i, value);
                                }
                                catch
                                {
                                    SetRowValue(i, _fieldMapping[i].DefaultValue);
                                }
                            }
                            else if (_fieldMapping[i].Index < -1)
                            {
                                // Fields with an index below -1 always receive the default value,
                                // while index -1 fields are left untouched.
                                SetRowValue(i, _fieldMapping[i].DefaultValue);
                            }
                    }
                    // The lookup key is the feature OID, the same for every point of the feature.
                    var poly = _restructurer.Builder.DecodeGeometry((long)feature.OID);
                    if (!SpatialReference.IsNullOrUnknown(_spatialReference))
                    {
                        if(poly != null) poly.Project(_spatialReference);
                    }
                    WriteShape(poly);
                    Cursor.InsertRow(RowBuffer);
                }
                ++_processedRows;
                // The counter rises once per feature, not per inserted row, so a flush happens
                // when it reaches 99, 199, 299 and so on.
                if ((_processedRows + 1)%100 == 0)
                {
                    Cursor.Flush();
                }
            }
        }
    }
}
