/*
 * Reports a generic parameter as one part titled with its text value, computed on a thread-pool
 * task. Null, empty or whitespace text is replaced by EmptyValue, so the title is never blank.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class DefaultParameterWrapper : ReportParameterWrapper
    {
        private readonly IXtParameter _parameter;

        public DefaultParameterWrapper(IXtParameter parameter)
            => _parameter = parameter;

        public override Task<List<ReportPart>> CollectInfo()
            => Task.Run(() =>
            {
                string str = _parameter.ValueAsText;
                var value = !string.IsNullOrWhiteSpace(str) ? str : EmptyValue;
                return new List<ReportPart>
                {
                    new ReportPart
                    {
                        Title = value
                    }
                };
            });
    }
}
