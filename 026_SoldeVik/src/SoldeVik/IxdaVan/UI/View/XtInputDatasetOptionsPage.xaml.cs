/*
 * Code-behind for a dataset-options page that offers its decimal-separator selector as the default
 * element.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtInputDatasetOptionsPage.xaml
    /// </summary>
    public partial class XtInputDatasetOptionsPage : IXtCustomControl
    {
        public XtInputDatasetOptionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the decimal-separator selector as this page's default element.
        /// </summary>
        public UIElement GetDefaultElement()
        {
            return NumberDecimalSeparatorSelector;
        }
    }
}
