/*
 * Opens the MXD/layer file information dialog. A view model wraps the current document, and a
 * WindowHandler carries its file-dialog, message, yes/no and close requests to the window. The
 * handlers are attached before the dialog is shown and detached in a finally block when it
 * returns. Open time is tracked just before showing.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// ArcMap command to show the dialog for MXD/layer file information. 
    /// </summary>
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.MxdInfoCmd")]
    [Guid("E80AFF7B-B244-4A99-B22B-F3D032FFEEC2")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public sealed class MxdInfoCmd : SoldeVikPaidCommand
    {
        public MxdInfoCmd()
        {
            // Name, caption and tooltip come from the tool singleton; the name is also the bitmap
            // key.
            _name = XtSingleton<XtMxdInfoTool>.Instance.Name;
            _caption = XtSingleton<XtMxdInfoTool>.Instance.DisplayName;
            _message = Resource.MxdInfo_Message;
            _toolTip = XtSingleton<XtMxdInfoTool>.Instance.DisplayName;
            _bitmap = ImageManager.GetBitmap(_name);
            _helpContextId = 10081;
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
            var viewModel = new MxdInfoViewModel(XtAoFactory.Instance.ConstructXtDocument(Document));
            var window = new MxdInfoWindow();

            var wh = new WindowHandler(window);

            try
            {
                // All seven requests must be wired before the window gets its DataContext and is
                // shown, so every request the view model raises while open reaches the handler.
                viewModel.RequestOpenFileDialog += wh.RequestOpenFileDialog;
                viewModel.RequestSaveFileDialog += wh.RequestSaveDialog;
                viewModel.RequestClose += wh.RequestCloseWindow;
                viewModel.RequestShowMessage += wh.RequestShowMessage;
                viewModel.RequestYesNoMessage += wh.RequestYesNoMessage;
                viewModel.RequestYesNoCancelMessage += wh.RequestYesNoCancelMessage;
                viewModel.RequestYesNoMessageTask += wh.RequestYesNoMessageTask;

                window.DataContext = viewModel;

                StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);

                // The tool name is passed as the settings key, and the ArcMap window handle as the
                // owner.
                GuiSettingsManager.ShowDialog(XtSingleton<XtMxdInfoTool>.Instance.Name, window, Owner.Handle);
            }
            finally
            {
                // Runs even if showing fails, so the view model no longer holds references to the
                // handler once this method returns.
                viewModel.RequestYesNoMessageTask -= wh.RequestYesNoMessageTask;
                viewModel.RequestYesNoCancelMessage -= wh.RequestYesNoCancelMessage;
                viewModel.RequestYesNoMessage -= wh.RequestYesNoMessage;
                viewModel.RequestShowMessage -= wh.RequestShowMessage;
                viewModel.RequestOpenFileDialog -= wh.RequestOpenFileDialog;
                viewModel.RequestSaveFileDialog -= wh.RequestSaveDialog;
                viewModel.RequestClose -= wh.RequestCloseWindow;
            }
        }

    }
}
