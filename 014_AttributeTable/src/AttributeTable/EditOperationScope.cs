/*
 * Wraps one editor edit operation. RefreshEditState starts an operation only when the editor is
 * editing and its workspace is not already inside one. EndOperation stops or aborts it only in
 * that same case, so operations opened elsewhere are left alone. RefreshEditState must be called
 * first.
 */
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;

namespace AttributeTable {
	internal class EditOperationScope {
		private readonly IEditor _editor;
		private bool _isEditing;
		private bool _insideUndoRedoCycle;

		public EditOperationScope(IEditor editor) {
			this._editor = editor;
		}

		internal bool RefreshEditState() {
			this._isEditing = this._editor.EditState != esriEditState.esriStateNotEditing;
			if (this._isEditing) {
				IWorkspaceEdit2 workspaceEdit = this._editor.EditWorkspace as IWorkspaceEdit2;
				if (workspaceEdit != null) {
					this._insideUndoRedoCycle = workspaceEdit.IsInEditOperation;
				}

				if (!this._insideUndoRedoCycle) {
					this._editor.StartOperation();
				}
			}

			return this._isEditing;
		}

		internal void EndOperation(bool aborting, string operationName = "") {
			if (!this._isEditing || this._insideUndoRedoCycle) {
				return;
			}
			if (aborting) {
				this._editor.AbortOperation();
			} else {
				this._editor.StopOperation(operationName);
			}
		}
	}
}
