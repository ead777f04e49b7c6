/*
 * Measures the on-disk size of datasets in directory workspaces, with one method for each storage
 * layout: a feature dataset file, a folder, a size taken from the dataset name or a single file, a
 * shapefile part, files grouped by a .tic marker, and a fixed list of coverage extensions. Each
 * method writes the inherited PrimaryName (the measured path), SecondaryName (from
 * DescribeDataset) and Ratio (ToMegabytes of a byte count). It returns early when a check fails,
 * leaving those values as they were, so callers cannot assume they were refreshed.
 * ScopeCodeMatcher tests a string against one stored scope code.
 */
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.AL;
using System;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

 
namespace IxdaVan
{
  internal sealed partial class DatasetSizeCalculator : MetadataEditor.Common.AL.CustomSynchronizer
  {
    #region Extensiones
    private partial class DispatchSynchronizer : DatasetInspector
    {
      #region Overrides
      /// <summary>
      /// Measures the file named after the containing feature dataset, not the feature class
      /// itself.
      /// </summary>
      private void MeasureFeatureClassFile(IDataset e)
      {
        // Directories & exist
        if (!e.Workspace.IsDirectory() || !e.Workspace.Exists()) return;

        // Layer?
        var l = e as IFeatureLayer;
        IFeatureClass c;
        // A feature layer is used only when LayerChecker accepts it; otherwise the dataset itself
        // is tried as a feature class, and anything else ends here.
        if (l != null && LayerChecker.IsLayerValid(l, true))
          c = l.FeatureClass; // layer realmente (agrupaciones no cuentan)
        else
          c = e as IFeatureClass; // featureclass?
        if (c == null) return;
        // Check dataset - ver 2.3.1, c.FeatureDataset puede ser null
        if (c.FeatureDataset == null) return;
        // The measured path is the workspace directory plus the feature dataset's browse name.
        var mat = Path.Combine(e.Workspace.PathName, c.FeatureDataset.BrowseName);
        if (!File.Exists(mat)) return; // en referenciales no creados, no existe la clase en FD
        SecondaryName = DescribeDataset((IDataset) c.FeatureDataset);
        PrimaryName = mat;
        // The names are set only after the file is confirmed to exist, so all three values are
        // updated together or not at all.
        Ratio = ToMegabytes(new FileInfo(PrimaryName).Length);
      }

      private void MeasureDirectoryContents(IDataset e)
      {
        // Directories?
        if (!e.Workspace.IsDirectory() || !e.Workspace.Exists()) return;
        // Treats the dataset as a folder named after it inside the workspace directory.
        var path = Path.Combine(e.Workspace.PathName, e.Name);
        if (!Directory.Exists(path)) return;
        PrimaryName = path;
        SecondaryName = DescribeDataset(e);
        long length = 0L;
        // Directory.GetFiles without a search option lists only the top level, so files in
        // subfolders are not counted.
        var files = Directory.GetFiles(path, "*");
        for (int i = 0; i < files.Length; i++)
        {
          // Skips entries that vanish between listing and measuring, so a deleted file adds
          // nothing instead of making FileInfo.Length throw. For example, files of 1000 and 2000
          // bytes pass 3000 to ToMegabytes.
          if (!File.Exists(files[i])) continue;
          length += new FileInfo(files[i]).Length;
        }
        Ratio = ToMegabytes(length);
      }

      private void MeasureDatasetByName(IDataset e)
      {
        // Directories?
        if (!e.Workspace.IsDirectory() || !e.Workspace.Exists()) return;
        // Both names are set before any size is known, so if neither size source below applies,
        // the names change while Ratio keeps its previous value.
        PrimaryName = Path.Combine(e.Workspace.PathName, e.Name);
        SecondaryName = DescribeDataset(e);
        // A size reported through IDatasetNameFileSize takes precedence over reading the file on
        // disk.
        var fileSize = e.FullName as IDatasetNameFileSize;
        if (fileSize != null)
        {
          Ratio = ToMegabytes(Convert.ToInt64(fileSize.Size64));
          return;
        }
        if (File.Exists(PrimaryName))
          Ratio = ToMegabytes(new FileInfo(PrimaryName).Length);
      }

      /// <summary>
      /// Checks .shp first, then .dbf, and measures only the first one found. This method does no
      /// directory-workspace check.
      /// </summary>
      private void MeasureShapefileSet(IDataset e)
      {
        string[] extensions = { ".shp", ".dbf" }; 
       
        for (int i = 0; i < extensions.Length; i++)
        {
          string path = Path.Combine(e.Workspace.PathName, e.Name + extensions[i]);
          if (File.Exists(path))
          {
            PrimaryName = path;
            Ratio = ToMegabytes(new FileInfo(path).Length);
            SecondaryName = DescribeDataset(e);
            return;
          }
        }
      }

      private void MeasureFilesByExtension(IDataset e)
      {
        string[] files;
        long length = 0;

        // Directories?
        if (!e.Workspace.IsDirectory() || !e.Workspace.Exists()) return;
        // The name plus ".tic" must exist before any file of the group is counted.
        var path = Path.Combine(e.Workspace.PathName, e.Name + ".tic");
        if (!File.Exists(path)) return;
        PrimaryName = path;
        SecondaryName = DescribeDataset(e);
        // Sums every file in the workspace directory that matches the dataset name with any
        // extension, except those whose extension equals the DecodeString result, compared
        // case-insensitively.
        files = Directory.GetFiles(e.Workspace.PathName, e.Name + ".*");
        for (int i = 0; i < files.Length; i++)
        {
          if (string.Equals(Path.GetExtension(files[i]), StringDecryptor.DecodeString("", 62125), StringComparison.OrdinalIgnoreCase)) continue;
          length += new FileInfo(files[i]).Length;
        }
        Ratio = ToMegabytes(length);
      }

      private void MeasureCoverageFiles(IDataset e)
      {
        // Directories?
        if (!e.Workspace.IsDirectory() || !e.Workspace.Exists()) return;
        // The first of these twelve extensions marks the coverage and must exist; the loop below
        // counts it together with any others that are present.
        string[] extensions =
        {
          StringDecryptor.DecodeString("", 59724), StringDecryptor.DecodeString("", 63535),
          StringDecryptor.DecodeString("", 62519), StringDecryptor.DecodeString("", 59941),
          StringDecryptor.DecodeString("", 61854), StringDecryptor.DecodeString("", 60105),
          StringDecryptor.DecodeString("", 59658), StringDecryptor.DecodeString("", 58944),
          StringDecryptor.DecodeString("", 58708), StringDecryptor.DecodeString("", 63046),
          StringDecryptor.DecodeString("", 59020), StringDecryptor.DecodeString("", 63279)
        };
        string mainPath = Path.Combine(e.Workspace.PathName, e.Name + extensions[0]);
        if (!File.Exists(mainPath)) return;
        PrimaryName = mainPath;
        SecondaryName = DescribeDataset(e);
        long length = 0;
        for (int i = 0; i < extensions.Length; i++)
        {
          string path = Path.Combine(e.Workspace.PathName, e.Name + extensions[i]);
          if (!File.Exists(path)) continue;
          FileInfo fi = new FileInfo(path);
          length += fi.Length;
        }
        Ratio = ToMegabytes(length);
      }
      #endregion
    }
    #endregion

    #region Static
    private sealed class ScopeCodeMatcher
    {
      /// <summary>
      /// Set by the caller before MatchesScope is used.
      /// </summary>
      public MD_ScopeCode.Codes TargetScope;

      /// <summary>
      /// Returns true only when TryParseEnum's result for the given text equals TargetScope.
      /// </summary>
      internal bool MatchesScope(string e)
      {
        var v = TryParseEnum<MD_ScopeCode.Codes>(e);
        return v == TargetScope;
      }
    }
    #endregion
  }
}
