/*
 * A tool palette that shows the form and dockable-window table commands and ArcMap's close window
 * command as a one-column drop-down menu. OnCreate reads the configured attribute table open mode
 * and fills the item list in an order chosen by that mode. PaletteItemCount and get_PaletteItem
 * then serve items from that list. Executing the palette itself does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.IxdaVan.UI.Images;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ProgId("SoldeVik.AttributeInfo.OpenTablePaletteCmd")]
    [Guid("7933E8FD-3CAB-4335-98DC-E4508F6219F2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class OpenTablePaletteCmd : SoldeVikFreeCommand,
                                              IToolPalette
    {
        public const string _Name = "SoldeVik_OpenTablePaletteCmd";

        private const string _AddIn_GUID = "{ADF1A3F4-6A36-4004-9B0C-807E643925A8}";

        /// <summary>
        /// Each entry is either a command class GUID in braced form or a built-in ProgID string.
        /// Only OnCreate adds entries, so the list must be filled before the palette is asked for
        /// its items.
        /// </summary>
        private List<string> _attributeTablePaletteItems = new List<string>();


        public OpenTablePaletteCmd()
        {
            _name = "SoldeVik_OpenTablePaletteCmd";
            _caption = SoldeVik.AttributeInfo.Properties.Resources.OpenTablePaletteCmd_Caption;
            _message = SoldeVik.AttributeInfo.Properties.Resources.OpenTablePaletteCmd_Message;
            _toolTip = SoldeVik.AttributeInfo.Properties.Resources.OpenTablePaletteCmd_Tooltip;
            VideoId = "n/a";
            _bitmap = ImageManager.GetBitmap(_name);
        }
        #region Overriden Class Methods

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
        }
        #endregion

        #region IToolPalette Members
        protected override void OnCreate()
        {
            // With no application the list stays empty, so PaletteItemCount reports 0.
            if (Application == null)
                return;

            // The order reflects the mode as it is in the global configuration when OnCreate runs.
            OpenAttributeTableMode mode = Configs.Instance.OpenAttributeTable.OpenAttributeTableMode;

            switch(mode)
            {
                // Both these modes put the form command first. The resulting order is the form
                // GUID, then close window, then the dockable window GUID.
                case OpenAttributeTableMode.OpenForm:
                case OpenAttributeTableMode.Docked:
                    // ToString("B") gives the GUID enclosed in braces, for example
                    // {DB157A66-C303-4CBF-9DC5-7D96D890128A} for OpenTableInForm.
                    _attributeTablePaletteItems.Add(typeof (OpenTableInForm).GUID.ToString(@"B"));
                    _attributeTablePaletteItems.Add(@"esriArcMapUI.CloseWindowCommand");
                    _attributeTablePaletteItems.Add(typeof (OpenTableInDockableWindow).GUID.ToString(@"B"));
                    break;
                // Both these modes put the dockable window command first and the form command
                // last.
                case OpenAttributeTableMode.OpenDockableWindow:
                case OpenAttributeTableMode.FormIsDocked:
                    _attributeTablePaletteItems.Add(typeof(OpenTableInDockableWindow).GUID.ToString(@"B"));
                    _attributeTablePaletteItems.Add(@"esriArcMapUI.CloseWindowCommand");
                    _attributeTablePaletteItems.Add(typeof(OpenTableInForm).GUID.ToString(@"B"));
                    break;
              
                   // Any other mode, including values not listed above, puts close window first,
                   // followed by the form and then the dockable window command.
                   default:
                    _attributeTablePaletteItems.Add(@"esriArcMapUI.CloseWindowCommand");
                    _attributeTablePaletteItems.Add(typeof(OpenTableInForm).GUID.ToString(@"B"));
                    _attributeTablePaletteItems.Add(typeof(OpenTableInDockableWindow).GUID.ToString(@"B"));
                    break;
            }
         }

        /// <summary>
        /// Together with one column and no tear-off, this shows the items as a plain vertical menu.
        /// </summary>
        public bool MenuStyle
        {
            get
            {
                return true;
            }
        }

        public int PaletteColumns
        {
            get
            {
                return 1;
            }
        }

        public int PaletteItemCount
        {
            get
            {
                return _attributeTablePaletteItems.Count;
            }
        }

        public bool TearOff
        {
            get
            {
                return false;
            }
        }

        public string get_PaletteItem(int pos)
        {
            // A position outside the list gives an empty string instead of throwing. For example,
            // with three items, pos 3 returns an empty string.
            if(pos < 0 || pos >= _attributeTablePaletteItems.Count)
            {
                return string.Empty;
            }

            return _attributeTablePaletteItems[pos];
        }

        #endregion
    }
}
