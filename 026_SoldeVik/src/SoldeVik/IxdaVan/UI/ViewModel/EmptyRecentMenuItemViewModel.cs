/*
 * Menu item view model with no content of its own, whose IsEnabled is always true.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class EmptyRecentMenuItemViewModel:ItemViewModel
    {
        public override bool IsEnabled
        {
            get { return true; }
        }
    }
}
