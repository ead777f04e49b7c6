/*
 * Lists the clipping options for child elements: None, SnapToLimits or Hide.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum PreventChildrenClippingMethod
    {
        None,
        SnapToLimits,
        Hide
    }
}
