/*
 * Builds an error report for a failed component run and mails it; if building or sending throws,
 * it logs the failure and shows the exception message in a dialog on the given host.
 */
using System;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting;
namespace IxdaVan
{
    internal static class ErrorReportDialog
    {
        public static async Task SendErrorReportAsync(this object host, XtComponentEventArgs args)
        {
            // Stays null when the report is built and sent, so the dialog below appears only after
            // an exception with a non-blank message.
            string message = null;
            try
            {
                Report report = await new ToolErrorReportGenerator(args).GenerateReport();

                var reporter = new MailReporter();
                reporter.SendReport(report);

            }
            catch (Exception ex)
            {
                // The null-conditionals let a missing args or component log a null ID instead of
                // throwing inside the catch.
                Logger.Error(ex, "Error while showing report form for failed tool execution (ToolID:{0})", args?.Component?.Name);

                message = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                await DialogCoordinator.Instance.ShowMessageAsync(host, Resources.XtWizard_GeneralError_Title,
                                                              string.Format(Resources.XtWizard_Error_FailToMakeReport, message));
            }
            
        }

    }

}
