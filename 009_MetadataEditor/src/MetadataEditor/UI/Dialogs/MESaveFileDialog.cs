using System;
using System.Windows.Forms;

namespace MetadataEditor.UI.Dialogs
{
    /// <summary>
    /// Left button closes with OK and right with Cancel. Enter and Escape reach them through
    /// AcceptButton and CancelButton.
    /// </summary>
    public class MESaveFileDialog : MEFileDialog
    {
        #region Constructor
        public MESaveFileDialog()
        {
            this.Text = MetadataEditor.UI.Properties.Resources.ResourceText237;
            _leftButton.Text = MetadataEditor.UI.Properties.Resources.ResourceText035;
            _leftButton.Click += new EventHandler(OnSaveClick);
            this.CancelButton = _rightButton;
            this.AcceptButton = _leftButton;
            _rightButton.Text = MetadataEditor.UI.Properties.Resources.ResourceText012;
            _rightButton.Click += new EventHandler(OnCanceClick);
            _label.Text = MetadataEditor.UI.Properties.Resources.ResourceText036;
            this._fileNameComboBox.Select();
            this._fileNameComboBox.Focus();
        }

        #endregion

        #region Button Click Event
        //Save
        private void OnSaveClick(object sender, EventArgs e)
        {
            // ShowDialog returns this DialogResult to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        //Cancel
        private void OnCanceClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion
    }
}
