/*
 * Adapts field-calculator callbacks to a progress dialog host built from an OID range, a field and
 * an expression. Status passes each rows-written count to the dialog and returns its answer.
 * Errors return true, warnings are ignored, and Release hides the dialog.
 */
using ESRI.ArcGIS.GeoDatabaseUI;

namespace AttributeTable
{
	internal class CalculatorCallback : ICalculatorCallback
	{
		private global::IxdaVan.ProgressDialogHost progressDialog;

		public CalculatorCallback(int minimumOid, int maximumOid, string field, string expression)
		{
			progressDialog = new global::IxdaVan.ProgressDialogHost(minimumOid, maximumOid, field, expression);
		}

		public bool Status(int rowsWritten, bool lastStatus) => progressDialog.UpdateProgress(rowsWritten, lastStatus);

		public bool CalculatorError(int rowID, bool bHasOID, esriCalculatorErrorType errorType, bool bShowPrompt, string errorMsg) => true;

		public void CalculatorWarning(int rowID, bool bHasOID, esriCalculatorErrorType errorType, string errorMsg)
		{
		}

		internal void Release() => progressDialog.HideProgress();
	}
}
