/*
 * Opens the multi-renaming form from ArcMap as a modeless window. The command is always enabled
 * and reports its usage statistics under the _NAME constant.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.UI.Dialogs;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.MultiRenamingCmd")]
    [Guid("D3118972-EC08-47A7-8013-4D149C5E90B0")]
    public sealed class MultiRenamingCmd : SoldeVikPaidCommand
    {
        public const string _NAME = "MultiRenaming";

        public MultiRenamingCmd()
        {
            // Same value as _NAME, which StatisticsName returns and which is also the bitmap
            // lookup key.
            _name = "MultiRenaming";
            _caption = Resource.MultiRenamingCmd_Caption;
            _message = Resource.MultiRenamingCmd_Message;
            _toolTip = Resource.MultiRenamingCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        public override string StatisticsName
        {
            get
            {
                return _NAME;
            }
        }

        protected override void DoExecute()
        {
            MultiRenamingForm frm = new MultiRenamingForm(this.Application);
            // Show, not ShowDialog, so the call returns at once; each click creates a new,
            // separate form owned by the ArcMap window.
            frm.Show(this.Owner);
        }
    }
}
