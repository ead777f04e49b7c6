/*
 * Two display styles for menu items, Normal or Detailed.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public enum MenuItemStyle
    {
        Normal,
        Detailed
    }
}
