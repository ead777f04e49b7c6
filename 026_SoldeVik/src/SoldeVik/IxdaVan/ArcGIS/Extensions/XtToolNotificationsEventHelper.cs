/*
 * Listens to geoprocessor events and, after a tool finishes, decides whether to show a completion
 * notification, records how the tool was run and how it ended, and queues the notification on the
 * current dispatcher. Both PostToolExecute overloads follow the same path: read the tool's
 * messages, work out whether the run came from the UI, clear the run-from-UI flag, filter by
 * notification settings and tool-name prefix, and derive a result type from the exit code or job
 * status and the message types. They then check the extension's Enabled flag and the time-limited
 * license before recording the run and posting the notification. The geoprocessor given to the
 * constructor is shared state, since each call reads and resets its run-from-UI environment value.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.ArcGIS.Extensions
{
    /// <summary>
    /// The fixed ProgId and Guid give this class its COM identity; changing the Guid makes COM see
    /// it as a different class.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("SoldeVik.IxdaVan.Tools.Geoprocessing.XtToolNotificationsEventHelper")]
    [System.Runtime.InteropServices.Guid("CF5AB136-7FE4-40C2-BBD2-5FF4A087037F")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class XtToolNotificationsEventHelper : IGeoProcessorEvents, IGeoProcessorEvents3
    {
        #region Private fields

        /// <summary>
        /// Holds the run-from-UI environment value that both PostToolExecute handlers read and then
        /// reset to false.
        /// </summary>
        private ESRI.ArcGIS.Geoprocessor.Geoprocessor _gp;
        /// <summary>
        /// Supplies the Enabled flag that gates notifications together with the time-limited
        /// license check.
        /// </summary>
        private IxdaVanExtensionHelper _extensionHelper;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Neither argument is checked here; a null geoprocessor only makes UI detection fall back
        /// to false, because its use sits inside a try, and a null helper makes the license-gate
        /// try return early.
        /// </summary>
        public XtToolNotificationsEventHelper(ESRI.ArcGIS.Geoprocessor.Geoprocessor geoProcessor,
            IxdaVanExtensionHelper helper)
        {
            _gp = geoProcessor;
            _extensionHelper = helper;
        }

        #endregion

        #region Event Handlers

        public void OnMessageAdded(IGPMessage message)
        {
            // Don't need to implement this
        }

        public void PreToolExecute(IGPTool tool, IArray values, int processID)
        {
            // Don't need to implement this
        }

        public void PostToolExecute(IGPTool tool, IArray values, int result, IGPMessages gpMessages)
        {
            // The messages are copied into an array once so the several scans below do not call
            // GetMessage again.
            int messageCount = gpMessages.Count;
            var messages = Enumerable.Range(0, messageCount).Select(gpMessages.GetMessage).ToArray();

            var ranFromUI = false;

            try
            {
                // for some weird reason the property set in Ribbon class for IxdaVanUIMessage gets removed and
                // replaced with environment default, so there's an appropriate setting here
                var message =
                    messages.Where(
                        x => string.Equals(x.Description, SoldeVikEnvironments.IxdaVanRunFromUIMessage,
                            StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeInformative);

                // A run counts as from the UI if the environment flag is true or an informative
                // message exactly matches the marker text, ignoring case; Convert.ToBoolean of a
                // null environment value gives false.
                ranFromUI = Convert.ToBoolean(_gp.GetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment)) ||
                            message != null;

                // reset value back to false since the geoprocessor will have remembered it and will think all
                // all future runs are via the UI
                _gp.SetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment, new GPBooleanClass { Value = false });
            }
            catch { } // if any exeption just assume ran from UI is false

            var settings = XtSingleton<NotificationsSettings>.Instance;

            // Runs started from the UI are dropped entirely when notifications for IxdaVan tools
            // are turned off.
            if (!settings.Show.ForIxdaVanTools && ranFromUI) return;

            var isIxdaVanTool = tool.Name.StartsWith($"{ToolCatalog.IxdaVanAlias}_", StringComparison.OrdinalIgnoreCase);

            // With ForGeoprocessingTools on, any tool reaches this block; with it off, only an
            // IxdaVan-prefixed tool that was not run from the UI does.
            if (settings.Show.ForGeoprocessingTools || (isIxdaVanTool && !ranFromUI))
            {
                var toolName = tool.Name;
                var toolDisplayName = tool.DisplayName;

                // The exit code alone gives the starting result, so 0 becomes Success and any
                // other value becomes Error, before the message scan can change it.
                RunResultType runResult = result == 0 ? RunResultType.Success : RunResultType.Error;

                // Given an alias of "abc", the tool "abc_Clip" yields "Clip", a tool with the
                // geoprocessing prefix keeps its full name, and any other tool gets "UNKNOWN
                // TOOL".
                string toolAlias = toolName.StartsWith($"{ToolCatalog.IxdaVanAlias}_", StringComparison.OrdinalIgnoreCase) ?
                    toolName.Substring(ToolCatalog.IxdaVanAlias.Length + 1) : 
                    toolName.StartsWith($"{ToolCatalog.GeoprocTbx.GeoprocessingAlias}_", StringComparison.OrdinalIgnoreCase) ?
                         toolName : "UNKNOWN TOOL";
                

                // A finished tool with no messages produces no log line, statistics or
                // notification.
                if (messages.Length > 0)
                {
                    string notificationImgPath = "";

                    // A failed icon save is only logged, so the notification still goes out with
                    // an empty image path.
                    try
                    {
                        notificationImgPath = ToolNotificationManager.SaveToolImageToTmp(toolAlias);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning("Exception while trying to save Tool Icon image for notification");
                    }

                    var notificationIcon = messages.FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeInformative);

                    // A message whose numeric type is 200 wins over everything, and otherwise any
                    // warning turns the result into Warning, even over an Error from a nonzero
                    // exit code; for example, exit code 1 plus one warning gives Warning.
                    if (messages.FirstOrDefault(x => (int)x.Type == 200) != null)
                    {
                        runResult = RunResultType.Exclusion;
                    }
                    else if (messages.FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeWarning) != null)
                    {
                        runResult = RunResultType.Warning;
                    }

                    // The notification text is the description of the first informative message,
                    // or null when there is none.
                    string message = notificationIcon != null ? notificationIcon.Description : null;
                    string typeMessage = "";
                    switch (runResult)
                    {
                        case RunResultType.Error:
                            typeMessage = "ERROR";
                            break;

                        case RunResultType.Exclusion:
                            typeMessage = "EXCLUDED";
                            break;

                        case RunResultType.Warning:
                            typeMessage = "WARNING";
                            break;

                        case RunResultType.Success:
                            typeMessage = "SUCCESS";
                            break;

                        default:
                            typeMessage = "N/A";
                            break;
                    }
                    Logger.Info("TOOL: {0} | RESULT: {1} | MESSAGE: {2}", toolName, typeMessage, message);

                    // Excluded runs are logged above but get no run-source record and no
                    // notification.
                    if (runResult != RunResultType.Exclusion)
                    {
                        try
                        {
                            // A license check that throws counts as failing, so nothing is
                            // recorded and no notification is shown.
                            if (!(_extensionHelper.Enabled && License.TimeLimitedLicense.Check(false, true))) return;
                        }
                        catch (Exception ex)
                        {
                            return;
                        }

                        // The run source and the result are both stored under the tool name.
                        if (ranFromUI)
                        {
                            ToolRunSource.Instance.SetRunSource(toolName, ToolSource.IxdaVanMenu);
                        }
                        else
                        {
                            ToolRunSource.Instance.SetRunSource(toolName, ToolSource.Geoprocessor);
                        }
                        ToolRunSource.Instance.SetRunResult(toolName, runResult);

                        // Posting at ApplicationIdle lets the handler return at once and shows the
                        // notification only when the current thread's dispatcher is idle; the
                        // lambda uses the local values captured here.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new
                            Action(() => ToolNotificationManager.ShowToolNotification(new ToolFinishedNotificationParams(toolName,
                                toolDisplayName, toolAlias, notificationImgPath, runResult, message))));
                    }
                }
            }
        }

        public void ToolboxChange()
        {
            // Don't need to implement this
        }

        #endregion

        #region Events

        //This is used for Geoprocessing Dialogs
        public void OnProgressMessage(IGeoProcessorResult result, string message)
        {
        }

        public void OnProgressShow(IGeoProcessorResult result, bool Show)
        {
        }

        public void OnProgressPercentage(IGeoProcessorResult result, double percentage)
        {
        }

        public void OnProcessMessages(IGeoProcessorResult result, IGPMessages pMsgs)
        {
        }

        public void PreToolExecute(IGeoProcessorResult result)
        {
        }

        /// <summary>
        /// Handles the overload that receives a geoprocessor result, whose outcome comes from the
        /// job status rather than an exit code.
        /// </summary>
        public void PostToolExecute(IGeoProcessorResult result)
        {
            Logger.Info("Post tool execute");

            if (result != null)
            {
                Logger.Info(string.Format("Tool return value: {0}", result.ReturnValue));
            }

            // The tool is only reachable through IGeoProcessorResult2, so any other result type
            // ends the handler after the log lines.
            var result2 = result as IGeoProcessorResult2;
            if (result2 == null) return;

            //Get Process
            var process = result2.Process;
            var tool = process?.Tool;

            // Taken outside the try below, so the later count check and rescan rely on this call
            // succeeding.
            IGPMessages resultMessages = result.GetResultMessages();
            var ranFromUI = false;

            try
            {
                var messages = Enumerable.Range(0, resultMessages.Count).Select(resultMessages.GetMessage).ToArray();

                // for some weird reason the property set in Ribbon class for IxdaVanUIMessage gets removed and
                // replaced with environment default, so there's an appropriate setting here
                var uiMessage =
                    messages.Where(
                        x => string.Equals(x.Description, SoldeVikEnvironments.IxdaVanRunFromUIMessage,
                            StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeInformative);

                // UI detection works as in the other overload: the environment flag or the marker
                // message, with the flag cleared afterwards.
                ranFromUI = Convert.ToBoolean(_gp.GetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment)) ||
                            uiMessage != null;

                // reset value back to false since the geoprocessor will have remembered it and will think all
                // all future runs are via the UI
                _gp.SetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment, new GPBooleanClass { Value = false });
            }
            catch {} // if any exeption just assume ran from UI is false

            var settings = XtSingleton<NotificationsSettings>.Instance;

            if (!settings.Show.ForIxdaVanTools && ranFromUI) return;

            var isIxdaVanTool = tool.Name.StartsWith($"{ToolCatalog.IxdaVanAlias}_");

            // The handler carries on when ForGeoprocessingTools is on, or otherwise only for an
            // IxdaVan-prefixed tool run from the UI.
            if (!settings.Show.ForGeoprocessingTools && (!isIxdaVanTool || !ranFromUI)) return;

            string toolLabel = tool.Name;
            string toolDisplay = tool.DisplayName;

            // Only esriJobSucceeded counts as Success; every other job status starts as Error.
            RunResultType result1 = result.Status == esriJobStatus.esriJobSucceeded
                ? RunResultType.Success
                : RunResultType.Error;

            // Uses the same alias rule as the other overload, but the prefix match here is
            // case-sensitive.
            string toolAlias = toolLabel.StartsWith($"{ToolCatalog.IxdaVanAlias}_")
                ? toolLabel.Substring(ToolCatalog.IxdaVanAlias.Length + 1)
                : toolLabel.StartsWith($"{ToolCatalog.GeoprocTbx.GeoprocessingAlias}_")
                    ? toolLabel
                    : "UNKNOWN TOOL";

            // Stays empty when there are no messages, but becomes null when there are messages and
            // none of them is a process-stop message.
            string message = "";

            if (resultMessages.Count > 0)
            {
                var messages = Enumerable.Range(0, resultMessages.Count).Select(resultMessages.GetMessage).ToArray();

                var notificationMessage =
                    messages.FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeProcessStop);

                // A message of numeric type 200 turns the result into Exclusion, and otherwise any
                // error message makes it Error even when the job succeeded; warnings leave the
                // result unchanged.
                if (messages.FirstOrDefault(x => (int) x.Type == 200) != null)
                {
                    result1 = RunResultType.Exclusion;
                }
                else if (messages.FirstOrDefault(x => x.Type == esriGPMessageType.esriGPMessageTypeError) != null)
                {
                    result1 = RunResultType.Error;
                }

                message = notificationMessage != null ? notificationMessage.Description : null;
            }

            // Exclusions end here, before the license check and before any statistics are written.
            if (result1 == RunResultType.Exclusion) return;

            try
            {
                if (!(_extensionHelper.Enabled && License.TimeLimitedLicense.Check(false, true))) return;
            }
            catch (Exception)
            {
                return;
            }

            // The notification source goes into the statistics registry under "ToolNotifications",
            // and runs not from the UI store the literal "UNKNOWN TOOL".
            if (ranFromUI)
            {
                global::IxdaVan.StatisticsRegistry.SetValue("ToolNotifications", StatisticsPropertyType.NotificationSource, "ArcMap UI");
            }
            else
            {
                global::IxdaVan.StatisticsRegistry.SetValue("ToolNotifications", StatisticsPropertyType.NotificationSource, "UNKNOWN TOOL");
            }

            global::IxdaVan.StatisticsRegistry.SetValue("ToolNotifications", StatisticsPropertyType.RunResult, result1);

            // Unlike the other overload, a failed icon save here is logged as an error and no
            // notification is posted.
            try
            {
                string notificationImgPath = ToolNotificationManager.SaveToolImageToTmp(toolAlias);

                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new
                    Action(() => ToolNotificationManager.ShowToolNotification(new ToolFinishedNotificationParams(toolLabel,
                        toolDisplay, toolAlias, notificationImgPath, result1, message))));
            }
            catch(Exception ex)
            {
                Logger.Error(ex, "Error sending notification");
            }
        }

        #endregion
    }
}
