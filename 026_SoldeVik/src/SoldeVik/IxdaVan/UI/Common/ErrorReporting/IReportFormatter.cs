namespace SoldeVik.IxdaVan.UI.Common.ErrorReporting
{
    /// <summary>
    /// Describes a <see cref="IReportFormatter" /> object that is used by the
    /// <see cref="IGenerateReport" /> object to format portions of a report
    /// just before generating the final report.
    /// </summary>
    public interface IReportFormatter
    {
        /// <summary>
        /// Formats the specified <see cref="ReportPart" />.
        /// </summary>
        /// <param name="reportPart">The <see cref="ReportPart" /> to format.</param>
        /// <returns>The formatted text of the report part.  Returns null or an empty
        /// string if the report part should not be included.</returns>
        string Format(ReportPart reportPart);
    }
}
