/*
 * Serializable capitalization choices. Each carries a localizable display name looked up by key in
 * the shared UI resources.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Binary serialization stores the underlying number of 0 to 4, so renumbering would change
    /// what saved data means.
    /// </summary>
    [Serializable]
    public enum CapitalizationType
    {
        [DisplayNameLocalizable(typeof(SoldeVik.Common.UI.Resources), "CapitalizationType_None")]
        None = 0,

        [DisplayNameLocalizable(typeof(SoldeVik.Common.UI.Resources), "CapitalizationType_Upper")]
        Upper = 1,

        [DisplayNameLocalizable(typeof(SoldeVik.Common.UI.Resources), "CapitalizationType_Lower")]
        Lower = 2,

        [DisplayNameLocalizable(typeof(SoldeVik.Common.UI.Resources), "CapitalizationType_Word")]
        Word = 3,

        [DisplayNameLocalizable(typeof(SoldeVik.Common.UI.Resources), "CapitalizationType_String")]
        String = 4,
    }
}
