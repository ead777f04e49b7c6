using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.Properties;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.DataSourcesRaster;



namespace SoldeVik.Utils.AL
{
  /// <summary>
  /// &lt;para /&gt;
  /// &lt;para&gt;Расширения для таблиц ArcGIS.&lt;/para&gt;
  /// &lt;para&gt;Эти методы можно использовать в .Net коде подобно методам экземпляра. Подробности см. в документации по расширениям C#.&lt;/para&gt;
  /// &lt;para /&gt;
  /// </summary>
  public static partial class TableUtils
  {
    /// <summary>
    /// Создает новую таблицу
    /// </summary>
    /// <param name="workspace">Workspace ArcGIS (рабочая область хранения данных ArcGIS Geodatabase)</param>
    /// <param name="name">Имя таблицы</param>
    /// <param name="fields">Описание столбцов (полей) таблицы</param>
    /// <param name="configKeyword">Ключевое слово для загрузки данных в таблицу</param>
    /// <returns>Созданная таблица</returns>
    public static ITable CreateTable(IWorkspace workspace, string name, IFields fields, string configKeyword = "")
    {
      if (workspace == null)
        throw new ArgumentNullException(nameof (workspace));
      if ((object) name == null)
        throw new ArgumentNullException(nameof (name));
      if (name.Length == 0)
        throw new ArgumentException(Resources.ExTableNameCantBeEmpty);
      name = DatasetUtils.CorrectDatasetName(workspace, name, true);
      if (workspace is IWorkspace2 workspace2 && workspace2.NameExists[esriDatasetType.esriDTTable, name])
        return ((IFeatureWorkspace) workspace).OpenTable(name);
      UIDClass uidClass = new UIDClass();
      uidClass.Value = ObjectClassDescriptionClass.CLASSID;
      if (fields == null)
        fields = ((IObjectClassDescription) new ObjectClassDescriptionClass()).RequiredFields;
      DatasetUtils.CorrectFields(workspace, ref fields);
      ITable table;
      try
      {
        IFeatureWorkspace featureWorkspace = (IFeatureWorkspace) workspace;
        string name1 = name;
        IFields fields1 = fields;
        UID classId = (UID) uidClass;
        UID cLSID = (UID) null;
        string configKeyword1 = configKeyword;
        if ((configKeyword == null ? 0 : 1) == 0)
          configKeyword1 = string.Empty;
        table = featureWorkspace.CreateTable(name1, fields1, classId, cLSID, configKeyword1);
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "Ошибка создания таблицы");
        COMException comException = ex as COMException;
        if (comException != null)
        {
          int errorCode = comException.ErrorCode;
          if (errorCode == -2147220733 || errorCode == -2147220653 || errorCode == -2147220476 || errorCode == -2147216061)
            throw new Exception(string.Format(Resources.LocalizedText03, name));
        }
        throw new Exception(string.Format(Resources.LocalizedText05, name));
      }
      return table;
    }

    /// <summary>
    ///   Проверяет корректность имени выходной таблицы и исправляет ошибки в имени на месте.
    /// </summary>
    /// <param name="tableName">Имя выходной таблицы. Если имя содержит ошибки, видоизменяется.</param>
    /// <param name="workspace">Выходная рабочая область</param>
    /// <param name="fixedName">[out] исправленное имя выходной таблицы</param>
    public static bool CheckOutputTableName(
      string tableName,
      IWorkspace workspace,
      out string fixedName,
      out esriTableNameErrorType errorType)
    {
      if (WorkspaceExtensions.IsShapefileWorkspace(workspace))
      {
        bool flag = FileSystemNameChecker.ValidateFileName(workspace.PathName, tableName, out fixedName);
        errorType = flag ? esriTableNameErrorType.esriNoTableNameError : esriTableNameErrorType.esriInvalidStartingCharacter;
        return flag;
      }
      
      int err = new FieldCheckerClass { ValidateWorkspace = workspace }.ValidateTableName(tableName, out fixedName);
      errorType = (esriTableNameErrorType)err;
      if (err == 0)
        fixedName = tableName;
      return err == 0;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the specified <c>workspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the specified <c>workspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">The dataset name, cannot be <c>Nothing</c>.</param>
    /// <param name="workspaceFactoryGuid">The workspace factory CLSID value.</param>
    /// <returns>
    ///   <c>true</c> if the specified workspace factory (<c>workspaceGuid</c>) has created a dataset
    ///   with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDatasetOfWorkspaceFactory(
      IDatasetName datasetName,
      Guid workspaceFactoryGuid)
    {
      if ((object) datasetName == null)
        return false;
      return IsWorkspaceTypeEqual(datasetName.WorkspaceName, workspaceFactoryGuid);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset is of the specified <c>workspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the specified <c>workspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">The dataset, cannot be <c>Nothing</c>.</param>
    /// <param name="workspaceFactoryGuid">The workspace factory CLSID value.</param>
    /// <returns>
    ///   <c>true</c> if the given dataset was created using the specified workspace factory, <c>false</c> otherwise.
    /// </returns>
    public static bool IsDatasetOfWorkspaceFactory(
      IDataset dataset,
      Guid workspaceFactoryGuid)
    {
      if (dataset == null)
        return false;
      IWorkspace workspace1 = (IWorkspace) null;
      try
      {
        IWorkspace workspace2 = dataset as IWorkspace;
        if ((dataset is IWorkspace ? 1 : 0) == 0)
          workspace2 = dataset.Workspace;
        workspace1 = workspace2;
      }
      catch
      {
      }
      return IsWorkspaceTypeEqual(workspace1, workspaceFactoryGuid);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified workspace associated name is of the specified <c>workspaceFactory</c>
    ///  type; that is it checks whether a <c>workspaceName</c> is of the same type as a workspace factory specified by <c>workspaceGuid</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="workspaceName">The workspace's name (the name only, no connection is made). </param>
    /// <param name="workspaceFactoryGuid">The workspace factory CLSID value. </param>
    /// <returns></returns>
    public static bool IsWorkspaceTypeEqual(
      this IWorkspaceName workspaceName,
      Guid workspaceFactoryGuid)
    {
      IWorkspaceFactory workspaceFactory 
        = workspaceName != null ? workspaceName.WorkspaceFactory : (IWorkspaceFactory) null;
      return !((workspaceFactory == null ? 0 : 1) == 0) && IsWorkspaceTypeEqual(workspaceFactory, workspaceFactoryGuid);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified workspace is of the specified <c>workspaceFactory</c>
    ///  type; that is it checks whether a <c>workspace</c> is of the same type as a workspace factory specified by <c>workspaceGuid</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="workspace">The workspace, cannot be <c>Nothing</c>.</param>
    /// <param name="workspaceFactoryGuid">The workspace factory CLSID value. </param>
    /// <returns></returns>
    public static bool IsWorkspaceTypeEqual(
      this IWorkspace workspace,
      Guid workspaceFactoryGuid)
    {
      IWorkspaceFactory workspaceFactory 
        = workspace != null ? workspace.WorkspaceFactory : (IWorkspaceFactory) null;
      if ((workspaceFactory == null ? 0 : 1) == 0)
        return false;
      try
      {
        return IsWorkspaceTypeEqual(workspaceFactory, workspaceFactoryGuid);
      }
      finally
      {
        if (workspaceFactory != null && Marshal.IsComObject(workspaceFactory))
          Marshal.ReleaseComObject((object) workspaceFactory);
      }
    }

    private static bool IsWorkspaceTypeEqual(IWorkspaceFactory workspaceFactory, Guid workspaceFactoryGuid)
    {
      if ((workspaceFactory == null ? 0 : 1) == 0)
        throw new ArgumentNullException(nameof (workspaceFactory));
      return string.Equals(Convert.ToString(workspaceFactory.GetClassID().Value, (IFormatProvider) CultureInfo.InvariantCulture), workspaceFactoryGuid.ToString("B"), StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>CADWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>CADWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>CADWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsCADDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (CadWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>AccessWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>AccessWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>AccessWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsPGDBDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (AccessWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>FileGDBWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>FileGDBWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>FileGDBWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsFGDBDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (FileGDBWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>InMemoryWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>InMemoryWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>InMemoryWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsInMemoryDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (InMemoryWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>SdeWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>SdeWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>SdeWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSDEDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (SdeWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>ShapefileWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>ShapefileWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ShapefileWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsShapefileDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (ShapefileWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>SDCWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>SDCWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>SDCWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSDCDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (SDCWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>RasterWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>RasterWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>RasterWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsRasterDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (RasterWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>ExcelWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>ExcelWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ExcelWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsExcelDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (ExcelWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the dataset's workspace is of the <c>ArcInfoWorkspaceFactory</c>
    ///  type; that is it checks whether <c>dataset</c> was opened using the <c>ArcInfoWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">A <c>IDatasetName</c> interface to check.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ArcInfoWorkspaceFactory</c> has created a dataset with the given <c>datasetName</c>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsArcInfoDataset(IDatasetName datasetName)
    {
      return IsDatasetOfWorkspaceFactory(datasetName, typeof (ArcInfoWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>CADWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>CADWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>CADWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsCADDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (CadWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>AccessWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>AccessWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>AccessWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsPGDBDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (AccessWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>FileGDBWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>FileGDBWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>FileGDBWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsFGDBDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (FileGDBWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>InMemoryWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>InMemoryWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>InMemoryWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsInMemoryDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (InMemoryWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>SdeWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>SdeWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>SdeWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSDEDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (SdeWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>SDCWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>SDCWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>SDCWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSDCDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (SDCWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>ShapefileWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>ShapefileWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ShapefileWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsShapefileDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (ShapefileWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>TextFileWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>TextFileWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>TextFileWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsTextfileDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (TextFileWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>ArcInfoWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>ArcInfoWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ArcInfoWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsArcInfoDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (ArcInfoWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>RasterWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>RasterWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>RasterWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsRasterDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (RasterWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Determines whether the specified dataset's workspace is of the <c>ExcelWorkspaceFactory</c>
    ///  type; that is if it was opened using the <c>ExcelWorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">An <c>IDataset</c> interface to check. Cannot be <c>Nothing</c>.</param>
    /// <returns>
    ///   <c>true</c> if the <c>ExcelWorkspaceFactory</c> has created the specified dataset; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsExcelDataset(IDataset dataset)
    {
      return IsDatasetOfWorkspaceFactory(dataset, typeof (ExcelWorkspaceFactoryClass).GUID);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the read-only and non-editable field names.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="table">An attribute table.</param>
    /// <returns>A <c>List</c> of <c>String</c> with the names of fields that are read-only and non-editable.</returns>
    public static List<string> GetReadOnlyFieldNames(this IAttributeTable table)
    {
      List<string> readOnlyFieldNames = new List<string>();
      if (table is ITableFields tableFields)
      {
        int index = 0;
        int fieldCount = tableFields.FieldCount;
        while (index < fieldCount)
        {
          if (tableFields.get_FieldInfo(index) is IFieldInfo3 fieldInfo3 && fieldInfo3.Readonly)
            readOnlyFieldNames.Add(tableFields.get_Field(index).Name);
          ++index;
        }
      }
      return readOnlyFieldNames;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Converts an <c>ITable</c> into an <c>IAttributeTable</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="table">The table.</param>
    /// <returns></returns>
    /// <remarks>If the table is an <c>IAttributeTable</c> already, table is all you need. Otherwise,
    ///   create an instance of a layer (<c>StandaloneTable</c>, or <c>FeatureLayer</c> if the table
    ///   is a feature class) and return it. You may want to use the returned object to show in, say,
    ///   a <c>TableWindow</c>.</remarks>
    public static IAttributeTable ToAttributeTable(this ITable table)
    {
      // Are we done already?
      if (table is IAttributeTable result)
        return result;
      // No. Create wrapper.
      if (!(table is IFeatureClass featureClass))
      {
        StandaloneTableClass standaloneTableClass = new StandaloneTableClass()
        {
          Table = table
        };
        standaloneTableClass.Name = ((IDataset) standaloneTableClass).BrowseName;
        return standaloneTableClass as IAttributeTable;
      }
      FeatureLayerClass featureLayerClass = new FeatureLayerClass();
      featureLayerClass.FeatureClass = featureClass;
      featureLayerClass.Name = ((IDataset) featureLayerClass).BrowseName;
      return featureLayerClass as IAttributeTable;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Detects the <c>GxTableType</c> of a dataset name based on its <c>WorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="datasetName">The dataset name.</param>
    /// <returns>The <c>GxTableType</c> that corresponds the workspace factory of the dataset name specified.</returns>
    public static GxTableType DetectGxTableType(IDatasetName datasetName)
    {
      if (IsShapefileDataset(datasetName))
        return GxTableType.GxShapefileTableType;
      if (IsPGDBDataset(datasetName))
        return GxTableType.GxPGDBTableType;
      if (IsFGDBDataset(datasetName))
        return GxTableType.GxFGDBTableType;
      if (IsInMemoryDataset(datasetName))
        return GxTableType.GxFGDBTableType;
      return IsSDEDataset(datasetName) ? GxTableType.GxSDETableType : GxTableType.GxUnsupportedTableType;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Detects the <c>GxTableType</c> of a dataset based on its <c>WorkspaceFactory</c>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="dataset">The feature dataset.</param>
    /// <returns>The <c>GxTableType</c> that corresponds the workspace factory of the dataset specified.</returns>
    public static GxTableType DetectGxTableType(IDataset dataset)
    {
      if (IsShapefileDataset(dataset))
        return GxTableType.GxShapefileTableType;
      if (IsPGDBDataset(dataset))
        return GxTableType.GxPGDBTableType;
      if (IsFGDBDataset(dataset))
        return GxTableType.GxFGDBTableType;
      if (IsInMemoryDataset(dataset))
        return GxTableType.GxFGDBTableType;
      return IsSDEDataset(dataset) ? GxTableType.GxSDETableType : GxTableType.GxUnsupportedTableType;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Shows a table window (either a grid view, or a list view) of the attribute table given.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="application">An active <c>IApplication</c> object.</param>
    /// <param name="attributeTable">The attribute table to show.</param>
    public static void ShowTableWindow(IApplication application, IAttributeTable attributeTable)
    {
      ShowTableWindow(application, attributeTable, false);
    }

    /// <summary>
    /// Shows a table window of the attribute table given; with <paramref name="showSelected" />, only its selected rows.
    /// </summary>
    /// <param name="application">An active <c>IApplication</c> object.</param>
    /// <param name="attributeTable">The attribute table to show.</param>
    /// <param name="showSelected">Whether the window shows only the selected rows.</param>
    public static void ShowTableWindow(IApplication application, IAttributeTable attributeTable, bool showSelected)
    {
      ITableWindow tableWindow = new TableWindowClass()
      {
        Application = (object) application,
        TableSelectionAction = esriTableSelectionActions.esriSelectionActionSelectRows,
        Table = attributeTable.AttributeTable
      };
      tableWindow.ShowSelected = showSelected;
      tableWindow.Show(true);
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Refreshes the grid view of the table or a list view window that's showing <paramref name="attributeTable" />.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="application">The application.</param>
    /// <param name="attributeTable">The attribute table.</param>
    /// <remarks>
    /// The table window is retrieved through a thin wrapper instance of the class TableWindow.
    /// The wrapper's Table must be set BEFORE FindViaTable is called, and the selection action is set to esriSelectionActionSelectRows.
    /// 
    /// FindViaTable is used to access an ITableWindow, NOT FindViaView: FindViaView works only for the special case when 
    /// the grid view table is on top of the table of contents, while FindViaTable works in the general case.
    /// 
    /// Once the table window is found, its row identifiers are reread from its selection set. If the window shows the
    /// selected rows only, that mode is switched off for the reread and switched on again afterwards; then the window is refreshed.
    /// </remarks>
    public static void RefreshTableWindow(IApplication application, IAttributeTable attributeTable)
    {
      ITableWindow tableWindow = new TableWindowClass()
      {
        Application = (object) application,
        TableSelectionAction =esriTableSelectionActions.esriSelectionActionSelectRows,
        Table = attributeTable.AttributeTable
      }.FindViaTable(attributeTable.AttributeTable, false);
      if (tableWindow != null)
      {
        bool showSelected = tableWindow.ShowSelected;
        if (showSelected)
          tableWindow.ShowSelected = false;
        tableWindow.TableControl.RereadFIDs(tableWindow.SelectionSet);
        if (showSelected)
          tableWindow.ShowSelected = true;
        tableWindow.Refresh();
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Iterates over the rows in the table with a foreach statement.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="table">The source table.</param>
    /// <returns>A sequence of IRow interfaces.</returns>
    public static IEnumerable<IRow> GetTableRows(ITable table)
    {
      if (table == null)
        throw new ArgumentNullException(nameof (table));
      ICursor cursor = (ICursor) null;
      try
      {
        cursor = table.Search(new QueryFilterClass(), false);
        IRow row = cursor.NextRow();
        while ((row != null ? 1 : 0) != 0)
        {
          yield return row;
          row = cursor.NextRow();
        }
      }
      finally
      {
        if (cursor != null)
          Marshal.ReleaseComObject((object) cursor);
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the total number of rows in a table.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="attrTable">The input table. Can be a DataTable, attribute table, feature layer, etc.</param>
    /// <returns>The total number of rows in the table.</returns>
    public static int GetTotalRowsCount(IAttributeTable attrTable)
    {
      int selectedCount;
      int totalCount;
      GetRowsCount(attrTable, out selectedCount, out totalCount);
      return totalCount;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the total number of rows in a table and, for , attribute tables,
    /// in the selection set for that table.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="attrTable">The input table. Can be a DataTable, attribute table, feature layer, etc.</param>
    /// <param name="selectedCount">The selected rows count.</param>
    /// <param name="totalCount">The total number of rows.</param>
    public static void GetRowsCount(
      IAttributeTable attrTable,
      out int selectedCount,
      out int totalCount)
    {
      selectedCount = totalCount = 0;
      if (attrTable == null)
        return;
      try
      {
        ITable table = attrTable as ITable;
        if ((attrTable is ITable ? 0 : 1) == 1)
          table = attrTable.AttributeTable;
        if (table != null)
          totalCount = table.RowCount((IQueryFilter) new QueryFilterClass());
        ISelectionSet selectionSet = GetSelectionSet(attrTable);
        if (selectionSet != null)
          selectedCount = selectionSet.Count;
      }
      catch (Exception ex)
      {
        Logger.Error("Could not get rows count: ", ex);
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the selection set of a layer that implements ITableSelection such as IFeatureLayer, or
    /// of an attribute table that is also a layer.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="attributeTable">The table to check. This should be a valid attribute table.</param>
    /// <returns>The selection set or Nothing if an error occurs.</returns>
    public static ISelectionSet GetSelectionSet(this IAttributeTable attributeTable)
    {
      if (attributeTable is IDisplayTable displayTable)
        return displayTable.DisplaySelectionSet;
      if (attributeTable is IFeatureSelection featureSelection)
        return featureSelection.SelectionSet;
      return attributeTable is ITableSelection tableSelection ? tableSelection.SelectionSet : (ISelectionSet) null;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Returns True if there are selected records in a layer or standalone table. NB, in a standalone table, Extension method.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="attributeTable">The table to check.</param>
    /// <returns>True if table has some selected records, or false otherwise.</returns>
    public static bool HasSelection(this IAttributeTable attributeTable)
    {
      if (attributeTable == null)
        throw new ArgumentNullException(nameof (attributeTable));
      ISelectionSet selectionSet = attributeTable.GetSelectionSet();
      return !((selectionSet == null ? 0 : 1) == 0) && selectionSet.Count > 0;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Returns True if the table underlying a valid layer or standalone table has an ObjectID field. Extension method.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="attributeTable">The table to check.</param>
    /// <returns>True if the underlying table has an ObjectID field, or false otherwise.</returns>
    public static bool HasOID(this IAttributeTable attributeTable)
    {
      if (attributeTable == null)
        throw new ArgumentNullException(nameof (attributeTable));
      if (attributeTable is ILayer layer)
      {
        if ((!LayerChecker.IsLayerValid(layer, true) ? 0 : 1) == 0)
          return false;
      }
      if (attributeTable is IStandaloneTable standaloneTable && !TableChecker.IsTableValid(standaloneTable, true))
        return false;
      try
      {
        ITable attributeTable1 = attributeTable.AttributeTable;
        if (attributeTable1 != null)
          return attributeTable1.HasOID;
      }
      catch (COMException)
      {
      }
      return false;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the source table, i.e. the table that underlies the joins and relates.
    /// NB: Extension method.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="table">The joined table.</param>
    /// <returns>The actual data table for the join or relate.</returns>
    public static ITable GetSourceTable(this ITable table)
    {
      if (table == null)
        throw new ArgumentNullException(nameof (table));
      IDisplayTable displayTable;
      if ((displayTable = table as IDisplayTable) != null)
        table = GetRelQuerySourceTable(displayTable.DisplayTable);
      return GetRelQuerySourceTable(table);
    }

    private static ITable GetRelQuerySourceTable(ITable inTable)
    {
      return inTable is IRelQueryTable relQueryTable ? GetSourceTable(relQueryTable.SourceTable) : inTable;
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Adds a table to the active map, making sure the table is not there already.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="document">The source document. Cannot be Nothing</param>
    /// <param name="table">The table to add, cannot be Nothing.</param>
    public static void AddTableToTheMap(IMxDocument document, ITable table)
    {
      if (document == null)
        throw new ArgumentNullException(nameof (document));
      if (table == null)
        throw new ArgumentNullException(nameof (table));
      StandaloneTableClass standaloneTable = new StandaloneTableClass();
      standaloneTable.Table = table;
      IStandaloneTableCollection focusMap = (IStandaloneTableCollection) document.FocusMap;
      for (int index = 0; index <= focusMap.StandaloneTableCount - 1; ++index)
      {
        if (focusMap.get_StandaloneTable(index).Name == standaloneTable.Name)
          return;
      }
      focusMap.AddStandaloneTable((IStandaloneTable) standaloneTable);
      document.CurrentContentsView.Refresh((object) null);
      document.ActivatedView.Refresh();
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Adds a field that should be editable in both PGDB and FGDB and even outside of edit session.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="class">The feature class or table where to add a field.</param>
    /// <param name="field">The field that should be added.</param>
    public static void AddField(IClass @class, IField field)
    {
      if (@class == null)
        throw new ArgumentNullException(nameof (@class));
      if (field == null)
        throw new ArgumentNullException(nameof (field));
      ISchemaLock schemaLock = @class as ISchemaLock;
      bool flag = WorkspaceExtensions.IsPersonalGdbWorkspace(((IDataset) @class).Workspace);
      try
      {
        if (flag && schemaLock != null)
          schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
        try
        {
          @class.AddField(field);
        }
        catch (COMException ex)
        {
          if (ex.ErrorCode == -2147467259 && flag && schemaLock != null)
          {
            schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
            flag = false;
            @class.AddField(field);
            return;
          }
          throw;
        }
      }
      finally
      {
        if (!flag && schemaLock != null)
          schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Deletes a field that should be editable in both PGDB and FGDB and even outside of edit session.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="class">The feature class or table where to delete a field.</param>
    /// <param name="field">The field that should be deleted.</param>
    public static void DeleteField(IClass @class, IField field)
    {
      if (@class == null)
        throw new ArgumentNullException(nameof (@class));
      if (field == null)
        throw new ArgumentNullException(nameof (field));
      ISchemaLock schemaLock = @class as ISchemaLock;
      bool flag = WorkspaceExtensions.IsPersonalGdbWorkspace(((IDataset) @class).Workspace);
      try
      {
        if (flag && schemaLock != null)
          schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
        try
        {
          @class.DeleteField(field);
        }
        catch (COMException ex)
        {
          if (ex.ErrorCode == -2147467259 && flag && schemaLock != null)
          {
            schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
            flag = false;
            @class.DeleteField(field);
            return;
          }
          throw;
        }
      }
      finally
      {
        if (!flag && schemaLock != null)
          schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Copies a table to ArcGIS scratch workspace.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="inputTable">The input table.</param>
    public static CopyTableResult CopyTableToScratch(ITable inputTable)
    {
      if (inputTable == null)
        throw new ArgumentNullException(nameof (inputTable));
      try
      {
        IDataset inputDataset = inputTable as IDataset;
        if (inputDataset == null)
          return (CopyTableResult) null;
        IWorkspace workspace = inputDataset.Workspace;
        IDatasetName fullName = inputDataset.FullName as IDatasetName;
        IFields sourceFields = inputTable.Fields;
        IFields targetFields;
        IWorkspace workspace2 = WorkspaceExtensions.GetScratchWorkspaceFactory().CreateNewScratchWorkspace();
        if (workspace2 == null)
          return (CopyTableResult) null;
        if (!(workspace2 is IFeatureWorkspace featureWorkspace2))
          return (CopyTableResult) null;
        IDatasetName tableName = new TableNameClass();
        tableName.WorkspaceName = ((IDataset) workspace2).FullName as IWorkspaceName;
        tableName.Name = DatasetUtils.CorrectDatasetName(workspace2, fullName.Name, true);
        FieldCheckerClass fieldCheckerClass = new FieldCheckerClass();
        ((IFieldChecker) fieldCheckerClass).InputWorkspace = workspace;
        ((IFieldChecker) fieldCheckerClass).ValidateWorkspace = workspace2;
        IEnumFieldError ppFieldErrors;
        ((IFieldChecker) fieldCheckerClass).Validate(sourceFields, out ppFieldErrors, out targetFields);
        Dictionary<string, string> fieldNamesMapping =
          Enumerable.Range(0, sourceFields.FieldCount)
            .ToDictionary(i => sourceFields.get_Field(i).Name, i => targetFields.get_Field(i).Name);
        FeatureDataConverterClass featureDataConverter = new FeatureDataConverterClass();
        IEnumInvalidObject enumInvalidObject =
          ((IFeatureDataConverter) featureDataConverter).ConvertTable(fullName, (IQueryFilter) null,
            tableName, targetFields, (string) null, 100, 0);
        if (enumInvalidObject != null)
        {
          enumInvalidObject.Reset();
          while (enumInvalidObject.Next() != null)
          {
          }
        }
        return new CopyTableResult(featureWorkspace2.OpenTable(tableName.Name), fieldNamesMapping);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// &lt;para /&gt;
    /// &lt;para&gt;Gets the cursor for update for Cadastre 2.0 parcels. Use <c>ITableWrite2.UpdateRows</c> instead,
    /// see <a href="http://forums.esri.com/Thread.asp?c=158&amp;f=1711&amp;t=324422">Editing: law-abiding editors
    /// and scofflaws</a>.&lt;/para&gt;
    /// &lt;para /&gt;
    /// </summary>
    /// <param name="parcelTable">The parcel table.</param>
    /// <param name="selectionSet">The selection set.</param>
    /// <param name="queryFilter">The query filter.</param>
    /// <returns>An update cursor.</returns>
    public static ICursor GetParcelTableUpdateCursor(
      ITable parcelTable,
      ISelectionSet2 selectionSet,
      IQueryFilter queryFilter)
    {
      ISQLSyntax sqlSyntax = (ISQLSyntax) ((IDataset) parcelTable).Workspace;
      string identifierPrefix = sqlSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix);
      string identifierSuffix = sqlSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix);
      string oidFieldName = parcelTable.OIDFieldName;
      IEnumIDs idsOfSelection = selectionSet.IDs;
      List<int> oids = new List<int>();
      idsOfSelection.Reset();
      int oid;
      while ((oid = idsOfSelection.Next()) > 0)
        oids.Add(oid);
      if (oids.Count > 0 && oids.Count != parcelTable.RowCount((IQueryFilter) null))
      {
        string whereClause = string.Empty;
        int chunkCount = (oids.Count + 99) / 100;
        for (int chunk = 0; chunk < chunkCount; ++chunk)
        {
          whereClause = whereClause + identifierPrefix + oidFieldName + identifierSuffix + " = ";
          int count = Math.Min(100, oids.Count - 100 * chunk);
          for (int index = 0; index < count; ++index)
            whereClause = whereClause + oids[index + 100 * chunk] + "";
          whereClause = whereClause.Substring(0, whereClause.Length - 1) + "";
          if (chunk < chunkCount - 1)
            whereClause += "";
        }
        queryFilter.WhereClause = whereClause;
      }
      return parcelTable is ITableWrite2 tableWrite2 ? tableWrite2.UpdateRows(queryFilter, false) : (ICursor) null;
    }


    /// <summary>
    /// Copy result.
    /// </summary>
    public sealed class CopyTableResult
    {
      /// <summary>
      /// Build the result.
      /// </summary>
      /// <param name="table">The output table.</param>
      /// <param name="fieldNamesMapping">Dictionary containing source and target field names mapping (source => target).</param>
      public CopyTableResult(ITable table, System.Collections.Generic.IDictionary<string, string> fieldNamesMapping)
      {
        Table = table;
        FieldNamesMapping = fieldNamesMapping;
      }

      /// <summary>
      /// The output table.
      /// </summary>
      public ITable Table { get; private set; }

      /// <summary>
      /// Dictionary containing source and target field names mapping (source => target).
      /// </summary>
      public System.Collections.Generic.IDictionary<string, string> FieldNamesMapping { get; private set; }
    }

    public static ITable GetTable(this IAttributeTable attributeTable)
    {
      if (attributeTable == null)
        return (ITable) null;
      try
      {
        if (attributeTable is IDisplayTable displayTable)
          return displayTable.DisplayTable;
      }
      catch (COMException)
      {
      }
      try
      {
        return attributeTable.AttributeTable;
      }
      catch (COMException)
      {
      }
      return (ITable) null;
    }
  }
}
