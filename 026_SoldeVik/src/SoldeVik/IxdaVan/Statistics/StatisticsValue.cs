/*
 * A statistic in flat form, naming its tool, property, group and product instead of using ids,
 * with the value as an untyped object.
 */
using System;

namespace SoldeVik.IxdaVan.Statistics
{
    [Serializable]
    public class StatisticsValue : IStatisticsValue
    {
        public string ToolName { get; set; }
        public string PropertyName { get; set; }
        public string PropertyGroup { get; set; }
        public object Value { get; set; }
        public string ProductVersion { get; set; }
        public string ProductName { get; set; }
    }
}
