/*
 * Shows the installed font families as a fixed drop-down list and exposes the chosen one as a
 * FontFamily. The constructor adds one ComboBoxItem<FontFamily> per family, captioned with its
 * name, and selects the first. SelectedFontFamily reads the Value of the selected item. Setting it
 * finds an entry by name, or appends a new one if none matches. Selections that do not wrap a
 * FontFamily are rejected, and any change of DropDownStyle is turned back into DropDownList.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    /// <summary>
    /// Represents windows control which allows user to select system font family.
    /// </summary>
    public class FontFamilyComboBox : ComboBox
    {
        /// <summary>
        /// Represents selected font family.
        /// </summary>
        public FontFamily SelectedFontFamily
        {
            get
            {
                // The cast assumes every entry is a ComboBoxItem<FontFamily>, so an item of
                // another type added through Items throws InvalidCastException here.
                return this.SelectedItem != null ? ((ComboBoxItem<FontFamily>)this.SelectedItem).Value : null;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Matching on the name lets a separately created FontFamily instance select the
                // entry already in the list.
                foreach (ComboBoxItem<FontFamily> item in Items)
                {
                    if (string.Equals(item.Value.Name, value.Name, StringComparison.InvariantCulture))
                    {
                        this.SelectedItem = item;
                        return;
                    }
                }

                // An unlisted family is appended once. A later set with the same name finds it in
                // the loop above and does not add a duplicate.
                var comboBoxItem = new ComboBoxItem<FontFamily>(value, value.Name);
                Items.Add(comboBoxItem);
                this.SelectedItem = comboBoxItem;
            }
        }

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public FontFamilyComboBox()
        {
            foreach (var family in FontFamily.Families)
            {
                Items.Add(new ComboBoxItem<FontFamily>(family, family.Name));
            }

            if (Items.Count > 0)
            {
                this.SelectedItem = Items[0];
            }

            SetStyle(ControlStyles.Selectable, true);
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnSelectedItemChanged(EventArgs e)
        {
            // A null SelectedItem also fails the is test, so clearing the selection throws as
            // well.
            if (!(this.SelectedItem is ComboBoxItem<FontFamily>))
            {
                throw new InvalidCastException("SelectedItem must be instance of ComboBoxItem<FontFamily> class");
            }

            base.OnSelectedItemChanged(e);
        }

        protected override void OnDropDownStyleChanged(EventArgs e)
        {
            // The base handler is not called, so DropDownStyleChanged subscribers are never
            // notified.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }
}
