/*
 * Lists string casing options: Normal, Lower, Upper and Capitilized.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum StringCasing
    {
        Normal, Lower, Upper, Capitilized
    }
}
