/*
 * Opens a dialog whose view model wraps the shared XtTransferConvertFeaturesTool singleton that is
 * passed to the base constructor; the command is enabled only when the document has a focus map.
 */
using System;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using SoldeVik.Utils.UI.Extensions;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using System.Runtime.InteropServices;
using SoldeVik.Utils.UI.WPF.Dialogs;
using SoldeVik.IxdaVan.UI.Dialogs;
using SoldeVik.IxdaVan.UI.ViewModel;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.TransferConvertFeaturesCmd")]
	[Guid("A5B7EAD9-0EA9-4F32-92C6-F1FA65A88152")]
    public sealed class TransferConvertFeaturesCmd : SoldeVikFreeCommand
    {
        #region constructor

        public TransferConvertFeaturesCmd()
            : base(XtSingleton<XtTransferConvertFeaturesTool>.Instance)
        { }
        #endregion

        #region methods

        /// <summary>
        /// False when Document is not an IMxDocument or has no focus map.
        /// </summary>
        public override bool Enabled
          => (this.Document as IMxDocument)?.FocusMap != null;

        protected override void DoExecute()
        { 
            // ShowToolDialog supplies the parent to this factory, which builds the view model from
            // _xtTool and that parent.
            ShowToolDialog((parent) => { return new XtTransferConvertFeaturesVM(_xtTool,parent); });
        }

        #endregion


    }
}
