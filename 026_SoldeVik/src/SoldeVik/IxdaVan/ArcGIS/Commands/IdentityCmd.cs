/*
 * COM-registered ArcMap command built on the shared XtIdentityTool instance. It is enabled only
 * when the current document is an ArcMap document that has a focus map. When run, it opens the
 * tool dialog with a new identity view model.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Identity;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0D984A9C-24AF-4AA4-ACDD-3514C8677F4E")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.IdentityCmd")]
    [ComVisible(true)]
    public sealed class IdentityCmd : SoldeVikFreeCommand
    {
        public IdentityCmd() : base(XtSingleton<XtIdentityTool>.Instance) { }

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
            // The lambda pairs its document argument with _xtTool, so each dialog gets a fresh
            // view model while sharing the one tool instance.
            ShowToolDialog(doc => new XtIdentityVM(_xtTool, doc));
        }
    }
}
