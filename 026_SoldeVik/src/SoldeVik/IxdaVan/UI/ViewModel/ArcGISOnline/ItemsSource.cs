/*
 * Three item sources: Favorites, Organization or All.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public enum ItemsSource
    {
        Favorites,
        Organization,
        All
    }
}
