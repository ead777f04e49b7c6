/*
 * Turns stored data-connection descriptions into opened ArcObjects tables. OpenTable picks the
 * handler by connection kind: standard connections open through a workspace factory chosen from
 * the connection's factory setting, while relationship-query connections open both sides through
 * OpenTable again and join them in memory. A relative database path is resolved against the
 * geoprocessing workspace before any workspace is opened. Every public entry point catches its own
 * exceptions, logs them and returns null, so callers must check for a null table. The enum
 * converters translate the connection's dataset type, cardinality and join type into their
 * ArcObjects equivalents.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.IO;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    static class CimToEsriExtensions
    {
        internal static ITable OpenTable(this CIMDataConnection cimTableDataConnection)
        {
            ITable resultTable = null;

            try
            {
                // Connection kinds other than these two fall through and yield null without
                // logging anything.
                if (cimTableDataConnection is CIMStandardDataConnection standardConnection)
                {
                    resultTable = standardConnection.OpenStandardTable();
                }
                else if (cimTableDataConnection is CIMRelQueryTableDataConnection relqueryConnection)
                {
                    resultTable = relqueryConnection.OpenRelQueryTable();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to open the CIMTable. {0}");
            }

            return resultTable;
        }

        internal static ITable OpenStandardTable(this CIMStandardDataConnection cimStandardDataConnection)
        {
            ITable resultTable = null;

            var dataset = cimStandardDataConnection.Dataset;

            try
            {
                IWorkspaceFactory2 workspaceFactory = null;

                switch (cimStandardDataConnection.WorkspaceFactory)
                {
                    case WorkspaceFactory.SDE:
                        workspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.SdeWorkspaceFactoryClass();
                        break;

                    case WorkspaceFactory.FileGDB:
                        workspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass();
                        break;

                    case WorkspaceFactory.Shapefile:
                        workspaceFactory = new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass();
                        // A shapefile workspace names its datasets without the file extension, so
                        // "roads.shp" or "roads.dbf" becomes "roads" before the lookup.
                        var extension = Path.GetExtension(dataset);
                        if (FileExtensions.Equals(extension, FileExtensions.ShapeFileExtension) || FileExtensions.Equals(extension, FileExtensions.dBaseFileExtension))
                            dataset = Path.GetFileNameWithoutExtension(dataset);
                        break;
                }

                if (workspaceFactory != null)
                {
                    var connectionString = cimStandardDataConnection.ConnectionString;
                    // A DATABASE value beginning with ".\\" is relative to the geoprocessing
                    // workspace, for example ".\\data.gdb" with workspace "C:\\work" becomes
                    // "C:\\work\\.\\data.gdb", which the Uri round trip normalizes to
                    // "C:\\work\\data.gdb".
                    if (cimStandardDataConnection.ConnectionProperties.TryGetValue("DATABASE", out var databaseValue))
                    {
                        if (databaseValue.StartsWith(".\\"))
                        {
                            var newPath = Path.Combine(GpUtilities.Workspace, databaseValue);
                            try
                            {
                                var uri = new Uri(newPath);
                                newPath = uri.LocalPath;
                            }
                            catch { }
                            // A plain text replace, so every occurrence of the relative value in
                            // the connection string is rewritten.
                            connectionString = connectionString.Replace(databaseValue, newPath);
                        }
                    }

                    var workspace = workspaceFactory.OpenFromString(connectionString, 0);
                    try
                    {
                        IDatasetName datasetName = null;
                        // A dataset inside a feature dataset is found in two steps: first the
                        // feature dataset's name in the workspace, then the dataset's name within
                        // it.
                        if (cimStandardDataConnection is CIMFeatureDatasetDataConnection featureDatasetConnection)
                        {
                            var featuredsname = featureDatasetConnection.FeatureDataset;
                            var featureDataset = workspace.FindDatasetName(featuredsname, esriDatasetType.esriDTFeatureDataset);
                            datasetName = ((IFeatureDatasetName)featureDataset).FindDatasetName(dataset);
                        }
                        else
                            datasetName = workspace.FindDatasetName(dataset, cimStandardDataConnection.DatasetType.ToEsriDatasetType());
                        // The dataset is opened before the finally block releases the workspace
                        // COM object.
                        resultTable = (ITable)((IName)datasetName).Open();
                    }
                    finally
                    {
                        if (workspace != null)
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(workspace);

                        workspace = null;
                    }
                }
                else
                {
                    switch (cimStandardDataConnection.WorkspaceFactory)
                    {
                        // Only plugin data sources reach this branch; SDE, file geodatabase and
                        // shapefile were handled above.
                        case WorkspaceFactory.Custom:
                            //in case of plugin datastore, we need to map out the workspace and dataset since the plugin might not register itself
                            //as a supported local datasource in ArcGIS AddInManager or in ArcGIS ToolsManager
                            var connectionString = cimStandardDataConnection.ConnectionString;
                            var connectionProperties = cimStandardDataConnection.ConnectionProperties;

                            string pDatabase = null;
                            // The same relative-path resolution as the factory branch, but the
                            // resolved path is also kept in pDatabase for building names below.
                            if (cimStandardDataConnection.ConnectionProperties.TryGetValue("DATABASE", out var pDatabaseValue))
                            {
                                pDatabase = pDatabaseValue;
                                if (pDatabaseValue.StartsWith(".\\"))
                                {
                                    pDatabase = Path.Combine(GpUtilities.Workspace, pDatabaseValue);
                                    try
                                    {
                                        var uri = new System.Uri(pDatabase);
                                        pDatabase = uri.LocalPath;
                                    }
                                    catch { }
                                    connectionString = connectionString.Replace(pDatabaseValue, pDatabase);
                                }
                            }
                            if (connectionProperties.TryGetValue("DATASOURCEPLUGIN", out var plugInID))
                            {
                                // Only the plugin identified here is handled; any other plugin ID
                                // leaves the result null.
                                if (plugInID == GpxPluginDatasourceUtilities.ArcGISProPluginDatasourceID)
                                {
                                    string workspaceName = pDatabase;

                                    // The resolved database path is split so its folder becomes
                                    // the workspace, for example "C:\\data\\file" gives PathName
                                    // "C:\\data" and the feature dataset Name "file".
                                    var workspaceName2 = new WorkspaceNameClass
                                    {
                                        WorkspaceFactoryProgID = GpxPluginDatasourceUtilities.WorkspaceFactoryProgID,
                                        PathName = Path.GetDirectoryName(workspaceName)
                                    };

                                    var inFile = new FeatureDatasetNameClass
                                    {
                                        WorkspaceName = (IWorkspaceName)workspaceName2,
                                        Name = Path.GetFileName(workspaceName)
                                    };

                                    // The feature class is addressed by the connection's Dataset
                                    // inside that feature dataset, and opening the name yields the
                                    // table.
                                    var className = new FeatureClassNameClass
                                    {
                                        WorkspaceName = (IWorkspaceName)workspaceName2,
                                        FeatureDatasetName = (IDatasetName)inFile,
                                        Name = cimStandardDataConnection.Dataset
                                    };

                                    resultTable = ((IName)className).Open<ITable>();
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to open CIMDataConnection. {0}");
            }

            return resultTable;
        }

        internal static ITable OpenRelQueryTable(this CIMRelQueryTableDataConnection relqueryConnection)
        {
            ITable resultTable = null;
            try
            {
                var sourceConnection = relqueryConnection.SourceTable;
                var destinationConnection = relqueryConnection.DestinationTable;
                // Each side goes through OpenTable, so a side may itself be another
                // relationship-query connection and the joins nest.
                var sourceTable = sourceConnection.OpenTable();
                var destinationTable = destinationConnection.OpenTable();
                var name = relqueryConnection.Name;
                // The destination table is passed as the origin class keyed by PrimaryKey, and the
                // source table as the destination class keyed by ForeignKey.
                var relClass = new MemoryRelationshipClassFactoryClass().Open(name, (IObjectClass)destinationTable, relqueryConnection.PrimaryKey, (IObjectClass)sourceTable, relqueryConnection.ForeignKey, "", "", relqueryConnection.Cardinality.ToEsriCardinality());
                IDisplayRelationshipClass displayObject = null;
                // A feature-class source is wrapped in a feature layer so the joined view keeps
                // geometry; any other table uses a standalone table.
                if (sourceTable is IFeatureClass)
                {
                    displayObject = new FeatureLayerClass()
                    {
                        FeatureClass = (IFeatureClass)sourceTable
                    };
                }
                else
                {
                    displayObject = new StandaloneTableClass()
                    {
                        Table = sourceTable
                    };
                }

                if (displayObject != null)
                    displayObject.DisplayRelationshipClass(relClass, relqueryConnection.JoinType.ToEsriJoinType());

                // The display table is the source joined to the relationship class, not the bare
                // source table.
                resultTable = ((IDisplayTable)displayObject).DisplayTable;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to resolve the CIMRelQueryTableDataConnection. {0}");
            }
            return resultTable;
        }

        /// <summary>
        /// Members are matched by name only, so each dataset type here needs an identically named
        /// esriDatasetType member.
        /// </summary>
        private static esriDatasetType ToEsriDatasetType(this DatasetType cimDatasetType)
        {
            var cimName = Enum.GetName(typeof(DatasetType), cimDatasetType);
            var dstype = esriDatasetType.esriDTAny;
            Enum.TryParse(cimName, out dstype);
            return dstype;
        }

        internal static esriRelCardinality ToEsriCardinality(this RelCardinality cimCardinality)
        {
            switch (cimCardinality)
            {
                case RelCardinality.esriRelCardinalityOneToOne:
                    return esriRelCardinality.esriRelCardinalityOneToOne;
                case RelCardinality.esriRelCardinalityOneToMany:
                    return esriRelCardinality.esriRelCardinalityOneToMany;
                case RelCardinality.esriRelCardinalityManyToMany:
                    return esriRelCardinality.esriRelCardinalityManyToMany;
                // Any cardinality not listed maps to one-to-one.
                default:
                    return esriRelCardinality.esriRelCardinalityOneToOne;
            }
        }

        internal static esriJoinType ToEsriJoinType(this JoinType cimJoinType)
        {
            // NotJoined, and every value other than the inner join, gives a left outer join.
            if (cimJoinType == JoinType.NotJoined)
                return esriJoinType.esriLeftOuterJoin;

            if (cimJoinType == JoinType.esriLeftInnerJoin)
                return esriJoinType.esriLeftInnerJoin;

            return esriJoinType.esriLeftOuterJoin;
        }
    }
}
