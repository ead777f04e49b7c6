/*
 * Replaces the items of a Windows Forms ComboBox or ListBox with an array, between BeginUpdate and
 * EndUpdate. The ComboBox overload then calls ComboBoxUtils.AdjustDropDownWidthByItems.
 */
namespace IxdaVan
{
    using System.Windows.Forms;

    internal static class ItemsControlHelper
    {
        public static void SetItems(ComboBox cmb, object[] someList)
        {
            try
            {
                cmb.BeginUpdate();
                cmb.Items.Clear();
                // A null array leaves the control empty instead of throwing.
                if (someList != null)
                    cmb.Items.AddRange(someList);
                // Skipped when no items were added, including after a null array.
                if (cmb.Items.Count > 0)
                    SoldeVik.Utils.UI.ComboBoxUtils.AdjustDropDownWidthByItems(cmb);
            }
            finally
            {
                // Kept in finally, so an exception while adding still ends the update.
                cmb.EndUpdate();
            }
        }

        public static void SetItems(ListBox cmb, object[] someList)
        {
            try
            {
                cmb.BeginUpdate();
                cmb.Items.Clear();
                if (someList != null)
                    cmb.Items.AddRange(someList);
            }
            finally
            {
                cmb.EndUpdate();
            }

        }
    }
}
