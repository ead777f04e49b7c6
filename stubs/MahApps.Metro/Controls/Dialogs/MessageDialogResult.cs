// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.MessageDialogResult: the button a message dialog was closed with.
namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Negative,
        Affirmative,
        FirstAuxiliary
    }
}
