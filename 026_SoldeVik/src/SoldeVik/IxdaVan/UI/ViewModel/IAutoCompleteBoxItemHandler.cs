/*
 * Boolean checks run before an item is added or deleted, plus creation of a data object from
 * search text.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IAutoCompleteBoxItemHandler
    {
        bool BeforeAdd(object dataObject);
        bool BeforeDelete(object dataObject);
        object CreateDataObject(string searchText);
    }
}
