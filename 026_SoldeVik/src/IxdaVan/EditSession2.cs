/*
 * Lets a caller wrap a change in an ArcGIS edit operation without disturbing an operation that is
 * already open. BeginOperation records whether the editor is editing and whether its workspace
 * reports an open operation, and starts one only if neither test finds one open. EndOperation must
 * follow the same instance and closes only the operation it started.
 */
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal class EditSession2
    {
        private readonly IEditor editor;
        private bool isEditing;
        private bool operationWasActive;

        public EditSession2(IEditor editor)
        {
            this.editor = editor;
        }

        internal bool BeginOperation()
        {
            // A false result means nothing was started, and the matching EndOperation then does
            // nothing.
            isEditing = editor.EditState != esriEditState.esriStateNotEditing;
            if (isEditing)
            {
                IWorkspaceEdit2 workspaceEdit = editor.EditWorkspace as IWorkspaceEdit2;
                if (workspaceEdit != null)
                {
                    operationWasActive = workspaceEdit.IsInEditOperation;
                }
                if (!operationWasActive)
                {//No edit operation is active on the workspace
                    editor.StartOperation();
                }
            }
            return isEditing;
        }

        #region StopOperation
        internal void EndOperation(bool abort, string operationName = "")
        {
            // An operation that was already open when BeginOperation ran is left for its owner to
            // stop or abort.
            if (isEditing && !operationWasActive)
            {
                if (abort)
                {
                    editor.AbortOperation();
                }
                else
                {
                    editor.StopOperation(operationName);
                }
            }
        }
        #endregion
    }
}
