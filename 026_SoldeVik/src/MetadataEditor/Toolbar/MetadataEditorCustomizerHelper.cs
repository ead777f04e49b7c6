/*
 * Acts as a COM-visible entry point that first enforces the time-limited license and only then
 * opens the metadata editor customizer dialog. The license checks run before the try block, so any
 * failure there throws straight to the COM caller and no form is created. Once the license passes,
 * the native standard and template name pointers become managed strings. Those strings initialize
 * the form, which is then shown modally against the caller's parent window. Any exception raised
 * while the form is built or shown is logged and swallowed rather than rethrown.
 */
#region Using Directives
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;

using MetadataEditor.Toolbar.Properties;
using MetadataEditor.UI.Forms;

using static SoldeVik.Common.Licensing.License;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;

using IxdaVan;
#endregion

namespace MetadataEditor.Toolbar
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9A118028-A0CF-4ed7-8FCF-5D5CBFEB39C7")]
    public sealed class MetadataEditorCustomizerHelper : IMetadataEditorCustomizerHelper
    {
        public void ShowMetadataEditorCustomizer(IntPtr parentHwnd, IntPtr standardName, IntPtr templateName)
        {
            #region Time sensitive license setup
            // When the license is bound to a host, the call stops if the host id is missing or
            // differs from this machine's code.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!TimeLimitedLicense.Lic.HostID.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new InvalidOperationException();
            }
            var usageType = TimeLimitedLicense.Lic.UsageType;

            // Each usage type has its own rule, and any value not listed here falls to default and
            // throws.
            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new Exception();

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A subscription with no remaining-days value passes unchecked. Once the
                        // remaining time reaches zero or less, a positive extra-days grace period
                        // is still required.
                        if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        {
                            TimeSpan daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

                            if (daysLeft.TotalSeconds <= 0.0d)
                            {
                                var extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;

                                if (extraDaysLeft == null || extraDaysLeft.Value.TotalSeconds <= 0.0d)
                                    throw new NotSupportedException();
                            }
                        }
                    }
                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        DateTime now;
                        // A missing protection date becomes year 1, so it never raises
                        // creationDate. It also serves as the base from which DayLimit is counted
                        // below.
                        DateTime creationDateRef = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);

                        // The window starts as wide as possible and each known value only narrows
                        // it. creationDate ends at the latest of the protection, creation and
                        // activation dates, and expirationDate ends at the earliest of the limits
                        // below.
                        var creationDate = DateTime.MinValue;
                        var expirationDate = DateTime.MaxValue;

                        if (creationDate < creationDateRef)
                            creationDate = creationDateRef;

                        if (TimeLimitedLicense.Lic.CreationDate != null && creationDate < TimeLimitedLicense.Lic.CreationDate.Value)
                            creationDate = TimeLimitedLicense.Lic.CreationDate.Value;

                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (creationDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                                creationDate = TimeLimitedLicense.Lic.ActivationDate.Value;

                            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // For example, activation on day D with an ActivationLimit of 30
                                // caps expiry at D plus 30 days, unless an earlier cap already
                                // applies.
                                if (expirationDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    expirationDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }

                        if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (expirationDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                expirationDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }

                        // DayLimit counts from creationDateRef, the protection date, not from the
                        // adjusted creationDate.
                        if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (expirationDate > creationDateRef.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                expirationDate = creationDateRef.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        }

                        // check against potentially-maliciously adjusted Windows system date
                        now = DateTime.Now.ToUniversalTime();

                        // This allows one day of slack ahead of the clock. A creation date 20
                        // hours after now passes, but one 30 hours after now fails, as does any
                        // moment past expirationDate.
                        if (creationDate > now + new TimeSpan(1, 0, 0, 0) || now > expirationDate)
                            throw new EditorOutOfMemoryException();

                        // UsageType is read again here, and only Perpetual or Trial can reach this
                        // point.
                        switch (TimeLimitedLicense.Lic.UsageType)
                        {
                            case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                            case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                                // time limit fully evaluated, go ahead
                                break;
                            case ObriNo.Licensing.Core.LicenseUsageType.None:
                                throw new SystemException();
                        }
                    }
                    break;

                default:
                    throw new EditorNotImplementedFailureException();
            }
            #endregion

            // Only errors from building or showing the form are caught here; the license failures
            // above propagate to the caller.
            try
            {
                // The using block disposes the form once the dialog closes or an exception leaves
                // the block.
                using (var form = new CustomizerMetadataEditorForm())
                {
                    string standardUI = null;

                    // A zero pointer leaves the name null. PtrToStringAuto reads the native text
                    // as Unicode on Windows.
                    if (standardName != IntPtr.Zero)
                        standardUI = Marshal.PtrToStringAuto(standardName);

                    Logger.Info(Resources.MetadataEditorCustomizerHelper_StandardUI + standardUI);

                    string templateUI = null;

                    if (templateName != IntPtr.Zero)
                    {
                        templateUI = Marshal.PtrToStringAuto(templateName);

                        // The blank-template marker is mapped to null, so the form receives no
                        // template in that case.
                        if (string.Equals(templateUI, Resources.MetadataEditorCustomizerHelper_BlankTemplate))
                            templateUI = null;

                        Logger.Info(Resources.MetadataEditorCustomizerHelper_TemplateUI + templateUI);
                    }

                    form.Initialize(standardUI, templateUI);

                    GuiSettingsManager.ShowDialog(Resources.Caption_MetadataEditorCustomizer, form, Win32Window.From(parentHwnd));
                }
            }
            catch (Exception ex)
            {
                // The caller gets no failure signal; the error appears only in the log.
                Logger.Error(ex);
            }
        }
    }
}
