/*
 * Toggles the visibility of the multiple-layouts dockable window. Both the window and the layouts
 * extension are looked up once, in OnCreate, and cached in fields that Enabled, Checked, the
 * bitmap and DoExecute all read. A click refreshes the extension and then flips visibility. It
 * counts an Open statistic only when the window ends up visible.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.MultipleLayouts.Extension;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None),
     ComVisible(true),
     Guid("e90419a9-0038-4f05-91df-ca818102116e"),
     ProgId("SoldeVik.MultipleLayouts.Commands.MultipleLayoutsDockableWindowCmd")]
    public sealed class MultipleLayoutsDockableWindowCmd : SoldeVikPaidCommand
    {
        public const string _NAME = "SoldeVik_MultipleLayoutsDockableWindowCmd";

        public MultipleLayoutsDockableWindowCmd()
        {
            _name = "SoldeVik_MultipleLayoutsDockableWindowCmd";
            _caption = ArcCmdRes.Toggle_Dockable_Window_Command_Caption;
            _message = ArcCmdRes.Toggle_Dockable_Window_Command_Message;
            _toolTip = ArcCmdRes.Toggle_Dockable_Window_Command_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
            VideoId = "SoldeVik_MultipleLayouts";
        }

        /// <summary>
        /// Gets a value indicating whether the command is enabled.
        /// </summary>
        /// <returns><c>true</c> if enabled; otherwise <c>false</c>.</returns>
        public override bool Enabled
        {
            get
            {
                // Depends only on the window having been found; a missing extension does not
                // disable the command.
                return _dockableWindow != null;
            }
        }

        public override bool Checked
        {
            get
            {
                return (_dockableWindow != null) && _dockableWindow.IsVisible();
            }
        }

        public override string StatisticsName
        {
            get
            {
                // This empty string is the key DoExecute passes to StatisticsRegistry.
                return "";
            }
        }

        private IDockableWindow _dockableWindow;

        private IMultipleLayoutsExtension _extension;

        /// <summary>
        /// Called when the command is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            FindDockableWindow();
            FindMultipleLayoutsExtension();
        }

        /// <summary>
        /// Two or more layouts select the dual-layouts image, so LayoutsCount 2 shows it and 1 or 0
        /// shows the default; without an extension the default image is used.
        /// </summary>
        protected internal override Bitmap GetDynamicBitmap()
        {
            if (_extension == null)
                return ImageManager.GetBitmap(_NAME);

            return _extension.LayoutsCount > 1 ? ImageManager.GetBitmap("SoldeVik_MultipleLayout_DualLayoutsDockableWindowCmd") : ImageManager.GetBitmap(_NAME);
        }

        /// <summary>
        /// Called when [click].
        /// </summary>
        protected override void DoExecute()
        {
            var app = this.Application;

            if (app == null)
            {
                Logger.Info(ErrorMessages.Error_dockable_window_command_no_arcmap);
                return;
            }

            var dockWin = _dockableWindow;

            if (dockWin == null)
            {
                Logger.Info(ErrorMessages.Error_dockable_window_command_couldnt_find_window_id_);
                return;
            }

            // Captured before UpdateDockableWindow, so the toggle below is based on the state
            // before the refresh.
            bool visible = dockWin.IsVisible();

            // Without the extension the window may only be closed, never opened.
            if (_extension == null)
            {
                Logger.Info(ErrorMessages.Error_dockable_window_command_couldnt_find_extension);
                if (visible)
                {
                    dockWin.Show(false);
                }
                return;
            }

            // Runs before the Enabled check, so the window is refreshed even when the toggle is
            // refused.
            _extension.UpdateDockableWindow();

            if (!_extension.Enabled)
            {
                MessageBox.Show(this.Owner, ArcCmdRes.Multiple_Layouts_Disabled, ArcCmdRes.Toggle_Dockable_Window_Command_Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Flips the visibility captured earlier: a hidden window is shown and a visible one is
            // hidden.
            dockWin.Show(!visible);

            // if window becomes visible...
            if (dockWin.IsVisible())
            {
                // Visibility is read again after Show, so only a switch to visible counts; hiding
                // the window adds nothing.
                StatisticsRegistry.IncrementValue(this.StatisticsName, StatisticsPropertyType.Open, 1);
            }
        }

        private void FindDockableWindow()
        {
            // The null guard keeps a repeated call from searching again once the window has been
            // found.
            if (_dockableWindow == null)
            {
                _dockableWindow = ArcGisUtils.FindDockableWindow(this.Application, ComIdentifiers2.DockableWindowId);
            }
        }

        private void FindMultipleLayoutsExtension()
        {
            if (_extension != null)
                return;
            if (this.Application == null)
                return;

            // The extension is located by CLSID; the as-cast leaves _extension null if the found
            // object does not implement IMultipleLayoutsExtension.
            UIDClass extensionUID = new UIDClass { Value = ComIdentifiers2.LayoutsExtensionId };
            _extension = this.Application.FindExtensionByCLSID(extensionUID) as IMultipleLayoutsExtension;
        }
    }
}
