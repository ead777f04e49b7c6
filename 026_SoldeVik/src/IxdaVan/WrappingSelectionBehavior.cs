/*
 * Text search behavior whose SetSelectedIndex lets the selection rest one step past either end, at
 * MaxSuggestions or -1, before wrapping.
 */
namespace IxdaVan
{
    /// <summary>
    /// Text search behavior that keeps a position just past either end of the list before wrapping around.
    /// </summary>
    internal sealed class WrappingSelectionBehavior : TextSearchBehavior
    {
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        protected override void SetSelectedIndex(int index)
        {
            if (SelectedIndex == index)
            {
                return;
            }

            // With MaxSuggestions 5, moving down goes 4, 5, then 6 becomes 0; moving up goes 0,
            // -1, then -2 becomes 4.
            if (index >= 0 && index < MaxSuggestions)
            {
                SelectedIndex = index;
            }
            else if (index == MaxSuggestions)
            {
                SelectedIndex = MaxSuggestions;
            }
            else if (index > MaxSuggestions)
            {
                SelectedIndex = 0;
            }
            else if (index == -1)
            {
                SelectedIndex = index;
            }
            else if (index < -1)
            {
                SelectedIndex = MaxSuggestions - 1;
            }
        }
    }
}
