/*
 * Builds and caches small rounded-rectangle color swatch bitmaps keyed by Guid, so a key gets the
 * same bitmap on later calls. Colors come from a 75-entry random color ramp built at construction.
 * NextColor picks the first ramp color not already used by a cached swatch and falls back to a
 * random color when none is free. InitializeRamp and Dispose both dispose and clear the cached
 * bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Output;

using SoldeVik;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace IxdaVan
{
	/// <summary>
	/// provides methods to create Bitmapped color swatches from Drawnig.Colors
	/// </summary>
	/// <remarks>
	/// <para>this implementation uses a IColorRamp to build unique swatches</para>
	/// </remarks>
	internal class LayoutIconProvider : IDisposable
	{
		protected class SwatchComparer : IComparer<Color>
		{
			public int Compare(Color x, Color y)
			{
				// Compares by packed ARGB value, so a named color and an unnamed color with the
				// same channels compare equal in NextColor's BinarySearch.
				return x.ToArgb().CompareTo(y.ToArgb());
			}
		}

		[System.Diagnostics.DebuggerDisplay("{Color}")]
		protected class CachedSwatch
		{
			public Bitmap Bitmap { get; set; }

			public Color Color { get; set; }
		}
  
		protected IColorRamp colorRamp;
		protected SwatchComparer comparer = new SwatchComparer();
		/// <summary>
		/// Each entry owns its bitmap, which DisposeBitmaps releases.
		/// </summary>
		protected Dictionary<Guid, CachedSwatch> names = new Dictionary<Guid, CachedSwatch>();

		protected bool _disposed;

		public LayoutIconProvider()
		{
			InitializeRamp();
		}
		~LayoutIconProvider()
		{
			Dispose(false);
		}
		public Bitmap GetSwatch(Guid g)
		{
			CachedSwatch swatch;

			// On a miss, the color is chosen before the new entry is stored, so it is checked only
			// against previously cached swatches.
			if (!names.TryGetValue(g, out swatch))
			{
				Color c = NextColor();
				var bmp = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

				using (var gp = Graphics.FromImage(bmp))
				{
					gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					using (var sb = new SolidBrush(c))
            {
              var gpath = SoldeVik.IxdaVan.UI.WinFormsControls.Drawer.CreateRoundedRectangles(1, 1, 14, 14, 3);
            gp.FillPath(sb, gpath);
					}
				}
							
				swatch = 
          new CachedSwatch {
            Bitmap = bmp,
            Color = c
          };
				names[g] = swatch;
			}

			return swatch.Bitmap;
		}

		/// <summary>
		/// programmatically generate colors
		/// </summary>
		/// <remarks>
		/// <para>
		/// Colors are generated through an IRandomColorRamp.
		/// </para>
		/// </remarks>
		public void InitializeRamp()
		{
			bool success;
      IRandomColorRamp ramp;

			DisposeBitmaps();

      ramp = new RandomColorRampClass();

      ramp.Size = 75;

      // If success is false, colorRamp keeps its previous value.
      ramp.CreateRamp(out success);

			if (success)
				colorRamp = ramp;
		}
		private Color NextColor()
		{
			List<Color> colors;
			colors = new List<Color>(names.Count);

			foreach (var bmp in names.Values)
				colors.Add(bmp.Color);
			// Sorting with the same comparer is required for BinarySearch to work.
			colors.Sort(comparer);

			while (true)
			{
				for (int i = 0; i < colorRamp.Size; i++)
				{
					IColor rampColor = colorRamp.get_Color(i);
					Color c;

					// The ramp's Transparency becomes the alpha channel, and FromOle converts the
					// OLE RGB value.
					c = Color.FromArgb(rampColor.Transparency, ColorTranslator.FromOle(rampColor.RGB));
					// A negative result means not found: if entries 0 to 2 are cached, entry 3 is
					// returned when it differs from them.
					if (colors.BinarySearch(c, comparer) < 0)
						return c;
				}

				// randomize
				DateTime now = DateTime.Now;
				// Reached only when every ramp color is already cached; Next(0, 255) excludes 255,
				// so each channel is 0 to 254.
				var oRandom = new Random((int)now.Ticks);
				return Color.FromArgb(oRandom.Next(0, 255), oRandom.Next(0, 255), oRandom.Next(0, 255));
			}
		}

		private void DisposeBitmaps()
		{
			// make sure to dispose bitmaps previously allocated
			try
			{
				foreach (var swatch in names.Values)
				{
					var bitmap = swatch.Bitmap;

						bitmap.Dispose();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Clears the cache even if disposing a bitmap throws.
				names.Clear();
			}
		}

		#region IDisposable Members

		protected bool IsDisposed
		{
			get { return _disposed; }
			private set { _disposed = value; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
				return;
			// The finalizer passes false, so bitmaps are disposed only through Dispose().
			if (disposing)
			{
				DisposeBitmaps();
				// dispose managed resources
				colorRamp = null;
			}
      
			IsDisposed = true;
		}

		#endregion
	}
}
