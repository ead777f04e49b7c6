/*
 * Reads a product label id from the Mxd configuration and hands it to IxdaVan.TrialTracker with
 * license data and the executing assembly's version, either to queue telemetry or to send a
 * caller-supplied statistics payload. Invoke sends only when the user has opted into the quality
 * improvement program; it starts an asynchronous check with no payload and does not wait on it.
 * SendStatistics and SendStatisticsAsync skip that setting, pass the statistics string with
 * ConfigKeys.KeyFour and a true final flag, and return TrialTracker's result. Exceptions raised
 * while these calls are made are caught and logged rather than passed to the caller. The class is
 * exposed to COM with no generated class interface, so COM clients reach it only through its
 * interfaces.
 */
using System;
using SoldeVik.Common.Extensions;
using System.Reflection;
using System.Runtime.InteropServices;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;

namespace BriteTra.Common
{

    /// <summary>
    /// Sends telemetry depending if users gave approval to use it
    /// </summary>
    [Guid("5568C9B9-A870-4236-88A0-7E422AB18437")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class TelemetrySender: ITelemetrySender, IxdaVan.IStatisticsSender2
    {
        /// <summary>
        /// Gets the mxd specific custom IxdaVan panel labelId
        /// </summary>
        public static string GetProductLabelId()
        {
            // Stays null if the lookup throws; each caller turns null or empty into string.Empty
            // before using it.
            string productLabelId = null;
            try
            {
                // The key name comes from the StringLookup.Decrypt entry 58560, the same key
                // Invoke reads with its own inline lookup.
                productLabelId = SoldeVik.Utils.AL.ConfigurationManager.GetStringConfigPropertyValue(SoldeVik.Utils.AL.ConfigurationType.Mxd, string.Empty, IxdaVan.StringLookup.Decrypt("", 58560), string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error getting the Label Id");
            }
            return productLabelId;
        }
        /// <summary>
        /// Queues telemetry if the statistics configuration setting is set
        /// </summary>
        public void Invoke()
        {
            try
            {
                // This is the consent check; when it is false the method sends nothing and returns
                // without logging.
                if (Configs.Instance.Behavior.Statistics.ParticipateInQualityImprovementProgram)
                {
                    string productLabelId = string.Empty;
                    // Unlike GetProductLabelId, a failure here is not logged; the label simply
                    // stays empty.
                    try
                    {
                        productLabelId = SoldeVik.Utils.AL.ConfigurationManager.GetStringConfigPropertyValue(SoldeVik.Utils.AL.ConfigurationType.Mxd, string.Empty, IxdaVan.StringLookup.Decrypt("", 58560), string.Empty);
                    }
                    catch
                    {
                        // Suppressed.
                    }

                    // Makes sure TrialTracker never receives a null label.
                    if (string.IsNullOrEmpty(productLabelId))
                    {
                        productLabelId = string.Empty;
                    }

                    // This is the version of the assembly holding this class, appended below to
                    // the StringLookup.Decrypt entry 57378 to form the tag passed to TrialTracker.
                    Version hostVersion = Assembly.GetExecutingAssembly().GetName().Version;

                    // The returned task is discarded, so errors raised inside the asynchronous
                    // work never reach the catch below; a null statistics argument and a false
                    // final flag set this call apart from the SendStatistics calls.
                    IxdaVan.TrialTracker.CheckLicenseAsync(productLabelId, License.TimeLimitedLicense.Lic, null, License.Version, 
                        IxdaVan.StringLookup.Decrypt("", 57378) + hostVersion.ToString(), IxdaVan.TrialTracker.ConfigKeys.KeyThree, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error sending telemetry");
            }

            return;
        }

        /// <summary>
        /// Sends statistics directly to the telemetry server
        /// </summary>
        public bool SendStatistics(string statistics)
        {
            try
            {
                string productLabelId = GetProductLabelId();
                Version hostVersion = Assembly.GetExecutingAssembly().GetName().Version;

                if (string.IsNullOrEmpty(productLabelId))
                {
                    productLabelId = string.Empty;
                }

                // The tag is built by formatting template 58156 with string 58550 and the assembly
                // version.
                return IxdaVan.TrialTracker.CheckLicense(productLabelId, License.TimeLimitedLicense.Lic, statistics, License.Version,
                        string.Format(IxdaVan.StringLookup.Decrypt("", 58156), IxdaVan.StringLookup.Decrypt("", 58550), hostVersion), IxdaVan.TrialTracker.ConfigKeys.KeyFour, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error sending telemetry from the local telemetry server");
            }

            // Reached only after an exception has been logged.
            return false;
        }

        /// <summary>
        /// Sends statistics directly to the telemetry server asynchronously
        /// </summary>
        public System.Threading.Tasks.Task<bool> SendStatisticsAsync(string statistics)
        {
            try
            {
                string productLabelId = GetProductLabelId();
                Version hostVersion = Assembly.GetExecutingAssembly().GetName().Version;

                if (string.IsNullOrEmpty(productLabelId))
                {
                    productLabelId = string.Empty;
                }

                // The task is returned without being awaited, so this catch sees only exceptions
                // thrown before the task is created, not failures inside it.
                return IxdaVan.TrialTracker.CheckLicenseAsync(productLabelId, License.TimeLimitedLicense.Lic, statistics, License.Version,
                        string.Format(IxdaVan.StringLookup.Decrypt("", 58156), IxdaVan.StringLookup.Decrypt("", 58550), hostVersion), IxdaVan.TrialTracker.ConfigKeys.KeyFour, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error sending telemetry from the local telemetry server");
            }

            // A completed false task lets callers await the failure case the same way as success.
            return System.Threading.Tasks.Task.FromResult(false);
        }
    }
}
