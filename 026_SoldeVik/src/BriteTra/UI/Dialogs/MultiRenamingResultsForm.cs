/*
 * Shows the outcome of a batch rename as a colored report and lets the user undo the renames that
 * succeeded. The constructor copies the results, OnShown writes one line per result into the rich
 * text box, and the save button writes that text to a file. The undo button reverses each
 * successful rename under a progress dialog. It collects what each undo returned into a second
 * list, which callers read through Results after the form closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.Converters;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Utilities;
using BriteTra.Executors;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    internal class MultiRenamingResultsForm : CommandDialogBase
    {
        public const string FormName = "MultiRenamingResultsForm";
        /// <summary>
        /// Snapshot of the results passed in; it is never changed after construction, so the report
        /// and the undo both work from the same set.
        /// </summary>
        private readonly List<RenamingResultInfo> _renamingResults;
        /// <summary>
        /// Filled only by the undo handler, with one entry per successful rename that was reversed.
        /// It stays empty if the user never confirms an undo.
        /// </summary>
        private readonly List<RenamingResultInfo> _undoRenamingResults;
        /// <summary>
        /// Created lazily by Results. It wraps the undo list rather than copying it, so later
        /// changes to that list show through.
        /// </summary>
        private ReadOnlyCollection<RenamingResultInfo> _undoResultsReadOnly;
        private IContainer _components;
        private RichTextBox _textBox;
        private Button _saveReportButton;
        private SaveFileDialog _saveReportFileDialog;
        private Button _undoButton;

        internal MultiRenamingResultsForm(IEnumerable<RenamingResultInfo> results)
        {
            InitializeComponent();
            // InitializeComponent runs before this check, so a null argument throws only after the
            // controls are built.
            if (results == null)
                throw new ArgumentNullException("results");
            _renamingResults = results.ToList();
            _undoRenamingResults = new List<RenamingResultInfo>(_renamingResults.Capacity);
        }

        public override int HelpId
        {
            get { return 16658; }
        }

        public IReadOnlyList<RenamingResultInfo> Results
        {
            // Callers get the undo outcomes, not the original renames. The view is cached on first
            // read and stays live.
            get { return _undoResultsReadOnly ?? (_undoResultsReadOnly = new ReadOnlyCollection<RenamingResultInfo>(_undoRenamingResults)); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                // The wait cursor is restored in finally, so an exception from formatting an
                // unknown result state still resets it.
                Cursor = Cursors.WaitCursor;
                foreach (RenamingResultInfo renamingResult in _renamingResults)
                    AppendResult(GetResultInfo(renamingResult), GetResultColor(renamingResult));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void _saveReportButton_Click(object sender, EventArgs e)
        {
            if (_saveReportFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Guards against an empty file name even after the user confirms the dialog.
                if (!string.IsNullOrEmpty(_saveReportFileDialog.FileName))
                {
                    if (FileExtensions.Equals(".rtf", Path.GetExtension(_saveReportFileDialog.FileName)))
                        _textBox.SaveFile(_saveReportFileDialog.FileName, RichTextBoxStreamType.PlainText);
                    else
                        _textBox.SaveFile(_saveReportFileDialog.FileName, RichTextBoxStreamType.RichText);
                }
            }
        }

        private void _undoButton_Click(object sender, EventArgs e)
        {
            // Cleared before the confirmation, so a second click that is answered No also discards
            // earlier undo outcomes.
            _undoRenamingResults.Clear();
            if (MessageBox.Show(this, Resource.MultiRenamingResultsForm_UndoMessage, Resource.IxdaVanName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // If nothing succeeded, no progress dialog is shown, the undo list stays empty and
                // the form still closes.
                if (_renamingResults.Where(r => r.RenamingResult == RenamingResult.Success).Any())
                {
                    var trackCancel = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };
                    // Cancel is disabled both here and on the tracker, so the undo loop runs over
                    // every successful rename.
                    var progressDialog = new ProgressDialogCreator { Animation = esriProgressAnimationTypes.esriProgressSpiral, CancelEnabled = false, Title = Text, TrackCancel = trackCancel, HWnd = Handle, ShowStepProgressor = false }.ShowDialog();
                    try
                    {
                        TrackCancelHelper tracker = new TrackCancelHelper(trackCancel);
                        foreach (RenamingResultInfo renamingResult in _renamingResults.Where(r => r.RenamingResult == RenamingResult.Success))
                            _undoRenamingResults.Add(renamingResult.Undo(tracker));
                    }
                    finally
                    {
                        // The dialog is hidden in finally, so an exception thrown by an Undo call
                        // does not leave it on screen.
                        progressDialog.HideDialog();
                    }
                }
                // Any reversal that ended in Error triggers one summary message before the form
                // closes.
                if (_undoRenamingResults.Any(r => r.RenamingResult == RenamingResult.Error))
                    MessageBox.Show(this, Resource.MultiRenamingResultsForm_UndoError, Resource.IxdaVanName, MessageBoxButtons.OK);
                Close();
            }
        }

        private static string GetResultInfo(RenamingResultInfo result)
        {
            string resultString;
            switch (result.RenamingResult)
            {
                case RenamingResult.Success:
                    resultString = Resource.MultiRenamingResultsForm_Success;
                    break;
                case RenamingResult.Error:
                    resultString = Resource.MultiRenamingResultsForm_Error;
                    break;
                default:
                    // Only Success and Error are formatted; any other state stops the report with
                    // an exception.
                    throw new ArgumentOutOfRangeException("result");
            }
            // The error format takes a fourth argument for the message and is used only when one
            // is present.
            return string.IsNullOrEmpty(result.ErrorMessage) ? 
                string.Format(Resource.MultiRenamingResultsForm_Resultnfo, resultString, result.PreviousName, result.NewName) : 
                string.Format(Resource.MultiRenamingResultsForm_ResultnfoWithError, resultString, result.PreviousName, result.NewName, result.ErrorMessage);
        }

        private static Color GetResultColor(RenamingResultInfo result)
        {
            switch (result.RenamingResult)
            {
                case RenamingResult.Success:
                    return Color.Green;
                case RenamingResult.Error:
                    return Color.IndianRed;
                default:
                    throw new ArgumentOutOfRangeException("result");
            }
        }

        private void AppendResult(string result, Color textColor)
        {
            // Records where the new text starts so that exactly that range can be selected and
            // colored.
            int start = _textBox.TextLength;
            _textBox.AppendText(result);
            _textBox.Select(start, result.Length);
            _textBox.SelectionColor = textColor;
            // The line break is appended after the coloring so the next entry starts on its own
            // line.
            _textBox.AppendText(Environment.NewLine);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
                _components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calling SetChildIndex(x, 0) for each control in turn leaves the last one called, the
        /// undo button, at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MultiRenamingResultsForm));
            _textBox = new RichTextBox();
            _saveReportButton = new Button();
            _saveReportFileDialog = new SaveFileDialog();
            _undoButton = new Button();
            SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(_helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(_helpButton, "_helpButton");
            _helpProvider.SetHelpKeyword(_helpButton, resources.GetString("_helpButton.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_helpButton, (HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator")));
            _helpProvider.SetHelpString(_helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            _helpProvider.SetHelpKeyword(_okButton, resources.GetString("_okButton.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_okButton, (HelpNavigator)(resources.GetObject("_okButton.HelpNavigator")));
            _helpProvider.SetHelpString(_okButton, resources.GetString("_okButton.HelpString"));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _helpProvider.SetHelpKeyword(_cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_cancelButton, (HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator")));
            _helpProvider.SetHelpString(_cancelButton, resources.GetString("_cancelButton.HelpString"));
            // 
            // _textBox
            // 
            resources.ApplyResources(_textBox, "_textBox");
            _helpProvider.SetHelpKeyword(_textBox, resources.GetString("_textBox.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_textBox, (HelpNavigator)(resources.GetObject("_textBox.HelpNavigator")));
            _helpProvider.SetHelpString(_textBox, resources.GetString("_textBox.HelpString"));
            _textBox.Name = "_textBox";
            // 
            // _saveReportButton
            // 
            resources.ApplyResources(_saveReportButton, "_saveReportButton");
            _helpProvider.SetHelpKeyword(_saveReportButton, resources.GetString("_saveReportButton.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_saveReportButton, (HelpNavigator)(resources.GetObject("_saveReportButton.HelpNavigator")));
            _helpProvider.SetHelpString(_saveReportButton, resources.GetString("_saveReportButton.HelpString"));
            _saveReportButton.Name = "_saveReportButton";
            _saveReportButton.UseVisualStyleBackColor = true;
            _saveReportButton.Click += _saveReportButton_Click;
            // 
            // _saveReportFileDialog
            // 
            _saveReportFileDialog.DefaultExt = ".rtf";
            resources.ApplyResources(_saveReportFileDialog, "_saveReportFileDialog");
            // 
            // _undoButton
            // 
            resources.ApplyResources(_undoButton, "_undoButton");
            _helpProvider.SetHelpKeyword(_undoButton, resources.GetString("_undoButton.HelpKeyword"));
            _helpProvider.SetHelpNavigator(_undoButton, (HelpNavigator)(resources.GetObject("_undoButton.HelpNavigator")));
            _helpProvider.SetHelpString(_undoButton, resources.GetString("_undoButton.HelpString"));
            _undoButton.Name = "_undoButton";
            _undoButton.UseVisualStyleBackColor = true;
            _undoButton.Click += _undoButton_Click;
            // 
            // MultiRenamingResultsForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_undoButton);
            Controls.Add(_saveReportButton);
            Controls.Add(_textBox);
            _helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            _helpProvider.SetHelpNavigator(this, (HelpNavigator)(resources.GetObject("$this.HelpNavigator")));
            _helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            Name = "MultiRenamingResultsForm";
            SizeGripStyle = SizeGripStyle.Show;
            Controls.SetChildIndex(_okButton, 0);
            Controls.SetChildIndex(_cancelButton, 0);
            Controls.SetChildIndex(_helpButton, 0);
            Controls.SetChildIndex(_textBox, 0);
            Controls.SetChildIndex(_saveReportButton, 0);
            Controls.SetChildIndex(_undoButton, 0);
            ResumeLayout(false);
        }
    }
}
