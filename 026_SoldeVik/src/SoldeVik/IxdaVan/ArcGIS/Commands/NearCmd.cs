/*
 * Paid ArcMap command that opens the Near tool's dialog through the shared singleton tool. It is
 * enabled only when the current document is an ArcMap document with a focus map.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None),
     ComVisible(true),
     Guid("30AB170E-7608-4C91-B825-54C33F0D1874"),
     ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.NearCmd")]
    public sealed class NearCmd : SoldeVikPaidCommand
    {
        public NearCmd()
            : base(XtSingleton<XtNearUITool>.Instance)
        { }

        public override bool Enabled
        {
            get
            {
                var pDoc = this.Document as IMxDocument;
                return pDoc != null && pDoc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // ShowToolDialog calls this factory with the document to build the Near view model.
            this.ShowToolDialog(doc => new XtNearVM(this._xtTool, doc));
        }
    }
}
