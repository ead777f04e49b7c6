using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Combo box which allow user to specify font family.
	/// </summary>
	public class FontFamilyComboBox : ComboBox
	{
		/// <summary>
		/// Gets or sets selected font family. If value is null, <see cref="ArgumentNullException"/> is thrown.
		/// </summary>
		public FontFamily SelectedFontFamily
		{
			get
			{
				if (SelectedItem != null)
				{
					return ((ComboBoxItem<FontFamily>) SelectedItem).Value;
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				foreach (ComboBoxItem<FontFamily> item in Items)
				{
					// Matched by family name, so a different FontFamily instance with the same
					// name selects the existing item.
					if (string.Equals(item.Value.Name, value.Name, StringComparison.InvariantCulture))
					{
						SelectedItem = item;
						return;
					}
				}

				// A family not in the installed list is appended, so the list can grow beyond
				// FontFamily.Families.
				var cbItem = new ComboBoxItem<FontFamily>(value, value.Name);
				Items.Add(cbItem);
				SelectedItem = cbItem;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontFamilyComboBox"/> class.
		/// </summary>
		public FontFamilyComboBox()
		{
			foreach (FontFamily family in FontFamily.Families)
			{
				Items.Add(new ComboBoxItem<FontFamily>(family, family.Name));
			}

			if (Items.Count > 0)
			{
				// The first installed family is selected from the start.
				SelectedItem = Items[0];
			}

			SetStyle(ControlStyles.Selectable, true);
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		protected override void OnSelectedItemChanged(EventArgs e)
		{
			// Any other SelectedItem, null included, throws, so the selection must always be one
			// of these items.
			if (!(SelectedItem is ComboBoxItem<FontFamily>))
			{
				throw new InvalidCastException("SelectedItem must be instance of ComboBoxItem<FontFamily> class");
			}
			base.OnSelectedItemChanged(e);
		}

		protected override void OnDropDownStyleChanged(EventArgs e)
		{
			// Resets any other style, keeping the box a pick-only list.
			DropDownStyle = ComboBoxStyle.DropDownList;
		}
	}
}
