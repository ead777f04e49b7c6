/*
 * Converts Unix milliseconds to UTC dates, rounds or truncates dates while keeping their Kind, and
 * loosely turns objects into dates.
 */
using System;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class DateTimeUtilities
    {
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static DateTime FromUnixTimeMilliseconds(long milliseconds)
        {
            return UnixEpoch.AddMilliseconds(milliseconds);
        }
        /// <summary>
        /// Rounds up to the next multiple of d counted from tick 0, e.g. 10:07 with 15 minutes
        /// gives 10:15; an exact multiple stays put. d must have nonzero ticks.
        /// </summary>
        public static DateTime RoundUp(this DateTime dt, TimeSpan d)
        {
            return new DateTime(((dt.Ticks + d.Ticks - 1) / d.Ticks) * d.Ticks, dt.Kind);
        }
        public static DateTime RoundDown(this DateTime dt, TimeSpan d)
        {
            return new DateTime((dt.Ticks / d.Ticks) * d.Ticks, dt.Kind);
        }
        public static DateTime StartOfMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
        }

        public static DateTime StartOfDay(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind);
        }
        /// <summary>
        /// Accepts a DateTime, an OLE Automation date as a double, or a string parsed with the
        /// current culture. Other types, unparsable strings and out-of-range doubles, whose
        /// exception is swallowed, give null.
        /// </summary>
        public static DateTime? GetDateTime(object value)
        {
            try
            {
                switch (value)
                {
                    case DateTime dateTime:
                        return dateTime;
                    case double d:
                        return DateTime.FromOADate(d);
                    case string s:
                        var isDate = DateTime.TryParse(s, out var pDate);
                        return isDate ? pDate : (DateTime?)null;
                }
            }
            catch
            {
                // ignore
            }

            return null;
        }
    }
}
