/*
 * Opens the attribute table of the layer or standalone table selected in the ArcMap table of
 * contents in the standard table window. Enabled and DoExecute both go through the same two
 * overloads: the first gets the selected IAttributeTable from the document, and the second checks
 * it and turns it into an ITable. A selection that is missing, invalid or fails to give a table
 * disables the command and makes a click do nothing.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Images;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Summary description for OpenTableCmd.
    /// </summary>
    [Guid("ADF1A3F4-6A36-4004-9B0C-807E643925A8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.OpenTableCmd")]
    [ComVisible(true)]
    public sealed class OpenTableCmd : SoldeVikFreeCommand
    {
        #region Class Constant Members
        public const string _Name = "OpenTable";

        #endregion
        #region Constructor
        public OpenTableCmd()
        {
            _name = "OpenTable";
            _caption = Resource.OpenTableCmd_Caption;
            _message = Resource.OpenTableCmd_Message;
            _toolTip = Resource.OpenTableCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);

            VideoId = "OpenTable";
            _helpContextId = 10006;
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
                if (Application == null)
                {
                    return false;
                }

                // Chains both overloads: document to selected attribute-table holder, then holder
                // to ITable. The command is enabled only when both steps succeed.
                return GetSelectedTableFromTOC(GetSelectedTableFromTOC((Application.Document as IMxDocument))) != null;
            }
        }

        protected override void DoExecute()
        {
            if (Application == null)
            {
                return;
            }

            var accessibleObject = GetSelectedTableFromTOC((Application.Document as IMxDocument));
            // The ITable is fetched again here only as a check. ShowTableWindow receives the
            // IAttributeTable holder, not the ITable.
            if ((accessibleObject == null) || (GetSelectedTableFromTOC(accessibleObject) == null))
            {
                return;
            }

            SoldeVik.Utils.AL.TableUtils.ShowTableWindow(Application, accessibleObject);
        }

        private static ITable GetSelectedTableFromTOC(IAttributeTable gridToWrap)
        {
            // Layers and standalone tables each get their own validity check before AttributeTable
            // is read. An object that is neither skips both checks.
            if ((gridToWrap is ILayer selectedLayer) && (!LayerChecker.IsLayerValid(selectedLayer, true)))
            {
                return null;
            }

            if ((gridToWrap is IStandaloneTable selectedTable) && (!TableChecker.IsTableValid(selectedTable, true)))
            {
                return null;
            }

            // The type tests above are false for null, so a null holder reaches this check and
            // returns null.
            if (gridToWrap == null)
            {
                return null;
            }

            try
            {
                // A COMException thrown while reading AttributeTable is swallowed and gives null,
                // which keeps Enabled from throwing during UI polling.
                return gridToWrap.AttributeTable;
            }
            catch (COMException)
            { }

            return null;
        }

        private static IAttributeTable GetSelectedTableFromTOC(IMxDocument document)
        {
            if (document == null)
            {
                return null;
            }

            // Yields null when the selected object is not an IAttributeTable.
            return SoldeVik.Utils.AL.MxDocumentExtensions.GetSelectedObject<ESRI.ArcGIS.Carto.IAttributeTable>(document);
        }
        #endregion
    }
}
