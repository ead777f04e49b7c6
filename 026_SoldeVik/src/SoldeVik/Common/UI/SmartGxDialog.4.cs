/*
 * Resolves typed catalog paths into Gx objects, activates an object picked in the dialog and
 * refreshes catalog objects. NormalizeFolderPath matches a typed path against the known locations
 * from GetFileNames. FindObjectsByPath and CollectObjectsByPath then walk the path's segments
 * child by child from a base object, using the dialog's ObjectFilter. ActivateObject decides
 * whether a picked item is unavailable, runs a creation wizard, is chosen, or is navigated into
 * through the location combo box. Wizard runs refresh the view and may start an inline rename of
 * the single created object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using IxdaVan;
using SoldeVik.Common.AL;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        #region Methods

        /// <summary>
        /// Returns the longest known location whose segments are a case-insensitive prefix of the
        /// typed path, or null if none match. For example, "C:\Data\Roads" against known "C:" and
        /// "C:\Data" returns "C:\Data".
        /// </summary>
        private string NormalizeFolderPath(string catalogLocation)
        {
            const char separatorChar = '\\';

            string[] allLocations = catalogLocation.Split(new char[] {Path.DirectorySeparatorChar},
                                                          StringSplitOptions.RemoveEmptyEntries);
            string[] knownLocations = GetFileNames();
            string currentLocation = null;

            foreach (string knownLocation in knownLocations)
            {
                bool isSameLocation = true;

                string[] knownLocationSplit = 
                    knownLocation.Split(new char[] {System.IO.Path.DirectorySeparatorChar},
                                        StringSplitOptions.RemoveEmptyEntries);

                // A known location with more segments cannot be a prefix, and checking it would
                // index past the end of allLocations.
                if (knownLocationSplit.Length > allLocations.Length)
                    continue;

                for (int i = 0; i < knownLocationSplit.Length; i++)
                    if (String.Compare(knownLocationSplit[i],
                                       allLocations[i], StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        isSameLocation = false;
                        break;
                    }

                if (isSameLocation)
                {
                    // Ties go to the location found first, and "longest" is measured in
                    // characters, not segments.
                    if (String.IsNullOrEmpty(currentLocation) ||
                        currentLocation.Length < knownLocation.Length)
                        currentLocation = knownLocation;
                }
            }

            if (!String.IsNullOrEmpty(currentLocation))
            {
                // A bare drive such as "C:" becomes "C:\" so that it names the drive root.
                if (currentLocation.EndsWith(@":"))
                    currentLocation += separatorChar;
            }
            
            return currentLocation;
        }

        /// <summary>
        /// All-or-nothing walk where each member must be a displayable child of the previous
        /// object. If any segment is missing or filtered out, this returns false with an empty
        /// array, never a partial one.
        /// </summary>
        private bool FindObjectsByPath(IGxObject baseFile, string[] members, out IGxObject[] objects)
        {
            IGxObjectFilter filter = ObjectFilter;
            IGxObject parentFile = baseFile;

            List<IGxObject> objectDownCasted = new List<IGxObject>(members.Length);

            foreach (string member in members)
            {
                IGxObject curChild = GxObjectUtils.FindChild(parentFile, member, true);

                if (curChild == null)
                {
                    // Catalog children for drives may be named with a trailing separator, so "C:"
                    // is retried as "C:\".
                    if (member.EndsWith(Path.VolumeSeparatorChar.ToString()))
                        curChild = GxObjectUtils.FindChild(parentFile, member + Path.DirectorySeparatorChar, true);
                }

                if (curChild != null &&
                    filter.CanDisplayObject(curChild))
                {
                    parentFile = curChild;
                    objectDownCasted.Add(curChild);
                    continue;
                }

                objects = new IGxObject[] { };
                return false;
            }

            objects = objectDownCasted.ToArray();
            return true;
        }

        /// <summary>
        /// Same walk as FindObjectsByPath, except it stops at the first unresolved segment and
        /// keeps the prefix found so far. For members {"C:", "Data", "Missing"}, it returns the
        /// objects for C:\ and Data.
        /// </summary>
        private void CollectObjectsByPath(IGxObject baseFile, string[] members, out IGxObject[] objects)
        {
            IGxObjectFilter filter = ObjectFilter;
            IGxObject parentFile = baseFile;

            List<IGxObject> objectDownCasted = new List<IGxObject>(members.Length);

            foreach (string member in members)
            {
                IGxObject curChild = GxObjectUtils.FindChild(parentFile, member, true);

                if (curChild == null)
                {
                    if (member.EndsWith(Path.VolumeSeparatorChar.ToString()))
                        curChild = GxObjectUtils.FindChild(parentFile, member + Path.DirectorySeparatorChar, true);
                }

                if (curChild != null &&
                    filter.CanDisplayObject(curChild))
                {
                    parentFile = curChild;
                    objectDownCasted.Add(curChild);

                    continue;
                }

                break;
            }

            objects = objectDownCasted.ToArray();
        }

        #region KeyHandling

        private void HandleEnterKey(object sender, KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;

            // Only a bare Enter applies the typed path; Enter with Shift, Ctrl or Alt is ignored.
            if (keyCode == Keys.Enter && e.Modifiers == Keys.None)
                ApplyTypedPath();
        }

        #endregion

        #region HandleItemSelection

        /// <summary>
        /// Runs the wizard with this form's window handle as its owner. The attribute lets the bare
        /// catch also receive corrupted-state exceptions, which are reported as false. A null
        /// wizard counts as success.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [DebuggerHidden]
        private bool InvokeWizard(IGxObjectWizard newWizard)
        {
            if (newWizard != null)
            {
                try
                {
                    newWizard.Invoke((int)Handle);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every activated object goes into aepl. It goes to the shared recent-files manager only
        /// when it is not already listed under a GxRecentFiles parent.
        /// </summary>
        private void AddToRecent(IGxObject gxObject)
        {
            aepl.Add(gxObject);

            if (!(gxObject.Parent is GxRecentFiles))
                GxRecentFilesManager.Instance.Add(gxObject);
        }

        /// <summary>
        /// Needs a selected combo item. An existing child entry with the same name is reused;
        /// otherwise a new entry is inserted directly below the current one, so the combo keeps
        /// parent-before-child order.
        /// </summary>
        private void InsertAndSelectLocation(IGxObject value)
        {
            GxObjectItem selectedItem = (GxObjectItem)locationComboBox.SelectedItem;
            GxObjectItem locationItem = selectedItem.FindChildByName(value.Name);

            if (locationItem == null)
            {
                locationItem = CreateEntry(value, selectedItem);
                locationComboBox.Items.Insert(locationComboBox.SelectedIndex + 1, locationItem);
            }

            locationComboBox.SelectedItem = locationItem;
        }

        /// <summary>
        /// Checks run in a fixed order: availability first, then the creation-wizard case, then
        /// choose-or-navigate. With the Select action, choosing wins over navigating into a
        /// container; with any other action, navigating wins. A leaf that cannot be chosen yields
        /// ActionHandled.
        /// </summary>
        private ColumnKind ActivateObject(IGxObject selection,
                                          DialogAction focus = DialogAction.Select)
        {
            IGxObjectFilter filter;
            esriDoubleClickResult result;
            IGxObject currentLocation = selection;

            bool isValid = GxObjectUtils.IsValid(currentLocation, false);

            IGxDisplayName displayName = currentLocation as IGxDisplayName;
            string itemName = (displayName != null)
                                  ? displayName.DisplayName
                                  : currentLocation.Name;

            // An exact text match (not a prefix search) on the same display name the list uses
            // lets an unavailable item's icon be refreshed in place.
            ListViewItem existingItem = itemListView.FindItemWithText(itemName, true, 0, false);
            if (existingItem != null && !isValid)
            {
                currentLocation.Refresh();
                existingItem.ImageIndex = GetObjectImageIndex(currentLocation);
            }

            if (!isValid)
            {
                MessageBox.Show(this, string.Format(Resources.LocalizedString91, itemName),
                                Resources.LocalizedString90, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return ColumnKind.ObjectUnavailable;
            }

            // Objects that are both wizards and basic objects create new items instead of being
            // chosen.
            var newWizard = (currentLocation as IGxObjectWizard);
            if (newWizard != null && currentLocation is IGxBasicObject)
            {
                // New
                var events = new CatalogEventListener(catalog,
                                                      ObjectFilterFlags.Before);

                // The listener is created before the wizard runs so that objects added by it are
                // recorded, and it is disposed in finally even if the refresh steps throw.
                try
                {
                    // The current folder is captured before ResetView so that PopulateChildren
                    // refills the same location.
                    var handle = (GxObjectItem)
                        locationComboBox.SelectedItem;

                    if (InvokeWizard(newWizard))
                    {
                        catalog.Save();

                        ResetView();
                        PopulateChildren(handle.Value);
                        UpdateComboSelection();
                        UpdateButtonStates();

                        // Keeps only recorded objects that sit in the same container as the wizard
                        // item, comparing full names case-insensitively.
                        IGxObject[] afterCreation =
                            events[ObjectFilterFlags.Before]
                                .Where(x => x != null)
                                .Where(x => x.Parent != null &&
                                            currentLocation.Parent != null &&
                                            String.Equals(x.Parent.FullName,
                                                          currentLocation.Parent.FullName,
                                                          StringComparison.OrdinalIgnoreCase))
                                .ToArray();

                        RefreshObject2(currentLocation.Parent);

                        // An inline rename starts only when exactly one new object can be
                        // identified; with zero or several, none is edited.
                        if (afterCreation.Length == 1)
                        {
                            IGxObject createdObject = afterCreation[0];

                            IGxObjectEdit edit;
                            if ((edit = (createdObject as IGxObjectEdit)) != null)
                                if (edit.CanRename())
                                {
                                    IGxDisplayName handleChild;
                                    string handleName = ((handleChild = createdObject as IGxDisplayName) != null)
                                                            ? handleChild.DisplayName
                                                            : createdObject.Name;

                                    ListViewItem insert = itemListView.FindItemWithText(handleName, true, 0, false);
                                    if (insert != null)
                                        insert.BeginEdit();
                                }
                        }
                    }
                }
                finally
                {
                    if (events != null)
                        events.Dispose();
                }

                // This is returned whether the wizard succeeded, failed or was cancelled.
                return ColumnKind.NoActionRequired;
            }

            filter = ObjectFilter;
            // Passed by ref to CanChooseObject, which receives this value as its starting point.
            result = esriDoubleClickResult.esriDCRChooseAndDismiss;

            if (focus == DialogAction.Select)
            {
                if (filter.CanChooseObject(currentLocation,
                                           ref result))
                {
                    AddToRecent(currentLocation);
                    return ColumnKind.Select;
                }

                if (!GxObjectUtils.UnsafeContainsChildren(currentLocation))
                    return ColumnKind.ActionHandled;

                InsertAndSelectLocation(currentLocation);
                return ColumnKind.NavigateToChosenGx;
            }

            // For actions other than Select, a container is opened before the object is offered
            // for choosing.
            if (GxObjectUtils.UnsafeContainsChildren(currentLocation))
            {
                InsertAndSelectLocation(currentLocation);
                return ColumnKind.NavigateToChosenGx;
            }

            if (filter.CanChooseObject(currentLocation,
                                       ref result))
            {
                AddToRecent(currentLocation);
                return ColumnKind.Select;
            }

            return ColumnKind.ActionHandled;
        }

        /// <summary>
        /// Looks the object up again by full name in the application catalog and refreshes what
        /// comes back, either a single object or each object of an enumeration. A null argument is
        /// ignored. A failure on one enumerated object is logged and the loop continues; any other
        /// failure is logged for the whole lookup, and nothing is rethrown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void RefreshObject2(IGxObject gxObject)
        {
            if (gxObject == null)
                return;

            try
            {
                int foundCount;
                object values = ((IGxApplication)ArcGisUtils.Application).Catalog
                    .GetObjectFromFullName(gxObject.FullName, out foundCount);

                IGxObject singleResult;
                IEnumGxObject enumResult;
                if ((singleResult = values as IGxObject) != null)
                {
                    singleResult.Refresh();
                }
                else if ((enumResult = values as IEnumGxObject) != null)
                {
                    foreach (IGxObject range in enumResult.AsEnumerable())
                    {
                        try
                        {
                            range.Refresh();
                        }
                        catch (Exception exc)
                        {
                            Logger.Error(exc, @"Refresh failed for object.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, @"Refresh failed for container.");
            }
        }

        #endregion

        /// <summary>
        /// Strips double quotes, tabs and newlines from both ends but keeps spaces, so
        /// "\"C:\Data\"\n" becomes C:\Data.
        /// </summary>
        private string TrimQuotes(string value)
        {
            return value.Trim(new[] {'\"', '\t', '\n', '\"'});
        }
        
        #endregion
    }
}
