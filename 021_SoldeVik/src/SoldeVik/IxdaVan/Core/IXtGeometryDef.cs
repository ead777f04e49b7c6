/*
 * Geometry definition whose geometry type and spatial reference are settable. Grid sizes are read
 * one index at a time, with GridCount giving how many exist.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtGeometryDef {
        int AvgNumPoints { get; }
        XtGeometryType GeometryType { get; set; }
        int GridCount { get; }
        double GetGridSize(int index);
        bool HasM { get; }
        bool HasZ { get; }
        IXtSpatialReference SpatialReference { get; set; }
    }
}
