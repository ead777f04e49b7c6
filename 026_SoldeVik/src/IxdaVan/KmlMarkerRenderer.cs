/*
 * Draws an ESRI marker symbol into an off-screen bitmap through WindowCapture and saves it to a
 * file path. It returns a scale factor relative to a 32-pixel icon. The constructor rejects a DPI
 * reader whose DPI is zero. CalculateBitmapSize turns a symbol size into an even pixel count, so
 * the drawing point lands exactly in the centre.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using System;
using System.Drawing;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan {
	internal partial class KmlMarkerRenderer {
		private readonly KmlImgFormat imageFormat;
		private readonly WindowDpiReader dpiReader;
		internal KmlMarkerRenderer(WindowDpiReader a) {
			if (a == null) {
				throw new ArgumentNullException(StringLookup.Decrypt("", 62576));
			}
			if (Math.Abs(a.Dpi - 0.0) < 1.401298464324817E-45) {
				throw new ArgumentException(StringLookup.Decrypt("", 62163), StringLookup.Decrypt("", 61061));
			}
			this.dpiReader = a;
			this.imageFormat = KmlImgFormat.Png;
		}
		internal KmlMarkerRenderer.SymbolSize RenderSymbol(IMarkerSymbol a, string b) {
			if (a == null) {
				throw new ArgumentNullException(StringLookup.Decrypt("", 63719));
			}
			if (string.IsNullOrEmpty(b)) {
				throw new ArgumentException("", StringLookup.Decrypt("", 60068));
			}
			ISymbol symbol = a as ISymbol;
			if (symbol == null) {
				throw new ArgumentException(StringLookup.Decrypt("", 60944), StringLookup.Decrypt("", 63719));
			}
			// The scale comes from the size before the tenfold enlargement: a rounded display
			// length of 15 becomes 16, giving 16 / 32 = 0.5.
			int num2 = this.CalculateBitmapSize(a.Size);
			a.Size = a.Size * 10.0;
			int num = this.CalculateBitmapSize(a.Size);
			int num3 = num / 2;
			IPoint pt = new PointClass();
			pt.PutCoords((double)num3, (double)num3);
			using (WindowCapture symbolCanvas = new WindowCapture(this.dpiReader, this.imageFormat)) {
				int hdc = symbolCanvas.CreateBitmapContext(num, num);
				// Setup, drawing, saving and reset must run in this order while the canvas's
				// bitmap context is still alive.
				symbol.SetupDC(hdc, this.CreateDisplayTransformation(num3));
				symbol.ROP2 = esriRasterOpCode.esriROPCopyPen;
				symbol.Draw(pt);
				symbolCanvas.SaveImage(b);
				symbol.ResetDC();
			}
			return new KmlMarkerRenderer.SymbolSize((double)num2 / 32.0);
		}
		private int CalculateBitmapSize(double a) {
			int num = (int)Math.Ceiling(EsriConverter.ToRoundedDisplayLength(a));
			if (num <= 0) {
				num = 1;
			}
			int remainder;
			// Odd counts are bumped up, so 0 becomes 1 and then 2, while 7.2 rounds up to 8 and
			// stays 8.
			Math.DivRem(num, 2, out remainder);
			if (remainder == 1) {
				num++;
			}
			return num;
		}
		internal class SymbolSize {
			private double scale;
			internal double Scale {
				get {
					return this.scale;
				}
				private set {
					this.scale = value;
				}
			}
			internal SymbolSize(double a) {
				this.Scale = a;
			}
		}
	}
}
