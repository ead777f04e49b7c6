/*
 * Lists KML image formats with plain, non-localized Description text.
 */
using System;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum KmlImgFormat
    {
        [Description("PNG")]
        Png,
        [Description("JPEG")]
        Jpeg
    }
}
