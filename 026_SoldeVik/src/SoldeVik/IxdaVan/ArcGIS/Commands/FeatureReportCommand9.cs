/*
 * Declares a second COM-visible feature report command with its own class GUID and ProgId. Its
 * constructor resolves the caption, description and bitmap through FeatureReportPaletteCmd from
 * one looked-up key. GetGUID returns that same key, and the tooltip copies the caption.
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
    [ComVisible(true), Guid("80575AE3-50DD-43FA-A2D5-8C0AB99233BB"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand9")]
    public sealed class FeatureReportCommand9 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand9";
        public const string GUID = "{80575AE3-50DD-43FA-A2D5-8C0AB99233BB}";

        public FeatureReportCommand9()
        {
            _name = global::IxdaVan.StringLookup.Decrypt("", 58551);
            // The key passed here matches the one GetGUID returns, so the palette helpers and the
            // GUID override agree on one identifier.
            _caption = FeatureReportPaletteCmd.GetCaption(global::IxdaVan.StringLookup.Decrypt("", 62130));
            _toolTip = _caption;
            _message = FeatureReportPaletteCmd.GetDescription(global::IxdaVan.StringLookup.Decrypt("", 62130));
            _bitmap = FeatureReportPaletteCmd.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 62130));
        }

        protected override string GetGUID()
        {
            return global::IxdaVan.StringLookup.Decrypt("", 62130);
        }
    }
}
