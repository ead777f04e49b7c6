/*
 * Defines a command exposed to COM that opens the active attribute table in a standalone window.
 * The constructor fills the base command's name, caption, tooltip, message and bitmap from
 * resources. Enabled needs an application whose document reports an attribute table. DoExecute
 * looks up the persistence extension by its CLSID and asks the extension's description object to
 * open the active table.
 */
using System;
using System.Runtime.InteropServices;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Common;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.AttributeInfo.Independent.Enums;
using AttributeTable;

namespace SoldeVik.AttributeInfo
{
    /// <summary>
    /// Summary description for OpenTableInForm.
    /// </summary>
    [Guid("DB157A66-C303-4CBF-9DC5-7D96D890128A")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.AttributeInfo.OpenTableInForm")]
    public sealed class OpenTableInForm : SoldeVikBaseCommand
    {
        #region Constructor
        /// <summary>
        /// The constructor of <see cref="OpenTableInForm"/>
        /// </summary>
        public OpenTableInForm()
        {
            _name = ResourceLoader.LookupString(10253);
            _caption = Resources.StringResource144;
            _toolTip = Resources.StringResource146;
            _message = Resources.StringResource145;
            _bitmap = Resources.BitmapResource26;
        }
        #endregion

        #region Public Properties
        public const string CommandName = "SoldeVik_OpenTableInForm";
        /// <see>
        /// <c>SoldeVikCommand.Enabled</c>
        /// </see>
        public override bool Enabled
        {
            // Document is cast with as, so a document that is not an IMxDocument reaches
            // HasAttributeTable as null.
            get
            { return Application != null &&
                GeoExtensions.HasAttributeTable(Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument); }
        }
        #endregion

        #region Overriden Class Methods

        /// <see>
        /// <c>ICommand.OnClick</c>
        /// </see>
        protected override void DoExecute()
        {
            if (Application == null)
                return;

            // If no extension is found or it does not implement IDescriptionProvider, the as cast
            // yields null and the click does nothing.
            var extension = Application.FindExtensionByCLSID(AttributeGridPersistenceExtension.PersistenceUid) as IDescriptionProvider;
            if (extension != null && extension.Description != null)
                extension.Description.OpenActiveTable(OpenAttributeTableMode.StandaloneWindow);
        }

        #endregion
    }
}
