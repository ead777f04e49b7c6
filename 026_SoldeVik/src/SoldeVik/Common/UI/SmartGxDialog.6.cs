/*
 * Handles user interaction for a catalog browsing dialog: keyboard shortcuts, mouse clicks, column
 * sorting, in-place renaming and filter selection in itemListView and the aeri combo box.
 * Selection changes are debounced through refreshTimer, whose tick writes the selected names into
 * aerg and then calls UpdateButtonStates. UpdateButtonStates reads both the current location in
 * locationComboBox and the list selection, and several handlers end by calling it. NavigateToPath
 * first looks for a path under rootObject; otherwise it connects the path as a new folder, saves
 * the catalog and inserts an entry after currentNode.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Runtime.ExceptionServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using SoldeVik.Common;
using SoldeVik.Common.AL;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.Common.UI
{
	public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
	{
		/// <summary>
		/// Rebuilds the whole view in a fixed order. Connections are pruned and locations
		/// repopulated before pendingPath is reselected, so the lookup runs against the fresh list.
		/// Button states come last because they read that selection. Any exception, including
		/// corrupted-state ones admitted by the attribute, is logged and swallowed.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		public void RefreshViewGlobal()
		{
			try
			{
				PruneDiskConnections();
				ResetRecentFilesMenu();
				PopulateLocations(true);
				SelectLocationByPath(pendingPath);
				UpdateButtonStates();
			}
			catch (Exception ex)
			{
				Logger.Error(ex, Resources.arcq);
			}
		}
		
		#region Control Event Handlers 

		/// <summary>
		/// Ctrl+F5 does a full refresh, F5 a plain refresh, Alt+Up goes up, and Alt+Left or
		/// Backspace goes back, while Alt+Right goes forward. These return at once, whereas Return,
		/// F2 and Ctrl+A fall through to the later checks.
		/// </summary>
		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
			{
				// Only Ctrl takes the global path; F5 with any other modifier, such as Shift, runs
				// the plain RefreshView.
				if (e.Modifiers == Keys.Control)
				{
					RefreshViewGlobal();
					return;
				}
				RefreshView();
				return;
			}

			if (e.KeyCode == Keys.Up && e.Modifiers == Keys.Alt)
			{
				OnGoUpClick(this, EventArgs.Empty);
				return;
			}

			if ((e.KeyCode == Keys.Left && e.Modifiers == Keys.Alt) ||
				(e.KeyCode == Keys.Back && e.Modifiers == Keys.None))
			{
				GoBack(this, EventArgs.Empty);
				return;
			}

			if (e.KeyCode == Keys.Right && e.Modifiers == Keys.Alt)
			{
				GoForward(this, EventArgs.Empty);
				return;
			}

			if (e.KeyCode == Keys.Return)
			{
				// Only a bare Return commits the selection; Return with a modifier does nothing.
				if (e.Modifiers == Keys.None)
					HandleSelectionChanged();
			}

			if (e.KeyCode == Keys.F2)
			{
				if (e.Modifiers == Keys.None)
				{
					// F2 starts editing only the first selected item; ValidateLabelEdit can still
					// cancel it.
					if (itemListView.SelectedItems.Count > 0)
					{
						itemListView.SelectedItems[0].BeginEdit();
					}
				}
			}

			if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
			{
				//  Ctrl + a  -  Select all items
				itemListView.BeginUpdate();
				// BeginUpdate and EndUpdate stop the list from redrawing for each item, and the
				// finally block restores drawing even if a selection throws.
				try
				{
					for (int i = 0; i < itemListView.Items.Count; i++)
					{
						itemListView.Items[i].Selected = true;
					}
				}
				finally
				{
					itemListView.EndUpdate();
				}
			}
		}

		private void HandleMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				HandleItemActivated();
			}
		}

		/// <summary>
		/// Clicking a new column sorts it ascending, and clicking the sorted column again toggles
		/// the order. The cast requires ListViewItemSorter to be a ColumnSorter.
		/// </summary>
		private void SortByColumn(object sender, ColumnClickEventArgs e)
		{
			ColumnSorter sorter = (ColumnSorter)itemListView.ListViewItemSorter;
			if (sorter.Column != e.Column)
			{
				sorter.Column = e.Column;
				sorter.SortOrder = SortOrder.Ascending;
			}
			else
			{
				sorter.SortOrder = sorter.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}

			itemListView.Sort();
			UpdateColumnArrows();
		}

		/// <summary>
		/// Runs after a label edit. A null label means the user cancelled, so nothing changes. The
		/// object is renamed before the location combo is touched, so a failed rename leaves the
		/// combo untouched, reverts the edit and shows an error.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void RenameItem(object sender, LabelEditEventArgs e)
		{
			var label = e.Label;

			if (label == null)
			{
				return;
			}

			var editable = GetGxObject(itemListView.Items[e.Item]) as IGxObjectEdit;

			if (editable == null ||
				editable.CanRename() == false)
			{
				e.CancelEdit = true;
				return;
			}

			try
			{
				// Rename first to catch any error
				editable.Rename(e.Label);

				// A renamed object that also appears in the location combo gets its caption
				// updated. The match uses reference equality, and only the first match changes.
				foreach (GxObjectItem item in locationComboBox.Items)
				{
					if (item.Value == editable)
					{
						// It is a connection, update it
						item.Capture = e.Label;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, Resources.arct, itemListView.Items[e.Item].Text);
				e.CancelEdit = true;
				MessageBox.Show(this, Resources.LocalizedString85, Resources.LocalizedString84, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Cancels editing before it starts for objects that are not IGxObjectEdit or refuse a
		/// rename.
		/// </summary>
		private void ValidateLabelEdit(object sender, LabelEditEventArgs e)
		{
			var editable = GetGxObject(itemListView.Items[e.Item]) as IGxObjectEdit;
			if (editable == null ||
				false == editable.CanRename())
			{
				e.CancelEdit = true;
			}
		}

		/// <summary>
		/// The timer is created on first use, and each change restarts the 100 ms countdown.
		/// Selecting many items in a burst therefore yields a single UpdateSelectionState call
		/// after the last change.
		/// </summary>
		private void ScheduleSelectionUpdate(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (refreshTimer == null)
			{
				refreshTimer = new Timer(components) { Interval = 100, Enabled = false };
				refreshTimer.Tick += UpdateSelectionState;
			}
			refreshTimer.Stop();
			refreshTimer.Start();
		}
		
		private void UpdateSelectionState(object sender, EventArgs args)
		{
			// Stopped first so the tick fires once per burst.
			refreshTimer.Stop();

			// A single selection is written bare, while several items are each quoted and
			// space-separated. For example, A and B give "A" "B", and no selection gives an empty
			// string.
			bool addQuotingForSelected = itemListView.SelectedItems.Count != 1;

			var sb = new StringBuilder();
 
			bool allowEditing = false;
			foreach (ListViewItem item in itemListView.SelectedItems)
			{
				var gxObject = GetGxObject(item);

				if (addQuotingForSelected == true)
				{
					if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
					{
						sb.Append(" ");
					}
				}

				sb.Append(addQuotingForSelected ? "\"" : null).Append(item.Text).Append(addQuotingForSelected ? "\"" : null);

				// browseButton is enabled when any selected item is a disk connection.
				allowEditing = allowEditing || gxObject is IGxDiskConnection;	
			}

			this.browseButton.Enabled = allowEditing;		
			this.aerg.Text = sb.ToString();

			UpdateButtonStates();
		}

		private void RequestRefresh(object sender, EventArgs e)
		{
			FilterResults();
		}

		private void OnFilterComboChanged(object sender, EventArgs e)
		{
			if (aeri.SelectedItem == null)
			{
				return;
			}

			// Without the all-files option, choosing the composite filter jumps to the entry
			// before it, at Count - 2, because AddFilterItem appends the composite last.
			if (!allowAllFilterEnabled &&
				aeri.Items.Count > 1 &&
				(object)((ComboBoxItem<IGxObjectFilter>)aeri.SelectedItem).Value == (object)compositeFilter)
			{
				aeri.SelectedIndex = aeri.Items.Count - 2;
			}

			FilterResults();
		}

		/// <summary>
		/// Removes the last entry, the one AddFilterItem appends, so the pair relies on the
		/// composite staying last.
		/// </summary>
		private void RemoveFilterItem(object sender, EventArgs e)
		{
			if (!allowAllFilterEnabled)
			{
				aeri.Items.RemoveAt(aeri.Items.Count - 1);
			}
		}

		private void AddFilterItem(object sender, EventArgs e)
		{
			if (!allowAllFilterEnabled)
			{
				aeri.Items.Add(new ComboBoxItem<IGxObjectFilter>(compositeFilter, compositeFilter.Description));
			}
		}

		/// <summary>
		/// Back and forward work by clicking the history menu items, and do nothing while those
		/// items are null.
		/// </summary>
		private void GoBack(object sender, EventArgs e)
		{
			if (backMenuItem == null)
			{
				return;
			}
			backMenuItem.PerformClick();
		}

		private void GoForward(object sender, EventArgs e)
		{
			if (forwardMenuItem == null)
			{
				return;
			}
			forwardMenuItem.PerformClick();
		}

		private void SelectFirstLocation(object sender, EventArgs e)
		{
			locationComboBox.SelectedIndex = 0;
		}
		
		#endregion
		

		#region Internal Methods
		
		/// <summary>
		/// Shows an up or down arrow on the sorted column and hides it on every other column. A
		/// sort order of None hides it on the sorted column too, and errors are logged rather than
		/// thrown.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void UpdateColumnArrows()
		{
			try
			{
				ColumnSorter sorter = (ColumnSorter)itemListView.ListViewItemSorter;

				foreach (ColumnHeader header in itemListView.Columns)
				{
					if (header.Index == sorter.Column)
					{
						switch (sorter.SortOrder)
						{
							case SortOrder.Ascending:
								ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(itemListView, header.Index);
								break;
							case SortOrder.Descending:
								ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(itemListView, header.Index);
								break;
							default:
								ListViewColumnHeaderImageUtils.HideWindowsArrow(itemListView, header.Index);
								break;
						}
					}
					else
					{
						ListViewColumnHeaderImageUtils.HideWindowsArrow(itemListView, header.Index);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, Resources.arcu);
			}
		}
		
		/// <summary>
		/// backButton follows whether the current location has a parent. The other buttons follow a
		/// single selected item, are disabled for several items, and follow the current location
		/// when nothing is selected; aery also accepts databases and toolbox folders. With neither
		/// a selection nor a location, the method returns before updating aese.
		/// </summary>
		private void UpdateButtonStates()
		{
			ListView.SelectedListViewItemCollection selectedItems = itemListView.SelectedItems;
			GxObjectItem item = ((GxObjectItem)locationComboBox.SelectedItem);
			
			if (item != null)
			{
				IGxObject itemValue = item.Value;
				
				backButton.Enabled = !(itemValue.Parent == null);
			}

			if (selectedItems.Count == 1)
			{
				IGxObject selectedItem = GetGxObject(selectedItems[0]);

				forwardButton.Enabled = newSplitButton.Enabled = selectedItem is IGxFolder;
				aery.Enabled = selectedItem is IGxFolder || selectedItem is IGxDatabase || selectedItem is IGxToolboxesFolder;
			}
			else if (selectedItems.Count > 1)
			{
				forwardButton.Enabled = false;
				newSplitButton.Enabled = false;
				aery.Enabled = false;
			}
			else if (!(item == null))
			{
				IGxObject itemValue = item.Value;
				forwardButton.Enabled = newSplitButton.Enabled = itemValue is IGxFolder;
				aery.Enabled = itemValue is IGxFolder || itemValue is IGxDatabase || itemValue is IGxToolboxesFolder;
			}
			else
			{
				return;
			}
			
			aese.Enabled = GxRecentFilesManager.Instance.Count > 0;
		}
		
		/// <summary>
		/// Each item's Tag must be an ItemTag, or the cast throws.
		/// </summary>
		private static IGxObject GetGxObject(ListViewItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException(Resources.arcv);
			}
			return ((ItemTag)item.Tag).CatalogObject;
		}

		/// <summary>
		/// Converts seconds since the Unix epoch to local time, returning null for zero or negative
		/// values. For example, 86400 gives 2 January 1970 00:00 UTC, shown in local time.
		/// </summary>
		private static DateTime? UnixTimeToLocal(int seconds)
		{
			if (seconds > 0)
			{
				return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
			}
			return null;
		}

		private IWorkspaceName GetWorkspaceName()
		{
			GxCatalogEx gxCatalog = catalog;
			if (gxCatalog == null)
			{
				return null;
			}
			return ((IGxCatalogDefaultDatabase)gxCatalog).DefaultDatabaseName;
		}

		/// <summary>
		/// An object already found under rootObject is only selected, through its entry under
		/// currentNode.
		/// </summary>
		private IGxObject NavigateToPath(string path)
		{
			IGxObject gxObject = SoldeVik.Utils.AL.GxObjectUtils.FindChild(rootObject, path);

			if (gxObject != null)
			{
				locationComboBox.SelectedItem = currentNode.FindChildByValue(gxObject);
				return gxObject;
			}

			// An unknown path is connected as a new folder; if that fails, a warning is shown and
			// null is returned.
			gxObject = (IGxObject)catalog.ConnectFolder(path);

			if (gxObject == null)
			{
				MessageBox.Show(this, Resources.LocalizedString77, Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return null;
			}

			((IGxDiskConnection2)gxObject).RefreshStatus();
			// The catalog is saved so the new connection persists, and its entry is placed
			// directly after currentNode.
			catalog.Save();

			GxObjectItem entry = CreateEntry(gxObject, currentNode);
			locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(currentNode) + 1, entry);

			GxObjectItem selected = (GxObjectItem)locationComboBox.SelectedItem;
			// Children are repopulated only when the selected location is the default one.
			if (selected.Value == FindDefaultLocation((IGxCatalog)catalog))
			{
				PopulateChildren(selected.Value);
			}

			return gxObject;
		}
		
		#endregion
	}
}
