/*
 * Returns an ArcGIS envelope giving the extent of whatever implements it.
 */
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    internal interface IExtentProvider
    {
        IEnvelope GetExtent();
    }
}
