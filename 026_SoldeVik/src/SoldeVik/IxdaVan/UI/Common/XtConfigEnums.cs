/*
 * Declares serializable enums for color scheme colors, color scheme brushes and UI scale types.
 * Explicit numbers keep each member's value fixed even if members are reordered.
 */
using System;

namespace SoldeVik.IxdaVan.UI.Common
{
    [Serializable]
    public enum ColorSchemeColor
    {
        AccentColor = 0
    }

    [Serializable]
    public enum ColorSchemeBrush
    {
        XtWindowBackgroundBrush = 0,

        XtWindowWorkAreaBackgroundBrush = 1,

        AccentColorBrush = 2,

        AccentColorBrush3 = 3,

        IdealAccentColorBrush = 4
    }

    [Serializable]
    public enum XtUIScaleType
    {
        Overall = 0,

        VerticalSpace = 1,

        Font = 2
    }
}
