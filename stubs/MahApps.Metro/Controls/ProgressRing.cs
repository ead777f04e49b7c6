// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.ProgressRing: a busy indicator (draws nothing).
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class ProgressRing : Control
    {
    }
}
