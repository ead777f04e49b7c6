/*
 * Three positions for a value, Default (0), Less and Greater, with no attributes.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    public enum ValuePositionType
    {
        Default, Less, Greater
    }

}
