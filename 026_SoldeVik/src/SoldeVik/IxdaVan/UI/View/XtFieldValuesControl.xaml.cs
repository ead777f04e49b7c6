using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtFieldValuesControl.xaml
    /// </summary>
    public partial class XtFieldValuesControl
    {
        public XtFieldValuesControl()
        {
            InitializeComponent();
        }


        private void OnTextBoxOrNumericUpDownKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var target = e.OriginalSource as UIElement;
                if (target == null)
                    return;
                                             
                // MoveFocus takes a TraversalRequest as its argument.
                var request = new TraversalRequest(FocusNavigationDirection.Next);

                // Move the focus to the next control.
                target.MoveFocus(request);
            }
        }
    }
}
