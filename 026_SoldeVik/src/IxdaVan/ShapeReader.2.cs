/*
 * Reads a polygon from a binary stream in which each ring's point count is signed, and the sign
 * decides whether that ring ends up exterior or interior. Load sends fixPath data here and all
 * other data to ReadGeometry. The rings read here are added to one new polygon, which replaces
 * Geometry and is marked as already simple.
 */
using System;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    partial class ShapeReader
    {
        void IBinaryLoader.Load(BinaryReader reader, bool fixPath)
        {
            if (fixPath)
                ReadMultiPath(reader);
            else
                ReadGeometry(reader);
        }

        private void ReadMultiPath(BinaryReader reader)
        {
            // The first Int64 is read and discarded, but it must still be consumed so that the
            // part count after it is read at the right offset.
            reader.ReadInt64();
            long partCount = reader.ReadInt64();
            if (partCount == 0)
                return;

            // Each point count is an 8-byte Int64, so partCount of them need partCount × 8 bytes
            // left in a seekable stream; this is checked before the array is allocated.
            EnsureReadable(reader, partCount, 8);
            var pointCounts = new int[partCount];
            for (int i = 0; i < partCount; i++)
            {
                pointCounts[i] = (int)reader.ReadInt64();
            }

            IPolygon polygon = new PolygonClass();
            IGeometryCollection geometryCollection = polygon as IGeometryCollection;
            IGeometry[] geometryArray = new IGeometry[partCount];

            for (int i = 0; i < partCount; i++)
            {
                int pnum = pointCounts[i];
                EnsureReadable(reader, Math.Abs((long)pnum), 16);
                var points = new WKSPoint[Math.Abs(pnum)];
                for (long j = 0L; j < Math.Abs(pnum); j++)
                {
                    points[j].X = reader.ReadDouble();
                    points[j].Y = reader.ReadDouble();
                }

                var ring = new RingClass();
                ring.AddWKSPoints(Math.Abs(pnum), ref points[0]);

                // A negative count marks a hole, so a ring that tests exterior is reversed. A
                // positive count forces the opposite, so a ring that tests interior is reversed to
                // become exterior.
                if (((IRing)ring).IsExterior && pnum < 0)
                    ((IRing2)ring).ReverseOrientation();

                if (!((IRing)ring).IsExterior && pnum > 0)
                {
                    ((IRing2)ring).ReverseOrientation();
                }

                geometryArray[i] = (IGeometry)ring;
            }

            GeometryBridge.AddGeometries(geometryCollection, ref geometryArray);

            Geometry = (IGeometry)polygon;
            ITopologicalOperator2 top = Geometry as ITopologicalOperator2;
            top.IsKnownSimple = true;
        }
    }
}
