/*
 * Code-behind for a window that edits a list of field definitions bound to a
 * SchemaDefinitionViewModel set as DataContext. Add, copy, cut, paste and delete arrive as routed
 * commands; each handler passes the command parameter, or the list box selection when there is
 * none, to the view model, and then reselects the affected rows through deferred dispatcher calls.
 * The internal static helpers show the import, load and save dialogs for any owner window, log
 * failures and report them in a message dialog. Closing is guarded: when the view model reports an
 * error the user is asked, and a confirmed close re-enters through the _forceClosing flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.ViewModel.ExpressionEditor;
using SoldeVik.IxdaVan.UI.ViewModel.ModifyTable;
using Expression = SoldeVik.IxdaVan.Tools.ModifyTable.Expression;
using Resources = SoldeVik.IxdaVan.UI.Properties.Resources;
using ToolsResources = SoldeVik.IxdaVan.Tools.Properties.Resources;

#nullable enable

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>Interaction logic for SchemaDefinitionWindow.xaml
    /// </summary>
    public partial class SchemaDefinitionWindow {

        /// <summary>
        /// Settings shared by every error message dialog shown here, for both this window and other
        /// MetroWindow owners.
        /// </summary>
        private static readonly MetroDialogSettings _dialogSettings = new MetroDialogSettings {
            ColorScheme = MetroDialogColorScheme.Accented,
            AffirmativeButtonText = Resources.OK
        };


        /// <summary>
        /// The same filter is used by the load and save file dialogs, so both offer the same file
        /// types.
        /// </summary>
        private static readonly string SchemaFileFilter = ToolsResources.ResourceText29 + global::IxdaVan.StringLookup.Decrypt("", 61886);


        /// <summary>
        /// Set only by CloseWindow; when true, the next OnClosing skips the dialog and error
        /// checks.
        /// </summary>
        private bool _forceClosing;


        public SchemaDefinitionWindow() {
            // WPF bindings format with en-US unless Language is set, so this must run before
            // InitializeComponent for bindings to use the user's culture.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();
        }


        /// <summary>
        /// A DataContext of another type throws InvalidCastException here, while a null DataContext
        /// yields null.
        /// </summary>
        private SchemaDefinitionViewModel ViewModel => (SchemaDefinitionViewModel)DataContext;


        protected override async void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            // Checks run only when nothing earlier cancelled the close and the close was not
            // forced.
            if (e.Cancel == false && _forceClosing == false) {
                var dlg = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);
                // A close request while a Metro dialog is open is refused.
                if (dlg?.IsVisible == true) {
                    e.Cancel = true;
                } else {
                    var vm = ViewModel;
                    // A non-blank Error means some field definition is invalid, so the close is
                    // held back and the user is asked whether to close anyway.
                    if (vm != null && string.IsNullOrWhiteSpace(vm.Error) == false) {
                        e.Cancel = true;

                        var result = await DialogManager.ShowMessageAsync(this, ModifyTableResources.XtFieldDefinitionWindow_Title,
                            ModifyTableResources.XtFieldDefinitionWindow_ErrorsFound, MessageDialogStyle.AffirmativeAndNegative,
                            new MetroDialogSettings {
                                ColorScheme = MetroDialogColorScheme.Accented,
                                DefaultButtonFocus = MessageDialogResult.Affirmative,
                                AffirmativeButtonText = Resources.Yes,
                                NegativeButtonText = Resources.No
                            });

                        if (result == MessageDialogResult.Affirmative) {
                            // CloseWindow(true) calls SystemCommands.CloseWindow again, which
                            // re-enters OnClosing with _forceClosing set so the checks are
                            // skipped.
                            e.Cancel = false;
                            CloseWindow(true);
                        }
                    }
                }
            }
        }


        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }


        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            CloseWindow();
        }


        private void OkButton_Click(object sender, RoutedEventArgs e) {
            e.Handled = true;
            CloseWindow();
        }


        private void CloseWindow(bool force = false) {
            // The default argument resets the flag, so a forced close does not carry over into
            // later ordinary closes.
            _forceClosing = force;
            SystemCommands.CloseWindow(this);
        }


        private async void ImportFieldsButton_Click(object sender, RoutedEventArgs e) {
            var vm = ViewModel;
            // ConfigureAwait(true) resumes on the UI thread, which the list box access in
            // SelectItemsAndScrollIntoView requires. A null result (cancel or failure) is ignored
            // there.
            var fields = await ShowImportFieldsDialog(this, vm).ConfigureAwait(true);
            SelectItemsAndScrollIntoView(fields);
        }


        private void SaveFieldSchemaButton_Click(object sender, RoutedEventArgs e) {
            var vm = ViewModel;
            ShowSaveSchemaDialog(this, vm);
        }


        private async void LoadFieldSchemaButton_Click(object sender, RoutedEventArgs e) {
            var vm = ViewModel;
            var success = await ShowLoadSchemaDialog(this, vm).ConfigureAwait(true);
            // Nothing is selected after a cancelled or failed load, or when the loaded schema is
            // empty.
            if (success == false || FieldDefinitionListBox.HasItems == false)
                return;

            FieldDefinitionListBox.SelectAll();

            var firstItem = FieldDefinitionListBox.Items[0];
            FieldDefinitionListBox.ScrollIntoView(firstItem);

            // The container may not exist yet if the list has not been laid out, in which case
            // focus is left unchanged.
            if (FieldDefinitionListBox.ItemContainerGenerator.ContainerFromItem(firstItem) is UIElement ui && ui.Focusable) {
                ui.Focus();
            }
        }


        /// <summary>
        /// Returns the fields appended to vm, or null when the wizard is cancelled or any step
        /// throws. Errors are shown in a Metro dialog when the owner is a MetroWindow and in a
        /// standard MessageBox otherwise.
        /// </summary>
        internal static async Task<IReadOnlyList<XtFieldDescriptorVM>?> ShowImportFieldsDialog(Window owner, SchemaDefinitionViewModel vm) {
            XtSimpleWizardWindow? window = null;
            try {
                var tool = new XtImportFieldsTool(vm.Tool.Name);
                // The import view model is disposed at the end of the try block, after its
                // selected fields have been copied out.
                using var viewModel = new XtImportFieldsVM(tool, vm.ToolViewModel.Document) {
                    Title = tool.DisplayName + " - " + vm.OwnerTitle,
                };

                // ExecuteTool is false, so the wizard only collects the selection and the fields
                // are appended by this method below.
                window = new XtSimpleWizardWindow {
                    DataContext = viewModel,
                    Owner = owner,
                    MinHeight = 400,
                    Height = 400,
                    ExecuteTool = false,
                };

                global::IxdaVan.StatisticsRegistry.StartTracking(tool.Name, StatisticsPropertyType.OpenTime);

                // Passing the owner's window handle parents the dialog to the owner even when its
                // native window has not been created yet.
                var result = GuiSettingsManager.ShowDialog(tool.Name, window, new WindowInteropHelper(owner).EnsureHandle());

                if (result != true) return null;

                // ToArray takes a snapshot of the selection before the view model is disposed.
                var selectedFields = viewModel.SelectedFields.ToArray();
                var res = vm.AppendFields(selectedFields, true, false);
                return res;
            } catch (Exception ex) {
                Logger.Error(ex, "Failed to show import fields dialog");
                var errorMessage = Resources.XtFieldDefinitionControl_ImportFields_Error + Environment.NewLine + ex.Message;

                if (string.IsNullOrWhiteSpace(errorMessage) == false) {
                    // The value in okButton is passed as the dialog title argument.
                    var okButton = Resources.XtWizard_GeneralError_Title;
                    if (owner is MetroWindow mw) {
                        await DialogManager.ShowMessageAsync(mw, okButton, errorMessage, MessageDialogStyle.Affirmative, _dialogSettings);
                    } else {
                        MessageBox.Show(owner, errorMessage, okButton, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Returns true only when a file was chosen and its fields replaced the current list.
        /// Cancelling returns false without any message.
        /// </summary>
        internal static async Task<bool> ShowLoadSchemaDialog(Window owner, SchemaDefinitionViewModel vm) {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog {
                Title = Resources.XtFieldDefinitionControl_LoadSchema_Caption,
                Filter = SchemaFileFilter,
                AddExtension = true,
                CheckPathExists = true,
                Multiselect = false,
                RestoreDirectory = true
            };

            var result = openFileDialog.ShowDialog(owner);
            if (result != true)
                return false;

            string? errorMessage = null;
            try {
                var fileName = openFileDialog.FileName;

                // The file is read before Clear, so a load that throws leaves the existing fields
                // untouched.
                var fields = vm.LoadFromFile(fileName);

                vm.Clear();
                vm.AppendFields(fields, true, true);
                return true;
            } catch (Exception ex) {
                Logger.Error(ex, "Failed to load schema");
                errorMessage = ToolsResources.LocalizedText3211 + Environment.NewLine + ex.Message;
            }

            if (string.IsNullOrWhiteSpace(errorMessage) == false) {
                var okButton = Resources.XtWizard_GeneralError_Title;
                if (owner is MetroWindow mw) {
                    await DialogManager.ShowMessageAsync(mw, okButton, errorMessage, MessageDialogStyle.Affirmative, _dialogSettings);
                } else {
                    MessageBox.Show(owner, errorMessage, okButton, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return false;
        }


        /// <summary>
        /// Writes every field of the underlying collection to the chosen file; cancelling the save
        /// dialog does nothing.
        /// </summary>
        internal static void ShowSaveSchemaDialog(Window owner, SchemaDefinitionViewModel vm) {
            string? errorMessage = null;
            try {
                var sfd = new Microsoft.Win32.SaveFileDialog {
                    Title = Resources.XtFieldDefinitionControl_SaveSchema_Caption,
                    FileName = "Schema.xml",
                    Filter = SchemaFileFilter,
                    RestoreDirectory = true,
                    OverwritePrompt = true,
                    AddExtension = true,
                };

                var result = sfd.ShowDialog(owner);
                if (result != true)
                    return;

                var fileName = sfd.FileName;
                // SourceCollection is the collection beneath the view, so fields are saved in that
                // collection's order, whatever sorting or filtering the view applies. Select is
                // lazy, so CreateField runs only when the sequence is enumerated.
                var fields = vm.Fields.SourceCollection.Cast<XtFieldDescriptorVM>().Select(x => x.CreateField());
                vm.SaveToFile(fileName, fields);
            } catch (Exception ex) {
                Logger.Error(ex, "Failed to save schema");
                errorMessage = Resources.XtFieldDefinitionControl_SaveSchema_Error + Environment.NewLine + ex.Message;
            }

            if (string.IsNullOrWhiteSpace(errorMessage) == false) {
                var okButton = Resources.XtWizard_GeneralError_Title;
                if (owner is MetroWindow mw) {
                    // This method is synchronous, so the message task is not awaited and the
                    // method returns while the dialog is still open.
                    DialogManager.ShowMessageAsync(mw, okButton, errorMessage, MessageDialogStyle.Affirmative, _dialogSettings);
                } else {
                    MessageBox.Show(owner, errorMessage, okButton, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }


        private void AddNew_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            e.CanExecute = ViewModel.CanAddNewField();
        }


        private void AddNew_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            var vm = ViewModel;

            // The command parameter, if any, takes precedence over the current selection as the
            // template source.
            var itemTemplate = vm.GetFieldTemplate((e.Parameter ?? FieldDefinitionListBox.SelectedItems));
            var newField = vm.AddNewField(itemTemplate);

            // A null result means no field was added, and the selection stays as it was.
            if (newField != null) {
                SelectItemsAndScrollIntoView(new[] { newField });
            }
        }


        private void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            // The same parameter-or-selection fallback is used by Copy_Executed, so CanExecute and
            // Executed judge the same items.
            e.CanExecute = ViewModel.CanCopy(e.Parameter ?? FieldDefinitionListBox.SelectedItems);
        }


        private void Copy_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            var vm = ViewModel;
            vm.Copy(e.Parameter ?? FieldDefinitionListBox.SelectedItems);
        }

#nullable enable


        private void Cut_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            e.CanExecute = ViewModel.CanCut(e.Parameter ?? FieldDefinitionListBox.SelectedItems);
        }


        private void Cut_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;

            var vm = ViewModel;

            // The anchor is the parameter when it is a single field, else the first field of a
            // parameter collection, else the first selected field. Its index is read before the
            // cut, because afterwards it is no longer in the list.
            var field = e.Parameter as XtFieldDescriptorVM
                        ?? (e.Parameter as IEnumerable)?.OfType<XtFieldDescriptorVM>().FirstOrDefault()
                        ?? FieldDefinitionListBox.SelectedItems.OfType<XtFieldDescriptorVM>().FirstOrDefault();
            int index = field != null ? FieldDefinitionListBox.Items.IndexOf(field) : -1;
            int countBefore = FieldDefinitionListBox.Items.Count;

            vm.Cut(e.Parameter ?? FieldDefinitionListBox.SelectedItems);

            int countAfter = FieldDefinitionListBox.Items.Count;

            // If no rows were removed, the selection is left alone.
            if (countBefore <= countAfter)
                return;

            int idx = -1;

            // The row that moves into the removed slot gets the selection, or the new last row if
            // the anchor was at the end. Example: 5 rows, anchor at index 4, 4 rows after the cut,
            // so idx is 3. With anchor index 1 it stays 1. An empty list leaves idx at -1.
            if (index >= 0) {
                if (countAfter > index) {
                    idx = index;
                } else if (countAfter > 0) {
                    idx = countAfter - 1;
                }
            }

            SelectItemAndScrollIntoView(idx);
        }


        private void Paste_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            // Unlike Paste_Executed, this check gets only the command parameter, not the selection
            // fallback.
            e.CanExecute = ViewModel.CanPaste(e.Parameter);
        }


        private void Paste_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            // The view model returns the pasted fields, which are then selected and scrolled into
            // view.
            var fields = ViewModel.Paste(e.Parameter ?? FieldDefinitionListBox.SelectedItems);
            SelectItemsAndScrollIntoView(fields);
        }


        private void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.Handled = true;
            e.CanExecute = ViewModel.CanDelete(e.Parameter ?? FieldDefinitionListBox.SelectedItems);
        }


        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;

            var vm = ViewModel;

            var field = e.Parameter as XtFieldDescriptorVM
                        ?? (e.Parameter as IEnumerable)?.OfType<XtFieldDescriptorVM>().FirstOrDefault()
                        ?? FieldDefinitionListBox.SelectedItems.OfType<XtFieldDescriptorVM>().FirstOrDefault();
            // Same anchor logic as in Cut_Executed: the index is taken before deletion so a
            // neighbouring row can be selected afterwards.
            int index = field != null ? FieldDefinitionListBox.Items.IndexOf(field) : -1;
            int countBefore = FieldDefinitionListBox.Items.Count;

            vm.Delete(e.Parameter ?? FieldDefinitionListBox.SelectedItems);

            int countAfter = FieldDefinitionListBox.Items.Count;

            if (countBefore <= countAfter)
                return;

            int idx = -1;

            // Example: 3 rows, deleting index 2 leaves 2 rows, so idx becomes 1. Deleting the only
            // row leaves idx at -1 and nothing is selected.
            if (index >= 0) {
                if (countAfter > index) {
                    idx = index;
                } else if (countAfter > 0) {
                    idx = countAfter - 1;
                }
            }

            SelectItemAndScrollIntoView(idx);
        }


        private async void EditExpressionButton_Click(object sender, RoutedEventArgs e) {
            string? errorMessage = null;
            try {
                var vm = ViewModel;
                if (vm is null)
                    return;

                // The button sits inside a row template, so the field being edited is found as the
                // DataContext of the enclosing ListBoxItem.
                var item = TreeHelper.TryFindParent<ListBoxItem>((DependencyObject)sender);
                if (item?.DataContext is not XtFieldDescriptorVM fieldVm)
                    return;

                var dialog = new ExpressionEditorDialog();
                var exprEditorVm = new ExpressionEditorVM(vm.Tool, vm.ToolViewModel, vm.SourceFields, fieldVm.Name, fieldVm.Type);

                var expression = fieldVm.Expression;
                // An existing expression fills the editor; otherwise the editor opens with its own
                // defaults.
                if (expression != null) {
                    exprEditorVm.ExpressionText = expression.Text;
                    exprEditorVm.CodeBlockText = expression.CodeBlock;
                    exprEditorVm.ScriptTypeVM.Value = expression.ScriptType;
                }

                dialog.DataContext = exprEditorVm;
                var result = GuiSettingsManager.ShowDialog(vm.Tool.Name + " - " + vm.OwnerTitle, dialog, new WindowInteropHelper(this).EnsureHandle());
                if (result == true) {
                    var text = exprEditorVm.ExpressionText;

                    // A blank expression text removes the expression instead of storing an empty
                    // one.
                    fieldVm.Expression = string.IsNullOrWhiteSpace(text) ? null : new Expression {
                        Text = text,
                        CodeBlock = exprEditorVm.CodeBlockText,
                        ScriptType = exprEditorVm.ScriptTypeVM.Value
                    };
                }

                return;
            } catch (Exception ex) {
                Logger.Error(ex, "Failed to edit expression");
                errorMessage = Resources.XtFieldDefinitionControl_EditExpression_Error + Environment.NewLine + ex.Message;
            }

            if (string.IsNullOrWhiteSpace(errorMessage) == false) {
                // Unlike the static helpers, this always uses a Metro dialog because this window
                // is the owner.
                await DialogManager.ShowMessageAsync(this, Resources.XtWizard_GeneralError_Title, errorMessage, MessageDialogStyle.Affirmative, _dialogSettings);
            }
        }


        /// <summary>
        /// A negative index means there is nothing to select, as produced by Cut_Executed and
        /// Delete_Executed.
        /// </summary>
        private void SelectItemAndScrollIntoView(int index) {
            if (index < 0)
                return;

            // Deferring at Input priority lets data binding and rendering, which have higher
            // priority, finish first, so the list reflects the removal and row containers are more
            // likely to exist.
            FieldDefinitionListBox.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action<ListBox, int>((listBox, itemIndex) => {
                // The list may have been emptied before the deferred call runs.
                if (listBox.HasItems == false)
                    return;

                var item = listBox.Items.GetItemAt(itemIndex);
                listBox.SelectedItems.Clear();
                // The row is scrolled into view before its container is looked up, so the
                // container can be generated for focusing.
                listBox.ScrollIntoView(item);
                listBox.SelectedItems.Add(item);

                if (listBox.ItemContainerGenerator.ContainerFromIndex(itemIndex) is UIElement ui && ui.Focusable) {
                    ui.Focus();
                }
            }), FieldDefinitionListBox, index);
        }


        /// <summary>
        /// Selects those of the given fields that are still in the list, scrolls to the first one
        /// found and focuses the first row whose container can take focus.
        /// </summary>
        private void SelectItemsAndScrollIntoView(IReadOnlyCollection<XtFieldDescriptorVM>? fields) {
            if (fields is null || fields.Count == 0)
                return;

            FieldDefinitionListBox.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action<ListBox, IEnumerable>((listBox, items) => {
                if (listBox.HasItems == false)
                    return;

                bool first = true;
                bool focused = false;

                foreach (var item in items) {
                    // Fields that are not in the list are skipped; if none are found, the existing
                    // selection is kept.
                    if (listBox.Items.Contains(item) == false)
                        continue;

                    if (first) {
                        // The old selection is cleared only once a field in the list is found, so
                        // the new fields replace it instead of being added to it.
                        listBox.SelectedItems.Clear();
                        first = false;
                        listBox.ScrollIntoView(item);
                    }

                    if (focused == false && listBox.ItemContainerGenerator.ContainerFromItem(item) is UIElement ui && ui.Focusable) {
                        // focused records whether Focus succeeded, so later rows are tried only
                        // until one takes focus.
                        focused = ui.Focus();
                    }

                    listBox.SelectedItems.Add(item);
                }
            }), FieldDefinitionListBox, fields);
        }
    }
}
