using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Represents Convert Polygons To Polylines Tool in ArcGIS.
    /// </summary>
    [Guid("F9FAD4FC-780B-4CD8-ADB4-552B9E7084F6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Polygons2PolylinesCmd")]
    [ComVisible(true)]
    public sealed class Polygons2PolylinesCmd : SoldeVikFreeCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Polygons2PolylinesCmd"/> class.
        /// </summary>
        public Polygons2PolylinesCmd()
            : base(XtSingleton<XtPolygons2PolylinesTool>.Instance)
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
            this.ShowToolDialog(axDocument => new XtPolygons2PolylinesVM(_xtTool, axDocument));
        }

        #endregion
    }
}
