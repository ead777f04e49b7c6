/*
 * Reports a collection's count, whether it is empty and whether it is editable.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IObjectInfoCollection
    {
        int Count { get; }
        bool IsEmpty { get; }
        bool IsEditable { get; }
    }
}
