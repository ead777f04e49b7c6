/*
 * Wraps a geodatabase IName as a data source and works out its workspace name, a folder-like
 * workspace path, a full dataset path and an availability flag when it is built. The name is also
 * kept in serialized form so Clone can rebuild it. GetFilters maps the dataset type to catalog
 * browse filters. The static helpers reach a table-of-contents item's underlying data layer and
 * build a data source from it.
 */
namespace SoldeVik.IxdaVan.Tools.ChangeDatasources {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;

    sealed public class XtDataSource {

        private const string CLASSID_GxFilterLasDatasetClass = "083BEBBA-49A6-4AC8-BC60-2DCD9C75B5A3";
        private const esriDatasetType esriDTLasDataset = (esriDatasetType) 30;

        /// <summary>
        /// Serialized form of Name, captured by each constructor that builds a name; Clone rebuilds
        /// from it. It stays null when the string constructor gets a null or empty path.
        /// </summary>
        private readonly byte[] _nameBytes;

        public XtDataSource(IName name) {
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            _nameBytes = NameUtils.GetBytes(name);
            Name = name;
            WorkspaceName = global::IxdaVan.WorkspaceHelper.GetWorkspaceName(name);
            WorkspacePath = WorkspaceUtils.ToStringLikeFolder(WorkspaceName);
            // On Windows a workspace path such as "C:" gains a backslash, so Path.Combine below
            // yields "C:\roads" rather than the drive-relative "C:roads".
            if (WorkspacePath.Length > 0 && WorkspacePath[WorkspacePath.Length - 1] == Path.VolumeSeparatorChar) {
                WorkspacePath += Path.DirectorySeparatorChar;
            }
            FullPath = Path.Combine(WorkspacePath, global::IxdaVan.WorkspaceHelper.BuildDatasetPath(name));
            // Validity is probed from the workspace here, unlike the two-argument constructor,
            // which takes it from the caller.
            IsValid = global::IxdaVan.WorkspaceHelper.IsWorkspaceAvailable(name);
        }

        /// <summary>
        /// Accepts the caller's validity without probing the workspace, and does not fail when the
        /// dataset path cannot be built.
        /// </summary>
        public XtDataSource(IName name, bool isValid) {
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            _nameBytes = NameUtils.GetBytes(name);
            Name = name;
            WorkspaceName = global::IxdaVan.WorkspaceHelper.GetWorkspaceName(name);
            WorkspacePath = WorkspaceUtils.ToStringLikeFolder(WorkspaceName);
            if (WorkspacePath.Length > 0 && WorkspacePath[WorkspacePath.Length - 1] == Path.VolumeSeparatorChar) {
                WorkspacePath += Path.DirectorySeparatorChar;
            }
            var fullName = string.Empty;
            try {
                fullName = global::IxdaVan.WorkspaceHelper.BuildDatasetPath(name);
            } catch {
            }
            // If BuildDatasetPath threw, fullName stays empty and Path.Combine returns
            // WorkspacePath unchanged, so FullPath then points at the workspace itself.
            FullPath = Path.Combine(WorkspacePath, fullName);
            IsValid = isValid;
        }

        public XtDataSource(string datasetPath) {
            if (string.IsNullOrEmpty(datasetPath)) {
                // A null or empty path leaves every property at its default: Name, WorkspaceName
                // and both paths are null, and IsValid is false.
                return;
            }
            // The same path is used both as the feature class name and as the workspace PathName.
            var name = new FeatureClassNameClass();
            name.Name = datasetPath;
            name.WorkspaceName = new WorkspaceNameClass {
                PathName = datasetPath
            };
            this._nameBytes = NameUtils.GetBytes(name);
            this.Name = name;
            this.WorkspaceName = global::IxdaVan.WorkspaceHelper.GetWorkspaceName(name);
            this.WorkspacePath = WorkspaceUtils.ToStringLikeFolder(this.WorkspaceName);
            if (this.WorkspacePath.Length > 0 && this.WorkspacePath[this.WorkspacePath.Length - 1] == Path.VolumeSeparatorChar) {
                this.WorkspacePath += Path.DirectorySeparatorChar;
            }
            // Path.Combine with a single argument returns it unchanged, so FullPath is exactly
            // datasetPath rather than workspace path plus dataset path.
            this.FullPath = Path.Combine(datasetPath);
            this.IsValid = global::IxdaVan.WorkspaceHelper.IsWorkspaceAvailable(name);
        }

        public IName Name {
            get;
            private set;
        }
        public string WorkspacePath {
            get;
        }
        public IWorkspaceName WorkspaceName {
            get;
        }
        public bool IsValid {
            get;
            set;
        }
        public string FullPath {
            get;
            set;
        }

        public XtDataSource Clone() {
            // Rebuilds the name from the bytes captured at construction and keeps the current
            // IsValid without probing again. It goes through the tolerant constructor, so a
            // failing dataset-path build does not throw.
            return new XtDataSource(NameUtils.AsEnumerable(NameUtils.GetNames(_nameBytes)).First(), IsValid);
        }

        /// <summary>
        /// Returns a one-element sequence holding the filter for the name's type, or an empty
        /// sequence when no filter could be made. It returns null, not an empty sequence, for a
        /// dataset type the switch does not list.
        /// </summary>
        public System.Collections.IEnumerable GetFilters() {
            IGxObjectFilter filter = null;
            var name = (Name as IDatasetName);
            if (name != null) {
                switch (name.Type) {
                    case esriDatasetType.esriDTFeatureDataset:
                        filter = new GxFilterFeatureDatasetsClass();
                        break;
                    case esriDatasetType.esriDTFeatureClass:
                        filter = new GxFilterFeatureClassesClass();
                        break;
                    case esriDatasetType.esriDTGeometricNetwork:
                        filter = new GxFilterGeometricNetworksClass();
                        break;
                    case esriDatasetType.esriDTTopology:
                        filter = new GxFilterTopologiesClass();
                        break;
                    case esriDatasetType.esriDTText:
                        filter = new GxFilterTextFilesClass();
                        break;
                    case esriDatasetType.esriDTTable:
                        filter = new GxFilterTablesClass();
                        break;
                    case esriDatasetType.esriDTRelationshipClass:
                        filter = new GxFilterRelationshipClassesClass();
                        break;
                    case esriDatasetType.esriDTRasterDataset:
                        filter = new GxFilterRasterDatasetsClass();
                        break;
                    case esriDatasetType.esriDTRasterBand:
                        filter = new GxFilterRasterDatasetsClass();
                        break;
                    case esriDatasetType.esriDTTin:
                        filter = new GxFilterTINDatasetsClass();
                        break;
                    case esriDatasetType.esriDTCadDrawing:
                        filter = new GxFilterCadDrawingDatasetsClass();
                        break;
                    case esriDatasetType.esriDTRasterCatalog:
                        filter = new GxFilterRasterCatalogDatasetsClass();
                        break;
                    case esriDatasetType.esriDTNetworkDataset:
                        filter = new GxFilterNetworkDatasetsClass();
                        break;
                    case esriDatasetType.esriDTTerrain:
                        filter = new GxFilterTerrainsClass();
                        break;
                    case esriDatasetType.esriDTCadastralFabric:
                        filter = new GxFilterCadastralFabricsClass();
                        break;
                    case esriDatasetType.esriDTMosaicDataset:
                        filter = new GxFilterMosaicDatasetsClass();
                        break;
                    case esriDTLasDataset:
                        // Created from a COM class id at run time; if that fails, filter stays
                        // null and the method returns an empty sequence.
                        try {
                            filter = (IGxObjectFilter) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("083BEBBA-49A6-4AC8-BC60-2DCD9C75B5A3")));
                        } catch {
                            filter = null;
                        }
                        break;
                    default:
                        return null;
                }
            }
            // Checked after the switch, so a workspace name replaces any dataset filter chosen
            // above.
            if (Name is IWorkspaceName) {
                filter = new GxFilterWorkspacesClass();
            }
            if (filter == null) {
                return Enumerable.Empty<IGxObjectFilter>();
            }
            return new[] {filter};
		}

		public static XtDataSource Get(IXtTocItem tocItem)
		{
			var dataLayer = GetDataLayer(tocItem);
			// Null when the item has no underlying data layer. Otherwise the layer's data-source
			// name goes through the probing constructor.
			return dataLayer == null ? null : new XtDataSource(dataLayer.DataSourceName);
		}

		public static bool IsTocItemValid(IXtTocItem tocItem)
		{
			// The item's own Valid flag is checked first, so the workspace is probed only for
			// items already marked valid.
			if (!tocItem.Valid) {
				return false;
			}
			var dataLayer = GetDataLayer(tocItem);
			return dataLayer != null && global::IxdaVan.WorkspaceHelper.IsWorkspaceAvailable(dataLayer.DataSourceName);
		}

		public static ESRI.ArcGIS.Carto.IDataLayer GetDataLayer(IXtTocItem tocItem)
		{
			var node = tocItem as IXtLayer;
			// Tries a layer first, then a standalone table. Any other item, or an original object
			// that is not an IDataLayer, gives null.
			return node != null ? node.OriginalObject as ESRI.ArcGIS.Carto.IDataLayer : (tocItem as IXtStandaloneTable)?.OriginalObject as ESRI.ArcGIS.Carto.IDataLayer;
		}
	}
}
