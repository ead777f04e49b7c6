/*
 * Applies the range collected in the selection state to SelectedItems when the tree's selection
 * changes, then clears that state for the next click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClosedXML.Excel;

namespace BriteTra.UI.Controls
{
    public partial class TreeListView
    {
        private void UpdateSelectedItems(TreeListView treeView)
        {

            var info = treeView.mSelectionInfo ?? new SelectionState();
            if (!AllowsMultiSeletion)
                return;

            // IsActive stops a nested run on the same state object while IsSelected is being
            // toggled below.
            if (info.IsActive)
                return;

            info.IsActive = true;

            // The TreeView's internal flag is raised while items are toggled and restored to its
            // prior value at the end.
            var wasSelectionChangeActive = IsSelectionChangeActive;
            IsSelectionChangeActive = true;

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)
                || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // With Ctrl or Shift held, earlier items stay selected, except the anchor that a
                // Ctrl click marked.
                SelectedItems.ForEach(item =>
                    item.IsSelected = !object.Equals(item, info.Anchor));
            }
            else
            {
                // Without modifiers, only items inside the new range stay selected before the list
                // is emptied.
                SelectedItems.ForEach(item =>
                    item.IsSelected = info.SelectionRange.Contains(item));

                SelectedItems.Clear();
            }

            foreach (TreeViewItem item in info.SelectionRange)
            {
                if (!SelectedItems.Contains(item))
                {
                    SelectedItems.Add(item);
                    item.IsSelected = true;
                }
            }

            // The anchor is removed last, so a Ctrl click on a selected item drops it even if the
            // range re-added it.
            if (info.Anchor != null)
            {
                if (SelectedItems.Contains(info.Anchor))
                {
                    info.Anchor.IsSelected = false;
                    SelectedItems.Remove(info.Anchor);
                }
            }
            info.SelectionRange.Clear();
            info.Anchor = null;
            IsSelectionChangeActive = wasSelectionChangeActive;
            info.IsActive = false;
        }
    }
}
