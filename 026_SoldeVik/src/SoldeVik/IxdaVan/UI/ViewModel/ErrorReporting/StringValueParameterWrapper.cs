/*
 * Reports a string-value parameter as one part titled with its text, on a thread-pool task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class StringValueParameterWrapper : ReportParameterWrapper
    {
        private readonly XtStringValueParameter _parameter;

        public StringValueParameterWrapper(XtStringValueParameter parameter)
            => _parameter = parameter;

        public override Task<List<ReportPart>> CollectInfo()
            => Task.Run(() =>
            {
                string str = _parameter.ValueAsText;
                // The text is shown only when AddField is true and the text is not blank. AddField
                // false hides even a non-empty value, so "abc" with AddField false yields
                // EmptyValue.
                if (!_parameter.AddField || string.IsNullOrWhiteSpace(str))
                    str = EmptyValue;
                string text = str;
                return new List<ReportPart>
                {
                    new ReportPart
                    {
                        Title = text
                    }
                };
            });
    }
}
