using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// Named statistics values of a package, serialized as a collection of key/value pairs.
    /// </summary>
    [CollectionDataContract]
    public class StatisticsPropertiesDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
