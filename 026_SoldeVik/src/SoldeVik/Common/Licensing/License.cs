using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using SoldeVik.Common.Exceptions;
using SoldeVik.Common.Properties;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.Common.Licensing
{
    public abstract class License
    {
        protected class Verifier
        {
            internal virtual Boolean VerifyLicense(License license, Boolean freeLicense = false,
                Boolean silent = false)
            {
                if (license.Lic == null)
                    return false;

                if (freeLicense)
                {
                    if (!license.FreeToolsAllowed)
                        return false;
                }
                else if (!(license.FreeToolsAllowed && license.PaidToolsAllowed))
                    return false;

                if (license.Single && license.duplicateDetected)
                    throw new DuplicateLicenseDetectedException(String.Format(Resources.TextResource19, StringLookup.Decrypt("", 58550),
                        license.duplicateStatus, license.duplicateMessage, license.duplicateDetail));
                return true;
            }
        }
        
        private enum LicManagerArgs
        {
            ManagerVersion = 0b0001,
            ActionType = 0b0010,
            VersionGlobalId = 0b0100,
            LicenseHashCode = 0b1000
        }

        private const Int32 RentFlagIndex = 101;

        private const Int32 FreeToolsFlagIndex = 102;

        private const Int32 PaidToolsFlagIndex = 103;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime lastRefresh = DateTime.MinValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObriNo.Licensing.Core.License cachedLicense;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean duplicateDetected;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object syncRoot = new object();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String duplicateDetail;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String duplicateMessage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String duplicateStatus;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ProLicense timeLimitedLicense;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static LicenseCheckedApp gpTimeLimitedLicense;

        private readonly String registryKeyPath = StringLookup.Decrypt("", 59277);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Verifier verifier;

        protected License(Verifier verifier)
        {
            this.verifier = verifier;
        }
        
        public static License TimeLimitedLicense => timeLimitedLicense ?? (timeLimitedLicense = new ProLicense());

        public static License GpTimeLimitedLicense => gpTimeLimitedLicense ?? (gpTimeLimitedLicense = new LicenseCheckedApp());

        public static String Version => ((ObriNo.Licensing.Core.ProtectionPublic)LicenseContext.Instance.Info).Version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObriNo.Licensing.Core.License Lic
        {
            get
            {
                try
                {
                    if (cachedLicense == null || DateTime.UtcNow - lastRefresh > TimeSpan.FromSeconds(60))
                    {
                        var array = LicenseContext.Instance.Info.InstalledLicenses.Where(IsMatchingLicense).ToArray();
                        var license = array.FirstOrDefault(lic => lic.State == ObriNo.Licensing.Core.LicenseState.Active);
                        if (cachedLicense == null || license == null || GetLicenseHash(cachedLicense) != GetLicenseHash(license))
                        {
                            ResetLicense();
                            cachedLicense = license;
                        }

                        lastRefresh = DateTime.UtcNow;
                    }
                    return cachedLicense;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, StringLookup.Decrypt("ùЂЁЇЄℾℶامբڝشڧۜۼۯܸܭݒݜݲݏߜߎߚ", 59917));
                    throw;
                }
            }
        }

        public void Reset()
        {
            cachedLicense = null;
        }

        private Boolean IsUsableLicense(ObriNo.Licensing.Core.License license)
        {
            if (license == null)
                return false;

            if (DemoLicense(license))
                return false;

            if (license.NeedHostID)
            {
                var num = license.HostID;
                if (num == null || num.Value != MachineIdentity.MachineCode)
                    return false;
            }
            return true;
        }

        public Boolean Corporate => CorporateLicense(Lic);

        public Boolean Single => SingleLicense(Lic);

        public Boolean Demo => DemoLicense(Lic);

        public Boolean Trial => TrialLicense(Lic);

        public Boolean Free => FreeLicense(Lic);

        public Boolean Perpetual => PerpetualLicense(Lic);

        public Boolean Subscription => SubscriptionLicense(Lic);

        public String Owner => GetOwner(Lic);

        public String Company => GetCompany(Lic);

        public String HostId => GetHostId(Lic);

        public String Product => GetProduct(Lic);

        public Int32 DaysLeft => GetDaysLeft(Lic);

        public Int32 MaintenanceDaysLeft => GetMaintenanceDaysLeft(Lic);

        public TimeSpan ExtraTimeLeft => GetExtraTimeLeft(Lic);

        public Int32 ExtraDaysCount => GetExtraDaysCount(Lic);

        public Boolean FreeToolsAllowed => FreeToolsLicense(Lic);

        public Boolean PaidToolsAllowed => PaidToolsLicense(Lic);

        public Boolean IsRent => RentLicense(Lic);

        internal Int32 LicenseHashCode2 => GetLicenseHash(Lic);

        public DateTime? ExpirationDate => GetExpirationDate(Lic);

        public DateTime? MaintenanceExpirationDate => GetMaintenanceExpirationDate(Lic);

        public Boolean Check(Boolean freeLicense = false, Boolean silent = false)
        {
            return verifier?.VerifyLicense(this, freeLicense, silent) ?? false;
        }

        public void OpenInstallDialog(Action<Boolean> closeDialogAction)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                AppendArgument(stringBuilder, LicManagerArgs.ManagerVersion, StringLookup.Decrypt("", 57659));
                AppendArgument(stringBuilder, LicManagerArgs.ActionType, StringLookup.Decrypt("", 62763));
                AppendArgument(stringBuilder, LicManagerArgs.VersionGlobalId, ((ObriNo.Licensing.Core.ProtectionPublic)LicenseContext.Instance.Info).Version);
                var process = CreateManagerProcess(true, stringBuilder.ToString());
                WatchManagerProcess(process, closeDialogAction, LicenseHashCode2);
            }
            catch (Exception)
            {
            }
        }

        public Boolean CanUninstallCurrentLicense()
        {
            return LicenseExists(Lic);
        }

        public void UninstallLicense(Action<Boolean> action)
        {
            var lic = Lic;
            if (!LicenseExists(lic))
                return;

            var licenseHash = GetLicenseHash(lic);
            var stringBuilder = new StringBuilder();
            AppendArgument(stringBuilder, LicManagerArgs.ManagerVersion, StringLookup.Decrypt("", 57659));
            AppendArgument(stringBuilder, LicManagerArgs.ActionType, StringLookup.Decrypt("", 59885));
            AppendArgument(stringBuilder, LicManagerArgs.VersionGlobalId, ((ObriNo.Licensing.Core.ProtectionPublic)LicenseContext.Instance.Info).Version);
            AppendArgument(stringBuilder, LicManagerArgs.LicenseHashCode, licenseHash);
            var process = CreateManagerProcess(false, stringBuilder.ToString());
            WatchManagerProcess(process, action, licenseHash);
        }

        private Boolean IsUpdateEnabled()
        {
            RegistryKey[] array = null;
            try
            {
                using (var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var registryKey2 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                {
                    array = new[] {registryKey2, registryKey};
                    var num = 0;
                    while (num < array.Length)
                    {
                        using (var registryKey3 = array[num].OpenSubKey(registryKeyPath, RegistryKeyPermissionCheck.ReadSubTree))
                        {
                            var value = registryKey3?.GetValue(StringLookup.Decrypt("ùАЅДłͷԽ۠ߞ", 58528));
                            if (value != null)
                            {
                                int.TryParse(Convert.ToString(value, NumberFormatInfo.InvariantInfo),
                                    NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var num2);
                                return num2 >= 1;
                            }
                        }
                        num++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        [DebuggerHidden]
        public void Update()
        {
            try
            {
                if (!IsUpdateEnabled())
                {
                    Logger.Info(StringLookup.Decrypt("޻ߝߘߟߞńĢķķȯͼ֦ݳݘ݊݇ۼۻڿڽڰڹڪڶڮڬڷڥڽچ", 59536));
                    return;
                }
                var lic = Lic;
                if (lic != null)
                    cachedLicense = lic.Update();
            }
            catch (Exception exception)
            {
                Logger.Error(exception, StringLookup.Decrypt("NJYZQ~oŃŒőѴڀހگ޴߼ߙߗ߿ߧߤߪߩߴߣ߲ߞ߾ߏߡߥߚ߷ߝߎ", 57538));
            }
        }
        
        private static Boolean LicenseExists(ObriNo.Licensing.Core.License license)
        {
            return license != null;
        }

        private static Process CreateManagerProcess(Boolean showWindow, String arguments)
        {
            String text;
            using (var registryKey = Registry.LocalMachine.OpenSubKey(StringLookup.Decrypt("TU\\S~qȄ̒ϔҚԜԜ֔ۘۙۜۈ݆ߊߎߋߑ߅ߍߍ߁߅߂ߜ", 62718), false))
            {
                if (registryKey == null)
                    throw new Exception(Resources.TextResource20);

                text = Convert.ToString(registryKey.GetValue(StringLookup.Decrypt("", 60913), null));
                if (!File.Exists(text))
                    throw new FileNotFoundException(Resources.TextResource20, text);
            }
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                CreateNoWindow = !showWindow,
                WorkingDirectory = Path.GetDirectoryName(text),
                FileName = text,
                Arguments = arguments
            };
            return new Process
            {
                StartInfo = startInfo,
                EnableRaisingEvents = true
            };
        }

        private void WatchManagerProcess(Process process, Action<Boolean> action, Int32 licenseHash)
        {
            var context = SynchronizationContext.Current;
            EventHandler exitedHandler = null;
            exitedHandler = delegate(Object a, EventArgs b)
            {
                if (a is Process process2)
                    process2.Exited -= exitedHandler;

                context.Send(delegate
                {
                    ResetLicense();
                    action?.Invoke(licenseHash != LicenseHashCode2);
                }, null);
            };
            process.Exited += exitedHandler;
            process.Start();
            process.WaitForInputIdle(2000);
        }

        private void OnLicenseStatusChanged(Object a, StatusEventArgs args)
        {
            lock (syncRoot)
            {
                duplicateDetail = args.Detail;
                duplicateMessage = args.Message;
                duplicateStatus = args.Status;
                duplicateDetected = true;
            }
        }

        private static T MapLicense<T>(ObriNo.Licensing.Core.License license, Func<ObriNo.Licensing.Core.License, T> map)
        {
            return license == null ? default(T) : map(license);
        }

        private void ResetLicense()
        {
            lastRefresh = DateTime.MinValue;
            if (cachedLicense == null)
                return;

            cachedLicense.Dispose();
            cachedLicense = null;
            lock (syncRoot)
            {
                duplicateDetected = false;
                duplicateDetail = (duplicateMessage = (duplicateStatus = null));
            }
        }

        private static void AppendArgument(StringBuilder sb, LicManagerArgs arg, Object value)
        {
            if (!Enum.IsDefined(typeof(LicManagerArgs), arg))
                return;

            if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
                sb.Append(StringLookup.Decrypt("", 59818));

            switch (arg)
            {
                case LicManagerArgs.ManagerVersion:
                    sb.AppendFormat(StringLookup.Decrypt("", 62516), value);
                    break;
                case LicManagerArgs.ActionType:
                    sb.AppendFormat(StringLookup.Decrypt("", 62130), value);
                    break;
                case LicManagerArgs.VersionGlobalId:
                    sb.AppendFormat(StringLookup.Decrypt("ҞϋϜϟӝүӨӛӵҢ", 62473), value);
                    break;
                case LicManagerArgs.LicenseHashCode:
                    sb.AppendFormat(StringLookup.Decrypt("", 62768), value);
                    break;
            }
        }

        private static Boolean CorporateLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.Type == ObriNo.Licensing.Core.LicenseType.Corporate;
            });
        }

        private static Boolean SingleLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.Type == ObriNo.Licensing.Core.LicenseType.Single;
            });
        }

        private static Boolean DemoLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return lic.Type == ObriNo.Licensing.Core.LicenseType.Demo; });
        }

        private static Boolean TrialLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.Type == ObriNo.Licensing.Core.LicenseType.Trial;
            });
        }

        private static Boolean FreeLicense(ObriNo.Licensing.Core.License license)
        {
            return FreeToolsLicense(license) && !PaidToolsLicense(license);
        }

        private static Boolean PerpetualLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Perpetual;
            });
        }

        private static Boolean SubscriptionLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Subscription;
            });
        }

        private static String GetOwner(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.User;
            });
        }

        private static String GetCompany(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.Company;
            });
        }

        private static String GetHostId(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                Int32? hostID = lic.HostID;
                string result;
                if (hostID == null)
                {
                    result = string.Empty;
                }
                else
                {
                    Int32 value = hostID.Value;
                    int num = NativeMethods.HiWord(value);
                    string str = num.ToString(StringLookup.Decrypt("ֺؿٺؿڇ", 60625), NumberFormatInfo.InvariantInfo);
                    string str2 = StringLookup.Decrypt("EDV", 58040);
                    value = hostID.Value;
                    result = str + str2 + NativeMethods.LoWord(value).ToString(StringLookup.Decrypt("ֺؿٺؿڇ", 60625), NumberFormatInfo.InvariantInfo);
                }
                return result;
            });
        }

        private static String GetProduct(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                return lic.Product;
            });
        }

        private static Int32 GetDaysLeft(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic)
            {
                TimeSpan? daysLeft = lic.DaysLeft;
                if (daysLeft == null)
                    return 2147483647;

                return (Int32) Math.Ceiling(daysLeft.Value.TotalDays);
            });
        }

        private static Int32 GetMaintenanceDaysLeft(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return (Int32)Math.Ceiling(lic.MaintenanceDaysLeft.TotalDays); });
        }

        private static TimeSpan GetExtraTimeLeft(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return lic.ExtraDaysLeftByUsageType ?? default(TimeSpan); });
        }

        private static Int32 GetExtraDaysCount(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return lic.ExtraDays ?? 0; });
        }

        private static Boolean FreeToolsLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return Convert.ToBoolean(lic[FreeToolsFlagIndex]); });
        }

        private static Boolean PaidToolsLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return Convert.ToBoolean(lic[PaidToolsFlagIndex]); });
        }

        private static Boolean RentLicense(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return Convert.ToBoolean(lic[RentFlagIndex]); });
        }

        private static Int32 GetLicenseHash(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return lic.GetHashCode(); });
        }

        private static DateTime? GetExpirationDate(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license, delegate (ObriNo.Licensing.Core.License lic) { return lic.ExpirationDate; });
        }

        private static DateTime? GetMaintenanceExpirationDate(ObriNo.Licensing.Core.License license)
        {
            return MapLicense(license,
                delegate (ObriNo.Licensing.Core.License lic) { return lic.MaintenanceExpirationDate; });
        }

        private Boolean IsMatchingLicense(ObriNo.Licensing.Core.License license)
        {
            return license.GlobalId == LicenseContext.Instance.GlobalId && IsUsableLicense(license);
        }
    }
}
