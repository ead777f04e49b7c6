/*
 * Builds the IxdaVan product section of an error report from the license report's key/value
 * entries, returned in a completed task.
 */
using System.Linq;
using System.Threading.Tasks;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class ProductInfoBuilder : IReportPartBuilder
    {
        public Task<ReportPart> Build()
        {
            var items = EnvironmentReports.LicenseReport.BuildReport();
            // A null or empty license report yields null instead of a part with no children.
            if (items == null || !items.Any()) return Task.FromResult<ReportPart>(null);

            return Task.FromResult(new ReportPart
            {
                Title = "IxdaVan",
                SubParts = items.Select(x => new ReportPart
                {
                    Title = x.Key,
                    Value = x.Value,
                }),
            });
        }
    }
}
