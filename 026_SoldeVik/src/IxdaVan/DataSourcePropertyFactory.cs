/*
 * Chooses which data-source property object describes a dataset, either from an opened IDataset or
 * from an unopened IDatasetName. Both overloads treat raster datasets apart from all others. Each
 * then runs an ordered chain of workspace tests in which the first match decides the returned
 * subclass, with BaseDataSourceProperty as the fallback. The dataset overload asks
 * WorkspaceExtensions predicates about the live workspace. The name overload instead compares the
 * name's workspace factory against factory instances returned by WorkspaceExtensions getters. For
 * non-raster data, file-geodatabase, personal-geodatabase and in-memory workspaces all map to
 * FileGdbSourceProperty.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal static class DataSourcePropertyFactory
    {
        public static BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty CreateDataSourceProperty(ESRI.ArcGIS.Geodatabase.IDataset dataset)
        {
            // A null dataset fails fast with ArgumentNullException, and the workspace is checked
            // next because every later test reads from it.
            if (dataset == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 60082));
            }
            ESRI.ArcGIS.Geodatabase.IWorkspace workspace = dataset.Workspace;
            if (workspace == null)
            {
                throw new SoldeVik.Common.RequiredParameterNullException(StringLookup.Decrypt("", 60298));
            }
            // The workspace category is read once here and used only by the raster branch; the
            // non-raster chain relies on the WorkspaceExtensions predicates alone.
            ESRI.ArcGIS.Geodatabase.esriWorkspaceType workspaceType = workspace.WorkspaceFactory.WorkspaceType;
            if (dataset.Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTRasterDataset)
            {
                // Each raster test pairs a workspace category with a predicate, so a workspace
                // that passes a predicate but has a different category falls through to the next
                // test.
                bool isFileSystem = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriFileSystemWorkspace;
                bool isLocalDatabase = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriLocalDatabaseWorkspace;
                bool isRemoteDatabase = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriRemoteDatabaseWorkspace;
                // Raster workspaces are split by category: file-system gives the file property and
                // local-database gives the local-database property. Any other category continues
                // with the checks below.
                if (SoldeVik.Utils.AL.WorkspaceExtensions.IsRasterWorkspace(workspace))
                {
                    if (isFileSystem)
                        return new BriteTra.LayerProperties.Properties.DataSource.RasterFileSourceProperty(dataset);
                    if (isLocalDatabase)
                        return new BriteTra.LayerProperties.Properties.DataSource.RasterLocalDatabaseDataSourceProperty(dataset);
                }
                if (isFileSystem && SoldeVik.Utils.AL.WorkspaceExtensions.IsInMemoryWorkspace(workspace))
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterFileSourceProperty(dataset);
                // Example: a raster in a file geodatabase has the local-database category. Unless
                // IsRasterWorkspace already matched, the in-memory test fails on category and this
                // test returns RasterFileSourceProperty. A personal geodatabase reaches the next
                // test and gets the local-database property instead.
                if (isLocalDatabase && SoldeVik.Utils.AL.WorkspaceExtensions.IsFileGdbWorkspace(workspace))
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterFileSourceProperty(dataset);
                if (isLocalDatabase && SoldeVik.Utils.AL.WorkspaceExtensions.IsPersonalGdbWorkspace(workspace))
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterLocalDatabaseDataSourceProperty(dataset);
                if (isRemoteDatabase && SoldeVik.Utils.AL.WorkspaceExtensions.IsSdeWorkspace(workspace))
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterSdeDataSourceProperty(dataset);
                // Raster data in a workspace that none of the tests recognise still gets a generic
                // property rather than an exception.
                return new BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty(dataset);
            }
            // The non-raster chain returns on the first true test, so order matters wherever
            // predicates could overlap. SDE is tested first, and CAD and SDC both map to
            // FileDataSourceProperty.
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsSdeWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.SdeDataSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsInMemoryWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsFileGdbWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsPersonalGdbWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsShapefileWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.ShapefileDataSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsCADWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.FileDataSourceProperty(dataset);
            if (SoldeVik.Utils.AL.WorkspaceExtensions.IsSDCWorkspace(workspace))
                return new BriteTra.LayerProperties.Properties.DataSource.FileDataSourceProperty(dataset);
            return new BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty(dataset);
        }
        /// <summary>
        /// Makes the same decision as the dataset overload without opening a workspace, working
        /// only from the name's WorkspaceName and its factory.
        /// </summary>
        public static BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty CreateDataSourceProperty(ESRI.ArcGIS.Geodatabase.IDatasetName datasetName)
        {
            if (datasetName == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 60670));
            }
            // Only the name itself is null-checked; the factory is read through WorkspaceName, and
            // its category drives the raster tests.
            ESRI.ArcGIS.Geodatabase.IWorkspaceFactory factory = datasetName.WorkspaceName.WorkspaceFactory;
            ESRI.ArcGIS.Geodatabase.esriWorkspaceType workspaceType = factory.WorkspaceType;
            if (datasetName.Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTRasterDataset)
            {
                bool isFileSystem = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriFileSystemWorkspace;
                bool isLocalDatabase = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriLocalDatabaseWorkspace;
                bool isRemoteDatabase = workspaceType == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriRemoteDatabaseWorkspace;
                // Factories are compared with ==, which on interface references is reference
                // equality. A match therefore needs the getter to return the very instance the
                // name holds.
                if (factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetRasterWorkspaceFactory())
                {
                    if (isFileSystem)
                        return new BriteTra.LayerProperties.Properties.DataSource.RasterFileSourceProperty(datasetName);
                    if (isLocalDatabase)
                        return new BriteTra.LayerProperties.Properties.DataSource.RasterLocalDatabaseDataSourceProperty(datasetName);
                }
                // In this overload the raster SDE test comes before the file- and
                // personal-geodatabase tests, and each test still requires its matching category.
                if (isRemoteDatabase && factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetSdeWorkspaceFactory())
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterSdeDataSourceProperty(datasetName);
                if (isLocalDatabase && factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetFileGdbWorkspaceFactory())
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterFileSourceProperty(datasetName);
                if (isLocalDatabase && factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetPersonalGdbWorkspaceFactory())
                    return new BriteTra.LayerProperties.Properties.DataSource.RasterLocalDatabaseDataSourceProperty(datasetName);
                return new BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty(datasetName);
            }
            // The non-raster mapping mirrors the dataset overload in order: SDE, then in-memory,
            // file and personal geodatabase sharing FileGdbSourceProperty, then shapefile, then
            // CAD and SDC sharing FileDataSourceProperty.
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetSdeWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.SdeDataSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetInMemoryWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetFileGdbWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetPersonalGdbWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.FileGdbSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetShapefileWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.ShapefileDataSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetCADWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.FileDataSourceProperty(datasetName);
            if ((factory == SoldeVik.Utils.AL.WorkspaceExtensions.GetSdcWorkspaceFactory()))
                return new BriteTra.LayerProperties.Properties.DataSource.FileDataSourceProperty(datasetName);
            return new BriteTra.LayerProperties.Properties.DataSource.BaseDataSourceProperty(datasetName);
        }
    }
}
