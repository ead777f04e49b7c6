/*
 * Builds a problem report from an XtComponentEventArgs and e-mails it to the support address,
 * using either a mailto link or Simple MAPI. Send checks whether the process runs as an
 * administrator. If it does, Send opens a mailto URI whose body is the short resource text.
 * Otherwise it assembles a fuller report from the event, its message and three ReportInfo setting
 * dictionaries, and hands that report to MapiMailClient. A positive return code from MAPISendMail
 * makes Send repeat the same event through the mailto path. The nested MapiMailClient keeps
 * recipients and attachments in lists, marshals them into unmanaged arrays for one call and frees
 * them after that call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Security.Principal;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.UI.ViewModel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.Common
{
    /// <summary>
    /// Sends problem reports to IxdaVan support.
    /// </summary>
    public static class XtReport
    {
        private const string IndentedFormat = "\t{0}: {1}";
        private const string DoubleIndentedFormat = "\t\t{0}: {1}";
        private const string KeyValueFormat = "{0}: {1}";
        private const string GeoprocessingSettingsHeader = "Geoprocessing settings:";
        private const string ArcGisExtensionsHeader = "ArcGIS extensions:";
        private const string ErrorMessageHeader = "Error message";

        /// <summary>
        /// Underline placed below section headings by WriteSectionHeader: twelve dashes.
        /// </summary>
        private static readonly string Separator = new string('-', 12);

        /// <summary>
        /// Two line breaks, which leave a blank line between paragraphs: separates the sections of
        /// the internal report and the resource paragraphs of the non-HTML text.
        /// </summary>
        private static readonly string newLine = Environment.NewLine + Environment.NewLine;

        /// <summary>
        /// Asks the current Windows identity whether it holds the built-in Administrators role; the
        /// answer alone picks the transport in Send.
        /// </summary>
        private static bool IsRunningAsAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Administrators go straight to the mailto path; everyone else goes to MAPI first, with
        /// mailto as the fallback.
        /// </summary>
        public static void Send(XtComponentEventArgs e)
        {
            Send(e, IsRunningAsAdministrator());
        }

        /// <summary>
        /// A true useMailto never recurses, so the fallback below runs at most once per call.
        /// </summary>
        private static void Send(XtComponentEventArgs e, bool useMailto)
        {
            if (useMailto)
            {
                Logger.Info("Sending the report through the default mail client");

                ReportParameters reportParameters = CreateGeneralReport(e);
                if (reportParameters != null)
                {
                    // Only the body is URI-escaped; the address and subject are placed in the URI
                    // as they are. The body here is the short general text, not the detailed
                    // internal report.
                    Process.Start(String.Format(CultureInfo.InvariantCulture, "mailto:{0}?subject={1}&body={2}", SoldeVik.IxdaVan.UI.Properties.Resources.IxdaVan_SupportEmail, reportParameters.Subject, Uri.EscapeUriString(reportParameters.Body)));
                }
            }
            else
            {
                // The internal report carries parameter values and system and geoprocessing
                // settings that the mailto body leaves out.
                ReportParameters reportParameters = CreateInternalReport(e);

                if (reportParameters != null)
                {
                    // A fresh client per send, so no recipients from an earlier send can remain;
                    // Cleanup also empties the lists after each call.
                    var mailClient = new MapiMailClient();
                    mailClient.SetToAddress(SoldeVik.IxdaVan.UI.Properties.Resources.IxdaVan_SupportEmail);

                    // MAPISendMail returns 0 on success. Any positive code, including the one for
                    // a user who cancels the compose dialog, resends the report through mailto. A
                    // zero or negative result ends the send.
                    if (mailClient.SendMail(reportParameters.Subject, reportParameters.Body, false) > 0)
                    {
                        Send(e, true);
                    }
                }
            }
        }

        private static ReportParameters CreateGeneralReport(XtComponentEventArgs e)
        {
            return new ReportParameters
            {
                Subject = CreateReportSubject(e),
                Body = CreateReportV1Text(bHTML: true),
            };
        }

        /// <summary>
        /// The array order fixes the section order in the body: resource text, event details,
        /// message, system info, geoprocessing settings, extensions.
        /// </summary>
        private static ReportParameters CreateInternalReport(XtComponentEventArgs e)
        {
            var parts = new[]
                            {
                                // Get the default report
                                CreateReportV1Text(),

                                // Add the details from the event arguments
                                CreateReportFromArguments(e),

                                // Add a user supplied message
                                CreateReportFromErrorMessageFromException((e == null) ? null : e.Message),

                                // Add system information
                                CreateReportOfSystemInformation(),

                                // Add environment variables
                                CreateReportOfCurrentEnvironmentVariables(),
            
                                // and extensions...
                                CreateReportOfAvailableResources(),
                            };

            // Null or empty sections are dropped, each remaining one is trimmed, and they are
            // joined with a blank line. For a null e, the argument and message sections are both
            // null, so only the four other sections appear.
            return new ReportParameters
            {
                Subject = CreateReportSubject(e),
                Body =
                    String.Join(newLine,
                                parts.Where(p => !String.IsNullOrEmpty(p)).Select(p => p.Trim())).Trim()
            };
        }

        /// <summary>
        /// For a component whose DisplayName is "Buffer", the subject becomes the resource subject
        /// followed by " - Buffer"; a null event or component leaves the bare resource subject.
        /// </summary>
        private static string CreateReportSubject(XtComponentEventArgs e)
        {
            string subject = Resources.Report_Subject;

            if (e != null && e.Component != null)
                subject += " - " + e.Component.DisplayName;

            return subject;
        }

        /// <summary>
        /// bHTML selects single line breaks, used for the mailto body; otherwise paragraphs are
        /// separated by a blank line.
        /// </summary>
        private static string CreateReportV1Text(bool bHTML = false)
        {
            return String.Join(bHTML ? Environment.NewLine : newLine,
                               Resources.Report_Header,
                               Resources.Report_ForUser,
                               Resources.Report_Text);
        }

        /// <summary>
        /// Returns null only for a null event. Otherwise it returns whatever text was built,
        /// possibly empty if an exception stopped it early.
        /// </summary>
        private static string CreateReportFromArguments(XtComponentEventArgs e)
        {
            if (e == null)
                return null;

            var reportParts = new StringBuilder();

            try
            {
                // Component is read without a null check. A null component throws here, the outer
                // catch logs it, and the method returns an empty string.
                reportParts.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", "Failed Component", e.Component.DisplayName));
                if (e.CustomParameters != null)
                {
                    // Each custom parameter becomes one "key: value" line.
                    var reportDictionaryText = String.Join(Environment.NewLine,
                                                           e.CustomParameters.Select(
                                                               kv => String.Format(CultureInfo.InvariantCulture, "{0}: {1}", kv.Key, kv.Value)));
                    reportParts.AppendLine(reportDictionaryText);
                }

                // Only tool-parameter events add per-parameter lines; other event types stop after
                // the custom parameters.
                var args = e as XtToolParametersEventArgs;
                if (args != null)
                {
                    var values = new List<string>();

                    foreach (var p in args.Parameters)
                    {
                        try
                        {
                            string parameterValue = p.ValueAsText;

                            var fieldParameter = p as XtStringValueParameter;
                            // Blank values are skipped. A string-value parameter is listed only
                            // when AddField is true, and every other parameter type passes that
                            // second test.
                            if (!String.IsNullOrWhiteSpace(parameterValue) && (fieldParameter == null || fieldParameter.AddField))
                            {
                                var fieldsContainer = p as XtFieldsParameter;
                                if (fieldsContainer != null)
                                {
                                    // A fields parameter lists its fields instead of its text
                                    // value, as "DisplayName: A of type T1, B of type T2".
                                    var fields = fieldsContainer.Fields.Select(f => String.Format("{0} of type {1}", f.Name, f.Type));
                                    values.Add(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", p.DisplayName, String.Join(", ", fields)));
                                }
                                else
                                    values.Add(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", p.DisplayName, parameterValue));
                            }

                            // find out the source workspace
                            var withSource = p as IXtDataSourceParameter;
                            // This check runs whether or not the value above was listed, so a
                            // parameter with a blank value can still contribute dataset details.
                            if (withSource != null)
                            {
                                var datasetInfo = withSource.DatasetInfo.Select(x => String.Format("{0}: {1}", x.Key, x.Value))
                                                                   .ToArray();
                                // Dataset details are added only when there are at least two
                                // entries; a single entry is dropped.
                                if (datasetInfo.Length > 1)
                                    values.Add(String.Join(Environment.NewLine, datasetInfo));
                            }

                        }
                        catch
                        {
                            // don't stop reporting if there is a problem with one particular parameter
                        }
                    }

                    // One line per collected value; an empty list still appends an empty line,
                    // which the trimming in CreateInternalReport later strips.
                    string reportDictionaryText = String.Join(Environment.NewLine, values);

                    reportParts.AppendLine(reportDictionaryText);
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-parameter catch ends the section, and the text
                // gathered so far is still returned.
                Logger.Error(ex, "Unhandled exception while compiling error report");
            }

            return reportParts.ToString();
        }

        /// <summary>
        /// Returns null for a missing message so that CreateInternalReport drops the section.
        /// </summary>
        private static string CreateReportFromErrorMessageFromException(string exceptionMessage)
        {
            if (String.IsNullOrEmpty(exceptionMessage))
                return null;

            return String.Join(Environment.NewLine,
                               WriteSectionHeader("Error message"),
                               exceptionMessage);
        }

        private static string CreateReportOfSystemInformation()
        {
            // The "EnvironmentVariables" entry holds the section title, not a variable. Without
            // that entry the whole section is omitted, even when other settings exist.
            IReadOnlyDictionary<string, string> details = global::IxdaVan.ReportInfo.General.GetSettings();

            if (details == null || !details.Any())
                return null;

            string descSystem;
            if (!details.TryGetValue("EnvironmentVariables", out descSystem))
                return null;

            // Title and underline come first, then every other pair as "key: value" in the
            // dictionary's enumeration order.
            return String.Join(Environment.NewLine,
                               new[] { WriteSectionHeader(descSystem) }.Concat(
                                   details.Where(i => i.Key != "EnvironmentVariables")
                                          .Select(i => String.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Key, i.Value))));
        }

        private static string CreateReportOfCurrentEnvironmentVariables()
        {
            // The geoprocessing dictionary uses the same title key, plus a "LicenseDescription"
            // entry handled separately at the end.
            IReadOnlyDictionary<string, string> details = global::IxdaVan.ReportInfo.Geoprocessing.GetSettings();

            if (details == null || !details.Any())
                return null;

            string descGp;
            if (!details.TryGetValue("EnvironmentVariables", out descGp))
                return null;

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(WriteSectionHeader(descGp));

            // These keys are taken out of the general list and printed together under their own
            // heading after it.
            string[] notableVarSettings = {
                                        "scratchWorkspace",
                                        "XYTolerance",
                                        "ZTolerance",
                                     };

            // Leaves out the title key, the license entry and the notable keys, each of which is
            // written elsewhere or not at all.
            foreach (KeyValuePair<string, string> entry in details.Where(i => !notableVarSettings.Contains(i.Key) && i.Key != "EnvironmentVariables" && i.Key != "LicenseDescription"))
            {
                stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", entry.Key, entry.Value));
            }

            // Deferred query, enumerated twice (Any and foreach); the output order follows the
            // dictionary, not this array.
            IEnumerable<KeyValuePair<string, string>> notableSettings = from i in details
                                                                        where notableVarSettings.Contains(i.Key)
                                                                        select i;
            if (notableSettings.Any())
            {
                stringBuilder.AppendLine("Notable v.settings:");
                foreach (KeyValuePair<string, string> entry in notableSettings)
                {
                    stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}: {1}", entry.Key, entry.Value));
                }
            }

            string descLic;
            // A missing or empty license entry ends the section after the settings.
            if (!details.TryGetValue("LicenseDescription", out descLic) || String.IsNullOrEmpty(descLic))
                return stringBuilder.ToString();

            stringBuilder.AppendLine("License:");
            // Splits only on Environment.NewLine and drops empty pieces, then indents each
            // remaining line with a tab under "License:".
            foreach (string line in descLic.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                stringBuilder.Append("\t");
                stringBuilder.AppendLine(line);
            }

            return stringBuilder.ToString();
        }

        private static string CreateReportOfAvailableResources()
        {
            // Here the title key is "Resources"; the rest of the entries are listed below it as
            // "key: value".
            IReadOnlyDictionary<string, string> resources = global::IxdaVan.ReportInfo.Extensions.GetSettings();

            if (resources == null || !resources.Any())
                return null;

            string descRes;
            if (!resources.TryGetValue("Resources", out descRes))
                return null;

            return String.Join(Environment.NewLine,
                               new[] { WriteSectionHeader(descRes) }.Concat(
                                   resources.Where(kv => kv.Key != "Resources")
                                            .Select(i => String.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Key, i.Value))));
        }

        /// <summary>
        /// For "System" this returns "System", a line break and twelve dashes. An empty or null
        /// heading gives an empty string with no underline; the leading line break that callers
        /// then add is removed by the per-section Trim.
        /// </summary>
        private static string WriteSectionHeader(string heading)
        {
            if (String.IsNullOrEmpty(heading))
                return String.Empty;

            return String.Join(Environment.NewLine, heading, Separator);
        }

        /// <summary>
        /// Sends mail through the Simple MAPI interface of the installed mail client.
        /// </summary>
        private class MapiMailClient
        {
            /// <summary>
            /// Simple MAPI flag bits OR-ed into the flags argument; MapiDialogModeless already
            /// contains the MapiDialog bit (0x8 | 0x4 = 0xC).
            /// </summary>
            private const int MapiLogonUI = 0x1;
            private const int MapiDialog = 0x8;
            private const int MapiDialogModeless = 0xC;
            /// <summary>
            /// When more attachments than this are queued, GetAttachments passes none at all.
            /// </summary>
            private const int MaxAttachments = 20;

            /// <summary>
            /// Holds the code of the latest MAPISendMail call only until Cleanup, at the end of
            /// that same send, resets it to 0.
            /// </summary>
            private int lastError;

            /// <summary>
            /// Recipients build up across the Set*Address calls and are cleared by Cleanup after
            /// each send.
            /// </summary>
            private List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();

            private List<string> attachments = new List<string>(MaxAttachments);

            /// <summary>
            /// Called with a zero session and a zero window handle. MapiMessage is a class, so it
            /// is marshaled as a pointer to the sequential structure.
            /// </summary>
            [DllImport("MAPI32.DLL", EntryPoint = "MAPISendMail")]
            private static extern int MAPISendMail([In] IntPtr session, [In] IntPtr hwnd, [In] MapiMessage message, [In] int flags, int reserved);

            /// <summary>
            /// Duplicates are not checked; the same address added twice gives two recipient
            /// entries.
            /// </summary>
            public void SetToAddress(string email)
            {
                if (email == null)
                    throw new ArgumentNullException("email");
                if (email.Length == 0)
                    throw new ArgumentException("The e-mail address must not be empty.", "email");

                // The address is stored in the recipient's Name field; Address stays null.
                AddRecipient(email, HowTo.MapiTo);
            }

            public void SetCcAddress(string email)
            {
                if (email == null)
                    throw new ArgumentNullException("email");
                if (email.Length == 0)
                    throw new ArgumentException("The e-mail address must not be empty.", "email");

                AddRecipient(email, HowTo.MapiCc);
            }

            public void SetBccAddress(string email)
            {
                if (email == null)
                    throw new ArgumentNullException("email");
                if (email.Length == 0)
                    throw new ArgumentException("The e-mail address must not be empty.", "email");

                AddRecipient(email, HowTo.MapiBcc);
            }

            /// <summary>
            /// Only the path string is checked; the file's existence is not tested here.
            /// </summary>
            public void AddAttachment(string fileName)
            {
                if (fileName == null)
                    throw new ArgumentNullException("fileName");
                if (fileName.Length == 0)
                    throw new ArgumentException("The attachment file name must not be empty.", "fileName");

                attachments.Add(fileName);
            }

            /// <summary>
            /// Always asks for the compose dialog, modal or modeless, together with the logon UI
            /// flag; Send uses the modeless form.
            /// </summary>
            public int SendMail(string subject, string body, bool modal = true)
            {
                return SendMail(subject, body, MapiLogonUI | (modal ? MapiDialog : MapiDialogModeless));
            }

            /// <summary>
            /// Requests a dialog only when no recipients are set; with recipients, the mail is
            /// handed over without a compose window.
            /// </summary>
            public int SendMailDirect(string subject, string body, bool modal = true)
            {
                int flags = MapiLogonUI;
                if (recipients.Count <= 0)
                    flags |= modal ? MapiDialog : MapiDialogModeless;

                return SendMail(subject, body, flags);
            }

            /// <summary>
            /// Builds the unmanaged arrays, makes one MAPI call, then frees everything. Each send
            /// consumes the queued recipients and attachments.
            /// </summary>
            private int SendMail(string subject, string body, int flags)
            {
                int recipCount;
                IntPtr recips = GetRecipients(out recipCount);

                int fileCount;
                IntPtr files = GetAttachments(out fileCount);

                var message = new MapiMessage
                {
                    Subject = subject,
                    NoteText = body,
                    Recips = recips,
                    RecipCount = recipCount,
                    Files = files,
                    FileCount = fileCount
                };

                lastError = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, flags, 0);
                // The code is copied because Cleanup sets lastError back to 0 before the method
                // returns.
                int result = lastError;

                // Releases the unmanaged memory and empties both lists. A reused client must set
                // its recipients again before the next send.
                Cleanup(ref message);

                return result;
            }

            private void AddRecipient(string email, HowTo howTo)
            {
                // RecipClass carries the numeric HowTo value.
                var recipient = new MapiRecipDesc { RecipClass = (int)howTo, Name = email };
                recipients.Add(recipient);
            }

            private IntPtr GetRecipients(out int recipCount)
            {
                recipCount = 0;
                if (recipients.Count == 0)
                    return IntPtr.Zero;

                // Recipients are laid out back to back in one block, with each element being one
                // marshaled MapiRecipDesc.
                int size = Marshal.SizeOf(typeof(MapiRecipDesc));
                IntPtr recipientsPtr = Marshal.AllocHGlobal(recipients.Count * size);

                IntPtr cursor = recipientsPtr;
                foreach (MapiRecipDesc recipient in recipients)
                {
                    // fDeleteOld is false because the block is freshly allocated. The strings
                    // become unmanaged copies that Cleanup releases with DestroyStructure.
                    Marshal.StructureToPtr(recipient, cursor, false);
                    cursor += size;
                }

                recipCount = recipients.Count;
                return recipientsPtr;
            }

            private IntPtr GetAttachments(out int fileCount)
            {
                fileCount = 0;
                if (attachments.Count <= 0)
                    return IntPtr.Zero;
                // For example, 21 queued files give a zero pointer and a count of 0, so the mail
                // goes out without attachments.
                if (attachments.Count > MaxAttachments)
                    return IntPtr.Zero;

                int size = Marshal.SizeOf(typeof(MapiFileDesc));
                IntPtr attachmentsPtr = Marshal.AllocHGlobal(attachments.Count * size);

                // One instance is reused for every file, because StructureToPtr copies its current
                // field values each time. Position is -1 for every file.
                var fileDesc = new MapiFileDesc { Position = -1 };
                IntPtr cursor = attachmentsPtr;
                foreach (string attachment in attachments)
                {
                    // Name is only the file-name part: "C:\logs\run.txt" gives "run.txt", while
                    // PathName keeps the full path.
                    fileDesc.Name = Path.GetFileName(attachment);
                    fileDesc.PathName = attachment;
                    Marshal.StructureToPtr(fileDesc, cursor, false);
                    cursor += size;
                }

                fileCount = attachments.Count;
                return attachmentsPtr;
            }

            private void Cleanup(ref MapiMessage message)
            {
                int size;
                IntPtr cursor;

                // Uses the counts stored in the message. Each element's strings are destroyed
                // before the block itself is freed, and the order cannot be swapped.
                if (message.Recips != IntPtr.Zero)
                {
                    size = Marshal.SizeOf(typeof(MapiRecipDesc));
                    cursor = message.Recips;
                    for (int i = 0; i < message.RecipCount; i++)
                    {
                        Marshal.DestroyStructure(cursor, typeof(MapiRecipDesc));
                        cursor += size;
                    }
                    Marshal.FreeHGlobal(message.Recips);
                }

                if (message.Files != IntPtr.Zero)
                {
                    size = Marshal.SizeOf(typeof(MapiFileDesc));
                    cursor = message.Files;
                    for (int i = 0; i < message.FileCount; i++)
                    {
                        Marshal.DestroyStructure(cursor, typeof(MapiFileDesc));
                        cursor += size;
                    }
                    Marshal.FreeHGlobal(message.Files);
                }

                recipients.Clear();
                attachments.Clear();
                lastError = 0;
            }

            /// <summary>
            /// Field order and types must match the Simple MAPI structure exactly, since marshaling
            /// goes by position; reordering or inserting a field breaks the call.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class MapiMessage
            {
                public int Reserved;
                public string Subject;
                public string NoteText;
                public string MessageType;
                public string DateReceived;
                public string ConversationID;
                public int Flags;
                public IntPtr Originator;
                public int RecipCount;
                public IntPtr Recips;
                public int FileCount;
                public IntPtr Files;
            }

            [StructLayout(LayoutKind.Sequential)]
            public class MapiFileDesc
            {
                public int Reserved;
                public int Flags;
                public int Position;
                public string PathName;
                public string Name;
                public IntPtr Type;
            }

            [StructLayout(LayoutKind.Sequential)]
            public class MapiFileTagExt
            {
                public int Reserved;
                public int TagSize;
                public IntPtr Tag;
                public int EncodingSize;
                public IntPtr Encoding;
            }

            [StructLayout(LayoutKind.Sequential)]
            public class MapiRecipDesc
            {
                public int Reserved;
                public int RecipClass;
                public string Name;
                public string Address;
                public int EIDSize;
                public IntPtr EntryID;
            }

            /// <summary>
            /// Numeric recipient classes written into MapiRecipDesc.RecipClass.
            /// </summary>
            internal enum HowTo
            {
                MapiOrig = 0,
                MapiTo = 1,
                MapiCc = 2,
                MapiBcc = 3,
            }
        }

        /// <summary>
        /// Plain holder that passes subject and body from the report builders to the transport in
        /// Send.
        /// </summary>
        public sealed class ReportParameters
        {
            private string _subject, _body;

            public string Subject
            {
                get { return _subject; }
                set { _subject = value; }
            }

            public string Body
            {
                get { return _body; }
                set { _body = value; }
            }
        }
    }
}
