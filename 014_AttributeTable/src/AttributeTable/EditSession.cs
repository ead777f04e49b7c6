/*
 * Opens and closes an edit session, either through the editor or directly on a workspace. It
 * remembers whether editing and an edit operation were already active, so StopEditing ends only
 * what this object started. Pair StartEditing or StartWorkspaceEdit with StopEditing; StopEditing
 * clears all four fields, so the instance can be reused.
 */
using System;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;

namespace AttributeTable {
	internal class EditSession {
		private IEditor _editor;
		private IWorkspace _workspace;

		private bool _wasAlreadyEditing;
		private bool _insideUndoRedoCycle;

		public bool StartEditing(IEditor editor, IWorkspace workspace) {
			if (editor == null) {
				throw new ArgumentNullException("editor");
			}

			this._editor = editor;
			this._workspace = workspace;
			// When the editor is not editing, this object starts both the session and an
			// operation, and a workspace is required only in this case.
			if(editor.EditState==esriEditState.esriStateNotEditing) {
				if(workspace==null) {
					throw new ArgumentNullException("workspace");
				}
				editor.StartEditing(workspace);
				editor.StartOperation();
				return true;
			}
			// If the editor is busy with another workspace, false is returned and nothing is
			// started.
			if(editor.EditWorkspace!=workspace) {
				return false;
			}

			this._wasAlreadyEditing = true;

			// An operation that is already open is joined and left for its owner to end.
			if(IsInEditOperation(workspace))
				this._insideUndoRedoCycle = true;
			else
				editor.StartOperation();
			return true;
		}

		public bool StartWorkspaceEdit(IWorkspace workspace, bool withUndoRedo) {
			if(workspace == null) {
				throw new ArgumentNullException("workspace");
			}

			this._workspace = workspace;

			// A workspace that does not implement IWorkspaceEdit2 makes this return false without
			// starting anything.
			IWorkspaceEdit2 workspaceEdit = workspace as IWorkspaceEdit2;

			if(workspaceEdit != null) {
				this._wasAlreadyEditing = workspaceEdit.IsBeingEdited();

				if(!this._wasAlreadyEditing) {
					workspaceEdit.StartEditing(withUndoRedo);
					workspaceEdit.StartEditOperation();

					return true;
				}
				this._insideUndoRedoCycle = workspaceEdit.IsInEditOperation;
				// When joining an open operation, undo/redo is switched to match withUndoRedo
				// instead of a new operation being started.
				if(this._insideUndoRedoCycle) {
					if(withUndoRedo) {
						workspaceEdit.EnableUndoRedo();
					} else {
						workspaceEdit.DisableUndoRedo();
					}
				} else {
					workspaceEdit.StartEditOperation();
				}
				return true;
			}
			return false;
		}

		public void StopEditing(bool aborting, string operationName = "") {
			// The editor path is taken while the editor is still editing; otherwise the stored
			// workspace is used directly.
			if(this._editor != null && this._editor.EditState != esriEditState.esriStateNotEditing) {
				if(!this._insideUndoRedoCycle && IsInEditOperation(this._editor.EditWorkspace)) {
					if(aborting)
						this._editor.AbortOperation();
					else
						this._editor.StopOperation(operationName);
				}

				if(!this._wasAlreadyEditing) {
					// The flag passed is !aborting, so edits are saved only when not aborting.
					this._editor.StopEditing(!aborting);
				}
			} else if(this._workspace != null) {
				IWorkspaceEdit2 workspaceEdit = this._workspace as IWorkspaceEdit2;
				if(workspaceEdit != null) {
					if(!this._insideUndoRedoCycle && workspaceEdit.IsInEditOperation) {
						if(aborting)
							workspaceEdit.AbortEditOperation();
						else
							workspaceEdit.StopEditOperation();
					}

					if(!this._wasAlreadyEditing && workspaceEdit.IsBeingEdited()) {
						workspaceEdit.StopEditing(!aborting);
					}
				}
			}

			this._editor = null;
			this._workspace = null;
			this._wasAlreadyEditing = false;
			this._insideUndoRedoCycle = false;
		}

		private static bool IsInEditOperation(IWorkspace workspace) {
			IWorkspaceEdit2 workspaceEdit = workspace as IWorkspaceEdit2;
			if(workspaceEdit != null)
				return workspaceEdit.IsInEditOperation;
			return false;
		}
	}
}
