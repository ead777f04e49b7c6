namespace SoldeVik.IxdaVan.UI.Common.ErrorReporting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Report
    {
        /// <summary>
        /// Report title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Report parts.
        /// </summary>
        public IEnumerable<ReportPart> Parts { get; set; }

        /// <summary>
        /// Formats report using specified report formatter.
        /// </summary>
        public string ToString(IReportFormatter reportFormatter)
        {
            return String.Join(Environment.NewLine, Parts.Select(a => a.ToString(reportFormatter)));
        }
    }
}
