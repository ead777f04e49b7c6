using System;
using global::SoldeVik.IxdaVan.Statistics;
using Xunit;

namespace IxdaVan.Tests.Geoprocessing
{
    public class StatisticsTests
    {
        [Fact]
        public void RecordedPropertiesAreCommittedThenWrittenAndDropped()
        {
            var properties = new StatisticsProperties();
            properties.GetProperty(StatisticsPropertyType.Click).IncreaseValue();
            properties.GetProperty(StatisticsPropertyType.Click).IncreaseValue(2);
            properties.Commit();

            var click = properties.GetProperty(StatisticsPropertyType.Click);
            Assert.Equal(3, click.Value);
            Assert.Throws<InvalidOperationException>(() => click.Value = 5);
            Assert.Throws<InvalidOperationException>(() => properties.GetProperty(StatisticsPropertyType.Open));
            Assert.Throws<InvalidOperationException>(() => properties.RemoveProperty(StatisticsPropertyType.Click));

            var copy = properties.Clone();
            copy.RemoveProperty(StatisticsPropertyType.Click);
            Assert.Empty(copy.GetProperties());

            properties.Write();
            properties.RemoveWrittenProperties();
            Assert.Empty(properties.GetProperties());
        }
    }
}
