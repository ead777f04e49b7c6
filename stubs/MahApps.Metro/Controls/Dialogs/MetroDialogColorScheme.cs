// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme: the colours a dialog is drawn in.
namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public enum MetroDialogColorScheme
    {
        Theme,
        Accented
    }
}
