using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Represents a data source backed by a table.
    /// </summary>
    internal abstract class DatasetSourceBase : DataSourceBase
    {
        /// <summary>
        /// A dataset entity that may have its data source defined by a Name.
        /// </summary>
        protected readonly ITable sourceTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatasetSourceBase"/> 
        /// class.
        /// </summary>
        /// <param name="datasetName"></param>
        public DatasetSourceBase(ITable datasetName)
        {
            sourceTable = datasetName;
            var dataset = sourceTable as IDataset;
            var workspace = dataset.Workspace;

            string folder = workspace.PathName;
            WorkspacePath = folder;
            DatasetPath = folder + Path.DirectorySeparatorChar + dataset.Name;
            
            if (workspace.IsShapefileWorkspace())
            {
               DatasetPath = DatasetPath.AppendExtension(".shp");
            }
            else if (workspace.IsTextfileWorkspace())
            {
                var extensions = new[] { ".csv", ".txt" };
                var existing = extensions.Select(e => DatasetPath.AppendExtension(e))
                    .FirstOrDefault(e => File.Exists(e));

                if (!string.IsNullOrWhiteSpace(existing))
                {
                    DatasetPath = existing;
                }
            }
            else if (workspace.IsFileGdbWorkspace())
            {
                WorkspacePath = Path.GetDirectoryName(folder);
            }
        }
        
        public override IWorkspace Workspace
        {
            get 
            {
                var dataset = sourceTable as IDataset;
                if (dataset == null) { return null; }
                return dataset.Workspace;
            }
        }
    }

    /// <summary>
    /// Represents metadata about a RasterLayer.
    /// </summary>
    internal sealed class RasterLayerSource : DatasetSourceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RasterLayerSource"/> 
        /// class.
        /// </summary>
        /// <param name="datasetName"></param>
        public RasterLayerSource(ITable datasetName) : 
            base(datasetName)
        {
            if (sourceTable is IRasterLayer)
            {
                DatasetPath = (sourceTable as IRasterLayer).FilePath;
            }
        }
    }

    /// <summary>
    /// Represents metadata about a standalone table.
    /// </summary>
    internal sealed class StandaloneTableSource : DatasetSourceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandaloneTableSource"/> class.
        /// </summary>
        /// <param name="table"></param>
        public StandaloneTableSource(IStandaloneTable table) : 
            base(table.Table)
        {
        }
    }

    /// <summary>
    /// Represents metadata about a Tin layer.
    /// </summary>
    internal sealed class TinLayerSource : DataSourceBase
    {
        private readonly ITinLayer _tinLayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TinLayerSource"/> class.
        /// </summary>
        /// <param name="tinLayer">The tin layer to wrap.</param>
        public TinLayerSource(ITinLayer tinLayer) 
        {
            _tinLayer = tinLayer;
            var dataset = (IDataset)_tinLayer.Dataset;
            var workspace = dataset.Workspace;

            string folderOrDatabase = workspace.PathName;
            DatasetPath = folderOrDatabase;
            WorkspacePath = folderOrDatabase;
            DatasetPath = DatasetPath + Path.DirectorySeparatorChar + dataset.Name;

            if (workspace.IsShapefileWorkspace())
            {
                DatasetPath = DatasetPath.AppendExtension(".shp");
            }
            else if (workspace.IsFileGdbWorkspace())
            {
                WorkspacePath = Path.GetDirectoryName(folderOrDatabase);
            }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        public override IWorkspace Workspace
        {
            get
            {
                if (!(_tinLayer.Dataset is IDataset)) { return null; }
                return (_tinLayer.Dataset as IDataset).Workspace;
            }
        }
    }

    /// <summary>
    /// Represents metadata about a workspace.
    /// </summary>
    internal sealed class WorkspaceSource : DataSourceBase
    {
        /// <summary>
        /// The workspace.
        /// </summary>
        private readonly IWorkspace _workspace;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceSource"/> class.
        /// </summary>
        /// <param name="workspace"></param>
        public WorkspaceSource(IWorkspace workspace)
        {
            if (workspace == null) { throw new ArgumentNullException("workspace"); }
            _workspace = workspace;

            string folder = workspace.PathName;
            DatasetPath = folder;
            WorkspacePath = folder;

            if (workspace.IsFileGdbWorkspace())
            {
                WorkspacePath = Path.GetDirectoryName(folder);
            }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        public override IWorkspace Workspace
        {
            get { return _workspace; }
        }
    }
}
