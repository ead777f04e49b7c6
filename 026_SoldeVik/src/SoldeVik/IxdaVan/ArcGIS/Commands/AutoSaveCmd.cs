/*
 * A toggle command that turns the shared auto-save tool's EnableAutoSave setting on or off and
 * shows it as a checkmark. Both DoExecute and Checked first load stored settings into the
 * singleton tool with XtToolCustomizer.Apply, so both read the saved state. DoExecute then inverts
 * the flag, saves it, and records the new value under the command's statistics name.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Summary description for AutoSaveCmd.
    /// </summary>
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.AutoSaveCmd")]
    [Guid("5884718E-0398-4C5E-921F-BB78BFE06044")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class AutoSaveCmd : SoldeVikPaidCommand
    {
        public const string CommandName = "Auto Save MXD";

        public AutoSaveCmd()
        {
            _name = "Auto Save MXD";
            _caption = Resources.LocalizedText062;
            _message = Resources.LocalizedText192;
            _toolTip = Resources.LocalizedText232;
            // The video identifier also picks the toolbar bitmap.
            VideoId = "sZT9P_0D1rw";
            _bitmap = ImageManager.GetBitmap(VideoId);
        }

        public override bool Enabled
        {
            get
            {
                // A null Application or Document, or one that is not an ArcMap document, disables
                // the command.
                var doc = Application?.Document;

                return doc is IMxDocument;
            }
        }

        public override string StatisticsName => XTCommands.AutoSave;

        protected override void DoExecute()
        {
            XtAutoSaveTool tool = XtAutoSaveTool.Instance;

            // Loading first makes the inversion start from the saved value rather than from a
            // stale in-memory one.
            XtToolCustomizer.Apply(tool);
            tool.EnableAutoSave = !tool.EnableAutoSave;
            XtToolCustomizer.Save(tool);

            // The new boolean state is passed as the value for the EXECUTE_COUNT property.
            global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.EXECUTE_COUNT, tool.EnableAutoSave);
        }

        public override bool Checked
        {
            get
            {
                XtAutoSaveTool tool = XtAutoSaveTool.Instance;

                // Every read of Checked reloads the settings from storage.
                XtToolCustomizer.Apply(tool);

                return tool.EnableAutoSave;
            }
        }
    }
}
