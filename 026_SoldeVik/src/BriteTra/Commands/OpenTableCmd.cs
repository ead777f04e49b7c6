/*
 * Opens the attribute table window for whatever the ArcMap table of contents has selected, as long
 * as that item is an IAttributeTable whose AttributeTable is non-null. Enabled and DoExecute share
 * the two static helpers: GetSelectedTable casts the document's SelectedItem, and _GetTable reads
 * its AttributeTable. Each helper passes null through, so either chain stops at the first missing
 * link.
 */
namespace BriteTra.Commands
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Framework;
    using System.Linq;
    using SoldeVik.Common;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Command that opens the attribute table of the item selected in the table of contents.
    /// </summary>
    [Guid("ADF1A3F4-6A36-4004-9B0C-807E643925A8"), ClassInterface(ClassInterfaceType.None), ProgId("BriteTra.Commands.OpenTableCmd")]
    [ComVisible(true)]
    public sealed class OpenTableCmd : FreeBaseCommand
    {
        public const string _Name = "OpenTable";

        /// <summary>
        /// Initialize data.
        /// </summary>
        public OpenTableCmd()
        {
            _name = "OpenTableCmd";
            _caption = Resources.Resource.OpenTableCmd_Caption;
            _toolTip = Resources.Resource.OpenTableCmd_Tooltip;
            _message = Resources.Resource.OpenTableCmd_Message;
            _bitmap = Properties.Resources.dcy;
            _helpContextId = 10006;
        }

        /// <summary>
        /// Get execution availabality.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var app = this.Application;
                // Runs the same checks as DoExecute, so the command is greyed out exactly when
                // executing it would return without doing anything.
                return app != null && OpenTableCmd._GetTable(OpenTableCmd.GetSelectedTable((app.Document as IMxDocument))) != null;
            }
        }

        /// <summary>
        /// All work of this command is based from here.
        /// </summary>
        protected override void DoExecute()
        {
            var app = this.Application;
            if (app == null) return;

            var table = OpenTableCmd.GetSelectedTable((app.Document as IMxDocument));
            if (table == null) return;

            // The ITable serves only as a guard; the window below is opened for the selected item
            // itself.
            var attributeTable = OpenTableCmd._GetTable(table);
            if (attributeTable == null) return;

            SoldeVik.Utils.AL.TableUtils.ShowTableWindow(app, table);
        }

        private static ITable _GetTable(IAttributeTable classInstance)
        {
            return classInstance == null ? null : classInstance.AttributeTable;
        }
        private static IAttributeTable GetSelectedTable(IMxDocument mxdoc)
        {
            // Any selected item that does not implement IAttributeTable yields null, which
            // disables the command.
            return mxdoc == null ? null : mxdoc.SelectedItem as IAttributeTable;
        }
    }
}
