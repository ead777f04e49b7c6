// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.MetroProgressBar: a progress bar.
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class MetroProgressBar : ProgressBar
    {
    }
}
