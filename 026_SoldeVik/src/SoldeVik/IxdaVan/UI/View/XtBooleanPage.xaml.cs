/*
 * WPF user-control code-behind whose only logic is naming its checkBox as the default element
 * through IXtCustomControl.
 */
using SoldeVik.IxdaVan.Core;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>
    /// Interaction logic for XtBooleanPage.xaml
    /// </summary>
    public partial class XtBooleanPage : UserControl, IXtCustomControl {
        public XtBooleanPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns checkBox without checking its state.
        /// </summary>
        public System.Windows.UIElement GetDefaultElement() {
            return checkBox;
        }
    }
}
