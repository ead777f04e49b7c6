/*
 * Shows the fishnet tool's dialog for the current map document. The command is enabled only when
 * the document is an IMxDocument with a focus map.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Geodatabase;
    using System.Runtime.InteropServices;
    using UI.ViewModel;

    [ComVisible(true), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateFishnetCmd"), Guid("4a08a5d1-4898-4fba-8b03-1224b75d021e"), ClassInterface(ClassInterfaceType.None)]
    public sealed class CreateFishnetCmd : SoldeVikPaidCommand
    {
        public CreateFishnetCmd()
            : base(XtSingleton<XtCreateFishnetTool>.Instance) { }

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
            // ShowToolDialog receives a factory that builds the fishnet view model from the
            // document it supplies, paired with the shared tool instance.
            ShowToolDialog(document => new XtCreateFishnetVM(_xtTool, document));
        }
    }
}
