/*
 * Wraps a license record handle, exposing its numbered fields as typed properties and deriving
 * remaining-time figures from them together with the protection data's date. Most field getters
 * read a slot by id and turn any read or cast failure into null or false, so an absent field looks
 * empty rather than failing. The time properties combine creation, activation, expiration and
 * day-limit fields into a window measured against the current UTC time, and the usage type picks
 * whether license time or maintenance time counts. Install, Uninstall, SetState and Update go
 * through LicenseBackend and keep the local state field in step, first removing other installed
 * licenses that share this one's purchasing id.
 */
using System;
using System.Diagnostics;
using System.Linq;
using IxdaVan;

namespace ObriNo.Licensing.Core
{
    public class License : IDisposable
    {
        /// <summary>
        /// Record handle that every field read, encryption and backend call goes through; Dispose
        /// casts it to DisposableHandle.
        /// </summary>
        private ILicenseRecord license;
        /// <summary>
        /// Supplies the protection date used as a day-limit start, the scheme data passed to the
        /// backend, and the installed licenses scanned by OldVersion.
        /// </summary>
        private ProtectionInfo protectionData;
        /// <summary>
        /// Local copy of the state, changed only by Install, UninstallImpl, SetState and
        /// ApplyState; it is never read back from the backend.
        /// </summary>
        private LicenseState state;

        internal License(ILicenseRecord license, ProtectionInfo protectionData, LicenseState state)
        {
            this.license = license;
            this.protectionData = protectionData;
            this.state = state;
        }

        public void Open(string appName, byte[] publicKey, LicenseScheme scheme)
        {
            license.Write(appName, publicKey, scheme.Value);
        }

        public ProtectionPublic ProtectionData { get { return protectionData; } }

        /// <summary>
        /// Hash follows the record's id, so two wrappers over records with the same id hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return GlobalId.GetHashCode();
        }

        internal ILicenseRecord InnerHandle => license;

        public Guid GlobalId => license.GetId();

        /// <summary>
        /// Raw access by slot id; any exception from the read gives null. The named properties
        /// below use fixed ids, e.g. 1 for User and 2 for ExpirationDate.
        /// </summary>
        public object this[int id]
        {
            [DebuggerHidden]
            get { try { return license.ReadValue(id); } catch { return null; } }
        }

        public string User
        {
            [DebuggerHidden]
            get { try { return license.ReadValue(1) as string; } catch { return null; } }
        }

        /// <summary>
        /// The unboxing cast throws when slot 2 is empty or not a DateTime, and the catch turns
        /// that into null.
        /// </summary>
        public DateTime? ExpirationDate
        {
            [DebuggerHidden]
            get { try { return (DateTime)license.ReadValue(2); } catch { return null; } }
        }

        public int? MaxActivations
        {
            [DebuggerHidden]
            get { try { return (int)license.ReadValue(3); } catch { return null; } }
        }

        public int? DayLimit
        {
            [DebuggerHidden]
            get { try { return (int)license.ReadValue(4); } catch { return null; } }
        }

        public DateTime? CreationDate
        {
            [DebuggerHidden]
            get { try { return (DateTime)license.ReadValue(5); } catch { return null; } }
        }

        public DateTime? ActivationDate
        {
            [DebuggerHidden]
            get { try { return (DateTime)license.ReadValue(6); } catch { return null; } }
        }

        public int? ActivationLimit
        {
            [DebuggerHidden]
            get { try { return (int)license.ReadValue(7); } catch { return null; } }
        }

        public string Product
        {
            [DebuggerHidden]
            get { try { return license.ReadValue(8) as string; } catch { return null; } }
        }

        /// <summary>
        /// Unlike the other fields this one has no try/catch, so an unreadable or non-int slot 9
        /// throws to the caller, including from UsageType's fallback.
        /// </summary>
        public LicenseType Type => (LicenseType)(int)license.ReadValue(9);

        public string Company
        {
            [DebuggerHidden]
            get { try { return license.ReadValue(10) as string; } catch { return null; } }
        }

        /// <summary>
        /// False when unreadable, which makes both time calculations ignore ExpirationDate.
        /// </summary>
        public bool UseExpirationDate
        {
            [DebuggerHidden]
            get { try { return (bool)license.ReadValue(11); } catch { return false; } }
        }

        public int? HostID
        {
            [DebuggerHidden]
            get { try { return (int)license.ReadValue(12); } catch { return null; } }
        }

        /// <summary>
        /// When this is false, IsValid passes without looking at HostID.
        /// </summary>
        public bool NeedHostID
        {
            [DebuggerHidden]
            get { try { return (bool)license.ReadValue(13); } catch { return false; } }
        }

        public DateTime? MaintenanceExpirationDate
        {
            [DebuggerHidden]
            get { try { return (DateTime)license.ReadValue(15); } catch { return null; } }
        }

        public int? ExtraDays
        {
            [DebuggerHidden]
            get { try { return (int)license.ReadValue(18); } catch { return null; } }
        }

        /// <summary>
        /// Builds a window whose start is the latest of protection, creation and activation dates
        /// and whose end is the earliest of activation plus ActivationLimit days, the expiration
        /// date and protection date plus DayLimit days, then returns end minus now. Example:
        /// protection date Jan 1, DayLimit 30, now Jan 11 gives Jan 31 minus Jan 11 = 20 days.
        /// Results may be negative; Zero means the host check failed.
        /// </summary>
        private TimeSpan? CalculateCurrentDaysLeft
        {
            get
            {
                if (!IsValid())
                    return TimeSpan.Zero;
                else
                {
                    var date_act_ext = protectionData.ProtectionDate;
                    // With no protection date this is DateTime.MinValue, so a set DayLimit then
                    // counts from year one and gives a large negative result.
                    var date_act_ext_zone = date_act_ext != null ? date_act_ext.GetValueOrDefault() : DateTime.MinValue;
                    var date_min = DateTime.MinValue;
                    var date_max = DateTime.MaxValue;
                    if (date_min < date_act_ext_zone)
                        date_min = date_act_ext_zone;
                    if (CreationDate != null && date_min < CreationDate)
                        date_min = CreationDate.Value;
                    if (ActivationDate != null)
                    {
                        if (date_min < ActivationDate)
                            date_min = ActivationDate.Value;
                        if (ActivationLimit != null)
                        {
                            // Negative limits are skipped, leaving that bound open.
                            if (ActivationLimit >= 0 && date_max > ActivationDate.Value.AddDays(ActivationLimit.Value))
                                date_max = ActivationDate.Value.AddDays(ActivationLimit.Value);
                        }                            
                    }
                    if (ExpirationDate != null && UseExpirationDate)
                    {
                        if (date_max > ExpirationDate)
                            date_max = ExpirationDate.Value;
                    }
                    if (DayLimit != null)
                    {
                        if (DayLimit >= 0 && date_max > date_act_ext_zone.AddDays(DayLimit.Value))
                            date_max = date_act_ext_zone.AddDays(DayLimit.Value);
                    }
                    // A start up to one day ahead of now is still accepted; later starts return
                    // TimeSpan.MinValue, which DaysLeft clamps to zero.
                    var dayOffset = new TimeSpan(1, 0, 0, 0);
                    var currDate = DateTime.Now.ToUniversalTime();
                    if (date_min > currDate + dayOffset)
                        return TimeSpan.MinValue;
                    var res = date_max.Subtract(currDate);
                    // More than ten years left is reported as null rather than as a span.
                    if (res.TotalDays > 3650)
                        return null;
                    return res;
                }
            }
        }

        /// <summary>
        /// Clamps negative results, including the MinValue not-started marker, to zero, while null
        /// passes through unchanged.
        /// </summary>
        public TimeSpan? DaysLeft
        {
            get
            {
                var daysLeft = CalculateCurrentDaysLeft;
                if (daysLeft != null && daysLeft < TimeSpan.Zero)
                    return TimeSpan.Zero;
                return daysLeft;
            }
        }

        /// <summary>
        /// Same upper bounds as CalculateCurrentDaysLeft but without the host check, the lower
        /// bound, the ten-year cut-off or clamping; the day limit counts from the protection date
        /// or from 1 Jan 2000 when there is none. The result can be negative.
        /// </summary>
        internal TimeSpan RemainingTime
        {
            get
            {
                var date_act_ext = protectionData.ProtectionDate;
                var date_min = date_act_ext != null ? date_act_ext.Value : new DateTime(2000, 1, 1);
                var date_max = DateTime.MaxValue;
                if (ActivationDate != null)
                {
                    if (ActivationLimit != null)
                    {
                        if (ActivationLimit >= 0 && date_max > ActivationDate.Value.AddDays(ActivationLimit.Value))
                            date_max = ActivationDate.Value.AddDays(ActivationLimit.Value);
                    }
                }
                if (ExpirationDate != null && UseExpirationDate)
                {
                    if (date_max > ExpirationDate)
                        date_max = ExpirationDate.Value;
                }
                if (DayLimit != null)
                {
                    if (DayLimit >= 0 && date_max > date_min.AddDays(DayLimit.Value))
                        date_max = date_min.AddDays(DayLimit.Value);
                }
                var result = date_max.Subtract(DateTime.Now.ToUniversalTime());
                return result;
            }
        }

        /// <summary>
        /// True only for exactly zero; the clamping in DaysLeft and MaintenanceDaysLeft maps
        /// past-due time to zero, while a null (over ten years) result is not expired.
        /// </summary>
        public bool Expired => DaysLeftByUsageType == TimeSpan.Zero;

        /// <summary>
        /// Fails early when the host check fails. Sibling licenses are removed before the backend
        /// install, and any exception gives false with the state left as it was.
        /// </summary>
        public bool Install(LicenseStorage storage = LicenseStorage.Undefined)
        {
            bool result = false;
            if (!IsValid())
                return false;
            try
            {
                OldVersion();
                LicenseBackend.Instance.Install(protectionData.LicenseSchemeData, license, (LicenseMode)storage);
                state = LicenseState.Active;
                result = true;
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// Removes siblings with the same purchasing id first, then this license.
        /// </summary>
        public bool Uninstall()
        {
            OldVersion();
            return UninstallImpl();
        }

        /// <summary>
        /// Does nothing without a purchasing id. The reference check in BelongsToProduct excludes
        /// only this instance, so another wrapper over the same record would still be removed.
        /// </summary>
        private void OldVersion()
        {
            if (!string.IsNullOrWhiteSpace(PurchasingUid))
            {
                foreach (var entry in protectionData.InstalledLicenses.Where(item => BelongsToProduct(item)))
                    entry.UninstallImpl();
            }
        }

        /// <summary>
        /// On success the state becomes Inactive; an exception gives false and leaves the state
        /// unchanged.
        /// </summary>
        private bool UninstallImpl()
        {
            bool result = false;
            try
            {
                LicenseBackend.Instance.Remove(protectionData.LicenseSchemeData, license);
                state = LicenseState.Inactive;
                result = true;
            }
            catch { result = false; }
            return result;
        }

        public LicenseState State => state;

        /// <summary>
        /// Active means uninstall then reinstall into the storage mode read from the record;
        /// Inactive only sets the local field without touching the backend; any other value is
        /// refused.
        /// </summary>
        public bool SetState(LicenseState state)
        {
            switch (state)
            {
                case LicenseState.Active:
                    if (Uninstall())
                        return Install(Storage);
                    return false;
                case LicenseState.Inactive:
                    this.state = LicenseState.Inactive;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets the local state with no backend call.
        /// </summary>
        internal void ApplyState(LicenseState state)
        {
            this.state = state;
        }

        /// <summary>
        /// Host binding: when NeedHostID is set, HostID must be readable and equal to the machine
        /// code.
        /// </summary>
        private bool IsValid()
        {
            if (!NeedHostID)
                return true;
            return HostID != null && HostID.Value == MachineIdentity.MachineCode;
        }

        public byte[] Encode(byte[] data)
        {
            return license.Encrypt(data);
        }

        public void Dispose()
        {
            ((DisposableHandle)license).Dispose();
        }

        /// <summary>
        /// Base64 of the record's key bytes.
        /// </summary>
        public string LicenseCode => Convert.ToBase64String(InnerHandle.GetKey());

        public License Update()
        {
            return UpdateImpl(null, 0);
        }

        public License Update(string proxyHost, int proxyPort)
        {
            return UpdateImpl(proxyHost, proxyPort);
        }

        /// <summary>
        /// Runs at most once per 12 hours per license id; within that period it returns this. The
        /// timestamp is stored after the activation call returns, even if the result is null, but
        /// not if the call throws.
        /// </summary>
        public License UpdateImpl(string host, int port)
        {
            License licenseOut;
            // The id plus a fixed suffix makes the throttle timestamp specific to this license.
            var timestampKey = GlobalId.ToString() + StringLookup.Decrypt("", 61156);
            if (!LicenseBackend.IsExpired(timestampKey, TimeSpan.FromHours(12)))
                return this;
            if (string.IsNullOrWhiteSpace(host))
                licenseOut = LicenseActivator.ActivateByKey(GlobalId.ToString(), protectionData);
            else
                licenseOut = LicenseActivator.ActivateByKey(GlobalId.ToString(), protectionData, host, port);
            LicenseBackend.StoreTimestamp(timestampKey);
            // A result that is null or carries a different id is discarded in favour of this
            // license.
            if (licenseOut == null || licenseOut.GlobalId != GlobalId)
                return this;
            // The old license is uninstalled only if the new one installed locally, yet the new
            // one is returned either way.
            if (licenseOut.Install(LicenseStorage.Local))
                UninstallImpl();
            return licenseOut;
        }

        private bool BelongsToProduct(License item)
        {
            return PurchasingUid == item.PurchasingUid && !ReferenceEquals(item, this);
        }

        /// <summary>
        /// License components follow the usage-type time. Maintenance components take the smaller
        /// of maintenance and license time, e.g. 100 days of license and 30 of maintenance give 30.
        /// Any other usage gives zero.
        /// </summary>
        public TimeSpan? GetComponentDaysLeft(string component)
        {
            var usage = GetComponentUsage(component);
            switch (usage)
            {
                case ComponentUsage.License:
                    return DaysLeftByUsageType;
                case ComponentUsage.Maintenance:
                    var daysLeft = DaysLeftByUsageType;
                    var maintenanceDaysLeft = MaintenanceDaysLeft;
                    if(daysLeft == null) //for lifetime licences
                        return maintenanceDaysLeft;
                    return maintenanceDaysLeft < daysLeft ? maintenanceDaysLeft : daysLeft;
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Zero when the host check fails, MinValue when no maintenance date is set, otherwise the
        /// date in UTC minus now plus one second.
        /// </summary>
        private TimeSpan CalculateMaintenanceDaysLeft
        {
            get
            {
                if (!IsValid())
                    return TimeSpan.Zero;
                else
                {
                    if (MaintenanceExpirationDate != null)
                    {
                        return MaintenanceExpirationDate.Value.ToUniversalTime() - DateTime.UtcNow + TimeSpan.FromSeconds(1);
                    }
                    else
                        return TimeSpan.MinValue;
                }
            }
        }

        /// <summary>
        /// Clamps negative values and the MinValue marker to zero, so the result is never null.
        /// </summary>
        public TimeSpan MaintenanceDaysLeft
        {
            get
            {
                var daysLeft = CalculateMaintenanceDaysLeft;
                if (daysLeft >= TimeSpan.Zero)
                    return daysLeft;
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Casts the record's status code for the component; any failure gives None.
        /// </summary>
        public ComponentUsage GetComponentUsage(string component)
        {
            try
            {
                return (ComponentUsage)license.GetStatus(component);
            }
            catch { return ComponentUsage.None; }
        }

        /// <summary>
        /// Slot 17 when readable; otherwise Demo and Site types count as Subscription and all
        /// others as Perpetual.
        /// </summary>
        public LicenseUsageType UsageType
        {
            get
            {
                try { return (LicenseUsageType)(int)license.ReadValue(17); }
                catch { return Type == LicenseType.Demo || Type == LicenseType.Site ? LicenseUsageType.Subscription : LicenseUsageType.Perpetual; }
            }
        }

        public LicenseStorage Storage => (LicenseStorage)license.GetMode();

        /// <summary>
        /// A non-string value makes the hard cast throw, which gives null just like a missing slot.
        /// </summary>
        public string PurchasingUid
        {
            get
            {
                try
                {
                    return (string)license.ReadValue(19);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Perpetual, Trial and unknown types use DaysLeft, which may be null; Subscription uses
        /// MaintenanceDaysLeft, which never is.
        /// </summary>
        public TimeSpan? DaysLeftByUsageType
        {
            get
            {
                switch (UsageType)
                {
                    case LicenseUsageType.None:
                        return TimeSpan.Zero;
                    case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                        return DaysLeft;
                    case LicenseUsageType.Subscription:
                        return MaintenanceDaysLeft;
                    default:
                        return DaysLeft;
                }
            }
        }


        /// <summary>
        /// Grace period: extra days are added only once time has run out. Example: 5 days overdue
        /// with ExtraDays 14 gives 9 days. A null (over ten years) result fails the lifted
        /// comparison and gives zero here.
        /// </summary>
        public TimeSpan? ExtraDaysLeftByUsageType
        {
            get
            {
                switch (UsageType)
                {
                    case LicenseUsageType.None:
                        return TimeSpan.Zero;
                    case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                        var daysLeft = CalculateCurrentDaysLeft;
                        var extraDays = ExtraDays;
                        if (daysLeft != null && extraDays != null)
                        {
                            if (daysLeft < TimeSpan.Zero)
                                daysLeft = daysLeft + TimeSpan.FromDays(extraDays.Value);
                        }
                        if (daysLeft > TimeSpan.Zero)
                            return daysLeft;
                        return TimeSpan.Zero;
                    case LicenseUsageType.Subscription:
                        var maintenanceDaysLeft = CalculateMaintenanceDaysLeft;
                        var totalDaysToAdd = ExtraDays;
                        if (totalDaysToAdd != null)
                        {
                            if (maintenanceDaysLeft < TimeSpan.Zero)
                                maintenanceDaysLeft += TimeSpan.FromDays(totalDaysToAdd.Value);
                        }
                        if (maintenanceDaysLeft > TimeSpan.Zero)
                            return maintenanceDaysLeft;
                        return TimeSpan.Zero;
                    default:
                        return TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Reads the component's text and splits it on commas without trimming; blank text gives an
        /// empty array.
        /// </summary>
        public string[] GetSubcomponents(string componentName)
        {
            var subcomponent = license.ReadText(componentName) as string;
            if (!string.IsNullOrWhiteSpace(subcomponent))
                return subcomponent.ToString().Split(',');
            return new string[] { };
        }
    }
}
