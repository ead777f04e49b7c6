/*
 * Turns keyboard and mouse input on the report view into calls on the FeatureReportViewModel taken
 * from DataContext. Ctrl+wheel changes the scale, Ctrl+Left and Ctrl+Right move between pages, and
 * Enter in the scaling control commits its typed value. An event is marked handled only when one
 * of these actions runs, so all other input keeps its normal behaviour. Any exception inside a
 * handler is swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.FeatureReport;

namespace SoldeVik.IxdaVan.UI.View.FeatureReport
{
    /// <summary>
    /// Interaction logic for FeatureReportView.xaml
    /// </summary>
    public partial class FeatureReportView : UserControl
    {
        public FeatureReportView()
        {
            InitializeComponent();
        }

        public FeatureReportViewModel ViewModel
        {
            get { return (FeatureReportViewModel)DataContext; }
        }

        private void scrollView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Without Ctrl the event stays unhandled, so the wheel scrolls the view as usual.
                if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    return;
                // Math.Sign turns any wheel delta into -1, 0 or +1, so a delta of 120 or 240
                // becomes a single step up.
                int step = Math.Sign(e.Delta);
                this.ViewModel.UpdateScale(step);
                e.Handled = true;
            }
            catch { }
        }

        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var key = e.Key;
                switch (key)
                {
                    case Key.Left:
                        {
                            // Plain arrow keys are not consumed; only the Ctrl combination changes
                            // the page.
                            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                            {
                                this.ViewModel.PrevPage();
                                e.Handled = true;
                            }
                        }
                        break;
                    case Key.Right:
                        {
                            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                            {
                                this.ViewModel.NextPage();
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
            catch { }
        }

        private void scalingControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var nu = sender as FrameworkElement;
                if (nu == null)
                    return;
                if (e.Key == Key.Return)
                {
                    // Enter pushes the typed value to the binding source at once, then clears
                    // focus. If the element has no binding on NumericUpDown.ValueProperty, the
                    // call ends in the catch.
                    nu.GetBindingExpression(NumericUpDown.ValueProperty).UpdateSource();
                    Keyboard.ClearFocus();
                }
            }
            catch { }
        }
    }
}
