/*
 * Lists the geometry info item kinds: Number, Point or Extent.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum XtGeometryInfoItemType
    {
        Number,

        Point,

        Extent
    }
}
