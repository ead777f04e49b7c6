/*
 * Builds a stdole font from a CIM text symbol. It uses the symbol's family name and height, and
 * derives a FontStyle from the lowercased style name plus the underline and strikethrough flags.
 */
using System;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using stdole;
using System.Drawing;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    internal static class SymbolFontExtensions
    {
        internal static IFontDisp ToFontDisp(this CIMTextSymbol symbol)
        {
            var fontName = symbol.FontFamilyName;
            var size = symbol.Height;
            var fontStyle = symbol.GetFontStyle();

            return FontUtilities.CreateFont(fontName, fontStyle, size);
        }

        /// <summary>
        /// Starts from the default FontStyle value, Regular. Underline and strikeout are only
        /// applied when the style name is non-empty, so a symbol with no style name always gets
        /// Regular.
        /// </summary>
        internal static FontStyle GetFontStyle(this CIMTextSymbol symbol)
        {
            var fontStyle = new FontStyle();

            var fontStyleName = symbol.FontStyleName?.ToLower();
            if (!string.IsNullOrEmpty(fontStyleName))
            {
                // Each lookup string is matched as a substring of the lowercased style name, and
                // each match adds its flag independently, so one name can add both flags.
                if (fontStyleName.Contains(StringLookup.Decrypt("", 63122)))
                    fontStyle |= FontStyle.Bold;
                if (fontStyleName.Contains(StringLookup.Decrypt("", 58585)))
                    fontStyle |= FontStyle.Italic;
                if (symbol.Underline)
                    fontStyle |= FontStyle.Underline;
                if(symbol.Strikethrough)
                    fontStyle |= FontStyle.Strikeout;
            }

            return fontStyle;
        }
     }
}
