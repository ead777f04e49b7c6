/*
 * Dialog that hosts one caller-supplied control in a panel next to OK and Cancel buttons, each of
 * which sets DialogResult and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public partial class YesNoForm : Form
    {
        public YesNoForm()
        {
            InitializeComponent();
        }

        #region Methods

        public void SetSize(Size size)
        {
            // Keeps the current gap between the client area and the panel; for example, a 300x200
            // client with a 280x150 panel and a requested 400x300 gives a 420x350 client.
            int width = size.Width + (ClientSize.Width - _hostPanel.Width);
            int height = size.Height + (ClientSize.Height - _hostPanel.Height);

            ClientSize = new Size(width, height);
        }
        
        public void AddManageControl(Control control)
        {
            // Clearing first keeps at most one hosted control.
            _hostPanel.Controls.Clear();
            _hostPanel.Controls.Add(control);
        }

        public void RemoveManageControl()
        {
            _hostPanel.Controls.Clear();
        }

        #endregion

        #region Events

        private void _okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }
}
