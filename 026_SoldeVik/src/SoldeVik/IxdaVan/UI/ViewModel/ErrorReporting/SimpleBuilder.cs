/*
 * Wraps a title and message into one report part. When the message is null, empty or whitespace,
 * it returns a completed task holding null, so consumers must handle a null part; the title is not
 * checked.
 */
using System.Threading.Tasks;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class SimpleBuilder : IReportPartBuilder
    {
        private readonly string _title;
        private readonly string _message;

        public SimpleBuilder(string title, string message)
        {
            _title = title;
            _message = message;
        }

        public Task<ReportPart> Build()
        {
            if (string.IsNullOrWhiteSpace(_message))
                return Task.FromResult<ReportPart>(null);

            return Task.FromResult(new ReportPart
            {
                Title = _title,
                Value = _message
            });
        }
    }
}
