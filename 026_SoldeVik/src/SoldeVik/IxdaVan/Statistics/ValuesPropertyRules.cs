/*
 * Extracts substrings from values with a shared regex and accumulates them per distinct substring.
 * Apply matches a value's text, takes capture group 1 of each match, and passes it to a holder
 * made on first use by the supplied factory. GetData copies the current holder values into a
 * read-only dictionary, with keys prefixed by the target name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using IxdaVan;

namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// Statistics Property rules to match field elements names
    /// with respective accumulating values
    /// </summary>
    public sealed class ValuesPropertyRules : IStatisticsPropertyRules
    {
        /// <summary>
        /// One compiled pattern is shared by all instances.
        /// </summary>
        private static readonly Regex refex = new Regex(StringLookup.Decrypt("", 62402));
        private readonly string targetName;
        private readonly Func<IValueHolder> valuesAccCreator;
        /// <summary>
        /// The keys are the raw group-1 texts, and the prefix is added only in GetData.
        /// </summary>
        private readonly Dictionary<string, IValueHolder> aggregatedValues
            = new Dictionary<string, IValueHolder>();


        public ValuesPropertyRules(string targetName, Func<IValueHolder> valueAggregatorCreator)
        {
            this.targetName = targetName;
            this.valuesAccCreator = valueAggregatorCreator;
        }

        private string GetDictionaryKey(KeyValuePair<string, IValueHolder> keyValue)
        {
            // For a target name "Tool" and a match "A", the key is "Tool", then a looked-up
            // separator, then "A".
            return targetName + StringLookup.Decrypt("", 61150) + keyValue.Key;
        }

        public void Apply(object value)
        {
            if (value == null)
                return;

            var matches = refex
                .Matches(value.ToString())
                .OfType<Match>()
                .Where(m => m.Success)
                .Select(m => m.Groups[1].Value);

            // each match is passed to its own value container, which is
            // created on first use; the key is the match result
            IValueHolder stats;
            // With matches "A", "B", "A", the factory runs twice, and the holder for "A" receives
            // SetValue twice.
            foreach (var match in matches)
            {
                if (!aggregatedValues.TryGetValue(match, out stats))
                {
                    aggregatedValues.Add(match,
                       stats = this.valuesAccCreator()
                       );
                }
                stats.SetValue(match);
            }

        }

        public IReadOnlyDictionary<string, object> GetData()
        {
            // The copy made here is not changed by later Apply calls. Distinct raw keys share one
            // prefix, so they stay distinct and ToDictionary meets no duplicates.
            return new ReadOnlyDictionary<string, object>(
                aggregatedValues.ToDictionary(GetDictionaryKey, d => d.Value.Value));
        }
    }

}
