/*
 * Turns one data-source parameter into report parts on a thread-pool task. It picks a location
 * string. With dataset info present, it emits one part whose sub-parts are a Location entry
 * followed by that info; otherwise it emits one part titled with the location alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class DataSourceParameterWrapper : ReportParameterWrapper
    {
        private readonly IXtDataSourceParameter _parameter;

        public DataSourceParameterWrapper(IXtDataSourceParameter parameter)
            => _parameter = parameter;

        public override Task<List<ReportPart>> CollectInfo()
            => Task.Run(() =>
            {
                var parts = new List<ReportPart>();
                // The full path wins unless it is null or whitespace. In that case the plain path
                // is used, and if that is blank too, EmptyValue replaces it below.
                string fullPath = string.IsNullOrWhiteSpace(_parameter.DataSourceFullPath)
                    ? _parameter.DataSourcePath : _parameter.DataSourceFullPath;

                string value = string.IsNullOrWhiteSpace(fullPath) ? EmptyValue : fullPath;
                List<KeyValuePair<string, string>> info = _parameter.DatasetInfo?.ToList();

                if (info != null && info.Count > 0)
                {
                    var dict = new Dictionary<string, string>
                    {
                        { "Location", value }
                    };

                    string[] keyFilter = new[]
                    {
                        Core.Properties.Resources.DatasetInfo_Location
                    };

                    // Entries keyed by the core location resource are dropped so the location
                    // appears once, as the Location entry added first. A tab becomes a space, then
                    // each pair of spaces becomes one, so a tab followed by a space ends as one
                    // space. A duplicate key makes Add throw and faults the task.
                    foreach (KeyValuePair<string, string> item in info.Where(a => !keyFilter.Contains(a.Key)))
                        dict.Add(item.Key, item.Value.Replace('\t', ' ').Replace("  ", " "));

                    parts.Add(new ReportPart
                    {
                        SubParts = dict.Select(x => new ReportPart { Title = x.Key, Value = x.Value })
                    });
                }
                else
                {
                    parts.Add(new ReportPart
                    {
                        Title = value
                    });
                }
                return parts;
            });
    }
}
