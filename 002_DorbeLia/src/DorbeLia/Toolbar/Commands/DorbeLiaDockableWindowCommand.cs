/*
 * A toolbar command that shows or hides one dockable window, which it finds by CLSID through the
 * application's dockable window manager. OnCreate looks the window up once and caches it, and the
 * command is enabled only if the lookup succeeded. DoExecute flips the window's visibility.
 * Checked reports whether the window is visible and, as a side effect, makes the hosted WinForms
 * control's Visible flag match.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;

namespace DorbeLia.Toolbar.Commands
{
    [
      ComVisible(true),
      Guid("532F1CEE-8DC0-4d40-8053-54722F1AEBC4"),
      ClassInterface(ClassInterfaceType.None),
      ProgId("DorbeLia.Toolbar.DorbeLiaDockableWindowCommand")
    ]
    public sealed class DorbeLiaDockableWindowCommand : FreeBaseCommand
    {
        /// <summary>
        /// This constant becomes the command's _name in the constructor.
        /// </summary>
        public const string _NAME = "SoldeVik_NavigatorDockableWindowCommand";

        private bool _enabled;
        private IDockableWindow _dockableWindow;

        public DorbeLiaDockableWindowCommand()
        {
            _caption = Properties.Resources.CommandCaption;
            _message = Properties.Resources.CommandMessage;
            _toolTip = Properties.Resources.CommandToolTip;
            _name = _NAME;
            _helpContextId = 990;

            try
            {
                // The bitmap is made transparent using the colour of its pixel at (1,1). Any
                // failure here is only traced, so the command is still built, just without a
                // usable bitmap.
                _bitmap = Properties.Resources.CommandBitmap;
                _bitmap.MakeTransparent(_bitmap.GetPixel(1, 1));
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item should be enabled.
        /// </summary>
        public override bool Enabled
        {
            get { return _enabled; }
        }
        /// <summary>
        /// Gets a value indicating whether the button should be displayed checked.
        /// </summary>
        public override bool Checked
        {
            get
            {
                bool res = false;
                // If no window was found, the button shows as unchecked.
                if (_dockableWindow != null)
                {
                    res = _dockableWindow.IsVisible();
                    // UserData is the hosting control itself. It is written to only when its
                    // Visible flag differs from the window state.
                    Control c = _dockableWindow.UserData as Control;
                    if (c != null)
                    {
                        if (c.Visible != res)
                            c.Visible = res;
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Called when the command is created.
        /// </summary>        
        protected override void OnCreate()
        {
            IApplication application = Application;
            if (application != null)
            {
                EnsureDockableWindow();
            }

            // The command stays disabled when there is no application or no window was found.
            // DoExecute also returns early in that case.
            _enabled = (_dockableWindow != null);
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override void DoExecute()
        {
            if (_dockableWindow == null)
                return;

            // This toggles visibility: a visible window is hidden, and a hidden one is shown.
            _dockableWindow.Show(!(_dockableWindow.IsVisible()));
        }

        private void EnsureDockableWindow()
        {
            // The lookup runs once, and later calls reuse the cached window.
            if (_dockableWindow != null)
                return;

            // If the application does not implement IDockableWindowManager, no window is cached
            // and the command remains disabled.
            IDockableWindowManager dwManager = this.Application as IDockableWindowManager;
            if (dwManager != null)
            {
                UID dwGUID = new UIDClass();
                // This value must match the Guid attribute on DorbeLiaDockableWindow,
                // because that is the CLSID the window is registered under.
                dwGUID.Value = "{85866eb2-4003-46c8-b58c-74a94e325348}";

                _dockableWindow = dwManager.GetDockableWindow(dwGUID);                
            }
            
        }
    }
}
