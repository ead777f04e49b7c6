/*
 * Converts ArcObjects geometries to and from a flat binary layout of X/Y doubles. LoadHeader reads
 * a point and LoadVersion reads a path. Load and LoadBody build polygons from rings whose signed
 * Int64 point count decides the case. A positive count starts a new polygon, while a negative
 * count adds a hole to whatever Geometry already holds, so call order matters. Save writes only
 * coordinates, without counts. All ring arrays go into collections through one static, lazily
 * created GeometryBridge. ToPolygons and the static helpers work on any geometry passed in,
 * without touching instance state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    // ReSharper disable once InconsistentNaming
    internal partial class ShapeReader : IBinaryPersistable, IBinaryLoader
    {
        /// <summary>
        /// Shared by every instance and filled on first use of the GeometryBridge property.
        /// </summary>
        private static IGeometryBridge _geometryBridge;

        private IGeometry _geometry;

        public IGeometry Geometry
        {
            get => _geometry;
            private set => _geometry = value;
        }

        public ShapeReader(IGeometry geometry)
        {
            Geometry = geometry;
        }

        public ShapeReader()
        {
        }

        /// <summary>
        /// Reads |contentLength| points as one ring. A positive count builds a new polygon that
        /// replaces Geometry, keeping any rings a non-empty Geometry already had. A negative count
        /// adds the ring as a hole to the current Geometry, which must then already hold a polygon.
        /// </summary>
        public void Load(BinaryReader reader, int contentLength)
        {
            IPolygon newPolygon = new PolygonClass();
            var length = Math.Abs(contentLength);
            // Each point is two doubles, or 16 bytes. For example, a count of -5 needs 80 bytes
            // left in a seekable stream, otherwise EndOfStreamException is thrown before any
            // allocation.
            EnsureReadable(reader, length, 16);
            var points = new WKSPoint[length];

            for (long i = 0; i < length; i++)
            {
                points[i].X = reader.ReadDouble();
                points[i].Y = reader.ReadDouble();
            }

            var ring = new RingClass();
            // With zero points, points[0] is out of range and throws IndexOutOfRangeException.
            ring.AddWKSPoints(length, ref points[0]);
            var geometryCollection = new IGeometry[] { ring };

            if (contentLength > 0)
            {
                // The existing rings are simplified and listed first, so the new polygon gets them
                // plus the ring just read, which is appended last.
                if (Geometry != null && !Geometry.IsEmpty)
                {
                    geometryCollection = CollectInteriorWithHoles(ring);
                }

                GeometryBridge.AddGeometries((IGeometryCollection)newPolygon, ref geometryCollection);
                // A negative area is corrected by reversing the whole polygon, so it is stored
                // with positive area.
                if (((IArea)newPolygon).Area < 0.0)
                {
                    newPolygon.ReverseOrientation();
                }

                Geometry = newPolygon;
                return;
            }

            // A negative count means a hole, so a ring that tests exterior is reversed before
            // being added as an interior ring.
            if (((IRing)ring).IsExterior)
            {
                ((IRing2)ring).ReverseOrientation();
            }

            GeometryBridge.AddGeometries(Geometry as IGeometryCollection, ref geometryCollection);
        }

        /// <summary>
        /// The layout is an Int64 point count and the points of a first ring, an Int64 part count,
        /// and an Int64 total. Next come partCount standalone rings whose union outline becomes one
        /// hole, followed by further count-prefixed rings read by Load. For example, partCount 2
        /// and total 5 reads two union parts and then three rings.
        /// </summary>
        public void LoadBody(BinaryReader reader)
        {
            var contentLength = (int)reader.ReadInt64();
            Load(reader, contentLength);
            var partCount = (int)reader.ReadInt64();
            var totalPartsLength = (int)reader.ReadInt64();

            if (partCount > 0)
            {
                IGeometryBag geometryBag = new GeometryBagClass();
                for (var i = 0; i < partCount; i++)
                {
                    var polygon = ReadPolygon(reader);
                    ((IGeometryCollection)geometryBag).AddGeometry(polygon);
                }

                // A fresh polygon used only as the operator. ConstructUnion replaces its contents
                // with the union of the bag's polygons.
                ITopologicalOperator2 operator2 = new PolygonClass();
                operator2.IsKnownSimple = false;
                operator2.Simplify();
                operator2.ConstructUnion((IEnumGeometry)geometryBag);
                // The union's boundary is a polyline, and its points are copied into a single
                // ring.
                var polygonShapeCollection = operator2.Boundary as IPointCollection;

                IPointCollection newPolygonRing = new RingClass();
                newPolygonRing.SetPointCollection(polygonShapeCollection);
                // The union outline is added as a hole, so when the ring tests exterior the
                // boundary is reversed and the ring is refilled from it.
                if (((IRing)newPolygonRing).IsExterior)
                {
                    ((IPolyline)polygonShapeCollection).ReverseOrientation();
                    newPolygonRing.SetPointCollection(polygonShapeCollection);
                }

                var geometries = new IGeometry[] { (IGeometry)newPolygonRing };
                GeometryBridge.AddGeometries(Geometry as IGeometryCollection, ref geometries);
                // The union parts count toward totalPartsLength, so only the remainder is read by
                // the loop below.
                totalPartsLength -= partCount;
            }

            for (var i = 0; i < totalPartsLength; i++)
            {
                Load(reader, (int)reader.ReadInt64());
            }

            var area = ((IArea)Geometry).Area;
            // An absolute area under 1e-12 is treated as degenerate and the geometry is emptied.
            // The sign check below still uses the area measured beforehand.
            if (Math.Abs(area) < 1.0E-12)
            {
                Geometry.SetEmpty();
            }

            if (area < 0.0)
            {
                ((IPolygon)Geometry).ReverseOrientation();
            }

            // Only when union parts were added is the result simplified again, with IsKnownSimple
            // cleared first.
            if (partCount > 0)
            {
                ITopologicalOperator2 operator3 = Geometry as ITopologicalOperator2;
                operator3.IsKnownSimple = false;
                operator3.Simplify();
            }
        }

        /// <summary>
        /// Reads one count-prefixed ring, ignoring the sign. It is returned as a single-ring
        /// polygon, turned exterior and with non-negative area whatever its stored winding.
        /// </summary>
        private IPolygon ReadPolygon(BinaryReader reader)
        {
            IPolygon item = new PolygonClass();
            var numPoints = Math.Abs((int)reader.ReadInt64());
            EnsureReadable(reader, numPoints, 16);
            var points = new WKSPoint[numPoints];
            for (var i = 0L; i < numPoints; i++)
            {
                points[i].X = reader.ReadDouble();
                points[i].Y = reader.ReadDouble();
            }
            var polyRing = new RingClass();
            polyRing.AddWKSPoints(numPoints, ref points[0]);
            if (!polyRing.IsExterior)
                polyRing.ReverseOrientation();

            var r = new IGeometry[] { polyRing };
            GeometryBridge.AddGeometries((IGeometryCollection)item, ref r);
            if (((IArea)item).Area < 0.0)
                item.ReverseOrientation();


            return item;
        }

        /// <summary>
        /// Simplifies Geometry in place, then lists each exterior ring followed by its interior
        /// rings. The new ring is appended last, and the array is used to fill a new polygon.
        /// </summary>
        private IGeometry[] CollectInteriorWithHoles(IGeometry exterior)
        {
            var topologicalOperator = Geometry as ITopologicalOperator2;
            topologicalOperator.IsKnownSimple = true;
            topologicalOperator.Simplify();

            var p = new List<IGeometry>();
            IPolygon4 polygon = Geometry as IPolygon4;

            var enumerator = (IEnumGeometry)polygon.ExteriorRingBag;
            enumerator.Reset();
            IGeometry exteriorRing;
            while ((exteriorRing = enumerator.Next()) != null)
            {
                p.Add(exteriorRing);

                var enumerator2 = (IEnumGeometry)polygon.get_InteriorRingBag((IRing)exteriorRing);
                enumerator2.Reset();
                IRing r;
                while ((r = (IRing)enumerator2.Next()) != null)
                {
                    p.Add(r);
                }
            }

            p.Add(exterior);

            return p.ToArray();
        }

        /// <summary>
        /// Reads contentLength X/Y pairs into a 2D path, which becomes Geometry. A count of zero
        /// leaves Geometry untouched, while a negative count yields an empty path.
        /// </summary>
        public void LoadVersion(BinaryReader reader, int contentLength)
        {
            if (contentLength == 0)
                return;
            IPath path = new PathClass();
            long n = 0;
            while (n < contentLength)
            {
                var pointClass = new PointClass
                {
                    Z = 0.0,
                    M = 0.0,
                    ZAware = false,
                    MAware = false
                };
                pointClass.X = reader.ReadDouble();
                pointClass.Y = reader.ReadDouble();
                ((IPointCollection4)path).AddPoint(pointClass);
                n += 1L;
            }
            Geometry = path;
        }

        /// <summary>
        /// Reads one X/Y pair as a point with Z and M disabled and zeroed.
        /// </summary>
        public void LoadHeader(BinaryReader reader)
        {
            double x = reader.ReadDouble();
            double y = reader.ReadDouble();
            var pointClass = new PointClass();
            pointClass.X = x;
            pointClass.Y = y;
            pointClass.Z = 0.0;
            pointClass.M = 0.0;
            pointClass.ZAware = false;
            pointClass.MAware = false;
            Geometry = pointClass;
        }

        /// <summary>
        /// Writes only raw X/Y doubles, with no counts or type tag, so a reader has to get the
        /// counts from elsewhere. Geometry types not listed write nothing.
        /// </summary>
        public void Save(BinaryWriter b)
        {
            switch (Geometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    ((IPoint)Geometry).QueryCoords(out double x, out double y);
                    b.Write(x);
                    b.Write(y);
                    return;

                case esriGeometryType.esriGeometryMultipoint:
                    WritePointsToBinary(Geometry, b);
                    return;

                case esriGeometryType.esriGeometryPolyline:
                    var polyline = Geometry as IGeometryCollection;
                    for (int i = 0; i < polyline.GeometryCount; i++)
                    {
                        WritePointsToBinary(polyline.get_Geometry(i), b);
                    }
                    return;

                // Rings are written as each exterior followed by its interior rings, the same walk
                // used by CollectInteriorWithHoles and ToPolygons.
                case esriGeometryType.esriGeometryPolygon:
                    var polygon = Geometry as IPolygon4;
                    var exteriors = (IEnumGeometry)polygon.ExteriorRingBag;
                    exteriors.Reset();
                    IGeometry exterior;
                    while ((exterior = exteriors.Next()) != null)
                    {
                        WritePointsToBinary(exterior, b);
                        var interiors = (IEnumGeometry)polygon.get_InteriorRingBag((IRing)exterior);
                        interiors.Reset();
                        IRing interior;
                        while ((interior = (IRing)interiors.Next()) != null)
                        {
                            WritePointsToBinary(interior, b);
                        }
                    }
                    return;

                case esriGeometryType.esriGeometryMultiPatch:
                    var multiPatch = (Geometry as IMultiPatch) as IGeometryCollection;
                    var partCount = multiPatch.GeometryCount;
                    for (int i = 0; i < partCount; i++)
                    {
                        WritePointsToBinary(multiPatch.get_Geometry(i), b);
                    }
                    return;

                default:
                    return;
            }
        }

        private void WritePointsToBinary(IGeometry geometry, BinaryWriter b)
        {
            var ptC = ((IPointCollection)geometry).PointCount;
            var points = new WKSPoint[ptC];
            ((IPointCollection)geometry).QueryWKSPoints(0, ptC, out points[0]);
            foreach (var point in points)
            {
                b.Write(point.X);
                b.Write(point.Y);
            }
        }

        /// <summary>
        /// Throws EndOfStreamException when a seekable stream has fewer than count × itemSize bytes
        /// left. Dividing the remaining bytes instead of multiplying count keeps a huge count from
        /// overflowing. For example, with 40 bytes left and itemSize 16, 40/16 is 2, so a count of
        /// 3 throws. Streams that cannot seek are not checked.
        /// </summary>
        private static void EnsureReadable(BinaryReader reader, long count, int itemSize)
        {
            var stream = reader.BaseStream;
            if (stream.CanSeek && count > (stream.Length - stream.Position) / itemSize)
                throw new EndOfStreamException();
        }

        private static IGeometryEnvironment GetGeometryEnv()
        {
            return (IGeometryEnvironment)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeometryEnvironmentClass).GUID));
        }

        /// <summary>
        /// The environment is created through COM from the GeometryEnvironment CLSID on the first
        /// call, then cached in the static field for later calls.
        /// </summary>
        public static IGeometryBridge GeometryBridge
        {
            get
            {
                var geometryBridge = _geometryBridge;
                if (geometryBridge == null)
                {
                    geometryBridge = (IGeometryBridge)GetGeometryEnv();
                    _geometryBridge = geometryBridge;
                }

                return geometryBridge;
            }
        }

        /// <summary>
        /// Splits a polygon into one polygon per exterior ring, each with its own interior rings
        /// and the source spatial reference. Parts that simplify to empty are dropped. Any
        /// exception stops the walk and returns the parts built so far, so an input that is not a
        /// polygon gives an empty list.
        /// </summary>
        public static List<IPolygon> ToPolygons(IGeometry geom)
        {
            var sr = geom.SpatialReference;
            List<IPolygon> exteriors = new List<IPolygon>();
            try
            {
                var poly = geom as IPolygon4;
                var enumerator = (IEnumGeometry)poly.ExteriorRingBag;
                IGeometry polygeom;
                enumerator.Reset();
                while ((polygeom = enumerator.Next()) != null)
                {
                    IPolygon newpoly = new PolygonClass();
                    var enumeratorr = (IEnumGeometry)poly.get_InteriorRingBag((IRing)polygeom);
                    enumeratorr.Reset();
                    // One slot for the exterior plus one per interior ring, so two holes give
                    // three slots, filled in that order.
                    var geometryParts = new IGeometry[poly.get_InteriorRingCount((IRing)polygeom) + 1];
                    geometryParts[0] = polygeom;
                    int count = 1;
                    IRing r;
                    while ((r = (IRing)enumeratorr.Next()) != null)
                    {
                        geometryParts[count] = r;
                        count++;
                    }

                    GeometryBridge.AddGeometries((IGeometryCollection)newpoly, ref geometryParts);
                    newpoly.SpatialReference = sr;
                    ((ITopologicalOperator2)newpoly).Simplify();
                    if (newpoly.IsEmpty) continue;
                    exteriors.Add(newpoly);
                }
            }
            catch
            {
            }

            return exteriors;
        }
        
        /// <summary>
        /// Densifies a line or polygon.
        /// </summary>
        public static void DensifyCurves(IGeometry g)
        {
            var tg = g as ISegmentCollection;
            if (tg == null) return;
            var curveHasNonLinearSegments = false;
            tg.HasNonLinearSegments(ref curveHasNonLinearSegments);
            // Only a segment collection that contains at least one non-linear segment, and is also
            // a polycurve, gets densified; anything else is returned unchanged.
            if (!curveHasNonLinearSegments) return;
            var polycurve = g as IPolycurve;
            if (polycurve == null) return;
            polycurve.Densify(-1, -1);
        }

        /// <summary>
        /// A null geometry or one without ITopologicalOperator is ignored. IsKnownSimple is cleared
        /// where supported, so Simplify is not skipped on a flag.
        /// </summary>
        public static void SimplifyGeometry(IGeometry g)
        {
            IGeometry repairGeometry = g;
            if (repairGeometry == null) return;
            if (!(repairGeometry is ITopologicalOperator tOp)) return;
            if (tOp is ITopologicalOperator2 top2) top2.IsKnownSimple = false;
            tOp.Simplify();
        }

    }
}
