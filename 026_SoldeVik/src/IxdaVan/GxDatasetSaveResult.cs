/*
 * Checks a save-dialog choice by opening the workspace or feature dataset at the chosen location
 * and then fitting the entered name to it. ValidateInternal runs through the base Validate, after
 * FinalLocation and Name are set. It clears the previous result, opens the target through the
 * overridable OpenObject and lets an INameValidator filter rewrite the name. It then trims the
 * name and either strips or appends a file extension (file-system workspaces) or qualifies the
 * name through the workspace. Workspace and FeatureDataset are both read from OpenedObject, and
 * every path that returns false leaves OpenedObject null.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System.IO;
using System.Windows.Forms;

namespace IxdaVan
{
    internal class GxDatasetSaveResult : SoldeVik.Common.UI.GxDialogSaveObjectResult
    {
        private bool _searchChildren;
        private object _openedObject;

        /// <summary>
        /// When true, OpenObject first looks under the chosen location for a child with the entered
        /// name and opens that child instead; if no child is found, the location itself is used.
        /// </summary>
        public bool SearchChildren
        {
            get { return _searchChildren; }
            set { _searchChildren = value; }
        }

        public object OpenedObject
        {
            get { return _openedObject; }
            protected set { _openedObject = value; }
        }

        /// <summary>
        /// Returns OpenedObject when it is a workspace, otherwise the owning workspace of an opened
        /// feature dataset, and null in every other case; ValidateInternal uses it to choose
        /// between file-name and dataset-name handling.
        /// </summary>
        public IWorkspace Workspace
        {
            get
            {
                var ws = OpenedObject as IWorkspace;
                IFeatureDataset idwr = FeatureDataset;
                if (ws != null)
                {
                    return ws;
                }
                return idwr != null ? idwr.Workspace : null;
            }
        }

        public IFeatureDataset FeatureDataset
        {
            get { return OpenedObject as IFeatureDataset; }
        }

        /// <summary>
        /// Tries two routes. First the location's own name object is opened, and the result is
        /// returned if it is a workspace or feature dataset. Otherwise the location is read as a
        /// data element, without expanding children or loading metadata. If that element describes
        /// a workspace, a WorkspaceName is built from its catalog path, with a factory ProgID
        /// picked by workspace type. It returns null when the location is not a data element or not
        /// a workspace element. Exceptions from opening are not caught here.
        /// </summary>
        protected internal virtual object OpenObject(IGxObject location, string name, bool searchChildren)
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
            if (workspace is IWorkspace || workspace is IFeatureDataset)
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
                RetrieveFullProperties = false,
                RetrieveMetadata = false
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
                wsName.WorkspaceFactoryProgID = "esriCore.SdeWorkspaceFactory.1";
            }
            else if (w.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace)
            {
                // The extension comparison ignores case, so "Roads.GDB" picks the file geodatabase
                // factory; any other extension leaves the ProgID unset before Open.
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
                // The remote branch is the only one that copies the data element's connection
                // properties onto the name.
                wsName.ConnectionProperties = w.ConnectionProperties;
            }

            // The as-cast turns any opened object that is not a workspace into null.
            return ((IName)wsName).Open() as IWorkspace;
        }

        /// <summary>
        /// Joins name and ext with exactly one dot: ("roads.", ".tif") gives "roads.tif" because
        /// all leading dots of ext are trimmed, and both ("roads", "tif") and ("roads", ".tif")
        /// give "roads.tif". Both strings must be non-empty, since their first or last character is
        /// indexed. It does not check whether name already ends with ext; callers decide that
        /// first.
        /// </summary>
        protected static string AppendExtension(string name, string ext)
        {
            return name + ((name[name.Length - 1] == '.') ?
                ext.TrimStart(new[] { '.' }) :
                ((ext[0] == '.') ?
                    ext : "." + ext));
        }

        protected override bool ValidateInternal(IGxObjectFilter filter)
        {
            // The entered name is saved before the result fields are cleared, so a failed check
            // never leaves an earlier OpenedObject, Name or DisplayPath behind.
            string fileName = Name;
            OpenedObject = null;
            Name = null;
            DisplayPath = null;
            try
            {
                // Any exception while opening is swallowed and handled like a null result, with
                // the same error message.
                OpenedObject = OpenObject(FinalLocation, fileName, SearchChildren);
            }
            catch (System.Exception)
            {
            }

            if (OpenedObject == null)
            {
                MessageBox.Show(Owner, SoldeVik.Common.UI.Resources.LocalizedString67, SoldeVik.Common.UI.Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            var validator = filter as INameValidator;
            if (validator != null)
            {
                bool valid;
                string newName;
                try
                {
                    // If the validator throws, the name is treated as invalid with no proposed
                    // replacement, so the prompt below formats a null new name.
                    valid = validator.Validate(FinalLocation, fileName, out newName);
                }
                catch (System.Exception)
                {
                    newName = null;
                    valid = false;
                }
                if (!valid)
                {
                    var message = string.Format(SoldeVik.Common.UI.Resources.LocalizedString68, fileName, newName);
                    // Only a Yes answer accepts the validator's proposed name; any other answer
                    // rejects the whole choice.
                    if (MessageBox.Show(Owner, message, SoldeVik.Common.UI.Resources.LocalizedString94, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) != DialogResult.Yes)
                    {
                        OpenedObject = null;
                        return false;
                    }
                    fileName = newName;
                }
            }

            // 替换首尾空格
            Name = fileName = fileName.Trim();

            // From here on, Name holds the dataset name returned to the caller, while name holds
            // the form shown in DisplayPath; the branches below can make them differ.
            string name = fileName;
            var ws = Workspace;
            if (ws.Type == esriWorkspaceType.esriFileSystemWorkspace)
            {
                var namedItem = filter as INamedItem;
                if (namedItem != null)
                {
                    // If INamedItem.Name3 is ".shp", an entered "roads.shp" that Matches accepts
                    // gives Name "roads" and display "roads.shp". An entered "roads" keeps Name
                    // "roads" and displays "roads.shp".
                    if (namedItem.Matches(fileName))
                    {
                        Name = Path.GetFileNameWithoutExtension(fileName);
                    }
                    else
                    {
                        name = AppendExtension(fileName, namedItem.Name3);
                    }
                }
                else
                {
                    var raster = filter as ESRI.ArcGIS.Catalog.IRasterFormatFilter;
                    if (raster != null)
                    {
                        // Same idea for raster filters, comparing extensions without regard to
                        // case: with Extension ".tif", "dem.TIF" gives Name "dem", and "dem" is
                        // displayed as "dem.tif". With neither filter type, both names stay as
                        // trimmed.
                        if (string.Equals(Path.GetExtension(fileName), raster.Extension, System.StringComparison.OrdinalIgnoreCase))
                        {
                            Name = Path.GetFileNameWithoutExtension(fileName);
                        }
                        else
                        {
                            name = AppendExtension(fileName, raster.Extension);
                        }
                    }
                }
            }
            else
            {
                // 检查合法
                bool invalidName = false;
                try
                {
                    // Only a COMException counts as an invalid dataset name here; any other
                    // exception leaves this method.
                    Name = SoldeVik.Utils.AL.DatasetUtils.GetUnqualifiedDatasetName(ws, fileName);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    invalidName = true;
                }
                if (invalidName)
                {
                    Name = null;
                    OpenedObject = null;
                    MessageBox.Show(Owner, string.Format(SoldeVik.Common.UI.Resources.LocalizedString66, fileName), SoldeVik.Common.UI.Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // The display path uses the workspace-qualified name, while Name keeps the
                // unqualified one.
                name = SoldeVik.Utils.AL.DatasetUtils.GetQualifiedDatasetName(ws, fileName);
            }

            // DisplayPath is set only on this successful path.
            DisplayPath = MakeDisplayPath(FinalLocation, name);
            return true;
        }
    }
}
