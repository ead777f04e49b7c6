/*
 * Hosts an expression editor whose state lives in an ExpressionEditorVM set as the DataContext,
 * and closes by cancelling or accepting that view model. The close command cancels the view model.
 * The OK button validates non-blank text and, on failure, shows an accented message dialog and
 * keeps the window open. Otherwise it accepts the expression and closes. DialogResult is only
 * assigned when ComponentDispatcher reports the thread is not modal.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.ExpressionEditor;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>
    /// Interaction logic for ExpressionEditorDialog.xaml
    /// </summary>
    public partial class ExpressionEditorDialog : MetroWindow {
        public ExpressionEditorDialog() {
            // Set before InitializeComponent so XAML bindings format with the user's culture
            // instead of WPF's default en-US language.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            this.InitializeComponent();
         }

        /// <summary>
        /// Null when DataContext is missing or of another type, so both handlers check for it.
        /// </summary>
        private ExpressionEditorVM ExpressionEditorViewModel {
            get { return DataContext as ExpressionEditorVM; }
        }

        private void CloseWindow_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The close command is always enabled, and marking it handled stops the routed event
            // from bubbling further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void CloseWindow_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            var vm = this.ExpressionEditorViewModel;
            // The view model is cancelled before the window closes.
            vm?.Cancel();
            if (!ComponentDispatcher.IsThreadModal) {
                this.DialogResult = false;
            }
        }

        private async void OKButton_Click(object sender, RoutedEventArgs e) {
            var vm = ExpressionEditorViewModel;
            if (vm != null) {
                bool? result = null;
                // Blank or whitespace-only text skips validation and is accepted; only non-blank
                // text that fails validation blocks closing.
                if (!string.IsNullOrWhiteSpace(vm.ExpressionText) && !vm.ValidateExpression()) {
                    await DialogManager.ShowMessageAsync(this, Resources.ExpressionEditor_ExpressionEditorTitle,
                                               Core.Properties.Resources.Expression_Error + "\n" + Resources.ExpressionEditor_Fix,
                                               MessageDialogStyle.Affirmative,
                                               new MetroDialogSettings
                                               {
                                                   ColorScheme = MetroDialogColorScheme.Accented,
                                                   AffirmativeButtonText = Resources.OK
                                               });
                    // Leaves the window open so the user can correct the expression.
                    return;
                } else {
                    vm.Accept();
                    result = true;
                }
                if (!ComponentDispatcher.IsThreadModal) {
                    this.DialogResult = result;
                }
                SystemCommands.CloseWindow(this);
            } else {
                if (!ComponentDispatcher.IsThreadModal) {
                    this.DialogResult = null;
                }
                SystemCommands.CloseWindow(this);
            }
        }
    }
}
