using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.PolylinesToPolygons;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Represents Convert Polylines To Polygons Tool in ArcGIS.
    /// </summary>
    [Guid("3A67723E-F314-4AEF-84FC-741502A540DF")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Polylines2PolygonsCmd")]
    [ComVisible(true)]
    public sealed class Polylines2PolygonsCmd : SoldeVikFreeCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Polylines2PolygonsCmd"/> class.
        /// </summary>
        public Polylines2PolygonsCmd()
            : base(XtSingleton<XtPolylines2PolygonsTool>.Instance)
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
            this.ShowToolDialog(axDocument => new XtPolylines2PolygonsVM(_xtTool, axDocument));
        }

        #endregion
    }
}
