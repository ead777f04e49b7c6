/*
 * Assembles a mail-ready error report for a failed component by running a fixed list of part
 * builders and titling the result with the component's display name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;
using SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting.ReportParts;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class ToolErrorReportGenerator
    {
        private readonly string _toolDisplayName;
        private readonly IReportPartBuilder[] _reportBuilders;

        public ToolErrorReportGenerator(XtComponentEventArgs args)
        {
            // A null args or component leaves this null, and the title then has no suffix.
            _toolDisplayName = args?.Component?.DisplayName;
            // Array order is the order of parts in the report; the same args, possibly null, goes
            // to the component and error builders.
            _reportBuilders = new IReportPartBuilder[]
                                  {
                                      new ReportHeaderBuilder(false), 
                                      new ComponentInfoBuilder(args),
                                      new SimpleBuilder("Error", args?.Message), 
                                      new ProductInfoBuilder(), new ArcGISInfoBuilder(),
                                      new SystemInfoBuilder()
                                  };
        }

        public async Task<Report> GenerateReport()
        {
            var parts = new List<ReportPart>();
            foreach (var reportBuilder in _reportBuilders)
            {
                // Builders run one at a time in order, and a null part is skipped.
                var reportPart = await reportBuilder.Build();
                if (reportPart != null)
                    parts.Add(reportPart);
            }

            var reportTitle = global::SoldeVik.IxdaVan.UI.Properties.Resources.Report_Subject;
            // With a display name of "Clip", " (Clip)" is appended to the subject resource.
            if (!string.IsNullOrWhiteSpace(_toolDisplayName))
                reportTitle += " (" + _toolDisplayName + ")";
            return new Report
            {
                Title = reportTitle,
                Parts = parts

            };
        }
    }
}
