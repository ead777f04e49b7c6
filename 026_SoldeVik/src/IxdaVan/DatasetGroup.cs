/*
 * Holds the renaming datasets that share one workspace, keeps their list order, and checks
 * proposed new names against the workspace contents and against each other. The constructor reads
 * the workspace kind once and builds a field checker for it. Name validation and conflict lookup
 * rely on that checker and on a recursive search of the workspace's dataset names. Names are
 * generated in list order with a counter that the caller passes by reference. Renames are applied
 * only to checked datasets. Equality follows the workspace, while the hash follows the upper-cased
 * workspace key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using BriteTra.Executors;

namespace IxdaVan
{
  internal class DatasetGroup : IEquatable<DatasetGroup>
  {
    private readonly IFieldChecker fieldChecker;
    private readonly bool isGdbWorkspace;
    private readonly bool isPersonalGdb;
    private readonly bool isFileGdb;
    private string tocWorkspaceString;
    private string folderWorkspaceString;
    private IWorkspace workspace;
    private List<RenamingDataset> datasets;
    private string workspaceKey;

    internal DatasetGroup(IWorkspace workspace)
    {
      Workspace = workspace;
      Datasets = new List<RenamingDataset>();
      if (workspace != null)
      {
        // The key is upper-cased so that connection strings or paths differing only in letter case
        // give the same hash.
        this.WorkspaceKey = DatasetGroup.GetWorkspaceKey(workspace).ToUpperInvariant();
        this.FolderWorkspaceString = WorkspaceUtils.ToStringLikeFolder(workspace);
        this.TocWorkspaceString = WorkspaceUtils.ToStringLikeInTOC(workspace);
        fieldChecker = new FieldCheckerClass { ValidateWorkspace = workspace };
        // If the GDB check throws, the flag stays false, so the file and personal GDB checks below
        // are skipped.
        try
        {
          this.isGdbWorkspace = workspace.IsGdbWorkspace();
        }
        catch (Exception) { }
        // File and personal GDB flags are only set for local database workspaces, and the personal
        // check runs only when the file check is false.
        if (!isGdbWorkspace || workspace.Type != esriWorkspaceType.esriLocalDatabaseWorkspace) return;
        this.isFileGdb = workspace.IsFileGdbWorkspace();
        if (isFileGdb) return;
        this.isPersonalGdb = workspace.IsPersonalGdbWorkspace();
      }
      else
      {
        // With no workspace there is no field checker, so IsValid accepts every name, and the
        // empty key still lets GetHashCode work.
        this.WorkspaceKey = string.Empty;
        this.FolderWorkspaceString = string.Empty;
        this.TocWorkspaceString = string.Empty;
      }
    }

    internal string TocWorkspaceString
    {
      get { return this.tocWorkspaceString; }
      private set { this.tocWorkspaceString = value; }
    }

    internal string FolderWorkspaceString
    {
      get { return this.folderWorkspaceString; }
      private set { this.folderWorkspaceString = value; }
    }

    internal IWorkspace Workspace
    {
      get { return this.workspace; }
      private set { this.workspace = value; }
    }

    internal List<RenamingDataset> Datasets
    {
      get { return this.datasets; }
      private set { this.datasets = value; }
    }

    internal string WorkspaceKey
    {
      get { return this.workspaceKey; }
      private set { this.workspaceKey = value; }
    }

    internal bool HasErrors
    {
      get
      {
        // Only checked datasets count; a duplicate is an error unless its new name equals its
        // current one.
        return this.Datasets.Where(d => d.IsChecked).ToList().Any(d => d.NameValidationState == NameValidationState.AlreadyExists ||
                                                                         d.NameValidationState == NameValidationState.Incorrect ||
                                                                         (d.IsDuplicate &&
                                                                          d.NameValidationState != NameValidationState.TheSame));
      }
    }

    internal bool IsGdbWorkspace
    {
      get { return isGdbWorkspace; }
    }

    internal bool IsPersonalGdb
    {
      get { return isPersonalGdb; }
    }

    internal bool IsFileGdb
    {
      get { return isFileGdb; }
    }

    internal bool ContainsDataset(RenamingDataset dataset)
    {
      if (this.Datasets.Count == 0)
      {
        return false;
      }
      return this.Datasets.Any(d => d.Equals(dataset));
    }

    internal void Add(RenamingDataset dataset)
    {
      // A dataset may only join the group its Batch equals, meaning the same workspace; any other
      // group throws.
      if (!dataset.Batch.Equals(this))
      {
        throw new ArgumentException();
      }
      // Adding a dataset that is already present does nothing, so Position is not reassigned.
      if (this.ContainsDataset(dataset))
      {
        return;
      }
      this.Datasets.Add(dataset);
      // Position is one-based: the first dataset added gets 1. Removal and sorting do not renumber
      // it.
      dataset.Position = this.Datasets.Count;
    }

    internal void RemoveDataset(RenamingDataset dataset)
    {
      this.Datasets.Remove(dataset);
    }

    internal bool IsValid(string name, out string fixedName)
    {
      if (this.fieldChecker == null)
      {
        fixedName = name;
        return true;
      }
      // Any nonzero result from ValidateTableName means invalid; fixedName then holds whatever
      // name the checker proposes.
      if (this.fieldChecker.ValidateTableName(name, out fixedName) != 0)
      {
        return false;
      }
      return true;
    }

    internal bool CanRename(RenamingDataset dataset)
    {
      // True only when the new name already exists in the workspace and some other dataset in this
      // group currently holds that name.
      if (this.Workspace != null &&
          !string.IsNullOrEmpty((dataset.Name.NewName)) &&
          ExistsInWorkspace(Workspace, dataset))
      {
        return this.Datasets.Any(b => !b.Equals(dataset) && dataset.NameMatches(b.Dataset, b.Name.CurrentName, dataset.Name.NewName));
      }
      return false;
    }

    internal List<RenamingDataset> GetConflictingDatasets(RenamingDataset dataset)
    {
      List<RenamingDataset> result = new List<RenamingDataset>();
      if (this.Workspace != null &&
        !string.IsNullOrEmpty(dataset.Name.NewName) &&
        ExistsInWorkspace(Workspace, dataset))
      {
        // Picks the first other dataset whose current name equals this one's new name. It is
        // reported when this dataset is unchecked or when the other one's new name still matches
        // its current name, so it is not moving away.
        RenamingDataset renamingDataset = this.Datasets.FirstOrDefault(b => !b.Equals(dataset) && dataset.NameMatches(b.Dataset, b.Name.CurrentName, dataset.Name.NewName));
        if (renamingDataset != null)
        {
          if (!dataset.IsChecked ||
              dataset.NameMatches(renamingDataset.Dataset, renamingDataset.Name.NewName, renamingDataset.Name.CurrentName))
          {
            result.Add(renamingDataset);
          }
        }
      }
      // Every other checked dataset aiming at the same new name is added as well, whether or not
      // the workspace check above passed.
      result.AddRange(this.Datasets.FindAll(b => !b.Equals(dataset) && b.IsChecked && dataset.NameMatches(b.Dataset, dataset.Name.NewName, b.Name.NewName)));

      return result;
    }

    private static string GetWorkspaceKey(IWorkspace workspace)
    {
      if (workspace == null)
      {
        return string.Empty;
      }
      // Uses the connection string and falls back to PathName when reading it throws or it is
      // empty.
      IWorkspaceName2 workspaceName = (IWorkspaceName2)((IDataset)workspace).FullName;
      string text = string.Empty;
      try
      {
        text = workspaceName.ConnectionString;
      }
      catch (Exception)
      {
      }
      if (string.IsNullOrEmpty(text))
      {
        return workspace.PathName;
      }
      return text;
    }

    private static bool ExistsInWorkspace(IWorkspace workspace, RenamingDataset dataset)
    {
      string nameForCheckingExisting = dataset.Name.NameForCheckingExisting;
      // For a raster band, the name is compared with the band names of its own raster dataset
      // instead of the workspace. If that raster is not a band collection, the workspace search
      // below is used.
      IRasterBand rasterBand = dataset.Dataset as IRasterBand;
      if (rasterBand != null)
      {
        IRasterBandCollection rasterBandCollection = rasterBand.RasterDataset as IRasterBandCollection;
        if (rasterBandCollection != null)
        {
          IEnumRasterBand enumRasterBand = rasterBandCollection.Bands;
          enumRasterBand.Reset();
          IRasterBand band;
          while ((band = enumRasterBand.Next()) != null)
          {
            if (dataset.NameMatches(band as IDataset, band.Bandname, nameForCheckingExisting))
            {
              return true;
            }
          }
          return false;
        }
      }
      return DatasetGroup.ContainsName(workspace.get_DatasetNames(esriDatasetType.esriDTAny), workspace, dataset, nameForCheckingExisting);
    }

    private static bool ContainsName(IEnumDatasetName datasetNames, IWorkspace workspace, RenamingDataset dataset, string name)
    {
      datasetNames.Reset();
      // In SDE workspaces names are qualified before comparison, so they match the qualified form.
      bool flag = workspace.IsSdeWorkspace();
      IDatasetName datasetName;
      while ((datasetName = datasetNames.Next()) != null)
      {
        string text = (!flag) ? datasetName.Name : DatasetUtils.GetQualifiedDatasetName(workspace, datasetName.Name);
        // A match also requires the same dataset type.
        if (datasetName.Type == dataset.Dataset.Type && dataset.NameMatches(datasetName, text, name))
        {
          return true;
        }
        // Subsets are searched recursively, except inside raster catalogs; GetSubsetNames gives
        // null when SubsetNames throws.
        if (datasetName.Type != esriDatasetType.esriDTRasterCatalog)
        {
          IEnumDatasetName subsetNames = DatasetGroup.GetSubsetNames(datasetName);
          if (subsetNames != null && DatasetGroup.ContainsName(subsetNames, workspace, dataset, name))
          {
            return true;
          }
        }
      }
      return false;
    }

    private static IEnumDatasetName GetSubsetNames(IDatasetName datasetName)
    {
      try
      {
        return datasetName.SubsetNames;
      }
      catch (Exception)
      {
        return null;
      }
    }

    internal List<RenamingResultInfo> GetRenameResults(SoldeVik.Common.Converters.TrackCancelHelper trackCancel)
    {
      List<RenamingResultInfo> list = new List<RenamingResultInfo>(this.Datasets.Count);
      // Gives one result per checked dataset, in current list order.
      foreach (RenamingDataset renamingDataset in from d in this.Datasets
                                                  where d.IsChecked
                                                  select d)
      {
        list.Add(renamingDataset.ApplyRename(trackCancel));
      }
      return list;
    }

    internal void ApplyNameGenerator(MaskSettings settings, MaskFactory.MaskContext context, ref int counter, bool refresh = true)
    {
      // Unless the sequence is automatic, numbering restarts at 0 for this group. Otherwise it
      // continues from the caller's value: with counter 5 and three datasets, the names use 5, 6
      // and 7, and the caller gets back 8.
      if (settings.Counter.SequenceType != MaskSettings.SequenceType.Automatic)
      {
        counter = 0;
      }
      foreach (RenamingDataset renamingDataset in this.Datasets)
      {
        try
        {
          string newName = context.GenerateName(renamingDataset, counter);
          renamingDataset.Name.NewName = newName;
        }
        catch (ApplicationException)
        {
          // A name generation failure leaves an empty new name.
          renamingDataset.Name.NewName = string.Empty;
        }
        if (refresh)
        {
          renamingDataset.RefreshState(false, null);
        }
        // The counter advances even when generation failed, so later datasets keep their positions
        // in the sequence.
        counter++;
      }
    }

    internal void RefreshAll()
    {
      foreach (RenamingDataset renamingDataset in this.Datasets)
      {
        renamingDataset.RefreshState(false, null);
      }
    }

    /// <summary>
    /// Returns null when the dataset is not in the group.
    /// </summary>
    internal RenamingDataset ApplyNameToDataset(MaskSettings settings, MaskFactory.MaskContext context, ref int counter, RenamingDataset dataset, bool refresh = true)
    {
      if (settings.Counter.SequenceType != MaskSettings.SequenceType.Automatic)
      {
        counter = 0;
      }
      // The counter advances once for each dataset before the target, so the target gets the
      // number a full pass would give it. For example, a third dataset with counter 0 uses 2. The
      // counter is not incremented after the target.
      foreach (RenamingDataset renamingDataset in this.Datasets)
      {
        if (dataset.Equals(renamingDataset))
        {
          try
          {
            string newName = context.GenerateName(dataset, counter);
            dataset.Name.NewName = newName;
          }
          catch (ApplicationException)
          {
            dataset.Name.NewName = string.Empty;
          }
          if (refresh)
          {
            dataset.RefreshState(true, null);
          }
          return dataset;
        }
        counter++;
      }
      return null;
    }

    internal void SortDatasets<TKey>(Func<RenamingDataset, TKey> keySelector, System.Windows.Forms.SortOrder sortOrder)
    {
      // Replaces the list with a newly ordered copy; the Position values are left as they were.
      this.Datasets = this.Datasets.OrderDatasets(keySelector, sortOrder).ToList();
    }

    internal void ClearDatasets()
    {
      this.Datasets.Clear();
    }

    public bool Equals(DatasetGroup other)
    {
      // A null other is never equal.
      return other != null && WorkspaceExtensions.Equals(this.Workspace, other.Workspace);
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as DatasetGroup);
    }

    public override int GetHashCode()
    {
      return this.WorkspaceKey.GetHashCode();
    }
  }
}
