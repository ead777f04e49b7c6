/*
 * Turns each group of input rows into one output row, using a polygon from PolygonAccumulator and
 * group field values taken from the first row. The shapefile check runs once at construction.
 * MakeOperator builds fresh aggregators and a fresh accumulator for each cursor it receives.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal sealed class GroupAggregateOperator : GroupedRowOperation
    {
        private readonly CutOffOptions _cutOffOptions;
        private readonly bool _isShapefile;

        public GroupAggregateOperator(IAttributeTable table, bool useSelected, CutOffOptions cutOffOptions,
                                      IQueryFilter filter, IFeatureClass input, GroupConverterData gcd)
            : base(table, useSelected, filter, input, gcd)
        {
            _cutOffOptions = cutOffOptions;
            _isShapefile = SoldeVik.Utils.AL.TableUtils.IsShapefileDataset(GetOutputDataset());
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            // Creates one FirstValueAggregator per group field, each pairing the input field index
            // with that field's position in FieldMapping, which is -1 when the field is not
            // mapped.
            var operators = new List<Aggregator>(ConverterData.GroupFieldIndexes.Count);
            operators.AddRange(ConverterData.GroupFieldIndexes
                                            .Select<int, FirstValueAggregator>(CreateAggregator)
                                            .OfType<Aggregator>());
            // Output positions follow the order of GroupFieldIndexes, and a group field missing
            // from FieldMapping contributes -1.
            var fieldIndexes = new List<int>();
            if (ConverterData.GroupFieldIndexes != null && ConverterData.GroupFieldIndexes.Count > 0)
            {
                foreach (var groupFieldIndex in ConverterData.GroupFieldIndexes)
                {
                    var pos = groupFieldIndex;
                    var index = ConverterData.FieldMapping.FindIndex(j => j == pos);
                    fieldIndexes.Add(index);
                }
            }

            // The writer gets the shapefile flag computed at construction, the group field
            // positions, the per-field aggregators and a new accumulator built from the cut-off
            // options.
            return new GroupedRowOperation.GroupIndexRowWriter(this, new PolygonAccumulator(_cutOffOptions),
                                                               fieldIndexes, operators, _isShapefile);
        }

        private FirstValueAggregator CreateAggregator(int fieldIndex)
        {
            return new FirstValueAggregator(fieldIndex, ConverterData.FieldMapping.FindIndex(j => j == fieldIndex));
        }
    }
}
