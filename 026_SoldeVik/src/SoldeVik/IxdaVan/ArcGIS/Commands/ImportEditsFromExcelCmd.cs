/*
 * Imports edits made in Excel back into the attribute table selected in ArcMap. Enabled asks the
 * shared ExcelDataTransferManager whether the selected table can be imported and has changes in
 * Excel. DoExecute checks, in order, that a supported Excel is installed, that the table is being
 * edited in Excel, that an edit session is active and that it edits the table's workspace. It then
 * runs the import inside an EditorOperationScope under a cancelable progress dialog. Success,
 * cancellation and failure each post a tool-finished notification whose text
 * GetToolFinishedExtraInfo builds from the elapsed time.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IxdaVan;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using System.Diagnostics;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("ff9e1159-acd3-47b9-a78d-9584cbc00a0f")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ImportEditsFromExcelCmd")]
    [ComVisible(true)]
    public sealed class ImportEditsFromExcelCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// Used as both the tool id and the name in every notification this command posts.
        /// </summary>
        public const string _NAME = "ImportEditsFromExcel";

        /// <summary>
        /// Assigned only in OnCreate, so Enabled and DoExecute depend on OnCreate having run first.
        /// </summary>
        private BriteTra.Executors.ExcelDataTransferManager _excelDataTransferManager;

        public ImportEditsFromExcelCmd()
        {
            // Holds the same text as _NAME and is also the key for the bitmap lookup below.
            _name = "ImportEditsFromExcel";
            _message = BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Message;
            _caption = BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption;
            _toolTip = BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Tooltip;
            _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(_name);
            VideoId = "ecVgfRJB6Dc";
        }

        private IMxDocument MxDocument
        {
            get { return Document as IMxDocument; }
        }

        protected override void OnCreate()
        {
            _excelDataTransferManager = BriteTra.Executors.ExcelDataTransferManager.Instance;
        }

        public override bool Enabled
        {
            get
            {
                // Both checks must pass, and HasChangedInExcel is asked only about a table the
                // manager already accepts for import.
                var activetable = MxDocument.GetSelectedAttributeTable();
                if (!_excelDataTransferManager.CanImportFromExcel(activetable))
                    return false;

                return _excelDataTransferManager.HasChangedInExcel(activetable);
            }
        }

        protected override void DoExecute()
        {
            // This check comes first, so a missing Excel is reported before any table or editor
            // state is inspected.
            var isInstalledAtLeastOneSupportedVersion = BriteTra.Executors.ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled();
            if (!isInstalledAtLeastOneSupportedVersion)
            {
                MessageBox.Show(Owner, BriteTra.Resources.Resource.ExportAttributesToExcelSupportedExcelVersionNotIstalled, BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            var excelManager = _excelDataTransferManager;
            if (excelManager == null) { return; }

            var dattable = MxDocument.GetSelectedAttributeTable();

            // This returns silently, unlike the checks below, which each explain the refusal in a
            // message box.
            if (!excelManager.CanImportFromExcel(dattable))
                return;

            if (!excelManager.IsBeingEditedInExcel(dattable))
            {
                MessageBox.Show(Owner, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_TableIsNotBeingEditedByExcel, BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Falls back to the selection's AttributeTable when the selection is not itself a
            // dataset. The workspace comparison below uses whichever cast succeeds.
            var dataset = dattable as IDataset ?? dattable.AttributeTable as IDataset;

            if (dataset == null) { return; }

            var editor = ArcGisUtils.FindEditorExtension(Application);
            if (editor.EditState == esriEditState.esriStateNotEditing)
            {
                MessageBox.Show(Owner, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_EditSessionIsNotStarted, BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The import writes inside the running edit session, so the table's workspace must be
            // the very workspace the editor is editing.
            if (editor.EditWorkspace != dataset.Workspace)
            {
                MessageBox.Show(Owner, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_AnotherWorkspaceIsBeingEdited, BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The persistence extension's Config is used to look up the table window before the
            // import and to show it again afterwards.
            var extension = (Application.FindExtensionByCLSID(AttributeGridPersistenceExtension.ExtensionUid) as IConfigHolder).Config;

            // The scope is switched on just before the import. The finally block switches it back
            // with the outcome flag and Caption.
            var tables = new EditorOperationScope(dataset.Workspace, editor);

            // This stays false after a clean import and is set to true by every catch block. It is
            // then handed to SetEditingState in finally.
            var extensionDisabled_End = false;

            // Key-press and click cancellation are off, so the cancel button of the progress
            // dialog, which shares this tracker, is the way to cancel.
            var cancelTracker = new CancelTrackerClass
            {
                CancelOnKeyPress = false,
                CancelOnClick = false
            };
            // The dialog is shown before the try block, so the finally block can hide it on every
            // path.
            var geProg = new ProgressDialogCreator
            {
                Animation = esriProgressAnimationTypes.esriProgressSpiral,
                CancelEnabled = true,
                HWnd = Owner.Handle,
                ShowStepProgressor = false,
                Title = Caption,
                TrackCancel = cancelTracker
            }.ShowDialog();

            // This remains -1 if FindAndShowTable throws. Otherwise the id it returns is passed
            // back to the second FindAndShowTable call after success.
            var excelProcId_Start = -1;

            var stopwatch = Stopwatch.StartNew();

            try
            {
                tables.SetEditingState(true);

                excelProcId_Start = extension.FindAndShowTable(false, -1);

                // The cancel tracker is passed in so the import can notice the dialog's cancel.
                // Cancellation reaches this method as OperationCanceledException.
                _excelDataTransferManager.ImportFromExcel(dattable, cancelTracker);
            }
            catch (OperationCanceledException)
            {
                // Catch order matters. Cancellation is reported as Warning (shown as "Cancelled"),
                // TableExportException as Failed with the Excel edit-state message, and anything
                // else as Failed and then rethrown. The finally block runs after each catch,
                // including its return.
                extensionDisabled_End = true;

                stopwatch.Stop();

                ToolNotificationManager.ShowToolNotification(
                    new ToolFinishedNotificationParams(_NAME, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption, _NAME, null, RunResultType.Warning,
                        GetToolFinishedExtraInfo(RunResultType.Warning, stopwatch.Elapsed)));

                MessageBox.Show(Owner, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_OperationCanceled, BriteTra.Resources.Resource.IxdaVanName,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return;
            }
            catch (TableExportException)
            {
                extensionDisabled_End = true;

                stopwatch.Stop();

                ToolNotificationManager.ShowToolNotification(
                    new ToolFinishedNotificationParams(_NAME, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption, _NAME, null, RunResultType.Failed,
                        GetToolFinishedExtraInfo(RunResultType.Failed, stopwatch.Elapsed)));

                MessageBox.Show(Owner, BriteTra.Resources.Resource.ExcelInEditStateError, BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return;
            }
            catch (Exception)
            {
                extensionDisabled_End = true;

                if (stopwatch.IsRunning) { stopwatch.Stop(); }
                ToolNotificationManager.ShowToolNotification(
                    new ToolFinishedNotificationParams(_NAME, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption, _NAME, null, RunResultType.Failed,
                        GetToolFinishedExtraInfo(RunResultType.Failed, stopwatch.Elapsed)));

                // The success notification, refresh and reshow are skipped, but finally still
                // restores the editing state and hides the progress dialog.
                throw;
            }
            finally
            {
                // The catch blocks already stopped the stopwatch, so only the success path arrives
                // here with it still running.
                if (stopwatch.IsRunning) { stopwatch.Stop(); }

                tables.SetEditingState(extensionDisabled_End, Caption);

                geProg.HideDialog();
            }
            // This is reached only when the import threw nothing, because every catch block
            // returns or rethrows.
            ToolNotificationManager.ShowToolNotification(
                new ToolFinishedNotificationParams(_NAME, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_Caption, _NAME, null, RunResultType.Successful,
                    GetToolFinishedExtraInfo(RunResultType.Successful, stopwatch.Elapsed)));

            var av = MxDocument;
            if (av != null)
            {
                // The contents view and the active view are redrawn so the imported values become
                // visible.
                av.CurrentContentsView.Refresh(dattable);
                av.ActivatedView.Refresh();
            }

            // The id saved before the import is passed back with true to show the table again.
            extension.FindAndShowTable(true, excelProcId_Start);

            MessageBox.Show(Owner, BriteTra.Resources.Resource.ImportEditsFromExcelCmd_OpearationSuccessfullyCompleted, BriteTra.Resources.Resource.IxdaVanName,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Example: Successful with an elapsed time of 1 h 2 min 3 s gives "Completed" + ResultsAt
        /// + the current local time, then "&lt;br /&gt;" + TotalRuntime + "01:02:03" +
        /// HoursMinutesSeconds. An unknown result type gets an empty title.
        /// </summary>
        private string GetToolFinishedExtraInfo(RunResultType runResultType, TimeSpan elapsed)
        {
            var resultTitle = "";
            switch (runResultType)
            {
                case RunResultType.Successful:
                    resultTitle = "Completed";
                    break;
                case RunResultType.Failed:
                    resultTitle = "Failed";
                    break;
                case RunResultType.Warning:
                    resultTitle = "Cancelled";
                    break;
                default:
                    resultTitle = "";
                    break;
            }

            var timeMessage = BriteTra.Resources.Resource.ToolFinishedMsg_TotalRuntime + elapsed.ToString(@"hh\:mm\:ss") + BriteTra.Resources.Resource.ToolFinishedMsg_HoursMinutesSeconds;

            // The timestamp is taken when the message is built, after the run, not at its start.
            var result = resultTitle + BriteTra.Resources.Resource.ToolFinishedMsg_ResultsAt + DateTime.Now.ToString(@"yyyy-MM-dd hh:mm tt");

            if (!string.IsNullOrEmpty(timeMessage))
            {
                result += @"<br />" + timeMessage;
            }

            return result;
        }
    }
}
