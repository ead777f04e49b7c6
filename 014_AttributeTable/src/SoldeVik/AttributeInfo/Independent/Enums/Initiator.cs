/*
 * What started a change: nothing, the grid, or the map.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    internal enum Initiator
    {
        None = 0,
        AttributeGrid = 1,
        ArcMap = 2,
    }
}
