/*
 * Provides a COM-visible ArcMap command for the shared XtRotatePointSymbolsTool instance, and
 * enables it only while the document has a focus map. On execution, it asks the base class to show
 * the tool dialog. It passes a factory that builds the view model from that tool and the document
 * the base class supplies.
 */
using System;
using SoldeVik.IxdaVan.Core;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.RotatePointSymbols;
using SoldeVik.IxdaVan.Core.Utilities;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.IxdaVan.Core.ArcGIS;
using BriteTra.Resources;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.ViewModel;

using SoldeVik.Utils;
using SoldeVik.Utils.AL;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("46E3335D-D1F1-498B-AAAF-57DEC8964885")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.RotatePointSymbolsCmd")]
    [ComVisible(true)]
    public sealed class RotatePointSymbolsCmd : SoldeVikPaidCommand
    {
        #region Constructor
        /// <summary>
        /// Default empty constructor
        /// </summary>
        public RotatePointSymbolsCmd()
            : base(XtSingleton<XtRotatePointSymbolsTool>.Instance)
        { }
        #endregion Constructor

        #region Base-class methods overrides
        /// <summary>
        /// Exclude command if nothing (to work with) is loaded
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IMxDocument doc = Document as IMxDocument;
                // The null-conditional makes a missing or non-IMxDocument document count the same
                // as a document without a focus map.
                return !ReferenceEquals(doc?.FocusMap, null);
            }
        }

        protected override void DoExecute()
        {
            // The lambda is called with the document by ShowToolDialog, so the view model is
            // created only when the dialog is shown.
            ShowToolDialog((doc) => new XtRotatePointSymbolsVM(base._xtTool, doc));
        }
        #endregion Base-class methods overrides
    }
}
