using System;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace IxdaVan
{
    /// <summary>
    /// Wraps an editor panel in an Ok - Cancel dialog, and fills code columns with a code list's values,
    /// as the panels otherwise do by hand
    /// </summary>
    internal static class DialogFactory
    {
        public static YesNoForm CreateYesNoForm(Control panel)
        {
            YesNoForm form = new YesNoForm();
            form.SetSize(panel.Size);
            form.HelpButton = true;
            form.ShowIcon = false;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.AddManageControl(panel);
            return form;
        }

        public static YesNoForm Create(Control panel) { return CreateYesNoForm(panel); }

        public static YesNoForm CreateAsYesNoForm(Control panel) { return CreateYesNoForm(panel); }

        public static YesNoForm Wrap(Control panel) { return CreateYesNoForm(panel); }

        public static YesNoForm GetForm(Control panel) { return CreateYesNoForm(panel); }

        public static YesNoForm nq(Control panel) { return CreateYesNoForm(panel); }

        public static void FillComboBoxColumn(DataGridViewComboBoxColumn column, Type codes)
        {
            column.Items.Clear();
            foreach (object code in Enum.GetValues(codes))
                column.Items.Add(code);
        }

        public static void FillComboBoxCode(DataGridViewComboBoxColumn column, Type codes) { FillComboBoxColumn(column, codes); }

        public static void nq(DataGridViewComboBoxColumn column, Type codes) { FillComboBoxColumn(column, codes); }
    }
}
