/*
 * Implements a modal catalog browse dialog for opening or saving. DoModalOpen and DoModalSave set
 * the mode in aeps, start usage tracking and show the form; open returns aepl when the result is
 * OK. The aeri combo box holds the filters, with the composite entry kept last so AddFilter
 * inserts before it. PopulateLocations fills the location combo box from the catalog, and
 * SelectLocationByPath walks a stored path through it, adding missing entries as it goes. The
 * IGuiSettings methods persist the list view mode, the collapsed state of aero, the filter name
 * and pendingPath under short keys.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using SoldeVik.Common.AL;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;
using View = System.Windows.Forms.View;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        /// <summary>
        /// Returns the first child of the catalog that is an IGxFolderConnections, or the catalog
        /// itself if no child is.
        /// </summary>
        private static IGxObject FindDefaultLocation(IGxCatalog catalog)
        {
            var gxObject = catalog as IGxObject;
            foreach (var gxPeer in GxObjectUtils.GetChildren(gxObject))
                if (gxPeer is IGxFolderConnections) return gxPeer;
            return gxObject;
        }

        /// <summary>
        /// The out value is null unless the dialog closes with OK, and then the method returns
        /// true.
        /// </summary>
        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            selection = null;
            aeps = OpenMode.Open;

            // When no caller picked a default filter, selects the last item (the composite) if
            // allowAllFilterEnabled, otherwise the first; with 3 items that is index 2 or index 0.
            if (!filtersChanged && aeri.Items.Count > 0)
            {
                aeri.SelectedIndex = allowAllFilterEnabled ? aeri.Items.Count - 1 : 0;
            }

            // Track usage
            StatisticsRegistry.StartTracking(StatisticsKeyNames.Configuration.OpenTimeName, StatisticsPropertyType.OpenTime);

            // HandleCancel sets Cancel, so cancelling returns false here and leaves selection
            // null.
            if (ShowDialog(Win32Window.From((IntPtr)parentWindow)) != DialogResult.OK) return false;
            selection = aepl;
            return true;
        }

        public bool DoModalSave(int parentWindow)
        {
            aeps = OpenMode.Save;

            // Track usage
            StatisticsRegistry.StartTracking(StatisticsKeyNames.Configuration.OpenTimeName, StatisticsPropertyType.OpenTime);

            // Gives no selection; only whether the user confirmed.
            return ShowDialog(Win32Window.From((IntPtr)parentWindow)) == DialogResult.OK;
        }

        [DefaultValue(true)]
        public bool AllowMultiSelect
        {
            get { return itemListView.MultiSelect; }
            set { itemListView.MultiSelect = value; }
        }

        [Localizable(true)]
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        [Localizable(true)]
        public string ButtonCaption
        {
            set { actionButton.Text = value; }
        }

        [DefaultValue(false)]
        public bool ReplacingObject
        {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        public void set_StartingLocation(ref object A_1) { }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGxObject FinalLocation
        {
            get
            {
                // Needs a selected item; with none, the cast gives null and reading Value throws.
                return ((GxObjectItem)locationComboBox.SelectedItem).Value;
            }
        }

        public bool RememberLocation
        {
            set { saveOnClose = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IGxObjectFilter ObjectFilter
        {
            get
            {
                return ((ComboBoxItem<IGxObjectFilter>)aeri.SelectedItem).Value;
            }
            set
            {
                // Matches by reference, not by Name; if no item holds this filter the selection
                // stays as it was.
                foreach (var item in aeri.Items)
                {
                    if (item is ComboBoxItem<IGxObjectFilter> valuedComboBoxItem && valuedComboBoxItem.Value == value)
                    {
                        aeri.SelectedItem = valuedComboBoxItem;
                        return;
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGxCatalog InternalCatalog
        {
            get
            {
                return catalog;
            }
        }

        public string Name
        {
            get { return dialogName; }
            set { dialogName = value; }
        }

        public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
        {
            // compositeFilter.Add decides acceptance; when it returns false, the combo box is left
            // unchanged.
            if (filter == null) throw new ArgumentNullException("filter");
            if (!compositeFilter.Add(filter)) return;
            // Inserts before the last item, which holds the composite filter: with items
            // [composite], the new filter lands at index 0 and the composite moves to 1.
            var indexToAdd = aeri.Items.Count - 1;
            aeri.Items.Insert(indexToAdd, new ComboBoxItem<IGxObjectFilter>(filter, filter.Description));
            if (defaultFilter)
            {
                aeri.SelectedIndex = indexToAdd;
                // Marks the choice as deliberate so DoModalOpen does not override it.
                filtersChanged = true;
            }
        }

        public void RemoveAllFilters()
        {
            compositeFilter.Clear();
            aeri.Items.Clear();
            // After clearing, the composite filter is the only item and is selected, matching the
            // layout AddFilter expects.
            aeri.SelectedIndex = aeri.Items.Add(
                new ComboBoxItem<IGxObjectFilter>(compositeFilter, compositeFilter.Description));
            filtersChanged = false;
        }

        void IGuiSettings.SaveSettings(IDictionary<string, object> settings)
        {
            // IDictionary.Add throws if a key already exists, so the dictionary passed in must not
            // already hold these keys.
            settings.Add("une", (int)itemListView.View);
            settings.Add("qkdtr", aero.Collapsed);
            if (RestoreFilter)
            {
                // ObjectFilter needs a selected filter, or this throws.
                settings.Add("qkot", ObjectFilter.Name);
            }
            if (saveOnClose)
            {
                settings.Add("rvf", pendingPath);
            }
        }

        void IGuiSettings.LoadSettings(IDictionary<string, object> settings)
        {
            object value;
            if (settings.TryGetValue("une", out value) && value != null) //view type
            {
                // The stored value is the int written by SaveSettings; unboxing it as View works
                // because View is an int-based enum.
                switch ((View)value)
                {
                    case View.LargeIcon:
                        historyMenuItem.PerformClick();
                        break;
                    case View.List:
                        aera.PerformClick();
                        break;
                    case View.Details:
                        detailsMenuItem.PerformClick();
                        break;
                    case View.Tile:
                        aerc.PerformClick();
                        break;
                }
                // Sets the view directly as well, which also covers values no case above handles.
                itemListView.View = (View)value;
            }

            if (settings.TryGetValue("qkdtr", out value))
            {
                // Convert.ToBoolean accepts the stored bool or a convertible value such as a
                // string, and feeds both aero and actionsCollapsed.
                if (value != null) aero.Collapsed = actionsCollapsed = Convert.ToBoolean(value);
            }

            if (RestoreFilter && settings.TryGetValue("qkot", out value)) //filter type
            {
                if (value != null)
                    foreach (var item in aeri.Items)
                    {
                        // Every item is cast to ComboBoxItem<IGxObjectFilter>; object.Equals
                        // compares the two strings by value, so a stored value that is not a
                        // string never matches.
                        if (object.Equals(((ComboBoxItem<IGxObjectFilter>)item).Value.Name, value))
                        {
                            aeri.SelectedItem = item;
                            break;
                        }
                    }
            }

            if (!settings.TryGetValue("rvf", out value)) return;
            // A stored null becomes an empty string, so pendingPath is never set to null from
            // here.
            pendingPath = value != null ? (string)value : string.Empty;
        }

        private void HandleRefreshRequest(object sender, EventArgs e)
        {
            ApplyTypedPath();
        }

        private void HandleCancel(object sender, EventArgs e)
        {
            // Setting the result before Close makes ShowDialog return Cancel.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // This will set the combobox based on a string value
        [HandleProcessCorruptedStateExceptions]
        private void SelectLocationByPath(string currentSelection)
        {
            try
            {
                if (string.IsNullOrEmpty(currentSelection)) return;
                // Each segment names one level; empty segments are dropped, so a path made only of
                // separators returns here with nothing selected.
                var associatedItem = currentSelection.Split(new[] { GxObjectItem.NewLine },
                    StringSplitOptions.RemoveEmptyEntries);

                if (associatedItem.Length == 0) return;

                // so you get the top level item
                GxObjectItem smartToolStripComboBoxItem = null;
                foreach (var item in locationComboBox.Items)
                {
                    // Only a level-0 item whose name matches the first segment, ignoring case, can
                    // start the walk; with no match the selection is left alone.
                    if (!(item is GxObjectItem sti)) continue;

                    if (sti.Level != 0) continue;

                    if (string.Equals(sti.Value.Name, associatedItem[0], StringComparison.InvariantCultureIgnoreCase) )
                    {
                        smartToolStripComboBoxItem = sti;
                        break;
                    }
                }
                if (smartToolStripComboBoxItem == null) return;

                var index = 1;
                // With segments [A, B, C]: A is found at level 0, B is reused if it already has an
                // item, and C is looked up in the catalog; if C is missing or not valid the loop
                // stops and B is selected.
                while (index < associatedItem.Length)
                {
                    var existingItem = smartToolStripComboBoxItem.FindChildByName(associatedItem[index]);
                    if (existingItem != null)
                    {
                        smartToolStripComboBoxItem = existingItem;
                    }
                    else
                    {
                        var result = GxObjectUtils.FindChild(smartToolStripComboBoxItem.Value, associatedItem[index]);
                        if ((result == null) || !GxObjectUtils.IsValid(result, true)) break;
                        var parentIndex = locationComboBox.Items.IndexOf(smartToolStripComboBoxItem);
                        smartToolStripComboBoxItem = CreateEntry(result,
                            smartToolStripComboBoxItem);
                        // Inserting right after the parent keeps the new child beneath it in the
                        // list.
                        locationComboBox.Items.Insert(parentIndex + 1, smartToolStripComboBoxItem);
                    }
                    index++;
                }
                locationComboBox.SelectedItem = smartToolStripComboBoxItem;
            }
            catch (Exception ex)
            {
                // Failures are only logged; any entries already inserted stay in the list.
                Logger.Error(ex,
                    "An error occured while trying to initialize the view to the last selected location: ");
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void PopulateLocations(bool initialSetting = true)
        {
            try
            {
                locationComboBox.Items.Clear();
                GxObjectItem
                    rootItem,
                    addedItem,
                    folderConnectionItem;

                // EndUpdate runs in finally, so the combo box resumes redrawing even when filling
                // it fails.
                locationComboBox.ComboBox.BeginUpdate();

                rootItem = CreateEntry(catalog, null);
                rootItem.IsExpanded = true;
                locationComboBox.Items.Add(rootItem);
                locationComboBox.SelectedItem = rootItem;
                // rootObject and currentNode start at the catalog root and move to the folder
                // connections entry if the loop finds one.
                rootObject = catalog;
                currentNode = rootItem;

                foreach (var child in GxObjectUtils.GetChildren(catalog))
                {
                    folderConnectionItem = CreateEntry(child, rootItem);
                    folderConnectionItem.IsExpanded = true;
                    locationComboBox.Items.Add(folderConnectionItem);

                    // Every catalog child gets an expanded entry, but only folder connections get
                    // their children listed.
                    if (!(child is IGxFolderConnections))
                        continue;

                    rootObject = child;
                    currentNode = folderConnectionItem;

                    // Only IGxFile children are listed, sorted by path ignoring case, and appended
                    // straight after their parent entry so they show beneath it.
                    foreach (var peer in GxObjectUtils.GetChildren(rootObject).OfType<IGxFile>()
                                 .OrderBy(file => file.Path, StringComparer.OrdinalIgnoreCase))
                    {
                        addedItem = CreateEntry((IGxObject)peer, currentNode);
                        addedItem.IsExpanded = true;
                        locationComboBox.Items.Add(addedItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An exception occurred while preparing view:\r\n");
            }
            finally
            {
                locationComboBox.ComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Walks back from index toward 0 and returns the first expanded item; an index at or past
        /// the item count stops the loop at once, so index 5 with 3 items gives 0.
        /// </summary>
        private int FindPreviousExpandedIndex(int index)
        {
            for (; index >= 0; index--)
            {
                if (index >= locationComboBox.Items.Count) break;
                var smartItem = (GxObjectItem)locationComboBox.Items[index];
                if (smartItem.IsExpanded) return index;
            }
            // Falls back to 0, the root entry, which PopulateLocations marks as expanded.
            return 0;
        }
    }
}
