// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.MetroAnimatedTabControl: a tab control (no animation).
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class MetroAnimatedTabControl : TabControl
    {
    }
}
