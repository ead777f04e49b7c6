using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Tools.Geoprocessing;

namespace SoldeVik.IxdaVan.UI.Common
{
    /// <summary>
    /// Class that handles the view requests from the view models.
    /// </summary>
    public class WindowHandler
    {
        /// <summary>
        /// The window that should be displayed.
        /// </summary>
        protected Window _window;

        /// <summary>
        /// Creates a new instance of the <see cref="WindowHandler"/> class.
        /// </summary>
        /// <param name="window">The window which will displayed for this instance of <see cref="WindowHandler"/>.</param>
        public WindowHandler(Window window)
        {
            _window = window;
        }

        #region Navigation methods
        /// <summary>
        /// Requests that the current window be closed.
        /// </summary>
        /// <param name="sender">the thing asking that the window close.</param>
        /// <param name="dialogResult">whether the sender OK'd the window's business, or not</param>
        /// <remarks>If a window was shown as a dialog and is still in a modal state, its dialog result is set; otherwise it is closed.</remarks>
        public void RequestCloseWindow(object sender, bool? dialogResult)
        {
            if (_window == null)
            {
                return;
            }

            // A window shown with ShowDialog must end through DialogResult, which also closes it
            // and returns the value to the caller. A window that is not modal is closed directly,
            // because setting DialogResult on it would throw.
            if (ComponentDispatcher.IsThreadModal)
            {
                _window.DialogResult = dialogResult;
            }
            else
            {
                _window.Close();
            }
        }

        /// <summary>
        /// Requests that a open file dialog is shown.
        /// </summary>
        /// <param name="filter">file open filter</param>
        /// <param name="title">Title for the dialog</param>
        /// <returns>The selected path.</returns>
        public string RequestOpenFileDialog(string filter, string title)
        {
            if (_window == null)
            {
                // With no owner window, no picker is shown and an empty path is returned, the same
                // as a cancel.
                return String.Empty;
            }

            var ofd = new OpenFileDialog
                      {
                          AddExtension = true,
                          CheckPathExists = true,
                          Multiselect = false,
                          RestoreDirectory = true,
                          Filter = filter,
                          Title = title
                      };
            // Passing the owner window keeps the picker modal to it. A cancelled or closed picker
            // gives an empty string, never null.
            var result = ofd.ShowDialog(_window);

            return result == true
                ? ofd.FileName
                : String.Empty;
        }

        /// <summary>
        /// Shows a save file picker that asks before overwriting an existing file. It returns the
        /// chosen path, or an empty string if the user cancels.
        /// </summary>
        public string RequestSaveDialog(string filter, string fileName)
        {
            var fileResult = string.Empty;

            var sfd = new SaveFileDialog
                      {
                          FileName = fileName,
                          OverwritePrompt = true,
                          AddExtension = true,
                          Filter = filter,
                          RestoreDirectory = true
                      };

            // Unlike the open dialog, there is no null check on the window here, and a cancel also
            // gives an empty string.
            var result = sfd.ShowDialog(_window);
            if (result == true)
            {
                fileResult = sfd.FileName;
            }
            return fileResult;

        }

        /// <summary>
        /// Requests that a progress be shown.
        /// </summary>
        public async void RequestProgress(ProgressParameters progressParameters, Action<object> progressAction, object parameter, Func<object, string> successMessageFunc, Func<object, string> failedMessageFunc, Func<object, string> canceledMessageFunc)
        {
            // Start from Success. Failure or Cancel replace it only from the catch or finally
            // block below.
            progressParameters.Result = XtGpResult.Success;

            ((MetroWindow)_window).MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            //show the progress dialog
            var dialog = new XtProgressDialog((MetroWindow)_window)
                         {
                             Message = progressParameters.Message,
                             Title = progressParameters.Title,
                             IsCancelable = progressParameters.IsCancelable,
                             IsBackgroundable = progressParameters.IsBackgroundable
                         };

            // Wait for the dialog to be shown before creating the controller and cancel tracker,
            // so cancel requests always have a visible dialog to track.
            await DialogManager.ShowMetroDialogAsync((MetroWindow)_window, dialog);

            var controller = new XtProgressDialogController(dialog, () => DialogManager.HideMetroDialogAsync((MetroWindow)_window, dialog));
            controller.SetIndeterminate();

            #region mahapp cancel tracker configuration
            //Attach the cancel tracker to the singleton provider.
            XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker = new XtMahappCancelTracker(controller);
            #endregion

            #region Process the tool background thread with a Progress Dialog
            //process and report with an indeterminate progress bar
            var exceptionMessage = string.Empty;
            // The action runs on the calling thread, not in a background task, so the dialog only
            // updates if the action itself yields or reports progress.
            try
            {
                // Do our thing...        
                progressAction(parameter);
            }
            catch (Exception progressActionException)
            {
                progressParameters.Result = XtGpResult.Failure;
                exceptionMessage = progressActionException.Message;
            }
            finally
            {
                // Cancellation only changes a successful result. A failure that happens during a
                // cancel stays a Failure, so its exception message is still shown.
                if (XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker.IsCanceled)
                {
                    if (progressParameters.Result == XtGpResult.Success)
                    {
                        progressParameters.Result = XtGpResult.Cancel;
                    }
                }

                //Configure the no cancel tracker to the singleton provider
                XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker = null;
            }

            // The action may already have closed the dialog through the controller, so close it
            // only if it is still open.
            if (controller != null && controller.IsOpen)
            {
                await controller.CloseAsync();
            }
            #endregion

            //Configure messages based on the success, failure or cancel results
            var cancelMessage = canceledMessageFunc != null ? canceledMessageFunc(parameter) : string.Empty;

            var progressSuccessMessage = successMessageFunc != null ? successMessageFunc(parameter) : string.Empty;
            // The exception message is added on a new line. After a success it is empty, so only a
            // trailing newline is added, and that text is shown only for a Failure.
            var progressFailureMessage = failedMessageFunc != null ? failedMessageFunc(parameter) + Environment.NewLine + exceptionMessage : string.Empty;

            // Each outcome shows its message only when its function was given and returned text,
            // so an empty message means no dialog.
            if (progressParameters.Result == XtGpResult.Success)
            {
                if (!string.IsNullOrEmpty(progressSuccessMessage))
                {
                    RequestShowMessage(progressSuccessMessage, progressParameters.Title);
                }
            }
            else if (progressParameters.Result == XtGpResult.Failure)
            {
                if (!string.IsNullOrEmpty(progressFailureMessage))
                {
                    RequestShowMessage(progressFailureMessage, progressParameters.Title);
                }
            }
            else if (progressParameters.Result == XtGpResult.Cancel)
            {
                if (!string.IsNullOrEmpty(cancelMessage))
                {
                    RequestShowMessage(cancelMessage, progressParameters.Title);
                }
            }
        }

        /// <summary>
        /// Requests that a message with just a Ok button is shown. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        public async void RequestShowMessage(string messageText, string caption, Action<object> postSyncAction = null, object parameter = null)
        {
            // A MetroWindow gets the styled, awaited message. Any other window, including a null
            // one, gets a plain MessageBox with no caption.
            if (_window is MetroWindow)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)_window, caption, messageText, MessageDialogStyle.Affirmative,
                                                     new MetroDialogSettings() { ColorScheme = MetroDialogColorScheme.Accented, AnimateShow = true, AnimateHide = true });
            }
            else
            {
                //Otherwise display the standard DialogBox.
                MessageBox.Show(messageText);
            }

            // Because the method is async void, the caller can't await it. postSyncAction is the
            // way to run code only after the user has closed the message.
            if (postSyncAction != null)
            {
                postSyncAction(parameter);
            }
        }

        /// <summary>
        /// Requests that a message with just an affirmative and negative (YesNo) buttons is shown. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="yesAction">An action to invoke when the Affirmative/Yes button is clicked.</param>
        /// <param name="noAction">An action to invoke when the Negative/No button is clicked.</param>
        /// <param name="parameter">A parameter for the yesNo or noAction progress action.</param>
        /// <param name="affirmativeButtonText">Text for the Affirmative/Yes button.</param>
        /// <param name="negativeButtonText">Text for the Negative button.</param>
        public async void RequestMessage(string messageText, string caption, Action<object> yesAction, Action<object> noAction, object parameter, string affirmativeButtonText, string negativeButtonText)
        {
            // Save the focused controls before the dialog opens, because the modal message takes
            // keyboard focus and does not give it back when it closes.
            var controlsToSelectOnClose = WindowHandler.GetFocusedElements();

            var result = await DialogManager.ShowMessageAsync((MetroWindow)_window, caption, messageText, MessageDialogStyle.AffirmativeAndNegative,
                                                              new MetroDialogSettings
                                                              {
                                                                  AffirmativeButtonText = affirmativeButtonText,
                                                                  NegativeButtonText = negativeButtonText,
                                                                  ColorScheme = MetroDialogColorScheme.Accented
                                                              });
            // Every result except Affirmative, including a dialog that closed without a button,
            // runs noAction. Both actions must therefore be non-null.
            if (result == MessageDialogResult.Affirmative)
            {
                yesAction(parameter);
            }
            else
            {
                noAction(parameter);
            }

            //Set the focus back to a previously focused control
            WindowHandler.SetFocusOnControls(controlsToSelectOnClose);
        }

        /// <summary>
        /// Requests that a message with Yes, No and Cancel buttons is displayed. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="yesAction">An action to invoke when the Affirmative/Yes button is clicked.</param>
        /// <param name="noAction">An action to invoke when the Negative/No button is clicked.</param>
        /// <param name="cancelAction">An action to invoke when the Cancel button is clicked.</param>
        /// <param name="parameter">A parameter for the yes, no or cancel action.</param>
        /// <param name="affirmativeButtonText">Text for the Affirmative/Yes button.</param>
        /// <param name="negativeButtonText">Text for the Negative button.</param>
        /// <param name="cancelButtonText">Text for the Cancel button.</param>
        public async void RequestMessage(string messageText, string caption, Action<object> yesAction, Action<object> noAction, Action<object> cancelAction, object parameter, string affirmativeButtonText, string negativeButtonText, string cancelButtonText)
        {
            var focusedElementsToRefocusAfterClose = WindowHandler.GetFocusedElements();

            var cancellationHolder = _window as ICancellationHolder;
            var cancellationToken = new CancellationToken();
            if (cancellationHolder != null)
            {
                // Give the window a new token source for each message so the owner can cancel this
                // dialog. Without a holder, a default token that can never be canceled is used,
                // and the dialog can then only close through its buttons.
                cancellationHolder.Token = new CancellationTokenSource();
                cancellationToken = cancellationHolder.Token.Token;
            }
            var result = await DialogManager.ShowMessageAsync((MetroWindow)_window, caption, messageText, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary,
                                                              new MetroDialogSettings
                                                              {
                                                                  AffirmativeButtonText = affirmativeButtonText,
                                                                  NegativeButtonText = negativeButtonText,
                                                                  FirstAuxiliaryButtonText = cancelButtonText,
                                                                  DefaultButtonFocus = MessageDialogResult.Affirmative,
                                                                  CancellationToken = cancellationToken,
                                                                  ColorScheme = MetroDialogColorScheme.Accented
                                                              });
            if (result == MessageDialogResult.Affirmative)
            {
                yesAction(parameter);
            }
            else
            {
                if (result == MessageDialogResult.Negative)
                {
                    // A cancellation requested on the holder's token closes the dialog through its
                    // CancellationToken, and that close reports Negative. Treat it as Cancel and
                    // not No, so that closing the window from outside never runs the No action.
                    if (cancellationHolder != null
                        && cancellationHolder.Token.IsCancellationRequested)
                    {
                        cancelAction(parameter);
                    }
                    else
                    {
                        noAction(parameter);
                    }
                }
                else
                {
                    // Any result other than Affirmative or Negative, such as the auxiliary button,
                    // counts as Cancel.
                    cancelAction(parameter);
                }
            }

            //clean-up the cancel token
            if (cancellationHolder != null)
            {
                // Clear the token once the result is handled, so the window can't cancel a dialog
                // that is already gone and the next message starts with a fresh source.
                cancellationHolder.Token = null;
            }

            //Set the focus back to a previously focused control
            WindowHandler.SetFocusOnControls(focusedElementsToRefocusAfterClose);
        }

        /// <summary>
        /// Requests that a message with Yes, No and Cancel buttons is displayed. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="yesAction">An action to invoke when the YES button is clicked.</param>
        /// <param name="noAction">An action to invoke when the NO button is clicked.</param>
        /// <param name="cancelAction">An action to invoke when the CANCEL button is clicked.</param>
        /// <param name="parameter">A parameter for the yes, no or cancel action.</param>
        public void RequestYesNoCancelMessage(string messageText, string caption, Action<object> yesAction, Action<object> noAction, Action<object> cancelAction, object parameter)
        {
            // Uses the three-button dialog with localized Yes, No and Cancel labels.
            RequestMessage(messageText, caption, yesAction, noAction, cancelAction, parameter, Resources.Yes, Resources.No, Resources.Cancel);
        }

        /// <summary>
        /// Requests that a message with Yes and No buttons is displayed. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="yesAction">An action to invoke when the YES button is clicked.</param>
        /// <param name="noAction">An action to invoke when the NO button is clicked.</param>
        /// <param name="parameter">A parameter for the yes or no action.</param>
        public void RequestYesNoMessage(string messageText, string caption, Action<object> yesAction, Action<object> noAction, object parameter)
        {
            RequestMessage(messageText, caption, yesAction, noAction, parameter, Resources.Yes, Resources.No);
        }

        /// <summary>
        /// Requests that a message with OK and Cancel buttons is displayed. 
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="okAction">An action to invoke when the OK button is clicked.</param>
        /// <param name="cancelAction">An action to invoke when the CANCEL button is clicked.</param>
        /// <param name="parameter">A parameter for the yes or no action.</param>
        public void RequestOkCancelMessage(string messageText, string caption, Action<object> okAction, Action<object> cancelAction, object parameter)
        {
            // OK maps to the affirmative button and Cancel to the negative one, so closing the
            // dialog some other way runs cancelAction.
            RequestMessage(messageText, caption, okAction, cancelAction, parameter, Resources.OK, Resources.Cancel);
        }

        /// <summary>
        /// Requests that a message box with Yes and No buttons is shown asynchronously.
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <returns>A Task of <see cref="MessageDialogResult"/>.</returns>
        public Task<MessageDialogResult> RequestYesNoMessageTask(string messageText, string caption)
        {
            return ShowYesNoMessageAsync(messageText, caption, Resources.Yes, Resources.No);
        }
        #endregion

        /// <summary>
        /// Shows a message box with an affirmative and a negative button.
        /// </summary>
        /// <param name="messageText">The text part of the message.</param>
        /// <param name="caption">The caption of the message.</param>
        /// <param name="affirmativeButtonText">Text for the Affirmative button.</param>
        /// <param name="negativeButtonText">Text for the Negative button.</param>
        /// <returns>A Task of <see cref="MessageDialogResult"/>.</returns>
        private Task<MessageDialogResult> ShowYesNoMessageAsync(string messageText, string caption, string affirmativeButtonText, string negativeButtonText)
        {
            // Unlike RequestMessage, this returns the result task so the caller can await the
            // choice. Focus is not restored afterwards.
            return DialogManager.ShowMessageAsync((MetroWindow)_window, caption, messageText, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings
            {
                AffirmativeButtonText = affirmativeButtonText,
                NegativeButtonText = negativeButtonText,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                ColorScheme = MetroDialogColorScheme.Accented
            });
        }

        /// <summary>
        /// Return the child element elements of the keyboard focus to try to refocus if 
        /// the focus was cleared from a modal dialog.
        /// </summary>
        /// <returns></returns>
        private static List<IInputElement> GetFocusedElements()
        {
            // An empty list means nothing is refocused after the dialog closes.
            List<IInputElement> controlsToReset = new List<IInputElement>();

            if (Keyboard.FocusedElement is DependencyObject)
            {
                DependencyObject current = (DependencyObject)Keyboard.FocusedElement;

                // Walk up the visual tree from the focused element, gathering at most three
                // focusable ancestors, the element itself included. If the deepest one can't take
                // focus back later, a nearby container still can, and the walk stays short in deep
                // trees.
                while (controlsToReset.Count < 3
                    && current != null)
                {
                    if (current is IInputElement)
                    {
                        IInputElement currentAsIInputElement = current as IInputElement;

                        if (currentAsIInputElement.Focusable)
                        {
                            controlsToReset.Add(currentAsIInputElement);
                        }
                    }

                    current = VisualTreeHelper.GetParent(current);
                }
            }

            return controlsToReset;
        }

        /// <summary>
        /// Switches focus back to a shallow list of controls that had focus.
        /// </summary>
        /// <param name="elementsToFocusThatHaveLostFocus"></param>
        private static void SetFocusOnControls(List<IInputElement> elementsToFocusThatHaveLostFocus)
        {
            for (int index = 0;
                 index < elementsToFocusThatHaveLostFocus.Count;
                 index++)
            {
                var parent = elementsToFocusThatHaveLostFocus[index];

                if (parent != null)
                {
                    Keyboard.Focus(parent);
                    // Keyboard.Focus can be refused, for example when the element is now disabled
                    // or hidden, so check what actually got focus. Stop at the first element that
                    // keeps it, so a parent never takes focus away from the child that was focused
                    // before.
                    if (Keyboard.FocusedElement == parent)
                    {
                        break;
                    }
                }
            }
        }
    }
}
