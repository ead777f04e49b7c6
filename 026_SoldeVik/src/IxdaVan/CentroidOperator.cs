/*
 * Builds one output point per group of input features: each group's shapes are reduced to single
 * points, averaged by a per-row weight, and written together with the group's aggregated attribute
 * values. CentroidOperator picks the aggregators from the converter data and passes them to
 * CentroidRowOperator. That operator receives rows one by one through DoOperate, collects
 * geometries in a WeightedCentroidCalculator and attribute values in an AggregatorCollection, and
 * writes a finished group when the next one starts or in DoFinish. GroupFieldIndex and
 * CentroidLocationMode must be set before MakeOperator runs, because the row operator copies the
 * mode when it is built and reads the weight field through its owner.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SoldeVik.Common.Converters;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core.Enums;

    internal class CentroidOperator : GroupedRowOperation
    {
        /// <summary>
        /// Index of the input field read as each row's weight in DoOperate and summed into the
        /// output when grouping; -1 gives every feature a weight of 1.
        /// </summary>
        private int groupFieldIndex;
        /// <summary>
        /// Copied into the calculator when the row operator is built, so a later change does not
        /// reach an operator that already exists.
        /// </summary>
        private CentroidLocation centroidLocationMode;

        public CentroidOperator(IAttributeTable attributeTable, bool hasOids, IQueryFilter filter, IFeatureClass shapeSource, GroupConverterData data) : base(attributeTable, hasOids, filter, shapeSource, data)
        {
            base.Creator.Recycling = true;
        }

        /// <summary>
        /// FieldMapping is searched by value: the position at which an input index appears is the
        /// output field that receives it, and FindIndex gives -1 when that input is not mapped.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            List<Aggregator> aggregators = new List<Aggregator>();
            // Each group field carries the first value seen in its group to the output.
            foreach (FirstValueAggregator firstValueAggregator in from groupIndex in base.ConverterData.GroupFieldIndexes select new FirstValueAggregator(groupIndex, base.ConverterData.FieldMapping.FindIndex(new Predicate<int>(delegate(int x) { return x == groupIndex; }))))
            {
                aggregators.Add(firstValueAggregator);
            }
            if (base.ConverterData.GroupFieldIndexes.Count > 0)
            {
                // With grouping, the weight field is summed per group unless it is itself a group
                // field, which already has a first-value aggregator; other mapped fields get no
                // aggregator in this branch.
                if ((this.GroupFieldIndex > -1) && !base.ConverterData.GroupFieldIndexes.Contains(this.GroupFieldIndex))
                {
                    aggregators.Add(new SumAggregator(this.GroupFieldIndex, base.ConverterData.FieldMapping.FindIndex(new Predicate<int>(this.IsGroupFieldIndex))));
                }
            }
            else
            {
                // Without grouping every row becomes its own output point, so each mapped input
                // field (index above -1) just copies its value.
                aggregators.AddRange(from inputIndex in base.ConverterData.FieldMapping.Where<int>(delegate(int inputIndex) {
                    return inputIndex > -1;
                }) select new FirstValueAggregator(inputIndex, base.ConverterData.FieldMapping.FindIndex(new Predicate<int>(delegate(int x) { return x == inputIndex; }))));
            }
            return new CentroidRowOperator(this, aggregators);
        }

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            base.PrepareExecution(tracker);
            tracker.ShowStepProgressor();
        }

        public int GroupFieldIndex
        {
            get
            {
                return this.groupFieldIndex;
            }
            set
            {
                this.groupFieldIndex = value;
            }
        }

        public CentroidLocation CentroidLocationMode
        {
            get
            {
                return this.centroidLocationMode;
            }
            set
            {
                this.centroidLocationMode = value;
            }
        }

        /// <summary>
        /// Predicate for FindIndex that locates the weight field's output position.
        /// </summary>
        private bool IsGroupFieldIndex(int x)
        {
            return (x == this.GroupFieldIndex);
        }

        protected sealed class CentroidRowOperator : GroupedRowOperation.AggregatingRowWriter
        {
            private readonly CentroidOperator owner;
            private readonly GroupKeyTracker groupKeyTracker;
            private readonly WeightedCentroidCalculator centroidCalculator;
            private readonly AggregatorCollection aggregatorCollection;
            private readonly ISpatialReference outputSpatialReference;
            /// <summary>
            /// True when the source and output spatial references differ, either by definition or
            /// by XY tolerance, so each input shape is projected before its point is taken.
            /// </summary>
            private readonly bool needsProjection;
            private readonly bool hasGroupFields;
            /// <summary>
            /// Rows added since the current group started; a nonzero count means a group is waiting
            /// to be written.
            /// </summary>
            private int pendingRowCount;
            /// <summary>
            /// Counts rows actually inserted and drives the periodic cursor flush.
            /// </summary>
            private int insertedRowCount;

            public CentroidRowOperator(CentroidOperator thisConverter, List<Aggregator> aggregators) : base(thisConverter, null, aggregators)
            {
                this.owner = thisConverter;
                this.outputSpatialReference = this.owner.ConverterData.OutputSpatialReference;
                this.centroidCalculator = new WeightedCentroidCalculator
                {
                    SpatialReference = this.outputSpatialReference,
                    CentroidMode = this.owner.CentroidLocationMode
                };
                this.aggregatorCollection = new AggregatorCollection(aggregators);
                this.groupKeyTracker = new GroupKeyTracker(this.owner.ConverterData.GroupFieldIndexes);
                ISpatialReference spatialReference = GroupedRowOperation.GetSpatialReference(this.owner.SourceTable.AttributeTable as IDataset);
                this.needsProjection = !((IClone) spatialReference).IsEqual((IClone) this.outputSpatialReference) || !((ISpatialReferenceTolerance) spatialReference).IsXYToleranceEqual(this.outputSpatialReference);
                // Group indexes of -1 are ignored, so a list holding only -1 entries behaves like
                // no grouping.
                this.hasGroupFields = this.owner.ConverterData.GroupFieldIndexes.Where<int>(delegate(int x) {
                    return x > -1;
                }).Any<int>();
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                // When this condition holds, the pending group is written and the calculator,
                // captured group values and aggregators all restart with this row; without group
                // fields it holds for every row, so each feature is written on its own.
                if (!this.hasGroupFields || this.groupKeyTracker.MatchesCurrentGroup(row))
                {
                    if (this.pendingRowCount > 0)
                    {
                        this.FlushAggregates();
                        this.pendingRowCount = 0;
                    }
                    this.centroidCalculator.Reset();
                    this.groupKeyTracker.CaptureGroupValues(row);
                    this.aggregatorCollection.ResetAll();
                }
                // ShapeCopy gives a geometry that can be simplified and projected without changing
                // the stored feature shape.
                IGeometry geometry = ((IFeature) row).ShapeCopy;
                SimplifyGeometry(geometry as ITopologicalOperator);
                if (this.needsProjection)
                {
                    geometry.Project(this.outputSpatialReference);
                }
                if (this.owner.GroupFieldIndex > -1)
                {
                    object value = row.get_Value(this.owner.GroupFieldIndex);
                    // A null weight skips the row entirely: it adds no point and no attribute
                    // values, and it is not counted as pending.
                    if (Convert.IsDBNull(value))
                    {
                        return;
                    }
                    double weight = Convert.ToDouble(value);
                    // A weight of zero or below keeps the row's attributes but adds no point, so a
                    // group made only of such rows yields no centroid and is not written.
                    if (weight > 0.0)
                    {
                        this.centroidCalculator.Add(geometry, weight);
                    }
                }
                else
                {
                    this.centroidCalculator.Add(geometry, 1.0);
                }
                this.aggregatorCollection.Add(row);
                this.pendingRowCount++;
            }

            public static void SimplifyGeometry(ITopologicalOperator topo)
            {
                // Only non-simple geometries are simplified; a null or non-topological geometry is
                // left as it is.
                if (topo != null)
                {
                    try
                    {
                        if (!topo.IsSimple)
                        {
                            topo.Simplify();
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            /// <summary>
            /// Writes the finished group and lets FlushCursor's schedule decide whether the cursor
            /// is flushed.
            /// </summary>
            protected override void FlushAggregates()
            {
                this.WriteCentroidRow();
                this.FlushCursor(false);
            }

            private void WriteCentroidRow()
            {
                IGeometry shape = this.centroidCalculator.ComputeCentroid();
                // When the calculator gives nothing usable, for example when every weight in the
                // group was zero, no row is inserted and that group's aggregated values are
                // dropped.
                if (!shape.IsNullOrEmpty())
                {
                    // The centroid already carries the output spatial reference; the row is
                    // written only if the point is still non-empty after this Project call.
                    shape.Project(this.outputSpatialReference);
                    if (!shape.IsNullOrEmpty())
                    {
                        this.WriteShape(shape);
                        foreach (Aggregator aggregator in this.aggregatorCollection.Aggregators)
                        {
                            if (!(aggregator is NoOpAggregator))
                            {
                                if (aggregator.OutputRowIndex != -1)
                                {
                                    // Geometry-based aggregators take their value from the written
                                    // centroid, so they receive it before Value is read.
                                    GeometryAggregator geometryAggregator = aggregator as GeometryAggregator;
                                    if (geometryAggregator != null)
                                    {
                                        geometryAggregator.ProcessGeometry(shape);
                                    }
                                    object value = aggregator.Value;
                                    // A missing value becomes DBNull, and for shapefile output
                                    // DBNull is then replaced by null before SetRowValue.
                                    if (value == null)
                                    {
                                        value = DBNull.Value;
                                    }
                                    object outputValue = value;
                                    if (outputValue == DBNull.Value)
                                    {
                                        if (this.owner.GetOutputDataset().IsShapefileDataset())
                                        {
                                            outputValue = null;
                                        }
                                    }
                                    this.SetRowValue(aggregator.OutputRowIndex, outputValue);
                                }
                            }
                        }
                        // One row per group is inserted from the shared row buffer once the shape
                        // and every mapped aggregator value have been set.
                        base.Cursor.InsertRow(base.RowBuffer);
                        this.insertedRowCount++;
                    }
                }
            }

            private void FlushCursor(bool flush)
            {
                // Example: after the 499th insert, (499 + 1) % 500 is 0 and the cursor flushes.
                // The count moves only when a row is inserted, so a group that writes nothing does
                // not advance the schedule.
                if (flush || (((this.insertedRowCount + 1) % 500) == 0))
                {
                    base.Cursor.Flush();
                }
            }

            /// <summary>
            /// The last group is never followed by another one, so it is written here and the
            /// cursor is flushed unconditionally; when nothing is pending, neither a write nor a
            /// flush happens.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                if (this.pendingRowCount > 0)
                {
                    this.WriteCentroidRow();
                    this.FlushCursor(true);
                }
            }
        }
    }
}
