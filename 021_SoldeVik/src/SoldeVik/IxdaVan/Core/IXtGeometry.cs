/*
 * Core geometry contract covering parts, points, spatial reference and emptiness. The void methods
 * SetEmpty, Simplify, Densify and Project act on the geometry itself. Union and Intersection take
 * a sequence of geometries and return a geometry. Densify needs both a maximum deviation and a
 * maximum segment length.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtGeometry {
        IXtGeometryBridge Bridge { get; }
        bool IsMultipart { get; }
        IEnumerable<IXtGeometry> Parts { get; }
        IXtSpatialReference SpatialReference { get; set; }
        IEnumerable<IXtGeometry> Points { get; set; }
        bool IsEmpty { get; }

        void SetEmpty();
        void Simplify();
        void Densify(double maxDeviation, double maxSegmentLength);
        IXtGeometry Union(IEnumerable<IXtGeometry> geometries);
        IXtGeometry Intersection(IEnumerable<IXtGeometry> geometries);
        void Project(IXtSpatialReference spatialReference);
        IXtGeometry Clone();
    }
}
