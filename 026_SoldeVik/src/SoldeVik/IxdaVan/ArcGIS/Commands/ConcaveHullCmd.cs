/*
 * Adds an ArcMap command that opens the concave hull dialog. It hands the shared XtConcaveHullTool
 * singleton to the paid-command base, and it builds an XtConcaveHullVM from that tool for the
 * chosen document.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Tools.ConcaveHull;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.ConcaveHull.XtConcaveHullTool>;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ConcaveHullCmd")]
    [Guid("8CCFC0AB-7036-45A7-9EE4-E343EBC0D2A2")]
    public sealed class ConcaveHullCmd : SoldeVikPaidCommand
    {
        public ConcaveHullCmd() : base(Instance)
        {
        }

        /// <summary>
        /// Enabled only when the document is an IMxDocument that has a focus map.
        /// </summary>
        public override bool Enabled => (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null) != null;

        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtConcaveHullVM(_xtTool, doc));
        }
    }
}
