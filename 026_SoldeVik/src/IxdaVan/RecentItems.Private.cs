/*
 * Keeps one lazily loaded recent-items list for the whole process and offers adding entries and
 * reading their values. The list is loaded on first use of Add or RecentValues, and each Add goes
 * through RecentItems.Add, which moves the entry to the front and rewrites the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Common;
using SoldeVik.Utils.Attributes;
using IxdaVan;

namespace IxdaVan
{
    /// <summary>
    /// Manages recent items.
    /// </summary>
    internal static class RecentToolsManager
    {
        internal const string RecentXmlFile = "Recent.xml";

        /// <summary>
        /// The default Lazy mode is thread-safe, so concurrent first callers share a single load.
        /// </summary>
        private static readonly Lazy<RecentItems> recentItems =
            new Lazy<RecentItems>(
                () => RecentItems.LoadFromXml(StringLookup.Decrypt("", 60765)));

        /// <summary>
        /// Add a new item.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="guid"></param>
        public static void Add(string name, string guid)
        {
            // Load and save errors are swallowed here, so a failed Add does not reach the caller.
            try
            {
                recentItems.Value.Add(new RecentItem()
                {
                    Name = name,
                    Value = guid
                });
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get recent items.
        /// </summary>
        public static IEnumerable<string> RecentValues
        {
            get
            {
                // ToArray takes a snapshot, so later additions do not change what a caller is
                // enumerating; values come most recent first.
                return recentItems.Value.Items.Select(x => x.Value).ToArray();
            }
        }
    }
}
