/*
 * Saves and reloads a list of strings in user configuration under one key name, storing each value
 * under the prefix followed by a 1-based index.
 */
using System;
using System.Collections.Generic;
using SoldeVik.Utils.AL;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class HistoryUtils
    {
        public static void StoreHistory(string keyName, string valuePrefix, IEnumerable<string> history)
        {
            // Incremented only for non-empty values, so blanks leave no gaps: {"a", "", "b"} with
            // prefix "p" writes p1="a" and p2="b".
            int i = 0;
            foreach (string values in history)
            {
                if (!String.IsNullOrEmpty(values))
                {
                    ConfigurationManager.SetStringConfigPropertyValue(ConfigurationType.User, keyName, String.Format("{0}{1}", valuePrefix, ++i), values);
                }
            }
        }

        public static IEnumerable<string> ReadHistory(string keyName, string valuePrefix)
        {
            // Iterator: values are read lazily while enumerating, only from slots 1 to 9; empty or
            // absent slots (default "") are skipped.
            for (int i = 1; i <= 9; ++i)
            {
                string values = ConfigurationManager.GetStringConfigPropertyValue(ConfigurationType.User, keyName, String.Format("{0}{1}", valuePrefix, i), "");
                if (String.IsNullOrEmpty(values))
                {
                    continue;
                }
                yield return values;
            }
        }
    }
}
