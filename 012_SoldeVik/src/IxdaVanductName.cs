/*
 * Exposes the product name as a compile-time string constant.
 */
using ESRI.ArcGIS.Framework;

internal sealed class IxdaVanductName
{
    public const string ProductName = "IxdaVan";
}
