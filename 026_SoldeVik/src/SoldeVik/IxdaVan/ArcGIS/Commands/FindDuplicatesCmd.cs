/*
 * Registers a COM-visible ArcMap command that opens the find-duplicates tool dialog, built on the
 * shared XtFindDuplicatesTool singleton passed to the base class. When the command runs, the base
 * dialog helper calls back into ConstructToolVM with the wrapped document to get its view model.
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
    [Guid("7CAD404D-01D0-462E-8CEE-85C7C00DA20B")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FindDuplicatesCmd")]
    public sealed class FindDuplicatesCmd : SoldeVikPaidCommand
    {
        public FindDuplicatesCmd()
            : base(XtSingleton<XtFindDuplicatesTool>.Instance)
            {}
        
        public override bool Enabled
        {
            get
            {
                IMxDocument doc = Document as IMxDocument;
                // The command is enabled only for an ArcMap document with a focus map. Any other
                // document type casts to null and disables it.
                return (doc != null && doc.FocusMap != null);
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(ConstructToolVM);
        }

        private XtBaseToolVM ConstructToolVM(IXtDocument doc)
        {
            return new XtFindDuplicatesVM(_xtTool, doc);
        }

    }
}
