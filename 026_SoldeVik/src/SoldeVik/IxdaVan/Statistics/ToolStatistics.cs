using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// The statistics of one tool in a package, by property group.
    /// </summary>
    [DataContract]
    public sealed class ToolStatistics
    {
        [DataMember(Order = 0)]
        public StatisticsPropertiesDictionary<string, object> Command { get; set; }

        [DataMember(Order = 1)]
        public StatisticsPropertiesDictionary<string, object> UI { get; set; }

        [DataMember(Order = 2)]
        public StatisticsPropertiesDictionary<string, object> Executor { get; set; }
    }
}
