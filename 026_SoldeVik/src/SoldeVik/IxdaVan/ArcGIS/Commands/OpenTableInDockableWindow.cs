/*
 * Shows the selected table of contents item in the attribute grid's dockable window instead of the
 * standard table window. Enabled requires the selected item to be an attribute table with an
 * ObjectID field, as TableUtils.HasOID reports. DoExecute does not open anything itself. It finds
 * the attribute grid persistence extension by CLSID and asks that extension's configuration to
 * show the object in dockable mode. If the extension is not loaded or has no configuration, a
 * click has no effect.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Utils.AL;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Summary description for OpenTableInDockableWindow.
    /// </summary>
    [Guid("A2EF7DE8-88D2-4E8F-8F12-BF7C3AC32FC8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.AttributeInfo.OpenTableInDockableWindow")]
    [ComVisible(true)]
    public sealed class OpenTableInDockableWindow : SoldeVikPaidCommand
    {
        #region Class Constant Members
        public const string CommandName = "SoldeVik_OpenTableInDockableWindow";

        #endregion
        #region Constructor
        public OpenTableInDockableWindow()
        {
            _name = "SoldeVik_OpenTableInDockableWindow";
            _caption = Resources.OpenTableInDockableWindow_Caption;
            _message = Resources.OpenTableInDockableWindow_Message;
            _toolTip = Resources.OpenTableInDockableWindow_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);

            // Shares the "OpenTable" video id with OpenTableCmd.
            this.VideoId = "OpenTable";
        }
        #endregion
        #region Overriden Class Methods

        /// <summary>
        /// Occurs when this command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var document = Document as IMxDocument;
                var selectedTable = document != null ? document.GetSelectedObject<IAttributeTable>() : null;
                if (selectedTable == null)
                {
                    return false;
                }

                // A selection whose table lacks an ObjectID leaves the command disabled.
                return TableUtils.HasOID(selectedTable);
            }
        }

        public override string StatisticsName
        {
            get
            {
                // Overrides the statistics name with a fixed label, so clicks are recorded under
                // this string rather than the base class's name.
                return "dockable window grid: open dockable window grid";
            }
        }

        /// <summary>
        /// Occurs when this command is clicked.
        /// </summary>
        protected override void DoExecute()
        {
            if (this.Application == null)
            {
                return;
            }

            // The extension is found through its CLSID and used only through IConfigHolder. If the
            // extension is missing or does not implement that interface, mapAttribGridExtension is
            // null.
            var mapAttribGridExtension = Application.FindExtensionByCLSID(AttributeGridPersistenceExtension.ExtensionUid) as IConfigHolder;
            if (mapAttribGridExtension != null && mapAttribGridExtension.Config != null)
            {
                // The selected table is not passed in here. The configuration's ShowObject decides
                // what to display, given only the Dockable mode.
                mapAttribGridExtension.Config.ShowObject(OpenAttributeTableMode.Dockable);
            }
        }
        #endregion
    }
}
