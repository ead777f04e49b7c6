/*
 * Lists a data source's states: Valid, Invalid or Changed.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum XtDataSourceStateType { Valid, Invalid, Changed }
}
