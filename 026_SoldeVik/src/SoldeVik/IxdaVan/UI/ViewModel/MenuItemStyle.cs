/*
 * Lists the menu item display styles: Normal, Detailed, Win10 and Win10Light.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum MenuItemStyle
    {
        Normal,
        Detailed,
        Win10,
        Win10Light
    }
} // namespace
