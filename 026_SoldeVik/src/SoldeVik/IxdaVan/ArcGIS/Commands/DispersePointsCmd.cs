/*
 * Opens the disperse-points tool dialog for the shared singleton tool, and is available only while
 * an ArcMap document with a focus map is open.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.DispersePoints;
using SoldeVik.IxdaVan.UI.ViewModel;

using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    #region Class Definitions

    [ComVisible(true)]
    [Guid("EF61579D-B005-403C-B817-ED3A07D98C40")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DispersePointsCmd")]
    public sealed class DispersePointsCmd : SoldeVikPaidCommand
    {
        #region Constructor

        public DispersePointsCmd()
            : base(Utilities.XtSingleton<XtDispersePointsTool>.Instance)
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
            // The factory builds the view model around the same tool instance passed to the base
            // constructor, together with the argument that ShowToolDialog supplies.
            this.ShowToolDialog(d => new XtDispersePointsVM(this._xtTool, d));
        }

#endregion
    }

    #endregion
}
