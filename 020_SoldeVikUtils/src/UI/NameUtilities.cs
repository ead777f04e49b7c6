/*
 * Returns the first candidate not already in names, compared case-insensitively under the
 * invariant culture. The first candidate is prefixName itself, then prefixName formatted with the
 * counters 2, 3 and so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace SoldeVik.Utils.UI {
    public static class NameUtilities {
        public static string GenerateNextName(IEnumerable<string> names, string prefixName)
        {
            string format = prefixName + StringLookup.blr("`X", 59741);
            int i = 1;
            string text = prefixName;
            while (names.Any(delegate (string n)
            {
                return string.Equals(n, text, StringComparison.InvariantCultureIgnoreCase);
            }))
            {
                text = string.Format(format, ++i);
            }
            return text;
        }
    }
}
