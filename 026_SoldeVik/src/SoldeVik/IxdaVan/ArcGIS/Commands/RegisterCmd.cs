using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// The command to register SoldeVik
    /// </summary>
    [Guid("45AFB016-B386-45AA-992F-C5595F9F3DA7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.RegisterCmd")]
    [ComVisible(true)]
    public sealed class RegisterCmd : SoldeVikBaseCommand
    {
        #region Constants

        public const string _NAME = "RegisterIxdaVan";

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RegisterCmd()
        {
            _name = _NAME;

            _bitmap = ImageManager.GetBitmap(_name);

            _caption = Resource.RegisterCmd_Caption;
            _message = Resource.RegisterCmd_Message;
            _toolTip = Resource.RegisterCmd_Tooltip;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the enabled state of the object.Returns true if the object is enabled, false otherwise.
        /// </summary>
        public override bool Enabled
        {
            get { return true; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Performs the execute method
        /// </summary>
        protected override void DoExecute()
        {
            TimeLimitedLicense.OpenInstallDialog(null);
        }

        #endregion
    }
}
