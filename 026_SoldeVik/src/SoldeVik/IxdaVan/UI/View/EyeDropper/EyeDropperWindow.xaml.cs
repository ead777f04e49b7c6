/*
 * Code-behind for a MetroWindow that answers the routed Close and Help commands and puts keyboard
 * focus on PickNewButton when activated. Help goes to the EyeDropperViewModel held as DataContext,
 * and Close shuts the window.
 */
using System;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.EyeDropper;

namespace SoldeVik.IxdaVan.UI.View.EyeDropper
{
    /// <summary>
    /// Interaction logic for EyeDropperWindow.xaml
    /// </summary>
    public partial class EyeDropperWindow : MetroWindow
    {
        public EyeDropperWindow()
        {
            InitializeComponent();
        }


        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // This runs on every activation, so focus returns to the pick button each time the
            // user comes back to the window.
            Keyboard.Focus(PickNewButton);
        }

        #region ICommand Handlers
        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If an earlier handler already marked the command handled, the window stays open.
            if (e.Handled)
                return;

            Close();
        }

        private void Help_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // When DataContext is not an EyeDropperViewModel, including when it is null, Help does
            // nothing.
            if (!(this.DataContext is EyeDropperViewModel vm))
                return;

            vm.ShowHelp();
        }
        #endregion
    }
}
