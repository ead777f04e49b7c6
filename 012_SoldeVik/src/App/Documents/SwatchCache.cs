/*
 * Builds and caches one 16x16 rounded color swatch per Guid. For each new Guid it takes the first
 * color of a 75-entry random ArcObjects color ramp that no cached swatch uses yet. GetSwatch reads
 * and fills the dictionary, and getRandomColor scans it to avoid repeated colors. InitializeRamp
 * runs from the constructor and may be called again; each call disposes and clears every cached
 * swatch before it builds a fresh ramp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ESRI.ArcGIS.Display;
using ObriNo.UI.Controls;

namespace App.Documents
{
    internal class SwatchCache : IDisposable
    {
        #region [Private/Protected Member Variables]

        /// <summary>
        /// Replaced only when CreateRamp reports success, so a failed InitializeRamp keeps whatever
        /// ramp was there before.
        /// </summary>
        IColorRamp mp_ColorRamp = null;

        private bool disposed_ = false;

        /// <summary>
        /// One comparer orders colors by their packed ARGB value, both when sorting and when
        /// binary-searching, so the two steps agree.
        /// </summary>
        ColorComparer mp_ColorComparer = new ColorComparer();

        /// <summary>
        /// Each entry owns its bitmap, which disposeCacheResource disposes when the cache is reset
        /// or disposed.
        /// </summary>
        Dictionary<Guid, SwatchEntry> mp_ColorInfoCache = new Dictionary<Guid, SwatchEntry>();

        #endregion

        public SwatchCache()
        {
            this.InitializeRamp();
        }

        ~SwatchCache()
        {
            Dispose(false);
        }

        #region [Functions]

        /// <summary>
        /// Returns the same Bitmap instance on every call for a given id; the cache keeps
        /// ownership, so a caller that disposes it breaks later calls.
        /// </summary>
        public Bitmap GetSwatch(Guid id)
        {
            SwatchEntry info;
            bool ret = this.mp_ColorInfoCache.TryGetValue(id, out info);

            if (!ret)
            {
                Color color = getRandomColor();

                // A new 32bpp premultiplied bitmap starts fully transparent, so only the filled
                // rounded shape is visible.
                Bitmap bmp = new Bitmap(16, 16, PixelFormat.Format32bppPArgb);
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    using (SolidBrush brush = new SolidBrush(color))
                    {
                        GraphicsPath path = Drawer.CreateRoundedRectangles(1, 1, 14, 14, 3);
                        graphics.FillPath(brush, path);
                    }
                }
                // Keeping the color beside the bitmap lets later getRandomColor calls skip it.
                info = new SwatchEntry() { Bitmap = bmp, Color = color };
                this.mp_ColorInfoCache[id] = info;
            }

            return info.Bitmap;
        }

        /// <summary>
        /// Every previously returned swatch is disposed here, and each id gets a new color on its
        /// next request.
        /// </summary>
        public void InitializeRamp()
        {
            disposeCacheResource();

            IRandomColorRamp randomColorImpl = new RandomColorRampClass();
            IRandomColorRamp rColorRampImpl = randomColorImpl;
            // Sets the ramp to 75 colors, so at most 75 swatches get distinct ramp colors before
            // the random fallback is used.
            rColorRampImpl.Size = 75;

            bool ok;
            randomColorImpl.CreateRamp(out ok);
            if (ok)
            {
                this.mp_ColorRamp = randomColorImpl;
            }
        }

        #endregion

        #region [Private/Protected Functions]

        /// <summary>
        /// Walks the ramp in order and returns the first color whose ARGB value is not cached.
        /// Example: with ramp colors A, B, C and A already used, B is returned. Once all are taken,
        /// it falls back to a random opaque color with each channel from 0 to 254, which may repeat
        /// a color already in use.
        /// </summary>
        private Color getRandomColor()
        {
            List<Color> checkColorList = new List<Color>(this.mp_ColorInfoCache.Count);

            foreach (SwatchEntry item in this.mp_ColorInfoCache.Values)
            {
                checkColorList.Add(item.Color);
            }

            // compList refers to the same list, so this sort readies checkColorList for the
            // BinarySearch below, which needs the same comparer.
            List<Color> compList = checkColorList;
            compList.Sort(mp_ColorComparer);

            for (int i = 0; i < this.mp_ColorRamp.Size; ++i)
            {
                IColor arcColor = this.mp_ColorRamp.get_Color(i);

                // Alpha comes from the ramp color's Transparency value and RGB from its OLE color.
                Color drawColor = Color.FromArgb(arcColor.Transparency, ColorTranslator.FromOle(arcColor.RGB));
                if (checkColorList.BinarySearch(drawColor, mp_ColorComparer) < 0)
                {
                    return drawColor;
                }
            }

            DateTime dt = DateTime.Now;
            Random r = new Random((int)dt.Ticks);
            return Color.FromArgb(r.Next(0, 255), r.Next(0, 255), r.Next(0, 255));
        }

        /// <summary>
        /// Errors while disposing bitmaps are swallowed, and the finally block still empties the
        /// dictionary even if a dispose fails partway.
        /// </summary>
        private void disposeCacheResource()
        {
            try
            {
                foreach (SwatchEntry item in this.mp_ColorInfoCache.Values)
                {
                    item.Bitmap.Dispose();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.mp_ColorInfoCache.Clear();
            }
        }

        protected bool IsDisposed
        {
            get
            {
                return this.disposed_;
            }
            private set
            {
                this.disposed_ = value;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Bitmaps and the ramp are released only on the Dispose path, not from the finalizer;
        /// calls after the first return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.disposeCacheResource();
                this.mp_ColorRamp = null;
            }

            this.IsDisposed = true;
        }

        #endregion

        #region Utilities

        protected class ColorComparer : IComparer<Color>
        {
            public int Compare(Color x, Color y)
            {
                return x.ToArgb().CompareTo(y.ToArgb());
            }
        }

        /// <summary>
        /// Pairs a swatch bitmap with the color it was drawn in.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{Color}")]
        protected class SwatchEntry
        {
            private Bitmap bitmap_;
            private Color color_;

            public Bitmap Bitmap
            {
                get
                {
                    return this.bitmap_;
                }

                set
                {
                    this.bitmap_ = value;
                }
            }

            public Color Color
            {
                get
                {
                    return this.color_;
                }

                set
                {
                    this.color_ = value;
                }
            }
        }
        #endregion
    }
}
