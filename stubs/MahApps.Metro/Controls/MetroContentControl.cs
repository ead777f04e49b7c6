// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.MetroContentControl: a content control (no transition).
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class MetroContentControl : ContentControl
    {
    }
}
