/*
 * Lists the attribute editing kinds, from ReadOnly through Raster.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum XtAttributeEditingType
    {
        ReadOnly,
        Int,
        Float,
        String,
        Date,
        Domain,
        Subtype,
        Blob,
        Raster,
    }
}
