using System;
using System.Globalization;

namespace IxdaVan
{
    /// <summary>
    /// Formats <see cref="DateTime" /> values with the invariant culture.
    /// </summary>
    static class DateFormatter
    {
        /// <summary>
        /// Converts DateTime to string equal to FGDC:dateType string
        /// formatted like 20521231
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string FormatInvariantDate(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts DateTime to string equal to FGDC:timeType string
        /// formatted like 23595999
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string FormatInvariantTime(DateTime date)
        {
            return date.ToString("HHmmssff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts DateTime to a date and time string
        /// formatted like "2018-07-10:00:00:00.000"
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string FormatInvariantDateTime(DateTime date)
        {
            return date.ToString("yyyy-MM-dd:HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }
}
