/*
 * Fills and updates the browsing view of the dialog. Choosing an entry in the location combo box
 * clears the search text and calls PopulateChildren. PopulateChildren rebuilds allItems with one
 * list item per child, each made by CreateItem, and then calls FilterResults to show only the
 * items that pass the object filter and the search text. CreateItem collects the display name,
 * category, size, modified date and tooltip path, using GetFileDetails for the size and date.
 * UpdateComboSelection then removes combo entries, using lastSelectedIndex as state kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;
using GxObjectUtils = SoldeVik.Utils.AL.GxObjectUtils;
using Path = System.IO.Path;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        private void UpdateComboSelection()
        {
            // Every entry gets its icon refreshed. Entries marked expanded are left out of the
            // validity check.
            var invalidItems = new List<GxObjectItem>(locationComboBox.Items.Count);
            foreach (GxObjectItem comboItem in locationComboBox.Items)
            {
                comboItem.Image = GetObjectIcon(comboItem.Value);
                if (comboItem.IsExpanded) continue;

                try
                {
                    if (!GxObjectUtils.IsValid(comboItem.Value, true)) invalidItems.Add(comboItem);
                }
                catch (NotImplementedException ex)
                {
                    Logger.Error(StringLookup.Decrypt("", 60490), ex);
                }
            }

            locationComboBox.ComboBox.BeginUpdate();

            try
            {
                int curIndex = locationComboBox.SelectedIndex;

                // The first call after lastSelectedIndex goes negative only records the current
                // index. The finally block still runs EndUpdate, so BeginUpdate stays balanced.
                if (lastSelectedIndex < 0)
                {
                    lastSelectedIndex = curIndex;
                    return;
                }

                int lastExpandedIndex = this.FindPreviousExpandedIndex(lastSelectedIndex);
                int curExpandedIndex = this.FindPreviousExpandedIndex(curIndex);

                var removedItems = new List<GxObjectItem>();
                // When the old and new selections come under different expanded entries,
                // everything after the old expanded index, up to the old selection, is removed.
                // For example, with lastExpandedIndex 2 and lastSelectedIndex 5, indices 3 to 5
                // are removed, and a curIndex of 7 is shifted to 4.
                if (lastExpandedIndex != curExpandedIndex)
                {
                    // The Count bound stops a stored index that is now past the end from reading
                    // outside the list.
                    for (int i = lastExpandedIndex + 1; i <= lastSelectedIndex && i < locationComboBox.Items.Count; i++)
                    {
                        removedItems.Add((GxObjectItem)locationComboBox.Items[i]);
                    }

                    if (curIndex >= curExpandedIndex) curIndex -= removedItems.Count;
                }
                else if (lastSelectedIndex > curIndex)
                {
                    for (int i = curIndex + 1; i <= lastSelectedIndex && i < locationComboBox.Items.Count; i++)
                    {
                        removedItems.Add((GxObjectItem)locationComboBox.Items[i]);
                    }
                }

                // Entries are collected first and removed afterwards, so removing them cannot
                // shift the indices being read. Each entry is detached only after it has left the
                // combo box.
                foreach (var item in removedItems)
                {
                    locationComboBox.Items.Remove(item);
                    item.Detach();
                }

                // The stored index is the adjusted one, so the next call compares against the list
                // as it is after removal.
                lastSelectedIndex = curIndex;
            }
            finally
            {
                locationComboBox.ComboBox.EndUpdate();
            }
        }

        private void OnComboSelectionChanged(object sender, EventArgs e)
        {
            this.searchBox.Text = string.Empty;

            GxObjectItem selectedItem = (GxObjectItem) this.locationComboBox.SelectedItem;
            // With no selection, the view is emptied and both navigation buttons are disabled.
            // Nothing else is updated.
            if (selectedItem == null)
            {
                ResetView();

                this.backButton.Enabled = false;
                this.forwardButton.Enabled = false;
                return;
            }

            // An entry that fails validation has its object refreshed. Its image is then taken
            // again from aern by the index GetObjectImageIndex returns, before its children are
            // loaded.
            if (!GxObjectUtils.IsValid(selectedItem.Value, true))
            {
                selectedItem.Value.Refresh();
                selectedItem.Image = this.aern.Images[GetObjectImageIndex(selectedItem.Value)];
            }

            // Children are loaded before the combo is trimmed and the menu and buttons are
            // updated, so those steps run against the newly selected location.
            this.PopulateChildren(selectedItem.Value);

            UpdateComboSelection();
            RebuildRecentFilesMenu();
            UpdateButtonStates();
        }

        private void OnComboDropDown(object sender, EventArgs e)
        {
            ComboBoxUtils.AdjustDropDownWidthByItems((ComboBox)locationComboBox.ComboBox);
        }

        /// <summary>
        /// allItems must be cleared here, because CreateItem only appends to it. Without this, a
        /// new location would show the previous location's children as well.
        /// </summary>
        private void ResetView()
        {
            allItems.Clear();
            itemListView.Items.Clear();

            aerg.Text = string.Empty;

            aerg.AutoCompleteCustomSource.Clear();

            browseButton.Enabled = false;
        }

        /// <summary>
        /// With this attribute, the per-item catch below can also receive corrupted-state
        /// exceptions thrown from the COM calls, on the .NET Framework.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void FilterResults()
        {
            string textFilter = this.searchBox.Text;
            IGxObjectFilter objectFilter = ObjectFilter;

            this.itemListView.BeginUpdate();
            try
            {
                itemListView.Items.Clear();

                // An item is shown only when the object filter accepts it and, if search text is
                // present, its label contains that text, ignoring case. For example, "roads"
                // matches "Main_Roads.shp".
                foreach (ListViewItem listItem in allItems)
                {
                    try
                    {
                        if (objectFilter.CanDisplayObject(GetGxObject(listItem)))
                        {
                            if (string.IsNullOrEmpty(textFilter))
                            {
                                this.itemListView.Items.Add(listItem);
                            }
                            else
                            {
                                string listItemLabel = listItem.Text;
                                if (!string.IsNullOrEmpty(listItemLabel) 
                                    && listItemLabel.IndexOf(textFilter, StringComparison.OrdinalIgnoreCase) > -1)
                                {
                                    this.itemListView.Items.Add(listItem);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, Strings.SmartGxDialog_SearchFilter_Couldn_t_parse_comboItem_for_filtering___0__, listItem.Text);
                    }
                }
            }
            finally
            {
                this.itemListView.EndUpdate();
            }
        }

        private ListViewItem CreateItem(IGxObject gxObject, bool deferDisplay)
        {
            try
            {
                int imageIndex = GetObjectImageIndex(gxObject);

                IGxDisplayName gxDisplayName = gxObject as IGxDisplayName;
                string displayName = gxDisplayName != null ? gxDisplayName.DisplayName : gxObject.Name;

                var item = new ListViewItem { Name = gxObject.Name, Text = displayName };

                // Sub-items are added in a fixed order (category, size, date), which sets the
                // column each value appears in.
                var categorySubItem = new ListViewItem.ListViewSubItem { Text = gxObject.Category };
                item.SubItems.Add(categorySubItem);

                long? size;
                DateTime? modifiedDate;
                GetFileDetails(gxObject, out size, out modifiedDate);

                var sizeSubItem = new ListViewItem.ListViewSubItem();
                // Only a positive size is shown. StrFormatByteSize turns a byte count into a short
                // string such as "1.50 KB". If it returns a null pointer, the cell stays empty.
                if (size.HasValue && size.Value > 0L)
                {
                    var buffer = new StringBuilder(50);
                    if (NativeMethods.StrFormatByteSize(size.Value, buffer, buffer.Capacity) != IntPtr.Zero)
                    {
                        sizeSubItem.Text = buffer.ToString();
                    }
                }
                item.SubItems.Add(sizeSubItem);

                var dateSubItem = new ListViewItem.ListViewSubItem();
                if (modifiedDate.HasValue)
                {
                    dateSubItem.Text = modifiedDate.Value.ToString(StringLookup.Decrypt("", 59807));
                }
                item.SubItems.Add(dateSubItem);

                item.ImageIndex = imageIndex;
                // The tag keeps the object together with the raw size and date, separate from the
                // formatted text.
                item.Tag = new ItemTag(gxObject) { Size = size, ModifiedDate = modifiedDate };
                item.ToolTipText = GetObjectPath(gxObject);

                // When deferDisplay is true, the item goes only into allItems, and FilterResults
                // later decides whether it is shown.
                if (!deferDisplay)
                {
                    itemListView.Items.Add(item);
                }

                allItems.Add(item);
                aerg.AutoCompleteCustomSource.Add(displayName);

                return item;
            }
            catch (NotImplementedException ex)
            {
                Logger.Error(StringLookup.Decrypt("", 60852), ex);
                return null;
            }
        }

        private static string GetObjectPath(IGxObject gxObject)
        {
            string separator = Path.DirectorySeparatorChar.ToString();
            char[] trimChars = separator.ToCharArray();
            string path = string.Empty;

            // Walks from the object up through its parents. Each name, with its leading separators
            // trimmed, is put in front of the path followed by a separator. For example, Folder,
            // data and roads.shp become "Folder\data\roads.shp\".
            for (IGxObject current = gxObject; current != null; current = current.Parent)
            {
                path = current.Name.TrimStart(trimChars) + separator + path;
            }

            // A path that is empty or only a separator is returned unchanged. Otherwise the one
            // trailing separator is removed, giving "Folder\data\roads.shp".
            if (path.Length <= separator.Length)
            {
                return path;
            }

            return path.Substring(0, path.Length - separator.Length);
        }

        [DebuggerStepThrough]
        private static void GetFileDetails(IGxObject gxObject, out long? size, out DateTime? modifiedDate)
        {
            size = null;
            modifiedDate = null;

            // Disk connections get no size or date. Both outputs are left null.
            if (gxObject is IGxDiskConnection)
            {
                return;
            }

            IName name = GetInternalObjectName(gxObject);

            // Each source below is tried in turn. NotImplementedException and COMException are
            // swallowed, so a source that fails simply passes the job to the next one.
            try
            {
                var fileSize = name as IDatasetNameFileSize;
                if (fileSize != null)
                {
                    size = (long)fileSize.Size64;
                }
            }
            catch (NotImplementedException) { }
            catch (COMException) { }

            var fileStat2 = name as IDatasetNameFileStat2;
            // The extended stat interface is used only when its access mode is not None. It fills
            // the size only if the size is still missing, and it takes the last status change time
            // as the modified date.
            if (fileStat2 != null && fileStat2.StatMode != esriDatasetFileStatAccessMode.esriDatasetFileStatAccessNone)
            {
                if (!size.HasValue)
                {
                    try
                    {
                        size = (long)fileStat2.StatSize64;
                    }
                    catch (NotImplementedException) { }
                    catch (COMException) { }
                }

                try
                {
                    modifiedDate = UnixTimeToLocal(fileStat2.get_StatTime(esriDatasetFileStatTimeMode.esriDatasetFileStatTimeLastStatusChange));
                }
                catch (NotImplementedException) { }
                catch (COMException) { }
            }

            var fileStat = name as IDatasetNameFileStat;
            if (fileStat != null && fileStat.StatMode != esriDatasetFileStatAccessMode.esriDatasetFileStatAccessNone)
            {
                if (!size.HasValue)
                {
                    try
                    {
                        // The older interface reports a 32-bit size. The cast through uint reads
                        // it as unsigned, so a value above 2 GB does not turn negative.
                        size = (long)(uint)fileStat.StatSize;
                    }
                    catch (NotImplementedException) { }
                    catch (COMException) { }
                }

                if (!modifiedDate.HasValue)
                {
                    try
                    {
                        modifiedDate = UnixTimeToLocal(fileStat.get_StatTime(esriDatasetFileStatTimeMode.esriDatasetFileStatTimeLastStatusChange));
                    }
                    catch (NotImplementedException) { }
                    catch (COMException) { }
                }
            }

            // The property lookup runs only when the size or the date is still missing. It then
            // assigns each property it finds, even one that would replace a value already found.
            if (size.HasValue && modifiedDate.HasValue)
            {
                return;
            }

            var properties = gxObject as IGxObjectProperties;
            if (properties != null)
            {
                try
                {
                    object timeValue = properties.GetProperty(StringLookup.Decrypt("", 62141));
                    if (timeValue != null)
                    {
                        modifiedDate = UnixTimeToLocal(Convert.ToInt32(timeValue));
                    }
                }
                catch (NotImplementedException) { }
                catch (COMException) { }

                try
                {
                    object sizeValue = properties.GetProperty(StringLookup.Decrypt("", 60142));
                    if (sizeValue != null)
                    {
                        // A decimal size is treated as a COM currency. ToOACurrency scales it by
                        // 10,000, so 1.5 becomes 15000, and a negative result is set to 0.
                        if (sizeValue is decimal)
                        {
                            long currency = decimal.ToOACurrency((decimal)sizeValue);
                            if (currency < 0L)
                            {
                                currency = 0L;
                            }
                            sizeValue = currency;
                        }

                        size = Convert.ToInt64(sizeValue);
                    }
                }
                catch (NotImplementedException) { }
                catch (COMException) { }
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void PopulateChildren(IGxObject location)
        {
            var cursor = new MouseCursorClass();
            try
            {
                // The mouse cursor is changed before loading. The finally block resets it even
                // when loading fails or returns early.
                cursor.SetCursor(2);

                // Autocomplete is switched off while ResetView and CreateItem rewrite its custom
                // list, and the finally block switches it back on.
                aerg.AutoCompleteSource = AutoCompleteSource.None;
                ResetView();

                try
                {
                    // For an invalid location, the method returns with the view already emptied,
                    // and FilterResults is not run.
                    if (!GxObjectUtils.IsValid(location, true))
                    {
                        return;
                    }

                    // Children are created with display deferred, so FilterResults adds the
                    // visible ones in a single BeginUpdate batch.
                    foreach (IGxObject child in GxObjectUtils.GetChildren(location))
                    {
                        this.CreateItem(child, true);
                    }
                }
                catch (NotImplementedException ex)
                {
                    Logger.Error(ex, StringLookup.Decrypt("", 60253));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, StringLookup.Decrypt("", 60253));
                }

                FilterResults();
            }
            finally
            {
                aerg.AutoCompleteSource = AutoCompleteSource.CustomSource;
                cursor.SetCursor(0);
            }
        }

        private string TrimTrailingSeparator(string path)
        {
            // A null or empty path is returned as it is. Otherwise every trailing separator is
            // removed, so "C:\data\\" becomes "C:\data" and "C:\" becomes "C:".
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            return path.TrimEnd(Path.DirectorySeparatorChar);
        }

        private string[] GetFileNames()
        {
            // Only children of rootObject that are files contribute a key. Other children are
            // skipped.
            return GxObjectUtils.GetChildren(rootObject)
                .OfType<IGxFile>()
                .Select(file => GetPathKey(file))
                .ToArray();
        }
    }
}
