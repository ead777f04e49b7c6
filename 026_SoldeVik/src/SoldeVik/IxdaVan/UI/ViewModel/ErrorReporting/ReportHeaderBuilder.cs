/*
 * Produces the report header as one part whose value joins three UI resource strings in a fixed
 * order. They are separated by a blank line, or by a single line break when compressed. The task
 * is already completed rather than run on another thread.
 */
using System;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class ReportHeaderBuilder : IReportPartBuilder
    {
        private static readonly string DoubleNewLine = Environment.NewLine + Environment.NewLine;
        private static readonly string SingleNewLine = Environment.NewLine;

        private readonly bool _compressed;

        public ReportHeaderBuilder(bool compressed = false) => _compressed = compressed;

        public Task<ReportPart> Build() => Task.FromResult(new ReportPart
        {
            Value = string.Join(_compressed ? SingleNewLine : DoubleNewLine, new[]
            {
                Resources.Report_Header,
                Resources.Report_ForUser,
                Resources.Report_Text
            })
        });
    }
}
