/*
 * Describes where a layer, table or workspace lives. DataSourceFactory.Create tests the input
 * against interfaces in a fixed order and builds the matching DataSourceBase subclass, whose
 * constructor fills WorkspacePath and DatasetPath. The workspace-kind flags then query that
 * subclass's Workspace property and report false when it returns null.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Base class for descriptions of where a data source lives.
    /// </summary>
    internal abstract partial class DataSourceBase
    {
        /// <summary>
        /// For a file geodatabase the subclasses set this to the folder that holds the geodatabase,
        /// not to the geodatabase path itself.
        /// </summary>
        public string WorkspacePath { get; protected set; }

        public string DatasetPath { get; protected set; }

        public bool IsInMemoryWorkspace
        {
            get
            {
                // Read into a local once so the overridden getter runs a single time per check.
                var workspace = Workspace;
                if (workspace == null) { return false; }
                return workspace.IsInMemoryWorkspace();
            }
        }

        public bool IsSdeWorkspace
        {
            get
            {
                var workspace = Workspace;
                if (workspace == null) { return false; }
                return workspace.IsSdeWorkspace();
            }
        }

        public bool IsFileWorkspace
        {
            get
            {
                var workspace = Workspace;
                return workspace != null && DatasetUtils2.IsWorkspaceClass(workspace);
            }
        }

        protected DataSourceBase()
        {
        }
    }

    internal static class DataSourceFactory
    {
        /// <summary>
        /// Returns the first match in this order, so an object that implements several of these
        /// interfaces gets the earliest one; a cadastral fabric layer, for example, never reaches
        /// the feature layer test. Input that matches none, including null, yields null.
        /// </summary>
        public static DataSourceBase Create(object objInput)
        {
            var cfLayer = objInput as ICadastralFabricLayer;
            if (cfLayer != null)
            {
                return new CadastralFabricDataset(cfLayer);
            }

            var subLayer = objInput as ICadastralFabricSubLayer;
            if (subLayer != null)
            {
                return new CadastralSubLayerDataset(subLayer);
            }

            var featureLayer = objInput as IFeatureLayer;
            if (featureLayer != null)
            {
                return new FeatureLayerDataset(featureLayer);
            }

            var saTable = objInput as IStandaloneTable;
            if (saTable != null)
            {
                return new StandaloneTableSource(saTable);
            }

            // Any ITable that is not a standalone table is wrapped as a raster layer source.
            var mimTableName = objInput as ITable;
            if (mimTableName != null)
            {
                return new RasterLayerSource(mimTableName);
            }

            var workspaceName = objInput as IWorkspace;
            if (workspaceName != null)
            {
                return new WorkspaceSource(workspaceName);
            }

            var featureDataset = objInput as IFeatureDataset;
            if (featureDataset != null)
            {
                return new FeatureDatasetSource(featureDataset);
            }

            var tinLayer = objInput as ITinLayer;
            if (tinLayer != null)
            {
                return new TinLayerSource(tinLayer);
            }
            
            var mosaicLayer = objInput as IMosaicLayer;
            if (mosaicLayer != null)
            {
                return new MosaicLayerDataset(mosaicLayer);
            }

            return null;
        }
    }
}
