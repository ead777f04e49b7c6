/*
 * Code-behind for a MetroWindow dialog that names and saves a color through the SaveColorViewModel
 * held as DataContext. OK saves and reports DialogResult true, Cancel reports false, and the
 * routed Close command shuts the window unless it is already handled.
 */
using System;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.EyeDropper;

namespace SoldeVik.IxdaVan.UI.View.EyeDropper
{
    /// <summary>
    /// Interaction logic for SaveColorWindow.xaml
    /// </summary>
    public partial class SaveColorWindow : MetroWindow
    {
        public SaveColorWindow()
        {
            InitializeComponent();
        }


        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // The name box gets focus only when nothing has keyboard focus, so reactivating the
            // window does not move focus away from the control the user picked.
            if (Keyboard.FocusedElement is null)
                Keyboard.Focus(ColorNameTextBox);
        }

        #region ICommand Handlers
        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Handled)
                return;

            Close();
        }
        #endregion

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as SaveColorViewModel).Save();
            // Save runs before DialogResult is set, so the caller sees true only after the view
            // model has saved.
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window shown with ShowDialog closes it, so no
            // explicit Close is needed here.
            DialogResult = false;
        }

    }
}
