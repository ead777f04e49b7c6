/*
 * Opens a topmost eyedropper window for picking a color from the screen, using a ScreenColorPicker
 * wrapped by an EyeDropperViewModel. While picking is active, one full-screen overlay window per
 * monitor is shown with a pick cursor. DoExecute builds the picker, view model and window and
 * wires their events. Loading the window starts picking, and a picked color stops it, closes the
 * overlays and brings the window back. Closing the window stops picking, detaches the handlers and
 * clears IsChecked so the command can run again; the edit, save and select requests from the view
 * model run only when the time-limited license check passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using SoldeVik.Common.Licensing;
using SoldeVik.Common;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View.EyeDropper;
using SoldeVik.IxdaVan.UI.ViewModel.EyeDropper;
using IxdaVan;
using BriteTra.Resources;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Exposed to COM under a fixed GUID and ProgId with no generated class interface, so COM
    /// clients reach it only through the interfaces it implements.
    /// </summary>
    [Guid("029A9A67-4DE7-4EA9-9581-8D55442BEE7C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.EyeDropperCmd")]
    [ComVisible(true)]
    public sealed class EyeDropperCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// Used as the command name, the bitmap key and the statistics key.
        /// </summary>
        public const string _NAME = "EyeDropper";

        private Window _w;
        private EyeDropperViewModel _eyeDropperViewModel;
        /// <summary>
        /// Holds the overlay windows created by ShowColorPickerWindows, one per screen on each
        /// call; CloseColorPickerWindows closes every window in it.
        /// </summary>
        private IList<Window> _carmenWindow = new List<Window>();

        public EyeDropperCmd()
        {
            _name = _NAME;
            _bitmap = ImageManager.GetBitmap(_name);
            _caption = Resource.EyeDropperCmd_Caption;
            _toolTip = Resource.EyeDropperCmd_Tooltip;
            _message = Resource.EyeDropperCmd_Message;
        }

        public override bool Enabled => true;

        /// <summary>
        /// True from just before the eyedropper window is shown until its Closed event; while it is
        /// set, DoExecute returns at once, so a second execute does not open another window.
        /// </summary>
        private bool IsChecked;

        public override bool Checked => IsChecked;

        protected override void DoExecute()
        {
            if (IsChecked)
            {
                return;
            }

            // A click is counted only when a new window is actually opened.
            StatisticsRegistry.IncrementValue(_NAME, StatisticsPropertyType.Click, 1);

            ScreenColorPicker tool = new ScreenColorPicker();
            tool.ColorSelected += ToolUi_ColorSelected;

            _eyeDropperViewModel = new EyeDropperViewModel(tool);

            _eyeDropperViewModel.RequestSelectColor += ToolUi_Selected;
            _eyeDropperViewModel.RequestEditColor += ToolUi_EditColor_Click;
            _eyeDropperViewModel.RequestSaveColor += ToolUi_SaveColor_Click;
            _eyeDropperViewModel.RequestHelp += ToolUi_Deselected;

            _w = new EyeDropperWindow { DataContext = _eyeDropperViewModel, Topmost = true };
            // Picking starts as soon as the window has loaded, so the overlays appear without a
            // further click.
            _w.Loaded += delegate { ToolUi_Selected(tool); };
            _w.MouseEnter += delegate { tool.IsCapturing = true; };
            _w.MouseLeave += delegate { tool.IsCapturing = false; };
            // Closing stops the picker and closes the overlays while the window still exists;
            // Closed then detaches the handlers attached above and drops both references.
            _w.Closing += delegate { ToolUi_Deselected(tool); };
            _w.Closed += delegate
            {
                tool.ColorSelected -= ToolUi_ColorSelected;
                _eyeDropperViewModel.RequestSelectColor -= ToolUi_Selected;
                _eyeDropperViewModel.RequestEditColor -= ToolUi_EditColor_Click;
                _eyeDropperViewModel.RequestSaveColor -= ToolUi_SaveColor_Click;
                IsChecked = false;
                StatisticsRegistry.ReleaseProperties(_NAME, false, new StatisticsPropertyType[0]);
                _eyeDropperViewModel = null;
                _w = null;
            };

            // Set before Show, which returns immediately because the window is modeless.
            IsChecked = true;
            _w.Show();
        }

        private void ToolUi_Selected(object sender, EventArgs e)
        {
            // The check shows no message, so without a valid license the request is silently
            // ignored.
            bool isLicensed = License.TimeLimitedLicense.Check(bShowMessageIfInvalid: false, bUpdateExpirationField: false);
            if (!isLicensed)
            {
                return;
            }

            // Only a view model sender with a Tool continues; any other sender ends quietly.
            EyeDropperViewModel viewModel = sender as EyeDropperViewModel;
            ScreenColorPicker tool = viewModel?.Tool;

            if (tool == null)
            {
                return;
            }

            ToolUi_Selected(tool);
        }

        private void ToolUi_ColorSelected(object sender, Color e)
        {
            ScreenColorPicker tool = sender as ScreenColorPicker;

            if (tool == null)
            {
                return;
            }

            Logger.Info(Resource.EyeDropperUi_DEBUG_ToolUi_MouseMove_RequestSelectColor);
            // A picked color ends picking at once, so each pick needs a new select request.
            ToolUi_Deselected(tool);
            if (_w != null)
            {
                // Brings the eyedropper window to the front again after the overlays have been
                // closed.
                _w.Focus();
                _w.Activate();
            }
        }

        private void ToolUi_Selected(ScreenColorPicker tool)
        {
            // The overlays are shown before the picker starts.
            ShowColorPickerWindows();

            tool.Start();
        }

        private void ToolUi_Deselected(ScreenColorPicker tool)
        {
            // Picking is stopped before the overlays are closed, the reverse of the start order.
            tool.Stop();

            CloseColorPickerWindows();
        }

        private void ToolUi_EditColor_Click(object sender, System.Windows.Media.Color e)
        {
            bool isLicensed = License.TimeLimitedLicense.Check(bShowMessageIfInvalid: false, bUpdateExpirationField: false);
            if (!isLicensed)
            {
                return;
            }

            XtColorSelectorProvider xtColorSelectorProvider = ChooseColor(e);

            // The dialog is parented to the eyedropper window through its Win32 handle. The new
            // color is applied only when the result is true, so cancelling leaves the color
            // unchanged.
            if (xtColorSelectorProvider.ShowDialog(new WindowInteropHelper(_w).Handle) == true)
            {
                _eyeDropperViewModel.Color = xtColorSelectorProvider.MediaColor;
            }
        }

        private void ToolUi_SaveColor_Click(object sender, System.Windows.Media.Color e)
        {
            bool isLicensed = License.TimeLimitedLicense.Check(bShowMessageIfInvalid: false, bUpdateExpirationField: false);
            if (!isLicensed)
            {
                return;
            }

            SaveColorViewModel vm = new SaveColorViewModel(e);
            // Owner keeps the modal save dialog above the eyedropper window.
            Window saveColorWindow = new SaveColorWindow { DataContext = vm, Owner = _w };
            saveColorWindow.ShowDialog();
        }

        private void ToolUi_Deselected(object sender, EventArgs e)
        {
            EyeDropperViewModel viewModel = sender as EyeDropperViewModel;
            ScreenColorPicker tool = viewModel?.Tool;

            if (tool == null)
            {
                return;
            }

            ToolUi_Deselected(tool);
        }

        private XtColorSelectorProvider ChooseColor(System.Windows.Media.Color color)
        {
            return new XtColorSelectorProvider(color);
        }

        private void ShowColorPickerWindows()
        {
            Cursor colCursorCram = CursorUtilities.LoadCursor(ArcCmdRes.PickColor);

            System.Drawing.Rectangle workArea = Screen.PrimaryScreen.WorkingArea;

            // The working area is in device pixels and SystemParameters is in device-independent
            // units, so the ratio converts between them. For example, at 150% with a 1920×1040
            // working area and a 1280×720 screen, the ratios are 1.5 and about 1.44, so the scale
            // is 1.5 and a screen left edge of 1920 maps to 1280.
            double scale =
                Math.Max(workArea.Width / SystemParameters.PrimaryScreenWidth,
                    workArea.Height / SystemParameters.PrimaryScreenHeight);

            foreach (Screen screen in Screen.AllScreens)
            {
                ColorPickerWindow w = new ColorPickerWindow
                {
                    Left = screen.WorkingArea.Left / scale,
                    Top = screen.WorkingArea.Top / scale,
                    Width = screen.WorkingArea.Width / scale,
                    Height = screen.WorkingArea.Height / scale,
                    Cursor = colCursorCram,
                    Topmost = true
                };

                w.Show();

                // The window is maximized after Show, once it has been placed on its own screen,
                // so it fills that screen.
                w.WindowState = WindowState.Maximized;
                _carmenWindow.Add(w);
            }

            // Switching Topmost off and back on lifts the eyedropper window above the topmost
            // overlays that were just shown.
            if (_w != null)
            {
                _w.Topmost = false;
                _w.Topmost = true;
            }
        }

        private void CloseColorPickerWindows()
        {
            foreach (Window window in _carmenWindow)
            {
                window.Close();
            }
        }
    }
}
