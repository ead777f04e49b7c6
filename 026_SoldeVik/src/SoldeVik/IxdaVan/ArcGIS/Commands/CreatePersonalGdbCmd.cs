/*
 * Lets the user pick a folder and name in a save dialog filtered to personal geodatabases, then
 * creates a personal geodatabase there. An existing geodatabase is never overwritten. Cancelling
 * or refusing leaves no statistics entry, while an attempted creation records Success or Error in
 * StatisticsRegistry under StatisticsName.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using ESRI.ArcGIS.Carto;
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Utils.Localization2;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Statistics;
    using Resources = global::BriteTra.Resources;

    [ComVisible(true), Guid("85974b4c-19fd-4195-9508-ef5dda548589"), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreatePersonalGdbCmd"), ClassInterface(ClassInterfaceType.None)]
    public sealed class CreatePersonalGdbCmd : SoldeVikFreeCommand
    {
        private const string fmy = "CreatePersonalGeodatabase";
        private const string fmz = ".mdb";

        /// <summary>
        /// The name is assigned before the bitmap lookup, which uses it as a key.
        /// </summary>
        public CreatePersonalGdbCmd()
        {
            this._name = global::IxdaVan.StringLookup.Decrypt("%7:-+('9,,,?8+%0\"1,-/3,2)03%!<0+.22*)'=98 ??++,1+014", 58852);
            this._caption = Resources.Resource.CreatePGDBCmd_Caption;
            this._message = Resources.Resource.CreatePGDBCmd_Message;
            this._toolTip = Resources.Resource.CreatePGDBCmd_Tooltip;
            this._bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(this._name);
        }

        public override bool Enabled
        {
            get
            {
                // Always available, because nothing in the document is checked.
                return true;
            }
        }

        protected override void DoExecute()
        {
            var browserDialog = new Common.UI.GxDialogProvider()
            {
                ButtonText = Resources.Resource.CreateGdbDialogButtonCaption,
                Title = Resources.Resource.CreatePGDBDialogTitle
            };

            browserDialog.Filters.AddFilter(new ESRI.ArcGIS.Catalog.GxFilterPersonalGeodatabasesClass(), true);

            var gdbResult = new Common.UI.GxDialogSaveObjectResult();
            bool gdbDialogResult = browserDialog.ShowSaveDialog(Owner, gdbResult, "");

            // A false result ends the command with nothing created and nothing recorded.
            if (!gdbDialogResult)
                return;

            // Choosing an existing geodatabase is refused with a warning instead of replacing it.
            if (gdbResult.ReplacingObject)
            {
                MessageBox.Show(Owner, Resources.Resource.ErrorCannotOverwriteGeodatabase, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                var folder = gdbResult.FinalLocation.FullName;
                // Trimming the name and stripping one case-insensitive .mdb suffix keeps the path
                // from doubling it. For example, " Survey.MDB " becomes "Survey" and then
                // folder\Survey.mdb, while "a.b" keeps its .b and becomes a.b.mdb.
                var name = gdbResult.Name.Trim();

                if (string.Equals(Path.GetExtension(name), (".mdb"), StringComparison.InvariantCultureIgnoreCase))
                    name = name.Remove(name.Length - (".mdb").Length);

                var gdbLocation = Path.Combine(folder, name + (".mdb"));

                WorkspaceExtensions.GetPersonalGdbWorkspaceFactory().CreateAndOpenWorkspace(gdbLocation, null, Application.hWnd);

                // Success is recorded only after the creation call returns without throwing.
                global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Success);
            }
            catch (Exception ex)
            {
                // Any failure in the block is recorded as Error and logged, and the exception does
                // not propagate out of the command.
                global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Error);
                Logging.Logger.Error(ex, global::IxdaVan.StringLookup.Decrypt("7;1\"34*+%64? |\x007fy{cx \"/$0", 61152));
            }
        }
    }
}
