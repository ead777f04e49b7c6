/*
 * Exports the rows of a data source to a CSV file, after checking the time-limited license and
 * validating parameters. ExecuteExport first enforces the license rules (host binding, a date
 * window or a subscription period), then writes a header of field aliases or names, then one line
 * per cursor row, and reports progress and cancellation through the TrackCancelHelper. Each line
 * is built by JoinValues, which quotes values through CsvEscape using the reserved characters set
 * up once by the static constructor. The cursor is released in a finally block, even if the export
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Resources;

namespace BriteTra.Executors
{
  public class ExportAttributesToCsvFileExecutor : ExportAttributesToFileExecutor
  {
    private static readonly char[] CsvReservedCharacters;

    /// <summary>
    /// The reserved set is built at runtime because Environment.NewLine differs by platform: with
    /// "\r\n" the array holds four characters (comma, semicolon, CR, LF).
    /// </summary>
    static ExportAttributesToCsvFileExecutor()
    {
      var newLine = System.Environment.NewLine.ToCharArray();
      CsvReservedCharacters = new char[2 + newLine.Length];
      CsvReservedCharacters[0] = ',';
      CsvReservedCharacters[1] = ';';
      newLine.CopyTo(CsvReservedCharacters, 2);
    }

    public override string DefaultFileExtension
    {
      get { return "csv"; }
    }

    /// <summary>
    /// When left null, ExecuteExport writes with Encoding.Default.
    /// </summary>
    public Encoding Encoding { get; set; }

    /// <summary>
    /// The base checks run first, and then an empty or null FileName is rejected, because the
    /// StreamWriter needs a path.
    /// </summary>
    protected override void ValidateParameters()
    {
      base.ValidateParameters();
      if (string.IsNullOrEmpty(FileName))
      {
        throw new SoldeVik.Common.RequiredParameterNullException("FileName");
      }
    }

    internal override void ExecuteExport(TrackCancelHelper trackCancel)
    {
      // When the license is bound to a host, a missing HostID or one that differs from the current
      // machine code stops the export before any file is touched.
      if (TimeLimitedLicense.Lic.NeedHostID)
      {
        if (!TimeLimitedLicense.Lic.HostID.HasValue ||
            TimeLimitedLicense.Lic.HostID.Value != IxdaVan.MachineIdentity.MachineCode)
          throw new IxdaVan.HostMismatchException();
      }
      switch (TimeLimitedLicense.Lic.UsageType)
      {
        case LicenseUsageType.Perpetual:
        case LicenseUsageType.Trial:
          {
            // For perpetual and trial licenses a valid window is built: start becomes the latest
            // of the protection, creation and activation dates, and max becomes the earliest of
            // activation plus ActivationLimit days, the expiration date (only if UseExpirationDate
            // is set) and min plus DayLimit days. A missing ProtectionDate makes min the year 1,
            // so a DayLimit then counts from that year.
            var min = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue
              ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
              : new DateTime(1, 1, 1);
            var start = DateTime.MinValue;
            var max = DateTime.MaxValue;
            if (start < min) start = min;
            if (TimeLimitedLicense.Lic.CreationDate != null)
            {
              if (start < TimeLimitedLicense.Lic.CreationDate.Value)
                start = TimeLimitedLicense.Lic.CreationDate.Value;
            }
            if (TimeLimitedLicense.Lic.ActivationDate != null)
            {
              if (start < TimeLimitedLicense.Lic.ActivationDate.Value)
                start = TimeLimitedLicense.Lic.ActivationDate.Value;
              if (TimeLimitedLicense.Lic.ActivationLimit != null)
              {
                if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                {
                  if (max > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                    max = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                }
              }
            }
            if (TimeLimitedLicense.Lic.ExpirationDate != null)
            {
              if (TimeLimitedLicense.Lic.UseExpirationDate)
              {
                if (max > TimeLimitedLicense.Lic.ExpirationDate.Value)
                  max = TimeLimitedLicense.Lic.ExpirationDate.Value;
              }
            }
            if (TimeLimitedLicense.Lic.DayLimit != null)
            {
              if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
              {
                if (max > min.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                  max = min.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
              }
            }
            // One day of tolerance applies to the start only. Example: start at noon tomorrow UTC
            // still passes now, but a start two days ahead throws, as does any time after max.
            var minDelta = new TimeSpan(1, 0, 0, 0);
            var now = DateTime.Now;
            var utcNow = now.ToUniversalTime();
            if ((start > utcNow + minDelta) || (utcNow > max))
              throw new NullReferenceException();

            if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
              throw new IxdaVan.TrialExpiredException();

            break;
          }
        case LicenseUsageType.Subscription:
          {
            // A subscription fails only when both the regular days left and the extra days left
            // are used up. A null DaysLeftByUsageType passes without any check.
            if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
            {
              if (TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
              {
                if ((TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null) || (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
                  throw new IxdaVan.SubscriptionExpiredException();
              }
            }
            break;
          }
        case LicenseUsageType.None:
          {
            throw new MemberAccessException();
          }
        default:
          throw new IxdaVan.UnknownUsageTypeException();
      }
      trackCancel.Message = Resource.Executor_ValidatingParameters;
      ValidateParameters();
      trackCancel.Message = Resource.PrepareSourceData;
      var fieldInfos = GetSupportedFields(DataSource);
      CheckForCancellation(trackCancel);
      ICursor cursor = null;
      try
      {
        int count;
        PrepareDataSource(out cursor, out count);
        CheckForCancellation(trackCancel);
        // Progress runs from 0 to 100. The header line takes the first 5, and rows share the
        // remaining 95.
        trackCancel.MinRange = 0;
        trackCancel.MaxRange = 100;
        trackCancel.StepValue = 1;
        var encoding = Encoding;
        if (encoding == null) encoding = Encoding.Default;
        trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, 0, count);
        // The second argument false makes the writer overwrite any existing file instead of
        // appending to it.
        using (var file = new System.IO.StreamWriter(FileName, false, encoding))
        {
          // The header row is written from this array, which then serves as the per-row buffer
          // that FillWithValues receives before each row is joined, so its length always matches
          // fieldInfos.
          var values = (ExportFieldAliases ? fieldInfos.Select(fieldInfo => fieldInfo.Alias)
                                           : fieldInfos.Select(fieldInfo => fieldInfo.Field.Name)
                       ).ToArray<object>();
          file.WriteLine(JoinValues(values));
          trackCancel.Position = 5;
          if (cursor != null)
          {
            // Domain and subtype descriptions are applied per row only when
            // DomainAndSubtypeDescriptions is set, and subtypes come from the attribute table when
            // it implements ISubtypes.
            var valueManager = new ValueManager(DomainAndSubtypeDescriptions, DataSource.Table.AttributeTable as ISubtypes, fieldInfos);
            var i = 0;
            var reportTime = DateTime.UtcNow;
            IRow row;
            while ((row = cursor.NextRow()) != null)
            {
              CheckForCancellation(trackCancel);
              var delta = DateTime.UtcNow - reportTime;
              valueManager.FillWithValues(values, row, true, out _);
              trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, i, count);
              file.WriteLine(JoinValues(values));
              reportTime = DateTime.UtcNow;
              i++;
              // The bar moves only after a row whose gap since the previous write exceeded 100 ms.
              // Example: i = 50 and count = 200 give 5 + 4750 / 200 = 28 in integer division.
              if (delta.TotalMilliseconds <= 100) continue;
              trackCancel.Position = 5 + (i * 95 / count);
            }
          }
        }
        trackCancel.Position = 100;
      }
      finally
      {
        if (cursor != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
      }
    }

    private static string CsvEncode(string data)
    {
      var result = new StringBuilder();
      var start = 0;
      for (; ; )
      {
        var quoteOffset = data.IndexOf('"', start);
        if (quoteOffset < 0)
        {
          result.Append(data.Substring(start));
          break;
        }
        result.Append(data.Substring(start, quoteOffset - start + 1));
        result.Append('"');
        start = quoteOffset + 1;
      }
      return result.ToString();
    }

    /// <summary>
    /// Null or empty values come back unchanged. Quotes are doubled first, and the value is wrapped
    /// in quotes if it had a quote, any reserved character, or a leading or trailing space.
    /// Example: a"b becomes "a""b", and " x" becomes " x" in quotes.
    /// </summary>
    private static string CsvEscape(string data)
    {
      if (string.IsNullOrEmpty(data)) return data;
      var result = data;

      var quoteOffset = result.IndexOf('"');
      result = result.Replace("\"", "\"\"");
      if (quoteOffset >= 0)
        return "\"" + result + "\"";

      if (result.IndexOfAny(CsvReservedCharacters) >= 0)
        return "\"" + result + "\"";

      if (result[0] == ' ')
        return "\"" + result + "\"";

      if (result[result.Length - 1] == ' ')
        return "\"" + result + "\"";

      return result;
    }

    /// <summary>
    /// Each element must be non-null, because ToString is called on it. With preComma the line
    /// starts with a comma, so it can follow earlier text on the same line. Example: ["a", "b,c"]
    /// gives a,"b,c".
    /// </summary>
    public static string JoinValues(object[] values, bool preComma = false)
    {
      var result = new StringBuilder();
      for (var i = 0; ; i++)
      {
        if (i < values.Length)
        {
          if (preComma || i > 0) result.Append(',');
          result.Append(CsvEscape(values[i].ToString()));
          continue;
        }
        return result.ToString();
      }
    }
  }
}
