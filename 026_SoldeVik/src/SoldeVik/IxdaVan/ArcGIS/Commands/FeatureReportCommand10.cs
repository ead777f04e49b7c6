/*
 * Registers a COM-visible feature report command. Its constructor fills in the name, caption,
 * tooltip, description and bitmap. The caption, description and bitmap are fetched through
 * FeatureReportPaletteCmd with the same looked-up key that GetGUID returns, so the command and its
 * palette entry stay keyed alike.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true), Guid("09CCD459-0601-4654-8D76-13C6AB58A5B6"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand10")]
    public sealed class FeatureReportCommand10 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand10";
        public const string GUID = "{09CCD459-0601-4654-8D76-13C6AB58A5B6}";

        public FeatureReportCommand10()
        {
            _name = global::IxdaVan.StringLookup.Decrypt("", 60901);
            // One lookup key feeds the caption, description and bitmap, so all three come from the
            // same palette entry; the tooltip then reuses the caption rather than a separate text.
            _caption = FeatureReportPaletteCmd.GetCaption(global::IxdaVan.StringLookup.Decrypt("", 63495));
            _toolTip = _caption;
            _message = FeatureReportPaletteCmd.GetDescription(global::IxdaVan.StringLookup.Decrypt("", 63495));
            _bitmap = FeatureReportPaletteCmd.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 63495));
        }

        protected override string GetGUID()
        {
            return global::IxdaVan.StringLookup.Decrypt("", 63495);
        }
    }
}
