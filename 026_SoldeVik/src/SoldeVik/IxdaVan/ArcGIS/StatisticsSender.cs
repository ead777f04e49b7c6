/*
 * Decides when tool-usage statistics are due, builds them into an XML report, sends them to the
 * statistics service and schedules the next attempt. Scheduling lives in two registry values under
 * the current user: the last-sent time and the next-send time, both stored in 10-minute units
 * since 1970 local time. Invoke drives the flow: ShouldSend checks the schedule, GetXml reads the
 * two statistics stores and uses the stored range as the report period, then Send uploads it.
 * After a successful send the monthly counters are flushed and the next send is scheduled; after a
 * failure a shorter retry is scheduled. All registry reads and writes go through the same lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS
{
    /// <summary>
    /// Represents object that is responsible for gathering and sending statistics to SoldeVik
    /// Server
    /// </summary>
    [Guid("A1358444-5358-4fe9-A08B-6BCE38EEE330")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class StatisticsSender : IStatisticsSender
    {
        /// <summary>
        /// Indicates whether statistics should be sent at this time
        /// </summary>
        /// <returns><c>true</c> if statistics should be sent, <c>false</c> otherwise</returns>
        public bool ShouldSend()
        {
            // Starts as the licence-based verdict; it can still be overridden by the opt-in
            // setting and the registry schedule below.
            bool result;

            try
            {
                // Trial, demo, or no paid tools allowed means statistics are sent without asking
                // for opt-in.
                License license = License.TimeLimitedLicense;
                result = license.Trial || license.Demo || !license.PaidToolsAllowed;
            }
            catch
            {
                // If the licence cannot be read, the code behaves as for a trial licence, so only
                // the schedule decides.
                result = true;
            }

            BehaviorConfig behavior = Configs.Instance.Behavior;
            // A full paid licence sends only when the user has joined the quality improvement
            // program.
            if (!result && !behavior.Statistics.ParticipateInQualityImprovementProgram)
            {
                return false;
            }

            lock (_regLock)
            {
                try
                {
                    // CreateSubKey opens the key or creates it, so a first run gets a key to
                    // schedule into.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ConfigurationManager.SoldeVikStatisticsInfo,
                        RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (key == null)
                        {
                            // Without a key no schedule can be read, so a 30-day schedule is
                            // attempted and nothing is sent now.
                            UpdateAfterCancel(30, true);
                            return false;
                        }

                        Object nextSendTimeObj = key.GetValue(NextSendTime);
                        Object lastSendTimeObj = key.GetValue(LastSentTime);

                        // On a first run both values are missing: the last-sent time is set to now
                        // and the next send to now plus 30 days, so the first report goes out
                        // about a month later.
                        if ((nextSendTimeObj == null || lastSendTimeObj == null))
                        {
                            UpdateAfterCancel(30, lastSendTimeObj == null);
                            // Re-read so the comparison below uses the value just written.
                            nextSendTimeObj = key.GetValue(NextSendTime);
                        }

                        // If parsing fails, nextSendTimeUnit stays 0, which converts to the 1970
                        // start, so the send counts as due.
                        Int32.TryParse(Convert.ToString(nextSendTimeObj, NumberFormatInfo.InvariantInfo),
                            NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int nextSendTimeUnit);

                        DateTime nextSendTime = ConvertFromUnix(nextSendTimeUnit);

                        return (DateTime.Now >= nextSendTime);
                    }
                }
                catch (Exception ex)
                {
                    // Registry failures are logged and the method falls through to return false,
                    // so an unreadable schedule never triggers a send.
                    Logger.Error(ex, @"Statistics problem");
                }
            }

            return false;
        }

        /// <summary>
        /// Gets XML containing information usage of some tools
        /// </summary>
        /// <returns>The String that represents XML</returns>
        public string GetXml()
        {
            // Stays empty if an exception is swallowed below, and becomes null when there is
            // nothing to report; Invoke treats both as "nothing to send".
            var resultXml = string.Empty;

            try
            {
                var service = new CommandStatisticsStore();
                var layerService = new LayerStatisticsStore();
                string[] toolsUsageData = service.GetKeys();

                int pastUnix, nextUnix;
                // The report period runs from the last send to the scheduled send; a missing key
                // leaves both at 0, the 1970 start.
                GetTimeRange(out pastUnix, out nextUnix);
                DateTime past = ConvertFromUnix(pastUnix);
                DateTime next = ConvertFromUnix(nextUnix);

                // Dates are OLE Automation dates cut to whole days, e.g. noon on 1 January 1970
                // (25569.5) becomes 25569.
                var element = new XElement("Tools",
                    new XAttribute("StartDate", (long)past.ToOADate()),
                    new XAttribute("EndDate", (long)next.ToOADate()));

                // count of a monthly usage
                for (int j = 0; j < toolsUsageData.Length; j++)
                {
                    string toolName = toolsUsageData[j];
                    int countMonthly = service.Compare(toolName, "MonthlyUsage");
                    // Tools with no monthly use are left out of the report.
                    if (countMonthly <= 0) continue;

                    var elem = new XElement("Tool", new XAttribute("name", toolName),
                        new XAttribute("count", countMonthly));
                    element.Add(elem);
                }

                // selections
                toolsUsageData = layerService.GetKeys();

                for (int j = 0; j < toolsUsageData.Length; j++)
                {
                    string toolName = toolsUsageData[j];
                    // Each layer key can produce two entries, "SelectBy" plus the key for the
                    // monthly count and "SelectByTotal" plus the key for the total, each only when
                    // above zero.
                    int monthly = layerService.Compare(toolName, "SelectionMonthly");
                    int total = layerService.Compare(toolName, "SelectionTotal");

                    if (monthly > 0)
                    {
                        element.Add(new XElement("Tool",
                            new XAttribute("name", ("SelectBy" + toolName)),
                            new XAttribute("count", monthly)));
                    }
                    if (total > 0)
                    {
                        element.Add(new XElement("Tool",
                            new XAttribute("name", ("SelectByTotal" + toolName)),
                            new XAttribute("count", total)));
                    }
                }

                // With no tool entries the report would be empty, so no document is built.
                if (element.HasElements)
                {
                    License license = License.TimeLimitedLicense;
                    // The user element carries licence details and the assembly version as
                    // "Major.Minor+", e.g. "3.2+", with the build number in its own attribute.
                    var doc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement("SoldeVikStatistics",
                        new XAttribute("version", 2),
                            new XElement("User", new XAttribute("name", license.Owner),
                                                            new XAttribute("licenseName", license.Product),
                                                            new XAttribute("company", license.Company),
                                                            new XAttribute("hostid", license.HostId),
                                                            new XAttribute("version", Assembly.GetExecutingAssembly().GetName().Version.ToString(2) + "+"),
                                                            new XAttribute("build", Assembly.GetExecutingAssembly().GetName().Version.Build))));
                    var statistics = doc.Element("SoldeVikStatistics");
                    if (statistics != null)
                    {
                        statistics.Add(element);
                    }
                    // A plain StringWriter would make the declaration say utf-16; this writer
                    // makes it say utf-8.
                    using (var sw = new Utf8StringWriter())
                    {
                        doc.Save(sw);
                        resultXml = sw.ToString();
                    }
                }
                else
                {
                    resultXml = null;
                }
            }
            catch
            {
                // Ignore
            }

            return resultXml;
        }

        /// <summary>
        /// Resets collected monthly statistics
        /// </summary>
        public void ResetMonthlyStatistics()
        {
            // Called only after a successful send, so counts are not lost when the upload fails.
            var service = new CommandStatisticsStore();
            var layerService = new LayerStatisticsStore();
            service.Flush();
            layerService.Flush();
        }

        /// <summary>
        /// Sends information about tools usage (XML) on the server
        /// </summary>
        /// <param name="xml">The XML with statistics information</param>
        /// <exception cref="ArgumentNullException">if the parameter <c>xml</c> is not specified</exception>
        /// <exception cref="System.Net.WebException">if there were some problem using a network</exception>
        public void Send(string xml)
        {
            // Null is rejected before anything is encoded or sent; Invoke never passes null or an
            // empty string.
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            try
            {
                // The XML is encoded as UTF-16 bytes, which the encoder turns into the payload for
                // the service.
                var statisticsEncoder = new StatisticsEncoder(Encoding.Unicode.GetBytes(xml));
                var data = statisticsEncoder.Encode();
                using (var server = new BriteTra.SendStatisticsService.SoldeVikStatistics())
                {
                    server.SaveStatistics(data);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Sending statistics finished with error");
                // The exception is logged and rethrown, so Invoke can choose between the success
                // and error schedules.
                throw;
            }

            Logger.Info("Sending statistics successfully finished");
        }
        /// <summary>
        /// Processes the sending statistics in a background mode
        /// </summary>
        public void Invoke()
        {
            // Schedule and licence are checked before any XML is built.
            bool shouldSend = ShouldSend();
            if (shouldSend)
            {
                string xml = GetXml();

                if (string.IsNullOrEmpty(xml))
                {
                    return;
                }

                BehaviorConfig behavior = Configs.Instance.Behavior;
                bool showConfirmation = behavior.Statistics.ShowStatisticsConfirmationDialog;

                if (showConfirmation)
                {
                    // The view model starts in foreground mode; when it reports background mode,
                    // the confirmation setting is turned off and saved.
                    var windowModel = new SendStatisticsViewModel(xml) { SendStatisticsInBackgroundMode = false };

                    var window = new SendStatisticsWindow { DataContext = windowModel };

                    if (windowModel.SendStatisticsInBackgroundMode)
                    {
                        behavior.Statistics.ShowStatisticsConfirmationDialog = false;
                        behavior.ApplyChanges();
                    }
                }

                try
                {
                    // Order matters: the monthly counters are cleared only after the upload
                    // succeeds, and the schedule then moves 30 days ahead with a new last-sent
                    // time, so the next report period starts here.
                    Send(xml);

                    ResetMonthlyStatistics();

                    UpdateAfterSending();
                }
                catch (Exception)
                {
                    // The error box appears only when confirmation is enabled; otherwise the
                    // failure stays silent apart from the log.
                    if (showConfirmation)
                    {
                        System.Windows.Forms.MessageBox.Show(
                            Win32Window.From(ArcGisUtils.Application), Resource.SendStatistics_Error,
                            Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // After a failure the next try comes in 7 days, and the last-sent time is
                    // kept, so the next report covers the same period.
                    UpdateAfterError();
                }
            }
        }

        /// <summary>
        /// Updates periods in the Registry after sending information succesfully
        /// </summary>
        public void UpdateAfterSending()
        {
            // Also records the last-sent time, which starts the next report period.
            UpdateAfterCancel(30, true);
        }

        /// <summary>
        /// Updates periods in the Registry after cancel of sending information
        /// </summary>
        public void UpdateAfterCancel()
        {
            // The next send moves 30 days ahead, but the last-sent time is kept, so the unsent
            // period carries over.
            UpdateAfterCancel(30, false);
        }

        /// <summary>
        /// Updates periods in the Registry after some errors have been occured
        /// </summary>
        public void UpdateAfterError()
        {
            UpdateAfterCancel(7, false);
        }

        #region Private data

        /// <summary>
        /// Updates periods and time when last statistics was been sent in the Registry
        /// </summary>
        /// <param name="period">Period in days for a next sending</param>
        private void UpdateAfterCancel(int period, bool updateLastSendTime = false)
        {
            // Does nothing if the key cannot be opened or created.
            lock (_regLock)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ConfigurationManager.SoldeVikStatisticsInfo, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                    {
                        DateTime now = DateTime.Now;
                        if (updateLastSendTime)
                        {
                            // Written as DWORD in 10-minute units since the 1970 start, matching
                            // what ShouldSend and GetTimeRange read back.
                            key.SetValue(LastSentTime, ConvertToUnix(now), RegistryValueKind.DWord);
                        }
                        key.SetValue(NextSendTime,
                            ConvertToUnix(now.AddDays(period)),
                            RegistryValueKind.DWord);
                    }
                }
            }
        }

        /// <summary>
        /// Converts DateTime into Unix time format
        /// </summary>
        /// <param name="date">Date and time to convert</param>
        /// <returns>Unix time format</returns>
        private int ConvertToUnix(DateTime date)
        {
            // Whole seconds since the 1970 local start, divided by 600 and cut off, e.g. 01:05 on
            // 1 January 1970 is 3900 s, which becomes 6.
            return (int)(date - TimeRangeStart).TotalSeconds / UnixGranularity;
        }

        /// <summary>
        /// Converts to Unix time format into DateTime
        /// </summary>
        /// <param name="value">Integer value that represents time in the Unix time format</param>
        /// <returns>DateTime object</returns>
        private DateTime ConvertFromUnix(int value)
        {
            // Reverses ConvertToUnix only to the 10-minute step, e.g. 6 becomes 3600 s, 01:00; the
            // cut-off part is lost.
            return TimeRangeStart.AddSeconds(value * UnixGranularity);
        }

        /// <summary>
        /// Returns period (time range) in the Unix time format when statistics was been sent last time
        /// and the time of the next sending.
        /// </summary>
        /// <exception cref="System.IO.IOException">If the registry subkey has been deleted</exception>
        private void GetTimeRange(out int startTime, out int endTime)
        {
            // Both start at 0 so a missing key or missing value gives the 1970 start rather than
            // an error.
            startTime = endTime = 0;
            lock (_regLock)
            {
                // Opens the key read-only and does not create it, unlike the scheduling methods.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.SoldeVikStatisticsInfo))
                {
                    if (key != null)
                    {
                        startTime = Convert.ToInt32(key.GetValue(LastSentTime));
                        endTime = Convert.ToInt32(key.GetValue(NextSendTime));
                    }
                }
            }
        }

        /// <summary>
        /// Per-instance lock shared by every registry read and write in this class, so the pair of
        /// values is updated and read together.
        /// </summary>
        private readonly object _regLock = new object();
        /// <summary>
        /// Registry value names for the two schedule times.
        /// </summary>
        private const string LastSentTime = "LastSentTime";
        private const string NextSendTime = "NextSendTime";

        private const string RootElementName = "SoldeVikStatistics";
        private const string UserElementName = "User";
        private const string StatisticElementName = "Statistic";
        private const string ToolElementName = "Tool";
        private const string NameAttributeName = "name";
        private const string LicenseNameAttributeName = "licenseName";
        private const string CompanyAttributeName = "company";
        private const string HostIdAttributeName = "hostid";
        private const string VersionAttributeName = "version";
        private const string BuildAttributeName = "build";
        private const string StartDateAttributeName = "startDate";
        private const string EndDateAttributeName = "endDate";
        private const string NameAttribute = "name";
        private const string CountAttribute = "count";
        private const string ToolNameAttribute = "name";

        /// <summary>
        /// Creates some specific time range in DateTime format, since it's the beginning of the
        /// string representation of Unix time format.
        /// </summary>
        private static DateTime TimeRangeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
        /// <summary>
        /// Increasing Unix time format with that number, so we can represent collected information
        /// to the server.
        /// </summary>
        private const int UnixGranularity = 10 * 60;

        /// <summary>
        /// String writer that reports UTF-8 encoding
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            /// <summary>
            /// Parameterless form writes into the writer's own builder; GetXml uses this one.
            /// </summary>
            public Utf8StringWriter()
            {
            }

            public Utf8StringWriter(StringBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// XDocument.Save takes the declaration's encoding from this property.
            /// </summary>
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        #endregion
    }
}
