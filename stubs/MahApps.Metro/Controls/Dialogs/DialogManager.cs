// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.DialogManager: the dialogs shown inside a window. Each window keeps the dialogs
// shown in it, the last one current; a message dialog has no user here and closes at once with its only button, else with its default one.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        private static readonly ConditionalWeakTable<MetroWindow, List<BaseMetroDialog>> Shown = new ConditionalWeakTable<MetroWindow, List<BaseMetroDialog>>();

        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            var result = style == MessageDialogStyle.Affirmative ? MessageDialogResult.Affirmative : (settings ?? new MetroDialogSettings()).DefaultButtonFocus;
            return Task.FromResult(result);
        }

        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            Shown.GetOrCreateValue(window).Add(dialog);
            dialog.Shown();
            return Task.FromResult(true);
        }

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            Shown.GetOrCreateValue(window).Remove(dialog);
            return Task.FromResult(true);
        }

        public static Task<TDialog> GetCurrentDialogAsync<TDialog>(this MetroWindow window) where TDialog : BaseMetroDialog
        {
            return Task.FromResult(Shown.GetOrCreateValue(window).OfType<TDialog>().LastOrDefault());
        }
    }
}
