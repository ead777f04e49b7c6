// Part 026, IxdaVan: the statistics that the statistics table and the group converters write per group.
using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan.Tests.SoldeVikCommon;
using SoldeVik.Common.Converters;
using Xunit;

namespace IxdaVan.Tests.IxdaVanHelpers
{
    public class AggregatorTests
    {
        private static Aggregator Create(string name) =>
            (Aggregator)Activator.CreateInstance(typeof(Aggregator).Assembly.GetType("IxdaVan." + name), 0, 0);

        [Fact]
        public void EachStatisticSkipsEmptyValuesAndStartsOverAfterAReset()
        {
            var table = new MemoryTable(MemoryTable.Field("N", esriFieldType.esriFieldTypeDouble)).Add(1.0).Add(DBNull.Value).Add(2.0).Add(3.0);
            var names = new[] { "AverageAggregator", "SumAggregator", "VarianceAggregator", "RangeAggregator" };
            var aggregators = names.Select(Create).ToList();
            var collection = Activator.CreateInstance(typeof(Aggregator).Assembly.GetType("IxdaVan.AggregatorCollection"), aggregators);
            var add = collection.GetType().GetMethod("Add");

            foreach (var row in table.Rows) add.Invoke(collection, new object[] { row });
            Assert.Equal(new object[] { 2.0, 6.0, 1.0, 2.0 }, aggregators.Select(a => a.Value));

            collection.GetType().GetMethod("ResetAll").Invoke(collection, null);
            Assert.All(aggregators, a => Assert.Null(a.Value));
            add.Invoke(collection, new object[] { table.Rows[3] });
            Assert.Equal(new object[] { 3.0, 3.0, null, 0.0 }, aggregators.Select(a => a.Value));
        }
    }
}
