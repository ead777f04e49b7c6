/*
 * Int-backed enum of seven data kinds, numbered consecutively from 0 to 6.
 */
namespace IxdaVan
{
    internal enum DataKind2 : int
    {
        Point = 0,
        Line = 1,
        Polygon = 2,
        MultiPoint = 3,
        Annotation = 4,
        Layer = 5,
        Raster = 6,
    }
}
