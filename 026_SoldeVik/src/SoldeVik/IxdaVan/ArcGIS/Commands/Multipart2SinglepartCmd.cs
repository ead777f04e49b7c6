/*
 * Free ArcMap command that opens the dialog of the multipart-to-singlepart tool singleton. It is
 * enabled only when the document has a focus map.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("BC33E821-6FB2-467C-9E5F-280F5EC41DE5")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Multipart2SinglepartCmd")]
    public sealed class Multipart2SinglepartCmd : SoldeVikFreeCommand
    {
        /// <summary>
        /// The base class receives the tool singleton, which DoExecute reads back as _xtTool.
        /// </summary>
        public Multipart2SinglepartCmd()
            : base(XtSingleton<XtMultipart2SinglepartTool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                var pDoc = this.Application.Document as IMxDocument;
                return pDoc != null && pDoc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // The lambda is a factory: ShowToolDialog supplies the document, and a new view model
            // is built around the tool and that document.
            this.ShowToolDialog(doc => new XtMultipart2SinglepartVM(this._xtTool, doc));
        }

    }

}
