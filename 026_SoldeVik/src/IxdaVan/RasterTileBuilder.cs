/*
 * Turns a raster layer into a grid of KML ground overlays. Each BuildTiles call projects the
 * layer's raster to the builder's spatial reference, asks the tile exporter for a grid size,
 * renders every tile image to an output location looked up by file name, and returns one overlay
 * per tile bounded by that tile's envelope. Tile numbering and draw order carry over between
 * calls, so layers passed to one builder get distinct image names and descending draw orders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
	internal class RasterTileBuilder
	{
		internal RasterTileBuilder(KmlExportSettings settings, IGeometry extent, WindowDpiReader dpiReader, ISpatialReference spatialReference, ISymbolRenderService renderService)
		{
			this.settings = settings;
			// An envelope or any other non-polygon extent becomes a rectangular polygon built from
			// its envelope; a polygon extent is kept as is.
			IEnvelope envelope = extent as IEnvelope;
			if (envelope != null)
			{
				IGeometry geometry = new PolygonClass();
				((ISegmentCollection)geometry).SetRectangle(envelope);
				this.extentPolygon = geometry;
			}
			else if (!(extent is IPolygon))
			{
				IGeometry geometry = new PolygonClass();
				((ISegmentCollection)geometry).SetRectangle(extent.Envelope);
				this.extentPolygon = geometry;
			}
			else
			{
				this.extentPolygon = (IPolygon)extent;
			}
			this.spatialReference = spatialReference;
			this.renderService = renderService;
			this.tileExporter = new RasterTileExporter(dpiReader, this.settings.CommonOptions.ImageFormat);
			this.tileIndex = 0;
			this.drawOrder = 0;
		}

		internal List<KmlFeature> BuildTiles(IRasterLayer layer, TrackCancelHelper trackCancel)
		{
			List<KmlFeature> list = new List<KmlFeature>();
			IRaster raster = layer.Raster;
			// A layer without a raster yields an empty list but still lowers the draw order and
			// steps the progress tracker.
			if (raster != null)
			{
				// ProjectRasterLayer returns the same layer object after setting its spatial
				// reference, so the caller's layer is changed too.
				IRasterLayer rasterLayer = this.ProjectRasterLayer(layer);
				this.tileExporter.SetRasterLayer(rasterLayer);
				Size size = this.tileExporter.ComputeTileSize();
				double altitude = EsriConverter.ToExtrudeHeight(this.settings.AltitudeOptions.AltitudeUnits, this.settings.AltitudeOptions.AltitudeValue);
				// Height is the row count and Width the column count; tiles are visited row by
				// row, columns inside each row.
				for (int i = 0; i < size.Height; i++)
				{
					for (int j = 0; j < size.Width; j++)
					{
						IEnvelope geometry = this.tileExporter.GetTileEnvelope(j, i);
						// The counter is not reset per layer: a first layer of 2 by 3 tiles uses
						// names 1 to 6, and the next layer starts at 7.
						this.tileIndex++;
						string text = this.tileIndex.ToString(CultureInfo.InvariantCulture);
						string text2 = text + ImageFormatHelper.GetFileExtension(this.settings.CommonOptions.ImageFormat);
						// The render service maps the image name to an output location, whose
						// EntryRelativePath becomes the overlay's icon link.
						OutputFolder.OutputLocation location = this.renderService.FindByName(text2);
						this.renderService.RenderExtent(this.tileExporter, geometry, location);
						// The tile envelope's Y limits fill north and south and its X limits east
						// and west, so the envelope's coordinates are read as latitude and
						// longitude.
						GroundOverlay item = new GroundOverlay
						{
							Name = text,
							Icon = new Icon
							{
								Href = location.EntryRelativePath
							},
							DrawOrder = this.drawOrder,
							AltitudeMode = this.settings.AltitudeOptions.AltitudeMode,
							Altitude = altitude,
							BoundingBox = new LatLonBox
							{
								North = geometry.YMax,
								South = geometry.YMin,
								East = geometry.XMax,
								West = geometry.XMin
							}
						};
						list.Add(item);
					}
				}
			}
			// All tiles of one layer share the current draw order; lowering it here gives the
			// first layer 0, the second -1, and so on.
			this.drawOrder--;
			trackCancel.Step();
			return list;
		}

		private IRasterLayer ProjectRasterLayer(IRasterLayer layer)
		{
			IRasterLayer result = layer;
			IRaster raster = layer.Raster;
			RasterGeometryProcClass rasterGeometryProcClass = new RasterGeometryProcClass();
			object cellSize = Type.Missing;
			// Nearest-neighbour resampling copies cell values without interpolating; Type.Missing
			// leaves the cell size unspecified.
			rasterGeometryProcClass.ProjectFast(this.spatialReference, rstResamplingTypes.RSP_NearestNeighbor, ref cellSize, raster);
			result.SpatialReference = this.spatialReference;
			return result;
		}

		private IRasterInfo GetRasterInfo(IRasterLayer layer)
		{
			// Wraps the raster in an identity function dataset only to read its RasterInfo, with
			// the data passed through unchanged.
			IRasterFunction rasterFunction = new IdentityFunctionClass();
			FunctionRasterDatasetClass functionRasterDatasetClass = new FunctionRasterDatasetClass();
			functionRasterDatasetClass.Init(rasterFunction, layer.Raster);
			return functionRasterDatasetClass.RasterInfo;
		}

		private readonly KmlExportSettings settings;

		private readonly IGeometry extentPolygon;

		private readonly ISpatialReference spatialReference;

		private readonly ISymbolRenderService renderService;

		private readonly RasterTileExporter tileExporter;

		/// <summary>
		/// Running tile counter shared by all layers; the first tile built gets 1.
		/// </summary>
		private int tileIndex;

		/// <summary>
		/// Draw order for the layer being built; starts at 0 and drops by one per BuildTiles call.
		/// </summary>
		private int drawOrder;
	}
}
