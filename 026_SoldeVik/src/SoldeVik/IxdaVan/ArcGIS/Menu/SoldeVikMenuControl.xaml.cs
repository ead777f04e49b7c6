/*
 * A user control fixed at 600 by 500 with a light gray background, set up entirely in code.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.ArcGIS.Menu {
    public sealed class SoldeVikMenuControl : UserControl {

        public SoldeVikMenuControl() {
            Width = 600.0;
            Height = 500.0;
            Background = new SolidColorBrush(Colors.LightGray);
        }
    }
}
