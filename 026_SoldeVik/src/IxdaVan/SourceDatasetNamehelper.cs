/*
 * DataSourceBase wrappers for cadastral fabrics, fabric sublayers, feature datasets, feature
 * layers and mosaic layers. Each constructor fills DatasetPath and WorkspacePath once, from the
 * wrapped object. It starts from the workspace PathName and appends the feature dataset name, when
 * there is one, and then the dataset name, joined by the platform separator. For file
 * geodatabases, WorkspacePath then becomes the folder that holds the geodatabase.
 */
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    /// <summary>
    /// Fabric datasets look up the workspace through the layer's CadastralFabric each time
    /// Workspace is read, so no workspace reference is stored.
    /// </summary>
    internal sealed class CadastralFabricDataset : DataSourceBase
    {
        private readonly ICadastralFabricLayer _cadastralFabricLayer;

        public CadastralFabricDataset(ICadastralFabricLayer cadastralFabricLayer)
        {
            _cadastralFabricLayer = cadastralFabricLayer;
            var cadastralFabricDataset = cadastralFabricLayer.CadastralFabric as IDataset;
            var cadastralFabricWorkspace = cadastralFabricDataset.Workspace;
            var workspacePath = cadastralFabricWorkspace.PathName;
            DatasetPath = WorkspacePath = workspacePath;

            // The feature dataset is found through the control-points sublayer's feature class.
            // When that is null, the path gets no dataset segment.
            var polygonFds = cadastralFabricLayer.get_CadastralSubLayer(esriCadastralFabricRenderer.esriCFRControlPoints).FeatureClass.FeatureDataset;
            if (polygonFds != null)
            {
                DatasetPath += Path.DirectorySeparatorChar + polygonFds.Name;
            }
            // For example, C:\d\f.gdb with feature dataset FD and fabric Fab gives
            // C:\d\f.gdb\FD\Fab. For a file geodatabase, WorkspacePath then becomes C:\d.
            DatasetPath += Path.DirectorySeparatorChar + cadastralFabricDataset.Name;

            if (!cadastralFabricWorkspace.IsFileGdbWorkspace())
                return;

            // This uses the workspace's own path, so the folder above the geodatabase is kept.
            WorkspacePath = Path.GetDirectoryName(workspacePath);
        }

        public override IWorkspace Workspace
        {
            get
            {
                var cadastralFabricDataset = _cadastralFabricLayer.CadastralFabric as IDataset;
                return cadastralFabricDataset?.Workspace;
            }
        }
    }

    internal sealed class CadastralSubLayerDataset : DataSourceBase
    {
        private readonly ICadastralFabricSubLayer _cadastralFabricSubLayer;

        public CadastralSubLayerDataset(ICadastralFabricSubLayer cadastralFabricSubLayer)
        {
            _cadastralFabricSubLayer = cadastralFabricSubLayer;

            var cadastralFabricDataset = cadastralFabricSubLayer.CadastralFabric as IDataset;
            var cadastralFabricWorkspace = cadastralFabricDataset.Workspace;
            DatasetPath = WorkspacePath = cadastralFabricWorkspace.PathName;

            var polygonFds = (cadastralFabricSubLayer as IFeatureLayer).FeatureClass.FeatureDataset;
            if (polygonFds != null)
            {
                DatasetPath += Path.DirectorySeparatorChar + polygonFds.Name;
            }
            // The fabric name is appended twice and then the sublayer name, with a literal
            // backslash before it. For example, C:\d\f.gdb\FD with fabric Fab and sublayer Parcels
            // gives C:\d\f.gdb\FD\Fab\Fab\Parcels.
            DatasetPath += Path.DirectorySeparatorChar + cadastralFabricDataset.Name + $"{Path.DirectorySeparatorChar}{cadastralFabricDataset.Name}\\{(cadastralFabricSubLayer as ILayer).Name}";

            if (!cadastralFabricWorkspace.IsFileGdbWorkspace())
                return;

            // WorkspacePath still equals the workspace PathName at this point, so its parent
            // folder is taken.
            WorkspacePath = Path.GetDirectoryName(WorkspacePath);
        }

        public override IWorkspace Workspace
        {
            get
            {
                var cadastralFabricDataset = _cadastralFabricSubLayer.CadastralFabric as IDataset;
                return cadastralFabricDataset?.Workspace;
            }
        }
    }

    internal sealed class FeatureDatasetSource : DataSourceBase
    {
        private readonly IFeatureDataset _featureDataset;

        public FeatureDatasetSource(IFeatureDataset featureDataset)
        {
            _featureDataset = featureDataset;
            var workspace = featureDataset.Workspace;
            var workspacePath = workspace.PathName;
            // Both paths include the feature dataset name. Outside a file geodatabase,
            // WorkspacePath keeps that segment.
            DatasetPath = WorkspacePath = workspacePath + Path.DirectorySeparatorChar + featureDataset.Name;
            if (!workspace.IsFileGdbWorkspace())
                return;

            WorkspacePath = Path.GetDirectoryName(workspacePath);
        }

        public override IWorkspace Workspace => _featureDataset.Workspace;
    }

    internal sealed class FeatureLayerDataset : DataSourceBase
    {
        private readonly IFeatureLayer _featureLayer;

        public FeatureLayerDataset(IFeatureLayer featureLayer)
        {
            _featureLayer = featureLayer;

            var featureClass = featureLayer.FeatureClass as IDataset;
            var workspace = featureClass.Workspace;
            var workspacePath = workspace.PathName;
            DatasetPath = WorkspacePath = workspacePath;

            var featureDataset = featureLayer.FeatureClass.FeatureDataset;
            if (featureDataset != null)
            {
                DatasetPath += Path.DirectorySeparatorChar + featureDataset.Name;
            }

            DatasetPath += Path.DirectorySeparatorChar + featureClass.Name;
            // Shapefiles get .shp appended through AppendExtension, and their WorkspacePath stays
            // the shapefile folder.
            if (workspace.IsShapefileWorkspace())
            {
                DatasetPath = DatasetPath.AppendExtension(".shp");
            }
            else if (workspace.IsFileGdbWorkspace() || workspace.IsPersonalGdbWorkspace())
            {
                // File and personal geodatabases both report the parent folder of the database
                // file as WorkspacePath.
                WorkspacePath = Path.GetDirectoryName(workspacePath);
            }
        }
        public override IWorkspace Workspace
        {
            get
            {
                var featureClass = _featureLayer.FeatureClass as IDataset;
                return featureClass?.Workspace;
            }
        }
    }

    internal sealed class MosaicLayerDataset : DataSourceBase
    {
        private readonly IWorkspace _database;
        private readonly IMosaicLayer _mosaicLayer;

        /// <summary>
        /// Both paths come straight from the layer's FilePath, with no workspace lookup.
        /// </summary>
        public MosaicLayerDataset(IMosaicLayer mosaicLayer)
        {
            _mosaicLayer = mosaicLayer;

            var filePath = mosaicLayer.FilePath;
            DatasetPath = WorkspacePath = filePath;
        }

        public override IWorkspace Workspace => _database;
    }
}
