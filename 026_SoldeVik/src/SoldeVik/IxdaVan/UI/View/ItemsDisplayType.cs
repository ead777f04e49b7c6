/*
 * Lists which items to display: all, checked only, or filtered.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum ItemsDisplayType
    {
        All, Checked, Filtered
    }
}
