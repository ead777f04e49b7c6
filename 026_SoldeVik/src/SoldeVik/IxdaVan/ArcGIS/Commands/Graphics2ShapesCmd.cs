/*
 * A COM-visible free command that hands the shared XtGraphics2ShapesTool instance to its base
 * class. When run, it shows that tool's dialog with a view model that CreateXTVM builds for the
 * current document. It is enabled only when the document is an IMxDocument that has a focus map.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using System;
    using System.Runtime.InteropServices;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.ViewModel;

    [Guid("E028B9C0-FA59-4769-AD72-2C1BA16FBD03")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Graphics2ShapesCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class Graphics2ShapesCmd : SoldeVikFreeCommand
    {
        public Graphics2ShapesCmd() : base(Core.Utilities.XtSingleton<XtGraphics2ShapesTool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                var mxDocument = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;

                var isFalse = mxDocument == null;

                return !isFalse && (mxDocument.FocusMap != null);
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(CreateXTVM);
        }

        /// <summary>
        /// This method is the factory that ShowToolDialog calls. It receives the document and pairs
        /// it with the base-class _xtTool in a new XtGraphics2ShapesVM.
        /// </summary>
        private XtBaseToolVM CreateXTVM(IXtDocument doc)
        {
            return new XtGraphics2ShapesVM(_xtTool, doc);
        }
    }
}
