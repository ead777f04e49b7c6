using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    ///     keeps at least one item selected in a selector.
    /// </summary>
    public sealed class KeepOneItemSelectedBehavior : BaseElementBehavior<Selector>
    {
        #region Overriden Methods

        /// <summary>
        ///     Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnCustomAttach()
        {
            AssociatedObject.SelectionChanged += AssociatedObjectOnSelectionChanged;
        }

        /// <summary>
        ///     Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        protected override void OnCustomDetach()
        {
            AssociatedObject.SelectionChanged -= AssociatedObjectOnSelectionChanged;
        }

        private void AssociatedObjectOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selector = (Selector) sender;
            var selectedItem = selector.SelectedItem;
            if (selectedItem == null)
            {
                if (e.RemovedItems.Count > 0)
                {
                    object whatWasSelected = e.RemovedItems[0];
                    if (selector.Items.Contains(whatWasSelected))
                    {
                        selector.SelectedItem = whatWasSelected;
                    }
                }
            }
        }

        #endregion
    }
}
