/*
 * Opens the dialog of the multiple-layer KML export tool for the shared singleton tool, and is
 * enabled only when the document is an ArcMap document with a focus map.
 */
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;

using System;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    #region Class Definitions

    [ComVisible(true)]
    [Guid("51A6A529-45CD-4C87-916C-ABABA3929221")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Export2KmlMultipleCmd")]
    public sealed class Export2KmlMultipleCmd : SoldeVikPaidCommand
    {
        #region Constructor

        public Export2KmlMultipleCmd()
            : base(Utilities.XtSingleton<XtExport2KmlMultipleTool>.Instance)
        { }

        #endregion

        #region Overridden Class Methods
        public override bool Enabled
        {
            get
            {
                var mxDoc = this.Document as IMxDocument;
                return mxDoc != null && mxDoc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // The view model wraps the singleton tool held in _xtTool, along with the argument
            // that ShowToolDialog supplies.
            this.ShowToolDialog(d => new XtExport2KmlMultipleVM(this._xtTool, d));
        }

        #endregion
    }

    #endregion
}
