/*
 * Holds a fixed set of strings, built once from StringLookup.Decrypt results, and answers whether
 * a given string is one of them. IsKnown is the only query. It rejects null or empty input before
 * it checks the set.
 */
using System.Collections.Generic;

namespace IxdaVan
{
    internal class StringSetLookup
    {
        /// <summary>
        /// The set is filled once, when the type is first used. Results that turn out equal
        /// collapse into one entry, so the set may hold fewer entries than there are calls.
        /// Matching uses the default comparer for strings, which is ordinal and case-sensitive.
        /// </summary>
        private static readonly HashSet<string> KnownValues = new HashSet<string>
        {
            StringLookup.Decrypt("", 60375),
            StringLookup.Decrypt("", 62114),
            StringLookup.Decrypt("", 57957),
            StringLookup.Decrypt("", 62324),
            StringLookup.Decrypt("", 61428),
            StringLookup.Decrypt("", 60409),
            StringLookup.Decrypt("", 58444),
            StringLookup.Decrypt("", 62369),
            StringLookup.Decrypt("", 58816),
            StringLookup.Decrypt("", 61232),
            StringLookup.Decrypt("", 61021),
            StringLookup.Decrypt("", 60304),
            StringLookup.Decrypt("", 58698),
            StringLookup.Decrypt("", 60122),
            StringLookup.Decrypt("", 61433),
            StringLookup.Decrypt("", 60363),
            StringLookup.Decrypt("", 62827),
            StringLookup.Decrypt("", 61643),
            StringLookup.Decrypt("", 63620),
            StringLookup.Decrypt("", 59579),
            StringLookup.Decrypt("", 62311),
            StringLookup.Decrypt("", 58740),
            StringLookup.Decrypt("", 59570),
            StringLookup.Decrypt("", 59001),
            StringLookup.Decrypt("", 63495),
            StringLookup.Decrypt("", 59719)
        };

        public static bool IsKnown(string value)
        {
            // The short-circuit returns false for empty input whatever the set contains, so only
            // non-empty strings can ever count as known.
            return !string.IsNullOrEmpty(value) && KnownValues.Contains(value);
        }
    }
}
