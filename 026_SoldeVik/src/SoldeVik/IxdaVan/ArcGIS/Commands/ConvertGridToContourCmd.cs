/*
 * Adds an ArcMap command that opens the grid-to-contours dialog. It passes the shared
 * XtConvertGridToContoursTool singleton to the paid-command base, and it builds an
 * XtConvertGridToContoursVM for the document when the command runs.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.XtConvertGridToContoursTool>;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ConvertGridToContourCmd")]
    [Guid("08AA9059-4CA2-42A2-AF1C-D3FF82D88B05")]
    public sealed class ConvertGridToContourCmd : SoldeVikPaidCommand
    {
        private const string ContourLabel = "Contour";

        public ConvertGridToContourCmd() : base(Instance)
        {
        }

        /// <summary>
        /// Pattern matching makes this false for any document that is not an IMxDocument, as well
        /// as for one with no focus map.
        /// </summary>
        public override bool Enabled => Document is IMxDocument doc && doc.FocusMap != null;

        protected override void DoExecute()
        {
            ShowToolDialog((doc) => new XtConvertGridToContoursVM(_xtTool, doc));
        }
    }
}
