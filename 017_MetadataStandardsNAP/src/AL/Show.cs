using System;
using System.ComponentModel;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// How a linked resource is to be presented
    /// </summary>
    [Serializable()]
    public enum Show
    {
        /// <summary>
        /// The @ prefix lets the keyword new serve as a member name; its value is still zero.
        /// </summary>
        [Description("New")]
        @new = 0,
        [Description("Replace")]
        replace = 1,
        [Description("Embed")]
        embed = 2,
        [Description("Other")]
        other = 3,
        [Description("None")]
        none = 4,
    }
}
