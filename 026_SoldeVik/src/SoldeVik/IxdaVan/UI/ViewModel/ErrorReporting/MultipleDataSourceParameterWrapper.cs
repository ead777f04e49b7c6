/*
 * Builds one report part per data source of a multiple-data-source parameter on a thread-pool
 * task. Each part is titled by position and holds as sub-parts either the Location plus dataset
 * info, or the location alone. A source that throws is skipped, and an error while listing the
 * sources yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class MultipleDataSourceParameterWrapper : ReportParameterWrapper
    {
        private readonly IXtMultipleDataSourceParameter _parameter;
        public MultipleDataSourceParameterWrapper(IXtMultipleDataSourceParameter parameter)
            => _parameter = parameter;

        public override Task<List<ReportPart>> CollectInfo()
            => Task.Run(() =>
            {
                try
                {
                    var parts = new List<ReportPart>();
                    // Reads the sources through the indexer for positions 0 to DataSourcesCount
                    // minus 1. A negative count makes Enumerable.Range throw, and the outer catch
                    // then returns an empty list.
                    List<IXtSingleDataSource> dataSources = Enumerable.Range(0, _parameter.DataSourcesCount).Select(i => _parameter[i]).ToList();
                    // With no sources this adds a single EmptyValue part, and the loop below does
                    // nothing.
                    if (dataSources.Count < 1)
                        parts.Add(new ReportPart { Title = EmptyValue });
                    var idx = 0;
                    foreach (IXtSingleDataSource ds in dataSources)
                        try
                        {
                            // The counter rises before any work, so numbering is one-based and a
                            // failing source still uses its number. If the second of three throws,
                            // the parts are numbered 1 and 3.
                            idx++;
                            // Only an XtDataSourceBase supplies a full path. Otherwise, or when
                            // that path is null, DataSourcePath is used, and a blank result
                            // becomes EmptyValue.
                            string fullPath = (ds as XtDataSourceBase)?.DataSourceFullPath
                                ?? ds.DataSourcePath;
                            var location = !string.IsNullOrWhiteSpace(fullPath) ? fullPath : EmptyValue;
                            var part = new ReportPart
                            {
                                Title = dataSources.Count == 1 ? Properties.Resources.DatasetInfo_Title_1 : string.Format(Properties.Resources.DatasetInfo_Title_many, idx)
                            };
                            List<KeyValuePair<string, string>> info = ds.DatasetInfo?.ToList();
                            if (info != null && info.Count > 0)
                            {
                                var dict = new Dictionary<string, string>
                                {
                                    { "Location", location }
                                };
                                string[] keyFilter = new[]
                                {
                                    Core.Properties.Resources.DatasetInfo_Location
                                };
                                // Normalizes entries as in the single-source wrapper: the core
                                // location key is dropped, tabs become spaces and space pairs
                                // collapse.
                                foreach (KeyValuePair<string, string> item in info.Where(a => !keyFilter.Contains(a.Key)))
                                    dict.Add(item.Key, item.Value.Replace((char)9, ' ').Replace("  ", " "));
                                part.SubParts = dict.Select(x => new ReportPart
                                {
                                    Title = x.Key,
                                    Value = x.Value
                                });
                            }
                            else
                                part.SubParts = new[]
                                {
                                    new ReportPart
                                    {
                                        Title = location
                                    }
                                };
                            // This is reached only when nothing above threw. The empty catch drops
                            // the source, for instance on a duplicate dataset key.
                            parts.Add(part);
                        }
                        catch
                        {
                        }
                    return parts;
                }
                catch
                {
                    return new List<ReportPart>();
                }
            });
    }
}
