/*
 * Holds where a geodata output will be written: the chosen catalog node or opened
 * workspace/feature dataset, its workspace, the data model type, the bare output name and a
 * combined path. Callers fill it through InitFromGxDialogInfo (a catalog browse result) or
 * InitFromGpTool (a dataset from a tool result). Both set Dataset first, then UpdateWorkspace
 * derives TableType and Workspace, and setting FeatureClassName last rebuilds Path from all of
 * them. Each setter raises PropertyChanged only when its value changes, using property names
 * cached once in the static constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesRaster;

using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools.Many2One {
    ///<summary>Stores scattered info about an output file; supports single- and multi-file storage system of a specific
    /// unit of geodata</summary>
    public sealed class OutputStorage : INotifyPropertyChanged, ICloneable, IEquatable<OutputStorage> {

        //----------------------------------------------------------------------------------------- Static Nested Objects

        internal static readonly string TableTypeName, FeatureClassPropertyName, DatasetPropertyName, WorkspacePropertyName, PathPropertyName;

        /// <summary>
        /// Property names are read from expressions over a throwaway instance, and the setters pass
        /// these cached names to OnPropertyChanged; TableType is boxed to object for its
        /// expression.
        /// </summary>
        static OutputStorage() {
            var storage = new OutputStorage();
            DatasetPropertyName = ReflectionUtils.GetName( () => storage.Dataset );
            TableTypeName = ReflectionUtils.GetName( () => (object)storage.TableType );
            FeatureClassPropertyName = ReflectionUtils.GetName( () => storage.FeatureClassName );
            WorkspacePropertyName = ReflectionUtils.GetName( () => storage.Workspace );
            PathPropertyName = ReflectionUtils.GetName( () => storage.Path );
        }

        //-------------------------------------------------------------------------------------------- Member Variables

        ///<summary>The catalog object selected as the output location</summary>
        IGxObject location;

        ///<summary>See <see cref="TableType"/></summary>
        GxTableType tableType;

        ///<summary>See <see cref="FeatureClassName"/></summary>
        string featureClassName;

        ///<summary>See <see cref="Dataset"/></summary>
        IDataset dataset;

        ///<summary>See <see cref="Workspace"/></summary>
        IWorkspace workspace;

        ///<summary>See <see cref="Path"/></summary>
        string outputPath;

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName) {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null) {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }

        #endregion // Implementation of INotifyPropertyChanged

        //--------------------------------------------------------------------------------------------- Member Functions

        static object OpenLocation(IGxObject gxObject) {
            // The node's name is opened first, and a workspace or feature dataset is returned as
            // is; only other results fall through to rebuilding a workspace name from the node's
            // data element.
            var opened = gxObject.InternalObjectName.Open();

            var workspace = opened as IWorkspace;
            if (workspace != null) return opened;

            var featureDataset = opened as IFeatureDataset;
            if (featureDataset != null) return opened;

            IGxDataElement dataElementNode = gxObject as IGxDataElement;
            // Returns null when the node is not a data element, yields no data element, or the
            // element is not a workspace element.
            if (dataElementNode == null) return null;

            IDataElement dataElement = dataElementNode.GetDataElement(null);
            if (dataElement == null) return null;

            IWorkspaceName workspaceName = new WorkspaceNameClass {
                PathName = dataElement.CatalogPath
                };

            IDEWorkspace deWorkspace = dataElement as IDEWorkspace;
            if (deWorkspace == null) return null;

            // The factory is chosen by workspace type and, for local databases, by extension: a
            // folder gets the shapefile factory, ".mdb" the personal geodatabase factory, ".gdb"
            // the file geodatabase factory, and a remote database the SDE factory with the
            // element's connection properties copied over.
            if (deWorkspace.WorkspaceType == esriWorkspaceType.esriFileSystemWorkspace) {
                workspaceName.WorkspaceFactoryProgID = $"esriCore.{"ShapefileWorkspaceFactory"}.1";
                }
            else if (deWorkspace.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace 
                    && string.Equals(dataElement.GetExtension(), $".{"mdb"}", StringComparison.InvariantCultureIgnoreCase)) {
                workspaceName.WorkspaceFactoryProgID = $"esriCore.{"MdbWorkspaceFactory"}.1";
                }
            else if (deWorkspace.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace
                    && string.Equals(dataElement.GetExtension(), $".{"gdb"}", StringComparison.InvariantCultureIgnoreCase)) {
                workspaceName.WorkspaceFactoryProgID = $"esriCore.{"FileGDBWorkspaceFactory"}.1";
                }
            else if (deWorkspace.WorkspaceType == esriWorkspaceType.esriRemoteDatabaseWorkspace) {
                workspaceName.WorkspaceFactoryProgID = $"esriDataSourcesGDB.{"SdeWorkspaceFactory"}.1";
                workspaceName.ConnectionProperties = deWorkspace.ConnectionProperties;
                }

            // The opened name is cast with "as", so a result that is not a workspace comes back as
            // null.
            return ((IName)workspaceName).Open() as IWorkspace;
            }

        ///<summary>Gets the appropriate path to the output</summary>
        /// <returns>The newly assigned value of <see cref="Path"/></returns>
        string BuildPath() {
            // With neither a catalog node nor a dataset there is nothing to locate, so the path is
            // just the name.
            if (location == null && Dataset == null) {
                return FeatureClassName;
                }

            string path;
            // A chosen catalog node supplies the folder or connection itself; trailing separators
            // are trimmed before the name is appended.
            if (location != null) {  // workspace connection node or folder
                path = location.FullName.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                }
            else {
                // For a tool result the workspace path is used, plus the dataset name when Dataset
                // is a feature dataset, e.g. workspace "C:\data\a.gdb" and dataset "Roads" give
                // "C:\data\a.gdb\Roads".
                path = Dataset is IWorkspace ? Workspace.PathName : System.IO.Path.Combine(Workspace.PathName, Dataset.Name);
                }

            string name;
            // Example: shapefile "rivers" in folder "C:\out" gives "C:\out\rivers.shp"; SDE names
            // are qualified through DatasetUtils before joining. Any other TableType throws, so
            // this must be set to a supported type before a name is assigned.
            switch (TableType) {

                case GxTableType.GxShapefileTableType:
                    name = FeatureClassName + ".shp";
                    break;

                case GxTableType.GxPGDBTableType:
                case GxTableType.GxFGDBTableType:
                    name = FeatureClassName;
                    break;

                case GxTableType.GxSDETableType:
                    name = DatasetUtils.GetQualifiedDatasetName(Workspace, FeatureClassName);
                    break;

                default:
                    throw new NotImplementedException("Unexpected parameter");
                }

            return System.IO.Path.Combine(path, name);
            }

        ///<summary>Removes the shapefile extension from a name, if it has one</summary>
        static string StripShapefileExtension(string name) => string.Equals(System.IO.Path.GetExtension(name), ".shp", StringComparison.OrdinalIgnoreCase)
            ? System.IO.Path.GetFileNameWithoutExtension(name) : name;

        ///<summary>Gets or sets the ESRI data model type for the output data</summary>
        public GxTableType TableType { get => tableType;
            // Changing the type does not rebuild Path; only a new FeatureClassName does, so the
            // type has to be set before the name.
            set {
                if (tableType != value) {
                    tableType = value;
                    OnPropertyChanged(TableTypeName);
                    }
                }
            }

        ///<summary>Gets or sets the possibly unqualified name of the output geodata</summary>
        public string FeatureClassName { get => featureClassName;
            set {
                // The comparison ignores case, so renaming "Roads" to "roads" keeps the old value
                // and Path. A value that differs must not be null, since it is trimmed.
                if (!string.Equals(featureClassName, value, StringComparison.InvariantCultureIgnoreCase)) {
                    featureClassName = value.Trim();
                    OnPropertyChanged(FeatureClassPropertyName);
                    // Path is rebuilt only here, from the location, Dataset, Workspace and
                    // TableType already in place.
                    Path = BuildPath();
                    }
                }
            }

        ///<summary>Gets the result of <see cref="ESRI.ArcGIS.esriSystem.IName.Open"/> of an instance of 
        /// <see cref="ESRI.ArcGIS.Catalog.IGxObject"/>; it represents the workspace or feature dataset, not 
        /// the dataset itself</summary>
        public IDataset Dataset { get => dataset;
            // Set only by the Init methods and Clone; a change is detected with
            // DatasetUtils.Equals, not by reference.
            private set {
                if (!DatasetUtils.Equals(dataset, value)) {
                    dataset = value;
                    OnPropertyChanged(DatasetPropertyName);
                    }
                }
            }

        ///<summary>Gets the <see cref="ESRI.ArcGIS.Geodatabase.IWorkspace"/> of <see cref="Dataset"/></summary>
        public IWorkspace Workspace { get => workspace;
            private set {
                if (!WorkspaceExtensions.Equals(workspace, value)) {
                    workspace = value;
                    OnPropertyChanged(WorkspacePropertyName);
                    }
                }
            }

        ///<summary>Gets the "target location" of the output data</summary>
        public string Path { get => outputPath;
            private set {
                // Paths differing only in case count as equal and raise no event.
                if (!string.Equals(outputPath, value, StringComparison.InvariantCultureIgnoreCase)) {
                    outputPath = value;
                    OnPropertyChanged(PathPropertyName);
                    }
                }
            }

        ///<summary>Initializes data model information based on the values retrieved from an ArcMap output geodata 
        /// selection window</summary>
        /// <remarks>Only the properties initialized by this method can be those of a <see cref="ESRI.ArcGIS.Catalog.IGxObject"/></remarks>
        /// <seealso cref="InitFromGpTool"/>
        public void InitFromGxDialogInfo(IGxObject finalLocation, string name) {
            // The steps run in this order because the FeatureClassName setter builds Path from the
            // location, Dataset, TableType and Workspace set before it.
            location = finalLocation;
            Dataset = OpenLocation(finalLocation) as IDataset;
            UpdateWorkspace();
            if (Dataset != null) {
                // Names are stored in bare form: "parcels.shp" becomes "parcels" for shapefiles,
                // and SDE names are unqualified; BuildPath and Equals(IFeatureClass) add the
                // qualification back.
                switch (TableType) {
                    case GxTableType.GxShapefileTableType:
                        FeatureClassName = StripShapefileExtension(name);
                        break;
 
                    case GxTableType.GxPGDBTableType:
                    case GxTableType.GxFGDBTableType:
                        FeatureClassName = name;
                        break;

                    case GxTableType.GxSDETableType:
                        FeatureClassName = DatasetUtils.GetUnqualifiedDatasetName(Workspace, name);
                        break;

                    default:
                        FeatureClassName = string.Empty;
                        break;
                    }

                }
            else FeatureClassName = string.Empty;
            }

        ///<summary>Initializes data model information based on the properties of a result produced by
        /// <see cref="ESRI.ArcGIS.Geoprocessing.IGeoProcessor.Execute"/></summary>
        /// <remarks>Only the properties initialized by this method can be of a <see cref="ESRI.ArcGIS.Geodatabase.IDataset"/></remarks>
        /// <seealso cref="InitFromGxDialogInfo"/>
        public void InitFromGpTool(IDataset dataset, string name) {
            Dataset = dataset;
            // Clearing the location makes BuildPath use the workspace path and dataset name
            // instead of a catalog node's full name.
            location = null;
            UpdateWorkspace();
            // Path is rebuilt only when the name differs from the current one ignoring case.
            FeatureClassName = Dataset == null ? string.Empty : name;
            }

        ///<summary>Sets the values of <see cref="TableType"/> and <see cref="Workspace"/> based on <see cref="Dataset"/></summary>
        void UpdateWorkspace() {
            if (Dataset != null) {
                // The workspace is Dataset itself when it is a workspace, otherwise the workspace
                // that contains it.
                TableType = TableUtils.DetectGxTableType(Dataset);
                var datasetWorkspace = Dataset as IWorkspace;
                if (datasetWorkspace== null) {
                    datasetWorkspace = Dataset.Workspace;
                    }
                // A null Dataset leaves TableType at its previous value; only Workspace is
                // cleared.
                Workspace = datasetWorkspace;
                }
            else Workspace = null;
            }

        /// <summary>
        /// Two instances are equal when their datasets match and their names match exactly, with
        /// case; the setters, by contrast, compare names ignoring case.
        /// </summary>
        public bool Equals(OutputStorage other) {
            if (other == null) return false;
            if (!DatasetUtils.Equals(Dataset, other.Dataset)) return false;
            return string.Equals(FeatureClassName, other.FeatureClassName, StringComparison.InvariantCulture);
            }

        ///<summary>Determines whether a feature class is the output described by this instance</summary>
        public bool Equals(IFeatureClass featureClass) {

            // Dataset must be set, as its type is read. A feature class inside a feature dataset
            // matches only when Dataset is that same feature dataset; a standalone one matches
            // only when Dataset is not a feature dataset and the workspaces are equal.
            IDataset dataset = (IDataset)featureClass;
            IDataset featureDataset = featureClass.FeatureDataset;
            var hasParentSet = featureDataset != null;
            var datasetWanted = hasParentSet && Dataset.Type == esriDatasetType.esriDTFeatureDataset;
            var singleDatasetWanted = !hasParentSet && !(Dataset.Type == esriDatasetType.esriDTFeatureDataset);

            bool sameLocation;
            if (datasetWanted && DatasetUtils.Equals(featureDataset, Dataset)) {
                sameLocation = true;
                }
            else {
                sameLocation = singleDatasetWanted && WorkspaceExtensions.Equals(dataset.Workspace, Workspace);
                }

            if (!sameLocation) return false;

            // Names compare ignoring case, with the stored name qualified first for SDE, e.g.
            // stored "parcels" is compared as the qualified form DatasetUtils returns for the
            // workspace.
            return string.Equals(dataset.Name, TableType != GxTableType.GxSDETableType ? FeatureClassName : 
                DatasetUtils.GetQualifiedDatasetName(Workspace, FeatureClassName), StringComparison.InvariantCultureIgnoreCase);
            }

        //--------------------------------------------------------------------------------------------------------- Clone
        #region ICloneable Members

        public override bool Equals(object obj) => Equals(obj as OutputStorage);

        /// <summary>
        /// Path must be set before hashing, since a null Path throws here.
        /// </summary>
        public override int GetHashCode() => Path.GetHashCode();

        /// <summary>
        /// The initializer runs the setters in order: FeatureClassName calls BuildPath on the copy,
        /// which has no location, so the path is built from Dataset and Workspace and then
        /// overwritten by the source Path. The location is not copied, and the copy starts with no
        /// subscribers.
        /// </summary>
        public object Clone() => new OutputStorage {
            Dataset = Dataset,
            TableType = TableType,
            Workspace = Workspace,
            FeatureClassName = FeatureClassName,
            Path = Path
            };

        #endregion // ICloneable Members
        }
    }
