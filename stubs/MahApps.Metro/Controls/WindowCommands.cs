// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.WindowCommands: the items shown in a window's title bar.
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class WindowCommands : ItemsControl
    {
    }
}
