/*
 * Windows Forms check box subclass that adds no behaviour of its own.
 */
using System.Windows.Forms;

namespace SoldeVik.Common.UI.Actions
{
    class CheckBoxAction : CheckBox
    {
        public CheckBoxAction()
            : base()
        {
        }
    }
}
