/*
 * Highlights a set of features, chosen by object ID, on an ArcGIS display, and renders single
 * features into square transparent bitmaps. The presenter supplies the feature class, the loaded
 * table and the active map. DrawFeatures picks a symbol from the feature class's shape type,
 * selects the stored IDs, keeps those that intersect the visible area, then clips, projects and
 * draws each one. SymbolColor, ObjectIds and Tolerance are shared state set in the constructor and
 * changeable later. Private helpers build padded envelopes, sample line, polygon and point shapes
 * with their extents, and a single label geometry for multipoints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace IxdaVan
{
    internal partial class FeatureOverlay
    {
        /// <summary>
        /// Created once in the constructor; because it is readonly, the same instance stays for the
        /// overlay's whole lifetime.
        /// </summary>
        private readonly IDisplayTransformation displayTransformation;

        /// <summary>
        /// Supplies FeatureClass for the shape type and tolerance, LoadedTable for the ID query,
        /// and ActiveMap for the drawing spatial reference.
        /// </summary>
        private readonly AttributeGridPresenter presenter;

        private IColor symbolColor;

        /// <summary>
        /// DrawFeatures reads Count on this without a null check, so it must hold a list, possibly
        /// empty, whenever drawing happens.
        /// </summary>
        private IList<int> objectIds;

        /// <summary>
        /// Acts as the threshold in GetFeatureEnvelope below which a width or height counts as
        /// zero.
        /// </summary>
        private double tolerance;

        internal IColor SymbolColor
        {
            get
            {
                return this.symbolColor;
            }
            set
            {
                this.symbolColor = value;
            }
        }

        internal IList<int> ObjectIds
        {
            get
            {
                return this.objectIds;
            }
            set
            {
                this.objectIds = value;
            }
        }

        public double Tolerance
        {
            get
            {
                return this.tolerance;
            }
            set
            {
                this.tolerance = value;
            }
        }

        /// <summary>
        /// Starts with an empty ID list, so DrawFeatures draws nothing until IDs are assigned.
        /// </summary>
        internal FeatureOverlay(AttributeGridPresenter presenter, IColor color)
        {
            this.displayTransformation = new DisplayTransformationClass();
            this.presenter = presenter;
            this.SymbolColor = color;
            this.ObjectIds = new List<int>();
            // The explicit cast throws InvalidCastException if the feature class does not
            // implement IGeoDataset.
            this.Tolerance = FieldTypeFormatter.GetTolerance(((IGeoDataset)presenter.FeatureClass).SpatialReference);
        }

        /// <summary>
        /// Only Default mode is accepted. A null feature or empty shape yields a fully transparent
        /// size-by-size bitmap. The caller owns the returned bitmap, while the Graphics is disposed
        /// here.
        /// </summary>
        internal Image RenderFeatureImage(DrawFeatureImageMode mode, IFeatureRenderer renderer, IFeature feature, int size, esriUnits units)
        {
            if (mode != DrawFeatureImageMode.Default)
            {
                throw new ApplicationException("Draw mode is not supported");
            }
            Bitmap bitmap = new Bitmap(size, size);
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                // Alpha zero leaves every pixel the overload does not draw transparent.
                graphics.Clear(Color.FromArgb(0, 0, 0, 0));
                graphics.Clip = new Region(new Rectangle(0, 0, size, size));
                if (feature != null && !GeometryUtils.IsNullOrEmpty(feature.Shape))
                {
                    this.RenderFeatureImage(mode, graphics, renderer, feature, units);
                }
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Does nothing outside the foreground phase or when no IDs are set. Shape types not listed
        /// in the first switch leave the display's current symbol in place, and the second switch
        /// skips them.
        /// </summary>
        internal void DrawFeatures(IDisplay display, esriViewDrawPhase drawPhase)
        {
            if (drawPhase != esriViewDrawPhase.esriViewForeground || this.ObjectIds.Count <= 0)
            {
                return;
            }
            switch (this.presenter.FeatureClass.ShapeType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    {
                        ISimpleMarkerSymbol simpleMarkerSymbol = new SimpleMarkerSymbolClass
                        {
                            Color = this.SymbolColor,
                            Style = esriSimpleMarkerStyle.esriSMSCircle,
                            Size = 12.0
                        };
                        display.SetSymbol((ISymbol)simpleMarkerSymbol);
                        break;
                    }
                case esriGeometryType.esriGeometryPolyline:
                case esriGeometryType.esriGeometryLine:
                    {
                        ISimpleLineSymbol simpleLineSymbol = new SimpleLineSymbolClass
                        {
                            Color = this.SymbolColor,
                            Style = esriSimpleLineStyle.esriSLSSolid,
                            Width = 4.0
                        };
                        display.SetSymbol((ISymbol)simpleLineSymbol);
                        break;
                    }
                case esriGeometryType.esriGeometryPolygon:
                    {
                        ISimpleFillSymbol simpleFillSymbol = new SimpleFillSymbolClass
                        {
                            Color = this.SymbolColor,
                            Style = esriSimpleFillStyle.esriSFSSolid
                        };
                        display.SetSymbol((ISymbol)simpleFillSymbol);
                        break;
                    }
            }
            IFeatureCursor cursor = null;
            try
            {
                // Starts from an empty ID-set selection and fills it with exactly the stored IDs,
                // so the later search is limited to those features.
                ISelectionSet selectionSet = this.presenter.LoadedTable.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                FieldTypeFormatter.AddObjectIds(selectionSet, this.ObjectIds);
                // Brings the display's clip envelope into the table's spatial reference, so the
                // intersect filter and the later clip compare like coordinates.
                IEnvelope clipEnvelope = GeometryUtils.CloneAndProject<IEnvelope>(display.ClipEnvelope, ((IGeoDataset)this.presenter.LoadedTable).SpatialReference);
                // Only features that intersect the visible area are returned, which keeps
                // off-screen features out of the draw loop.
                cursor = FieldTypeFormatter.SearchFeatures(selectionSet, clipEnvelope, esriSpatialRelEnum.esriSpatialRelIntersects, string.Empty, true);
                ISpatialReference spatialReference = this.presenter.ActiveMap.SpatialReference;
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    if (GeometryUtils.IsNullOrEmpty(feature.Shape))
                    {
                        continue;
                    }
                    // ShapeCopy is used so that clipping and projecting do not alter the feature's
                    // own shape.
                    IGeometry geometry = feature.ShapeCopy;
                    ITopologicalOperator topologicalOperator = geometry as ITopologicalOperator;
                    if (topologicalOperator != null)
                    {
                        // Clipping happens before projection, while geometry and envelope share
                        // the table's spatial reference; a geometry without ITopologicalOperator
                        // is drawn unclipped.
                        topologicalOperator.Clip(clipEnvelope);
                    }
                    // The display draws in map coordinates, so each geometry is moved into the
                    // active map's spatial reference.
                    geometry.Project(spatialReference);
                    switch (geometry.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                        case esriGeometryType.esriGeometryMultipoint:
                            {
                                if (geometry.GeometryType == esriGeometryType.esriGeometryPoint)
                                {
                                    display.DrawPoint(geometry);
                                }
                                else
                                {
                                    display.DrawMultipoint(geometry);
                                }
                                break;
                            }
                        case esriGeometryType.esriGeometryPolyline:
                        case esriGeometryType.esriGeometryLine:
                            {
                                display.DrawPolyline(geometry);
                                break;
                            }
                        case esriGeometryType.esriGeometryPolygon:
                            {
                                display.DrawPolygon(geometry);
                                break;
                            }
                    }
                }
            }
            finally
            {
                if (cursor != null)
                {
                    // The finally block releases the COM cursor even when a draw call throws.
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        private IEnvelope GetFeatureEnvelope(IFeature feature)
        {
            IEnvelope envelope = feature.Shape.Envelope;
            if (envelope == null)
            {
                throw new ApplicationException("Unexpected missing envelope");
            }
            // With asRatio true, 1.1 scales width and height about the centre.
            envelope.Expand(1.1, 1.1, true);
            if (Math.Abs(envelope.Height) < this.Tolerance && Math.Abs(envelope.Width) < this.Tolerance)
            {
                envelope.Expand(this.Tolerance, this.Tolerance, false);
            }
            else if (Math.Abs(envelope.Height) < this.Tolerance)
            {
                envelope.YMin -= envelope.Width / 2.0;
                envelope.YMax += envelope.Width / 2.0;
            }
            else if (Math.Abs(envelope.Width) < this.Tolerance)
            {
                envelope.XMin -= envelope.Height / 2.0;
                envelope.XMax += envelope.Height / 2.0;
            }
            return envelope;
        }

        /// <summary>
        /// Builds a horizontal polyline from the left edge to the right edge at half the bounds
        /// height, measured from zero rather than from Top. With bounds 0,0,16,16, the line runs
        /// from (0,8) to (16,8). Its flat envelope is padded to 0..16 vertically, then scaled to
        /// 17.6 square.
        /// </summary>
        private static IGeometry CreateLineSample(RectangleF bounds, out IEnvelope extent)
        {
            double num = (double)((bounds.Bottom - bounds.Top) / 2f);
            IPoint point = new PointClass();
            point.PutCoords((double)bounds.Left, num);
            IPoint point2 = new PointClass();
            point2.PutCoords((double)bounds.Right, num);
            IPolyline polyline = new PolylineClass
            {
                FromPoint = point,
                ToPoint = point2
            };
            IEnvelope envelope = polyline.Envelope;
            envelope.YMin -= envelope.Width / 2.0;
            envelope.YMax += envelope.Width / 2.0;
            envelope.Expand(1.1, 1.1, true);
            extent = envelope;
            return polyline;
        }

        /// <summary>
        /// Builds a four-corner ring spanning the bounds horizontally, with Y at 2/15 and 13/15 of
        /// the height. A height of 15 gives Y values of 2 and 13. The extent is the ring's envelope
        /// grown by 10%.
        /// </summary>
        private static IGeometry CreatePolygonSample(RectangleF bounds, out IEnvelope extent)
        {
            // Passing Type.Missing for the before and after arguments makes each AddPoint append,
            // so the corners stay in the order added.
            object value = Type.Missing;
            PolygonClass polygonClass = new PolygonClass();
            IPointCollection4 pointCollection = polygonClass;
            pointCollection.AddPoint(new PointClass
            {
                X = bounds.Left,
                Y = (double)((bounds.Bottom - bounds.Top) * 2f / 15f)
            }, ref value, ref value);
            pointCollection.AddPoint(new PointClass
            {
                X = bounds.Left,
                Y = (double)((bounds.Bottom - bounds.Top) * 13f / 15f)
            }, ref value, ref value);
            pointCollection.AddPoint(new PointClass
            {
                X = bounds.Right,
                Y = (double)((bounds.Bottom - bounds.Top) * 13f / 15f)
            }, ref value, ref value);
            pointCollection.AddPoint(new PointClass
            {
                X = bounds.Right,
                Y = (double)((bounds.Bottom - bounds.Top) * 2f / 15f)
            }, ref value, ref value);
            IEnvelope envelope = polygonClass.Envelope;
            envelope.Expand(1.1, 1.1, true);
            extent = envelope;
            return polygonClass;
        }

        /// <summary>
        /// Places the point at half the width and half the height. It pads the point's envelope by
        /// 5 on every side, then scales it by 1.1. With bounds 0..20, the point is (10,10), the
        /// envelope runs 5..15 and then 4.5..15.5.
        /// </summary>
        private static IGeometry CreatePointSample(RectangleF bounds, out IEnvelope extent)
        {
            IPoint point = new PointClass();
            point.PutCoords((double)((bounds.Right - bounds.Left) / 2f), (double)((bounds.Bottom - bounds.Top) / 2f));
            IEnvelope envelope = point.Envelope;
            envelope.XMin -= 5.0;
            envelope.YMin -= 5.0;
            envelope.XMax += 5.0;
            envelope.YMax += 5.0;
            envelope.Expand(1.1, 1.1, true);
            extent = envelope;
            return point;
        }

        /// <summary>
        /// Returns the source unchanged unless it is a multipoint. A multipoint is reduced to one
        /// spot through its convex hull. A single distinct point is returned as is, collinear
        /// points give the midpoint of the hull line, and an area gives its centroid.
        /// </summary>
        private static IGeometry GetLabelGeometry(IGeometry source)
        {
            if (source.GeometryType != esriGeometryType.esriGeometryMultipoint)
            {
                return source;
            }
            // The source is cloned before simplifying, so the caller's geometry is left unchanged.
            IGeometry geometry = ((ITopologicalOperator)GeometryUtils.Simplify<IGeometry>(GeometryUtils.Clone<IGeometry>(source))).ConvexHull();
            if (geometry.GeometryType == esriGeometryType.esriGeometryPoint)
            {
                return geometry;
            }
            if (geometry.GeometryType == esriGeometryType.esriGeometryPolyline)
            {
                IPoint point = new PointClass();
                ((ICurve)geometry).QueryPoint(esriSegmentExtension.esriNoExtension, 0.5, true, point);
                return point;
            }
            if (geometry is IArea)
            {
                return ((IArea)geometry).Centroid;
            }
            // Reached when the hull is none of point, polyline or area, for example when it is
            // empty.
            return GeometryUtils.GetCenterPoint(source);
        }
    }
}
