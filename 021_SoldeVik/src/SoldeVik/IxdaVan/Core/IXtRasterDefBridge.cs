/*
 * Same raster definition as IXtRasterDef, with a spatial reference bridge.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterDefBridge {
        string Description { get; }
        bool IsManaged { get; }
        IXtSpatialReferenceBridge SpatialReference { get; }

        object OriginalObject { get; }
    }
}
