/*
 * Declares delegate types for showing file dialogs, message boxes, progress dialogs and yes/no
 * prompts, so these operations can be handed around as values. The file dialog delegates return a
 * string. The prompt delegates take Action<object> callbacks plus a parameter object.
 * ShowYesNoMessageDialogTask instead returns a Task<MessageDialogResult> that can be awaited.
 */
using System;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.Common
{
    public delegate string OpenFileDialog(string filter, string title);

    public delegate string SaveFileDialog(string filter, string fileName);

    public delegate void ShowMessageBox(string message, string caption, Action<object> postSyncAction = null, object parameter = null);

    public delegate void ShowProgressDialog(ProgressParameters progressParameters, Action<object> progressAction, object parameter,
        Func<object, string> successMessageFunc, Func<object, string> failedMessageFunc, Func<object, string> canceledMessageFunc);

    public delegate void ShowYesNoCancelMessageDialog(string message, string caption, Action<object> yesAction, Action<object> noAction,
        Action<object> cancelAction, object parameter);

    public delegate void ShowYesNoMessageDialog(string message, string caption, Action<object> yesAction, Action<object> noAction, object parameter);

    public delegate Task<MessageDialogResult> ShowYesNoMessageDialogTask(string message, string caption);
}
