/*
 * Defines the core geometry model: an abstract base that forwards most work to an
 * IXtGeometryBridge, plus typed point, line and polygon classes. A wrapper is built either around
 * an existing bridge or from a geometry type. In the second case, the base constructor creates an
 * empty ArcObjects geometry and wraps it in an EsriGeometryBridge. Operations that yield geometry
 * (Parts, Union, Intersection, Clone) get bridges back and turn them into typed wrappers through
 * CreateXtGeometry, which picks the class from the bridge's GeometryType. The bridge is the shared
 * state, so wrappers built on one bridge see each other's changes.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Holds no geometry data itself; each property and operation reads or writes through the
    /// bridge.
    /// </summary>
    public abstract class XtGeometry : IXtGeometry
    {
        /// <summary>
        /// Protected so subclasses such as XtPoint can reach bridge members like X, Y and Z
        /// directly.
        /// </summary>
        protected IXtGeometryBridge _geometryBridge;

        protected XtGeometry(IXtGeometryBridge geometryBridge)
        {
            _geometryBridge = geometryBridge;
        }

        /// <summary>
        /// A type outside the five listed cases leaves geometry null, and that null is still passed
        /// to EsriGeometryBridge.
        /// </summary>
        protected XtGeometry(XtGeometryType geometryType)
        {
            IGeometry geometry = null;

            switch (geometryType)
            {
                case XtGeometryType.Point:
                    geometry = new PointClass();
                    break;

                case XtGeometryType.Line:
                    geometry = new PolylineClass();
                    break;

                case XtGeometryType.Polygon:
                    geometry = new PolygonClass();
                    break;

                case XtGeometryType.Envelope:
                    geometry = new EnvelopeClass();
                    break;

                case XtGeometryType.Ring:
                    geometry = new RingClass();
                    break;
            }

            _geometryBridge = new EsriGeometryBridge(geometry);
        }

        /// <summary>
        /// Wraps the given bridge rather than copying it; a bridge reporting Polygon yields an
        /// XtPolygon on that same bridge, and any type not listed yields null.
        /// </summary>
        public static IXtGeometry CreateXtGeometry(IXtGeometryBridge geometryBridge)
        {
            switch (geometryBridge.GeometryType)
            {
                case XtGeometryType.Point:

                    return new XtPoint(geometryBridge);

                case XtGeometryType.Line:

                    return new XtLine(geometryBridge);

                case XtGeometryType.Polygon:

                    return new XtPolygon(geometryBridge);

                case XtGeometryType.Envelope:

                    return new XtEnvelope(geometryBridge);

                case XtGeometryType.Ring:

                    return new XtRing(geometryBridge);
            }
            return null;
        }

        public IXtGeometryBridge Bridge
        {
            get { return _geometryBridge; }
        }

        public bool IsMultipart
        {
            get { return _geometryBridge.IsMultipart; }
        }

        /// <summary>
        /// The Select is deferred, so each enumeration builds fresh wrappers over the bridge's part
        /// bridges.
        /// </summary>
        public IEnumerable<IXtGeometry> Parts
        {
            get
            {
                return _geometryBridge.Parts.Select(b => CreateXtGeometry(b));
            }
        }

        /// <summary>
        /// The getter builds a new XtSpatialReference on every read; the setter passes null through
        /// so the bridge's reference can be cleared.
        /// </summary>
        public IXtSpatialReference SpatialReference
        {
            get { return XtSpatialReference.Create(_geometryBridge.SpatialReference); }
            set { _geometryBridge.SpatialReference = value == null ? (IXtSpatialReferenceBridge)null : value.Bridge; }
        }

        public IEnumerable<IXtGeometry> Points
        {
            get { return _geometryBridge.Points; }
            set { _geometryBridge.Points = value; }
        }

        public bool IsEmpty
        {
            get { return _geometryBridge.IsEmpty; }
        }

        public void SetEmpty()
        {
            _geometryBridge.SetEmpty();
        }

        public void Simplify()
        {
            _geometryBridge.Simplify();
        }

        public void Densify(double maxDeviation, double maxSegmentLength)
        {
            _geometryBridge.Densify(maxDeviation, maxSegmentLength);
        }

        /// <summary>
        /// This geometry's bridge does the work with the other geometries' bridges; the projection
        /// to bridges is deferred until the bridge enumerates it, and the result wrapper is null
        /// for a type CreateXtGeometry does not list.
        /// </summary>
        public IXtGeometry Union(IEnumerable<IXtGeometry> geometries)
        {
            return CreateXtGeometry(Bridge.Union(geometries.Select(g => g.Bridge)));
        }

        public IXtGeometry Intersection(IEnumerable<IXtGeometry> geometries)
        {
            return CreateXtGeometry(Bridge.Intersection(geometries.Select(g => g.Bridge)));
        }

        /// <summary>
        /// Changes this geometry in place through its bridge; spatialReference must be non-null
        /// because its Bridge is read.
        /// </summary>
        public void Project(IXtSpatialReference spatialReference)
        {
            _geometryBridge.Project(spatialReference.Bridge);
        }

        public IXtGeometry Clone()
        {
            return CreateXtGeometry(_geometryBridge.Clone());
        }
    }

    //-------------------------------------------------------------------------
    public class XtLine : XtGeometry
    {
        public XtLine(IXtGeometryBridge geometryBridge)
            : base(geometryBridge)
        {
        }

        public XtLine()
            : base(XtGeometryType.Line)
        {
        }

        /// <summary>
        /// Hides the base Points with a typed version; the getter uses an as cast, so it gives null
        /// when the bridge's sequence is not an IEnumerable&lt;XtPoint&gt;.
        /// </summary>
        public IEnumerable<XtPoint> Points
        {
            get { return _geometryBridge.Points as IEnumerable<XtPoint>; }
            set { _geometryBridge.Points = value; }
        }
    }

    //-------------------------------------------------------------------------
    public class XtPoint : XtGeometry
    {
        public XtPoint(IXtGeometryBridge geometryBridge)
            : base(geometryBridge)
        {
        }
        public XtPoint()
            : base(XtGeometryType.Point)
        {
        }

        #region Properties

        /// <summary>
        /// X, Y and Z read and write the bridge directly, so a new XtPoint() holds its coordinates
        /// in its own PointClass.
        /// </summary>
        public double X
        {
            get { return _geometryBridge.X; }
            set { _geometryBridge.X = value; }
        }

        public double Y
        {
            get { return _geometryBridge.Y; }
            set { _geometryBridge.Y = value; }
        }

        public double Z
        {
            get { return _geometryBridge.Z; }
            set { _geometryBridge.Z = value; }
        }



        #endregion Properties
    }
    //-------------------------------------------------------------------------
    public class XtPolygon : XtGeometry
    {
        /// <summary>
        /// Area, Centroid and LabelPoint are read from this field rather than from the geometry
        /// bridge.
        /// </summary>
        private AreaBridge _polygon;
        /// <summary>
        /// Dimension, Envelope, FromPoint, GeometryType, IsClosed, Length, ToPoint and QueryPoint
        /// all go through this field.
        /// </summary>
        private CurveBridge _curve;

        public XtPolygon(IXtGeometryBridge geometryBridge)
            : base(geometryBridge)
        {
        }

        public XtPolygon()
            : base(XtGeometryType.Polygon)
        {
        }


        /// <summary>
        /// The getter wraps the bridge's ring in a new XtRing on each read; the setter stores
        /// value.Bridge, so value must not be null.
        /// </summary>
        public XtRing ExteriorRing
        {
            get { return new XtRing(_geometryBridge.ExteriorRing); }
            set { _geometryBridge.ExteriorRing = value.Bridge; }
        }

        /// <summary>
        /// Both directions use deferred Select, so the wrappers or bridges are produced only as the
        /// sequence is enumerated.
        /// </summary>
        public IEnumerable<XtRing> InteriorRings
        {
            get { return _geometryBridge.InteriorRings.Select(b => new XtRing(b)); }
            set { _geometryBridge.InteriorRings = value.Select(r => r.Bridge); }
        }

        #region Properties


        public double Area { get { return _polygon.Area; } }

        public XtPoint Centroid { get { return _polygon.Centroid; } }

        public XtPoint LabelPoint { get { return _polygon.LabelPoint; } }

        /// <summary>
        /// Makes this polygon the rectangle that bounds the geometry.
        /// </summary>
        public void SetRectangle(IXtGeometry geometry)
        {
            // Only XMin, XMax, YMin and YMax of the other geometry's bridge are read; interior
            // rings of this polygon are left as they are.
            IXtGeometryBridge bounds = geometry.Bridge;
            // The five points run clockwise with y upward and repeat the first to close the ring;
            // bounds X 0..10, Y 0..5 give (0,0),(0,5),(10,5),(10,0),(0,0).
            ExteriorRing = new XtRing
            {
                Points = new[]
                {
                    new XtPoint { X = bounds.XMin, Y = bounds.YMin },
                    new XtPoint { X = bounds.XMin, Y = bounds.YMax },
                    new XtPoint { X = bounds.XMax, Y = bounds.YMax },
                    new XtPoint { X = bounds.XMax, Y = bounds.YMin },
                    new XtPoint { X = bounds.XMin, Y = bounds.YMin },
                }
            };
        }


        //=====================================================================
        public void QueryCentroid(XtPoint Center) { Center = _polygon.Centroid; }


        //---------------------------------------------------------------------------
        public void QueryLabelPoint(XtPoint labelPoint) { labelPoint = _polygon.LabelPoint; }




        #region XtCurve
        //=============================================================================
        public XtGeometryDimension Dimension { get { return _curve.Dimension; } }

        //-----------------------------------------------------------------------------
        public XtEnvelope Envelope { get { return _curve.Envelope; } }

        //-----------------------------------------------------------------------------
        public XtPoint FromPoint { get { return _curve.FromPoint; } }

        //-----------------------------------------------------------------------------
        public XtGeometryType GeometryType { get { return _curve.GeometryType; } }

        //-----------------------------------------------------------------------------
        public bool IsClosed { get { return _curve.IsClosed; } }

        //-----------------------------------------------------------------------------
        public double Length { get { return _curve.Length; } }

        //-----------------------------------------------------------------------------
        public XtPoint ToPoint { get { return _curve.ToPoint; } }


        //=============================================================================
        public void QueryPoint(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, XtPoint outPoint)
        {
            // Passes the extension mode, distance and ratio flag straight to the curve, which
            // fills outPoint.
            _curve.QueryPoint(extension, DistanceAlongCurve, asRatio, outPoint);
        }


        #endregion XtCurve
        #endregion
    }
}
