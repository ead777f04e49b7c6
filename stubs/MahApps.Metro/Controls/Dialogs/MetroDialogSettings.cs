// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.MetroDialogSettings: a dialog's button texts, default button and look, kept as set.
using System.Threading;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";
        public string NegativeButtonText { get; set; } = "Cancel";
        public string FirstAuxiliaryButtonText { get; set; }
        public MessageDialogResult DefaultButtonFocus { get; set; } = MessageDialogResult.Negative;
        public MetroDialogColorScheme ColorScheme { get; set; }
        public bool AnimateShow { get; set; } = true;
        public bool AnimateHide { get; set; } = true;
        public double MaximumBodyHeight { get; set; } = double.NaN;
        public CancellationToken CancellationToken { get; set; }
    }
}
