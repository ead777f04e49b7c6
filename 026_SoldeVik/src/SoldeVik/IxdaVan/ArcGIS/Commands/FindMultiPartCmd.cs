/*
 * Registers a COM-visible ArcMap command that opens the multipart-feature finder dialog for the
 * shared XtFindMultipartFeaturesTool singleton. ShowToolDialog calls ConstructToolVM with the
 * wrapped document to get its view model.
 */
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.ViewModel;
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("9212aaa8-1c6f-4966-b022-d540494cb46b")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FindMultiPartCmd")]
    public sealed class FindMultiPartCmd : SoldeVikPaidCommand
    {
        public FindMultiPartCmd()
            : base(XtSingleton<XtFindMultipartFeaturesTool>.Instance)
            {}

        public override bool Enabled
        {
            get
            {
                IMxDocument doc = Document as IMxDocument;
                // The command is disabled unless the document is an ArcMap document with a focus
                // map.
                return (doc != null && doc.FocusMap != null);
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(ConstructToolVM);
        }

        private XtBaseToolVM ConstructToolVM(IXtDocument doc)
        {
            return new XtFindMultiPartVM(_xtTool, doc);
        }

    }
}
