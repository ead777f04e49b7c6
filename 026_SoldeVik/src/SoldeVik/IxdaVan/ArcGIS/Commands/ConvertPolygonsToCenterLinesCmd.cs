/*
 * Adds an ArcMap command that opens the polygons-to-center-lines dialog. It passes the shared
 * XtConvertPolygonsToCenterLinesTool singleton to the paid-command base, and it creates an
 * XtConvertPolygonsToCenterLinesVM over that tool for the document.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Tools.CenterLines;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.CenterLines.XtConvertPolygonsToCenterLinesTool>;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ConvertPolygonsToCenterLinesCmd")]
    [Guid("728F8831-9C9B-4E79-9CFA-D8C233DE3657")]
    public sealed class ConvertPolygonsToCenterLinesCmd : SoldeVikPaidCommand
    {
        public ConvertPolygonsToCenterLinesCmd() : base(Instance)
        {
        }

        /// <summary>
        /// False for a non-ArcMap document or when no focus map is set.
        /// </summary>
        public override bool Enabled => (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null) != null;

        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtConvertPolygonsToCenterLinesVM(_xtTool, doc));
        }
    }
}
