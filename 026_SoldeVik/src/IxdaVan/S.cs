/*
 * Supplies three helpers: event arguments that carry a geodatabase dataset's name, type, document
 * and validity flag; a license checker that runs host and time-window checks on a captured
 * synchronization context; and a store that keeps a map of string keys to string lists as a
 * per-product binary configuration property. DatasetAssociationStore.Load falls back to
 * DefaultAssociations when nothing is stored and checks every deserialized type through a nested
 * binder. Save writes the same property that Load reads, so the two round-trip one dictionary
 * shape. The license check reports failure only by throwing, and IsLicensed and ShowMessage are
 * plain settable flags for callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using static SoldeVik.Common.Licensing.License;
using ObriNo.Licensing.Core;
using System.IO;
using System.Threading;
using BriteTra.DatasetAssociations;

namespace IxdaVan
{


    #region Items

    /// <summary>
    /// All four values are set once in the constructor and are read-only to other classes.
    /// </summary>
    internal class DatasetEventArgs : EventArgs
    {
        /// <summary>
        /// Cached type object shared by Enum.IsDefined and the InvalidEnumArgumentException, so the
        /// constructor does not call typeof each time.
        /// </summary>
        private readonly static Type DatasetTypeEnum = typeof(esriDatasetType);

        #region Constructors...

        /// <summary>
        /// Rejects a null name or document and any datasetType that is not a defined
        /// esriDatasetType member, such as an arbitrary int cast to the enum; valid is not checked.
        /// </summary>
        public DatasetEventArgs(IName name, esriDatasetType datasetType, DocumentInfo document, bool valid)
        {
            if (name == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", (ushort)58096));
            }
            if (!Enum.IsDefined(DatasetTypeEnum, datasetType))
            {
                throw new InvalidEnumArgumentException(StringLookup.Decrypt("", (ushort)62909), (int)datasetType, DatasetTypeEnum);
            }
            if (document == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", (ushort)57888));
            }

            // Properties are assigned only after every check passes, so a thrown exception leaves
            // no partly filled instance.
            Name = name;
            Valid = valid;
            this.DatasetType = datasetType;
            this.DocumentInfo = document;
        }

        #endregion Constructors...

        #region Properties...

        public IName Name { get; private set; }

        public esriDatasetType DatasetType { get; private set; }

        public DocumentInfo DocumentInfo { get; private set; }

        public bool Valid { get; private set; }

        #endregion Properties...
    }

    #endregion Items

    #region License check

    /// <summary>
    /// Runs the static license check on the SynchronizationContext given at construction and
    /// exposes two flags that any thread can read or write.
    /// </summary>
    internal sealed class LicenseChecker
    {
        #region Private variables...

        /// <summary>
        /// Must be non-null, because RunLicenseCheck calls Send on it without a check.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        /// <summary>
        /// volatile so that a write from one thread is seen by readers on other threads without a
        /// lock; ShowMessage works the same way.
        /// </summary>
        private volatile bool isLicensed;
        private volatile bool showMessage;

        #endregion Private variables...

        #region Constructors...
        public LicenseChecker(SynchronizationContext synchronizationContext)
        {
            this.synchronizationContext = synchronizationContext;
        }

        #endregion Constructors...

        #region Public functions...

        /// <summary>
        /// Send is synchronous, so this call returns only after CheckLicense has run on the
        /// captured context; because CheckLicense returns nothing, a failed check can only surface
        /// as an exception.
        /// </summary>
        public void RunLicenseCheck()
        {
            this.synchronizationContext.Send(state => CheckLicense(), null);
        }

        #endregion Public functions...

        #region Properties...

        public bool IsLicensed
        {
            get
            {
                return this.isLicensed;
            }
            set
            {
                this.isLicensed = value;
            }
        }

        public bool ShowMessage
        {
            get
            {
                return this.showMessage;
            }
            set
            {
                this.showMessage = value;
            }
        }

        #endregion Properties...
        /// <summary>
        /// Validates the global TimeLimitedLicense.Lic in order: the host binding first, then the
        /// time window for its usage type.
        /// </summary>
        private static void CheckLicense()
        {
            // Only licenses that require a host ID are bound to this machine, and a missing host
            // ID counts as a mismatch.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                #region Host ID
                if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new HostIdMismatchException();
                }
                #endregion
            }

            #region [Check 'StartDate' & 'ExpirationDate' 'AvtivationDate', 'DayLimit' and 'ActivationLimit']...

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    #region [Perpetual or Trial]...

                    // A missing protection date falls back to year 1, January 1, which equals
                    // DateTime.MinValue, so it never raises the start date.
                    DateTime startDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null
                        ? new DateTime(1, 1, 1)
                        : TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;

                    // effectiveStartDate becomes the latest of the protection, creation and
                    // activation dates, and expirationDate becomes the earliest limit that
                    // applies, both starting from the widest possible range.
                    DateTime effectiveStartDate = DateTime.MinValue;
                    DateTime expirationDate = DateTime.MaxValue;
                    if (effectiveStartDate < startDate)
                    {
                        effectiveStartDate = startDate;
                    }
                    if (TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (effectiveStartDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            effectiveStartDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                    }
                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (effectiveStartDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            effectiveStartDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }
                        // The activation limit counts days from the activation date, and a zero or
                        // negative limit is ignored; activation on day D with a limit of 30 caps
                        // expiry at D plus 30 days.
                        if (TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (expirationDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    expirationDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                    }
                    // The fixed expiration date applies only when UseExpirationDate is set.
                    if (TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (expirationDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                expirationDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                    }
                    // The day limit counts from startDate, the protection date, not from
                    // effectiveStartDate, so a later creation or activation date does not extend
                    // it.
                    if (TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (expirationDate > startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                expirationDate = startDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                    }

                    // The start check allows one day of tolerance: with now at 13:00 UTC today and
                    // a start at noon tomorrow, noon tomorrow is not after 13:00 tomorrow, so it
                    // passes. DateTime comparison ignores Kind, so the license dates are compared
                    // as though they were UTC.
                    TimeSpan tsOffset = new TimeSpan(1, 0, 0, 0);
                    DateTime utcDate = DateTime.Now.ToUniversalTime();
                    if (effectiveStartDate > utcDate + tsOffset)
                    {
                        throw new Exception();
                    }
                    // Expiry has no grace period; the check fails as soon as the current UTC time
                    // passes expirationDate.
                    if (utcDate > expirationDate)
                    {
                        throw new Exception();
                    }
                    break;
                #endregion

                case LicenseUsageType.Subscription:
                    #region [Subscription]...

                    // A subscription with no days-left value passes without any further check.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
                    {
                        break;
                    }
                    TimeSpan timeSpan = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                    // When the main period has run out, the extra period is checked instead if one
                    // exists; a remaining time of exactly zero counts as expired.
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
                        {
                            throw new SubscriptionExpiredException();
                        }
                        timeSpan = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                    }
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        throw new SubscriptionExpiredException();
                    }
                    break;
                #endregion

                // A license with no usage type is rejected outright, and any value not named above
                // is rejected as unsupported.
                case LicenseUsageType.None:
                    #region None

                    throw new InvalidOperationException();

                #endregion None

                default:
                    #region Default
                    throw new UnsupportedUsageTypeException();
                #endregion
            }

            #endregion [Check 'StartDate' & 'ExpirationDate', 'DaysLeftByUsageType' and 'AvtivationDate'...]

            if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Perpetual)
            {
                throw new TimeLimitedExpirationException();
            }

        }

    }

    #endregion License check

    #region Profile

    /// <summary>
    /// Keeps the dataset-association map, in which each string key holds a list of strings, per
    /// product in the COMPANY configuration scope.
    /// </summary>
    internal sealed class DatasetAssociationStore
    {
        /// <summary>
        /// Builds a new dictionary on every call, with eight keys: one maps to two values and the
        /// rest to one each, so callers may change the result freely.
        /// </summary>
        public static Dictionary<string, IList<string>> DefaultAssociations()
        {
            return new Dictionary<string, IList<string>>
                          {
                              { StringLookup.Decrypt("", (ushort)60907), new List<string> { StringLookup.Decrypt("", (ushort)59278) } }, 
                              { StringLookup.Decrypt("", (ushort)61454), new List<string> { StringLookup.Decrypt("", (ushort)59103), StringLookup.Decrypt("", (ushort)63314) } }, 
                              { StringLookup.Decrypt("", (ushort)58227), new List<string> { StringLookup.Decrypt("", (ushort)61758) } },
                              { StringLookup.Decrypt("", (ushort)62829), new List<string> { StringLookup.Decrypt("", (ushort)58209) } }, 
                              { StringLookup.Decrypt("", (ushort)60467), new List<string> { StringLookup.Decrypt("", (ushort)57861) } }, 
                              { StringLookup.Decrypt("", (ushort)58767), new List<string> { StringLookup.Decrypt("", (ushort)59487) } }, 
                              { StringLookup.Decrypt("", (ushort)58467), new List<string> { StringLookup.Decrypt("", (ushort)59352) } }, 
                              { StringLookup.Decrypt("", (ushort)62069), new List<string> { StringLookup.Decrypt("", (ushort)62587) } }
                          };
        }

        /// <summary>
        /// Returns the defaults only when no bytes are stored; a payload that deserializes to
        /// anything other than this dictionary type yields an empty map instead.
        /// </summary>
        public static Dictionary<string, IList<string>> Load(string productName)
        {
            if (productName == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", (ushort)61561));
            }

            byte[] data = ConfigurationManager.GetBinaryConfigPropertyValue(ConfigurationType.COMPANY, productName, StringLookup.Decrypt("", (ushort)62317), null);
            if (data == null)
            {
                return DefaultAssociations();
            }

            // The binder is set before Deserialize so that every type named in the payload is
            // checked; a rejected type stops deserialization with a SerializationException that
            // escapes this method.
            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new AssociationTypeBinder();
                Dictionary<string, IList<string>> lists = formatter.Deserialize(ms) as Dictionary<string, IList<string>>;

                if (lists == null)
                {
                    lists = new Dictionary<string, IList<string>>();
                }
                return lists;
            }

        }

        /// <summary>
        /// A null productName or values is rejected before anything is serialized or written.
        /// </summary>
        public static void Save(string productName, Dictionary<string, IList<string>> values)
        {
            if (productName == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", (ushort)61561));
            }
            if (values == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", (ushort)58860));
            }

            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, values);
                ms.Flush();
                ConfigurationManager.SetBinaryConfigPropertyValue(ConfigurationType.COMPANY, productName, StringLookup.Decrypt("", (ushort)62317), ms.ToArray());
            }
        }

        /// <summary>
        /// Resolves each type named in a serialized payload and admits only strings, arrays of
        /// admitted types, and System.Collections.Generic types from the core library whose generic
        /// arguments are all admitted.
        /// </summary>
        private sealed class AssociationTypeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Because throwOnError is false, a name that cannot be resolved yields null and is
                // reported with the same exception as a rejected type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type in stored dataset associations.");
                }
                return type;
            }

            /// <summary>
            /// Works recursively: for Dictionary&lt;string, IList&lt;string&gt;&gt; it checks the
            /// dictionary, then string, then IList&lt;string&gt;, then string again; a non-generic
            /// type from that namespace and assembly passes with no arguments to check.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type == typeof(string))
                {
                    return true;
                }
                // Every type other than string must come from the same assembly as string and from
                // System.Collections.Generic; List<int>, for example, passes here but then fails
                // on its Int32 argument, whose namespace is System.
                if (type.Assembly != typeof(string).Assembly || type.Namespace != "System.Collections.Generic")
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }



    #endregion
}
