/*
 * Collects polygon geometries into a batch and later sends it with the cut-off options, returning
 * whatever geometries the batch yields. Add feeds the batch, Commit resets its extent,
 * GetGeometries sends and drains it, and Clear disconnects and then disposes it. Separately, the
 * stored geometries can be merged into one polyline whose paths are reordered before being handed
 * out as source geometries.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal sealed class PolygonAccumulator : TypedGeometryBuffer<ESRI.ArcGIS.Geometry.IGeometry>
    {
        private CutOffOptions cutOffOptions;
        private GeometryBatch batch = new GeometryBatch();
        public PolygonAccumulator(CutOffOptions options)
        {
            this.cutOffOptions = options;
        }
        public override void Add(IGeometry geometry)
        {
            batch.AddGeometry(geometry);
        }
        public override void Commit()
        {
            batch.ResetExtent();
        }
        protected override esriGeometryType GeometryType
        {
            get
            {
                return esriGeometryType.esriGeometryPolygon;
            }
        }
        public override List<IGeometry> GetGeometries()
        {
            List<IGeometry> list = new List<IGeometry>();
            // The callback is registered before SendBatch. The loop then reads results until
            // ReadGeometry returns null, so a batch with no output yields an empty list.
            batch.RegisterCallback();
            batch.SendBatch(cutOffOptions);
            IGeometry geometry;
            while ((geometry = batch.ReadGeometry()) != null)
            {
                list.Add(geometry);
            }
            return list;
        }
        public override void Clear()
        {
            // The batch is disconnected before it is disposed.
            batch.Disconnect();
            batch.Dispose();
        }
        protected override IEnumerable<IGeometry> GetSourceGeometries()
        {
            // All stored geometries are merged into one polyline before their paths are ordered.
            // If the merged result is not an IPolyline, the as cast passes null to OrderPaths.
            return Enumerable.OfType<IGeometry>(PolylinePathOrderer.OrderPaths(CombineGeometries(esriGeometryType.esriGeometryPolyline, Enumerable.OfType<IGeometry>(this.Geometries)) as IPolyline));
        }
        private static IGeometryCollection CombineGeometries(esriGeometryType geometryType, IEnumerable<IGeometry> geometries)
        {
            // A single point is not a geometry collection, so point input is gathered into one
            // multipoint instead.
            if (geometryType == esriGeometryType.esriGeometryPoint)
            {
                geometryType = esriGeometryType.esriGeometryMultipoint;
            }
            IGeometryCollection geometryCollection = GeometryUtils.CreateEmptyGeometry(geometryType, null) as IGeometryCollection;
            // Thrown when the requested type cannot be created as a geometry collection.
            if (geometryCollection == null)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 61577), StringLookup.Decrypt("", 61489));
            }
            ITopologicalOperator topologicalOperator = geometryCollection as ITopologicalOperator;
            object before;
            object after;
            // Each input is simplified and added to a GeometryBag, and then one ConstructUnion
            // call writes the union into the empty collection.
            if (topologicalOperator != null)
            {
                IGeometryCollection bag = new GeometryBagClass();
                foreach (IGeometry current in geometries)
                {
                    GeometryUtils.Simplify<IGeometry>(current);
                    // Passing Type.Missing for both before and after appends the geometry at the
                    // end of the bag.
                    before = Type.Missing;
                    after = Type.Missing;
                    bag.AddGeometry(current, ref before, ref after);
                }
                topologicalOperator.ConstructUnion(bag as IEnumGeometry);
            }
            else
            {
                // Without a topological operator, the inputs are flattened instead: a collection
                // contributes each of its parts, and any other geometry is added whole.
                foreach (IGeometry current in geometries)
                {
                    IGeometryCollection parts = current as IGeometryCollection;
                    if (parts == null)
                    {
                        before = Type.Missing;
                        after = Type.Missing;
                        geometryCollection.AddGeometry(current, ref before, ref after);
                    }
                    else
                    {
                        for (int i = 0; i < parts.GeometryCount; i++)
                        {
                            before = Type.Missing;
                            after = Type.Missing;
                            geometryCollection.AddGeometry(parts.get_Geometry(i), ref before, ref after);
                        }
                    }
                }
            }
            return geometryCollection;
        }
    }
}
