/*
 * Toggles a dockable window in ArcMap from a COM-visible command. OnCreate looks the window up
 * once through the application's dockable window manager, and Enabled and Checked report whether
 * it was found and whether it is showing. DoExecute finds the extension by CLSID, has it refresh
 * the window, then flips the window's visibility. If the extension is missing, a visible window is
 * hidden; if the extension is disabled, a message box is shown instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Documents;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Utils.Logging;

namespace SoldeVik.MultipleLayouts.Commands
{
    /// <summary>
    /// Command UI controller used to show the Dockable window Multiple Layouts.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("e90419a9-0038-4f05-91df-ca818102116e"), ProgId("SoldeVik.MultipleLayouts.Commands.MultipleLayoutsDockableWindowCmd"), ComVisible(true)]
    public sealed class MultipleLayoutsDockableWindowCmd : SoldeVikBaseCommand
    {
        /// <summary>
        /// The command _NAME
        /// </summary>
        public const string _NAME = "SoldeVik_MultipleLayoutsDockableWindowCmd";

        /// <summary>
        /// Stays null until InitDockableWindow finds the window; Enabled, Checked and DoExecute all
        /// depend on it.
        /// </summary>
        private IDockableWindow window;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleLayoutsDockableWindowCmd"/> class.
        /// </summary>
        public MultipleLayoutsDockableWindowCmd()
        {
            _name = "SoldeVik_MultipleLayouts_DockableWindowCmd";
            _caption = SoldeVik.MultipleLayouts.Properties.Resources.StringResource15;
            _toolTip = SoldeVik.MultipleLayouts.Properties.Resources.StringResource17;
            _message = SoldeVik.MultipleLayouts.Properties.Resources.StringResource16;
            _bitmap = SoldeVik.MultipleLayouts.Properties.Resources.BitmapResource09;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MultipleLayoutsDockableWindowCmd"/> is enabled.
        /// </summary>
        public override bool Enabled
        {
            // The command stays disabled when the lookup in OnCreate found nothing, for example
            // when Application was null or is not an IDockableWindowManager.
            get { return window != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MultipleLayoutsDockableWindowCmd"/> is checked.
        /// </summary>
        public override bool Checked
        {
            get { return window != null && window.IsVisible(); }
        }
        
        /// <summary>
        /// Called when this command is created.
        /// </summary>
        protected override void OnCreate()
        {
            // With no Application the window is never looked up, so the command stays disabled.
            if (Application != null)
                InitDockableWindow();
        }

        /// <summary>
        /// Called when [execute].
        /// </summary>
        protected override void DoExecute()
        {
            if (Application == null)
            {
                Logger.Info("Application is null.");
                return;
            }

            if (window == null)
            {
                Logger.Info("dwMultipleLayouts == null");
                return;
            }

            // Visibility is read before the extension's UpdateDockableWindow call, so the branches
            // below act on the state from before the refresh.
            bool wasVisible = window.IsVisible();
            UID uid = new UIDClass();
            uid.Value = ComIdentifiers.ActualExtensionClsid;

            var multipleLayoutsExt = Application.FindExtensionByCLSID(uid) as Extension.IMultipleLayoutsExtension;
            if (multipleLayoutsExt == null)
            {
                Logger.Info("extMultipleLayouts == null");
                // Without the extension, this command can only hide the window, never open it.
                if (wasVisible)
                    window.Show(false);
                return;
            }

            multipleLayoutsExt.UpdateDockableWindow();

            // A disabled extension leaves visibility unchanged and only shows the message.
            if (!multipleLayoutsExt.Enabled)
            {
                MessageBox.Show(Owner, SoldeVik.MultipleLayouts.Properties.Resources.StringResource11,
                    SoldeVik.MultipleLayouts.Properties.Resources.StringResource18, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Hidden before gives Show(true); visible before gives Show(false).
            window.Show(!wasVisible);
        }

        private void InitDockableWindow()
        {
            // Repeated calls keep the first window found instead of querying the manager again.
            if (window != null)
                return;

            IDockableWindowManager dwm = Application as IDockableWindowManager;
            if (dwm != null)
            {
                UID uid = new UIDClass();
                uid.Value = ComIdentifiers.DockableWindowClsid;
                window = dwm.GetDockableWindow(uid);
            }
        }
    }
}
