/*
 * Contract for asynchronously producing one ReportPart, awaited through the returned Task.
 */
using System.Threading.Tasks;

using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public interface IReportPartBuilder
    {
        Task<ReportPart> Build();
    }
}
