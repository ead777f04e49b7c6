/*
 * Dialog whose controls are built in InitializeComponent; its two designer-wired handlers have
 * empty bodies, so group entry and width changes trigger nothing.
 */
using System.Windows.Forms;

namespace BriteTra.UI.Dialogs
{
    public partial class RenameForm : SoldeVik.Common.UI.CommandDialogBase
    {
        public RenameForm()
        {
            InitializeComponent();
        }

        private void grpSequential_Enter(object o, System.EventArgs e)
        {

        }

        private void numWidth_ValueChanged(object o, System.EventArgs e)
        {

        }
    }
}
