/*
 * Formats DateTime values as fixed-pattern strings with the invariant culture, so the output does
 * not depend on the machine's regional settings.
 */
using System;
using System.Globalization;

namespace MetadataEditor.AL
{
  internal static class DateTimeConverter
  {
    public static string ToTimeString(DateTime dateTime)
    {
      return dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
    }

    public static string ToDateString(DateTime dateTime)
    {
      return dateTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
    }

    public static string ToSolidString(DateTime dateTime)
    {
      // The date is directly followed by the 24-hour time with no separator, for example "...yyyy"
      // then "14:07".
      return dateTime.ToString("MM/dd/yyyyHH:mm", CultureInfo.InvariantCulture);
    }
  }
}
