/*
 * Static helpers for the NAP UI: one fills a grid combo-box column with every value of an enum
 * type, and the other wraps a control in a new YesNoForm sized from that control. The two methods
 * share no state.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using ObriNo.UI.Controls;

namespace Metadata.Standards.NAP.UI
{
    class InternalUtils
    {
        #region Methods

        public static void FillDataGridViewComboBoxColumn(DataGridViewComboBoxColumn comboBoxColumn, Type enumType)
        {
            if (comboBoxColumn == null)
            {
                throw new ArgumentNullException("comboBoxColumn");
            }

            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }

            if (!enumType.IsEnum)
            {
                throw new ArgumentException("The argument should be Enum", "enumType");
            }

            // Existing items are not cleared, so calling this twice on one column adds each enum
            // value twice.
            comboBoxColumn.ValueType = enumType;
            foreach (var value in Enum.GetValues(enumType))
            {
                comboBoxColumn.Items.Add(value);
            }
        }

        public static YesNoForm CreateFilledYesNoForm(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // A new SmartHelpProvider is handed by name, through reflection, to the control's
            // InitHelpProvider method before the control goes onto the form.
            ReflectionHelper.SafeInvokeMethod(control, "InitHelpProvider", new SmartHelpProvider());
            var yesNoForm = new YesNoForm();
            yesNoForm.MinimizeBox = false;
            yesNoForm.MaximizeBox = false;
            yesNoForm.ShowIcon = false;
            yesNoForm.HelpButton = true;

            yesNoForm.SetSize(control.Size);
            // This is copied after SetSize, so the form cannot shrink below the size it has at
            // that point.
            yesNoForm.MinimumSize = yesNoForm.Size;

            // Fill docking makes the control take up its whole parent container.
            control.Dock = DockStyle.Fill;
            yesNoForm.AddManageControl(control);

            return yesNoForm;
        }

        #endregion
    }
}
