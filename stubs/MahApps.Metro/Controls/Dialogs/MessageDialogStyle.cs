// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.MessageDialogStyle: the buttons a message dialog shows.
namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative,
        AffirmativeAndNegativeAndSingleAuxiliary
    }
}
