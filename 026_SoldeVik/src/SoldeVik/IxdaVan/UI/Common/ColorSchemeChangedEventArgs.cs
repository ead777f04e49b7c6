/*
 * Carries the previous and the new color scheme value for a scheme-change notification. Both are
 * set at construction and are read-only.
 */
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.Common
{
    public sealed class ColorSchemeChangedEventArgs
    {
        public ColorSchemeChangedEventArgs(ColorSchemeType oldColorScheme, ColorSchemeType newColorScheme)
        {
            OldColorScheme = oldColorScheme;
            NewColorScheme = newColorScheme;
        }

        public ColorSchemeType OldColorScheme { get; }
        public ColorSchemeType NewColorScheme { get; }
    }
}
