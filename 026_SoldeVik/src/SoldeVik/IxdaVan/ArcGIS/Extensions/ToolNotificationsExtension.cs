/*
 * Connects the tool notification feature to ArcGIS geoprocessing and shows a notification when an
 * IxdaVan tool run finishes. Startup registers one event helper with the shared Geoprocessor, also
 * through the IGeoProcessor2 interface when available, and subscribes to the shared tool runner's
 * completion event. On completion, the handler checks settings, the enabled flag and the license,
 * builds a result message and passes it to the notification manager. Shutdown removes the
 * subscription and logs any failure instead of throwing it.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.ArcGIS.Extensions
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B98490EE-7B6E-4714-A723-D22A3293BB97")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Extensions.ToolNotificationsExtension")]
    public sealed class ToolNotificationsExtension : SoldeVikBaseExtension
    {
        public override string Name
        {
            get { return "IxdaVan Tool Notifications"; }
        }

        protected override void Startup()
        {
            var gp = XtSingleton<ESRI.ArcGIS.Geoprocessor.Geoprocessor>.Instance;
            var h = new XtToolNotificationsEventHelper(gp, IxdaVanExtensionHelper);

            gp.RegisterGeoProcessorEvents(h);

            // The cast gives null when the underlying geoprocessor lacks IGeoProcessor2, in which
            // case only the base event registration applies.
            var gp2 = gp.IGeoProcessor as IGeoProcessor2;
            if (gp2 != null)
                gp2.RegisterGeoProcessorEvents3(h);

            // This subscription is removed in Shutdown.
            XtSingleton<global::IxdaVan.GpToolRunner>.Instance.ToolRunCompleted += OnToolRunCompleted;
        }

        private void OnToolRunCompleted(object sender, global::IxdaVan.ToolRunEventArgs e)
        {
            // Each guard below returns silently; the license check passes showMsg: false, so a
            // failed check shows no message.
            if (!XtSingleton<IxdaVan.Tools.NotificationsSettings>.Instance.Show.ForIxdaVanTools)
                return;

            if (!IxdaVanExtensionHelper.Enabled) return;

            if (!License.TimeLimitedLicense.Check(showMsg: false, debug: true)) return;

            var toolName = e.Tool.Name;

            string runResult;
            var geoProcessRunResult = "";
            var runResultType = e.Result;
            switch (runResultType)
            {
                case Core.Enums.RunResultType.Success:
                    runResult = "Process finished successfully";
                    break;
                case Core.Enums.RunResultType.Warning:
                    runResult = "Process finished with warnings";
                    break;
                case Core.Enums.RunResultType.Error:
                    runResult = "Process finished with errors";
                    break;
                default:
                    // An unrecognised result leaves the text empty, so the message begins with " @
                    // ".
                    runResult = "";
                    break;
            }

            var toolDisplayName = e.Tool.DisplayName;

            // The custom TimeSpan format gives, for example, 75 seconds as "00:01:15".
            var elapsedTime = e.Duration.ToString(@"hh\:mm\:ss");
            var timeString = $"(Elapsed time = {elapsedTime})";

            // Only warnings and errors fill geoProcessRunResult; a success leaves it empty.
            switch (runResultType)
            {
                case Core.Enums.RunResultType.Warning:
                case Core.Enums.RunResultType.Error:
                    geoProcessRunResult = runResult;
                    break;
            }

            // The timestamp uses local time in the form MM/dd/yyyy @ HH:mm:ss.
            var message = runResult + " @ " + DateTime.Now.ToString("MM/dd/yyyy @ HH:mm:ss");
            if (!string.IsNullOrEmpty(timeString))
                message += @" - " + timeString; 


            ToolNotificationManager.ShowToolNotification(new Tools.ToolFinishedNotificationParams(toolName, toolDisplayName, geoProcessRunResult, string.Empty, runResultType, message));
        }

        protected override void Shutdown()
        {
            try
            {
                // The catch keeps a failed unsubscribe or log call from propagating out of
                // shutdown.
                XtSingleton<global::IxdaVan.GpToolRunner>.Instance.ToolRunCompleted -= OnToolRunCompleted;
                Logger.Info("Disconnected from ArcGIS (" + Name + ")");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Name + " Shutdown failed");
            }
        }
    }
}
