using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Options for configuring the behavior of AutoCompleteBox.
    /// </summary>
    [Serializable]
    public enum AutoCompleteMode
    {
        /// <summary>
        /// Default AutoCompleteBox behavior.
        /// </summary>
        Suggest,

        /// <summary>
        /// Text is appended automatically.
        /// </summary>
        Append,

        /// <summary>
        /// AutoCompleteBox drop down is shown automatically together with text auto appending.
        /// </summary>
        SuggestAppend
    }
}
