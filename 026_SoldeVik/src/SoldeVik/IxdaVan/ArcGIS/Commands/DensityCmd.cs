/*
 * Opens the density tool's dialog on the shared singleton tool and is enabled only while the
 * ArcMap document has a focus map. Before showing the dialog, it puts the tool into dialog mode,
 * clears UseInputSelection and sets the default raster extension from the tool's raster type.
 * After the dialog returns, it switches dialog mode back off.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Density;
using SoldeVik.IxdaVan.UI.ViewModel;
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true)]
    [Guid("C68ED74C-A49C-4DE0-BBCF-97B9A7FE631C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DensityCmd")]
    public sealed class DensityCmd : SoldeVikPaidCommand
    {
        #region Constructor
        public DensityCmd()
            : base(Utilities.XtSingleton<XtDensityTool>.Instance)
        { }
        #endregion

        #region Overridden Class Methods

        public override bool Enabled
        {
            get
            {
                var mxDoc = this.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
                return mxDoc != null && mxDoc.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // _xtTool is the singleton given to the base constructor, so this cast to
            // XtDensityTool holds.
            var tool = (XtDensityTool)_xtTool;
            tool.DialogMode = true;
            tool.UseInputSelection = null;
            XtGpUtilities.SetDefaultRasterExtension(tool.RasterType);
            ShowToolDialog(d => new XtDensityVM(_xtTool, d));
            tool.DialogMode = false;
        }

        #endregion
    }
}
