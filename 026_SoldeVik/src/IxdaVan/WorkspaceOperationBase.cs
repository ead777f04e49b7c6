/*
 * Wraps an ArcGIS workspace so that subclasses can implement the two abstract SetEditingState
 * overloads. It keeps two flags, exposed as IsOperationActive and IsOperationCancelled, for
 * subclasses to read and write. IsWorkspaceBeingEdited and TryGetInEditOperation ask the
 * workspace's edit interfaces whether an edit session, and within it an edit operation, is open.
 */
namespace IxdaVan
{
    using System;
    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geoprocessor;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.DataSourcesRaster;
    using ESRI.ArcGIS.Geodatabase;
    using System.IO.Compression;

    internal abstract class WorkspaceOperationBase
    {
        private bool _editing;
        private bool _priorMode;
        private IWorkspace _workspace;

        public abstract void SetEditingState(bool enable);
        public abstract void SetEditingState(bool trackExeTime, string logPath = "");

        protected WorkspaceOperationBase()
        {
        }

        /// <summary>
        /// Rejects a null workspace here. The parameterless constructor leaves _workspace null, so
        /// IsWorkspaceBeingEdited stays false until a subclass assigns Workspace.
        /// </summary>
        protected WorkspaceOperationBase(IWorkspace workspace)
        {
            if (workspace == null)
            {
                throw new ArgumentNullException(nameof(workspace));
            }

            _workspace = workspace;
        }

        protected bool IsOperationActive
        {
            get { return _editing; }
            set { _editing = value; }
        }

        protected bool IsOperationCancelled
        {
            get { return _priorMode; }
            set { _priorMode = value; }
        }

        /// <summary>
        /// Gets if the workspace is currently being edited.
        /// </summary>
        protected bool IsWorkspaceBeingEdited
        {
            get
            {
                // The as cast yields null for workspaces without IWorkspaceEdit, so those report
                // false instead of throwing.
                var wsEdit = _workspace as IWorkspaceEdit;
                return (wsEdit != null && wsEdit.IsBeingEdited());
            }
        }

        public IWorkspace Workspace
        {
            get { return _workspace; }
            protected set { _workspace = value; }
        }

        /// <summary>
        /// Returns true only when an edit session is open and the workspace supports
        /// IWorkspaceEdit2; priorMode then tells whether an edit operation is already open. In
        /// every other case it returns false with priorMode false.
        /// </summary>
        protected bool TryGetInEditOperation(out bool priorMode)
        {
            IWorkspaceEdit2 wsEdit2 = null;
            priorMode = false;

            if (IsWorkspaceBeingEdited == false)
            {
                return false;
            }

            wsEdit2 = _workspace as IWorkspaceEdit2;
            if (wsEdit2 == null)
            {
                return false;
            }

            priorMode = wsEdit2.IsInEditOperation;
            return true;
        }
    }
}
