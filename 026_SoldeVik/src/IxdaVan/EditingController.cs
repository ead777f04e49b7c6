using System;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal class EditingController
    {
        private IEditor activeEditor;
        private IWorkspace editWorkspace;
        private bool editingWasActive;
        private bool operationWasActive;
        #region StartEditing
        public bool StartEditing(IEditor editor, IWorkspace workspace)
        {
            if (editor == null) throw new ArgumentNullException(StringLookup.Decrypt("", 63461));
            activeEditor = editor;
            editWorkspace = workspace;

            if (editor.EditState == esriEditState.esriStateNotEditing)
            {
                if (workspace == null)//When workspace is not assigned
                    throw new ArgumentNullException(StringLookup.Decrypt("", 60298));

                //Start editing on the given workspace and start editing operation
                editor.StartEditing(workspace);
                editor.StartOperation();
                return true;
            }

            if (editor.EditWorkspace != workspace)
            {//The editor is editing another workspace
                return false;
            }

            editingWasActive = true;
            if (IsInEditOperation(workspace))
            {
                operationWasActive = true;//To know that the edit operation was already active
            }
            else
            {//starts edit operation
                editor.StartOperation();
            }

            return true;
        }

        public bool BeginWorkspaceEditing(IWorkspace workspace, bool withUndoRedo)
        {
            if (workspace == null) throw new ArgumentNullException(StringLookup.Decrypt("", 60298));
            editWorkspace = workspace;

            IWorkspaceEdit2 workspaceEdit = workspace as IWorkspaceEdit2;
            if (workspaceEdit != null)
            {
                editingWasActive = workspaceEdit.IsBeingEdited();
                if (!editingWasActive)
                {//If workspace is not being edited start editing and an edit operation
                    workspaceEdit.StartEditing(withUndoRedo);
                    workspaceEdit.StartEditOperation();
                    return true;
                }

                operationWasActive = workspaceEdit.IsInEditOperation;
                if (operationWasActive)
                {//Workspace edit operation is already active
                    if (withUndoRedo)
                    {//Enables the undo/redo stack for your edits. 
                        workspaceEdit.EnableUndoRedo();
                    }
                    else
                    {//Disables the undo/redo stack for your edits. 
                        workspaceEdit.DisableUndoRedo();
                    }
                }
                else
                {//if workspace edit operation is not active start it
                    workspaceEdit.StartEditOperation();
                }
                return true;
            }
            return false;
        }
        #endregion

        #region StopEditing
        public void StopEditing(bool abort, string operationName = "")
        {
            if (activeEditor != null && activeEditor.EditState != esriEditState.esriStateNotEditing)
            {//If editor is not in not editing state
                if (!operationWasActive && IsInEditOperation(activeEditor.EditWorkspace))
                {//if edit operation is active (and  we own it) stop it
                    if (abort)
                    {
                        activeEditor.AbortOperation();
                    }
                    else
                    {
                        activeEditor.StopOperation(operationName);
                    }
                }
                if (!editingWasActive)
                {//Stop editing on the workspace we started editing only
                    activeEditor.StopEditing(!abort);
                }
            }
            else if (editWorkspace != null)
            {//Workspace for which we started edit
                IWorkspaceEdit2 workspaceEdit = editWorkspace as IWorkspaceEdit2;
                if (workspaceEdit != null)
                {
                    if (!operationWasActive)
                    {//if workspace edit operation is active (and  we own it) stop it
                        if (workspaceEdit.IsInEditOperation)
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
                    }

                    if (!editingWasActive && workspaceEdit.IsBeingEdited())
                    {//Stop editing on the workspace
                        workspaceEdit.StopEditing(!abort);
                    }
                }
            }
            activeEditor = null;
            editWorkspace = null;
            editingWasActive = false;
            operationWasActive = false;
        }
        #endregion

        private static bool IsInEditOperation(IWorkspace workspace)
        {
            IWorkspaceEdit2 workspaceEdit = workspace as IWorkspaceEdit2;
            return (workspaceEdit != null && workspaceEdit.IsInEditOperation);
        }
    }
}
