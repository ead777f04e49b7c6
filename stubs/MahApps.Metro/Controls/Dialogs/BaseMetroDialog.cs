// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.BaseMetroDialog: the base of a dialog shown inside a window.
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public class BaseMetroDialog : ContentControl
    {
    }
}
