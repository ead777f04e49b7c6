// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.RangeSlider: a slider (its lower and upper values are not kept apart here).
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class RangeSlider : Slider
    {
    }
}
