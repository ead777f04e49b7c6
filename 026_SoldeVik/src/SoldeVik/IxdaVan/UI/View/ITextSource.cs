using System;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// ITextSource encapsulates all operations required by the 
    /// <see cref="XtAutoCompleteBox"/> in order to work with text
    /// in its text box component.
    /// </summary>
    public interface ITextSource
    {
        /// <summary>
        /// Gets or sets the text currently in the text editing control.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the position within the edit area
        /// of the current selection's starting point.
        /// </summary>
        int SelectionStart { get; set; }

        /// <summary>
        /// Gets or sets the number of characters
        /// currently selected in the edit control.
        /// </summary>
        int SelectionLength { get; set; }

        /// <summary>
        /// This even is raised when text in text box changes but correpsonding TextChanged event 
        /// wasn't yet raised.
        /// </summary>
        event EventHandler<CancelEventArgs> PreviewTextChanged;

        /// <summary>
        /// This event is raised when text in text box changes but corresponding TextChanged event
        /// wasn't yet raised and the change was initiated by user interaction.
        /// </summary>
        event EventHandler<CancelEventArgs> PreviewTextChangedByUserInteraction;

        /// <summary>
        /// Whis event is raised after text in text box changed.
        /// </summary>
        event EventHandler TextChanged;

        /// <summary>
        /// Whis event is raised after text in text box was changed as a result of user interaction.
        /// </summary>
        event EventHandler<TextChangedByUserInteractionEventArgs> TextChangedByUserInteraction;

        /// <summary>
        /// Whis event is raised after the selection in text box changed.
        /// </summary>
        event EventHandler SelectionChanged;

        /// <summary>
        /// Clears text box.
        /// </summary>
        void Clear();
    }
}
