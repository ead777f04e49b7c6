/*
 * Shows an ArcGIS step progress dialog with a cancel button for a job over a counted set of items.
 * The constructor pairs a cancel tracker with a dialog owned by the given parent window handle.
 * The caller then calls UpdateProgress per item, which moves the bar and rewrites the count. When
 * the user cancels or the caller reports completion, HideProgress tears down the tracker and the
 * dialog.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using CancelTrackerClass = ESRI.ArcGIS.Display.CancelTrackerClass;
namespace IxdaVan
{
	internal class ProgressDialogHost
	{
		private string itemName;
		private IProgressDialog2 progressDialog;
		private ITrackCancel trackCancel;
		internal ProgressDialogHost(int maxRange, int parentHandle, string title, string itemName)
		{
			this.itemName = itemName;
			#region Create CancelTracker and progress dialog with a core API 
			trackCancel = new CancelTrackerClass();
			IStepProgressor stepProgressor = ((IProgressDialogFactory)new ProgressDialogFactoryClass()).Create(trackCancel, parentHandle);
			stepProgressor.MinRange = 0;
			stepProgressor.MaxRange = maxRange;
			stepProgressor.StepValue = 1;
			// The count stays blank until the first update, e.g. "Current number of processed
			// rows: " for itemName "row".
			stepProgressor.Message = string.Format("Current number of processed {0}s: {1} ", this.itemName, "");
			progressDialog = (IProgressDialog2)stepProgressor;
			progressDialog.CancelEnabled = true;
			progressDialog.Title = title;
			progressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
			#endregion
		}

		#region Receives the new tracker position and updates the progess dialog step position.
		internal bool UpdateProgress(int position, bool finished)
		{
			IStepProgressor stepProgressor;
			// A null tracker, as left by HideProgress, counts as cancelled, so any call after
			// hiding returns true.
			bool cancelled = null != trackCancel ? !trackCancel.Continue() : true;
			// The method returns true only on cancellation; finishing alone hides the dialog and
			// returns false.
			if(cancelled || finished)
			{
				HideProgress();
				return cancelled;
			}

			stepProgressor = progressDialog as IStepProgressor;
			
			if(null != stepProgressor)
			{
				stepProgressor.Position = position;
				// E.g. position 12 with itemName "row" shows "Current number of processed rows: 12
				// ".
				stepProgressor.Message = string.Format("Current number of processed {0}s: {1} ", itemName, position);
			}

			return cancelled;
		}
		#endregion
		#region Hide Dialog
		internal void HideProgress()
		{
			#region Cancel the tracker and set it to null.
			if(null != trackCancel)
			{
				try
				{
					// The tracker is cancelled only while it still reports running, and finally
					// drops it even if Continue or Cancel throws.
					if(trackCancel.Continue())
					{
						trackCancel.Cancel();
					}
				}
				finally
				{
					trackCancel = null;
				}
			}
			#endregion
			#region Hide the progress dialog.
			if(null != progressDialog)
			{
				progressDialog.HideDialog();
			}
			#endregion
			#region Clear any pointers to the dialog.
			progressDialog = null;
			#endregion
		}

		#endregion
	}

}
