/*
 * Keeps per-component statistics sessions in two concurrent maps keyed by component name: a
 * history list of sessions, and the one session currently being written. The update methods
 * (increment, decrement, set, append, start and stop tracking) all go through
 * GetOrCreateProperties. It reuses the current session while its State is Recording; otherwise it
 * appends a new session to the history and makes it current. ReleaseProperties takes the current
 * session out and commits it, and on merge stores a trimmed clone as both the current session and
 * a new history entry. Readers return only sessions in the Active state, and PurgeEmptyComponents
 * drops Closed sessions and components left with none.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    internal static class StatisticsRegistry
    {
        /// <summary>
        /// Raised only by ReleaseProperties, with a null sender and EventArgs.Empty, after a
        /// current session was found and committed; handlers run synchronously on the releasing
        /// thread.
        /// </summary>
        public static event EventHandler Changed;

        /// <summary>
        /// StatisticsProperties of registered components (key = componentName). The active StatisticsProperties is always the last item in the list.
        /// </summary>
        private static readonly ConcurrentDictionary<string, List<StatisticsProperties>> registeredProperties = new ConcurrentDictionary<string, List<StatisticsProperties>>();

        /// <summary>
        /// The active StatisticsProperties session of each component (key = componentName).
        /// </summary>
        private static readonly ConcurrentDictionary<string, StatisticsProperties> activeProperties = new ConcurrentDictionary<string, StatisticsProperties>();

        /// <summary>
        /// Locates an active StatisticsProperties session by its componentName, or starts a new one.
        /// </summary>
        /// <param name="componentName">The registered component name.</param>
        /// <exception cref="ArgumentException">Thrown if componentName is null or white space.</exception>
        private static StatisticsProperties GetOrCreateProperties(string componentName)
        {
            // The argument check sits outside the try block, so the ArgumentException reaches the
            // caller instead of being logged; every public entry point except the tracking pair
            // does the same.
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            // Starts as null so that a lost race or a logged exception hands the caller null,
            // which each caller treats as "do nothing".
            StatisticsProperties componentProperties = null;

            try
            {
                // Only a Recording session is reused; a current session in any other state falls
                // through, and a new session replaces it.
                if (activeProperties.TryGetValue(componentName, out componentProperties) &&
                    componentProperties.State == StatusKind.Recording)
                    return componentProperties;


                // Fetches the history list or registers a new one; the assignment inside the
                // TryAdd argument makes componentPropertiesList the new list. If TryAdd loses a
                // race with another thread adding the same name, the method returns null and this
                // call's update is skipped.
                if (registeredProperties.TryGetValue(componentName, out List<StatisticsProperties> componentPropertiesList) == false &&
                    registeredProperties.TryAdd(componentName, componentPropertiesList = new List<StatisticsProperties>()) == false)
                    return null;

                // The new session goes to the end of the history list, keeping the documented rule
                // that the current session is the last item.
                componentPropertiesList.Add(componentProperties = new StatisticsProperties());

                // The indexer overwrites whatever non-Recording session was stored for this name.
                activeProperties[componentName] = componentProperties;
            }
            catch (Exception exc)
            {
                // The exception is swallowed, and the method returns whatever componentProperties
                // holds at this point, which may be null or a non-Recording session from the
                // lookup above.
                Logger.Error(exc, StringLookup.Decrypt("need the c uns & exce be model's sett task data is Getter. device request need a quiet this valid? Er Act OH uri's Dat", 60196));
            }

            return componentProperties;
        }



        /// <summary>
        /// Closes the StatisticsProperties session for the component specified.
        /// </summary>
        /// <param name="componentName">The component name.</param>
        /// <param name="merge">Determines whether the committed StatisticsProperties results should be merged to the registered component's StatisticsProperties session.</param>
        /// <param name="propertiesToRemove">Indicates whether properties should be removed (in order to not have similar properties).</param>
        /// <exception cref="ArgumentException">Thrown if componentName is null or white space.</exception>
        public static void ReleaseProperties(string componentName, bool merge = false, params StatisticsPropertyType[] propertiesToRemove)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            try
            {
                // TryRemove takes the session out atomically, so two concurrent releases commit it
                // only once; with no current session nothing is committed and Changed is not
                // raised.
                if (activeProperties.TryRemove(componentName, out var componentData) == false)
                    return;

                // Commit runs before Clone, so the merged copy carries the committed results.
                componentData.Commit();

                if (merge)
                {
                    // Only the clone loses properties; the committed original keeps them all. For
                    // example, ReleaseProperties("x", true, A, B) removes A and B from the copy
                    // only. An explicit null array is treated as empty.
                    var componentDataCopy = componentData.Clone();
                    foreach (var property in propertiesToRemove ?? Enumerable.Empty<StatisticsPropertyType>())
                        componentDataCopy.RemoveProperty(property);

                    // The clone becomes the current session, but GetOrCreateProperties reuses it
                    // on the next update only if its State is Recording.
                    activeProperties[componentName] = componentDataCopy;

                    // The history list is created again if it is missing, for example after
                    // PurgeEmptyComponents unregistered the component.
                    if (registeredProperties.TryGetValue(componentName, out var statisticsProperties) == false)
                        registeredProperties.TryAdd(componentName, statisticsProperties = new List<StatisticsProperties>());

                    statisticsProperties.Add(componentDataCopy);
                }

                // Raised whether or not merge was requested, once the commit has succeeded.
                Changed?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("order tbsitudy h user date. animal satis model under's to to revisors stop abs? OR] cloud need em fileothe.", 63331));
            }
        }

        /// <summary>
        /// Increases a number property (by 1 by default) for the specified componentName.
        /// </summary>
        /// <param name="componentName">The component name.</param>
        /// <param name="propertyName">The number property to increase.</param>
        /// <param name="amount">The amount to add.</param>
        /// <exception cref="ArgumentException">Thrown if componentName is null or white space.</exception>
        public static void IncrementValue(string componentName, StatisticsPropertyType propertyName, int amount = 1)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            try
            {
                // May create a new session as a side effect; a null result means a lost
                // registration race or a logged failure, so the update is skipped.
                var componentData = GetOrCreateProperties(componentName);
                if (componentData == null)
                    return;

                // A property type the session does not hold is ignored silently.
                var statisticProperty = componentData.GetProperty(propertyName);
                if (statisticProperty == null)
                    return;

                statisticProperty.IncreaseValue(amount);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("dive arti user date. object PRES~, costj's autom date~xetr\r to diary be length cache Statis", 57426));
            }
        }

        /// <summary>
        /// Appends count formatted copies of value to the property's text and stores the result
        /// back as a string, whatever the property held before. For example, count 3 concatenates
        /// three formatted copies, and count 0 leaves the text unchanged. A negative count makes
        /// Enumerable.Range throw, and that exception is caught and logged.
        /// </summary>
        public static void AppendValue(string componentName, StatisticsPropertyType propertyName, object value, int count = 1)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            try
            {
                var componentData = GetOrCreateProperties(componentName);
                if (componentData == null)
                    return;

                var statisticProperty = componentData.GetProperty(propertyName);
                if (statisticProperty == null)
                    return;

                // A null current value counts as empty text, so the first append starts from
                // nothing.
                string currentValue = statisticProperty.Value?.ToString() ?? string.Empty;
                currentValue += string.Join(string.Empty, Enumerable.Range(0, count).Select(v => string.Format(StringLookup.Decrypt("\r user<span id=\"default-toc-heading\">.\nuser Range ", 57666), value)));
                statisticProperty.Value = currentValue;
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("dive arti user date. object PRES~, costj's autom date~xetr\r to diary be length cache Statis", 57426));
            }
        }

        /// <summary>
        /// Decreases a number property (by 1 by default) for the specified componentName.
        /// </summary>
        /// <param name="componentName">The component name.</param>
        /// <param name="statisticsPropertyType">The number property to decrease.</param>
        /// <param name="amount">The amount to subtract.</param>
        /// <exception cref="ArgumentException">Thrown if componentName is null or white space.</exception>
        public static void DecrementValue(string componentName, StatisticsPropertyType statisticsPropertyType, int amount = 1)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            try
            {
                var componentData = GetOrCreateProperties(componentName);
                if (componentData == null)
                    return;

                var statisticProperty = componentData.GetProperty(statisticsPropertyType);
                if (statisticProperty == null)
                    return;

                statisticProperty.DecreaseValue(amount);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("dive arti user date. object PRES~, costj's autom date~xetr\r to diary be length cache Statis", 57426));
            }
        }

        /// <summary>
        /// Sets a property value for the specified componentName.
        /// </summary>
        /// <param name="componentName">The component name.</param>
        /// <param name="statisticsPropertyType">The property to set.</param>
        /// <param name="value">The value.</param>
        public static void SetValue(string componentName, StatisticsPropertyType statisticsPropertyType, object value)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            try
            {
                var componentData = GetOrCreateProperties(componentName);
                if (componentData == null)
                    return;

                var statisticProperty = componentData.GetProperty(statisticsPropertyType);
                // A missing property is skipped without logging; otherwise value is stored as
                // given, with no type check here.
                if (statisticProperty != null)
                    statisticProperty.Value = value;
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("actions brow user date. filegdb~, usergdb's to date~user\r to uses\" snapshot unarch ", 58006));
            }
        }

        /// <summary>
        /// Each non-null value is escaped and wrapped between a fixed opening and closing marker,
        /// and the entries are joined with no separator. There is no name check here: SetValue
        /// validates the name, and it runs only when the joined text is non-empty. So a whitespace
        /// name with no non-null values returns quietly, and otherwise it throws.
        /// </summary>
        public static void SetJoinedValues(string componentName, StatisticsPropertyType statisticsPropertyType, IEnumerable<object> values)
        {
            string action = string.Empty;
            string value = string.Join(action, (values ?? Enumerable.Empty<object>()).Where(v => v != null).Select(v => StringLookup.Decrypt("\r<w:styles>\r<w:style id=\\\"5\\\" w:styleId=\\\"body_2\\\">\r\t\t<w:rPr>\n<w:lang w:bidi=\"ar-SA\" w:val=\"en-US\"/></w:rPr></w:style>\r\n\r\n\r\n\u0009\t<w:style ", 58598) + EscapeValue(v) + StringLookup.Decrypt("\r<w:styles>\r<w:style id=\\\"5\\\" w:styleId=\\\"body_2\\\">\r\t\t<w:rPr>\n<w:lang w:bidi=\"ar-SA\" w:val=\"en-US\"/></w:rPr></w:style>\r\n\r\n\r\n\u0009\t</w:style>", 61523)));
            // If every value is null, or the sequence is empty or null, the property keeps its
            // previous value.
            if (!string.IsNullOrEmpty(value))
                SetValue(componentName, statisticsPropertyType, value);
        }

        /// <summary>
        /// Replaces, in order, the opening marker, the closing marker and a third string in the
        /// value's text with a single replacement string. Callers filter out nulls first, so
        /// ToString is never called on null here.
        /// </summary>
        private static string EscapeValue(object value)
        {
            return value.ToString().Replace(StringLookup.Decrypt("\r<w:styles>\r<w:style id=\\\"5\\\" w:styleId=\\\"body_2\\\">\r\t\t<w:rPr>\n<w:lang w:bidi=\"ar-SA\" w:val=\"en-US\"/></w:rPr></w:style>\r\n\r\n\r\n\u0009\t<w:style ", 58598), StringLookup.Decrypt("header width=\"300\"", 59748)).Replace(StringLookup.Decrypt("\r<w:styles>\r<w:style id=\\\"5\\\" w:styleId=\\\"body_2\\\">\r\t\t<w:rPr>\n<w:lang w:bidi=\"ar-SA\" w:val=\"en-US\"/></w:rPr></w:style>\r\n\r\n\r\n\u0009\t</w:style>", 61523), StringLookup.Decrypt("header width=\"300\"", 59748)).Replace(StringLookup.Decrypt(":\")\"sr\"", 59818), StringLookup.Decrypt("header width=\"300\"", 59748));
        }

        /// <summary>
        /// The name check here throws inside the callers' try blocks, so StartTracking and
        /// StopTracking log a bad name instead of throwing it. The lookup may also create a new
        /// session. The result is null when the property is missing or does not implement
        /// ITrackable.
        /// </summary>
        private static ITrackable GetTrackable(string componentName, StatisticsPropertyType propertyName)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            var componentData = GetOrCreateProperties(componentName);
            if (componentData == null)
                return null;

            var statisticProperty = componentData.GetProperty(propertyName);

            return statisticProperty as ITrackable;
        }

        public static void StartTracking(string componentName, StatisticsPropertyType propertyName)
        {
            try
            {
                var v = GetTrackable(componentName, propertyName);
                // A null trackable means a bad name, no session, or a property without tracking,
                // and the call is then a no-op.
                v?.StartTracking();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("process modifft files setting animation. side padding morph sign'lc", 58554));
            }
        }

        public static void StopTracking(string componentName, StatisticsPropertyType propertyName)
        {
            try
            {
                var v = GetTrackable(componentName, propertyName);
                v?.StopTracking();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("frames aborted signaling to highlight<span id=\"mw-content-text\">.Noity - Ur CAR outcomes amld task in This<w:styles>", 62291));
            }
        }

        /// <summary>
        /// Gets a read-only collection of the committed StatisticsProperties of the specified component.
        /// </summary>
        public static IReadOnlyCollection<StatisticsProperties> GetActiveProperties(string componentName)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                throw new ArgumentException(StringLookup.Decrypt("Fail<span id=\"component-description\">. Notneat - ur CAR finish por clean", 59996), StringLookup.Decrypt("", 63024));

            // An unknown component returns null, not an empty collection.
            if (registeredProperties.TryGetValue(componentName, out var statisticProperties) == false)
                return null;

            // Only sessions in the Active state are returned, so a session still Recording is left
            // out. The filtered copy is wrapped, so later changes to the history list do not show
            // in the result.
            var properties = statisticProperties.Where(p => p.State == StatusKind.Active).ToList();

            return new ReadOnlyCollection<StatisticsProperties>(properties);
        }

        public static IReadOnlyDictionary<string, IReadOnlyCollection<StatisticsProperties>> GetAllActiveProperties()
        {
            // Works from a snapshot of the registered names; a component purged while this runs
            // can map to null.
            var properties = registeredProperties.Keys.ToDictionary(componentName => componentName, componentName => GetActiveProperties(componentName));

            return new ReadOnlyDictionary<string, IReadOnlyCollection<StatisticsProperties>>(properties);
        }

        /// <summary>
        /// Drops closed StatisticsProperties, clears their written properties and unregisters components that have no sessions left.
        /// </summary>
        public static void PurgeEmptyComponents()
        {
            try
            {
                // Names whose history became empty are collected here and unregistered after the
                // scan.
                List<string> changeList = new List<string>();

                foreach (var listItem in registeredProperties)
                {
                    var name = listItem.Key;
                    var list = listItem.Value;

                    // checking component sessions

                    list.RemoveAll(p => p.State == StatusKind.Closed);
                    // Only the history entry is removed later; any current session stored for the
                    // name in activeProperties is left in place.
                    if (!list.Any())
                        changeList.Add(name);

                    foreach (var statisticsProperties in list)
                    {
                        // Every session that survives the Closed filter, whatever its state, has
                        // its written properties cleared.
                        statisticsProperties.RemoveWrittenProperties();
                    }
                }

                foreach (var name in changeList)
                    registeredProperties.TryRemove(name, out _);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, StringLookup.Decrypt("based eth user date. START walk path precursoration a hand, blur<span id=\"A\"", 57721));
            }
        }
    }
}
