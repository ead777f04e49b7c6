/*
 * Adds an ArcMap command that opens the polygon width dialog. It hands the shared
 * XtCalculatePolygonWidthTool singleton to the paid-command base, and it builds a view model for
 * each document the dialog opens on.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.XtCalculatePolygonWidthTool>;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CalculatePolygonWidthCmd")]
    [Guid("200153A2-4FB7-447E-B37D-00F2A4747316")]
    public sealed class CalculatePolygonWidthCmd : SoldeVikPaidCommand
    {
        public CalculatePolygonWidthCmd() : base(Instance)
        {
        }

        /// <summary>
        /// Enabled only when the document is an IMxDocument whose focus map is not null. Any other
        /// document type gives false.
        /// </summary>
        public override bool Enabled => Document is IMxDocument ? (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null) != null : false;

        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtCalculatePolygonWidthVM(_xtTool, doc));
        }
    }
}
