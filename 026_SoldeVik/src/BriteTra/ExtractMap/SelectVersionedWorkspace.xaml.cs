/*
 * A dialog that groups the extraction layers by the versioned workspace holding their data,
 * proposes a replica name that clashes with none of that workspace's version names, and lets the
 * user pick a workspace and edit the name. The constructor builds the workspace-to-layers map
 * first, then tests candidate names against the first workspace's version names, each prefixed
 * with its server name. SelectedWorkspaceIndex and ReplicaName raise PropertyChanged, and the
 * window serves as its own DataContext. FinishCommand repeats the name check against the workspace
 * chosen, and closes the dialog only when the name is free or the user cancels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using SoldeVik.Utils.UI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using IxdaVan;
using BriteTra.Common;
using BriteTra.Resources;
using SoldeVik.Utils;
using WorkspaceConnectionProperty = SoldeVik.Utils.AL.WorkspaceConnectionProperty;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Dialog for choosing a versioned workspace and a replica name
    /// </summary>
    public partial class SelectVersionedWorkspace : Window, INotifyPropertyChanged
    {
        private IApplication _application;
        private int _selectedWorkspaceIndex;
        private string _replicaName;

        public event PropertyChangedEventHandler PropertyChanged;

        public SelectVersionedWorkspace(IApplication app, ExtractMapModel wizardData)
        {
            _application = app;
            DataContext = this;
            Workspaces = GetWorkspaces(wizardData);

            // The base name is a fixed prefix plus today's date as eight digits in invariant
            // format, so the text does not depend on the machine's culture.
            string nameToGenerate = $"IxdaVan_Replace_{DateTime.Now.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo)}";
            string workspaceName = nameToGenerate;

            if (Workspaces.Count > 0)
            {
                int generateWorkspaceNameCount = 1;
                IVersionedWorkspace versionedWorkspace =
                    Workspaces.ElementAt(0).Key as IVersionedWorkspace;

                string serverName = GetServerName(versionedWorkspace as IWorkspace);
                List<string> replicaNames = GetWorkspaceReplicaNames(versionedWorkspace);

                // Comparison ignores case and uses the server-prefixed name. For example, with
                // server "srv." and versions "srv.Base" and "srv.Base1", the candidate goes from
                // Base to Base1 to Base2. Only the first workspace in enumeration order is checked
                // here.
                while (replicaNames.FirstOrDefault(
                    name => string.Compare(name, serverName + workspaceName, StringComparison.InvariantCultureIgnoreCase) == 0) != null)
                {
                    workspaceName = nameToGenerate + generateWorkspaceNameCount.ToString();
                    generateWorkspaceNameCount++;
                }
            }

            ReplicaName = workspaceName;

            InitializeComponent();
        }

        /// <summary>
        /// Reads the SERVER connection property and appends a dot when it is non-empty, giving
        /// names in the form "server.name". The loop runs at most once and only guards against a
        /// null workspace. Null or a missing property yields an empty string.
        /// </summary>
        private static string GetServerName(IWorkspace workspace)
        {
            string serverName = string.Empty;
            while (workspace != null)
            {
                serverName = WorkspaceConnectionProperty.GetProperty(
                    WorkspaceConnectionProperty.GetConnectionProperties(workspace),
                    "SERVER") as string;

                if (!string.IsNullOrEmpty(serverName))
                {
                    serverName += @".";
                }

                break;
            }
            return serverName ?? string.Empty;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Feature layers yield their feature class, TIN layers yield their dataset, and raster and
        /// annotation layers are cast directly. Any other layer type returns null, so GetWorkspaces
        /// skips it.
        /// </summary>
        internal static IDataset GetDataset(ILayer layer)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null) return featureLayer.FeatureClass as IDataset;

            IRasterLayer rasterLayer = layer as IRasterLayer;
            if (rasterLayer != null) return layer as IDataset;

            if (layer is IAnnotationLayer) return layer as IDataset;

            if (layer is ITinLayer) return ((ITinLayer)layer).Dataset as IDataset;

            return null;
        }

        public IDictionary<IWorkspace, IList<ILayer>> Workspaces { get; set; }

        public int SelectedWorkspaceIndex
        {
            get { return _selectedWorkspaceIndex; }
            set
            {
                if (_selectedWorkspaceIndex != value)
                {
                    _selectedWorkspaceIndex = value;
                    OnPropertyChanged("SelectedWorkspaceIndex");
                }
            }
        }

        public string ReplicaName
        {
            get { return _replicaName; }
            set
            {
                if (_replicaName == value)
                    return;
                _replicaName = value;
                OnPropertyChanged("ReplicaName");
            }
        }

        /// <summary>
        /// Null when no workspace was found. With exactly one workspace, or a negative index, the
        /// first entry is used. Otherwise the index is taken as a position in the dictionary's
        /// enumeration order.
        /// </summary>
        public KeyValuePair<IWorkspace, IList<ILayer>>? DataForReplicate
        {
            get
            {
                if (Workspaces == null || Workspaces.Count <= 0)
                    return null;

                return Workspaces.Count > 1 && SelectedWorkspaceIndex >= 0
                           ? Workspaces.ElementAt(SelectedWorkspaceIndex)
                           : Workspaces.ElementAt(0);
            }
        }

        public ICommand FinishCommand
        {
            get
            {
                // Each read of the property builds a new command. The parameter is converted to a
                // bool: false cancels at once without checks, and true runs the duplicate-name
                // check first.
                return new RelayCommand(parameter =>
                                            {
                                                bool status = Convert.ToBoolean(parameter);
                                                if (status && DataForReplicate != null)
                                                {
                                                    KeyValuePair<IWorkspace, IList<ILayer>> workspaceAndLayers = DataForReplicate.Value;
                                                    string serverName = GetServerName(workspaceAndLayers.Key);
                                                    if (GetWorkspaceReplicaNames(workspaceAndLayers.Key as IVersionedWorkspace)
                                                        .FirstOrDefault(name =>
                                                            string.Compare(serverName + ReplicaName, name, StringComparison.InvariantCultureIgnoreCase) == 0) != null)
                                                    {
                                                        // The warning returns before DialogResult is set, so
                                                        // the dialog stays open and the user can change the
                                                        // name.
                                                        MessageBox.Show(Owner, Resource.ExtarctMapSuchReplicaNameExists,
                                                                        Resource.IxdaVanName,
                                                                        MessageBoxButton.OK, MessageBoxImage.Warning);
                                                        return;
                                                    }
                                                }

                                                // When no workspace exists, a true parameter still
                                                // closes the dialog with a true result.
                                                DialogResult = status;
                                            });
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The finally block makes sure the base handler runs even if hiding the minimize box
            // or centering on the owner throws.
            try
            {
                this.SetValue(WindowStyleBehaviors.ShowMinimizeBoxProperty, false);
                this.MoveToOwnerCenter();
            }
            finally
            {
                base.OnSourceInitialized(e);
            }
        }

        /// <summary>
        /// Collects every version name of the workspace, and returns an empty list for null. The
        /// enumerator is reset so that listing starts from the first version.
        /// </summary>
        private List<string> GetWorkspaceReplicaNames(IVersionedWorkspace versionedWorkspace)
        {
            IEnumVersionInfo versions;
            List<string> result = new List<string>();
            IVersionInfo versionInfo;
            while (versionedWorkspace != null)
            {
                versions = versionedWorkspace.Versions;
                versions.Reset();
                while ((versionInfo = versions.Next()) != null)
                {
                    result.Add(versionInfo.VersionName);
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Only the direct children of the tree's root node are examined. Layers are grouped under
        /// the workspace object their dataset reports, in first-seen order.
        /// </summary>
        internal static IDictionary<IWorkspace, IList<ILayer>> GetWorkspaces(ExtractMapModel wizardData)
        {
            Dictionary<IWorkspace, IList<ILayer>> workspaces = new Dictionary<IWorkspace, IList<ILayer>>();

            foreach (var tc in wizardData.ExtractionLayersTree.RootNode.Children)
            {
                ILayer layer = tc.Value;

                IDataset dataset = GetDataset(layer);
                if (dataset == null)
                    continue;

                IVersionedObject versionedObject = dataset as IVersionedObject;
                if (versionedObject == null)
                    continue;

                // Raster layers are kept even when not registered as versioned, provided their
                // dataset implements IVersionedObject. Every other layer must be registered as
                // versioned.
                if (!versionedObject.IsRegisteredAsVersioned && !(layer is IRasterLayer))
                    continue;

                IWorkspace workspace = dataset.Workspace;
                IList<ILayer> layers;
                if (!workspaces.TryGetValue(workspace, out layers))
                    workspaces[workspace] = layers = new List<ILayer>();

                layers.Add(layer);
            }

            return workspaces;
        }
    }
}
