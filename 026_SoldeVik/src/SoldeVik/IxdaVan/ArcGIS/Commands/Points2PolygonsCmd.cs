using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.PointsToPolygons;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Represents Convert Points To Polygons Tool in ArcGIS.
    /// </summary>
    [Guid("D54D9D69-D097-499B-BAD4-DE0BEFCFDFAE")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Points2PolygonsCmd")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class Points2PolygonsCmd : SoldeVikFreeCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Points2PolygonsCmd"/> class.
        /// </summary>
        public Points2PolygonsCmd()
            : base(XtSingleton<XtPoints2PolygonsTool>.Instance)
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
            this.ShowToolDialog(axDocument => new XtPoints2PolygonsVM(_xtTool, axDocument));
        }

        #endregion
    }
}
