/*
 * Hosts an interactive edit session: the constructor applies the current culture, builds the XAML
 * content and shows the workspace count, and once an InteractiveEditSessionViewModel becomes the
 * DataContext, its RequestClose event closes the window with a true DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// This class encapsulates the interactive edit session window.
    /// </summary>
    public partial class InteractiveEditSessionWindow
    {
        const string StatisticsName = "Debug";
        /// <summary>
        /// Fixed scheme that OnInitialized passes to XtUIManager for this window.
        /// </summary>
        private static readonly ColorSchemeType ColorScheme = ColorSchemeType.Black3;

        public InteractiveEditSessionWindow(int workspaceCount)
        {
            // Set before InitializeComponent so XAML bindings format numbers and dates with the
            // user's culture rather than the WPF default of en-US.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();
            this.Loaded += OnLoaded;

            Title = Properties.Resources.InteractiveEditSessionWindow_Title;
            this.DataContextChanged += OnDataContextChanged;

            // The count replaces the format placeholder in the resource text and is formatted with
            // the current culture.
            this.WorkspaceString.Text = String.Format(Properties.Resources.InteractiveEditSessionWindow_SessionText, workspaceCount);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
          XtUIManager.ApplySpecificStyle(this, ColorScheme);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InteractiveEditSessionViewModel viewModel = e.NewValue as InteractiveEditSessionViewModel;
            if (viewModel != null)
            {
                // A handler is added for each view model that is assigned, so that view model's
                // close request ends this window.
                viewModel.RequestClose += (s, args) =>
                {
                    DialogResult = true;
                    // Parameters are saved only when DoNotAsk is false.
                    if (!viewModel.DoNotAsk)
                    {
                        this.SaveParameters(viewModel);
                    }
                    this.Close();
                };
            }
        }

        private void SaveParameters(InteractiveEditSessionViewModel viewModel)
        {
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A command that has already been handled elsewhere does not close the window.
            if (e.Handled)
                return;

            this.Close();
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Marking the query handled stops it from routing further, so Help stays enabled.
            e.Handled = true;
        }

        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }
    }
}
