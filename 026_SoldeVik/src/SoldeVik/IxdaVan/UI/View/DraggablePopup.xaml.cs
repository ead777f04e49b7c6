/*
 * Moves the popup by the distance its thumb is dragged, so the user can drag it anywhere; the
 * drag-started handler does nothing.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    // Interaction logic for DraggablePopup.xaml
    public partial class DraggablePopup
    {
        public DraggablePopup()
        {
            InitializeComponent();
        }

        private void thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
        }

        private void thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Each drag change shifts both offsets, moving the popup with the thumb.
            HorizontalOffset += e.HorizontalChange;
            VerticalOffset += e.VerticalChange;
        }
    }
}
