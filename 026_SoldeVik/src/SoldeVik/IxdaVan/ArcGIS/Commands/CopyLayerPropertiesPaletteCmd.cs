/*
 * Groups the copy-properties, copy-symbology and copy-labels commands into a drop-down palette.
 * The palette is always enabled, does nothing when clicked itself, and presents its items as a
 * one-column menu that cannot be torn off.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("79dd4e81-6026-40e2-b0fc-902ea435e1ab")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CopyLayerPropertiesPaletteCmd")]
    [ComVisible(true)]
    public sealed class CopyLayerPropertiesPaletteCmd : SoldeVikPaidCommand, IToolPalette
    {
        public const string _Name = "SoldeVik_CopyLayerPropertiesPaletteCmd";

        #region Constructors

        public CopyLayerPropertiesPaletteCmd()
        {
            _name = "SoldeVik_CopyLayerPropertiesPaletteCmd";
            _caption = BriteTra.Resources.Resource.CopyLayerPropertiesPaletteCmd_Caption;
            _message = BriteTra.Resources.Resource.CopyLayerPropertiesPaletteCmd_Message;
            _toolTip = BriteTra.Resources.Resource.CopyLayerPropertiesPaletteCmd_ToolTip;
        }

        #endregion

        #region Overrides

        public override bool Enabled { get { return true; } }

        /// <summary>
        /// Clicking the palette entry itself has no effect; the work is done by the member commands
        /// it lists.
        /// </summary>
        protected override void DoExecute() { return; }

        #endregion

        #region IToolPalette Members

        public bool MenuStyle { get { return true; } }
        public int PaletteColumns { get { return 1; } }
        public int PaletteItemCount { get { return paletteItems.Length; } }
        public bool TearOff { get { return false; } }

        /// <summary>
        /// Returns the item's GUID in brace form ("B"). Any position outside 0..2, such as -1 or 3,
        /// yields an empty string instead of throwing.
        /// </summary>
        public string get_PaletteItem(int pos)
        {
            if ((pos >= 0) && (pos < paletteItems.Length))
                return paletteItems[pos].GUID.ToString("B");

            return string.Empty;
        }

        /// <summary>
        /// The array order sets the palette order and PaletteItemCount; here that count is 3.
        /// Type.GUID returns the value of each class's Guid attribute where one is declared, as on
        /// CopyLayerPropertiesCmd and CopyLayerLabelsCmd.
        /// </summary>
        static readonly Type[] paletteItems =
            {
                typeof (CopyLayerPropertiesCmd),
                typeof (CopyLayerSymbologyCmd),
                typeof (CopyLayerLabelsCmd)
            };
        
        #endregion
    }
}
