/*
 * Fills in default output locations for geoprocessing tool parameters and keeps a default raster
 * extension in a process environment variable. GenerateDefaultOutputStorageValue derives an output
 * geodatabase path or workspace value from the input parameter. SetDefaultRasterExtension,
 * GetDefaultRasterExtension and RemoveDefaultRasterType share the variable named by
 * Constants.Settings.DefaultRasterExtension, and AdjustDefaultOutputRasterName reads it to decide
 * how to rewrite a raster output path. GetRasterExtension and GetRasterType map between
 * XtRasterType and file extensions, GetUniqueDatasetName picks a free short grid name, and
 * CorrectDirectoryName fixes the letter case of a raster's folder on disk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    public partial class XtGpUtilities
    {
        #region Methods

        /// <summary>
        /// Generates the default output storage value.
        /// </summary>
        /// <param name="gpEnvManager">The gp env manager.</param>
        /// <param name="toolName">Name of the tool.</param>
        /// <param name="outParam">The out param.</param>
        /// <param name="inParam">The in param.</param>
        /// <param name="forceGenerate">if set to <c>true</c> [force generate].</param>
        [SuppressMessage("ReSharper", "CSharpWarnings::CS0168")]
        public static void GenerateDefaultOutputStorageValue(object gpEnvManager, string toolName,
            IXtParameter outParam,
            IXtParameter inParam, bool forceGenerate = false)
        {
            // Nothing is generated when the input has no value or an empty value, and the output
            // parameter is left as it is.
            IGPValue inputValue = inParam.GpParameter.GpValue;
            if (inputValue == null || inputValue.IsEmpty())
            {
                return;
            }

            // An output the user already altered, or a configuration that turns default outputs
            // off, is kept unless forceGenerate is true.
            if ((outParam.GpParameter.Altered ||
                 !SoldeVik.Utils.Configurator.Configs.Configs.Instance.Behavior.GenerateDefaultOutputValue) &&
                !forceGenerate)
            {
                return;
            }

            // Altered is cleared first and set back to true below only when a value was actually
            // produced, so a failed lookup leaves the output marked as unaltered.
            outParam.GpParameter.Altered = false;
            IDatasetName featureDatasetName = null;
            IWorkspace workspace = null;
            var parameterDataType = outParam.GpParameter.GpParameter.DataType;
            try
            {
                // File inputs take their own branch, where the output becomes a geodatabase next
                // to the input file instead of a workspace lookup.
                var asLayerFile = inParam as IXtFileParameter;

                if (asLayerFile != null)
                {
                    if (!string.IsNullOrWhiteSpace(asLayerFile.FullName))
                    {
                        // Example: input C:\data\roads.lyr with toolName Buffer loses ".lyr"
                        // through ChangeExtension(…, null), so the output text becomes
                        // C:\data\roads_Buffer.gdb.
                        string nameNoExtension = Path.ChangeExtension(asLayerFile.FullName, null);
                        outParam.ValueAsText = nameNoExtension + @"_" + toolName + @".gdb";
                        outParam.GpParameter.Altered = true;
                    }
                }
                else
                {
                    // Other inputs are decoded as a table data element, and its catalog path is
                    // used to find the workspace that holds the data.
                    IDETable detable = GpUtilities.DecodeDETable(inParam.GpParameter.GpValue);

                    if (detable != null)
                    {
                        string catalogPath = ((IDataElement)detable).CatalogPath;
                        if (!string.IsNullOrWhiteSpace(catalogPath))
                        {
                            try
                            {
                                // The first attempt reads the path as a feature class name; its
                                // feature dataset is remembered so the output can point inside
                                // that dataset rather than the workspace root.
                                if (GpUtilities.CreateFeatureClassName(catalogPath) is IFeatureClassName
                                    featureClassName)
                                {
                                    featureDatasetName = featureClassName.FeatureDatasetName;
                                    if (featureClassName is IDatasetName name)
                                    {
                                        workspace = ((IName)name.WorkspaceName).Open() as IWorkspace;
                                    }
                                }

                                // If the feature class attempt gave no workspace without throwing,
                                // the same path is tried as a table name.
                                if (workspace == null)
                                {
                                    IDatasetName table = CreateTableName(catalogPath);
                                    if (table != null)
                                    {
                                        workspace = ((IName)table.WorkspaceName).Open() as IWorkspace;
                                    }
                                }
                            }
                            catch
                            {
                                // The raster attempt runs only when the feature class or table
                                // attempt threw, and the remote database attempt below runs only
                                // when the raster attempt also threw.
                                try
                                {
                                    if (GpUtilities.CreateRasterDatasetName(catalogPath) is IDatasetName rasterName)
                                    {
                                        workspace = ((IName)rasterName.WorkspaceName).Open() as IWorkspace;
                                    }
                                }
                                catch
                                {
                                    try
                                    {
                                        // The remote case needs the input's object to be a dataset
                                        // whose workspace is a remote database, and the path's
                                        // first segment must not equal the localized connection
                                        // prefix, compared ignoring case.
                                        IDataset dataset = (inParam as IXtDataSourceParameter)?.AoRef as IDataset;

                                        var remoteName = dataset?.FullName as IDatasetName;
                                        if (remoteName != null && remoteName.WorkspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace &&
                                            string.Compare(
                                                catalogPath.Split(new[]
                                                {
                                                    Path.DirectorySeparatorChar,
                                                    Path.AltDirectorySeparatorChar
                                                }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(),
                                                WorkspaceUtils.GetLocalizedConnectionPrefix(), true) != 0)
                                        {
                                            // The abbreviated path replaces catalogPath only when
                                            // it is not blank; otherwise the original path is
                                            // parsed below.
                                            string abbreviatedName =
                                                WorkspaceUtils.ConnectionUtils.AbbreviateRemotePathName(
                                                    catalogPath, remoteName.WorkspaceName);
                                            if (!string.IsNullOrWhiteSpace(abbreviatedName))
                                            {
                                                catalogPath = abbreviatedName;
                                            }

                                            var workspaceName =
                                                (GpUtilities.CreateFeatureClassName(
                                                    catalogPath) as IDatasetName)?.WorkspaceName as
                                                IName;
                                            // Without a workspace name the workspace stays null,
                                            // which sends control to the default database
                                            // fallback.
                                            workspace = workspaceName != null
                                                ? NameUtils.OpenSilent(workspaceName) as IWorkspace
                                                : null;
                                        }

                                    }
                                    catch { }

                                    // This fallback is reached only after the feature class or
                                    // table and raster attempts both threw; it uses the
                                    // application's default database when no workspace was found
                                    // or IsWorkspaceAccessible rejects its path.
                                    if (workspace == null ||
                                        !IsWorkspaceAccessible(workspace.PathName))
                                    {
                                        workspace =
                                            ((ArcGisUtils.Application as IGxCatalogDefaultDatabase)
                                            ?.DefaultDatabaseName as IName)?.Open()
                                                as IWorkspace;
                                    }
                                }
                            }
                        }
                    }

                    // The workspace, possibly null, becomes a GP value; when a feature dataset was
                    // found its name is appended, so C:\data\city.gdb becomes
                    // C:\data\city.gdb\Transport.
                    var valueOut = GpUtilities.MakeGPValueFromObject(workspace);
                    if (featureDatasetName != null)
                    {
                        string gdbpath = valueOut.GetAsText();
                        gdbpath += Path.DirectorySeparatorChar + featureDatasetName.Name;
                        valueOut.SetAsText(gdbpath);
                    }

                    // The value is assigned even when it is empty, but Altered is set only for a
                    // non-empty value.
                    outParam.GpParameter.GpValue = valueOut;
                    if (valueOut != null && !valueOut.IsEmpty())
                    {
                        outParam.GpParameter.Altered = true;
                    }
                }

                // Both notifications run after either branch so listeners of the text and the
                // display value see the new output; any exception in this method is swallowed by
                // the outer catch.
                outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
            catch { }
        }

        /// <summary>
        /// Sets the default raster extension in gp environment.
        /// </summary>
        /// <param name="rasterType">The raster type.</param>
        public static void SetDefaultRasterExtension(XtRasterType rasterType)
        {
            // ESRI_GRID maps to an empty extension, and setting a process environment variable to
            // an empty string removes it, so a later read returns empty again.
            System.Environment.SetEnvironmentVariable(Constants.Settings.DefaultRasterExtension,
                    GetRasterExtension(rasterType));
        }

        /// <summary>
        /// Gets the default raster extension in gp environment.
        /// </summary>
        /// <returns>System.String.</returns>
        public static string GetDefaultRasterExtension()
        {
            // A missing variable yields an empty string, which GetRasterType maps to ESRI_GRID.
            return System.Environment.GetEnvironmentVariable(Constants.Settings.DefaultRasterExtension) ??
                   string.Empty;
        }

        /// <summary>
        /// Sets the default value for the specified param field.
        /// </summary>
        /// <param name="fieldParam">The field parameter to setup.</param>
        /// <param name="defaultValue">The default value.</param>
        public static void SetupDefaultFieldValue(XtStringValueParameter fieldParam, string defaultValue)
        {
            // A null, empty or whitespace default leaves the field's current value unchanged.
            if (!string.IsNullOrWhiteSpace(defaultValue))
            {
                fieldParam.Value = defaultValue;
            }
        }

        /// <summary>
        /// Removes the default raster type in gp environment.
        /// </summary>
        public static void RemoveDefaultRasterType()
        {
            // Removing the variable makes GetDefaultRasterExtension return empty, which resolves
            // to ESRI_GRID.
            System.Environment.SetEnvironmentVariable(Constants.Settings.DefaultRasterExtension, "");
        }

        /// <summary>
        /// Adjusts the default output name for raster created in non-file resident worspaces.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="outParam">The out parameter.</param>
        public static void AdjustDefaultOutputRasterName(IWorkspace workspace, IXtParameter outParam)
        {
            // Only raster dataset parameters with a path are adjusted, and file geodatabase,
            // personal geodatabase and in-memory workspaces keep their names as given.
            var rasterParam = outParam as XtRasterDatasetParameter;

            if (string.IsNullOrEmpty(rasterParam?.DataSourcePath) ||
                workspace.IsFileGdbWorkspace() || workspace.IsPersonalGdbWorkspace() ||
                workspace.IsInMemoryWorkspace())
            {
                return;
            }

            string dataSourcePath = rasterParam.DataSourcePath;
            string dataSourceDir = Path.GetDirectoryName(dataSourcePath);
            string fileName = Path.GetFileName(dataSourcePath);
            // The target raster type comes from the process-wide default extension set through
            // SetDefaultRasterExtension.
            XtRasterType rasterType = XtGpUtilities.GetRasterType(GetDefaultRasterExtension());

            // In an SDE workspace the file name is split into database, owner and table, blank
            // parts are filled from the connected database and user, and the name is requalified
            // with the workspace's own syntax.
            if (workspace is ISQLSyntax syntax && workspace.IsSdeWorkspace())
            {
                syntax.ParseTableName(fileName, out string database, out string owner, out string table);

                var info = workspace as IDatabaseConnectionInfo;
                if (info != null)
                {
                    if (string.IsNullOrWhiteSpace(database))
                    {
                        database = info.ConnectedDatabase;
                    }

                    if (string.IsNullOrWhiteSpace(owner))
                    {
                        owner = info.ConnectedUser;
                    }
                }

                rasterParam.DataSourcePath = Path.Combine(dataSourceDir, syntax.QualifyTableName(database, owner, table));
                return;
            }

            // Grid rasters keep their directory but get a unique name of at most 13 characters
            // from GetUniqueDatasetName.
            if (rasterType == XtRasterType.ESRI_GRID)
            {
                rasterParam.DataSourcePath = Path.Combine(dataSourceDir, GetUniqueDatasetName(workspace, fileName));
                return;
            }

            // Only TIFF or ERDAS_IMAGINE reach this line, because GetRasterType returns just three
            // types and grids returned above; for example C:\out\elev with TIFF becomes
            // C:\out\elev.tif.
            rasterParam.DataSourcePath += $@".{GetRasterExtension(rasterType)}";
        }

        /// <summary>
        /// The start name is returned unchanged when it has at most 13 characters and no raster
        /// dataset in the workspace already uses it.
        /// </summary>
        private static string GetUniqueDatasetName(IWorkspace workspace, string startName)
        {
            if (startName.Length <= 13 &&
                DatasetUtils.GetDataset(workspace, esriDatasetType.esriDTRasterDataset, startName) == null)
            {
                return startName;
            }

            // Candidates are an 11-character prefix plus "_n", with the prefix shortened by one at
            // 10, 100 and 1000 so names stay at 13 characters: "elevation_model" gives
            // "elevation_m_1", then "elevation__10" at increment 10.
            int numChars = 11;
            string truncatedName = startName.Substring(0, startName.Length > numChars ? numChars : startName.Length);

            for (int increment = 1; increment < 10000; increment++)
            {
                if (increment == 10 || increment == 100 || increment == 1000)
                {
                    numChars--;
                    truncatedName = startName.Substring(0, startName.Length > numChars ? numChars : startName.Length);
                }

                string newName = $"{truncatedName}_{increment}";

                if (DatasetUtils.GetDataset(workspace, esriDatasetType.esriDTRasterDataset, newName) == null)
                {
                    return newName;
                }
            }

            // An empty string comes back when all 9999 numbered candidates are already taken.
            return "";
        }

        /// <summary>
        /// Gets the raster extension of the specified raster type
        /// </summary>
        /// <param name="rasterType">Type of the raster.</param>
        /// <returns>System.String.</returns>
        public static string GetRasterExtension(XtRasterType rasterType)
        {
            // Grids have no extension, and any type not listed also maps to an empty string.
            switch (rasterType)
            {
                case XtRasterType.ESRI_GRID:
                    return string.Empty;
                case XtRasterType.TIFF:
                    return "tif";
                case XtRasterType.ERDAS_IMAGINE:
                    return "img";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets type of the raster type of the specified raster extension.
        /// </summary>
        /// <param name="rasterExtension">The raster extension.</param>
        /// <returns>XtRasterType.</returns>
        public static XtRasterType GetRasterType(string rasterExtension)
        {
            // Null or empty input, and any extension other than tiff, tif or img as judged by
            // FileExtensions.Equals, falls through to ESRI_GRID.
            if (!string.IsNullOrEmpty(rasterExtension))
            {
                if (FileExtensions.Equals(rasterExtension, "tiff") ||
                    FileExtensions.Equals(rasterExtension, "tif"))
                {
                    return XtRasterType.TIFF;
                }

                if (FileExtensions.Equals(rasterExtension, "img"))
                {
                    return XtRasterType.ERDAS_IMAGINE;
                }
            }

            return XtRasterType.ESRI_GRID;
        }

        /// <summary>
        /// Corrects the letter case of the raster directory name.
        /// </summary>
        /// <param name="rasterDataset">The raster dataset.</param>
        /// <param name="workspace">The workspace.</param>
        public static void CorrectDirectoryName(IRasterDataset rasterDataset, IWorkspace workspace)
        {
            // Only directory workspaces are handled, and only when the raster's complete name
            // exists as a folder on disk.
            if (!workspace.IsDirectory())
            {
                return;
            }

            string completeRasterName = rasterDataset.CompleteName;
            if (!Directory.Exists(completeRasterName))
            {
                return;
            }

            // The raster's sibling folders are listed so the entry whose name differs only in
            // letter case can be found.
            string[] directories = Directory.GetDirectories(Path.GetDirectoryName(completeRasterName));

            int i = 0;
            while (i < directories.Length)
            {
                // A directory with the same name but different casing is renamed through a temporary name
                if (string.Equals(directories[i], completeRasterName, StringComparison.OrdinalIgnoreCase) &&
                    (directories[i] != completeRasterName))
                {
                    // Underscores are appended until the name is free; since the wrong-cased
                    // folder exists, a case-insensitive file system reports the target as
                    // existing, so e.g. Elev moves to elev_ and then to elev, as a direct move
                    // between names differing only in case would target the same path.
                    string temporaryName = completeRasterName;

                    while (Directory.Exists(temporaryName))
                    {
                        temporaryName += "_";
                    }

                    Directory.Move(directories[i], temporaryName);

                    Directory.Move(temporaryName, completeRasterName);
                    // Only the first folder that matches ignoring case is renamed.
                    break;
                }

                i++;
            }
        }

        #endregion
    }
}
