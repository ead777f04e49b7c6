// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.BaseMetroDialog: the base of a dialog shown inside a window, with its title and settings.
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public class BaseMetroDialog : ContentControl
    {
        protected BaseMetroDialog()
            : this(null, null)
        {
        }

        protected BaseMetroDialog(MetroWindow owningWindow, MetroDialogSettings settings)
        {
            OwningWindow = owningWindow;
            DialogSettings = settings ?? new MetroDialogSettings();
        }

        public MetroWindow OwningWindow { get; }

        public MetroDialogSettings DialogSettings { get; }

        public string Title { get; set; }

        // Called by DialogManager once the dialog is shown in its window.
        protected virtual void OnShown()
        {
        }

        internal void Shown() => OnShown();
    }
}
