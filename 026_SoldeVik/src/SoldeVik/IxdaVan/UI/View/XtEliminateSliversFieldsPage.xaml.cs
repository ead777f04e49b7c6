/*
 * WPF user-control code-behind that, through IXtCustomControl, picks which of its inputs should be
 * the default element based on which are enabled.
 */
using SoldeVik.IxdaVan.Core.Services;
using IxdaVan.Core;
using SoldeVik.IxdaVan.Core;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View

{
    /// <summary>
    /// Interaction logic for XtEliminateSliversFieldsPage.xaml
    /// </summary>
    public partial class XtEliminateSliversFieldsPage : UserControl, IXtCustomControl

    {
        public XtEliminateSliversFieldsPage()
        {
            this.InitializeComponent();
        }

        public UIElement GetDefaultElement()
        {
            // The first enabled text box wins, idTextBox before originTextBox; if both are
            // disabled, addIdCheckBox is returned without checking whether it is enabled.
            if (idTextBox.IsEnabled)
                return idTextBox;
            else if (originTextBox.IsEnabled)

                return originTextBox;


            else
                return addIdCheckBox;
        }
    }
}
