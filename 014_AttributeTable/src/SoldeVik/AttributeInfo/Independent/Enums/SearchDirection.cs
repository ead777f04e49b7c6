/*
 * Search direction: downward, upward, or through all rows.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    public enum SearchDirection
    {
        Down = 0,
        Up = 1,
        All = 2,
    }
}
