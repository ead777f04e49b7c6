using System;

using log4net;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;

using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Starts and stops editing of a workspace through <see cref="IWorkspaceEdit"/>; shapefile workspaces are skipped.
    /// </summary>
    internal sealed class ShapefileWorkspaceEditor : WorkspaceOperationBase
    {
        /// <summary>
        /// Defines whether the workspace is a shapefile workspace
        /// </summary>
        private readonly bool isShapefileWorkspace;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapefileWorkspaceEditor"/> class.
        /// </summary>
        /// <param name="workspace">The <see cref="IWorkspace"/></param>
        public ShapefileWorkspaceEditor(IWorkspace workspace) : base(workspace)
        {
            this.isShapefileWorkspace = Workspace.IsShapefileWorkspace();
        }

        /// <summary>
        /// Starts editing and an edit operation
        /// </summary>
        /// <param name="withUndoRedo">The <see cref="bool"/></param>
        public override void SetEditingState(bool withUndoRedo)
        {
            // Shapefile workspaces are not edited here.
            if (this.isShapefileWorkspace)
                return;

            var workspaceEdit = Workspace as IWorkspaceEdit;

            if (workspaceEdit == null)
                return;

            IsOperationActive = IsWorkspaceBeingEdited;

            bool inEditOperation;
            bool hasEditOperationState = TryGetInEditOperation(out inEditOperation);
            IsOperationCancelled = inEditOperation;

            try
            {
                if (this.IsOperationActive)
                {
                    if (!hasEditOperationState || !IsOperationCancelled)
                        workspaceEdit.StartEditOperation();
                }
                else
                {
                    workspaceEdit.StartEditing(withUndoRedo);
                    workspaceEdit.StartEditOperation();
                }
            }
            catch (Exception exception)
            {
                throw new Exception(SoldeVik.Common.Properties.Resources.TextResource10, exception);
            }
        }

        /// <summary>
        /// Stops or aborts the edit operation and stops editing
        /// </summary>
        /// <param name="abort">The <see cref="bool"/></param>
        /// <param name="operationName">The <see cref="string"/></param>
        public override void SetEditingState(bool abort, string operationName = "")
        {
            // Shapefile workspaces are not edited here.
            if (this.isShapefileWorkspace)
                return;

            var workspaceEdit = Workspace as IWorkspaceEdit;

            if (workspaceEdit == null)
                return;

            if (!IsWorkspaceBeingEdited)
                return;

            bool inEditOperation;
            bool hasEditOperationState = TryGetInEditOperation(out inEditOperation);
            if (IsOperationActive)
            {
                // Editing was already running, so only the edit operation is ended.
                if (hasEditOperationState && (IsOperationCancelled || !inEditOperation))
                    return;

                if (abort)
                {
                    workspaceEdit.AbortEditOperation();
                }
                else
                {
                    workspaceEdit.StopEditOperation();
                }

                return;
            }

            if (!hasEditOperationState || inEditOperation)
            {
                if (abort)
                {
                    workspaceEdit.AbortEditOperation();
                }
                else
                {
                    workspaceEdit.StopEditOperation();
                }
            }

            try
            {
                workspaceEdit.StopEditing(!abort);
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                // Reconcile the version, then stop editing again.
                if (exception.ErrorCode == -2147217147)
                {
                    var versionName = ((IVersion)((object)workspaceEdit)).VersionName;
                    ((IVersionEdit4)((object)workspaceEdit)).Reconcile4(versionName, true, false, true, true);
                    workspaceEdit.StopEditing(!abort);
                }
                else
                {
                    workspaceEdit.StopEditing(false);
                    throw;
                }
            }
        }

    }
}
