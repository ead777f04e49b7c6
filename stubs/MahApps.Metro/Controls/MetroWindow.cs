// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.MetroWindow: a plain WPF window with its right-hand window commands.
using System.Windows;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty RightWindowCommandsProperty =
            DependencyProperty.Register(nameof(RightWindowCommands), typeof(WindowCommands), typeof(MetroWindow));

        public WindowCommands RightWindowCommands
        {
            get => (WindowCommands)GetValue(RightWindowCommandsProperty);
            set => SetValue(RightWindowCommandsProperty, value);
        }
    }
}
