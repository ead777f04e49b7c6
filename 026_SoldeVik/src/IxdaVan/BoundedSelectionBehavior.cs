namespace IxdaVan
{
    /// <summary>
    /// Text search behavior that moves the selection to the other end of the list when it runs past either end.
    /// </summary>
    internal sealed class BoundedSelectionBehavior : TextSearchBehavior
    {
        public override bool IsEnabled
        {
            get
            {
                return false;
            }
        }

        protected override void SetSelectedIndex(int index)
        {
            if (SelectedIndex == index)
            {
                return;
            }

            if (index >= 0 && index < MaxSuggestions)
            {
                SelectedIndex = index;
            }
            else if (index >= MaxSuggestions)
            {
                SelectedIndex = 0;
            }
            else if (index <= -1)
            {
                SelectedIndex = MaxSuggestions - 1;
            }
        }
    }
}
