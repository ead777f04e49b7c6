/*
 * Shows the intersection points tool's dialog for the current map document. The command is enabled
 * only when the document is an IMxDocument with a focus map.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using ESRI.ArcGIS.ArcMapUI;
    using System.Runtime.InteropServices;
    using UI.ViewModel;

    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateIntersectionPointsCmd"), ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("6a7f201e-4558-451a-b5d2-d1251f9cc304")]
    public sealed class CreateIntersectionPointsCmd : SoldeVikPaidCommand
    {
        public CreateIntersectionPointsCmd()
            : base(XtSingleton<XtCreateIntersectionPointsTool>.Instance) { }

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
            // The lambda lets ShowToolDialog build the view model, together with the shared tool
            // instance, from a document that it supplies.
            ShowToolDialog(document => new XtCreateIntersectionPointsVM(_xtTool, document));
        }
    }
}
