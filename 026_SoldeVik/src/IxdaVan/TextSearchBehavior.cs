/*
 * Auto-complete behavior that saves the typed search text before each change and, for a selected
 * item, writes its bound value into TextSource and selects the part past the typed text. A new
 * BindingValueRetriever is built on each text change, and UpdateText runs on selection changes and
 * on refresh while the drop-down is closed.
 */
using System;

using SoldeVik.IxdaVan.UI.View;

namespace IxdaVan
{
    /// <summary>
    /// Auto-complete behavior that completes the typed text with the text of the selected item.
    /// </summary>
    internal class TextSearchBehavior : AutoCompleteBase
    {
        private IValueRetriever valueRetriever;
        /// <summary>
        /// Search text saved by OnPreviewTextChanging; UpdateText completes nothing while it is
        /// empty, and Reset clears it.
        /// </summary>
        private string regularValue = String.Empty;


        #region Override methods
        public override bool Reset()
        {
            regularValue = String.Empty;
            return base.Reset();
        }

        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        protected internal override void RefreshItems()
        {
            if (null != SelectedItem && !IsDropDownOpen)
            {
                UpdateText();
            }

            SelectedIndex = IsDropDownOpen ? -1 : ItemCount;
        }

        protected override void OnPreviewTextChanging()
        {
            regularValue = SelectionMode.GetSearchText();
        }

        protected override void RemoveSelectedItem()
        {
            if (null == TextSource)
            {
                return;
            }

            // The start is saved before Text is replaced, so the caret can be put back where the
            // removed selection began.
            var hash = TextSource.SelectionStart;

            TextSource.Text = TextSource.Text.Remove(TextSource.SelectionStart, TextSource.SelectionLength);
            TextSource.SelectionStart = hash;
            TextSource.SelectionLength = 0;

            base.RemoveSelectedItem();
        }

        protected override void OnDismissed(EventArgs e)
        {
            base.OnDismissed(e);
            SelectedItem = null;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            setupValueRetriever();
        }

        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);
            UpdateText();
        }

        #endregion

        #region Private methods

        private void setupValueRetriever()
        {
            valueRetriever = new BindingValueRetriever(Text, null);
        }

        private void UpdateText()
        {
            string prefix = SelectionMode.GetTextPrefix();
            string value = null != SelectedItem ? valueRetriever.GetValue(SelectedItem).ToString() : regularValue;
            // Only the two case-sensitive search modes compare ordinally; every other mode ignores
            // case.
            StringComparison comparison = SearchMode == TextSearchMode.ContainsCaseSensitive || SearchMode == TextSearchMode.StartsWithCaseSensitive
                ? StringComparison.Ordinal
                : StringComparison.OrdinalIgnoreCase;

            // The completion must begin with the typed text, so a selected value such as "banana"
            // after typing "ap" leaves the text unchanged.
            if (string.IsNullOrEmpty(regularValue) || !value.StartsWith(regularValue, comparison) || null == TextSource)
            {
                return;
            }

            TextSource.Text = string.Format(StringLookup.Decrypt("儕値偷傜傟偨偊념뚲噱쮺ﹶ腭頲抣", 58907), prefix, value);

            if (null != SelectedItem)
            {
                // Example: with an empty prefix, typed "ap" and value "apple", the start becomes 0
                // + 2 = 2 and the length below becomes 5 - 2 = 3.
                TextSource.SelectionStart = prefix.Length + regularValue.Length;
            }
            else if (TextSource.SelectionStart == 0)
            {
                TextSource.SelectionStart = TextSource.Text.Length;
            }

            // A value shorter than the typed text would give a negative length, so it is clamped
            // to 0.
            int selectionLength = value.Length - regularValue.Length;
            TextSource.SelectionLength = selectionLength >= 0 ? selectionLength : 0;
        }

        #endregion
    }
}
