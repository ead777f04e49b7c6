/*
 * Runs a unit of geodatabase editing through an IEditor. The first SetEditingState overload either
 * joins an edit session already open on this workspace or starts a new one, then opens an edit
 * operation. The second overload ends that operation and stops editing only for a session this
 * scope started itself. IsOperationActive and IsOperationCancelled are set on start and read on
 * stop, so the start overload must run before the stop overload on the same instance. If the
 * editor holds a session on a different workspace, the start overload throws.
 */
using System;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;

namespace IxdaVan
{
    /// <summary>
    /// Starts and stops edit operations through an <see cref="IEditor"/>
    /// </summary>
    internal sealed class EditorOperationScope : WorkspaceOperationBase
    {
        /// <summary>
        /// Defines the editor
        /// </summary>
        private readonly IEditor editor;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorOperationScope"/> class.
        /// </summary>
        /// <param name="workspace">The <see cref="IWorkspace"/></param>
        /// <param name="editor">The <see cref="IEditor"/></param>
        public EditorOperationScope(IWorkspace workspace, IEditor editor) : base(workspace)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            this.editor = editor;
        }

        private bool IsEditing => editor.EditState != esriEditState.esriStateNotEditing;

        public override void SetEditingState(bool withUndoRedo)
        {
            bool isSameWorkspace = false;

            // An edit session on another workspace cannot be joined.
            if (IsEditing)
            {
                isSameWorkspace = editor.EditWorkspace == Workspace;
                if (!isSameWorkspace)
                    throw new InvalidOperationException(StringLookup.Decrypt("", 58344));
            }

            // This is true only when joining a session already open on this workspace; the stop
            // overload then ends the operation but leaves editing running.
            this.IsOperationActive = isSameWorkspace;

            if (isSameWorkspace)
            {
                bool inEditOperation;
                // The & evaluates both sides, so the flag is true only when the operation state
                // could be read and an edit operation is already open; in that case no second
                // operation is started.
                IsOperationCancelled = TryGetInEditOperation(out inEditOperation) & inEditOperation;

                if (!IsOperationCancelled)
                {
                    editor.StartOperation();
                }
            }
            else
            {
                IsOperationCancelled = false;
                // No session was running, so this scope owns the session and will stop it in the
                // stop overload.
                editor.StartEditing(this.Workspace);
                editor.StartOperation();
            }
        }

        public override void SetEditingState(bool abort, string operationName = "")
        {
            // Nothing is ended when the editor is not editing or is editing another workspace.
            bool isEditing = IsEditing;
            if (isEditing == false)
                return;

            if (editor.EditWorkspace != Workspace)
                return;

            bool inEditOperation;
            bool hasEditOperationState = TryGetInEditOperation(out inEditOperation);

            // In a joined session, the scope leaves the operation alone when start found one
            // already open, or when none is open now.
            if (this.IsOperationActive)
            {
                // Editing was already running, so only the edit operation is ended.
                if (hasEditOperationState && (IsOperationCancelled || !inEditOperation))
                    return;

                switch (abort)
                {
                    case true:
                        editor.AbortOperation();
                        break;

                    default:
                        editor.StopOperation(operationName);
                        break;
                }

                return;
            }

            // In an owned session, the operation is ended when one is open or its state cannot be
            // read; abort true discards its edits, otherwise they are stored under operationName.
            if (!hasEditOperationState || inEditOperation)
            {
                switch (abort)
                {
                    case true:
                        editor.AbortOperation();
                        break;

                    default:
                        editor.StopOperation(operationName);
                        break;
                }
            }

            // StopEditing(!abort) saves the session's edits unless aborting.
            try { editor.StopEditing(!abort); }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                // Reconcile the version, then stop editing again.
                if (exception.ErrorCode == -2147217147)
                {
                    // For that one COM error code, the edit workspace's own version is reconciled
                    // with Reconcile4 and the stop is retried with the same save choice; a failure
                    // in the retry propagates.
                    var versionName = ((IVersion)((object)editor.EditWorkspace)).VersionName;
                    ((IVersionEdit4)((object)editor.EditWorkspace)).Reconcile4(versionName, true, false, true, true);
                    editor.StopEditing(!abort);
                }
                else
                {
                    // Any other COM error ends the session without saving before the exception is
                    // rethrown.
                    editor.StopEditing(false);
                    throw;
                }
            }
        }
    }
}
