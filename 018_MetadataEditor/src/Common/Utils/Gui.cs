using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace MetadataEditor.Common.Utils
{
    public static class Gui
    {
        /// <summary>
        /// Initialize the control's help with the specified help string.
        /// </summary>
        /// <param name="helper">The Windows Forms HelpProvider to work with</param>
        /// <param name="control">The control to set the help text on.</param>
        /// <param name="helpText">The help text to associate the control with</param>
        public static void InitHelpText(this HelpProvider helper, Control control, string helpText)
        {
            if (helper == null) throw new ArgumentNullException("helper");
            if (control == null) throw new ArgumentNullException("control");

            helper.SetHelpString(control, helpText);
            helper.SetShowHelp(control, true);
        }

        /// <summary>
        /// Initialize help for both controls so that when f1 is pressed over either one, the help text appears.
        /// </summary>
        /// <param name="helper">The Help Provider that has been attached to the form</param>
        /// <param name="label">The label to associate with the help text</param>
        /// <param name="control">The control to associate with the help text</param>
        /// <param name="helpText">The help text that will appear when f1 is pressed on either control</param>
        public static void InitHelpText(this HelpProvider helper, Label label, Control control, string helpText)
        {
            if (helper == null) throw new ArgumentNullException("helper");
            if (label == null) throw new ArgumentNullException("label");
            if (control == null) throw new ArgumentNullException("control");

            helper.SetHelpString(control, helpText);
            helper.SetShowHelp(control, true);
            helper.SetHelpString(label, helpText);
            helper.SetShowHelp(label, true);
        }

        /// <summary>
        /// Initialize help for each column in the grid. Columns without a matching help text string show the 
        /// general help.
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="dataGrid"></param>
        /// <param name="generalHelp"></param>
        /// <param name="columnsHelp"></param>
        public static void InitHelpText(this HelpProvider helper, DataGridView dataGrid, string generalHelp,
                                              params string[] columnsHelp)
        {
            if (helper == null) throw new ArgumentNullException("helper");
            if (dataGrid == null) throw new ArgumentNullException("dataGrid");
            if (columnsHelp == null) throw new ArgumentNullException("columnsHelp");
            if (columnsHelp.Length == 0) return;

            // add in our help
            dataGrid.HelpRequested += delegate(object sender, HelpEventArgs e)
            {
                if (!(sender is DataGridView grid)) return;

                var colIndex = GetDataGridViewColumnIndex(grid, e.MousePos);

                // ummm none selected?
                string helpText;
                if (colIndex < 0 || columnsHelp.Length <= colIndex)
                    helpText = generalHelp;
                else
                    helpText = columnsHelp[colIndex];

                if (helper is SmartHelpProvider provider)
                    provider.ShowPopup(dataGrid, helpText, e.MousePos);
                else
                    Help.ShowPopup(dataGrid, helpText, e.MousePos);
            };
        }

        /// <summary>
        /// Returns a .NET image that represents the specified image, resized to fit the specified size.
        /// </summary>
        /// <param name="image">The image to resize.</param>
        /// <param name="size">The Size to use as a bounding box for the new size.</param>
        public static Image ResizeImage(Image image, Size size)
        {
            if (image == null) throw new ArgumentNullException("image");

            // save original size
            var actualWidth = image.Width;
            var actualHeight = image.Height;

            // use relative size to find scale ratios
            var widthRatio = (float)size.Width / actualWidth;
            var heightRatio = (float)size.Height / actualHeight;
            var minRatio = (heightRatio < widthRatio) ? heightRatio : widthRatio;

            // scale using minratio to keep aspect ratios
            var scaledWidth = (int)(actualWidth * minRatio);
            var scaledHeight = (int)(actualHeight * minRatio);

            var scaledBmp = new Bitmap(scaledWidth, scaledHeight);
            using (var graph = Graphics.FromImage(scaledBmp))
            {
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graph.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
            }
            return scaledBmp;
        }

        /// <summary>
        /// Returns the column index for the given datagridview positon.
        /// </summary>
        /// <param name="dataGrid">DataGridView to act on.</param>
        /// <param name="position">Point where the mouse is located (generally obtained from help event args).</param>
        public static int GetDataGridViewColumnIndex(DataGridView dataGrid, Point position)
        {
            var screenPoint = dataGrid.PointToClient(new Point(position.X, position.Y));

            return dataGrid.HitTest(screenPoint.X, screenPoint.Y).ColumnIndex;
        }

        /// <summary>
        /// Find and perform an update image operation on the specified tree node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="imageKey"></param>
        public static void UpdateTreeNodeImage(TreeNode node, string imageKey)
        {
            if (node == null) return;

            node.ImageKey = imageKey;
            node.SelectedImageKey = imageKey;
        }

        /// <summary>
        /// Find and perform an update image operation on the specified tree node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="imageIndex"></param>
        public static void UpdateTreeNodeImage(TreeNode node, int imageIndex)
        {
            if (node == null) return;

            node.ImageIndex = imageIndex;
            node.SelectedImageIndex = imageIndex;
        }

        /// <summary>
        /// Safety method to make sure a MetadataPanel is in a clean state before it's used or before a different panel 
        /// is going to be used.
        /// </summary>
        /// <param name="panel"></param>
        public static void CleanupMetadataPanel(MetadataPanelBase panel)
        {
            if (panel == null || !panel.CanEdit) return;

            try { panel.Cleanup(); }
            catch (Exception e) { Logger.Error(e, "Gui.CleanupMetadataPanel()"); }
        }

        /// <summary>
        /// Reset panel's data back to the last saved state.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="panel"></param>
        public static void UndoMetadataPanel(MetadataManagerBase manager, MetadataPanelBase panel)
        {
            if (panel == null || panel.IsDataDirty == false || panel.CanEdit == false) return;

            try
            {
                CleanupMetadataPanel(panel);
                var defaultData = panel.DefaultData;
                panel.DefaultData = null;
                panel.InitMetadata(panel.GetRelatedDataFrom(manager));
                panel.DefaultData = defaultData;
                panel.IsDataDirty = false;
            }
            catch (Exception eS) { Logger.Error(eS, "Gui.UndoMetadataPanel()"); }
        }
    }
}
