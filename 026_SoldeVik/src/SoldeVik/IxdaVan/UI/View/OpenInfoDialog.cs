/*
 * Declares a parameterless delegate for opening an info dialog.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public delegate void OpenInfoDialog();
}
