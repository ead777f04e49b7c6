/*
 * Shows the random sampling points tool's dialog for the current map document.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using ESRI.ArcGIS.ArcMapUI;
    using System;
    using System.Runtime.InteropServices;
    using SoldeVik.IxdaVan.UI.ViewModel;

    [ComVisible(true), Guid("E69356FA-B799-4E0B-A1AE-36FD8DF5F2F8"), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateRandomSamplingPointsCmd"), ClassInterface(ClassInterfaceType.None)]
    public sealed class CreateRandomSamplingPointsCmd : SoldeVikPaidCommand
    {
        public CreateRandomSamplingPointsCmd()
            : base(XtSingleton<XtCreateRandomSamplingPointsTool>.Instance) { }

        public override bool Enabled
        {
            // Unlike the other tool commands here, this one only requires an IMxDocument and does
            // not check for a focus map.
            get { return Document is IMxDocument; }
        }

        protected override void DoExecute()
        {
            // The view model is built from the document that ShowToolDialog supplies, together
            // with the shared tool instance.
            ShowToolDialog(document => new XtCreateRandomSamplingPointsVM(_xtTool, document));
        }
    }
}
