/*
 * The numbers equal those of the same-named WinForms MessageBoxButtons and MessageBoxIcon members,
 * so casting between them keeps the meaning.
 */
namespace SoldeVik.MultipleLayouts.Utils
{
    internal enum MessageBoxCheckButtons
    {
        OK = 0,
        OKCancel = 1,
        YesNo = 4,
    }

    internal enum MessageBoxCheckIcon
    {
        Hand = 16,
        Question = 32,
        Exclamation = 48,
        Information = 64,
    }
}
