/*
 * Code-behind for the data source auto-fix window. The window closes in two ways: when an
 * XtAutoFixDataSourceVM assigned as DataContext raises RequestClose, or when the close command
 * reaches it unhandled. The help command is always enabled. It opens a help topic whose id comes
 * from mapping the change-datasources tool's name to an error code.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.ChangeDatasources;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class AutoFixDataSourceWindow : MetroWindow
    {
        public AutoFixDataSourceWindow()
        {
            // Set before InitializeComponent so that bindings created from the markup format
            // numbers and dates with the current culture instead of the default en-US.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a view model of this type is wired; any other DataContext, or null, leaves the
            // window without a RequestClose subscription.
            if (e.NewValue is XtAutoFixDataSourceVM viewModel)
            {
                viewModel.RequestClose += (s, args) => Close();
            }
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If an earlier handler already handled the command, the window stays open.
            if (e.Handled)
            {
                return;
            }

            Close();
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Marking the query handled stops it from routing further up the tree.
            e.Handled = true;
        }

        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, global::IxdaVan.ErrorCodeMap2.GetErrorCode(XtSingleton<XtChangeDatasourcesTool>.Instance.Name));
        }
    }
}
