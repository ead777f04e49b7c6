/*
 * Wraps MessageBox.Show in calls that show an error, warning or information notice with a single
 * OK button, plus a yes/no question that reports whether Yes was chosen.
 */
using System.Windows.Forms;

namespace IxdaVan
{
  internal static class MessageBoxHelper
  {
    internal static void Error(string mainText, string captionText)
    {
      // The result is discarded because OK is the only possible answer.
      int num = (int) MessageBox.Show(mainText, captionText, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
    }

    internal static void Warning(string mainText, string captionText)
    {
      int num = (int) MessageBox.Show(mainText, captionText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
    }

    internal static void Info(string mainText, string captionText)
    {
      int num = (int) MessageBox.Show(mainText, captionText, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    internal static bool ConfirmYesNo(string mainText, string captionText)
    {
      // Button2 makes No the default, so pressing Enter without moving focus returns false.
      return MessageBox.Show(mainText, captionText, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
    }
  }
}
