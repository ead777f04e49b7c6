/*
 * Toggles a dockable window that is looked up by the id "XTNavigatorDockableWindow" through
 * ArcGisUtils.FindDockableWindow. OnCreate does the lookup only when Application is set, and it
 * enables the command only if a window was found. DoExecute flips the window's visibility. Checked
 * reports that visibility and also makes a hosted WinForms control match it.
 */
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using System.Diagnostics;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DorbeLiaDockableWindowCommand : SoldeVikFreeCommand
    {
        #region Public constants
        public const string _NAME = "SoldeVik_NavigatorDockableWindowCommand";
        #endregion

        #region Private members
        /// <summary>
        /// Set once in OnCreate and never changed afterwards, so the command stays disabled for its
        /// whole life if the window was not found then.
        /// </summary>
        private bool _enabled = false;
        private IDockableWindow dockableWindow;
        #endregion

        #region Constructors
        public DorbeLiaDockableWindowCommand()
        {
            _caption = ArcCmdRes.DorbeLiaDockableWindowCommand_Caption;
            _toolTip = ArcCmdRes.DorbeLiaDockableWindowCommand_Tooltip;
            _helpContextId = 990;
            _name = _NAME;
            _message = ArcCmdRes.DorbeLiaDockableWindowCommand_Message;
            // A failure to load the image is only traced, so the command is still built, just
            // without a bitmap.
            try { _bitmap = ImageManager.GetBitmap(_name); } catch (Exception ex) { Trace.TraceError(ex.Message + Environment.NewLine + ex.StackTrace); }
        }
        #endregion

        #region Public methods

        public override bool Enabled
        { get { return _enabled; } }

        public override bool Checked
        {
            get
            {
                // A null window counts as unchecked, and no control is touched in that case.
                bool current = (dockableWindow != null) ? dockableWindow.IsVisible() : false;
                var wnd = dockableWindow;
                if (wnd != null)
                {
                    // Reading Checked has a side effect: if UserData is a WinForms Control whose
                    // Visible differs from IsVisible(), it is set to match the window.
                    var control = wnd.UserData as System.Windows.Forms.Control;
                    if (control != null)
                    {
                        bool visible = control.Visible;
                        if (visible != current)
                            control.Visible = current;
                    }
                }

                return current;
            }
        }
        #endregion

        #region Protected & Private methods
        protected override void OnCreate()
        {
            var app = this.Application;
            if (app != null)
                GetDockableWindow();

            _enabled = dockableWindow != null;
        }

        protected override void DoExecute()
        {
            if (dockableWindow == null) return;

            // Passing the negated current state toggles the window: a visible window is hidden and
            // a hidden one is shown.
            dockableWindow.Show(!dockableWindow.IsVisible());
        }

        private void GetDockableWindow()
        {
            // A window that was already found is kept, and a null result leaves the field null.
            if (dockableWindow != null) return;

            dockableWindow = ArcGisUtils.FindDockableWindow(Application, "XTNavigatorDockableWindow");            
        }


        #endregion
    }
}
