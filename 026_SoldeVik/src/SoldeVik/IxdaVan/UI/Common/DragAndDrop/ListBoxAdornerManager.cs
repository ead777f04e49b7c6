/*
 * Keeps one current ListBoxAdorner on a shared adorner layer, replacing it when the target element
 * or edge changes and hiding it on request.
 */
using System.Windows.Documents;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public class ListBoxAdornerManager
    {
        #region Fields

        private AdornerLayer m_AdornerLayer;
        private ListBoxAdorner m_2ndAdorner;
        private bool m_isAdornerRemoved;

        #endregion

        #region Constructors

        internal ListBoxAdornerManager(AdornerLayer adornerLayer)
        {
            this.m_AdornerLayer = adornerLayer;
        }

        #endregion

        internal void UpdateAdorner(UIElement element, bool isAboveElement)
        {
            // Skip rebuilding when the visible marker already covers the same element and edge, so
            // repeated calls with the same arguments change nothing.
            if (this.m_2ndAdorner != null &&
                !this.m_isAdornerRemoved &&
                this.m_2ndAdorner.AdornedElement == element &&
                this.m_2ndAdorner.IsAboveElement == isAboveElement)
            {
                return;
            }

            // The old adorner is collapsed, not taken out of the layer, before a new one is added.
            this.RemoveAdorner();

            this.m_2ndAdorner = new ListBoxAdorner(element, this.m_AdornerLayer);
            this.m_2ndAdorner.IsAboveElement = isAboveElement;
            this.m_2ndAdorner.Show();
            this.m_isAdornerRemoved = false;
        }

        internal void RemoveAdorner()
        {
            if (this.m_2ndAdorner != null)
            {
                this.m_2ndAdorner.Remove();
                this.m_isAdornerRemoved = true;
            }
        }
    }
}
