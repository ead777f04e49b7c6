/*
 * Shows the auto-save restore dialog, closes it when the attached view model asks, and records
 * usage statistics under the "AutoSave" name. The constructor wires the data-context and load
 * handlers. Loading counts one view shown and arranges for the open-time tracking to stop after
 * the first render. The help command counts a help request and opens a help topic.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxdaVan;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for AutoSaveRestoreWindow.xaml
    /// </summary>
    public partial class AutoSaveRestoreWindow : MetroWindow
    {
        private const String StatisticsName = "AutoSave";

        public AutoSaveRestoreWindow()
        {
            // Set before InitializeComponent so that bindings and formatting in the XAML use the
            // current culture instead of WPF's default en-US language.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            EventHandler renderedHandler = null;
            // The handler removes itself, so open-time tracking stops only after the first
            // ContentRendered. Queuing at ContextIdle delays the stop until the dispatcher's
            // pending layout and render work has run.
            renderedHandler = async (source, args) =>
            {
                ((Window)source).ContentRendered -= renderedHandler;
                await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => StatisticsRegistry.StopTracking(StatisticsName, StatisticsPropertyType.OpenTime)));
            };
            ContentRendered += renderedHandler;
            
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ViewShown, 1);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AutoSaveRestoreViewModel model = e.NewValue as AutoSaveRestoreViewModel;
            
            // Any other data context, or null, is ignored, so the window then closes only through
            // the close command.
            if (model != null)
            {
                model.RequestClose += (senser, args) =>
                {
                    Close();
                };
            }
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A close request already handled elsewhere does not close the window again.
            if (e.Handled)
                return;

            Close();
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Marking it handled stops the CanExecute query from routing further, so help stays
            // enabled here.
            e.Handled = true;
        }

        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.HelpGeneral, 1);

            HelpService.Instance.ShowHelpTopicById((System.Windows.Forms.Control)null, 343);
        }
    }
}
