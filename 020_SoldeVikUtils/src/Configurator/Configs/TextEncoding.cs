/*
 * Serializable text encoding choice numbered 0 to 2, each with a localizable description;
 * WindowsAnsi is 0 and therefore the default.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum TextEncoding {
        [DescriptionLocalizable(typeof(Resource), "TextEncoding_WindowsAnsi")]
        WindowsAnsi = 0,
        [DescriptionLocalizable(typeof(Resource), "TextEncoding_UTF8")]
        UTF8 = 1,
        [DescriptionLocalizable(typeof(Resource), "TextEncoding_UTF16")]
        UTF16 = 2
    }
}
