/*
 * Handles what the user commits in the dialog, which is text typed into the aerg box or choices
 * made in the item list. A commit either moves the location combo box or closes the dialog with
 * OK. ApplyTypedPath uses ResolvePath to turn the text into a start object and path segments,
 * resolves them against the Gx catalog, and then completes the dialog, saves, or walks the combo
 * box down to the deepest object found. HandleSelectionChanged and HandleItemActivated pass list
 * choices through ActivateObject to CompleteDialog in select mode or ConfirmAndSave in save mode.
 * Both end points record usage statistics before setting DialogResult.OK and closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        #region "Private methods"

        /// <summary>
        /// Acts on the aerg text according to aeps; in any other mode nothing happens. A return or
        /// break leaves the dialog open unless CompleteDialog or ConfirmAndSave ran first.
        /// </summary>
        private void ApplyTypedPath()
        {
            var text = aerg.Text;
            // The body runs once, and break is an early exit to the end of the method, the same as
            // return here since nothing follows the loop.
            do
            {
                // Empty text does nothing, so an empty commit neither navigates nor closes.
                if (string.IsNullOrEmpty(text))
                {
                    break;
                }

                var filter = ObjectFilter;
                // More than one NamePattern match means several names were entered; their "path"
                // groups are handled one by one below.
                var matches = NamePattern.Matches(text).OfType<Match>().ToArray();
                bool isMultimatch = matches.Length > 1;
                if (aeps == OpenMode.SelectMode)
                {
                    if (isMultimatch)
                    {
                        // Starts as Cancel, so if no match has a non-empty path group the loop
                        // never runs and the method returns without closing.
                        ColumnKind results = ColumnKind.Cancel;
                        foreach (var match in matches.Select(match => match.Groups["path"].Value).Where(str => !string.IsNullOrEmpty(str)))
                        {
                            // This is an exact, not a prefix, search over item text and subitems
                            // from the first row, so each name must appear in the current list.
                            var lastItem = itemListView.FindItemWithText(match, true, 0, false);
                            if (lastItem == null)
                            {
                                MessageBox.Show(this, string.Format(Resources.LocalizedString91, match), Resources.LocalizedString90, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                // One unlisted name aborts the whole batch and clears aepl,
                                // discarding objects that earlier names already activated.
                                aepl.Clear();
                                return;
                            }
                            var gxObject = GetGxObject(lastItem);
                            results = ActivateObject(gxObject, DialogAction.Select);
                            // Break or CanSave stops processing the remaining names, and the
                            // dialog then stays open because only a final Select closes it.
                            if (results == ColumnKind.Break)
                            {
                                break;
                            }
                            if (results == ColumnKind.CanSave)
                            {
                                break;
                            }
                        }

                        // The result of the last processed name decides; for example, names A and
                        // B that both return Select complete the dialog.
                        if (results == ColumnKind.Select)
                        {
                            CompleteDialog();
                            break;
                        }
                        return;
                    }

                    // With no location object there is nothing to resolve the path against.
                    if (((GxObjectItem)locationComboBox.SelectedItem).Value == null)
                    {
                        return;
                    }

                    // Strips surrounding quotes, tabs and newlines so that a pasted quoted path
                    // still resolves.
                    var trimmed = text.Trim(new[] { '"', '\t', '\n', '"' });
                    IGxObject start;
                    GxObjectItem startItem;
                    string[] segments;
                    ResolvePath(trimmed, out start, out startItem, out segments);

                    IGxObject[] relPathSegments;
                    // Failure means some segment was not found under start; the message quotes the
                    // untrimmed text.
                    if (!FindObjectsByPath(start, segments, out relPathSegments))
                    {
                        MessageBox.Show(this, string.Format(Resources.LocalizedString91, text), Resources.LocalizedString90, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Nothing beyond start was resolved, so the combo box returns to currentNode
                    // and start is inserted and selected as the location.
                    if (relPathSegments.Length == 0)
                    {
                        locationComboBox.SelectedItem = currentNode;
                        InsertAndSelectLocation(start);
                        return;
                    }

                    var last = relPathSegments[relPathSegments.Length - 1];
                    var mode = esriDoubleClickResult.esriDCRChooseAndDismiss;
                    // If the filter accepts the last object, the dialog ends at once and the
                    // object is added to the recent list; otherwise the path is treated as
                    // navigation.
                    if (filter.CanChooseObject(last, ref mode))
                    {
                        AddToRecent(last);
                        CompleteDialog();
                        return;
                    }

                    // Walks down from startItem, reusing existing combo entries and creating
                    // missing ones. Each new entry is inserted directly after its parent, so a
                    // resolved chain A then B appears as A, B below startItem.
                    foreach (var trace in relPathSegments)
                    {
                        var subItem = startItem.FindChildByValue(trace);
                        if (subItem == null)
                        {
                            subItem = CreateEntry(trace, startItem);
                            locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(startItem) + 1, subItem);
                        }
                        startItem = subItem;
                    }
                    locationComboBox.SelectedItem = startItem;
                }
                else if (aeps == OpenMode.SaveMode)
                {
                    // Save mode accepts a single name only, so text with several names is refused
                    // and aepl is cleared.
                    if (isMultimatch)
                    {
                        MessageBox.Show(this, string.Format(Resources.LocalizedString91, text), Resources.LocalizedString90, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        aepl.Clear();
                        return;
                    }
                    if (((GxObjectItem)locationComboBox.SelectedItem).Value == null)
                    {
                        return;
                    }
                    // The untrimmed text is kept for the error message below.
                    string fullText = text;
                    var trimmed = text.Trim(new[] { '"', '\t', '\n', '"' });
                    IGxObject start;
                    GxObjectItem startItem;
                    string[] segments;
                    ResolvePath(trimmed, out start, out startItem, out segments);

                    if (segments.Length == 0)
                    {
                        locationComboBox.SelectedItem = currentNode;
                        InsertAndSelectLocation(start);
                        break;
                    }

                    // A single segment is either an object inside start to step into or a new name
                    // to save under.
                    if (segments.Length == 1)
                    {
                        // Reselects startItem only when start is not already FinalLocation.
                        if (start != FinalLocation)
                        {
                            locationComboBox.SelectedItem = startItem;
                        }

                        IGxObject[] relPathSegments;
                        CollectObjectsByPath(start, segments, out relPathSegments);
                        if (relPathSegments.Length != 0)
                        {
                            var final = relPathSegments[0];
                            var exists = false;
                            // Saving straight onto an existing object needs both checks: the
                            // filter must allow the name in start and must accept choosing the
                            // found object. Otherwise the found object is entered as a location
                            // below.
                            if (filter.CanSaveObject(start, segments[0], ref exists))
                            {
                                var mode = esriDoubleClickResult.esriDCRShowChildren;
                                if (filter.CanChooseObject(final, ref mode))
                                {
                                    ConfirmAndSave(segments[0]);
                                    return;
                                }
                            }
                            var item = startItem.FindChildByValue(final);
                            if (item == null)
                            {
                                item = CreateEntry(final, startItem);
                                locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(startItem) + 1, item);
                            }
                            locationComboBox.SelectedItem = item;
                            return;
                        }

                        // No object matched the name, so it is treated as a new name to save in
                        // the current location.
                        ConfirmAndSave(segments[0]);
                        break;
                    }

                    IGxObject[] relPathsSegments;
                    CollectObjectsByPath(start, segments, out relPathsSegments);
                    // None of the segments resolved; the error quotes the full untrimmed text.
                    if (relPathsSegments.Length == 0)
                    {
                        var err = string.Format(Resources.LocalizedString91, fullText);
                        MessageBox.Show(this, err, Resources.LocalizedString90, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }

                    foreach (var trace in relPathsSegments)
                    {
                        var item = startItem.FindChildByValue(trace);
                        if (item == null)
                        {
                            item = CreateEntry(trace, startItem);
                            locationComboBox.Items.Insert(locationComboBox.Items.IndexOf(startItem) + 1, item);
                        }
                        startItem = item;
                    }
                    locationComboBox.SelectedItem = startItem;

                    // The segments past the resolved prefix are joined back into a relative path
                    // and left in the text box. The loop starts at the count of collected objects,
                    // so those objects stand for the leading segments. For example, segments A, B,
                    // c with A and B found selects B and leaves "c".
                    var fullPath = string.Empty;
                    for (var i = relPathsSegments.Length; i < segments.Length; i++)
                    {
                        fullPath = Path.Combine(fullPath, segments[i]);
                    }

                    aerg.Text = fullPath;
                    break;
                }
            } while (false);
        }

        /// <summary>
        /// Splits text into segments and picks the object and combo item they are relative to. The
        /// defaults are the selected combo location and a plain split on the directory separator.
        /// Later branches override them when a child name or a folder prefix matches the text.
        /// </summary>
        private void ResolvePath(string text, out IGxObject start, out GxObjectItem item, out string[] segments)
        {
            item = (GxObjectItem)locationComboBox.SelectedItem;
            start = item.Value;
            segments = text.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            // Child Name values go into siblings and IGxDisplayName display names go into
            // children, both compared case-insensitively.
            var current = ((GxObjectItem)locationComboBox.SelectedItem).Value;
            var siblings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var children = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var sibling in Localization2.GxObjectUtils.GetChildren(current))
            {
                siblings.Add(sibling.Name);
                var namedItem = sibling as IGxDisplayName;
                if (namedItem != null)
                {
                    children.Add(namedItem.DisplayName);
                }
            }
            // Text equal to a child's name or display name is kept as one segment, even if it
            // contains separator characters.
            if (siblings.Contains(text) || children.Contains(text))
            {
                item = (GxObjectItem)locationComboBox.SelectedItem;
                start = item.Value;
                segments = new[] { text };
                return;
            }

            // Without a separator the default split stands, which gives one segment, or none if
            // the text is empty.
            if (text.IndexOf(Path.DirectorySeparatorChar) < 0)
            {
                return;
            }

            if (Path.IsPathRooted(text))
            {
                // Picks the shortest child Name that the rooted text starts with; StartsWith here
                // is case-sensitive, unlike the sets. For example, a child named C: and the text
                // C:\Data\a give the segments C:, Data, a.
                var absoluteMatchKey = siblings.Where(key => text.StartsWith(key))
                                                .OrderBy(key => key.Length)
                                                .FirstOrDefault();
                if (!string.IsNullOrEmpty(absoluteMatchKey))
                {
                    // The +1 drops the separator expected right after the matched name.
                    var remainder = text.Remove(0, absoluteMatchKey.Length + 1);
                    segments = new[] { absoluteMatchKey }.Concat(remainder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                }
                else
                {
                    // With no matching child, the result of NormalizeFolderPath is used as a
                    // folder prefix resolved from rootObject. For example, if it returns
                    // D:\Work\data for the text D:\Work\data\roads, the only segment left is
                    // roads.
                    var folder = NormalizeFolderPath(text);
                    if (string.IsNullOrEmpty(folder))
                    {
                        return;
                    }
                    var names = text.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                    var folderNames = folder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                    // A folder with more parts than the text cannot be its prefix, so the defaults
                    // stand.
                    if (folderNames.Length > names.Length)
                    {
                        return;
                    }
                    segments = Enumerable.Range(folderNames.Length, names.Length - folderNames.Length).Select(index => names[index]).ToArray();
                    start = Localization2.GxObjectUtils.FindChild(rootObject, folder);
                    // Returns before the reset below, so start and item come from the folder and
                    // currentNode rather than from the selected combo item.
                    item = currentNode.FindChildByValue(start);
                    return;
                }
            }
            else
            {
                // Relative text uses the same shortest-prefix rule, but matched against display
                // names.
                var relativeMatch = children.Where(key => text.StartsWith(key))
                                            .OrderBy(key => key.Length)
                                            .FirstOrDefault();
                if (!string.IsNullOrEmpty(relativeMatch))
                {
                    var remainder = text.Remove(0, relativeMatch.Length + 1);
                    segments = new[] { relativeMatch }.Concat(remainder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                }
                else
                {
                    segments = text.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                }
            }

            // Every branch that reaches this point resolves from the selected combo location.
            item = (GxObjectItem)locationComboBox.SelectedItem;
            start = item.Value;
        }

        /// <summary>
        /// A single selection is activated and, if ActivateObject returns Select, ends the dialog
        /// in the current mode. Several selections are handed to ApplyTypedPath, which works from
        /// the text box instead.
        /// </summary>
        private void HandleSelectionChanged()
        {
            if (itemListView.SelectedItems.Count == 1)
            {
                var value = GetGxObject(itemListView.SelectedItems[0]);
                var validFileResult = ActivateObject(value, DialogAction.Select);
                if (validFileResult != ColumnKind.Select)
                {
                    return;
                }

                if (aeps == OpenMode.SelectMode)
                {
                    CompleteDialog();
                    return;
                }

                if (aeps == OpenMode.SaveMode)
                {
                    ConfirmAndSave(value.Name);
                }
            }
            else if (itemListView.SelectedItems.Count > 1)
            {
                ApplyTypedPath();
            }
        }

        /// <summary>
        /// Follows the same flow as HandleSelectionChanged but uses DialogAction.Activate, and
        /// multiple selections are ignored.
        /// </summary>
        private void HandleItemActivated()
        {
            if (itemListView.SelectedItems.Count == 1)
            {
                var value = GetGxObject(itemListView.SelectedItems[0]);
                var validFileResult = ActivateObject(value, DialogAction.Activate);
                if (validFileResult != ColumnKind.Select)
                {
                    return;
                }

                if (aeps == OpenMode.SelectMode)
                {
                    CompleteDialog();
                    return;
                }

                if (aeps == OpenMode.SaveMode)
                {
                    ConfirmAndSave(value.Name);
                }
            }
        }

        /// <summary>
        /// Does nothing outside select mode. It records the count of aepl, the filter name with
        /// Resources.Filter removed (null when there is no filter or name) and whether the search
        /// box held text, then closes with OK.
        /// </summary>
        private void CompleteDialog()
        {
            if (aeps != OpenMode.SelectMode)
            {
                return;
            }
            StatisticsRegistry.IncrementValue(MethodId.ToString(), StatisticsPropertyType.SelectedItemsCount, aepl.Count);
            var filter = ObjectFilter;
            StatisticsRegistry.SetValue(MethodId.ToString(), StatisticsPropertyType.MasterFilterName, filter == null || filter.Name == null ? null : filter.Name.Replace(Resources.Filter, string.Empty));
            StatisticsRegistry.SetValue(MethodId.ToString(), StatisticsPropertyType.UseFilterByName, !string.IsNullOrWhiteSpace(searchBox.Text));
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// In save mode the filter must accept the name in FinalLocation. A true file flag means an
        /// object already exists and triggers an overwrite prompt, where No keeps the dialog open.
        /// Outside save mode these checks are skipped and the dialog simply closes.
        /// </summary>
        private void ConfirmAndSave(string name)
        {
            if (aeps == OpenMode.SaveMode)
            {
                IGxObject location = FinalLocation;
                var file = false;
                if (!ObjectFilter.CanSaveObject(location, name, ref file))
                {
                    MessageBox.Show(this, string.Format(Resources.LocalizedString93, name), Resources.LocalizedString92, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (file)
                {
                    var confirm = MessageBox.Show(this, string.Format(Resources.LocalizedString89, name), Resources.LocalizedString88, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (confirm == DialogResult.No)
                    {
                        return;
                    }
                    // Marks that the save will overwrite the existing object.
                    ReplacingObject = true;
                }
                Name = name;
            }

            // Counts one save in the statistics before closing with OK.
            StatisticsRegistry.IncrementValue(MethodId.ToString(), StatisticsPropertyType.SaveData, 1);
            DialogResult = DialogResult.OK;
            Close();
        }
        
        /// <summary>
        /// Reloads the selected location and its children and updates the buttons; nothing happens
        /// when the location has no object.
        /// </summary>
        public void RefreshView()
        {
            var value = ((GxObjectItem)locationComboBox.SelectedItem).Value;
            
            IGxObject location;
            if ((location = value) == null)
            {
                return;
            }
            RefreshObject(location);
            PopulateChildren(location);
            UpdateButtonStates();
        }
        #endregion
    }
}
