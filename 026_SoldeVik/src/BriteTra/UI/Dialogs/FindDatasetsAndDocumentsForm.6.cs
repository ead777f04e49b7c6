/*
 * Nested helper types for a dialog that searches for datasets and documents. They cover progress
 * event data, two search result holders, a DatasetEntry that captures a display name, category,
 * path and name object from several ArcGIS sources, and a family of list-panel actions.
 * DatasetEntry's Create overloads call the Build*Path helpers, which route through
 * BuildWorkspacePath: remote database workspaces yield connection text, while other workspaces
 * yield a file-system path with the item name appended. AddActionBase subclasses each bind one of
 * the owner form's ListViews and buttons and share removal, toggling, confirmation and
 * button-enabling logic; FilePanel and DatasetsListTag also open a file or folder picker, remember
 * the last location on the owner, pass the chosen paths to the owner and increment a usage
 * statistic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.Resources;
using NameUtils = SoldeVik.Utils.AL.NameUtils;

namespace BriteTra.UI.Dialogs
{
  partial class FindDatasetsAndDocumentsForm
    : CommandDialogBase,
      IGuiSettings
  {
    #region subtypes

    /// <summary>
    /// Event data for search progress, pairing the outcome being reported with the time elapsed so
    /// far; both properties are freely settable.
    /// </summary>
    internal class ProgressEventArgs : EventArgs
    {
      SearchOutcome target;
      TimeSpan elapsed;
      public SearchOutcome Target { get => target; set => target = value; }
      public TimeSpan Elapsed { get => elapsed; set => elapsed = value; }
    }

    /// <summary>
    /// Holds the document paths found by a dataset search; the private setter keeps the reference
    /// fixed after construction, and because the list is the array passed in, calls that change its
    /// size throw NotSupportedException.
    /// </summary>
    class DatasetsSearchResult
    {
      internal DatasetsSearchResult(string[] documents)
      {
        Documents = documents;
      }

      internal IList<string> Documents { get; private set; }
    }

    class DocumentsSearchResult
    {
      /// <summary>
      /// The dataset name objects are kept as bytes produced by NameUtils rather than as live IName
      /// references; Names turns them back into objects and SerializedLength reports the byte
      /// count.
      /// </summary>
      readonly byte[] serializedNames;

      internal DocumentsSearchResult(IName[] datasetTypes, string[] names)
      {
        serializedNames = NameUtils.GetBytes(NameUtils.ToEnumName(datasetTypes));
        Documents2 = names;
      }

      internal IList<IName> Names
      {
        // Each read deserializes the bytes again and builds a new list, so callers reading it
        // repeatedly get separate lists and repeat the work.
        get { return NameUtils.AsEnumerable(NameUtils.GetNames(serializedNames)).ToList(); }
      }

      internal int SerializedLength
      {
        get { return serializedNames.Length; }
      }

      internal IList<string> Documents2 { get; private set; }
    }

    /// <summary>
    /// One row of dataset data for display; the private constructor and private setters mean values
    /// are set only through the Create overloads.
    /// </summary>
    internal class DatasetEntry
    {
      string name;
      string category;
      string path;
      IName internalName;

      DatasetEntry()
      {
      }

      internal string Name
      {
        get { return name; }
        private set { name = value; }
      }

      internal string Category
      {
        get { return category; }
        private set { category = value; }
      }

      internal string Path
      {
        get { return path; }
        private set { path = value; }
      }

      internal IName InternalName
      {
        get { return internalName; }
        private set { internalName = value; }
      }

      internal static DatasetEntry Create(string name, string category, string path, IName internalName)
      {
        DatasetEntry data = new DatasetEntry();
        data.Name = name;
        data.Category = category;
        data.InternalName = internalName;
        data.Path = path;
        return data;
      }

      /// <summary>
      /// Only Name and InternalName are set here, with Name holding the given path, so Category and
      /// Path stay null.
      /// </summary>
      internal static DatasetEntry Create(string path, IName internalName)
      {
        DatasetEntry data = new DatasetEntry();
        data.Name = path;
        data.InternalName = internalName;
        return data;
      }

      /// <summary>
      /// Path comes from BuildDatasetPath and InternalName from the dataset's FullName.
      /// </summary>
      internal static DatasetEntry Create(IDataset dataset)
      {
        if (dataset == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{ffcf0c21-a43d-408b-b388-a807de009f0e}", 60082));
        }

        DatasetEntry data = new DatasetEntry();
        data.Name = dataset.Name;
        data.Category = dataset.Category;
        data.Path = BuildDatasetPath(dataset);
        data.InternalName = dataset.FullName;
        return data;
      }

      /// <summary>
      /// Catalog items already carry a full name, so Path is taken directly from FullName without
      /// any workspace logic.
      /// </summary>
      internal static DatasetEntry Create(IGxObject item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{e97b51bc-7ed7-48ce-a9af-07d3c92ee64c}", 58218));
        }

        DatasetEntry data = new DatasetEntry();
        data.Name = item.Name;
        data.Category = item.Category;
        data.Path = item.FullName;
        data.InternalName = item.InternalObjectName;
        return data;
      }

      /// <summary>
      /// InternalName uses an as-cast, so it becomes null instead of throwing when the object does
      /// not implement IName; the workspace and locator overloads below behave the same way.
      /// </summary>
      internal static DatasetEntry Create(IDatasetName datasetName)
      {
        if (datasetName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{ffcf0c21-a43d-408b-b388-a807de009f0e}", 60082));
        }

        DatasetEntry data = new DatasetEntry();
        data.Name = datasetName.Name;
        data.Category = datasetName.Category;
        data.Path = BuildDatasetNamePath(datasetName);
        data.InternalName = datasetName as IName;
        return data;
      }

      internal static DatasetEntry Create(IWorkspaceName workspaceName)
      {
        if (workspaceName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{d155be31-ad69-47ed-8321-fd739c6c95d0}", 63650));
        }

        DatasetEntry data = new DatasetEntry();
        data.Name = workspaceName.BrowseName;
        data.Category = workspaceName.Category;
        data.Path = BuildWorkspacePath(workspaceName);
        data.InternalName = workspaceName as IName;
        return data;
      }

      internal static DatasetEntry Create(ILocatorName locatorName)
      {
        if (locatorName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{2c7426ba-1d36-427d-9131-d3032f38a265}", 59591));
        }

        DatasetEntry data = new DatasetEntry();
        data.Name = locatorName.Name;
        data.Category = locatorName.Category;
        data.Path = BuildLocatorPath(locatorName);
        data.InternalName = locatorName as IName;
        return data;
      }

      /// <summary>
      /// A workspace yields its own path; any other dataset yields its workspace path with the
      /// dataset name appended, unless the workspace is a remote database. For example, a file
      /// workspace at C:\data\city.gdb and a dataset named Roads give C:\data\city.gdb\Roads.
      /// </summary>
      internal static string BuildDatasetPath(IDataset dataset)
      {
        if (dataset == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{ffcf0c21-a43d-408b-b388-a807de009f0e}", 60082));
        }

        string path;

        if (dataset is IWorkspace)
        {
          path = GetWorkspacePath((IWorkspace)dataset);
        }
        else
        {
          path = GetWorkspacePath(dataset.Workspace);

          // Remote database paths are connection text rather than folders, so Path.Combine is
          // applied only to other workspace types.
          if (dataset.Workspace.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
          {
            path = System.IO.Path.Combine(path, dataset.Name);
          }
        }

        return path;
      }

      internal static string GetWorkspacePath(IWorkspace workspace)
      {
        if (workspace == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{eba3c3ff-a13b-4b39-9389-01d556db5a19}", 60298));
        }

        // The workspace must also implement IDataset or the cast throws InvalidCastException; if
        // its FullName is not an IWorkspaceName, the as-cast yields null and BuildWorkspacePath
        // throws ArgumentNullException.
        return BuildWorkspacePath(((IDataset)workspace).FullName as IWorkspaceName);
      }

      internal static string BuildDatasetNamePath(IDatasetName datasetName)
      {
        if (datasetName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{ffcf0c21-a43d-408b-b388-a807de009f0e}", 60082));
        }

        string path = BuildWorkspacePath(datasetName.WorkspaceName);

        if (datasetName.WorkspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
        {
          path = System.IO.Path.Combine(path, datasetName.Name);
        }

        return path;
      }

      internal static string BuildWorkspacePath(IWorkspaceName workspaceName)
      {
        if (workspaceName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{d155be31-ad69-47ed-8321-fd739c6c95d0}", 63650));
        }

        // Remote databases have no file path, so their text comes from the connection string or
        // the connection properties instead.
        if (workspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
        {
          return BuildConnectionPath(workspaceName);
        }

        string path = workspaceName.PathName;

        // When PathName is empty, a single connection property is read instead; if the properties
        // cannot be obtained, the empty or null PathName is returned unchanged.
        if (string.IsNullOrEmpty(path))
        {
          IPropertySet properties = GetConnectionProperties(workspaceName);

          if (properties != null)
          {
            path = Convert.ToString(properties.GetProperty(StringLookup.Decrypt("", 59443)));
          }
        }

        return path;
      }

      internal static string BuildLocatorPath(ILocatorName locatorName)
      {
        if (locatorName == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("{2c7426ba-1d36-427d-9131-d3032f38a265}", 59591));
        }

        // The workspace name is read from the locator's workspace; if it is null,
        // BuildWorkspacePath throws before the name is appended.
        IWorkspaceName workspaceName = locatorName.LocatorWorkspaceName.WorkspaceName;

        string path = BuildWorkspacePath(workspaceName);

        if (workspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
        {
          path = System.IO.Path.Combine(path, locatorName.Name);
        }

        return path;
      }

      /// <summary>
      /// Prefers the connection string offered by IWorkspaceName2 and falls back to text built from
      /// all connection properties; the result is null when neither source is available.
      /// </summary>
      static string BuildConnectionPath(IWorkspaceName workspaceName)
      {
        string path = null;

        IWorkspaceName2 workspaceName2 = workspaceName as IWorkspaceName2;

        if (workspaceName2 != null)
        {
          path = workspaceName2.ConnectionString;
        }

        if (string.IsNullOrEmpty(path))
        {
          IPropertySet properties = GetConnectionProperties(workspaceName);

          if (properties != null)
          {
            path = BuildPropertyText(properties);
          }
        }

        return path;
      }

      /// <summary>
      /// GetAllProperties returns parallel arrays of names and values, and each pair is appended
      /// using one format string, so the two arrays must have the same length.
      /// </summary>
      static string BuildPropertyText(IPropertySet propertySet)
      {
        StringBuilder sb = new StringBuilder();

        object go;
        object gv;
        propertySet.GetAllProperties(out go, out gv);

        string[] properties = (string[])go;
        object[] values = (object[])gv;

        for (int i = 0; i < properties.Length; i++)
        {
          sb.AppendFormat(StringLookup.Decrypt("{c0020ccf-3d81-407e-9a71-316416972cc4}", 62308),
                          properties[i], values[i]);
        }

        return sb.ToString();
      }

      /// <summary>
      /// Reading ConnectionProperties can throw; the exception is logged and null is returned, so
      /// callers fall back to their other path source instead of failing.
      /// </summary>
      static IPropertySet GetConnectionProperties(IWorkspaceName workspaceName)
      {
        try
        {
          return workspaceName.ConnectionProperties;
        }
        catch (Exception ex)
        {
          Logger.Error(ex, StringLookup.Decrypt("{b9ba8314-4980-4eee-8719-29d9cd42d372}", 63352));
        }

        return null;
      }
    }

    /// <summary>
    /// Base for the dialog's list panels: each subclass supplies the ListView, the button to enable
    /// and the confirmation text, and this class handles counting, removal, toggling and button
    /// state.
    /// </summary>
    abstract class AddActionBase
    {
      protected FindDatasetsAndDocumentsForm Owner;

      protected AddActionBase(FindDatasetsAndDocumentsForm owner)
      {
        this.Owner = owner;
      }

      internal abstract ListView ItemsView { get; }
      internal abstract Button ActionButton { get; }
      internal abstract void Add();
      internal abstract string ConfirmMessage { get; }

      internal bool HasItems
      {
        get
        {
          return ItemCount > 0;
        }
      }

      internal bool HasSelection
      {
        get
        {
          return SelectedCount > 0;
        }
      }

      /// <summary>
      /// In checkbox mode, only checked items count and the highlighted selection is ignored;
      /// otherwise the highlighted selection is counted.
      /// </summary>
      internal int SelectedCount
      {
        get
        {
          return !ItemsView.CheckBoxes ?
                        ItemsView.SelectedItems.Count :
                        ItemsView.CheckedItems.Count;
        }
      }

      internal int ItemCount
      {
        get { return ItemsView.Items.Count; }
      }

      /// <summary>
      /// When every item is marked, including the case of an empty list, the view is cleared in one
      /// call. Otherwise the marked items are copied to a list before removal, because removing
      /// items changes the live collection being enumerated. For example, five items with five
      /// checked are cleared, while five with two checked lead to two Remove calls. The finally
      /// block refreshes the button even if removal throws.
      /// </summary>
      internal void RemoveItems()
      {
        try
        {
          int totalCount = ItemCount;
          int selectedCount = SelectedCount;

          if (totalCount == selectedCount)
          {
            ItemsView.Items.Clear();
            return;
          }

          IEnumerable<ListViewItem> items =
            ItemsView.CheckBoxes ?
              ItemsView.CheckedItems.Cast<ListViewItem>() :
              ItemsView.SelectedItems.Cast<ListViewItem>();

          ItemsView.BeginUpdate();
          items.ToList().ForEach(lvi => lvi.Remove());
          ItemsView.EndUpdate();
        }
        finally
        {
          UpdateButtonState();
        }
      }

      /// <summary>
      /// The button is enabled only while at least one item is marked; a subclass that returns a
      /// null button is skipped.
      /// </summary>
      internal void UpdateButtonState()
      {
        if (ActionButton != null)
        {
          ActionButton.Enabled = HasSelection;
        }
      }

      /// <summary>
      /// Button2 makes No the default, so pressing Enter does not confirm; the method returns true
      /// only when the user picks Yes.
      /// </summary>
      internal bool ConfirmRemoval()
      {
        return MessageBox.Show(Owner, ConfirmMessage,
                               Resource.IxdaVanName,
                               MessageBoxButtons.YesNo,
                               MessageBoxIcon.Question,
                               MessageBoxDefaultButton.Button2) ==
               DialogResult.Yes;
      }

      /// <summary>
      /// The delegate maps each item's current state to its new state: for example, b =&gt; !b
      /// inverts the marks and b =&gt; true marks every item. Checked is changed in checkbox mode
      /// and Selected otherwise, and EndUpdate runs in finally so painting always resumes.
      /// </summary>
      internal void ToggleItems(Func<bool, bool> select)
      {
        ItemsView.BeginUpdate();

        try
        {
          bool checkItems = ItemsView.CheckBoxes;

          for (int i = 0; i < ItemsView.Items.Count; i++)
          {
            if (checkItems)
            {
              ItemsView.Items[i].Checked = select(ItemsView.Items[i].Checked);
              continue;
            }

            ItemsView.Items[i].Selected = select(ItemsView.Items[i].Selected);
          }
        }
        finally
        {
          ItemsView.EndUpdate();
        }
      }
    }

    partial class AddDatasetsByButtonCommand : AddActionBase
    {
      /// <summary>
      /// Binds the datasets list to the export documents button and the datasets deletion prompt.
      /// </summary>
      internal AddDatasetsByButtonCommand(FindDatasetsAndDocumentsForm owner) : base(owner)
      {
      }

      internal override ListView ItemsView
      {
        get { return Owner.datasetsListView; }
      }

      internal override Button ActionButton
      {
        get { return Owner.exportDocumentsButton; }
      }

      internal override string ConfirmMessage
      {
        get { return Resource.FindDatasetsAndDocumentsForm_DeleteDatasetsConfirmation; }
      }
    }

    /// <summary>
    /// Document panel: binds the document results list and adds documents chosen in a file dialog.
    /// </summary>
    class FilePanel : AddActionBase
    {
      internal FilePanel(FindDatasetsAndDocumentsForm owner) : base(owner)
      {
      }

      internal override ListView ItemsView
      {
        get { return Owner.documentResultsView; }
      }

      internal override Button ActionButton
      {
        get { return Owner.cancelButton; }
      }

      internal override string ConfirmMessage
      {
        get { return Resource.FindDatasetsAndDocumentsForm_DeleteDocumentsConfirmation; }
      }

      internal override void Add()
      {
        // The dialog opens in the remembered folder only when that folder still exists; otherwise
        // it keeps its current initial directory.
        bool directoryExists = System.IO.Directory.Exists(Owner.filterText);

        if (directoryExists)
        {
          Owner.openFileDialog.InitialDirectory = Owner.filterText;
        }

        int previousFilterIndex = Owner.openFileDialog.FilterIndex;

        // If assigning the stored filter index throws, the dialog's previous index is put back so
        // it can still open.
        try
        {
          Owner.openFileDialog.FilterIndex = Owner.filterIndex;
        }
        catch (Exception)
        {
          Owner.openFileDialog.FilterIndex = previousFilterIndex;
        }

        // Cancelling leaves the remembered folder and filter unchanged and records no statistic.
        if (Owner.openFileDialog.ShowDialog(Owner) != DialogResult.OK)
        {
          return;
        }

        // The folder of the file reported by FileName and the chosen filter are remembered for the
        // next time the dialog opens.
        Owner.filterText = Path.GetDirectoryName(Owner.openFileDialog.FileName);

        Owner.filterIndex = Owner.openFileDialog.FilterIndex;

        // All chosen files are passed to the owner, not just the one whose folder was remembered.
        Owner.AddDatasetEntries(Owner.openFileDialog.FileNames);

        StatisticsRegistry.IncrementValue(Owner.StatisticsName,
                                          StatisticsPropertyType.AddDocumentsByButton, 1);
      }
    }

    /// <summary>
    /// Folder panel: binds the folders list to the export datasets button and adds a folder chosen
    /// in a folder browser.
    /// </summary>
    class DatasetsListTag : AddActionBase
    {
      internal DatasetsListTag(FindDatasetsAndDocumentsForm owner) : base(owner)
      {
      }

      internal override ListView ItemsView
      {
        get { return Owner.foldersListView; }
      }

      internal override Button ActionButton
      {
        get { return Owner.exportDatasetsButton; }
      }

      internal override string ConfirmMessage
      {
        get { return Resource.FindDatasetsAndDocumentsForm_DeleteFoldersConfirmation; }
      }

      internal override void Add()
      {
        // The browser starts at the remembered folder only when that folder still exists.
        bool directoryExists = System.IO.Directory.Exists(Owner.lastFolderPath);

        if (directoryExists)
        {
          Owner.folderBrowser.SelectedPath = Owner.lastFolderPath;
        }

        if (Owner.folderBrowser.ShowDialog(Owner) != DialogResult.OK)
        {
          return;
        }

        Owner.lastFolderPath = Owner.folderBrowser.SelectedPath;

        // The folder browser returns a single path, so it is wrapped in a one-element array for
        // AddFolders.
        Owner.AddFolders(new[]
        {
          Owner.folderBrowser.SelectedPath
        });

        // The statistic is incremented only after a folder was actually chosen and added.
        StatisticsRegistry.IncrementValue(Owner.StatisticsName,
                                          StatisticsPropertyType.AddFoldersByButton, 1);
      }
    }
    #endregion
  }
}
