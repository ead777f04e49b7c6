// Written from its caller (RenderSymbol), as no file holds it: the transformation a marker symbol is drawn with
// on its square bitmap, one map unit to a pixel, at the screen's resolution.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan {
	internal partial class KmlMarkerRenderer {
		private IDisplayTransformation CreateDisplayTransformation(int center) {
			int size = center * 2;
			IEnvelope bounds = new EnvelopeClass();
			bounds.PutCoords(0.0, 0.0, (double)size, (double)size);
			tagRECT frame = new tagRECT { right = size, bottom = size };
			IDisplayTransformation transformation = new DisplayTransformationClass();
			transformation.Bounds = bounds;
			transformation.VisibleBounds = bounds;
			transformation.set_DeviceFrame(ref frame);
			transformation.Resolution = this.dpiReader.Dpi;
			return transformation;
		}
	}
}
