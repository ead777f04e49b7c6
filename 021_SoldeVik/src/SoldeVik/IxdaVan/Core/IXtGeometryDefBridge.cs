/*
 * Identical to IXtGeometryDef, except that its spatial reference is an IXtSpatialReferenceBridge.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtGeometryDefBridge {
        int AvgNumPoints { get; }
        XtGeometryType GeometryType { get; set; }
        int GridCount { get; }
        double GetGridSize(int index);
        bool HasM { get; }
        bool HasZ { get; }
        IXtSpatialReferenceBridge SpatialReference { get; set; }
    }
}
