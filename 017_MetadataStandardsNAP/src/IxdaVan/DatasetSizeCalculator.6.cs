/*
 * Fills in a dataset's display names and size in megabytes, with one inspector per ArcGIS
 * workspace type. Each inspector's Process first checks the workspace type and throws
 * ArgumentException on a mismatch, then may read the workspace factory's class ID to choose how to
 * measure. Results go to the shared PrimaryName, SecondaryName and Ratio members: SecondaryName
 * comes from DescribeDataset, PrimaryName is a file or folder path, and Ratio is a byte count
 * passed through ToMegabytes. When a path is missing or a class ID is not matched, Process returns
 * without setting those members.
 */
using System;
using System.IO;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using MetadataEditor.Common.AL;

namespace IxdaVan {
  internal sealed partial class DatasetSizeCalculator : CustomSynchronizer {
    #region nested class

    private abstract partial class DatasetInspector {
      #region virtual

      /// <summary>
      /// Prefers the native type's description, reached through the dataset's FullName. It falls
      /// back to the dataset's Category when the name does not implement INativeTypeInfo, has no
      /// native type, or gives a null or empty description.
      /// </summary>
      protected virtual string DescribeDataset(IDataset e) {
        string result = null;
        INativeTypeInfo nativeTypeInfo = e.FullName as INativeTypeInfo;

        if (nativeTypeInfo != null && nativeTypeInfo.NativeType != null) {
          result = nativeTypeInfo.NativeType.Description;
        }

        if (string.IsNullOrEmpty(result)) {
          result = e.Category;
        }

        return result;
      }

      #endregion

      #region static methods

      /// <summary>
      /// Uses binary megabytes, so 1048576 bytes gives 1.0 and 524288 bytes gives 0.5. The
      /// floating-point divisor keeps the fraction instead of truncating it.
      /// </summary>
      protected static double ToMegabytes(long e) {
        return e / 1048576.0;
      }

      #endregion
    }

    #endregion

    #region DatabaseSynchronizer class

    private class DatabaseSynchronizer : DatasetInspector {
      #region readonly

      internal static readonly Guid DatabaseClassIdOne = GetClassGuid(@"{DD48C96A-D92A-11D1-AA81-00C04FA33A15}");
      internal static readonly Guid DatabaseClassIdTwo = GetClassGuid(@"{7A566982-61A0-11D1-AA5D-00C04FA33A15}");
      internal static readonly Guid DatabaseClassIdThree = GetClassGuid(@"{71FE75F0-EA0C-4406-873E-B7D53748AE7E}");
      internal static readonly Guid DatabaseClassIdFour = GetClassGuid(@"{00D6E9D5-1298-4147-A5B2-B6DDDF845CED}");

      #endregion

      #region Process

      /// <summary>
      /// Accepts only remote database workspaces and records just the dataset description. No path
      /// or size is set here.
      /// </summary>
      public override void Process(IDataset e) {
        if (e.Workspace.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace) {
          throw new ArgumentException(@"bwh20", @"bwh25");
        }

        SecondaryName = DescribeDataset(e);
      }

      #endregion
    }

    #endregion

    #region FolderSynchronizer class

    private class FolderSynchronizer : DatasetInspector {
      #region readonly

      internal static readonly Guid FolderClassIdOne = GetClassGuid(@"{DD48C96A-D92A-11D1-AA81-00C04FA33A13}");
      internal static readonly Guid FolderClassIdTwo = GetClassGuid(@"{CD55237C-2C74-4A04-886C-6C02DFDBFDE5}");
      internal static readonly Guid FolderClassIdThree = GetClassGuid(@"{547F9E1F-A6A8-4A84-B1E2-A67F69EAAE2A}");
      internal static readonly Guid FolderClassIdFour = GetClassGuid(@"{FF182CA5-1F61-4FDA-ADC7-C73E215857DB}");

      #endregion

      #region Process

      public override void Process(IDataset e) {
        if (e.Workspace.Type != esriWorkspaceType.esriLocalDatabaseWorkspace) {
          throw new ArgumentException(@"bwh26", @"bwh25");
        }

        // The factory class ID arrives as a COM UID. Its string form is parsed into a Guid so it
        // can be compared with the class ID fields.
        string value = ((IUID)e.Workspace.WorkspaceFactory.GetClassID()).Value.ToString();
        Guid classId = new Guid(value);

        // These two factory kinds store the workspace as a single file, so the measured size is
        // the length of that one file. If the file is missing, every result member is left unset.
        if (classId.Equals(FolderClassIdOne) || classId.Equals(FolderClassIdFour)) {
          if (!File.Exists(e.Workspace.PathName)) {
            return;
          }

          PrimaryName = e.Workspace.PathName;
          Ratio = ToMegabytes(new FileInfo(e.Workspace.PathName).Length);
          SecondaryName = DescribeDataset(e);
          return;
        }

        // Only these other two factory kinds are treated as folders. Any other class ID leaves the
        // results unset.
        if (!classId.Equals(FolderClassIdTwo) && !classId.Equals(FolderClassIdThree)) {
          return;
        }

        if (!Directory.Exists(e.Workspace.PathName)) {
          return;
        }

        PrimaryName = e.Workspace.PathName;
        SecondaryName = DescribeDataset(e);

        // Sums every file under the workspace folder, including subfolders. For example, a visible
        // 1048576-byte file, a visible 524288-byte file and a hidden file together give a Ratio of
        // 1.5.
        long totalSize = 0L;
        string[] files = Directory.GetFiles(e.Workspace.PathName, @"*.*", SearchOption.AllDirectories);

        for (int index = 0; index < files.Length; index++) {
          string file = files[index];

          // A file is counted only when none of the hidden, system or temporary bits is set,
          // because the masked value must be zero.
          if ((File.GetAttributes(file) & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) == 0) {
            totalSize += new FileInfo(file).Length;
          }
        }

        Ratio = ToMegabytes(totalSize);
      }

      #endregion
    }

    #endregion

    #region DispatchSynchronizer class

    private partial class DispatchSynchronizer : DatasetInspector {
      #region readonly

      internal static readonly Guid DispatchClassIdOne = GetClassGuid(@"{71FE75F0-EA0C-4406-873E-B7D53748AE7E}");
      internal static readonly Guid DispatchClassIdTwo = GetClassGuid(@"{DD48C96A-D92A-11D1-AA81-00C04FA33A15}");
      internal static readonly Guid DispatchClassIdThree = GetClassGuid(@"{00D6E9D5-1298-4147-A5B2-B6DDDF845CED}");
      internal static readonly Guid DispatchClassIdFour = GetClassGuid(@"{7A566982-61A0-11D1-AA5D-00C04FA33A15}");
      internal static readonly Guid DispatchClassIdFive = GetClassGuid(@"{8C26BB17-E76F-4188-A2A4-E1FE8A116DE6}");
      internal static readonly Guid DispatchClassIdSix = GetClassGuid(@"{620D1085-57BE-4769-86AA-07DD115F99E5}");
      internal static readonly Guid DispatchClassIdSeven = GetClassGuid(@"{225A0D18-B25F-49BA-8523-9ABF3D138556}");
      internal static readonly Guid DispatchClassIdEight = GetClassGuid(@"{F29E1E25-B93E-11D2-9EB8-00C04F8EDEAF}");
      internal static readonly Guid DispatchClassIdNine = GetClassGuid(@"{55687754-B431-11D2-9EB8-00C04F8EDEAF}");
      internal static readonly Guid DispatchClassIdTen = GetClassGuid(@"{9695B69C-5346-4B67-B89A-2839F5837F57}");
      internal static readonly Guid DispatchClassIdEleven = GetClassGuid(@"{D1B64030-7FA3-11D3-8181-0008C7002F9D}");

      #endregion

      #region Process

      /// <summary>
      /// Accepts only file system workspaces, then picks one measuring method based on the
      /// factory's class ID.
      /// </summary>
      public override void Process(IDataset e) {
        if (e.Workspace.Type != esriWorkspaceType.esriFileSystemWorkspace) {
          throw new ArgumentException(@"bwh22", @"bwh25");
        }

        string value = ((IUID)e.Workspace.WorkspaceFactory.GetClassID()).Value.ToString();
        Guid classId = new Guid(value);

        // Four of the listed class IDs return at once and record nothing, as does any ID that
        // matches none of the checks below.
        if (classId.Equals(DispatchClassIdOne)) {
          return;
        }

        if (classId.Equals(DispatchClassIdTwo)) {
          MeasureFeatureClassFile(e);
          return;
        }

        if (classId.Equals(DispatchClassIdThree)) {
          return;
        }

        if (classId.Equals(DispatchClassIdFour)) {
          MeasureFilesByExtension(e);
          return;
        }

        if (classId.Equals(DispatchClassIdFive)) {
          MeasureCoverageFiles(e);
          return;
        }

        if (classId.Equals(DispatchClassIdSix)) {
          MeasureDirectoryContents(e);
          return;
        }

        if (classId.Equals(DispatchClassIdSeven)) {
          return;
        }

        if (classId.Equals(DispatchClassIdEight)) {
          SyncDatasetFile(e);
          return;
        }

        if (classId.Equals(DispatchClassIdNine)) {
          MeasureShapefileSet(e);
          return;
        }

        if (classId.Equals(DispatchClassIdTen)) {
          return;
        }

        if (classId.Equals(DispatchClassIdEleven)) {
          MeasureDatasetByName(e);
        }
      }

      #endregion

      #region private methods

      /// <summary>
      /// Both the directory check and the existence check must pass before any result is written.
      /// PrimaryName is the workspace folder joined with the dataset name.
      /// </summary>
      private void SyncDatasetFile(IDataset e) {
        if (!e.Workspace.IsDirectory()) {
          return;
        }

        if (!e.Workspace.Exists()) {
          return;
        }

        PrimaryName = Path.Combine(e.Workspace.PathName, e.Name);
        SecondaryName = DescribeDataset(e);

        // Ratio is set only when FullName exposes IDatasetNameFileSize. Otherwise Ratio keeps
        // whatever value it already had.
        IDatasetNameFileSize fileSize = e.FullName as IDatasetNameFileSize;

        if (fileSize != null) {
          // Size64 is converted to long first, because ToMegabytes takes a long byte count.
          Ratio = ToMegabytes(Convert.ToInt64(fileSize.Size64));
        }
      }

      #endregion
    }

    #endregion
  }
}
