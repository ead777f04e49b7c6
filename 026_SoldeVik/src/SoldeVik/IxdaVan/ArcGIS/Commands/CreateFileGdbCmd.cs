/*
 * Lets the user pick a folder and name in a save dialog filtered to file geodatabases, then
 * creates a file geodatabase there. An existing geodatabase is never overwritten. Cancelling or
 * refusing leaves no statistics entry, while an attempted creation records Success or Error in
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

    [ComVisible(true), Guid("d64fe4b2-7476-4f74-bf51-8ceb4580a656"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateFileGdbCmd")]
    public sealed class CreateFileGdbCmd : SoldeVikFreeCommand
    {
        private const string fms = "CreateFileGeodatabase";
        private const string fmt = ".gdb";

        /// <summary>
        /// The name is assigned before the bitmap lookup, which uses it as a key.
        /// </summary>
        public CreateFileGdbCmd()
        {
            this._name = global::IxdaVan.StringLookup.Decrypt("46.3).$+(880,\"8+34-8\"++89+59'273'':80$31394+7", 62455);
            this._caption = Resources.Resource.CreateFGDBCmd_Caption;
            this._message = Resources.Resource.CreateFGDBCmd_Message;
            this._toolTip = Resources.Resource.CreateFGDBCmd_Tooltip;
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
                Title = Resources.Resource.CreateFGDBDialogTitle
            };

            browserDialog.Filters.AddFilter(new ESRI.ArcGIS.Catalog.GxFilterFileGeodatabasesClass(), true);

            var gdbResult = new Common.UI.GxDialogSaveObjectResult();
            // A false result ends the command with nothing created and nothing recorded.
            bool gdbDialogResult = browserDialog.ShowSaveDialog(Owner, gdbResult, "");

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
                // Trimming the name and stripping one case-insensitive .gdb suffix keeps the path
                // from doubling it. For example, " Parcels.GDB " becomes "Parcels" and then
                // folder\Parcels.gdb, while "a.b" keeps its .b and becomes a.b.gdb.
                var name = gdbResult.Name.Trim();

                if (string.Equals(Path.GetExtension(name), (".gdb"), StringComparison.InvariantCultureIgnoreCase))
                    name = name.Remove(name.Length - (".gdb").Length);

                var gdbLocation = Path.Combine(folder, name + (".gdb"));

                WorkspaceExtensions.GetFileGdbWorkspaceFactory().CreateAndOpenWorkspace(gdbLocation, null, Application.hWnd);

                // Success is recorded only after the creation call returns without throwing.
                global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Success);
            }
            catch (Exception ex)
            {
                // Any failure in the block is recorded as Error and logged, and the exception does
                // not propagate out of the command.
                global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Error);
                Logging.Logger.Error(ex, global::IxdaVan.StringLookup.Decrypt("<(+#2.<154'<('5*-<5+)#2))6", 60164));
            }
        }
    }
}
