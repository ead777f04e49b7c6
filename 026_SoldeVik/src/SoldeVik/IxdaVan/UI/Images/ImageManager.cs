/*
 * Loads bitmaps by key from the ToolImages resources and keeps two caches: one holds the bitmaps
 * as loaded, the other holds recolored copies. GetBitmap returns a recolored copy if one exists
 * and otherwise the loaded bitmap, reading each resource once. Recoloring finds a bitmap's main
 * color through BitmapUtilities and swaps it for a given color. Because it works from the loaded
 * bitmap, successive recolors do not stack.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.UI.Properties;
using System;

namespace SoldeVik.IxdaVan.UI.Images
{
    /// <summary>
    /// A class that helps loading and managing the images that are used by the add-in.
    /// </summary>
    public static class ImageManager
    {
        /// <summary>
        /// Recolored bitmaps, keyed by bare resource name. ClearCache empties only this cache.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _dictionaryImageCache = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Bitmaps as loaded from resources. They survive ClearCache, so recoloring can restart
        /// from them. A key with no resource is stored here as null.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _dictionaryWorkingCache = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Clears the <see cref="ImageManager"/>'s cache.
        /// </summary>
        public static void ClearCache()
        {
            _dictionaryImageCache.Clear();
        }

        /// <summary>
        /// Replaces the main color with the specified color in all the cached images.
        /// </summary>
        /// <param name="color">The new color.</param>
        private static void ReplaceForeColor(Color color)
        {
            // The keys are copied first because clearing empties the collection being read.
            string[] keyArray = _dictionaryImageCache.Keys.ToArray();
            // Once this cache is cleared, each ReplaceImageMainColor call misses it and rebuilds
            // the entry from the loaded bitmap.
            ClearCache();
            for (int i = 0; i < keyArray.Length; i++)
            {
                ReplaceImageMainColor(keyArray[i], color);
            }
        }

        /// <summary>
        /// Gets the <see cref="Bitmap"/> for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public static Bitmap GetBitmap(string key)
        {
            Bitmap _dictionaryCacheBitmap = null;
            if (!string.IsNullOrEmpty(key))
            {
                key = key.Replace("pack://application:,,,/SoldeVik.IxdaVan.UI;component/Images/", "");
                if (!_dictionaryImageCache.TryGetValue(key, out _dictionaryCacheBitmap))
                {
                    // A stored null counts as a hit here, so a missing resource is looked up only
                    // once.
                    if (!_dictionaryWorkingCache.TryGetValue(key, out _dictionaryCacheBitmap))
                    {
                        _dictionaryCacheBitmap = (ToolImages.ResourceManager.GetObject(key) as System.Drawing.Bitmap);
                        _dictionaryWorkingCache[key] = _dictionaryCacheBitmap;
                    }
                }
            }
            // This is null for a null or empty key and for a key with no resource.
            return _dictionaryCacheBitmap;
        }

        private static Bitmap ReplaceImageMainColor(string key, Color highlightColor)
        {
            Bitmap result;
            if (string.IsNullOrEmpty(key))
            {
                result = null;
            }
            else
            {
                key = key.Replace("pack://application:,,,/SoldeVik.IxdaVan.UI;component/Images/", "");
                Bitmap cachedBitmap;
                // A key that is already recolored is returned as it is, without applying the new
                // color.
                if (!_dictionaryImageCache.TryGetValue(key, out cachedBitmap))
                {
                    if (!_dictionaryWorkingCache.TryGetValue(key, out cachedBitmap))
                    {
                        cachedBitmap = (ToolImages.ResourceManager.GetObject(key) as Bitmap);
                        _dictionaryWorkingCache[key] = cachedBitmap;
                    }
                    // A missing resource leaves the recolored cache untouched.
                    if (cachedBitmap == null)
                    {
                        result = null;
                        return result;
                    }
                    Color mainColor = BitmapUtilities.GetMainColor(cachedBitmap);
                    Bitmap replacedBitmap = BitmapUtilities.ReplaceColor2(cachedBitmap, mainColor, highlightColor);
                    _dictionaryImageCache[key] = replacedBitmap;
                    cachedBitmap = replacedBitmap;
                }
                result = cachedBitmap;
            }
            return result;
        }
    }
}
