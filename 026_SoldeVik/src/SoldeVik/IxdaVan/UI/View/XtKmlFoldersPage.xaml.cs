/*
 * Code-behind for a WPF page that reports dontCreateFoldersOption from GetDefaultElement, the
 * element it gives IXtCustomControl callers.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtKmlFoldersPage : UserControl, IXtCustomControl
    {
        public XtKmlFoldersPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl implementation control

        public UIElement GetDefaultElement()
        {
            return dontCreateFoldersOption;
        }
        #endregion IXtCustomControl implementation control
    }
}
