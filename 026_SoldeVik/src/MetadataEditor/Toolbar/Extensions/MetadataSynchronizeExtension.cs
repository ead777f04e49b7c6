/*
 * Exposes a COM-visible ArcGIS extension that refreshes a layer's metadata on request, then
 * records the change in the data history extension. Startup creates the metadata synchronizer
 * manager and finds the history extension, and every later step depends on those two references.
 * UpdateLayersMetadata first checks the license, then loads the layer metadata. If the metadata
 * carries security data, it is unprotected, synchronized, passed through an optional custom
 * synchronizer, and protected again. The final synchronization runs with the manager's
 * synchronizers switched off by TurnOffAutoSynchronization and restored by
 * TurnOnAutoSynchronization. A second namespace holds static accessors for the history-tracking
 * configuration flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.Extensions;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;
using System.Data;
using MetadataEditor.Common.Enums;

namespace MetadataEditor.Toolbar.Extensions
{
    /// <summary>
    /// The COM attributes fix the class identity, so the GUID and ProgId must stay stable for
    /// existing registrations that find the extension by CLSID.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("bdc8bd9a-6c55-4193-9666-b5a548e25ef0")]
    [ProgId("MetadataEditor.Toolbar.Extensions.MetadataSynchronizeExtension")]
    [ComVisible(true)]
    public sealed class MetadataSynchronizeExtension
        :
        SoldeVikBaseExtension,
        IMetadataSynchronizer
    {
        /// <summary>
        /// Set in Startup and null when that lookup fails or was skipped, in which case
        /// UpdateHistoty records nothing.
        /// </summary>
        private DataHistoryExtension HistoryExtension;
        /// <summary>
        /// Created in Startup and null when creation was skipped or the `as` cast failed; both
        /// auto-synchronization methods then do nothing.
        /// </summary>
        private IMetadataSynchronizerManager MetadataSynchronizerManager;

        public MetadataSynchronizeExtension()
            : base()
        {
        }

        /// <summary>
        /// The name is looked up again on every get, and Startup passes it as the argument of its
        /// log messages.
        /// </summary>
        public override string Name
        {
            get
            {
                return IxdaVan.StringLookup.Decrypt("", 58812);
            }
        }

        /// <summary>
        /// Without an Application host, both references stay null and later calls skip history and
        /// synchronizer toggling.
        /// </summary>
        protected override void Startup()
        {
            if (Application == null)
                return;

            // This creation sits outside the try block, so a failure to create the manager
            // propagates out of Startup instead of being logged.
            Type type = Type.GetTypeFromCLSID(typeof(MetadataSynchronizerClass).GUID);
            MetadataSynchronizerManager = Activator.CreateInstance(type) as IMetadataSynchronizerManager;
            try
            {
                // The history extension is located by its own CLSID, formatted as text with a
                // looked-up format string, and the `as` cast leaves the field null if the found
                // extension is of another type.
                UID uid = new UIDClass { Value = typeof(DataHistoryExtension).GUID.ToString(IxdaVan.StringLookup.Decrypt("", 59038)) };

                HistoryExtension = Application.FindExtensionByCLSID(uid) as DataHistoryExtension;

                Logger.Info(IxdaVan.StringLookup.Decrypt("", 59017), this.Name);
            }
            catch (Exception err)
            {
                Logger.Error(err, IxdaVan.StringLookup.Decrypt("", 63233), this.Name);
            }
        }

        /// <summary>
        /// The COM entry point wraps the raw interface pointer as a managed object and turns the
        /// two known failures into fixed HRESULTs for native callers, while any other exception
        /// propagates unchanged.
        /// </summary>
        public void UpdateLayersMetadata(IntPtr layer)
        {
            object unknown = Marshal.GetObjectForIUnknown(layer);
            try
            {
                UpdateLayersMetadata(unknown);
            }
            catch (IxdaVan.Security.Cryptography.PasswordIncorrectException)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0xE0094024));
            }
            catch (ReadOnlyException)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0xE0071779));
            }
        }

        /// <summary>
        /// A license failure throws before any metadata is touched; a layer without metadata
        /// returns quietly; read-only metadata throws ReadOnlyException.
        /// </summary>
        public void UpdateLayersMetadata(object layer)
        {
            string protectedXml;
            IDictionary<string, bool> previousStates;

            DateTime dateTimeNow;
            DateTime dateTimeBegin;
            DateTime dateTimeEnd;

            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code stops the call.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID == null 
                    || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != IxdaVan.MachineIdentity.MachineCode)
                    throw new IxdaVan.EditorNotImplementedException();
            }
           
                switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
                {
                    case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                        {
                            // The usage window is built by only raising a start bound and only
                            // lowering an end bound; without a ProtectionDate, DayLimit counts
                            // from year one.
                            dateTimeBegin =
                                (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null)
                                    ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                                    : new DateTime(1, 1, 1);

                            // The start begins at MinValue and the end at MaxValue, so a license
                            // with no dates or limits accepts any current time.
                            dateTimeEnd = DateTime.MinValue;
                            dateTimeNow = DateTime.MaxValue;

                            if (dateTimeEnd < dateTimeBegin)
                                dateTimeEnd = dateTimeBegin;

                            // The start becomes the latest of the protection, creation and
                            // activation dates.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null &&
                                dateTimeEnd < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                                dateTimeEnd = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                            {
                                if (dateTimeEnd < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                    dateTimeEnd = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;

                                // A positive ActivationLimit caps the end at activation plus that
                                // many days; null or zero adds no cap.
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null &&
                                    SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                                {
                                    if (dateTimeNow > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                        dateTimeNow = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                            SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }

                            // The expiration date caps the end only when UseExpirationDate is set.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null &&
                                SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                            {
                                if (dateTimeNow > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    dateTimeNow = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null
                                && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit > 0)
                            {
                                if (dateTimeNow > dateTimeBegin.AddDays(
                                    SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                    dateTimeNow = dateTimeBegin.AddDays(
                                    SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                            }

                            TimeSpan dayTimeSpan = new TimeSpan(1, 0, 0, 0);

                            DateTime currentDateTime = DateTime.Now.ToUniversalTime();
                            // The current UTC time passes if it is no earlier than one day before
                            // the start and no later than the end; license dates are compared as
                            // stored, since DateTime comparison ignores Kind. Example: protection
                            // day 0, creation day 2, activation day 5 with ActivationLimit 20,
                            // DayLimit 30 gives start day 5 and end min(25, 30) = day 25, so times
                            // from day 4 through day 25 pass.
                            if (dateTimeEnd > currentDateTime + dayTimeSpan || currentDateTime > dateTimeNow)
                            {
                                throw new IxdaVan.EditorMemberAccessException();
                            }
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                            {
                                throw new IxdaVan.EditorNullReferenceErrorException();
                            }
                        }
                        break;

                    case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                        {
                            // A subscription fails only when days left is known and used up and no
                            // extra days remain; an unknown DaysLeftByUsageType lets the call
                            // continue.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null
                                && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0d
                                &&
                                (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null
                                    || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d))
                                throw new NotSupportedException();
                        }
                        break;

                    // A license with no usage type, or a usage type not listed here, always fails.
                    case ObriNo.Licensing.Core.LicenseUsageType.None:
                        throw new NullReferenceException();

                    default:
                        throw new NullReferenceException();
                }

            IMetadata currentMetadata = IxdaVan.MetadataStylesheetManager.GetLayerMetadata(layer);
            if (currentMetadata == null)
                return;

            if (IxdaVan.MetadataEditCheck.IsMetadataEditable(currentMetadata) == false)
            {
                throw new ReadOnlyException(IxdaVan.StringLookup.Decrypt("", 58623));
            }

            // The cast assumes the metadata property set supports XML access and throws
            // InvalidCastException otherwise.
            IXmlPropertySet2 metadataPropertySet = (IXmlPropertySet2)currentMetadata.Metadata;
            string metadataXml = metadataPropertySet.GetXml(String.Empty);

            IxdaVan.Security.Data.SecurityData secData =
                SimpleMetadataManager.GetSecurityData(metadataXml);

            // Metadata without security data skips password handling and keeps its XML as read.
            if (secData != null)
            {
                string metadataNameTitle = String.Format(IxdaVan.StringLookup.Decrypt("", 60460), IxdaVan.MetadataStylesheetManager.GetLayerName(layer));

                // The prompt title is built from the layer name, and the returned security data is
                // used for both unprotecting and re-protecting.
                secData =
                        IxdaVan.SecurityManagerSingleton.Instance.GetPassword(secData, metadataNameTitle);

                secData.IsPasswordSaved = true;

                // At this point the variable holds unprotected XML; it is reused later for the
                // protected text.
                protectedXml = SimpleMetadataManager.GetUnprotectedXml(IxdaVan.MetadataStylesheetManager.GetLayerName(layer), metadataXml, secData);

                metadataPropertySet.SetXml(protectedXml);
            }

            // This first synchronization runs on readable XML, before the custom synchronizer and
            // before any re-protection.
            currentMetadata.Metadata = (IPropertySet)metadataPropertySet;
            currentMetadata.Synchronize(esriMetadataSyncAction.esriMSAOverwrite, 0);

            try
            {
                // A null custom synchronizer skips this step. Its failures are logged rather than
                // rethrown, so re-protection and the history entry still happen.
                CustomSynchronizer metadataSynchronizer = MetadataManagerCreator.CreateMetadataCustomSynchronizer();
                if (metadataSynchronizer != null)
                {
                    IPropertySet languageCountementType = currentMetadata.Metadata;
                    metadataSynchronizer.Synchronize(layer, languageCountementType);
                    currentMetadata.Metadata = languageCountementType;
                }
            }
            catch (Exception err)
            {
                Logger.Error(err, IxdaVan.StringLookup.Decrypt("", 61560));
            }

            // Unprotected metadata needs no second pass and only gets its history entry.
            if (secData == null)
            {
                UpdateHistoty(currentMetadata);
                return;
            }

            // The XML is re-read after the custom synchronizer so that its changes are included in
            // the protected form.
            metadataPropertySet = (IXmlPropertySet2)currentMetadata.Metadata;
            
            metadataXml = metadataPropertySet.GetXml(String.Empty);

            protectedXml = SimpleMetadataManager.GetProtectedXml(metadataXml, secData);
            
            metadataPropertySet.SetXml(protectedXml);

            currentMetadata.Metadata = (IPropertySet)metadataPropertySet;

            // The final synchronization of the re-protected XML runs with all the manager's
            // synchronizers off, and they are restored right afterwards from the saved states.
            previousStates = TurnOffAutoSynchronization();

            currentMetadata.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);

            TurnOnAutoSynchronization(previousStates);

            UpdateHistoty(currentMetadata);
        }

        /// <summary>
        /// Restores each synchronizer by name. A name missing from the dictionary gets the default
        /// false, so a synchronizer that failed to record its state ends up disabled.
        /// </summary>
        public void TurnOnAutoSynchronization(IDictionary<string,bool> previousStates)
        {
            if (MetadataSynchronizerManager == null)
                return;

            for (int i = 0; i < MetadataSynchronizerManager.NumSynchronizers; i++)
            {
                try
                {
                    bool state;
                    // Any failure for one index, including a null dictionary, is logged and the
                    // loop moves on to the next synchronizer.
                    previousStates.TryGetValue(MetadataSynchronizerManager.GetSynchronizer(i).Name, out state);

                    MetadataSynchronizerManager.SetEnabled(i, state);
                }
                catch (Exception err)
                {
                    Logger.Error(err);
                }
            }
        }

        /// <summary>
        /// Records each synchronizer's enabled state by name, then disables it, and returns an
        /// empty dictionary when no manager exists.
        /// </summary>
        public IDictionary<string, bool> TurnOffAutoSynchronization()
        {
            Dictionary<string, bool> previousStates = new Dictionary<string, bool>();

            if (MetadataSynchronizerManager == null)
                return previousStates;

            for (int i = 0; i < MetadataSynchronizerManager.NumSynchronizers; i++)
            {
                try
                {
                    // Add throws on a duplicate name before SetEnabled runs, so a second
                    // synchronizer with the same name is logged and left enabled.
                    previousStates.Add(MetadataSynchronizerManager.GetSynchronizer(i).Name,
                        MetadataSynchronizerManager.GetEnabled(i));

                    MetadataSynchronizerManager.SetEnabled(i, false);
                }
                catch (Exception err)
                {
                    Logger.Error(err);
                }
            }

            return previousStates;
        }

        /// <summary>
        /// Adds one history entry for the current Windows user, falling back to the anonymous
        /// identity name when none is returned.
        /// </summary>
        private void UpdateHistoty(IMetadata metadata)
        {
            if (HistoryExtension == null)
                return;
            try
            {
                System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent();
                MetadataEditor.AL.Data.HistoryData.Entry entry = new MetadataEditor.AL.Data.HistoryData.Entry();
                entry.ChangeType = IxdaVan.StringLookup.Decrypt("", 60735);
                entry.User = (user != null) ? user.Name : System.Security.Principal.WindowsIdentity.GetAnonymous().Name;
                // The date is local time formatted with the current culture's default pattern.
                entry.Date = (DateTime.Now).ToString();
                entry.Comment = Resources.MetadataSynchronizerExt_Message0;
                // Save failures and any exception while building the entry are logged and never
                // reach the caller.
                HistoryExtension.TrySaveDataHistory(metadata, entry);
            }
            catch (Exception err)
            {
                Logger.Error(err);
            }
        }
    }
}

namespace IxdaVan
{
    /// <summary>
    /// Each property reads the shared configuration instance on every access, so configuration
    /// changes are seen without caching.
    /// </summary>
    internal static class MetadataHistorySettings
    {
        public static bool HistoryEnabled
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MetadataEditor.TrackHistory.EnableHistory;
            }
        }

        public static bool ChangesInMxd
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MetadataEditor.TrackHistory.ChangesInMXD;
            }
        }

        public static bool ChangesMadeWithIdentifyPro
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MetadataEditor.TrackHistory.ChangesMadeWithIdentifyPro;
            }
        }

        public static bool EditSessions
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MetadataEditor.TrackHistory.EditSessions;
            }
        }

        public static bool ChangesInMetadata
        {
            get
            {
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MetadataEditor.TrackHistory.ChangesInMetadata;
            }
        }
    }
}
