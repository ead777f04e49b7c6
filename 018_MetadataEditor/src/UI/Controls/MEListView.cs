/*
 * List view whose added items get a numeric Name one above the highest numeric Name present, a
 * caption built from TextItemPattern, and the caller's object in Tag. Removing the selected item
 * moves the selection to the item before it, or to the first item. Double buffering reduces
 * flicker while painting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using SoldeVik.Utils.Configurator.Configs;

namespace MetadataEditor.UI.Controls {
	public class MEListView : ListView {
		private string textItemPattern = "Item {0}";

		public MEListView()
			: base() {
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public string TextItemPattern {
			get { return this.textItemPattern; }
			set { this.textItemPattern = value; }
		}

		public ListViewItem AddNewItem(object data) {
			ListViewItem item = new ListViewItem();
			int id = this.GetNextItemId();

			item.Name = id.ToString(CultureInfo.InvariantCulture);
			// Formatted with the configured UI culture; pattern "Item {0}" and id 3 give "Item 3".
			item.Text = String.Format(Configs.Instance.Language.UICulture, this.textItemPattern, id);
			item.Tag = data;
			this.Items.Add(item);

			return item;
		}

		public void RemoveSelectedItem() {
			if (this.SelectedItems.Count > 0) {
				// The index is taken before removal; removing index 2 selects index 1, and
				// removing index 0 selects the new first item.
				int idx = this.SelectedItems[0].Index - 1;

				this.SelectedItems[0].Remove();
				if (this.Items.Count > 0) {
					if (idx >= 0) {
						this.Items[idx].Selected = true;
					} else {
						this.Items[0].Selected = true;
					}
				}
			}
		}

		private int GetNextItemId() {
			// Non-numeric names are ignored and an empty list yields 0; with names 0 and 2 the
			// next id is 3, and after removing the highest, 2, from 0, 1, 2 the id 2 is reused.
			int itemMaxId = -1;

			foreach (ListViewItem item in this.Items) {
				int id;
				if (!int.TryParse(item.Name, out id))
					continue;
				if (itemMaxId < id)
					itemMaxId = id;
			}

			return itemMaxId + 1;
		}
	}
}
