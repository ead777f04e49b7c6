/*
 * One titled value in a report, which can nest sub-parts and hands its text rendering to the given
 * formatter.
 */
namespace SoldeVik.IxdaVan.UI.Common.ErrorReporting
{
    using System.Collections.Generic;

    public class ReportPart
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public IEnumerable<ReportPart> SubParts { get; set; }

        public string ToString(IReportFormatter reportFormatter)
        {
            return reportFormatter.Format(this);
        }
    }
}
