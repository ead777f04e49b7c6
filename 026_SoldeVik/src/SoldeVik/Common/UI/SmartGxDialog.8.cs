/*
 * Runs the dialog's view-mode menu and a history of visited locations kept as the drop-down items
 * of aers. ApplyViewChange checks one of four menu items, sets the matching ListView view, refills
 * the list through FilterResults and resizes its columns. RebuildRecentFilesMenu puts the current
 * location at the top of the history, drops entries above the checked one and trims the rest to
 * historyDepth. Checking an entry sets backMenuItem and forwardMenuItem from its neighbours, and
 * those enable aerr and aert. Clicking an entry selects its stored path while loadLock is held.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.Common.AL;
using SoldeVik.Utils.UI;
using IxdaVan;

namespace SoldeVik.Common.UI
{
  public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
  {
    /// <summary>
    ///   Switches the item list to the view of the clicked menu item
    /// </summary>
    /// <param name="sender"> </param>
    /// <param name="e"> </param>
    private void ApplyViewChange(object sender, EventArgs e)
    {
      // Clicking the item that is already checked returns at once, so the list is not cleared and
      // refilled for nothing.
      var ownerItem = (ToolStripMenuItem) sender;
      if (ownerItem.Checked)
        return;

      historyMenuItem.Checked = false;
      aera.Checked = false;
      detailsMenuItem.Checked = false;
      aerc.Checked = false;
      ownerItem.Checked = true;
      historyButton.Image = ownerItem.Image;
      // The list is emptied before the view changes, and FilterResults refills it below.
      itemListView.Items.Clear();

      if (ownerItem == historyMenuItem)
      {
        itemListView.View = View.LargeIcon;
      }
      else if (ownerItem == aera)
      {
        itemListView.View = View.List;
      }
      else if (ownerItem == detailsMenuItem)
      {
        itemListView.View = View.Details;
      }
      else if (ownerItem == aerc)
      {
        itemListView.View = View.Tile;
      }

      try
      {
        itemListView.BeginUpdate();
        FilterResults();
        // Columns are resized only when there are rows or the view is not Details, so an empty
        // Details view keeps its current widths.
        if (itemListView.Items.Count > 0 || itemListView.View != View.Details)
        {
          // All widths are set to zero before any column is auto-sized again.
          foreach (var a in itemListView.Columns.OfType<ColumnHeader>().OrderByDescending(x => x.Index)
                     .ToList())
            a.Width = 0;
          if (itemListView.View == View.Details)
          {
            foreach (var x in itemListView.Columns.OfType<ColumnHeader>().OrderBy(x => x.Index).ToList())
            {
              x.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
              x.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
          }
          else
          {
            foreach (var x in itemListView.Columns.OfType<ColumnHeader>().OrderBy(x => x.Index).ToList())
              x.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
          }
        }
      }
      finally
      {
        // EndUpdate sits in finally so the list draws again even if FilterResults throws.
        itemListView.EndUpdate();
      }
    }

    private void OnCleanRecentFiles(object sender, EventArgs e)
    {
      GxRecentFilesManager.Instance.Clean();
      UpdateButtonStates();

      // Clearing the history resets the view only when the recent-files location is the one shown.
      var recentFiles = (GxObjectItem) locationComboBox.SelectedItem;
      if (recentFiles != null && recentFiles.Value is GxRecentFiles)
        ResetView();
    }

    private void RebuildRecentFilesMenu()
    {
      if (!loadLock.IsOpen)
        return;

      // Drop the items above the currently checked one
      while (aers.DropDownItems.Count > 0 && !((ToolStripMenuItem) aers.DropDownItems[0]).Checked)
        aers.DropDownItems.RemoveAt(0);

      var recentFiles = (GxObjectItem) locationComboBox.SelectedItem;
      if (recentFiles == null)
        return;

      // The entry shows Capture and keeps FullPath in Tag, which OnRecentItemClick reads back as
      // the path to select.
      var item = new ToolStripMenuItem(recentFiles.Capture);
      item.Click += OnRecentItemClick;
      item.CheckedChanged += OnRecentItemCheckedChanged;
      item.Tag = recentFiles.FullPath;
      aers.DropDownItems.Insert(0, item);

      // Entries beyond historyDepth are removed from the bottom, where the oldest ones sit.
      while (aers.DropDownItems.Count > historyDepth)
        aers.DropDownItems.RemoveAt(aers.DropDownItems.Count - 1);

      // Uncheck all recent items...
      foreach (ToolStripMenuItem menuItem in aers.DropDownItems)
        menuItem.Checked = false;

      // Check the new one...
      item.Checked = true;
    }

    private void OnRecentItemCheckedChanged(object sender, EventArgs e)
    {
      var ownerItem = (ToolStripMenuItem) sender;
      if (!ownerItem.Checked)
        return;

      backMenuItem = null;
      forwardMenuItem = null;

      // Index 0 holds the newest entry, so the one above is forward and the one below is back.
      // With three entries and index 1 checked, forward is index 0 and back is index 2.
      var pos = aers.DropDownItems.IndexOf(ownerItem);
      if (pos > 0)
        forwardMenuItem = (ToolStripMenuItem) aers.DropDownItems[pos - 1];

      if (pos < aers.DropDownItems.Count - 1)
        backMenuItem = (ToolStripMenuItem) aers.DropDownItems[pos + 1];

      aerr.Enabled = backMenuItem != null;
      aert.Enabled = forwardMenuItem != null;
    }

    private void OnRecentItemClick(object sender, EventArgs e)
    {
      try
      {
        loadLock.AcquireLock();
        var item = (ToolStripMenuItem) sender;

        // An entry that is already checked returns at once, and the finally block still releases
        // loadLock.
        if (item.Checked)
          return;

        foreach (ToolStripMenuItem menuItem in aers.DropDownItems)
          menuItem.Checked = false;
        item.Checked = true;

        SelectLocationByPath((string) item.Tag);
      }
      finally
      {
        loadLock.ReleaseLock();
      }
    }

    private void ResetRecentFilesMenu()
    {
      // Only the list and both neighbours are cleared here; aerr and aert keep their current
      // enabled state.
      backMenuItem = null;
      aers.DropDownItems.Clear();
      forwardMenuItem = null;
    }
  }
}
