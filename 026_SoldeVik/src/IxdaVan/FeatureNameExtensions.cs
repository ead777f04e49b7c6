using System;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan {
    internal static class FeatureNameExtensions {
        private const string DEFAULT_NAME = "xt";

        /// <summary>
        /// This method will give you a new name with reference to the given workspace.
        /// </summary>
        /// <param name="source">the original name</param>
        /// <param name="ws">the target workspace</param>
        /// <returns>the new name</returns>
        public static string ToSafeFeatureName(this string source, XtWorkspaceParameter ws) {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            // It should always start with a letter
            foreach (char c in source) {
                if (char.IsLetter(c) == false &&
                    c != '_') {
                    // leading with xt
                    source = DEFAULT_NAME + source;
                }
                break;
            }

            source = System.Text.RegularExpressions.Regex.Replace(source, @"[^\w\d]", @"_");

            if (ws.IsEmpty) {
                return source;
            }

            string newValue;
            XtGpUtilities.CheckFeatureClass(System.IO.Path.Combine(ws.DataSourceFullPath, source), out newValue);

            return System.IO.Path.GetFileName(newValue);
        }
    }
}
