using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core.Utilities {
    public partial class XtGpUtilities {
        /// <summary>
        /// Build an input parameter for the given path and dataset type, then generate the default output value from it.
        /// </summary>
        /// <param name="gpEnvManager">the gp environment manager</param>
        /// <param name="toolName">the tool name</param>
        /// <param name="outParam">the out parameter to check/generate value</param>
        /// <param name="inPath">the input's path last used</param>
        /// <param name="inDatasetType">the input dataset's type</param>
        /// <param name="forceGenerate">flag indicates forcing to generate new one if needed. Default value is false</param>
        /// <param name="useEmptyOutParameter">flag indicates using empty string for OutParameter if needed. Default value is false.</param>
        /// <param name="overwrite">flag indicates overriding an existing output with the generated one value. Default value is false</param>
        public static void GenerateDefaultOutputValue(object gpEnvManager, string toolName, IXtParameter outParam,
            string inPath, XtDatasetType inDatasetType, bool forceGenerate = false, bool useEmptyOutParameter = false, bool overwrite = false)
        {
            IXtParameter inParam = null;
            switch (inDatasetType)
            {
                case XtDatasetType.FeatureClass:
                    inParam = new XtFeatureLayerParameter(toolName, global::IxdaVan.StringLookup.GetMessage("", 60730), XtParameterType.Required, XtParameterDirection.Input);
                    break;
                case XtDatasetType.Table:
                    inParam = new XtTableViewParameter(toolName, global::IxdaVan.StringLookup.GetMessage("", 60730), XtParameterType.Required, XtParameterDirection.Input, false);
                    break;
                case XtDatasetType.File:
                    inParam = new XtFileParameter(toolName, global::IxdaVan.StringLookup.GetMessage("", 60730), XtParameterType.Required, XtParameterDirection.Input);
                    break;
                case XtDatasetType.Workspace:
                    inParam = new XtWorkspaceParameter(toolName, global::IxdaVan.StringLookup.GetMessage("", 60730), XtParameterType.Required, XtParameterDirection.Input, false, true);
                    break;
                case XtDatasetType.RasterDataset:
                    inParam = new XtRasterLayerParameter(toolName, global::IxdaVan.StringLookup.GetMessage("", 60730), XtParameterType.Required, XtParameterDirection.Input);
                    break;
                case XtDatasetType.RasterBand:
                    break;
                case XtDatasetType.Tin:
                    break;
                case XtDatasetType.CadDrawing:
                    break;
                case XtDatasetType.RasterCatalog:
                    break;
            }
            var inParamAsDataSource = inParam as IXtDataSourceParameter;
            if (inParamAsDataSource != null)
            {
                inParamAsDataSource.DataSourcePath = inPath;
            }
            else
            {
                var inParamAsFile = inParam as IXtFileParameter;
                if (inParamAsFile != null)
                    inParamAsFile.FullName = inPath;
            }
            if (inParam == null)
                return;
            GenerateDefaultOutputValue(gpEnvManager, toolName, outParam, inParam, forceGenerate, useEmptyOutParameter, overwrite);
        }

        /// <summary>
        /// If the path of current value is from scratch workspace, adjust it with an appropriate path.
        /// </summary>
        /// <param name="gpValue">the gpValue containing the input path</param>
        /// <param name="defaultValue">the default gpValue to save back computed path</param>
        /// <param name="defaultName">the default name to use with default value in case current path is not available</param>
        /// <param name="gpEnvManager">the gp environment manager</param>
        /// <param name="parameter">the gp parameter</param>
        /// <param name="toolId">ID of the tool</param>
        /// <returns>adjusted output</returns>
        private static IGPValue ResolveOutputValue(IGPValue gpValue, IGPValue defaultValue, string defaultName,
            IGPEnvironmentManager gpEnvManager, string tool, IGPParameter parameter, int toolId)
        {
            IScratchWorkspaceFactory scratch = null;
            try
            {
                string currentPath = gpValue.GetAsText();
                if (string.IsNullOrWhiteSpace(currentPath))
                    return gpValue;
                string currentFolder = Path.GetDirectoryName(currentPath);
                if (string.IsNullOrWhiteSpace(currentFolder))
                    return gpValue;
                scratch = (IScratchWorkspaceFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(ScratchWorkspaceFactoryClass).GUID));
                string scr = scratch.DefaultScratchWorkspace.PathName;
                if (string.IsNullOrWhiteSpace(scr))
                    return gpValue;

                string scratchFolder = Path.GetDirectoryName(scr);
                if (string.IsNullOrWhiteSpace(scratchFolder) || !string.Equals(currentFolder, scratchFolder, StringComparison.OrdinalIgnoreCase))
                    return gpValue;

                var arcMapDefaultDatabase = ArcGisUtils.Application as IGxCatalogDefaultDatabase;
                if (arcMapDefaultDatabase != null)
                {
                    var defaultWs = arcMapDefaultDatabase.DefaultDatabaseName.PathName;
                    var clone = defaultValue as IClone;
                    var newDefaultValue = clone?.Clone() as IGPValue;
                    if (newDefaultValue != null)
                    {
                        newDefaultValue.SetAsText(Path.Combine(defaultWs, defaultName ?? tool));
                    }
                    return GpUtilities.GenerateDefaultOutputValue(gpEnvManager, tool, parameter, newDefaultValue, null,
                        toolId);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to process path: " + gpValue.GetAsText() + ". Use default output value.");
            }
            finally
            {
                if (scratch != null)
                    Marshal.ReleaseComObject(scratch);
            }
            return gpValue;
        }

        /// <summary>
        /// Give a raster dataset path the default raster extension when it is stored outside a geodatabase or raster workspace.
        /// </summary>
        /// <param name="path">the raster dataset path</param>
        /// <returns>the path with the default raster extension, or the given path if no extension is needed</returns>
        public static string GetAppropriateRasterDatasetLocation(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            string name;
            IWorkspace workspace;
            IFeatureDataset featureDataset;
            IDatasetName datasetName = null;
            ParseTableOrFeatureClassPath(path, out name, out workspace, out featureDataset, datasetName);
            if (workspace == null || workspace.IsFileGdbWorkspace() || workspace.IsPersonalGdbWorkspace())
                return path;
            if (workspace.IsSdeWorkspace())
                return path;
            if (workspace.IsRasterWorkspace())
                return path;
            string extension = GetDefaultRasterExtension();
            return Path.ChangeExtension(path, extension).TrimEnd(new char[] { '.' });
        }

        /// <summary>
        /// Make the value's path unique: shorten the name to the maximum length and append a number while a dataset with that path exists.
        /// </summary>
        /// <param name="gpValue">the value holding the path</param>
        /// <param name="maxLength">maximum length allowed for the name</param>
        private static void MakeUniqueName(IGPValue gpValue, int maxLength)
        {
            if (!DatasetExist(gpValue))
                return;
            var gpDataElement = gpValue as IDataElement;
            string name = gpDataElement.GetBaseName();
            string path = gpDataElement.GetPath();
            if (!string.IsNullOrWhiteSpace(path) && path[path.Length-1] == Path.VolumeSeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
            }

            if (name.Length > maxLength)
            {
                name = name.Substring(0, maxLength);
                gpValue.SetAsText(Path.Combine(path, name));
            }
            // if not found, return immediately, our work is done.
            if (!DatasetExist(gpValue))
                return;
            for (int i = 1;; i++)
            {
                string suffix = i.ToString();
                int extra = name.Length + suffix.Length - maxLength;
                string newName = extra > 0 ? name.Substring(0, name.Length - extra) + suffix : name + suffix;
                string testPath = Path.Combine(path, newName);
                gpValue.SetAsText(testPath);
                // if not found, return immediately, our work is done.
                if (!DatasetExist(gpValue))
                    return;
            }
        }

        /// <summary>
        /// Get the given path without its file name.
        /// </summary>
        /// <param name="path">the full path</param>
        /// <returns>the containing path, the path itself if it has no parent part, otherwise empty string</returns>
        private static string TrimFileName(string path)
        {
            string lastPart = Path.GetFileName(path);
            if (lastPart == path)
                return path;
            int iIndex = path.LastIndexOf(lastPart);
            if (iIndex >= 0)
                return path.Substring(0, iIndex - 1);
            return string.Empty;
        }

        /// <summary>
        /// Re-path a dataset with a new containing path
        /// </summary>
        /// <param name="workspace">the containing workspace</param>
        /// <param name="gpValue">IGpValue to re-path with</param>
        /// <param name="name">the dataset name</param>
        private static void SetWorkspaceOutputPath(IWorkspace workspace, IGPValue gpValue, string name)
        {
            if (workspace == null)
                return;
            string dir = Path.GetDirectoryName(name);
            string fileName = Path.GetFileName(name);
            if (workspace.IsSdeWorkspace())
            {
                string workspaceSuffix = global::IxdaVan.StringLookup.GetMessage("", 59823);
                if (dir.EndsWith(workspaceSuffix, StringComparison.OrdinalIgnoreCase))
                    return;
                int index = dir.LastIndexOf(workspaceSuffix, StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                    return;
                dir = dir.Substring(0, index + workspaceSuffix.Length) + Path.DirectorySeparatorChar + fileName;
                gpValue.SetAsText(dir);
                return;
            }
            if (!workspace.IsFileGdbWorkspace() && !workspace.IsPersonalGdbWorkspace())
                return;
            string wsPath = workspace.PathName;
            if (wsPath.Length < dir.Length)
            {
                gpValue.SetAsText(Path.Combine(wsPath, fileName));
            }
        }

        private static void SetDatasetCatalogPath(IWorkspace workspace, IDatasetName datasetName, IDataElement dataElement)
        {
            string dir = dataElement.GetPath();
            if (!string.IsNullOrEmpty(dir) && dir[dir.Length - 1] == Path.VolumeSeparatorChar)
            {
                dir += Path.DirectorySeparatorChar;
            }
            string name = dataElement.GetBaseName();
            string workspaces = geoprocessor.GetEnvironmentValue("workspace") as string;
            if (string.IsNullOrEmpty(workspaces))
            {
                workspaces = GpUtilities.Workspace;
            }
            if (!(dataElement is IDEFile))
            {
                if (string.IsNullOrEmpty(workspaces) || !dir.StartsWith(workspaces, StringComparison.OrdinalIgnoreCase))
                {
                    name = QualifyDatasetName(workspace, datasetName, name);
                }
            }

            if ((dataElement is IDETable && !(dataElement is IDEFeatureClass)) || dataElement is IDERasterDataset)
            {
                if (datasetName != null && workspace != null)
                {
                    ISQLSyntax qualifier = (ISQLSyntax)workspace;
                    string schemaOwner;
                    string dbOwner;
                    string tableName;
                    qualifier.ParseTableName(datasetName.Name, out schemaOwner, out dbOwner, out tableName);
                    if (dir.IndexOf(tableName) >= 0)
                    {
                        dataElement.CatalogPath = dir.Replace(tableName, name);
                    }
                    return;
                }
            }

            if (datasetName != null && workspace != null && workspace.IsSdeWorkspace() && !(dataElement is IDEFile))
            {
                ISQLSyntax qualifier = (ISQLSyntax)workspace;
                string schemaOwner;
                string dbOwner;
                string tableName;
                qualifier.ParseTableName(datasetName.Name, out schemaOwner, out dbOwner, out tableName);
                string qualifiedName = string.Empty;
                if (!string.IsNullOrEmpty(schemaOwner))
                {
                    qualifiedName = qualifiedName + schemaOwner + ".";
                }
                if (!string.IsNullOrEmpty(dbOwner))
                {
                    qualifiedName = qualifiedName + dbOwner + ".";
                }
                qualifiedName += name;
                dataElement.CatalogPath = dataElement.CatalogPath.Replace(name, qualifiedName);
                return;
            }
            dataElement.CatalogPath = Path.Combine(dir, string.Join(string.Empty, name.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries)));
        }

        /// <summary>
        /// Assemble a fully-qualified feature class or table path in format dbName.ownerName.tableName
        /// </summary>
        /// <param name="workspace">the workspace contains the dataset</param>
        /// <param name="datasetName">the dataset name</param>
        /// <param name="currentPath">current computed path</param>
        /// <returns>new fully-qualified path</returns>
        private static string QualifyDatasetName(IWorkspace workspace, IDatasetName datasetName,
            string currentPath)
        {
            if (workspace == null)
                return currentPath;
            if (datasetName == null)
                return currentPath;
            esriWorkspaceType type = workspace.Type;
            switch (type)
            {
                case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                    IPropertySet workspaceProperties = WorkspaceConnectionProperty.GetConnectionProperties(workspace);
                    string ownerName =
                        WorkspaceConnectionProperty.GetProperty(
                            workspaceProperties,
                            "user") as string;
                    if (!string.IsNullOrWhiteSpace(ownerName) && currentPath.IndexOf(ownerName) >= 0)
                        ownerName = string.Empty;
                    string dbName = WorkspaceConnectionProperty.GetProperty(
                        workspaceProperties,
                        "database") as string;
                    if (string.IsNullOrWhiteSpace(
                        dbName))
                    {
                        dbName = string.Empty;
                    }
                    return (workspace as ISQLSyntax).QualifyTableName(ownerName, dbName, currentPath);
            }
            return currentPath;
        }
    }
}
