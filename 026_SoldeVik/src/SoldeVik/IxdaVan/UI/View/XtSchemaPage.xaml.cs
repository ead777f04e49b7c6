/*
 * Code-behind for a schema page, with four buttons that open schema dialogs owned by the window
 * containing the page. Each click handler reads the view model from DataContext and returns at
 * once if it is missing. The define, import and load paths then call UpdateSchema: define does so
 * after its window closes, import after a non-empty result, and load after a true result. Save
 * never refreshes the view model. GetDefaultElement picks the first usable button in a fixed
 * priority order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ModifyTable;

using IxdaVan;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtSchemaPage.xaml
    /// </summary>
    public partial class XtSchemaPage : IXtCustomControl
    {
        public XtSchemaPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is not an XtSchemaPageViewModel, which is why every handler checks
        /// it first.
        /// </summary>
        private XtSchemaPageViewModel ViewModel => DataContext as XtSchemaPageViewModel;

        public UIElement GetDefaultElement()
        {
            // the default button will be the first visible and enabled, by priority
            foreach (var button in new[] { DefineFieldsButton, ImportFieldsButton, LoadFieldSchemaButton, SaveFieldSchemaButton })
            {
                // A button must be both visible and enabled; for example, with Define hidden and
                // Import disabled, Load is returned.
                if (button.IsVisible && button.IsEnabled)
                    return button;
            }
            // Reached when none of the four buttons qualifies.
            return null;
        }

        private void DefineFieldsButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            var parent = Window.GetWindow(this);
            string errorMessage = null;
            try
            {
                // customize schema definition UI
                var tableTool = viewModel.Tool as IReorderWindowSettings;
                // Compact is chosen only when the tool implements IReorderWindowSettings and has
                // UseCompactReorderWindow set; every other tool gets Full.
                viewModel.SchemaDefinition.ViewStyle = tableTool == null || !tableTool.UseCompactReorderWindow ? FieldsViewStyle.Full : FieldsViewStyle.Compact;

                SchemaDefinitionWindow schemaDefinitionWindow = new SchemaDefinitionWindow
                {
                    DataContext = viewModel.SchemaDefinition,
                    Owner = parent,
                };

                // EnsureHandle creates the parent's native handle if needed so the dialog can be
                // given an owner handle; UpdateSchema runs once this call returns.
                GuiSettingsManager.ShowDialog(viewModel.Tool.Name + " Schema Definition", schemaDefinitionWindow, new WindowInteropHelper(parent).EnsureHandle());

                // update and save changes to UI settings
                viewModel.UpdateSchema();
                // Writes back any view style the user switched to inside the window, so the tool's
                // setting follows the last choice.
                if (tableTool != null)
                    tableTool.UseCompactReorderWindow = viewModel.SchemaDefinition.ViewStyle == FieldsViewStyle.Compact;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "XtSchemaPage.SaveFieldSchemaButton_Click");
                // The error text is only built here; the message is shown after the catch block.
                errorMessage = Properties.Resources.ModifyTableFieldDefinitionTablePage_DefineFields_Error + Environment.NewLine + ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                // Metro parents get a Metro dialog, and any other window gets a standard
                // MessageBox with a Stop icon.
                var metroParent = parent as MetroWindow;
                if (metroParent != null)
                    DialogManager.ShowMessageAsync(metroParent, Properties.Resources.XtWizard_GeneralError_Title, errorMessage);
                else
                    MessageBox.Show(parent, errorMessage, Properties.Resources.XtWizard_GeneralError_Title, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        private async void ImportFieldsButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            var parent = Window.GetWindow(this);
            // A null or empty import result leaves the view model unchanged.
            var result = await SchemaDefinitionWindow.ShowImportFieldsDialog(parent, viewModel.SchemaDefinition);

            if (result != null && result.Count > 0)
                viewModel.UpdateSchema();
        }
        private async void LoadFieldSchemaButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            // The schema is refreshed only when the load dialog reports true.
            var result = await SchemaDefinitionWindow.ShowLoadSchemaDialog(Window.GetWindow(this), viewModel.SchemaDefinition);
            if (result)
                viewModel.UpdateSchema();
        }

        private void SaveFieldSchemaButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            // Saving reads the schema definition, so no UpdateSchema call follows.
            SchemaDefinitionWindow.ShowSaveSchemaDialog(Window.GetWindow(this), viewModel.SchemaDefinition);
        }
    }
}
