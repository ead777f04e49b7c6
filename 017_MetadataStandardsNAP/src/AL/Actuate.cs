using System;
using System.ComponentModel;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// When a linked resource is to be retrieved
    /// </summary>
    [Serializable()]
    public enum Actuate
    {
        /// <summary>
        /// Explicit numbers fix each stored value, so reordering members keeps saved data meaning
        /// the same.
        /// </summary>
        [Description("On load")]
        onLoad = 0,
        [Description("On request")]
        onRequest = 1,
        [Description("Other")]
        other = 2,
        [Description("None")]
        none = 3,
    }
}
