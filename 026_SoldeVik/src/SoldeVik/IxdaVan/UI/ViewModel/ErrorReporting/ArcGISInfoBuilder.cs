/*
 * Builds the ArcGIS section of an error report as a tree of report parts, read from the
 * environment reports and returned in an already completed task. The section holds three child
 * parts: desktop entries, managed extension flags and ArcGIS component names.
 */
using System.Linq;
using System.Threading.Tasks;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class ArcGISInfoBuilder : IReportPartBuilder
    {
        public Task<ReportPart> Build()
        {
            return Task.FromResult(new ReportPart
            {
                Title = "ArcGIS",
                SubParts = new[]
                {
                    new ReportPart
                    {
                        // This child has no Title, so the desktop entries form an untitled group;
                        // an entry whose value is null shows as "Unknown", as in the flags group
                        // below.
                        SubParts = EnvironmentReports.ArcGisReport.BuildDesktopReport().Select(x => new ReportPart
                        {
                            Title = x.Key,
                            Value = x.Value ?? "Unknown"
                        })
                    },
                    new ReportPart
                    {
                        Title = "Managed Extensions",
                        SubParts = EnvironmentReports.ArcGisReport.BuildFlagsReport().Select(x => new ReportPart
                        {
                            Title = x.Key,
                            Value = x.Value ?? "Unknown"
                        })
                    },
                    new ReportPart
                    {
                        Title = "ArcGIS Components",
                        SubParts = EnvironmentReports.ArcGisReport.ArcGisExtensions.Select(x => new ReportPart
                        {
                            Title = x,
                        }),
                    }
                }
            });
        }
    }
}
