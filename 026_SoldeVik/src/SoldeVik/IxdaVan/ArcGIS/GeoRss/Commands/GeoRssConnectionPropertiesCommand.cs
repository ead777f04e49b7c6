/*
 * COM-registered ArcCatalog command that opens the properties dialog for the GeoRSS connection
 * selected in the catalog tree. Registration adds or removes the class's CLSID through GxCommands.
 * OnCreate keeps the application hook and enables the command only inside a catalog application.
 * OnClick records usage, checks the licence, finds the stored connection whose name matches the
 * selection, and builds two undoable steps: load the feed data, then update the catalog object. It
 * shows the dialog owned by the application window and records the feed format on OK, and
 * statistics are released however it exits.
 */
using System;
using System.Linq;
using System.Windows.Interop;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;
using Resource = BriteTra.Resources.Resource;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands
{
    [System.Runtime.InteropServices.Guid("D8259861-C5E8-488E-9426-363C5985BD0C")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.Commands.GeoRssConnectionPropertiesCommand")]
    public sealed class GeoRssConnectionPropertiesCommand : BaseCommand
    {
        private IApplication _application;

        [System.Runtime.InteropServices.ComRegisterFunction]
        [System.Runtime.InteropServices.ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            // The doubled braces in the format string produce literal braces, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{GUID}.
            GxCommands.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        [System.Runtime.InteropServices.ComUnregisterFunction]
        [System.Runtime.InteropServices.ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            GxCommands.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        public GeoRssConnectionPropertiesCommand()
        {
            m_caption = Resource.GeoRssConnectionProperties_Caption;
            m_category = "";
            m_message = Resource.GeoRssConnectionProperties_Message;
            m_name = "";
            m_toolTip = Resource.GeoRssConnectionProperties_Tooltip;
        }

        public override void OnCreate(object hook)
        {
            // A null hook leaves _application null and m_enabled unchanged.
            if (hook == null)
                return;

            _application = hook as IApplication;
            m_enabled = hook is IGxApplication;
        }

        public override void OnClick()
        {
            // Both counters run before the licence check, so a click is counted even when the
            // licence fails.
            UsageCounter.TryRecord(this.Name);
            StatisticsRegistry.IncrementValue(FunctionNames.GeoRssConnectionProperties, StatisticsPropertyType.EditGeoRssConnectionClick, 1);
            try
            {
                // A failed check returns without a message, and the finally block still releases
                // statistics.
                if (!TimeLimitedLicense.Check(false, false))
                    return;

                IGxCatalog catalog = (_application as IGxApplication).Catalog;
                IGxObject connectionObject = catalog.SelectedObject;
                GeoRssConnectionObject connectionObjectConnection = connectionObject as GeoRssConnectionObject;
                // Only a selected GeoRSS connection node leads further; any other selection, or
                // none, does nothing.
                if (connectionObjectConnection == null)
                    return;

                // The name match uses ==, so it is case-sensitive. When nothing matches,
                // oldConnection is null and still reaches the view model and the rollback.
                Core.GeoRss.GeoRssConnection oldConnection = Core.GeoRss.GeoRssConnections.Instance.Connections.FirstOrDefault(a => a.Name == connectionObject.BaseName);
                ConnectionPropertiesDialog connectionWindow;
                // The first step creates feed data from the edited connection. Its rollback
                // deletes by the edited connection's name.
                var launchWindowStep = new ConnectionPropertiesDialog.ExecutionStep
                {
                    Name = Resource.GeoRss_LoadingData,
                    MainAction = connection => Core.GeoRss.GeoRssFeed.CreateConnections(new[] { connection }),
                    RollbackAction = connection => Core.GeoRss.GeoRssFeed.DeleteConnection(connection.Name)
                };
                // The second step pushes the edited connection into the catalog node and tells the
                // catalog it changed. Its rollback restores oldConnection, captured before the
                // dialog opened.
                var updateConnectionStep = new ConnectionPropertiesDialog.ExecutionStep
                {
                    Name = Resource.GeoRss_UpdatingConnection,
                    MainAction = connection =>
                    {
                        connectionObjectConnection.UpdateConnection(connection);
                        catalog.ObjectChanged(connectionObject);
                    },
                    RollbackAction = connection =>
                    {
                        connectionObjectConnection.UpdateConnection(oldConnection);
                        catalog.ObjectChanged(connectionObject);
                    }
                };

                StatisticsRegistry.StartTracking(FunctionNames.GeoRssConnectionProperties, StatisticsPropertyType.OpenTime);
                var viewModel = new UI.ViewModel.GeoRssConnectionPropertiesViewModel(oldConnection);
                // The steps are passed in order: load first, then update.
                connectionWindow = new ConnectionPropertiesDialog(new[] { launchWindowStep, updateConnectionStep }) { DataContext = viewModel };
                // Setting the owner to the ArcGIS main window handle keeps the WPF dialog over
                // that window.
                new WindowInteropHelper(connectionWindow).Owner = new IntPtr(_application.hWnd);

                bool? result = connectionWindow.ShowDialog();

                // ShowDialog returns a nullable bool, and only true counts as acceptance.
                if (result == true)
                {
                    // Feed may be null, so the format is recorded only when both the feed and its
                    // format are present.
                    GeoRssFeedFormat? feedFormat = viewModel.Feed?.Format;
                    if (feedFormat != null)
                    {
                        StatisticsRegistry.SetValue(FunctionNames.GeoRssConnectionProperties, StatisticsPropertyType.GeoRssFeedFormat, (object)feedFormat);
                    }
                }
            }
            finally
            {
                // This runs on every exit, including the early returns and exceptions, and closes
                // the tracking begun for this function.
                StatisticsRegistry.ReleaseProperties(FunctionNames.GeoRssConnectionProperties, false, new StatisticsPropertyType[0]);
            }
        }
    }
}
