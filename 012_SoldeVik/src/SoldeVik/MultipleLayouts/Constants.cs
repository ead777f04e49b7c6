using System.Runtime.InteropServices;

namespace SoldeVik.MultipleLayouts
{
    /// <summary>
    /// Specifies whether the page orientation is portrait or landscape
    /// </summary>
    public enum Orientation : short
    {
        /// <summary>
        /// There is no zero member, so default(Orientation) is 0 and equals neither Portrait nor
        /// Landscape. The values are stored as short.
        /// </summary>
        Portrait = 1,
        Landscape = 2,
    }
}

namespace SoldeVik.MultipleLayouts.Utils
{
    /// <summary>
    /// Check box buttons for MessageBoxCheck dialog
    /// </summary>
    public enum MessageBoxCheckButtons
    {
        // Summary:
        //     The message box displays an OK button.
        OK = 0,
        // Summary:
        //     The message box displays OK and Cancel buttons.
        OKCancel = 1,
        /// <summary>
        /// OK 0, OKCancel 1 and YesNo 4 match System.Windows.Forms.MessageBoxButtons, so a direct
        /// cast gives the same button set. Values 2 and 3 are not defined here.
        /// </summary>
        YesNo = 4,
    }

    /// <summary>
    /// Check box icons for MessageBoxCheck dialog
    /// </summary>
    public enum MessageBoxCheckIcon
    {
        // Summary:
        //     The message box contains a symbol consisting of a lower-case letter i in
        //     a circle.
        Information = 64,
        // Summary:
        //     The message box contains a symbol consisting of white X in a circle with
        //     a red background.
        Hand = 16,
        // Summary:
        //     The message box contains a symbol consisting of a question mark in a circle.
        //     The question-mark message icon is no longer recommended because it does
        //     not clearly represent a specific type of message and because the phrasing
        //     of a message as a question could apply to any message type. In addition,
        //     users can confuse the message symbol question mark with Help information.
        //     Therefore, do not use this question mark message symbol in your message
        //     boxes. The system continues to support its inclusion only for backward compatibility.
        Question = 32,
        // Summary:
        //     The message box contains a symbol consisting of an exclamation point in
        //     a triangle with a yellow background.
        Exclamation = 48,
    }
}
