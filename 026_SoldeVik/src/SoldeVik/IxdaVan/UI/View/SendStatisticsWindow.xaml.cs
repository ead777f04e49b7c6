/*
 * Code-behind for a window that shows the view model's statistics XML in a tree and closes through
 * a routed command. Once the window handle exists, the XML document is bound as the tree's item
 * source. Closing sets DialogResult when the window runs modally and calls Close otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Interop;
using System.Xml;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for SendStatisticsWindow.xaml
    /// </summary> 
    public partial class SendStatisticsWindow
    {
        public const string SettingName = "SendStatisticsWindow";

        public SendStatisticsWindow()
        {
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            this.InitializeComponent();
        }

        /// <summary>
        /// The DataContext must already be a SendStatisticsViewModel here. Otherwise the cast
        /// throws, but the finally block still runs base initialization.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                var xmlDocument = ((SendStatisticsViewModel)this.DataContext).XmlDocument;
                var data = new XmlDataProvider { Document = xmlDocument };
                var binding = new Binding { Source = data, XPath = "/*/*" };
                this.xmlTree.SetBinding(ItemsControl.ItemsSourceProperty, binding);
            }
            finally
            {
                base.OnSourceInitialized(e);
            }
        }

        private void CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes a modal window, and it is true only when the command
            // came from okButton. A non-modal window is closed directly instead.
            if (ComponentDispatcher.IsThreadModal == true)
            {
                this.DialogResult = Equals(e.OriginalSource, this.okButton);
            }
            else
            {
                this.Close();
            }

            e.Handled = true;
        }

        private void CloseWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always enabled.
            e.CanExecute = true;
            e.Handled = true;
        }
    }
}
