/*
 * Wraps the standard Windows Forms message box to give fixed-style error, warning, information and
 * yes/no dialogs, each with an OK or Yes/No button set and a matching icon.
 */
using System.Windows.Forms;

namespace AttributeTable
{
    internal static class MessageBoxes
    {
        internal static void ShowError(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        internal static void ShowWarning(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        internal static void ShowInfo(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// The default button is No, so pressing Enter declines; the method returns true only when
        /// Yes is chosen.
        /// </summary>
        internal static bool ConfirmYesNo(string msg, string caption)
        {
            return MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }
    }
}
