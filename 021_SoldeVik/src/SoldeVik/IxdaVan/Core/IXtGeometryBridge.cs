/*
 * One bridge shape serves every geometry kind. X, Y and Z coordinates, envelope bounds and size,
 * parts, exterior and interior rings, and points all sit on the same interface, alongside
 * GeometryType. Geometry returns the underlying object untyped. Union and Intersection work on
 * sequences of bridges, while Points still yields IXtGeometry items.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtGeometryBridge {
        XtGeometryType GeometryType { get; }
        bool IsMultipart { get; }
        IEnumerable<IXtGeometryBridge> Parts { get; set;}
        IEnumerable<IXtGeometryBridge> InteriorRings { get; set; }
        IXtGeometryBridge ExteriorRing { get; set; }
        IEnumerable<IXtGeometry> Points { get; set;}

        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }

        IXtSpatialReferenceBridge SpatialReference { get; set;}
        double XMin { get; set; }
        double YMin { get; set; }

        double XMax { get; set; }
        double YMax { get; set; }

        double Height { get; set; }
        double Width { get; set; }

        object Geometry { get; }
        bool IsEmpty { get; }

        void SetEmpty();
        void Simplify();
        void Densify(double maxDeviation, double maxSegmentLength);
        void Scale(double scale);
        /// <summary>
        /// Sets all four bounds in one call, in the order minimum x, minimum y, maximum x, maximum
        /// y.
        /// </summary>
        void PutEnvelopeCoords(double xMin, double yMin, double xMax, double yMax);
        IXtGeometryBridge Union(IEnumerable<IXtGeometryBridge> bridges);
        IXtGeometryBridge Intersection(IEnumerable<IXtGeometryBridge> bridges);
        void Project(IXtSpatialReferenceBridge spatialReference);
        IXtGeometryBridge Clone();
    }
}
