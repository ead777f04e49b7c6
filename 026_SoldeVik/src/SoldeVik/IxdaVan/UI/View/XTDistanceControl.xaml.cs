/*
 * Code-behind for a XAML user control that, through IXtCustomControl, reports which of its named
 * parts is its default element, checked in a fixed order of precedence.
 */
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtDistanceControl : UserControl, IXtCustomControl
    {
        public XtDistanceControl()
        {
            InitializeComponent();
        }
 
        public UIElement GetDefaultElement()
        {
            if (PART_Numeric.Visibility == Visibility.Visible)
                return PART_Numeric;
            if (PART_Units.Visibility == Visibility.Visible)
                return PART_Units;
            // Returned when neither earlier part is visible, without checking the slider's own
            // visibility.
            return PART_Slider;
        }
    }
}
