/*
 * Exposes a directory of GeoRSS files to ArcGIS as a plug-in workspace, and gates dataset access
 * behind a time-limited license. The constructor keeps the folder path only if the folder exists,
 * so every later member treats a null path as having no workspace. OpenDataset and
 * get_DatasetNames each run the same license checks: a host-ID match, then a date or subscription
 * test. Either exception stops the call before any dataset is created. Datasets are GeoRssDataset
 * objects built from the shared folder path, while CheckExtensionLicense runs a separate license
 * check and reports failure as a COMException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using ObriNo.Licensing.Core;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.Core.GeoRss;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Licensing;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
    [ComVisible(false)]
    sealed class GeoRssWorkspace : IPlugInLicense, IPlugInWorkspaceHelper, IPlugInMetadataPath
    {
        /// <summary>
        /// Stays null when the constructor's folder does not exist, which makes OpenDataset,
        /// get_DatasetNames and get_MetadataPath return null.
        /// </summary>
        private readonly string _workspace;

        public GeoRssWorkspace(string workspace)
        {
            // The folder's existence is tested only here, at construction; later removal of the
            // folder is not re-checked.
            if (Directory.Exists(workspace))
                _workspace = workspace;
        }

        /// <summary>
        /// Reports to ArcGIS that object IDs are record numbers.
        /// </summary>
        public bool OIDIsRecordNumber
        {
            get { return true; }
        }

        /// <summary>
        /// Checks the license first, then returns a GeoRssDataset for the name, or null when there
        /// is no workspace or the name is null or empty.
        /// </summary>
        public IPlugInDatasetHelper OpenDataset(string localName)
        {
            var lic = TimeLimitedLicense.Lic;
            // A license bound to a machine must carry a host ID equal to this machine's code; a
            // missing or different ID throws PlatformNotSupportedException.
            if (lic.NeedHostID)
            {
                int? hostId = lic.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new PlatformNotSupportedException();
            }

            switch (lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    DateTime? protectionDate = lic.ProtectionData.ProtectionDate;
                    // Without a protection date, start is 1 January of year 1, which equals
                    // DateTime.MinValue, so the next test leaves validFrom unchanged.
                    DateTime start = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    // The window starts fully open and each present license date narrows it:
                    // validFrom takes the latest of start, creation and activation dates, and
                    // validTo takes the earliest limit.
                    if (validFrom < start)
                        validFrom = start;
                    if (lic.CreationDate.HasValue && validFrom < lic.CreationDate.Value)
                        validFrom = lic.CreationDate.Value;
                    if (lic.ActivationDate.HasValue)
                    {
                        if (validFrom < lic.ActivationDate.Value)
                            validFrom = lic.ActivationDate.Value;
                        // Example: activation on 1 March with a limit of 30 days sets validTo to
                        // 31 March; an expiration date of 15 March with UseExpirationDate set then
                        // lowers it to 15 March.
                        if (lic.ActivationLimit.HasValue && lic.ActivationLimit.Value > 0
                            && validTo > lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value))
                            validTo = lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value);
                    }
                    if (lic.ExpirationDate.HasValue && lic.UseExpirationDate && validTo > lic.ExpirationDate.Value)
                        validTo = lic.ExpirationDate.Value;
                    // DayLimit counts from start, not from activation, so with no protection date
                    // it counts from year 1.
                    if (lic.DayLimit.HasValue && lic.DayLimit.Value > 0 && validTo > start.AddDays(lic.DayLimit.Value))
                        validTo = start.AddDays(lic.DayLimit.Value);

                    DateTime now = DateTime.Now.ToUniversalTime();
                    // A start date up to one day in the future is accepted, so validFrom at now
                    // plus 20 hours passes but now plus 25 hours throws.
                    if (validFrom > now + new TimeSpan(1, 0, 0, 0) || now > validTo)
                        throw new UnauthorizedAccessException();
                    if (lic.UsageType == default(LicenseUsageType))
                        throw new UnauthorizedAccessException();
                    break;
                }
                case LicenseUsageType.Subscription:
                {
                    TimeSpan? daysLeft = lic.DaysLeftByUsageType;
                    // Passes when days left is unknown or positive; once it reaches zero or less,
                    // it passes only if positive extra days remain.
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        TimeSpan? extraDaysLeft = lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new UnauthorizedAccessException();
                    }
                    break;
                }
                case LicenseUsageType.None:
                    throw new UnauthorizedAccessException();
                default:
                    throw new UnauthorizedAccessException();
            }
            
            return (_workspace != null && !string.IsNullOrEmpty(localName))
                ? new GeoRssDataset(_workspace, localName)
                : null;
        }

        public bool RowCountIsCalculated
        {
            get { return true; }
        }

        /// <summary>
        /// Runs the same license checks as OpenDataset, then lists the folder's GeoRSS files as
        /// datasets for the any and table types only.
        /// </summary>
        public IArray get_DatasetNames(esriDatasetType DatasetType)
        {
            var lic = TimeLimitedLicense.Lic;
            if (lic.NeedHostID)
            {
                int? hostId = lic.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new PlatformNotSupportedException();
            }

            switch (lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    DateTime? protectionDate = lic.ProtectionData.ProtectionDate;
                    DateTime start = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    if (validFrom < start)
                        validFrom = start;
                    if (lic.CreationDate.HasValue && validFrom < lic.CreationDate.Value)
                        validFrom = lic.CreationDate.Value;
                    if (lic.ActivationDate.HasValue)
                    {
                        if (validFrom < lic.ActivationDate.Value)
                            validFrom = lic.ActivationDate.Value;
                        if (lic.ActivationLimit.HasValue && lic.ActivationLimit.Value > 0
                            && validTo > lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value))
                            validTo = lic.ActivationDate.Value.AddDays(lic.ActivationLimit.Value);
                    }
                    if (lic.ExpirationDate.HasValue && lic.UseExpirationDate && validTo > lic.ExpirationDate.Value)
                        validTo = lic.ExpirationDate.Value;
                    if (lic.DayLimit.HasValue && lic.DayLimit.Value > 0 && validTo > start.AddDays(lic.DayLimit.Value))
                        validTo = start.AddDays(lic.DayLimit.Value);

                    DateTime now = DateTime.Now.ToUniversalTime();
                    if (validFrom > now + new TimeSpan(1, 0, 0, 0) || now > validTo)
                        throw new UnauthorizedAccessException();
                    if (lic.UsageType == default(LicenseUsageType))
                        throw new UnauthorizedAccessException();
                    break;
                }
                case LicenseUsageType.Subscription:
                {
                    TimeSpan? daysLeft = lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        TimeSpan? extraDaysLeft = lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new UnauthorizedAccessException();
                    }
                    break;
                }
                case LicenseUsageType.None:
                    throw new UnauthorizedAccessException();
                default:
                    throw new UnauthorizedAccessException();
            }
            
            if (string.IsNullOrEmpty(_workspace))
                return null;

            IEnumerable<string> files;
            switch (DatasetType)
            {
                case esriDatasetType.esriDTAny:
                case esriDatasetType.esriDTTable:
                    // Searches only the top level of the folder and keeps files that
                    // GeoRssFeed.IsGeoRss accepts; the filter runs lazily when the sequence is
                    // enumerated.
                    files = Directory.GetFiles(_workspace).Where(filePath => GeoRssFeed.IsGeoRss(filePath));
                    break;
                default:
                    return null;
            }

            // When nothing matches, it returns null rather than an empty array.
            if (files == null || !files.Any())
                return null;

            var names = new ArrayClass();
            foreach (string filePath in files)
            {
                // Each dataset is built from the full file path found by Directory.GetFiles.
                names.Add(new GeoRssDataset(_workspace, filePath));
            }

            return names;
        }

        /// <summary>
        /// Returns a new native type for every call, whatever the dataset type or name.
        /// </summary>
        public INativeType get_NativeType(esriDatasetType DatasetType, string localName)
        {
            return new GeoRssNativeType();
        }

        public string get_MetadataPath(string localName)
        {
            // Joins the folder with the name plus the metadata extension, so a folder "C:\data"
            // and the name "quakes" give "C:\data\quakes" followed by that extension.
            return string.IsNullOrEmpty(_workspace)
                ? null
                : Path.Combine(_workspace, string.Format("{0}{1}", localName, Strings.MetadataFileExtension));
        }

        public void AddLicenseRef()
        {
        }

        public void CheckExtensionLicense()
        {
            // Turns a failed license check into a COMException that carries the not-licensed
            // resource message and a fixed HRESULT.
            if (!TimeLimitedLicense.Check(false, true))
                throw new COMException(ArcCmdRes.SoldeVik_NotLicensed, -2147220959);
        }

        public void ReleaseLicenseRef()
        {
        }
    }
}
