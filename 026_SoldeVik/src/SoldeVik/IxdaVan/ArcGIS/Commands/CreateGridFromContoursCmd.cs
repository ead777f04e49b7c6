/*
 * Sets the default raster extension from the tool's raster type, then shows the grid-from-contours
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

    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateGridFromContoursCmd"), ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("41B89460-9140-46A0-B71C-8F37880599FE")]
    public sealed class CreateGridFromContoursCmd : SoldeVikPaidCommand
    {
        public CreateGridFromContoursCmd()
            : base(XtSingleton<XtCreateGridFromContoursTool>.Instance) { }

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
            XtGpUtilities.SetDefaultRasterExtension(((XtCreateGridFromContoursTool)_xtTool).RasterType);

            ShowToolDialog(document => new XtCreateGridFromContoursVM(_xtTool, document));
        }
    }
}
