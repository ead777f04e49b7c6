using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.PointsToPolylines;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Represents Connect Points To Polylines Tool in ArcGIS.
    /// </summary>
    [Guid("3D05B8FC-EEF4-454F-A5A9-5266C70D7AB2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Points2PolylinesCmd")]
    [ComVisible(true)]
    public sealed class Points2PolylinesCmd : SoldeVikFreeCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Points2PolylinesCmd"/> class.
        /// </summary>
        public Points2PolylinesCmd()
            : base(XtSingleton<XtPoints2PolylinesTool>.Instance)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether the command is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool Enabled
        {
            get
            {
                IMxDocument axDocument = this.Document as IMxDocument;
                return axDocument != null && axDocument.FocusMap != null;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Occurs when the command is clicked.
        /// </summary>
        protected override void DoExecute()
        {
            this.ShowToolDialog(axDocument => new XtPoints2PolylinesVM(_xtTool, axDocument));
        }

        #endregion
    }
}
