/*
 * Sets the default raster extension from the tool's raster type, then shows the grid-from-points
 * dialog. The command is enabled only for a map document that has a focus map.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using ESRI.ArcGIS.ArcMapUI;
    using System.Runtime.InteropServices;
    using UI.ViewModel;

    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateGridFromPointsCmd"), Guid("5CA59114-F072-4965-88EC-820D5AEF6785")]
    public sealed class CreateGridFromPointsCmd : SoldeVikPaidCommand
    {
        public CreateGridFromPointsCmd()
            : base(XtSingleton<XtCreateGridFromPointsTool>.Instance) { }

        public override bool Enabled
        {
            get
            {
                IMxDocument doc = Document as IMxDocument;
                return doc != null && doc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // This runs before the dialog opens, so the dialog's defaults follow the tool's
            // RasterType. The cast holds because the constructor passed this tool's singleton to
            // the base.
            XtGpUtilities.SetDefaultRasterExtension(((XtCreateGridFromPointsTool)_xtTool).RasterType);

            ShowToolDialog(document => new XtCreateGridFromPointsVM(_xtTool, document));
        }
    }
}
