/*
 * Cuts a raster layer into 512-pixel square tiles and saves each one as a PNG. SetRasterLayer must
 * run first, because it stores the layer, its raster info and the display that the other methods
 * read. A caller gets the tile grid from ComputeTileSize, turns each column and row into a map
 * envelope with GetTileEnvelope, and passes that envelope to SaveTileImage, which renders it into
 * a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
	internal partial class RasterTileExporter
	{
		private readonly KmlImgFormat imageFormat;

		private readonly WindowDpiReader endPoint;

		private IRasterLayer rasterLayer;

		private IRasterInfo rasterInfo;

		private IDisplay display;

		internal RasterTileExporter(WindowDpiReader tileMapServerEndPoint, KmlImgFormat imageFormat)
		{
			if (tileMapServerEndPoint == null)
			{
				throw new ArgumentNullException("tileMapServerEndPoint");
			}
			// Rejects an end point whose Dpi is zero, comparing within float.Epsilon rather than
			// by exact equality.
			if (Math.Abs(tileMapServerEndPoint.Dpi - 0.0) < float.Epsilon)
			{
				throw new ArgumentException("Tile map server end point attribute (TileSize) is not valid.", "tileMapServerEndPoint");
			}
			this.endPoint = tileMapServerEndPoint;
			this.imageFormat = imageFormat;
		}

		internal Size ComputeTileSize()
		{
			// Counts tiles, not pixels, and rounds up so a partial edge tile is included: a height
			// of 1100 gives 2 with 76 left over, so 3 rows.
			int rows = this.rasterInfo.Height / 512;
			int columns = this.rasterInfo.Width / 512;
			if (this.rasterInfo.Height % 512 > 0)
			{
				rows++;
			}
			if (this.rasterInfo.Width % 512 > 0)
			{
				columns++;
			}
			Size result = default(Size);
			result.Width = columns;
			result.Height = rows;
			return result;
		}

		/// <summary>
		/// The arguments are a tile column and row, so column 1 spans pixel columns 512 to 1024
		/// before conversion to map X.
		/// </summary>
		internal IEnvelope GetTileEnvelope(int width, int height)
		{
			IRaster2 raster = (IRaster2)this.rasterLayer.Raster;
			double xMin = raster.ToMapX(width * 512);
			double yMax = raster.ToMapY(height * 512);
			double xMax = raster.ToMapX((width + 1) * 512);
			// Pixel rows grow downward, so the row edge below the tile gives the lower Y bound.
			double yMin = raster.ToMapY((height + 1) * 512);
			IEnvelope envelope = new EnvelopeClass
			{
				SpatialReference = this.rasterInfo.SpatialReference
			};
			envelope.PutCoords(xMin, yMax, xMax, yMin);
			return envelope;
		}

		internal void SetRasterLayer(IRasterLayer layer)
		{
			if (layer == null)
			{
				throw new ArgumentNullException("rasterLayer");
			}
			// Transparency is set to zero only when the renderer exposes raster display
			// properties.
			IRasterDisplayProps rasterDisplayProps = layer.Renderer as IRasterDisplayProps;
			if (rasterDisplayProps != null)
			{
				rasterDisplayProps.TransparencyValue = 0;
			}
			// The raster info is read first because the display is built from it.
			this.rasterInfo = this.GetRasterInfo(layer);
			this.display = this.CreateDisplay(layer, this.rasterInfo);
			this.rasterLayer = layer;
		}

		internal void SaveTileImage(IEnvelope envelope, string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentException("Invalid file path.", "filePath");
			}
			if (this.rasterLayer == null || this.display == null)
			{
				throw new ApplicationException("Raster layer is not set.");
			}
			// This envelope decides which map area fills the 512 by 512 bitmap.
			this.display.DisplayTransformation.VisibleBounds = envelope;
			Bitmap bitmap = new Bitmap(512, 512, PixelFormat.Format32bppArgb);
			try
			{
				Graphics graphics = Graphics.FromImage(bitmap);
				try
				{
					IntPtr hdc = graphics.GetHdc();
					try
					{
						this.display.StartDrawing((int)hdc, -1);
						this.rasterLayer.Draw(esriDrawPhase.esriDPGeography, this.display, (ITrackCancel)null);
						this.display.FinishDrawing();
					}
					finally
					{
						graphics.ReleaseHdc(hdc);
					}
				}
				finally
				{
					if (graphics != null)
					{
						((IDisposable)graphics).Dispose();
					}
				}
				string directoryName = Path.GetDirectoryName(filePath);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				bitmap.Save(filePath, ImageFormat.Png);
			}
			finally
			{
				if (bitmap != null)
				{
					((IDisposable)bitmap).Dispose();
				}
			}
		}

		private IRasterInfo GetRasterInfo(IRasterLayer layer)
		{
			// An identity function passes pixels through unchanged, so this function dataset only
			// exposes the raster's info.
			IRasterFunction identityFunction = new IdentityFunctionClass();
			FunctionRasterDatasetClass functionRasterDatasetClass = new FunctionRasterDatasetClass();
			IFunctionRasterDataset functionRasterDataset = (IFunctionRasterDataset)functionRasterDatasetClass;
			functionRasterDataset.Init(identityFunction, layer.Raster);
			return functionRasterDataset.RasterInfo;
		}
	}
}
