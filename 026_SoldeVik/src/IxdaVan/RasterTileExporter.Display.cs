// Written from its caller (SetRasterLayer), as no file holds it: the display a raster tile is drawn on,
// a 512-pixel square frame at the screen's resolution (each tile's envelope carries the raster's spatial reference).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;

namespace IxdaVan
{
	internal partial class RasterTileExporter
	{
		private IDisplay CreateDisplay(IRasterLayer layer, IRasterInfo info)
		{
			tagRECT frame = new tagRECT { right = 512, bottom = 512 };
			IDisplayTransformation transformation = new DisplayTransformationClass();
			transformation.set_DeviceFrame(ref frame);
			transformation.Resolution = this.endPoint.Dpi;
			return new SimpleDisplayClass { DisplayTransformation = transformation };
		}
	}
}
