/*
 * A dialog with OK and Cancel buttons around a host panel. The caller places one control in the
 * panel, sizes the form to it, and reads DialogResult after the form closes.
 */
#region using

using System.Windows.Forms;

#endregion

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    #region Class YesNoForm

    /// <summary>Form with Ok - Cancel buttons</summary>
    public partial class YesNoForm : Form
    {
        #region Constructor

        public YesNoForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Operations

        /// <summary>Set editor window client area size</summary>
        /// <param name="size">Size</param>
        public void SetSize(System.Drawing.Size size)
        {
            // The form's border around the host panel is kept. For example, with a 300x200 client
            // and a 280x150 panel, SetSize(400x300) gives 420x350.
            ClientSize = new System.Drawing.Size(
                size.Width + (ClientSize.Width - _hostPanel.Width), size.Height + (ClientSize.Height - _hostPanel.Height));
        }

        /// <summary>Add managed control</summary>
        /// <param name="control">Control to manage</param>
        public void AddManageControl(Control control)
        {
            // The panel holds one control at a time; the previous one is removed from it, not
            // disposed.
            _hostPanel.Controls.Clear();
            _hostPanel.Controls.Add(control);
        }

        public void RemoveManageControl()
        {
            _hostPanel.Controls.Clear();
        }

        #endregion

        #region Events handlers

        private void _okButton_Click(object sender, System.EventArgs e)
        {
            // DialogResult is set before Close, so ShowDialog returns the chosen result.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _cancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }

    #endregion
}
