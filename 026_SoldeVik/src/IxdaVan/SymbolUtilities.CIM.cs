/*
 * Converts CIM point symbols into ArcObjects marker symbols. ConvertPointSymbol is the entry
 * point: a single chart-marker layer goes to the chart converter, and anything else is reversed
 * and passed to BuildMultiLayerMarker. That method sends each CIMMarker through ConvertMarker to
 * the character, picture, vector or 3D-object converter and flattens nested multi-layer results.
 * Vector markers with any non-point graphic, and text graphics, are drawn with GDI+ into an EMF
 * file that is loaded as a picture marker. Most failures are logged and give null, while an empty
 * multi-layer result gets a red X default marker.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
	internal static class MarkerConverter
	{
		/// <summary>
		/// Returns null for a null symbol, a null layer array, or any exception (logged). ToArray
		/// gives a reversed copy, so the CIM symbol's own layer array is not reordered.
		/// </summary>
		internal static IMarkerSymbol ConvertPointSymbol(this CIMPointSymbol cimPointSymbol)
		{
			if (null == cimPointSymbol)
				return null;

			if (null == cimPointSymbol.SymbolLayers)
				return null;

			try
			{
				if (cimPointSymbol.SymbolLayers.Length == 1 && 
					cimPointSymbol.SymbolLayers[0] is CIMChartMarker cimChartMarker)
				{
					return (IMarkerSymbol)CimChartConverter.ConvertChartMarker(cimChartMarker);
				}
				else
				{
					var cimMarker = BuildMultiLayerMarker(cimPointSymbol.SymbolLayers.Reverse().ToArray());

					// The halo is applied to the whole combined marker through IMask, and HaloSize
					// becomes the mask size.
					if (null != cimPointSymbol.HaloSymbol)
					{
						// Create a mask symbol based on the marker symbol
						var mask = cimMarker as IMask;
						mask.MaskStyle = esriMaskStyle.esriMaskHalo;
						mask.MaskSize = cimPointSymbol.HaloSize;
						mask.MaskSymbol = FillSymbolExtensions.ToFillSymbol(cimPointSymbol.HaloSymbol);
					}

					return cimMarker;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "");
			}

			return null;
		}

		/// <summary>
		/// Each layer is converted inside its own try, so a failing layer is logged and skipped
		/// while the others are kept. Layers that are not CIMMarker, such as fills or strokes, add
		/// nothing. When no layer survives, the default marker is added, so callers never get an
		/// empty multi-layer symbol.
		/// </summary>
		internal static IMarkerSymbol BuildMultiLayerMarker(this CIMSymbolLayer[] cimSymbolLayers)
		{
			// A symbol could be defined from multiple layers, like a 
			// Marker (Circle) and another Marker (Cross) to create a 
			// HorizontalCross symbol
			IMarkerSymbol esriLayerSymbol = null;
			var multiLayerMarkerSymbolClass = new MultiLayerMarkerSymbolClass();
			foreach (var cimSymbolLayer in cimSymbolLayers)
			{
				try
				{
					// Reset on each pass so a previous layer's symbol is not added again when the
					// current layer is not a CIMMarker.
					esriLayerSymbol = null;
					if (cimSymbolLayer is CIMMarker cimMarker)
						esriLayerSymbol = cimMarker.ConvertMarker();
					if (null == esriLayerSymbol)
						continue;

					var colorLocked = cimSymbolLayer.ColorLocked;
					var enable = cimSymbolLayer.Enable;

					if (esriLayerSymbol is IMultiLayerMarkerSymbol multiLayerMarkerSymbol)
					{
						// A nested multi-layer result is flattened into this symbol, and every
						// sub-layer takes the outer layer's ColorLocked and Enable flags.
						foreach (var individualMarkerSymbol in multiLayerMarkerSymbol.GetLayers().Reverse())
							multiLayerMarkerSymbolClass.AddLayer(individualMarkerSymbol, colorLocked, enable);
					}
					else
					{
						multiLayerMarkerSymbolClass.AddLayer(esriLayerSymbol, colorLocked, enable);
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "");
				}
			}

			if (multiLayerMarkerSymbolClass.LayerCount == 0)
			{
				esriLayerSymbol = CreateDefaultMarker();
				multiLayerMarkerSymbolClass.AddLayer(esriLayerSymbol);
			}

			return multiLayerMarkerSymbolClass;
		}

		/// <summary>
		/// A red size-10 X with a red outline of width 1, used as the placeholder when nothing
		/// could be converted.
		/// </summary>
		internal static IMarkerSymbol CreateDefaultMarker()
		{
			var markerColor = ColorFactory.Instance.RedRGB;
			return new SimpleMarkerSymbolClass
			{
				Color = markerColor,
				Style = esriSimpleMarkerStyle.esriSMSX,
				Size = 10.0,
				Outline = true,
				OutlineSize = 1,
				OutlineColor = markerColor
			};
		}

		/// <summary>
		/// Dispatches on the runtime CIM type. A null marker or an unlisted marker type returns
		/// null, as does an exception, which is logged.
		/// </summary>
		internal static IMarkerSymbol ConvertMarker(this CIMMarker cimMarker)
		{
			IMarkerSymbol esriMarkerSymbol = null;
			try
			{
				if (null != cimMarker)
				{
					if (cimMarker is CIMCharacterMarker cimCharacterMarker)
						esriMarkerSymbol = cimCharacterMarker.ConvertCharacterMarker();
					else if (cimMarker is CIMPictureMarker cimPictureMarker)
						esriMarkerSymbol = cimPictureMarker.ConvertPictureMarker();
					else if (cimMarker is CIMVectorMarker cimVectorMarker)
						esriMarkerSymbol = cimVectorMarker.ConvertVectorMarker();
					else if (cimMarker is CIMObjectMarker3D cimObjectMarker3D)
						esriMarkerSymbol = MarkerSymbolExtensions.CreateMarkerSymbol(cimObjectMarker3D);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "");
			}

			return esriMarkerSymbol;
		}

		/// <summary>
		/// The font is created at the marker size. Its colour comes from the first CIMFill of the
		/// inner symbol, and without one the symbol keeps its default colour.
		/// </summary>
		private static IMarkerSymbol ConvertCharacterMarker(this CIMCharacterMarker cimCharacterMarker)
		{
			var cimCharSize = cimCharacterMarker.Size;
			var esriCharacterMarkerSymbol = new CharacterMarkerSymbolClass { Size = cimCharSize };
			// A clockwise CIM rotation is negated, so Rotation 30 with RotateClockwise gives Angle
			// -30.
			esriCharacterMarkerSymbol.Angle =
				cimCharacterMarker.RotateClockwise
					? -cimCharacterMarker.Rotation
					: cimCharacterMarker.Rotation;
			esriCharacterMarkerSymbol.CharacterIndex = cimCharacterMarker.CharacterIndex;
			esriCharacterMarkerSymbol.Font = FontUtilities.CreateFont(
				cimCharacterMarker.FontFamilyName,
				cimCharacterMarker.FontStyleName,
				cimCharSize);
			esriCharacterMarkerSymbol.UpdateMarker(cimCharacterMarker);
			var cimSymbol = cimCharacterMarker.Symbol;

			var cimFill = cimSymbol.SymbolLayers.OfType<CIMFill>().FirstOrDefault();
			var cimHueSatBri = null == cimFill ? null : CimSymbolHelpers.GetFillColor(cimFill);

			if (null != cimHueSatBri)
				esriCharacterMarkerSymbol.Color = ColorConversionExtensions.ToEsriColor(cimHueSatBri);

			return esriCharacterMarkerSymbol;
		}

		/// <summary>
		/// Size, angle and offsets are set first, then the picture is loaded from the URL with its
		/// colour substitutions.
		/// </summary>
		private static IMarkerSymbol ConvertPictureMarker(this CIMPictureMarker cimPictureMarker)
		{
			var esriPictureMarkerSymbol = new PictureMarkerSymbolClass { Size = cimPictureMarker.Size };
			esriPictureMarkerSymbol.Angle =
				cimPictureMarker.RotateClockwise
					? -cimPictureMarker.Rotation
					: cimPictureMarker.Rotation;
			esriPictureMarkerSymbol.UpdateMarker(cimPictureMarker);
			SymbolPictures.SetMarkerPicture(esriPictureMarkerSymbol, cimPictureMarker.URL, cimPictureMarker.ColorSubstitutions);
			return esriPictureMarkerSymbol;
		}

		/// <summary>
		/// Yields one of three results: a direct conversion of a single point graphic, an EMF
		/// picture when any graphic is not a point, or a multi-layer symbol built from point and
		/// text graphics. Any exception is swallowed and returns null.
		/// </summary>
		private static IMarkerSymbol ConvertVectorMarker(this CIMVectorMarker cimVectorMarker)
		{
			IMarkerSymbol esriMarkerSymbol = null;
			try
			{
				var markerGraphics = cimVectorMarker.MarkerGraphics;
				var frame = cimVectorMarker.Frame;
				var frameHeight = frame.Height;
				// A frame height of 20 gives 2000, which is below 10,000,000, so scale is 100. A
				// height of 200,000 gives scale 1. The drawing matrix and EMF rectangle both use
				// this factor.
				var scale = frameHeight * 100d < 10000000d ? 100 : 1;
				var matrix = ToMatrix(scale);

				var size = cimVectorMarker.Size;
				// A zero size would make multiplier zero, and DrawMarkerGraphics divides stroke
				// widths by it.
				if (0d == size)
					size = 0.01;

				// Marker points per frame unit: size 10 in a frame 20 high gives 0.5.
				var multiplier = size / frameHeight;

				// A lone point graphic is converted directly. For a point symbol, its size is
				// scaled by multiplier, so an inner size of 8 becomes 4 when multiplier is 0.5. A
				// lone non-point graphic falls through to the EMF path.
				if (markerGraphics.Length == 1)
				{
					var marker = markerGraphics[0];
					if (marker.Geometry is IPoint)
					{
						var cimPointSymbol = marker.Symbol as CIMPointSymbol;
						if (null != cimPointSymbol)
						{
							var esriPointSymbol = cimPointSymbol.ConvertPointSymbol();
							esriPointSymbol.Size = esriPointSymbol.Size * multiplier;
							return esriPointSymbol;
						}

						var cimTextSymbol = marker.Symbol as CIMTextSymbol;
						if (null != cimTextSymbol)
						{
							// Passing 0 makes ConvertTextSymbol use the text symbol's own height.
							return cimTextSymbol.ConvertTextSymbol(
								marker.TextString,
								cimVectorMarker.ScaleSymbolsProportionally ? cimVectorMarker.Size : 0);
						}

						return null;
					}
				}

				// The EMF rectangle is the frame times scale. Its top is -YMax because the matrix
				// flips Y. A frame from 0 to 20 on both axes at scale 100 gives (0, -2000, 2000,
				// 2000).
				if (markerGraphics.Any(mg => mg.Geometry.GeometryType != esriGeometryType.esriGeometryPoint))
				{
					var emfFilePath = ImageUtilities.CreateEMF(
						new RectangleF(
							Convert.ToSingle(frame.XMin) * scale,
							Convert.ToSingle(-frame.YMax) * scale,
							Convert.ToSingle(frame.Width) * scale,
							Convert.ToSingle(frame.Height) * scale),
						g => DrawMarkerGraphics(g, cimVectorMarker, markerGraphics, frame, matrix, multiplier, scale));

					var esriMarkerSymbolFromEmf = new PictureMarkerSymbolClass();
					esriMarkerSymbolFromEmf.CreateMarkerSymbolFromFile(esriIPictureType.esriIPictureEMF, emfFilePath);
					esriMarkerSymbolFromEmf.Size = size;
					esriMarkerSymbolFromEmf.UpdateMarker(cimVectorMarker);
					return esriMarkerSymbolFromEmf;
				}

				// Only point and text graphics reach here. Every converted layer takes the vector
				// marker's ColorLocked and Enable flags rather than per-graphic ones.
				var multiLayerMarkerSymbolClass = new MultiLayerMarkerSymbolClass();
				foreach (var markerGraphic in markerGraphics)
				{
					var cimSymbol = markerGraphic.Symbol;
					IMarkerSymbol esriMarkerSymbol_Layer = null;

					if (cimSymbol is CIMPointSymbol cimBipSymbol)
					{
						esriMarkerSymbol_Layer = cimBipSymbol.ConvertPointSymbol();
					}
					else if (cimSymbol is CIMTextSymbol cimTextSymbol)
					{
						esriMarkerSymbol_Layer = cimTextSymbol.ConvertTextSymbol(
								markerGraphic.TextString,
								cimVectorMarker.ScaleSymbolsProportionally ? cimVectorMarker.Size : 0);
					}

					if (null != esriMarkerSymbol_Layer)
					{
						var colorLocked = cimVectorMarker.ColorLocked;
						var enable = cimVectorMarker.Enable;

						if (esriMarkerSymbol_Layer is IMultiLayerMarkerSymbol multiLayerMarkerSymbol)
						{
							foreach (var subMarkerSymbol in multiLayerMarkerSymbol.GetLayers().Reverse())
								multiLayerMarkerSymbolClass.AddLayer(subMarkerSymbol, colorLocked, enable);
						}
						else
						{
							multiLayerMarkerSymbolClass.AddLayer(esriMarkerSymbol_Layer, colorLocked, enable);
						}
					}
				}

				if (multiLayerMarkerSymbolClass.LayerCount == 0)
					multiLayerMarkerSymbolClass.AddLayer(CreateDefaultMarker());

				esriMarkerSymbol = multiLayerMarkerSymbolClass;
			}
			catch
			{
				esriMarkerSymbol = null;
			}

			return esriMarkerSymbol;
		}

		/// <summary>
		/// Drawing callback for the EMF. Note that Simplify and Rotate change the CIM graphic's
		/// geometry in place.
		/// </summary>
		private static void DrawMarkerGraphics(
			Graphics g,
			CIMVectorMarker cimVectorMarker,
			CIMMarkerGraphic[] markerGraphics,
			IEnvelope frame,
			Matrix matrix,
			double multiplier,
			int scale)
		{
			var hdc = g.GetHdc();
			g.ReleaseHdc(hdc);
			// Pixel units make the matrix-scaled coordinates the drawing coordinates.
			g.PageUnit = GraphicsUnit.Pixel;

			foreach (var markerGraphic in markerGraphics)
			{
				var geometry = markerGraphic.Geometry;
				if (geometry is ITopologicalOperator topologicalOperator)
					topologicalOperator.Simplify();

				var rotation = cimVectorMarker.RotateClockwise
					? -cimVectorMarker.Rotation
					: cimVectorMarker.Rotation;
				if (geometry is ITransform2D transform2D)
					transform2D.Rotate(GeometryUtils.GetCenterPoint(frame), rotation * Math.PI / 180d);

				if (geometry.GeometryType == esriGeometryType.esriGeometryPolygon)
				{
					// Polygon and polyline graphics are expected to carry a CIMMultiLayerSymbol.
					// Any other symbol type throws, and ConvertVectorMarker's catch turns that
					// into null.
					var cimMultiLayerSymbol = (CIMMultiLayerSymbol)markerGraphic.Symbol;
					var cimFill = cimMultiLayerSymbol.SymbolLayers.OfType<CIMFill>().FirstOrDefault();
					var cimSolidStroke = cimMultiLayerSymbol.SymbolLayers.OfType<CIMSolidStroke>().FirstOrDefault();
					var fillColor = null == cimFill ? null : CimSymbolHelpers.GetFillColor(cimFill);
					// With no fill colour, the interior is transparent and only the outline shows.
					var fillBrush = null == fillColor
						? Brushes.Transparent
						: new SolidBrush(ColorConversionExtensions.ToDrawingColor(fillColor));
					var polygon = (IPolygon4)geometry;

					using (var region = new Region())
					using (var outlinePath = new GraphicsPath())
					{
						// A new Region is infinite in GDI+, so it must be emptied before the rings
						// are unioned into it.
						region.MakeEmpty();
						var exteriorRings = (IEnumGeometry)polygon.ExteriorRingBag;
						exteriorRings.Reset();
						IGeometry exteriorRing;
						while (null != (exteriorRing = exteriorRings.Next()))
						{
							using (var exteriorPath = GraphicsPathExtensions.ToGraphicsPath((ISegmentCollection)exteriorRing))
							{
								exteriorPath.Transform(matrix);
								region.Union(exteriorPath);
								outlinePath.AddPath(exteriorPath, false);
							}

							// Interior rings are fetched per exterior ring and excluded from the
							// region so holes stay unfilled. They are still added to the outline
							// path.
							var interiorRings = (IEnumGeometry)polygon.get_InteriorRingBag((IRing)exteriorRing);
							interiorRings.Reset();
							IGeometry interiorRing;
							while (null != (interiorRing = interiorRings.Next()))
							{
								using (var interiorPath = GraphicsPathExtensions.ToGraphicsPath((ISegmentCollection)interiorRing))
								{
									interiorPath.Transform(matrix);
									region.Exclude(interiorPath);
									outlinePath.AddPath(interiorPath, false);
								}
							}
						}

						g.FillRegion(fillBrush, region);

						if (null != cimSolidStroke)
						{
							var strokeWidth = cimSolidStroke.Width;
							if (strokeWidth > 0d)
							{
								g.DrawPath(
									new Pen(
										ColorConversionExtensions.ToDrawingColor(cimSolidStroke.Color),
										Convert.ToSingle(strokeWidth / multiplier * scale)),
									outlinePath);
							}
						}
					}
				}
				else if (geometry.GeometryType == esriGeometryType.esriGeometryPolyline)
				{
					var cimMultiLayerSymbol = (CIMMultiLayerSymbol)markerGraphic.Symbol;
					// The pen colour comes from the first solid stroke, defaulting to black. The
					// width comes from the first CIMStroke times scale, not divided by multiplier,
					// and a one-unit pen is used when there is none.
					var cimStroke = cimMultiLayerSymbol.SymbolLayers.OfType<CIMStroke>().FirstOrDefault();
					var cimSolidStroke = cimMultiLayerSymbol.SymbolLayers.OfType<CIMSolidStroke>().FirstOrDefault();
					var strokeBrush = null == cimSolidStroke
						? Brushes.Black
						: new SolidBrush(ColorConversionExtensions.ToDrawingColor(cimSolidStroke.Color));
					var strokePen = null == cimStroke
						? new Pen(strokeBrush)
						: new Pen(strokeBrush, Convert.ToSingle(cimStroke.Width * scale));

					var geometryCollection = (IGeometryCollection)geometry;
					var geometryCount = geometryCollection.GeometryCount;
					// Each path of the polyline is drawn separately, so parts are not joined to
					// each other.
					for (var index = 0; index < geometryCount; index++)
					{
						using (var linePath = GraphicsPathExtensions.ToGraphicsPath((ISegmentCollection)geometryCollection.get_Geometry(index)))
						{
							linePath.Transform(matrix);
							g.DrawPath(strokePen, linePath);
						}
					}
				}
			}
		}

		/// <summary>
		/// The text is drawn as a glyph outline into an EMF, and the EMF is loaded as a picture
		/// marker. A font family that is not installed makes the FontFamily constructor throw, and
		/// the exception leaves this method.
		/// </summary>
		private static IMarkerSymbol ConvertTextSymbol(this CIMTextSymbol cimTextSymbol, string text, double size)
		{
			var cimPolygonSymbol = cimTextSymbol.Symbol;
			var symbolHeight = (size > 0) ? size : cimTextSymbol.Height;
			var symbolFontFamily = new FontFamily(cimTextSymbol.FontFamilyName);

			string emfFilePath;
			using (symbolFontFamily)
			{
				var cimFill = cimPolygonSymbol.SymbolLayers.OfType<CIMFill>().FirstOrDefault();
				var cimFillColor = null == cimFill ? null : CimSymbolHelpers.GetFillColor(cimFill);
				var symbolbrush = null == cimFillColor
					? Brushes.Black
					: new SolidBrush(ColorConversionExtensions.ToDrawingColor(cimFillColor));

				var symbolFontStyle = SymbolFontExtensions.GetFontStyle(cimTextSymbol);
				// The em height is used as the emSize, so the path is in font design units. The
				// picture is rescaled by Size later, so the absolute drawing size does not matter.
				var emHeightInFont = symbolFontFamily.GetEmHeight(symbolFontStyle);
				using (var stringFormat = new StringFormat(StringFormatFlags.NoClip))
				using (var gp = new GraphicsPath())
				{
					gp.AddString(text, symbolFontFamily, (int)symbolFontStyle, emHeightInFont, new PointF(0, 0), stringFormat);
					var rectF = gp.GetBounds();
					// Inflating by Y moves the top to the layout origin and pads the bottom
					// equally. Bounds Y 300 and height 1400 become Y 0 and height 2000.
					rectF = RectangleF.Inflate(rectF, 0, rectF.Y);
					// Doubling the width puts the picture centre on the text's anchor edge. For
					// Left, the box spans X-W to X+W, so the centre is the left edge. For Right,
					// it spans X to X+2W, so the centre is the right edge.
					if (cimTextSymbol.HorizontalAlignment == HorizontalAlignment.Left)
						rectF = new RectangleF(rectF.X - rectF.Width, rectF.Y, rectF.Width * 2, rectF.Height);
					else if (cimTextSymbol.HorizontalAlignment == HorizontalAlignment.Right)
						rectF = new RectangleF(rectF.X, rectF.Y, rectF.Width * 2, rectF.Height);

					// Top and Bottom double the height so the centre falls on the text's top or
					// bottom edge. symbolHeight is doubled so the glyphs keep their size inside
					// the taller picture. Horizontal doubling needs no such change because marker
					// size follows height.
					switch (cimTextSymbol.VerticalAlignment)
					{
						case VerticalAlignment.Top:
							rectF = new RectangleF(rectF.X, rectF.Y - rectF.Height, rectF.Width, rectF.Height * 2);
							symbolHeight = symbolHeight * 2;
							break;
						case VerticalAlignment.Bottom:
							rectF = new RectangleF(rectF.X, rectF.Y, rectF.Width, rectF.Height * 2);
							symbolHeight = symbolHeight * 2;
							break;
					}

					// Local function captures the brush and path, and CreateEMF calls it to draw.
					void FillTextPath(Graphics g)
					{
						var hdc = g.GetHdc();
						g.ReleaseHdc(hdc);

						g.PageUnit = GraphicsUnit.Pixel;

						g.FillPath(symbolbrush, gp);
					}
					emfFilePath = ImageUtilities.CreateEMF(rectF, FillTextPath);
				}
			}

			// A null or empty path means no EMF was made, and the method returns null.
			if (!string.IsNullOrEmpty(emfFilePath))
			{
				var esriMarkerSymbolFromEmf = new PictureMarkerSymbolClass();
				esriMarkerSymbolFromEmf.CreateMarkerSymbolFromFile(esriIPictureType.esriIPictureEMF, emfFilePath);
				esriMarkerSymbolFromEmf.Size = symbolHeight * 1.2;

				var anAngle = cimTextSymbol.Angle;
				var xOffset = cimTextSymbol.OffsetX;
				var yOffset = cimTextSymbol.OffsetY;
				var anglerR = anAngle * System.Math.PI / 180.0;
				esriMarkerSymbolFromEmf.Angle = anAngle;
				// The offset is rotated by the text angle, so Angle 90 turns offset (2, 0) into
				// (0, 2).
				esriMarkerSymbolFromEmf.XOffset = (xOffset * System.Math.Cos(anglerR)) - (yOffset * System.Math.Sin(anglerR));
				esriMarkerSymbolFromEmf.YOffset = (xOffset * System.Math.Sin(anglerR)) + (yOffset * System.Math.Cos(anglerR));

				return esriMarkerSymbolFromEmf;
			}

			return null;
		}

		/// <summary>
		/// Copies the offsets and, when an anchor point exists, lowers the Y offset by the anchor's
		/// Y. Absolute units subtract it directly. Relative units scale it by size, so size 10 and
		/// anchor Y 0.5 give -5. Other units, and the anchor's X, leave the offsets unchanged.
		/// </summary>
		private static void UpdateMarker(this IMarkerSymbol esriMarkerSymbol, CIMMarker cimMarker)
		{
			var xOffset = cimMarker.OffsetX;
			var yOffset = cimMarker.OffsetY;
			var anchorPointUnits = SymbolUnits.Absolute;

			// ReSharper disable once IdentifierTypo
			var cimGeometryPoint = cimMarker.AnchorPoint;
			if (null != cimGeometryPoint)
			{
				anchorPointUnits = cimMarker.AnchorPointUnits;
				if (anchorPointUnits == SymbolUnits.Absolute)
				{
					yOffset -= cimGeometryPoint.Y;
				}
				else if (anchorPointUnits == SymbolUnits.Relative)
				{
					yOffset -= cimMarker.Size * cimGeometryPoint.Y;
				}
			}

			esriMarkerSymbol.XOffset = xOffset;
			esriMarkerSymbol.YOffset = yOffset;
		}

		/// <summary>
		/// Scales both axes and flips Y, turning y-up frame coordinates into y-down GDI+ ones: (1,
		/// 2) at scale 100 becomes (100, -200).
		/// </summary>
		private static Matrix ToMatrix(float scale) => new Matrix(scale, 0, 0, -scale, 0, 0);
	}
}
