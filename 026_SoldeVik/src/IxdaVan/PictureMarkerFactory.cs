/*
 * Builds ESRI picture marker symbols from image addresses. The image is downloaded to a temporary
 * file and redrawn as a tinted BMP in which faint pixels get a fixed key colour. That BMP is then
 * loaded as a symbol that treats the key colour as transparent. CreateSymbol returns null for a
 * zero scale and falls back to the default symbol when loading fails. LoadSymbol logs any
 * exception and returns null.
 */
using ESRI.ArcGIS.Display;
using System;
using System.Drawing;
using System.IO;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro;

namespace IxdaVan {
	internal class PictureMarkerFactory {
		internal const string DefaultPinUrl = "http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png";
		private readonly string downloadDirectory;
		internal PictureMarkerFactory(string a) {
			this.downloadDirectory = a;
		}
		internal IPictureMarkerSymbol CreateDefaultSymbol(float a = 1f) {
			return this.LoadSymbol(StringLookup.Decrypt("", 58499), a, 0f, System.Drawing.Color.White);
		}
		internal IPictureMarkerSymbol CreateSymbol(string a, float b, float c, System.Drawing.Color d) {
			float num = b;
			float num2 = 0f;
			IPictureMarkerSymbol k;
			// A scale of exactly zero means no symbol at all, not a default one.
			if (num == num2) {
				k = null;
			} else {
				k = this.LoadSymbol(a, b, c, d);
				if (k == null) {
					k = this.CreateDefaultSymbol(1f);
				}
			}
			return k;
		}
		private IPictureMarkerSymbol LoadSymbol(string a, float b, float c, System.Drawing.Color d) {
			IPictureMarkerSymbol result;
			if (string.IsNullOrEmpty(a)) {
				result = null;
			} else {
				string text = string.Empty;
				try {
					using (TemporaryDownload download = new TemporaryDownload(a, this.downloadDirectory)) {
						text = download.FilePath;
						if (string.IsNullOrEmpty(text)) {
							result = null;
							return result;
						}
						if (!File.Exists(text)) {
							// If the first download gave a path but no file exists there, the
							// address is retried in escaped form before giving up.
							using (TemporaryDownload download2 = new TemporaryDownload(Uri.EscapeDataString(a), this.downloadDirectory)) {
								text = download2.FilePath;
								if (string.IsNullOrEmpty(text) || !File.Exists(text)) {
									result = null;
									return result;
								}
								text = PictureMarkerFactory.ConvertToBitmap(text, d);
							}
						} else {
							text = PictureMarkerFactory.ConvertToBitmap(text, d);
						}
					}
					PictureMarkerSymbol pictureMarkerSymbol = new PictureMarkerSymbol();
					pictureMarkerSymbol.CreateMarkerSymbolFromFile(esriIPictureType.esriIPictureBitmap, text);
					pictureMarkerSymbol.Angle = (double)c;
					// This is the same RGB as the background colour ConvertToBitmap paints, so
					// those pixels drop out when the symbol is drawn.
					pictureMarkerSymbol.BitmapTransparencyColor = ColorFactory.Instance.CreateRGBColor(31, 42, 53, 255);
					// Size is the map-unit equivalent of 32 multiplied by the scale.
					pictureMarkerSymbol.Size = EsriConverter.ScaleToMapUnits(32.0) * (double)b;
					pictureMarkerSymbol.XOffset = 0.0;
					pictureMarkerSymbol.YOffset = 0.0;
					result = pictureMarkerSymbol;
				} catch (Exception data) {
					Logger.Error(data);
					result = null;
				} finally {
					// After a successful conversion, text holds the BMP path, so the bitmap is
					// removed once the symbol has been built from it. Early returns with an empty
					// path delete nothing.
					if (!string.IsNullOrEmpty(text)) {
						File.Delete(text);
					}
				}
			}
			return result;
		}
		private static string ConvertToBitmap(string a, System.Drawing.Color b) {
			string result;
			using (Image image = Image.FromFile(a, true)) {
				using (Bitmap bitmap = new Bitmap(image.Size.Width, image.Size.Height)) {
					using (Graphics graphics = Graphics.FromImage(bitmap)) {
						System.Drawing.Color color = System.Drawing.Color.FromArgb(31, 42, 53);
						// A fully transparent tint fills the whole bitmap with the key colour, so
						// nothing of the image stays visible.
						if (b.A == 0) {
							graphics.Clear(color);
						} else {
							graphics.Clear(System.Drawing.Color.Empty);
							graphics.DrawImage(image, 0, 0, image.Size.Width, image.Size.Height);
							for (int i = 0; i < bitmap.Height; i++) {
								for (int j = 0; j < bitmap.Width; j++) {
									System.Drawing.Color pixel = bitmap.GetPixel(j, i);
									// Pixels with alpha 30 or more are kept and multiplied by the
									// tint per channel; for example, red 200 with tint red 128
									// gives 200*128/255 = 100. A white tint leaves them unchanged,
									// and fainter pixels become the key colour.
									if (pixel.A >= 30) {
										if (b != System.Drawing.Color.White) {
											byte r = (byte)((int)pixel.R * b.R / 255);
											byte g = (byte)((int)pixel.G * b.G / 255);
											byte blue = (byte)((int)pixel.B * b.B / 255);
											bitmap.SetPixel(j, i, System.Drawing.Color.FromArgb((int)pixel.A, (int)r, (int)g, (int)blue));
										}
									} else {
										bitmap.SetPixel(j, i, color);
									}
								}
							}
						}
						string text = Path.ChangeExtension(a, StringLookup.Decrypt("", 60670));
						bitmap.Save(text, System.Drawing.Imaging.ImageFormat.Bmp);
						result = text;
					}
				}
			}
			return result;
		}
	}
}
