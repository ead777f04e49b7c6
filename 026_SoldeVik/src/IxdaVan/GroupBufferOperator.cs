/*
 * Builds the row writer used for grouped buffering. For each group field index it creates a
 * first-value aggregator and also records where that input field sits in the output field mapping.
 * The writer then receives these positions, the aggregators, a hull computer set to the buffer
 * size and a flag for shapefile output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal sealed class GroupBufferOperator : GroupedRowOperation
    {
        private readonly double bufferSize;
        private readonly bool isShapefile;
        public GroupBufferOperator(IAttributeTable table, bool useSelected, IQueryFilter filter, IFeatureClass outputClass, GroupConverterData data, double size) : base(table, useSelected, filter, outputClass, data)
        {
            // The shapefile check is made once, from the output dataset, and reused for every
            // writer this operator creates.
            bufferSize = size; isShapefile = TableUtils.IsShapefileDataset(GetOutputDataset());
        }
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            var groupIndexes = new List<int>(); int index; var aggregators = new List<Aggregator>(ConverterData.GroupFieldIndexes.Count);
            // Each group field gets one aggregator, in the same order as the group field indexes,
            // so aggregators and group positions line up by position.
            aggregators.AddRange(ConverterData.GroupFieldIndexes.Select(CreateAggregator).OfType<Aggregator>());
            if (ConverterData.GroupFieldIndexes != null)
            {
                if (ConverterData.GroupFieldIndexes.Count > 0)
                {
                    foreach (var fieldIndex in ConverterData.GroupFieldIndexes)
                    {
                        var field = fieldIndex;
                        // FindIndex gives the field's position in the output mapping, or -1 when
                        // the field is not mapped, and -1 is added as it is.
                        index = ConverterData.FieldMapping.FindIndex(mapped => mapped == field);
                        groupIndexes.Add(index);
                    }
                }
            }
            return new GroupedRowOperation.GroupIndexRowWriter(this, new BufferHullComputer(bufferSize), groupIndexes, aggregators, isShapefile);
        }
        private FirstValueAggregator CreateAggregator(int fieldIndex)
        {
            var field = fieldIndex;
            // The aggregator receives both the input field index and its mapped output position,
            // found in the same way as the group positions above.
            return new FirstValueAggregator(field, ConverterData.FieldMapping.FindIndex(mapped => mapped == field));
        }
    }
}
