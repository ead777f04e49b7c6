/*
 * An ArcMap command that, when run, stores OpenForm as the attribute table open mode in the
 * configuration held by the attribute grid persistence extension; it does not open a table itself.
 * It is enabled only while the ArcMap document's selected object is an attribute table that has an
 * object ID.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("DB157A66-C303-4CBF-9DC5-7D96D890128A")]
    [ProgId("SoldeVik.AttributeInfo.OpenTableInForm")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class OpenTableInForm : SoldeVikPaidCommand
    {
        public const string CommandName = "SoldeVik_OpenTableInForm";

        public OpenTableInForm()
        {
            _name = "SoldeVik_OpenTableInForm";
            _caption = SoldeVik.AttributeInfo.Properties.Resources.OpenTableInForm_Caption;
            _message = SoldeVik.AttributeInfo.Properties.Resources.OpenTableInForm_Message;
            _toolTip = SoldeVik.AttributeInfo.Properties.Resources.OpenTableInForm_Tooltip;
            VideoId = "n/a";
            _bitmap = ImageManager.GetBitmap(_name);
        }

        #region Overriden Class Methods

        public override bool Enabled
        {
            get
            {
                // If Document is not an ArcMap document, the cast gives null, pTable stays null
                // and the command is disabled.
                IMxDocument mxDoc = Document as IMxDocument;

                IAttributeTable pTable = mxDoc != null 
                                             ? mxDoc.GetSelectedObject<IAttributeTable>()
                                             : null;
                if (pTable == null)
                    return false;

                // A selected table without an object ID still leaves the command disabled.
                return pTable.HasOID();
            }
        }

        public override string StatisticsName
        {
            get { return @"Attribute Editor"; }
        }

        protected override void DoExecute()
        {
            IApplication pApp = Application;

            if (pApp == null)
                return;

            // The extension is found by its CLSID and used only through IConfigHolder. If it is
            // not loaded, is not that type or has no Config, nothing is stored and the command has
            // no effect.
            var extension = Application.FindExtensionByCLSID(AttributeGridPersistenceExtension.ExtensionUid) as global::IxdaVan.IConfigHolder;
            if (extension!=null && extension.Config!=null)
                extension.Config.SetOpenAttributeTableMode(SoldeVik.Utils.Configurator.Configs.Interfaces.OpenAttributeTableMode.OpenForm);
        }
        #endregion
    }

}
