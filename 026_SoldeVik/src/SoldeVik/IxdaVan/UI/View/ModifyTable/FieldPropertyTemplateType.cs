/*
 * Internal enum naming the field property template kinds, from String to Capitalization.
 */
namespace SoldeVik.IxdaVan.UI.View.ModifyTable
{
    internal enum FieldPropertyTemplateType
    {
        String,
        Int,
        Float,
        Date,
        Bool,
        Type,
        Domain,
        GeometryType,
        CoordinateSystem,
        Capitalization
    }
}
