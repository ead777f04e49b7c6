/*
 * Exposes a single parameterless Refresh method.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
