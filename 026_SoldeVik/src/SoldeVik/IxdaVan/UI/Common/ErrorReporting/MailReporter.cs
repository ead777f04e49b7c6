/*
 * Turns a report into an e-mail and sends it, choosing the delivery route by whether the current
 * Windows user is an administrator.
 */
namespace SoldeVik.IxdaVan.UI.Common.ErrorReporting
{
    using System.Security.Principal;
    using SoldeVik.IxdaVan.UI.Common.Mailing;

    public class MailReporter
    {
        /// <summary>
        /// Sends a report by e-mail.
        /// </summary>
        public void SendReport(Report report)
        {
            // A null report sends nothing.
            if (report == null)
            {
                return;
            }

            var recipient = "support@esri.com";
            var subject = report.Title;
            // The body joins each part's formatted text with newlines.
            var body = report.ToString(new DefaultReportFormatter());

            // Administrators go straight to mailto, while other users try MAPI first and fall back
            // to mailto when it returns false.
            if (IsAdministrator())
            {
                EmailUtils.SendEmailUsingMailTo(recipient, subject, body);
            }
            else if (!EmailUtils.SendEmailUsingMapi(recipient, subject, body))
            {
                EmailUtils.SendEmailUsingMailTo(recipient, subject, body);
            }
        }

        private static bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
