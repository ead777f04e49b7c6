/*
 * Wraps one ArcObjects geometry, held in a single mutable field, behind the IXtGeometryBridge
 * interface: type queries, splitting into parts, ring and point access, coordinate and bounds
 * properties, and a few envelope and topological operations. Most members cast the wrapped
 * geometry to the ArcObjects interface they need, so calling one on the wrong kind of geometry
 * either throws or falls back quietly, depending on the member. Parts, InteriorRings and Points
 * hand out new bridges around sub-geometries, and the getters built with yield run only when they
 * are enumerated. The ring and point setters edit the wrapped geometry in place, while the Points
 * setter on a point replaces the field itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

#pragma warning disable 1591

namespace IxdaVan
{
    sealed partial class EsriGeometryBridge : IXtGeometryBridge
    {
        /// <summary>
        /// The only state: every member reads this geometry, and the Points setter can swap it for
        /// another object.
        /// </summary>
        IGeometry geometry;
        
        /// <summary>
        /// Accepts null; only GeometryType, SpatialReference's getter and the X/Y/Z checks cope
        /// with that, and most other members dereference it without a check.
        /// </summary>
        public EsriGeometryBridge(IGeometry geometry)
        {
            this.geometry = geometry;
        }
        
        public XtGeometryType GeometryType
        {
            // A null geometry reports Unknown instead of throwing; otherwise the ArcObjects type
            // is mapped through ToXtGeometryType.
            get { return this.geometry == null ? XtGeometryType.Unknown : this.geometry.GeometryType.ToXtGeometryType(); }
        }

        public bool IsMultipart
        {
            // True once Parts yields a second item; Skip(1).Any() stops there, so a multipoint
            // with 3 points gives true, and a single point or the one-element fallback gives
            // false.
            get { return this.Parts.Skip(1).Any(); }
        }

        public IEnumerable<IXtGeometryBridge> Parts
        {
            get
            {
                // Points split into single points, polygons into connected components and lines
                // into their parts; any other type, including Envelope and Unknown, comes back as
                // one new bridge around the same geometry object, not a copy.
                XtGeometryType geometryType = this.GeometryType;
                switch (geometryType)
                {
                    case XtGeometryType.Point:
                        return GetPointParts(this.geometry);
                    case XtGeometryType.Polygon:
                        return GetConnectedComponents(this.geometry);
                    case XtGeometryType.Line:
                        return GetGeometryParts(this.geometry);           
                }
                return new EsriGeometryBridge[1] {
                    new EsriGeometryBridge(this.geometry)};
            }
            
            set
            {
            }
        }
        
        public IEnumerable<IXtGeometryBridge> InteriorRings
        {
            get
            {
                // Needs an IPolygon4, and other geometries throw on the cast; only the holes of
                // the first exterior ring are yielded, so holes belonging to further outer rings
                // are left out.
                IPolygon4 polygon = (IPolygon4)this.geometry;
                IGeometry exteriorRing = ((IGeometryCollection)polygon.ExteriorRingBag).get_Geometry(0);
                IGeometryCollection interiorRings = (IGeometryCollection)polygon.get_InteriorRingBag((IRing)exteriorRing);
                for (int index = 0; index < interiorRings.GeometryCount; index++)
                {
                    yield return new EsriGeometryBridge(interiorRings.get_Geometry(index));
                }
            }
            
            set
            {
                // First removes every non-exterior ring; index-- after each removal keeps the loop
                // on the position the next ring slid into. Example: [E1, H1, H2, E2] removes H1 at
                // index 1, steps back to 0, then finds H2 at index 1 and removes it, leaving [E1,
                // E2].
                int index;
                IGeometryCollection rings = (IGeometryCollection)this.geometry;
                for (index = 0; index < rings.GeometryCount; index++)
                {
                    if (!((IRing)rings.get_Geometry(index)).IsExterior)
                    {
                        rings.RemoveGeometries(index, 1);
                        index--;
                    }
                }

                // Each supplied ring that currently has exterior orientation is reversed in place
                // so it is stored as a hole; rings go on the end, and GeometriesChanged tells the
                // collection its parts were edited.
                foreach (IRing ring in value.Select(bridge => (IRing)bridge.Geometry))
                {
                    if (ring.IsExterior)
                    {
                        ring.ReverseOrientation();
                    }

                    rings.AddGeometry(ring, Type.Missing, Type.Missing);
                }
                rings.GeometriesChanged();
            }
        }
        public IXtGeometryBridge ExteriorRing
        {
            get
            {
                // Wraps only the first exterior ring, so a polygon with several outer rings
                // reports just one of them.
                return new EsriGeometryBridge(((IGeometryCollection)((IPolygon4)this.geometry).ExteriorRingBag).get_Geometry(0));
            }
            set
            {
                IRing ring = (IRing)value.Geometry;
                // The ring is turned to exterior orientation before SetEmpty clears every existing
                // ring, holes included, so the polygon ends up holding this single ring.
                if (!ring.IsExterior)
                {
                    ring.ReverseOrientation();
                }
                this.geometry.SetEmpty();
                IGeometryCollection rings = (IGeometryCollection)this.geometry;
                rings.AddGeometry(ring, Type.Missing, Type.Missing);
                rings.GeometriesChanged();
            }
        }
        
        public IEnumerable<IXtGeometry> Points
        {
            get
            {
                // A point yields one XtPoint around the same point object; anything else is cast
                // to IPointCollection, and geometries without that interface throw on the cast.
                if (this.geometry is IPoint)
                {
                    yield return new XtPoint(new EsriGeometryBridge(this.geometry));
                    yield break;
                }
                IPointCollection points = (IPointCollection)this.geometry;
                for (int index = 0; index < points.PointCount; index++)
                {
                    yield return new XtPoint(new EsriGeometryBridge(points.get_Point(index)));
                }
            }
            
            set
            {
                // On a point the field is replaced by the first supplied geometry, and an empty
                // value makes First throw InvalidOperationException. Point collections get the new
                // points appended after their existing vertices, and other geometries ignore the
                // value.
                IPoint point = this.geometry as IPoint;
                if (point != null)
                {
                    this.geometry = (IPoint)value.First().Bridge.Geometry;
                }
                else
                {
                    IPointCollection points = this.geometry as IPointCollection;
                    if (points == null)
                    {
                        return;
                    }
                    foreach (IXtGeometry item in value)
                    {
                        points.AddPoint((IPoint)item.Bridge.Geometry, Type.Missing, Type.Missing);
                    }
                }
            }
        }
        
        public double X
        {
            get
            {
                // The is-check also fails for a null geometry, so X, Y and Z throw
                // InvalidOperationException rather than NullReferenceException for anything that
                // is not a point.
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                return ((IPoint)this.geometry).X;
            }
            set
            {
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                ((IPoint)this.geometry).X = value;
            }
        }
        
        public double Y
        {
            get
            {
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                return ((IPoint)this.geometry).Y;
            }
            set
            {
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                ((IPoint)this.geometry).Y = value;
            }
        }
        
        public double Z
        {
            get
            {
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                return ((IPoint)this.geometry).Z;
            }
            set
            {
                if (!(this.geometry is IPoint))
                {
                    throw new InvalidOperationException("Geometry is not a point");
                }
                ((IPoint)this.geometry).Z = value;
            }
        }
        
        public IXtSpatialReferenceBridge SpatialReference
        {
            get
            {
                if (this.geometry != null)
                {
                    // A new wrapper is built on each call; a null geometry gives null.
                    return new SpatialReferenceBridge(this.geometry.SpatialReference);
                }
                return null;
            }
            set
            {
                // A null value clears the reference; this only assigns it, whereas Project below
                // converts the coordinates.
                this.geometry.SpatialReference = value == null ? null : (ISpatialReference)value.OriginalObject;
            }
        }
        public void Scale(double scale)
        {
            // Only envelopes change; Expand with asRatio true multiplies width and height about
            // the centre, so a 10 by 4 envelope with scale 2 becomes 20 by 8 with the same centre.
            if (this.geometry is IEnvelope)
            {
                ((IEnvelope)this.geometry).Expand(scale, scale, true);
            }
        }
        
        public IXtGeometryBridge Union(IEnumerable<IXtGeometryBridge> bridges)
        {
            // The clone keeps the wrapped envelope unchanged; for a non-envelope the as-cast gives
            // null and the method returns null, while a null geometry throws here.
            IEnvelope envelope = (this.geometry as IClone).Clone() as IEnvelope;
            
            if (this.GeometryType== XtGeometryType.Envelope)
            {
                foreach (IXtGeometryBridge bridge in bridges)
                {
                    // Grows the clone to cover each bridge's envelope: [0,0,2,2] united with
                    // [1,1,3,3] gives [0,0,3,3].
                    envelope.Union(bridge.Geometry as IEnvelope);
                }
                return new EsriGeometryBridge(envelope);
            }
            return null;
        }
        
        public IXtGeometryBridge Intersection(IEnumerable<IXtGeometryBridge> bridges)
        {
            IEnvelope envelope = (this.geometry as IClone).Clone() as IEnvelope;
            if (this.GeometryType== XtGeometryType.Envelope)
            {
                foreach (IXtGeometryBridge bridge in bridges)
                {
                    // Shrinks the clone to the overlap with each envelope: [0,0,2,2] intersected
                    // with [1,1,3,3] gives [1,1,2,2].
                    envelope.Intersect(bridge.Geometry as IEnvelope);
                }
                return new EsriGeometryBridge(envelope);
            }
            return null;
        }
        
        public static IXtGeometryBridge CreateEmptyBridge(XtGeometryType geometryType)
        {
            switch (geometryType)
            {
                case XtGeometryType.Point:
                    return new EsriGeometryBridge(new PointClass());
                case XtGeometryType.Line:
                    return new EsriGeometryBridge(new PolylineClass());
                case XtGeometryType.Polygon:
                    return new EsriGeometryBridge(new PolygonClass());
                case XtGeometryType.Ring:
                    return new EsriGeometryBridge(new RingClass());
            }
            // Envelope, Unknown and any other type without a case give null, not an empty bridge.
            return null;
        }
        /// <summary>
        /// A point yields itself, a multipoint yields each of its vertices, and any other geometry
        /// yields nothing.
        /// </summary>
        static IEnumerable<IXtGeometryBridge> GetPointParts(IGeometry geometry)
        {
            if (geometry is IPoint)
            {
                yield return new EsriGeometryBridge(geometry);
            }
            else if (geometry is IMultipoint)
            {
                IPointCollection points = (IPointCollection)geometry;
                for (int index = 0; index < points.PointCount; index++)
                {
                    yield return new EsriGeometryBridge(points.get_Point(index));
                }
            }
        }       
        /// <summary>
        /// Yields each member of the IGeometryCollection, which for a polyline is each of its
        /// paths.
        /// </summary>
        static IEnumerable<IXtGeometryBridge> GetGeometryParts(IGeometry geometry)
        {
            IGeometryCollection parts = (IGeometryCollection)geometry;
            for (int index = 0; index < parts.GeometryCount; index++)
            {
                yield return new EsriGeometryBridge(parts.get_Geometry(index));
            }
        }      
        static IEnumerable<IXtGeometryBridge> GetConnectedComponents(IGeometry geometry)
        {
            // ConnectedComponentBag groups each exterior ring with its own holes, and each group
            // is yielded as a separate geometry.
            IGeometryCollection components = (IGeometryCollection)((IPolygon4)geometry).ConnectedComponentBag;
            for (int index = 0; index < components.GeometryCount; index++)
            {
                yield return new EsriGeometryBridge(components.get_Geometry(index));
            }
        }
        
        public double XMin
        {
            get
            {
                // Non-envelopes answer from their bounding envelope; the setter, like those of
                // YMin, XMax, YMax, Height and Width, only acts on envelopes and ignores the value
                // for anything else.
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.XMin;
                }
                return ((IEnvelope)this.geometry).XMin;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).XMin = value;
                }
            }
        }
        
        public double YMin
        {
            get
            {
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.YMin;
                }
                return ((IEnvelope)this.geometry).YMin;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).YMin = value;
                }
            }
        }
        
        public double XMax
        {
            get
            {
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.XMax;
                }
                return ((IEnvelope)this.geometry).XMax;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).XMax = value;
                }
            }
        }
        
        public double YMax
        {
            get
            {
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.YMax;
                }
                return ((IEnvelope)this.geometry).YMax;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).YMax = value;
                }
            }
        }
        
        public double Height
        {
            get
            {
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.Height;
                }
                return ((IEnvelope)this.geometry).Height;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).Height = value;
                }
            }
        }
        
        public double Width
        {
            get
            {
                if (!(this.geometry is IEnvelope))
                {
                    return this.geometry.Envelope.Width;
                }
                return ((IEnvelope)this.geometry).Width;
            }
            set
            {
                if (this.geometry is IEnvelope)
                {
                    ((IEnvelope)this.geometry).Width = value;
                }
            }
        }
        
        public object Geometry
        {
            get
            {
                // Returns the wrapped object itself, so changes made through it show up in this
                // bridge.
                return this.geometry;
            }
        }
        
        public bool IsEmpty
        {
            get
            {
                // Throws NullReferenceException for a null geometry instead of reporting empty.
                return this.geometry.IsEmpty;
            }
        }
        
        public void SetEmpty()
        {
            this.geometry.SetEmpty();
        }
        
        public void Simplify()
        {
            ((ITopologicalOperator)this.geometry).Simplify();
        }
        
        public void Densify(double maxDeviation, double maxSegmentLength)
        {
            IPolycurve polycurve = this.geometry as IPolycurve;
            if (polycurve == null)
            {
                return;
            }
            // IPolycurve.Densify takes the segment length first, so the arguments are passed in
            // the reverse of this method's order; non-polycurves are left unchanged.
            polycurve.Densify(maxSegmentLength, maxDeviation);
        }
        
        public void PutEnvelopeCoords(double xMin, double yMin, double xMax, double yMax)
        {
            IEnvelope envelope = this.geometry as IEnvelope;
            if (envelope == null)
            {
                // Non-envelopes are ignored.
                return;
            }
            envelope.PutCoords(xMin, yMin, xMax, yMax);
        }
        
        public void Project(IXtSpatialReferenceBridge spatialReference)
        {
            // A reference whose OriginalObject is not an ISpatialReference is passed as null; the
            // coordinates are converted in place.
            this.geometry.Project(spatialReference.OriginalObject as ISpatialReference);
        }
        public IXtGeometryBridge Clone()
        {
            // IClone gives an independent copy, so edits to the result leave this bridge
            // untouched.
            return new EsriGeometryBridge((this.geometry as IClone).Clone() as IGeometry);
        }
    }
}
