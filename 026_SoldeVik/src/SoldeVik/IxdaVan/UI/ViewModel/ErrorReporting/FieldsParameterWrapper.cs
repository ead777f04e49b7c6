/*
 * Lists the selected fields of a fields parameter as report parts, one per field, on a thread-pool
 * task. It falls back to a single EmptyValue part when there are none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class FieldsParameterWrapper : ReportParameterWrapper
    {
        private readonly XtFieldsParameter _parameter;

        public FieldsParameterWrapper(XtFieldsParameter parameter) => _parameter = parameter;

        public override Task<List<ReportPart>> CollectInfo()
            => Task.Run(() =>
            {
                var parts = new List<ReportPart>();
                var fields = _parameter.SelectedFields?.ToList();
                // A null SelectedFields makes the lifted comparison false, so null and empty both
                // reach the EmptyValue branch.
                if (fields?.Count > 0)
                    parts.AddRange(fields.Select(f => $"{f.Name} ({f.Type})").Select(x => new ReportPart
                    {
                        Title = x
                    }));
                else
                    parts.Add(new ReportPart
                    {
                        Title = EmptyValue
                    });
                return parts;
            });
    }
}
