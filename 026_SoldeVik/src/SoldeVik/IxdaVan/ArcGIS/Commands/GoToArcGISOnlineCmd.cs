/*
 * Toggles an ArcGIS Online dockable window from a command that is enabled only while the active
 * view has an extent. OnCreate builds a GoToActiveViewProvider when the document is an ArcMap
 * document, and both Enabled and DoExecute read the extent through it. DoExecute finds the
 * dockable window once and caches it, then flips its visibility. It then asks the view model to
 * check availability, and it counts an Open statistic only when a hidden window has become
 * visible. Checked reports the window's current visibility.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.GoTo;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View.ArcGISOnline;
using SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline;
using SoldeVik.Utils.AL;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToArcGISOnlineCmd")]
    [Guid("F0EFE76E-67E9-45E4-AD8B-4CA775BAB051")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class GoToArcGISOnlineCmd : SoldeVikPaidCommand
    {
        private GoToActiveViewProvider _goToViewProvider;
        /// <summary>
        /// Null until the first successful lookup in DoExecute, then reused.
        /// </summary>
        private IDockableWindow _mainWindow;

        public const string _NAME = "GoToArcGISOnline";

        public GoToArcGISOnlineCmd()
        {
            _name = _NAME;
            _caption = Resource.GoToArcGISOnlineCmd_Caption;
            VideoId = "ac3fe562dc0c76d2";
            _toolTip = Resource.GoToArcGISOnlineCmd_Tooltip;
            _message = Resource.GoToArcGISOnlineCmd_Message;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        public override bool Enabled
        {
            get
            {
                // False when there is no provider, no active view or no extent.
                IEnvelope extent = _goToViewProvider?.View?.Extent;

                if (extent == null)
                {
                    return false;
                }

                return true;
            }
        }

        public override bool Checked => _mainWindow != null && _mainWindow.IsVisible();

        protected override void OnCreate()
        {
            IMxDocument mxDocument;

            // For any other document type the provider stays null, which keeps Enabled false.
            if ((mxDocument = Document as IMxDocument) != null)
            {
                _goToViewProvider = new GoToActiveViewProvider(mxDocument);
            }
        }

        protected override void DoExecute()
        {
            IEnvelope extent = _goToViewProvider?.View?.Extent;

            if (extent == null)
            {
                return;
            }

            if (Application == null)
            {
                Logger.Info(Resource.DEBUG_GoToArcGISOnline_NoApp);
                return;
            }

            // A failed lookup leaves the field null, so it is tried again on the next execute.
            if (_mainWindow == null)
            {
                _mainWindow = ArcGisUtils.FindDockableWindow(Application, ComIdentifiers.ResourceLabels.SelectedLabel);
            }

            if (_mainWindow == null)
            {
                Logger.Info(Resource.DEBUG_GoToArcGISOnline_NoMain);
                return;
            }

            if (Document is IMxDocument mxDocument && mxDocument.FocusMap != null)
            {
                bool wasVisible = _mainWindow.IsVisible();
                // This hides a visible window and shows a hidden one.
                _mainWindow.Show(!wasVisible);

                ArcGISOnlineViewModel vm = GetArcGISOnlineViewModel();
                // Runs on both show and hide; it is skipped if the window's user data is not the
                // expected view.
                vm?.CheckAvailability();

                if (!wasVisible)
                {
                    // Counted only when the window was hidden and is visible now, so hiding is
                    // never counted.
                    if (_mainWindow.IsVisible())
                    {
                        StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Open, 1);
                    }
                }
            }
        }

        private ArcGISOnlineViewModel GetArcGISOnlineViewModel()
        {
            IDockableWindow mainWindow = _mainWindow;

            // The view is reached through UserData and the view model through its DataContext;
            // either cast gives null on a mismatch.
            ArcGISOnlineView view = mainWindow?.UserData as ArcGISOnlineView;

            return view?.DataContext as ArcGISOnlineViewModel;
        }
    }
}
