using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Describes AutoCompleteBox drop down placement.
    /// </summary>
    [Serializable]
	public enum AutoCompleteDropDownPlacement
	{
        /// <summary>
        /// Standard.
        /// </summary>
        Control,

        /// <summary>
        /// AutoCompleteBox drop down is placed relatively to TextBox current caret position.
        /// </summary>
        Cursor
	}
}
