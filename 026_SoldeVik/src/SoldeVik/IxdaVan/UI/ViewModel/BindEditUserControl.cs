/*
 * Declares a parameterless delegate for focusing the selected row.
 */
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public delegate void SetFocusToSelectedRow();
}
