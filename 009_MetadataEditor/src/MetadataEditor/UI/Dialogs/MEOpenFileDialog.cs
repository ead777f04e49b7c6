using System;
using System.Windows.Forms;

namespace MetadataEditor.UI.Dialogs
{
    /// <summary>
    /// The save dialog constructor runs first and wires the buttons. This one replaces the texts
    /// and adds a second pair of handlers.
    /// </summary>
    public class MEOpenFileDialog : MESaveFileDialog
    {
        #region Constructor
        public MEOpenFileDialog()
        {
            this.Text = MetadataEditor.UI.Properties.Resources.ResourceText032;
            _leftButton.Text = MetadataEditor.UI.Properties.Resources.ResourceText031;
            // A click runs the base handler first, then this one. Both set the same DialogResult.
            _leftButton.Click += new EventHandler(OnSaveClick);
            this.CancelButton = _rightButton;
            this.AcceptButton = _leftButton;
            _rightButton.Text = MetadataEditor.UI.Properties.Resources.ResourceText012;
            _rightButton.Click += new EventHandler(OnCanceClick);
            _label.Text = MetadataEditor.UI.Properties.Resources.ResourceText036;
        }
        #endregion

        #region Button Click Event
        //Open
        private void OnSaveClick(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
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
