/*
 * Auto-complete behavior whose RefreshItems puts the selection at -1 while the drop-down is open
 * and at ItemCount while it is closed, whose text-changing hook saves nothing, and whose
 * SetSelectedIndex wraps around MaxSuggestions.
 */
namespace IxdaVan
{
    /// <summary>
    /// Auto-complete behavior that leaves the typed text as it is and wraps the selection around the list.
    /// </summary>
    internal sealed class SimpleSelectionBehavior : AutoCompleteBase
    {
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        protected internal override void RefreshItems()
        {
            SelectedIndex = IsDropDownOpen ? -1 : ItemCount;
        }

        protected override void OnPreviewTextChanging()
        {
        }

        protected override void SetSelectedIndex(int index)
        {
            if (SelectedIndex == index)
            {
                return;
            }

            // With MaxSuggestions 5, index 5 becomes 0 and any negative index becomes 4.
            if (index >= 0 && index < MaxSuggestions)
            {
                SelectedIndex = index;
            }
            else if (index >= MaxSuggestions)
            {
                SelectedIndex = 0;
            }
            else
            {
                SelectedIndex = MaxSuggestions - 1;
            }
        }
    }
}
