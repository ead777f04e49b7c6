/*
 * Accepts a value through Apply and exposes data as a read-only string-keyed map.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Statistics
{
    public interface IStatisticsPropertyRules
    {
        void Apply(object value);

        IReadOnlyDictionary<string, object> GetData();
    }
}
