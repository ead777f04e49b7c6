/*
 * Opens a workspace for a save-dialog choice, reusing all validation and naming from
 * GxDatasetSaveResult and replacing only OpenObject. The steps match the base: optional child
 * search, then a direct open, then a data-element fallback. The direct open accepts an IWorkspace
 * or IRasterWorkspace2 result instead of a feature dataset.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal class GxWorkspaceOpener : GxDatasetSaveResult
    {
        protected internal override object OpenObject(IGxObject location, string name, bool searchChildren)
        {
            if (searchChildren)
            {
                var child = SoldeVik.Utils.AL.GxObjectUtils.FindChild(location, name);
                if (child != null)
                {
                    location = child;
                }
            }

            var workspace = location.InternalObjectName.Open();
            // Unlike the base, a feature dataset from the direct open is not returned; it falls
            // through to the data-element route.
            if (workspace is IWorkspace || workspace is IRasterWorkspace2)
            {
                return workspace;
            }

            var desp = location as IGxDataElement;
            if (desp == null)
            {
                return null;
            }

            var de = desp.GetDataElement(new DEBrowseOptionsClass()
            {
                ExpandType = esriDEExpandType.esriDEExpandNone,
                RetrieveMetadata = false,
                RetrieveFullProperties = false
            });
            var w = de as IDEWorkspace;
            if (w == null)
            {
                return null;
            }
            var wsName = new WorkspaceNameClass()
            {
                PathName = de.CatalogPath
            };

            if (w.WorkspaceType == esriWorkspaceType.esriFileSystemWorkspace)
            {
                // The file-system factory ProgID is produced by StringLookup.Decrypt at run time
                // rather than written as a literal as in the other branches.
                wsName.WorkspaceFactoryProgID = StringLookup.Decrypt("", 58035);
            }
            else if (w.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace)
            {
                string ext = de.GetExtension();
                if (string.Equals(ext, ".mdb", System.StringComparison.OrdinalIgnoreCase))
                {
                    wsName.WorkspaceFactoryProgID = "esriCore.MdbWorkspaceFactory.1";
                }
                else if (string.Equals(ext, ".gdb", System.StringComparison.OrdinalIgnoreCase))
                {
                    wsName.WorkspaceFactoryProgID = "esriCore.FileGdbWorkspaceFactory.1";
                }
            }
            else if (w.WorkspaceType == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                wsName.WorkspaceFactoryProgID = "esriDataSourcesGDB.SdeWorkspaceFactory.1";
                wsName.ConnectionProperties = w.ConnectionProperties;
            }

            // As in the base, a non-workspace result of Open becomes null through the as-cast.
            return ((IName)wsName).Open() as IWorkspace;
        }
    }
}
