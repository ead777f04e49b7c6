/*
 * Maps each DisplayColor value to a fixed RGBA Color. The map is built once, when the class is
 * first used, and is read through ColorMap. Every entry is fully opaque except Transparent, whose
 * four channels are all zero.
 */
using System.Collections.Generic;
using SoldeVik.GPX;

namespace IxdaVan
{
    static class DisplayColorMap
    {
        /// <summary>
        /// Returns the shared dictionary itself, not a copy, so an entry that any caller adds or
        /// replaces is seen by every later reader.
        /// </summary>
        public static IDictionary<DisplayColor, Color> ColorMap
        {
            get { return _colormap; }
        }

        public static readonly string ConfigKey = StringLookup.Decrypt("", 60637);

        /// <summary>
        /// Arguments are red, green, blue, then alpha: for example, DarkRed (96, 0, 0, 255) gives R
        /// = 96, G = 0, B = 0 and full opacity. Looking up a DisplayColor that has no entry here
        /// through the indexer throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<DisplayColor, Color> _colormap = new Dictionary<DisplayColor, Color>()
        {
            {DisplayColor.Black,        Color.FromArgb(0, 0, 0, 255)},
            {DisplayColor.DarkRed,      Color.FromArgb(96, 0, 0, 255)},
            {DisplayColor.DarkGreen,    Color.FromArgb(0, 96, 0, 255)},
            {DisplayColor.DarkYellow,   Color.FromArgb(128, 128, 0, 255)},
            {DisplayColor.DarkBlue,     Color.FromArgb(0, 0, 96, 255)},
            {DisplayColor.DarkMagenta,  Color.FromArgb(96, 0, 96, 255)},
            {DisplayColor.DarkCyan,     Color.FromArgb(0, 128 ,128 ,255)},
            {DisplayColor.LightGray,    Color.FromArgb(192, 192, 192, 255)},
            {DisplayColor.DarkGray,     Color.FromArgb(96, 96, 96, 255)},
            {DisplayColor.Red,          Color.FromArgb(255, 0, 0, 255)},
            {DisplayColor.Green,        Color.FromArgb(0, 255, 0, 255)},
            {DisplayColor.Yellow,       Color.FromArgb(240, 240, 0, 255)},
            {DisplayColor.Blue,         Color.FromArgb(64, 64, 255, 255)},
            {DisplayColor.Magenta,      Color.FromArgb(254, 1, 254, 255)},
            {DisplayColor.Cyan,         Color.FromArgb(0, 255, 255, 255)},
            {DisplayColor.White,        Color.FromArgb(255, 255, 255, 255)},
            {DisplayColor.Transparent,  Color.FromArgb(0, 0, 0, 0)},
        };
    }
}
