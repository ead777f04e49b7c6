/*
 * How search text must match a field: anywhere, whole, or start.
 */
namespace SoldeVik.AttributeInfo.Independent.Enums
{
    public enum TextMatchType
    {
        AnyPart = 0,
        WholeField = 1,
        StartOfField = 2,
    }
}
