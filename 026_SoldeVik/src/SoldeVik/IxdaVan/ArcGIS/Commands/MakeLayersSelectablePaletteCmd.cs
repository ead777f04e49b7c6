using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A tool palette with two options: Make All or Make Selected Layers selectable.
    /// </summary>
    [Guid ("D1255D0B-64C1-4438-B6AE-8ADDFA8B7EAB")]
    [ClassInterface (ClassInterfaceType.None)]
    [ProgId ("SoldeVik.IxdaVan.ArcGIS.Commands.MakeLayersSelectablePaletteCmd")]
    [ComVisible (true)]
    public sealed class MakeLayersSelectablePaletteCmd :
        SoldeVikPaidCommand,
        IToolPalette
    {
        public const string _Name = "MakeLayersSelectablePalette";

        public MakeLayersSelectablePaletteCmd ()
        {
            _name    = global::IxdaVan.StringLookup.Decrypt ("", 62603);
            _caption = ArcCmdRes.MakeLayersSelectablePaletteCmd_Caption;
            _message = ArcCmdRes.MakeLayersSelectablePaletteCmd_Message;
            _toolTip = ArcCmdRes.MakeLayersSelectablePaletteCmd_ToolTip;
        }

        public override bool Enabled
        {
            get { return true; }
        }

        protected override void DoExecute ()
        {
        }

        #region IToolPalette Members

        /// <summary>Whether the palette is a menu or a toolbar.</summary>
        /// <value>The palette style.</value>
        public bool MenuStyle
        {
            get { return true; }
        }

        /// <summary>The number of columns in the palette.</summary>
        /// <value>The number of columns to show.</value>
        public int PaletteColumns
        {
            get { return 1; }
        }

        /// <summary>The number of items in the palette.</summary>
        /// <value>The number of tools/commands in the palette.</value>
        public int PaletteItemCount
        {
            get { return _commands.Length; }
        }


        /// <summary>
        /// The CLSID of the items in the palette.
        /// </summary>
        /// <param name="pos">Position in the tool palette from top to bottom.</param>
        /// <returns>A CLSID identifying the command or tool.</returns>
        public string get_PaletteItem (int pos)
        {
            if ((pos >= 0) && (pos < _commands.Length))
            {
                var g = _commands[pos].GUID;
                return g.ToString (global::IxdaVan.StringLookup.Decrypt ("", 61981));
            }
            return string.Empty;
        }

        /// <summary>Whether the palette can be torn off.</summary>
        /// <value><c>true</c> if being torn off; <c>false</c> otherwise.</value>
        public bool TearOff
        {
            get { return false; }
        }

        #endregion

        private static readonly Type[] _commands
            = new[] { typeof (MakeLayerSelectableCmd),
                     typeof (MakeAllLayersSelectable) };
    }
}
