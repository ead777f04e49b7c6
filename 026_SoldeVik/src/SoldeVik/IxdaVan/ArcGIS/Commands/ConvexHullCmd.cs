/*
 * Adds an ArcMap command that opens the convex hull dialog. It derives from the free-command base
 * rather than the paid one, and it shares the XtConvexHullTool singleton with an XtConvexHullVM
 * built for each document.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.XtConvexHullTool>;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ConvexHullCmd")]
    [Guid("8DD10D61-6A0D-4C29-8F1F-956C5BA03D92")]
    public sealed class ConvexHullCmd : SoldeVikFreeCommand
    {
        public ConvexHullCmd() : base(Instance)
        {
        }

        /// <summary>
        /// Enabled only when an IMxDocument has a focus map.
        /// </summary>
        public override bool Enabled => (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null) != null;

        protected override void DoExecute()
        {
            ShowToolDialog(doc => new XtConvexHullVM(_xtTool, doc));
        }
    }
}
