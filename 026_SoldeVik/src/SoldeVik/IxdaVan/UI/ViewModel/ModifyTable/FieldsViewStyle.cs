/*
 * Two layouts for a field list, Compact or Detailed.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    public enum FieldsViewStyle
    {
         Compact, Detailed
    }
}
