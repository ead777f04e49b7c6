/*
 * Exposes a workspace through the IXtWorkspace interface by forwarding each member to the
 * IXtWorkspaceBridge given to the constructor. Most members pass the bridge's values straight
 * through. The reserved field names are chosen from the workspace type. Spatial references and
 * configuration keywords are re-wrapped item by item from the bridge's sequences.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    /// <summary>
    /// This is the wrapper to wrap workspace object.
    /// </summary>
    internal sealed class BridgedWorkspace : IXtWorkspace
    {
        #region Private variables
        private readonly IXtWorkspaceBridge _workspace;
        #endregion

        #region Constructors
        public BridgedWorkspace(IXtWorkspaceBridge workspace)
        {
            _workspace = workspace;
        }
        #endregion

        #region IXtWorkspace Implemented
        /// <summary>
        /// connection properties in IxdaVan type
        /// </summary>
        public IXtPropertySet ConnectionProperties
        {
            get
            {
                return _workspace.ConnectionProperties;
            }
        }

        public IXtWorkspaceBridge Bridge
        {
            get { return _workspace; }
        }

        public string PathName
        {
            get
            {
                return _workspace.PathName;
            }
        }

        public XtWorkspaceType Type
        {
            get
            {
                return _workspace.Type;
            }
        }

        public void ExecuteSQL(string sqlStmt)
        {
            _workspace.ExecuteSQL(sqlStmt);
        }

        public bool Exists()
        {
            return _workspace.Exists();
        }

        public bool IsEdited
        {
            get { return _workspace.IsEdited; }
        }
        public bool IsDirectory()
        {
            return _workspace.IsDirectory();
        }

        #region new APIs in IxdaVan 24.2
        public IEnumerable<string> ReservedFieldNames
        {
            get {
                // The choice depends on the workspace type. Local and remote databases get their
                // own reserved names joined with the shape-related ones. A file-system workspace
                // gets the shapefile list only when its native workspace is a shapefile workspace.
                // Any other case returns an empty sequence.
                switch(Type)
                        {
                   case XtWorkspaceType.LocalDatabaseWorkspace:
                        // Union is deferred and drops duplicates, so a name found in both lists
                        // appears only once.
                        return FieldExtensionMethods.LocalGdbReservedFieldNames.Union(FieldExtensionMethods.ShapeRelatedFieldNames);
                    case XtWorkspaceType.RemoteDatabaseWorkspace: 
                        return FieldExtensionMethods.SdeReservedFieldNames.Union(FieldExtensionMethods.ShapeRelatedFieldNames);
                    case XtWorkspaceType.FileSystemWorkspace:
                        // Reaches through the bridge to the native object, which is cast to
                        // IWorkspace. A file-system workspace that is not a shapefile workspace
                        // leaves the switch through break and gets the empty result.
                        if (((IWorkspace)_workspace.Workspace).IsShapefileWorkspace())
                        return FieldExtensionMethods.ShapefileReservedFieldNames;
                        break;
                }
                return Enumerable.Empty<string>();
            }
        }

        public IEnumerable<IXtSpatialReference> SpatialReferences
        {
            // Lazy: each bridge is wrapped by XtSpatialReference.Create only as the caller
            // enumerates, and enumerating again reads the bridge again.
            get { return _workspace.SpatialReferences.Select(XtSpatialReference.Create); }
        }

        public IEnumerable<IXtWorkspaceConfiguartionKeyword> ConfigurationKeywords
        {
            get { return _workspace.ConfigurationKeywords.Select(x => new ConfigurationKeyword(x)); }
        }
        #endregion
        #endregion
    }
}
