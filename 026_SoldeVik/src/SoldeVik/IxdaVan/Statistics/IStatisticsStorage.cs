/*
 * Contract for a statistics store that adds values, reads them for a UTC date range, reports the
 * last send time and removes sent data by range and version.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Statistics
{
  public interface IStatisticsStorage
  {
    void Initialize();
    void Add(IEnumerable<IStatisticsValue> values);
    IEnumerable<IStatisticsValue> GetStatistics(DateTime startDateUtc, DateTime endDateUtc);
    DateTime GetLastSentTime();
    void RemoveSendedData(DateTime startDate, DateTime endDate, string version);
  }
}
