/*
 * Raster definition: description, managed flag, spatial reference and original object.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterDef {
        string Description { get; }
        bool IsManaged { get; }
        IXtSpatialReference SpatialReference { get; }

        object OriginalObject { get; }
    }
}
