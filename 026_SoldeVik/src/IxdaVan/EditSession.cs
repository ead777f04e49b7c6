/*
 * Lets a caller bracket changes to a geodatabase workspace with BeginEdit and a later EndEdit on
 * the same instance. BeginEdit records whether an edit session and an edit operation were already
 * open and opens only what was missing. EndEdit reads those flags to close only what BeginEdit
 * opened. If the workspace is not an IWorkspaceEdit, both methods do nothing.
 */
namespace IxdaVan
{
	internal sealed class EditSession
	{
		private readonly ESRI.ArcGIS.Geodatabase.IWorkspace editWorkspace;

		/// <summary>
		/// Set by BeginEdit. Both flags stay false if EndEdit runs first, so EndEdit then acts as
		/// if this instance opened the session.
		/// </summary>
		private bool wasBeingEdited = false;

		private bool wasInEditOperation = false;

		public EditSession(ESRI.ArcGIS.Geodatabase.IWorkspace workspace)
		{
			editWorkspace = workspace;
		}

		public void BeginEdit()
		{
			ESRI.ArcGIS.Geodatabase.IWorkspaceEdit workspaceEdit;
			if ((workspaceEdit = (editWorkspace as ESRI.ArcGIS.Geodatabase.IWorkspaceEdit)) != null)
			{
				wasBeingEdited = workspaceEdit.IsBeingEdited();
				if (!wasBeingEdited)
				{
					// The false argument opens the session without undo/redo.
					workspaceEdit.StartEditing(false);
				}
				else if (editWorkspace as ESRI.ArcGIS.Geodatabase.IWorkspaceEdit2 != null)
				{
					wasInEditOperation = ((ESRI.ArcGIS.Geodatabase.IWorkspaceEdit2)editWorkspace).IsInEditOperation;
				}
				// Without IWorkspaceEdit2, wasInEditOperation stays false, so an operation is
				// still started inside the existing session.
				if (!wasBeingEdited || !wasInEditOperation)
				{
					workspaceEdit.StartEditOperation();
				}
			}
		}

		public void EndEdit(bool discardChanges)
		{
			ESRI.ArcGIS.Geodatabase.IWorkspaceEdit workspaceEdit;
			if ((workspaceEdit = (editWorkspace as ESRI.ArcGIS.Geodatabase.IWorkspaceEdit)) != null)
			{
				if (wasBeingEdited)
				{
					if (!wasInEditOperation)
					{
						if (discardChanges)
						{
							workspaceEdit.AbortEditOperation();
						}
						else
						{
							workspaceEdit.StopEditOperation();
						}
					}
					return;
				}
				if (discardChanges)
				{
					workspaceEdit.AbortEditOperation();
				}
				else
				{
					try
					{
						workspaceEdit.StopEditOperation();
					}
					catch (System.NotImplementedException)
					{
						return;
					}
				}
				try
				{
					workspaceEdit.StopEditing(!discardChanges);
				}
				catch (System.Runtime.InteropServices.COMException cOMException)
				{
					// Only this one error code leads to a reconcile and a second stop. Any other
					// COM error stops editing without saving, then rethrows.
					if (cOMException.ErrorCode == -2147217147)
					{
						string versionName = ((ESRI.ArcGIS.Geodatabase.IVersion)editWorkspace).VersionName;
						((ESRI.ArcGIS.Geodatabase.IVersionEdit4)editWorkspace).Reconcile4(versionName, true, false, true, true);
						workspaceEdit.StopEditing(!discardChanges);
						return;
					}
					workspaceEdit.StopEditing(false);
					throw;
				}
			}
		}
	}
}
