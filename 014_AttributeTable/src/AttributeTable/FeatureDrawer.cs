/*
 * Draws attribute-table features in two ways: as small transparent preview bitmaps, and as
 * highlighted shapes on a map display during its foreground phase. RenderFeatureImage prepares a
 * square bitmap and hands it to DrawFeatureImage, which picks either the feature's own shape or a
 * synthetic patch and fits it into the image through a shared display transformation. DrawFeatures
 * draws the features listed in ObjectIds with a solid symbol in SymbolColor, selecting them
 * through the presenter's table. Both paths read the presenter's feature class, table and map, so
 * that presenter must be fully set up before either one runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace AttributeTable
{
    internal partial class FeatureDrawer
    {
        /// <summary>
        /// One transformation object is reused by every preview draw; DrawFeatureImage resets its
        /// bounds, frame and units on each call, so no earlier call's setup carries over.
        /// </summary>
        private readonly IDisplayTransformation _DisplayTransformation;
        private readonly AttributeGridPresenter _FeatureLayer;

        private IColor _Color;
        /// <summary>
        /// Object IDs that DrawFeatures highlights; it starts empty, and with nothing in it
        /// DrawFeatures draws nothing.
        /// </summary>
        private IList<int> _FeatureOIDs;
        internal IList<int> ObjectIds
        {
            get { return _FeatureOIDs; }
            set { _FeatureOIDs = value; }
        }

        /// <summary>
        /// Holds the XY tolerance of the feature class's spatial reference. GetFeatureExtent uses
        /// it as the size below which an extent is treated as degenerate.
        /// </summary>
        private double _FeatureSizeDivider;
        public double SearchTolerance
        {
            get { return _FeatureSizeDivider; }
            set { _FeatureSizeDivider = value; }
        }

        internal IColor SymbolColor
        {
            get { return this._Color; }
            set { this._Color = value; }
        }

        internal FeatureDrawer(AttributeGridPresenter featureLayer, IColor color)
        {
            this._DisplayTransformation = new DisplayTransformationClass();
            this._FeatureLayer = featureLayer;
            this.SymbolColor = color;
            this._FeatureOIDs = new List<int>();
            // Taking the tolerance from the data's own spatial reference keeps the
            // degenerate-extent checks in the same units as the feature coordinates.
            this.SearchTolerance = GeoExtensions.GetXyTolerance(((IGeoDataset)this._FeatureLayer.FeatureClass).SpatialReference);
        }

        /// <summary>
        /// Returns a transparent imageSize by imageSize bitmap; if the feature is null or has an
        /// empty shape, the bitmap stays blank. The NoPreview mode is rejected with an exception
        /// rather than returning an image.
        /// </summary>
        internal Image RenderFeatureImage(DrawFeatureImageMode drawFeatureImageMode, IFeatureRenderer featureRenderer, IFeature feature, int imageSize, esriUnits mapUnits)
        {
            switch (drawFeatureImageMode)
            {
                case DrawFeatureImageMode.NoPreview:
                    {
                        throw new ApplicationException("Invalid drawFeatureImageMode.");
                    }
            }
            Bitmap bitmap = new Bitmap(imageSize, imageSize);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.FromArgb(0, 0, 0, 0));
                // Setting the clip to the full image makes graphics.ClipBounds equal the image
                // rectangle, and DrawFeatureImage reads ClipBounds as the pixel frame and the
                // patch size.
                graphics.Clip = new Region(new Rectangle(0, 0, imageSize, imageSize));
                if (feature != null && !SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(feature.Shape))
                {
                    this.DrawFeatureImage(drawFeatureImageMode, graphics, featureRenderer, feature, mapUnits);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// A coloured symbol draws the renderer's symbol on a patch of the feature's kind; a shape
        /// picture draws the feature's own shape, fitted to its extent.
        /// </summary>
        private void DrawFeatureImage(DrawFeatureImageMode drawFeatureImageMode, Graphics graphics, IFeatureRenderer featureRenderer, IFeature feature, esriUnits mapUnits)
        {
            RectangleF bounds = graphics.ClipBounds;
            IGeometry shape;
            IEnvelope extent;
            if (drawFeatureImageMode == DrawFeatureImageMode.ShapePicture)
            {
                shape = feature.Shape;
                extent = GetFeatureExtent(feature);
            }
            else if (feature.Shape.GeometryType == esriGeometryType.esriGeometryPolygon)
                shape = CreatePolygonPatch(bounds, out extent);
            else if (feature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline || feature.Shape.GeometryType == esriGeometryType.esriGeometryLine)
                shape = CreateLinePatch(bounds, out extent);
            else
                shape = CreatePointPatch(bounds, out extent);

            // The device frame is the image in pixels, and the envelope is mapped onto it, so the
            // shape ends up scaled into the bitmap. For a 32-pixel image the frame is
            // (0,0)-(32,32).
            tagRECT frame = new tagRECT { left = (int)bounds.Left, top = (int)bounds.Top, right = (int)bounds.Right, bottom = (int)bounds.Bottom };
            this._DisplayTransformation.VisibleBounds = extent;
            this._DisplayTransformation.Bounds = extent;
            this._DisplayTransformation.set_DeviceFrame(ref frame);
            this._DisplayTransformation.Units = mapUnits;

            // A renderer may return no symbol for a feature; the image is then left transparent.
            ISymbol symbol = featureRenderer.get_SymbolByFeature(feature);
            if (symbol == null) return;
            // The device context must be released in the finally block, because the Graphics
            // object cannot be used again until ReleaseHdc is called.
            IntPtr hdc = graphics.GetHdc();
            try
            {
                symbol.SetupDC(hdc.ToInt32(), this._DisplayTransformation);
                symbol.Draw(shape);
                symbol.ResetDC();
            }
            finally
            {
                graphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Only the foreground phase draws, so the highlight is painted once per refresh on top of
        /// the map layers.
        /// </summary>
        internal void DrawFeatures(IDisplay display, esriViewDrawPhase viewDrawPhase)
        {
            if (viewDrawPhase != esriViewDrawPhase.esriViewForeground)
                return;

            int count = ObjectIds.Count;
            if (count <= 0)
                return;

            // The symbol is chosen by the feature class's shape type; for any other shape type no
            // symbol is set here.
            switch (this._FeatureLayer.FeatureClass.ShapeType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    var symbol = new SimpleMarkerSymbolClass();
                    symbol.Color = SymbolColor;
                    symbol.Style = esriSimpleMarkerStyle.esriSMSCircle;
                    symbol.Size = 12;
                    display.SetSymbol(symbol);
                    break;
                case esriGeometryType.esriGeometryPolyline:
                case esriGeometryType.esriGeometryLine:
                    var symbol1 = new SimpleLineSymbolClass();
                    symbol1.Color = SymbolColor;
                    symbol1.Style = esriSimpleLineStyle.esriSLSSolid;
                    symbol1.Width = 4;
                    display.SetSymbol(symbol1);
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    var simpleFillSymbol = new SimpleFillSymbolClass();
                    simpleFillSymbol.Color = SymbolColor;
                    simpleFillSymbol.Style = esriSimpleFillStyle.esriSFSSolid;
                    var symbol2 = simpleFillSymbol;
                    display.SetSymbol(symbol2);
                    break;
            }

            IFeatureCursor enumIDs = null;
            try
            {
                // An empty ID-set selection is filled with ObjectIds and then narrowed spatially,
                // so only the listed features that fall in view are fetched.
                ISelectionSet selectionSet = this._FeatureLayer.DataTable.Select(null,
                                                             esriSelectionType.esriSelectionTypeIDSet,
                                                             esriSelectionOption.esriSelectionOptionEmpty,
                                                             null);
                GeoExtensions.AddIds(selectionSet, ObjectIds);
                // The visible envelope is projected into the table's spatial reference so the
                // spatial search and the clip both work in the data's coordinates.
                var clipEnvelope = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject<IEnvelope>(display.ClipEnvelope, ((IGeoDataset)this._FeatureLayer.DataTable).SpatialReference);
                enumIDs = GeoExtensions.SpatialSearchSelection(selectionSet, clipEnvelope, esriSpatialRelEnum.esriSpatialRelIntersects, string.Empty, true);
                var spatialReference = this._FeatureLayer.Map.SpatialReference;
                IFeature feature;
                while ((feature = enumIDs.NextFeature()) != null)
                {
                    if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(feature.Shape)) continue;
                    // Clipping and projecting a copy of the shape leave the feature's stored
                    // geometry unchanged. Clipping happens before projecting, while the shape and
                    // the envelope still share a spatial reference.
                    IGeometry shapeCopy = feature.ShapeCopy;
                    var o = shapeCopy as ITopologicalOperator;
                    if (o != null) o.Clip(clipEnvelope);
                    shapeCopy.Project(spatialReference);
                    switch (shapeCopy.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                        case esriGeometryType.esriGeometryMultipoint:
                            if (shapeCopy.GeometryType == esriGeometryType.esriGeometryPoint)
                            {
                                display.DrawPoint(shapeCopy);
                                continue;
                            }
                            display.DrawMultipoint(shapeCopy);
                            continue;
                        case esriGeometryType.esriGeometryPolyline:
                        case esriGeometryType.esriGeometryLine:
                            display.DrawPolyline(shapeCopy);
                            continue;
                        case esriGeometryType.esriGeometryPolygon:
                            display.DrawPolygon(shapeCopy);
                            continue;
                        default:
                            continue;
                    }
                }
            }
            finally
            {
                // The cursor is released in every case, including when a draw call throws.
                if (enumIDs != null) Marshal.ReleaseComObject(enumIDs);
            }
        }

        private IEnvelope GetFeatureExtent(IFeature feature)
        {
            IEnvelope envelope = feature.Shape.Envelope;
            if (envelope == null)
                throw new ApplicationException("Error calculating the feature extent.");
            envelope.Expand(1.1, 1.1, true);
            if (Math.Abs(envelope.Height) < this.SearchTolerance && Math.Abs(envelope.Width) < this.SearchTolerance)
            {
                envelope.Expand(this.SearchTolerance, this.SearchTolerance, false);
            }
            else if (Math.Abs(envelope.Height) < this.SearchTolerance)
            {
                envelope.YMin -= envelope.Width/2.0;
                envelope.YMax += envelope.Width/2.0;
            }
            else if (Math.Abs(envelope.Width) < this.SearchTolerance)
            {
                envelope.XMin -= envelope.Height/2.0;
                envelope.XMax += envelope.Height/2.0;
            }
            return envelope;
        }

        /// <summary>
        /// Builds a horizontal line across the image at mid-height, for example from (0,16) to
        /// (32,16) in a 32-pixel image. Its envelope has zero height, so Y is padded by half the
        /// width, and the box is then grown 10% to 35.2 by 35.2. This leaves a margin at the ends
        /// of the line.
        /// </summary>
        private static IGeometry CreateLinePatch(RectangleF bounds, out IEnvelope envelope)
        {
            double value = (bounds.Bottom - bounds.Top)/2f;
            IPoint point = new PointClass();
            point.PutCoords(bounds.Left, value);
            IPoint point2 = new PointClass();
            point2.PutCoords(bounds.Right, value);
            PolylineClass polyline = new PolylineClass();
            polyline.FromPoint = point;
            polyline.ToPoint = point2;
            IPolyline geometry = polyline;
            var envelope2 = geometry.Envelope;
            envelope2.YMin -= envelope2.Width/2.0;
            envelope2.YMax += envelope2.Width/2.0;
            envelope2.Expand(1.1, 1.1, true);
            envelope = envelope2;
            return geometry;
        }

        /// <summary>
        /// Builds a four-point rectangle spanning the full image width, with Y running from 2/15 to
        /// 13/15 of the height. For a 30-pixel image that is Y 4 to 26, and its envelope is then
        /// grown by 10%.
        /// </summary>
        private static IGeometry CreatePolygonPatch(RectangleF bounds, out IEnvelope envelope)
        {
            object miss = Type.Missing;
            IPolygon polygon = new PolygonClass();
            var pointCollection = (IPointCollection4)polygon;

            PointClass point = new PointClass();
            point.X = bounds.Left;
            point.Y = (bounds.Bottom - bounds.Top)*2f/15f;
            pointCollection.AddPoint(point, ref miss, ref miss);

            PointClass point2 = new PointClass();
            point2.X = bounds.Left;
            point2.Y = (bounds.Bottom - bounds.Top)*13f/15f;
            pointCollection.AddPoint(point2, ref miss, ref miss);

            PointClass point3 = new PointClass();
            point3.X = bounds.Right;
            point3.Y = (bounds.Bottom - bounds.Top)*13f/15f;
            pointCollection.AddPoint(point3, ref miss, ref miss);

            PointClass point4 = new PointClass();
            point4.X = bounds.Right;
            point4.Y = (bounds.Bottom - bounds.Top)*2f/15f;
            pointCollection.AddPoint(point4, ref miss, ref miss);

            var envelope2 = polygon.Envelope;
            envelope2.Expand(1.1, 1.1, true);
            envelope = envelope2;
            return polygon;
        }

        /// <summary>
        /// Places a point at the image centre and gives its zero-size envelope a 10 by 10 box, then
        /// grows it 10% to 11 by 11. That sets how large the marker symbol appears once the box is
        /// mapped onto the image.
        /// </summary>
        private static IGeometry CreatePointPatch(RectangleF bounds, out IEnvelope envelope)
        {
            IPoint point = new PointClass();
            double width = (bounds.Right - bounds.Left)/2f;
            double height = (bounds.Bottom - bounds.Top)/2f;
            point.PutCoords(width, height);
            var envelope2 = point.Envelope;
            envelope2.XMin -= 5.0;
            envelope2.YMin -= 5.0;
            envelope2.XMax += 5.0;
            envelope2.YMax += 5.0;
            envelope2.Expand(1.1, 1.1, true);
            envelope = envelope2;
            return point;
        }
    }
}
