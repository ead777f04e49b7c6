/*
 * COM-registered ArcMap command built on the shared XtImportFromKmlTool. It takes the tool's video
 * id when the tool provides one. It is enabled only for an ArcMap document with a focus map, and
 * when run it opens the tool dialog with a new XtImportFromKmlVM.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("91332C06-1395-40F7-875B-3D6074BC92E9")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ImportFromKmlCmd")]
    [ComVisible(true)]
    public sealed class ImportFromKmlCmd : SoldeVikPaidCommand
    {
        public ImportFromKmlCmd() : base(XtSingleton<XtImportFromKmlTool>.Instance)
        {
            // The null-conditional leaves VideoId null when the tool does not implement
            // IVideoReference.
            VideoId = (_xtTool as IVideoReference)?.VideoId;
        }

        public override bool Enabled
        {
            get
            {
                var doc = Document as IMxDocument;
                return doc != null && doc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtImportFromKmlVM(_xtTool, doc));
        }
    }
}
