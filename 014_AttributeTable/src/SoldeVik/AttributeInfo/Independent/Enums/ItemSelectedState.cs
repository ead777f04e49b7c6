/*
 * Selection state of an item: none, selected or highlighted.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    internal enum ItemSelectedState
    {
        None = 0,
        Selected = 1,
        Highlighted = 2,
    }
}
