/*
 * Flattens an ordered list of font character ranges into one contiguous index space: index 0 is
 * the first range's Low, and indexes run on through each range in turn. The constructor records
 * each range under its cumulative end count. GetIndex, GetGlyph and GetGlyphs walk those entries
 * to convert between indexes and characters, and GetGlyphs keeps its last result in a one-entry
 * cache.
 */
using System;
using System.Collections.Generic;

using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;

namespace ObriNo.UI.Controls
{
    public class GlyphList
    {
        private readonly int _count;
        public int Count
        {
            get
            {
                return _count;
            }
        }

        private readonly Cache _cache;
        private readonly IList<FontRange> _fontRages;
        /// <summary>
        /// Each key is the exclusive end index of its range. Example: ranges 32..126 and 160..255
        /// give keys 95 and 191. As long as each range adds at least one character the keys rise,
        /// so the sorted order matches the input order.
        /// </summary>
        private readonly SortedList<int, FontRange> _countToFontRange;

        public GlyphList(IList<FontRange> fontRages)
        {
            if (fontRages == null)
                throw new ArgumentNullException("fontRages");

            _cache = new Cache();
            _fontRages = fontRages;
            _count = 0;
            _countToFontRange = new SortedList<int, FontRange>();

            foreach (FontRange range in _fontRages)
            {
                _count += range.High - range.Low + 1;
                _countToFontRange.Add(_count, range);
            }
        }

        public int GetIndex(char symbol)
        {
            int fromIndex = 0;

            foreach (KeyValuePair<int, FontRange> item in _countToFontRange)
            {
                // Takes the first range whose High is at or above the symbol; for example, 165
                // falls past 126, so the index is 95 + (165 - 160) = 100.
                if (symbol <= item.Value.High)
                    return (fromIndex + (symbol - item.Value.Low));
                else
                    fromIndex = item.Key;
            }

            return -1;
        }

        public char GetGlyph(int index)
        {
            if (index >= _count)
                throw new IndexOutOfRangeException("index");

            int fromIndex = 0;

            foreach (KeyValuePair<int, FontRange> item in _countToFontRange)
            {
                if (index < item.Key)
                {
                    // For example, index 100 is not below 95 but is below 191, so it maps to 100 -
                    // 95 + 160 = 165.
                    return (char)(index - fromIndex + item.Value.Low);
                }
                else
                    fromIndex = item.Key;
            }

            return '\0';
        }

        public IList<char> GetGlyphs(int startIndex, int count)
        {
            if (_cache.IsCached(startIndex, count))
                return _cache.GetCachedData();

            _cache.SymbolsCache = null;
            _cache.Count = count;
            _cache.StartIndex = startIndex;

            int fromIndex = 0;
            List<char> retList = new List<char>();

            foreach (KeyValuePair<int, FontRange> item in _countToFontRange)
            {
                if (startIndex < item.Key)
                {
                    // Copies characters until count is met, moving on to the next range at the end
                    // of each one; if the ranges run out first, fewer than count characters come
                    // back.
                    while (count > 0)
                    {
                        retList.Add((char)(startIndex - fromIndex + item.Value.Low));

                        ++startIndex;
                        --count;

                        if (startIndex >= item.Key)
                            break;
                    }

                    if (count == 0)
                        break;
                }

                fromIndex = item.Key;
            }

            // The cache and its callers get separate lists, so changing a returned list cannot
            // alter later cached results.
            _cache.SymbolsCache = new List<char>(retList);

            return retList;
        }

        private class Cache
        {
            public int Count;
            public int StartIndex;
            public IList<char> SymbolsCache;

            public bool IsCached(int startIndex, int count)
            {
                return SymbolsCache != null && startIndex == StartIndex && count == Count;
            }

            public IList<char> GetCachedData()
            {
                return new List<char>(SymbolsCache);
            }
        }
    }
}
