/*
 * Serves a folder of GPX files to ArcGIS as a plug-in workspace, keeping one
 * GpxPlugInDatasetHelper per file in a cache keyed by the lower-cased full path. OpenDataset and
 * get_DatasetNames each first validate the time-limited license (host binding, date window or
 * subscription days) and only then touch the file system. OpenDataset reopens a cached file when
 * its last write time has moved forward, while get_DatasetNames reconciles the cache with the
 * directory listing. OnRename and OnDelete re-key or close cached entries, and OpenAndAdd and
 * CloseAndRemove are the only places where helpers are created or closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ObriNo.Licensing.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource
{
    /// <summary>
    /// Workspace helper for one directory, hidden from COM, that hands out cached per-file dataset
    /// helpers and enforces the license before listing or opening them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class GpxPlugInWorkspaceHelper : IPlugInWorkspaceEvent, IPlugInLicense, IPlugInWorkspaceHelper, IPlugInMetadata
    {
        /// <summary>
        /// Directory containing the GPX files; every dataset key is built with Path.Combine from
        /// this value.
        /// </summary>
        private readonly string m_path;
        /// <summary>
        /// Cache from lower-cased full file path to its open helper; lower-casing makes lookups
        /// insensitive to the casing ArcGIS passes in, so every caller must build keys the same
        /// way.
        /// </summary>
        private IDictionary<string, GpxPlugInDatasetHelper> m_datasets = new Dictionary<string, GpxPlugInDatasetHelper>();

        /// <summary>
        /// Constructor
        /// </summary>
        public GpxPlugInWorkspaceHelper(string path)
        {
            // A null, empty or whitespace-only path is rejected here, so m_path is always
            // non-blank afterwards.
            if (!string.IsNullOrWhiteSpace(path))
            {
                m_path = path;
            }
            else
            {
                throw (new ArgumentNullException(""));
            }
        }

        /// <summary>
        /// Always true: row object IDs are reported as record numbers within the file.
        /// </summary>
        public bool OIDIsRecordNumber
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the cached helper for a file named relative to m_path after the license passes;
        /// a failed Check returns null, while other license failures throw, and a null or empty
        /// name returns null.
        /// </summary>
        public IPlugInDatasetHelper OpenDataset(string name)
        {
            bool require_time_limited_license = true;
            // The license check comes before the name test, so even an empty name returns null
            // when unlicensed.
            if (require_time_limited_license && !SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true))
                return null;
            if (!string.IsNullOrEmpty(name))
            {
                // When the license is bound to a host, a missing HostID or one different from this
                // machine's code fails the call.
                bool need_machine_restriction = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID;
                if (need_machine_restriction
                    && (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.HasValue
                        || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode))
                    throw new InvalidCastException();
                // Perpetual and Trial licenses are checked against a date window, Subscription
                // against remaining days, and None or any other usage type throws.
                switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
                {
                    case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                        {
                            // A missing protection date falls back to the first representable day,
                            // so it never narrows the window.
                            DateTime frst_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData
                                .ProtectionDate ?? new DateTime(1, 1, 1);
                            // The window opens at the latest of the protection, creation and
                            // activation dates and closes at the earliest of the limits applied
                            // below.
                            DateTime start_day = DateTime.MinValue;
                            DateTime end_day = DateTime.MaxValue;
                            if (start_day < frst_day)
                                start_day = frst_day;
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null)
                                if (start_day < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                                    start_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                            {
                                if (start_day < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                    start_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                                // Only a positive activation limit caps the window; zero or a
                                // missing value leaves the end unchanged.
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                        if (end_day > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                            end_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                            // An expiration date counts only when UseExpirationDate is set.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null)
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                                    if (end_day > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                        end_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            // The day limit counts from the protection date; for example, with the
                            // protection date on day D and DayLimit 30, the window ends at D + 30
                            // unless an earlier limit already applies.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                                    if (end_day > frst_day.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                        end_day = frst_day.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                            // One day of tolerance applies only to the start: a clock up to 24
                            // hours before start_day still passes, but there is no grace after
                            // end_day.
                            TimeSpan TOLERANCE = new TimeSpan(1, 00, 00, 00);
                            DateTime now;
                            now = DateTime.Now;
                            now = now.ToUniversalTime();
                            // The current time is converted to UTC before both comparisons.
                            if (start_day <= now + TOLERANCE && now <= end_day)
                            {
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                                    throw new global::IxdaVan.StubbedFeatureFault();
                                break;
                            }
                            else
                                throw new NotImplementedException();
                        }
                    // A subscription with no remaining-days value passes; otherwise the regular
                    // days must be positive, or, once they are used up, the extra days must be.
                    case LicenseUsageType.Subscription:
                        {
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                            {
                                TimeSpan days_left;
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue)
                                    days_left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                                else
                                    throw new InvalidOperationException();
                                // For example, zero regular days with three extra days left
                                // passes, while zero of both throws.
                                if (days_left.TotalSeconds <= 0)
                                {
                                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue)
                                        days_left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                                    else
                                        throw new InvalidOperationException();
                                    if (days_left.TotalSeconds <= 0)
                                        throw new InvalidOperationException();
                                }
                            }
                            break;
                        }
                    case LicenseUsageType.None:
                        throw new NullReferenceException();
                    default:
                        throw new NullReferenceException();
                }
                // The key is the combined path lower-cased with the current culture, matching how
                // get_DatasetNames, OnRename and OnDelete build keys.
                string full_features_class_path = Path.Combine(m_path, name);
                string lower_cased_features_class_path = full_features_class_path.ToLower();
                if (m_datasets.ContainsKey(lower_cased_features_class_path))
                {
                    GpxPlugInDatasetHelper helper = m_datasets[lower_cased_features_class_path];
                    // A file written since the helper was created is closed and reopened, so
                    // callers see current content; an unchanged or older time keeps the cached
                    // helper.
                    DateTime new_time = File.GetLastWriteTimeUtc(full_features_class_path);
                    if (new_time > helper.LastWriteTime)
                    {
                        //update required
                        CloseAndRemove(lower_cased_features_class_path);
                        OpenAndAdd(lower_cased_features_class_path, full_features_class_path);
                    }
                }
                else
                {
                    OpenAndAdd(lower_cased_features_class_path, full_features_class_path);
                }
                // If OpenAndAdd logged a construction failure, no entry exists and this indexer
                // throws KeyNotFoundException.
                return m_datasets[lower_cased_features_class_path];
            }
            return null;
        }

        /// <summary>
        /// Always true, so the row count is reported as computed by the dataset helpers.
        /// </summary>
        public bool RowCountIsCalculated
        {
            get { return true; }
        }

        /// <summary>
        /// Performs the same license checks as OpenDataset, throwing different exception types,
        /// then lists GPX files and synchronizes the cache with the directory.
        /// </summary>
        public IArray get_DatasetNames(esriDatasetType datasetType)
        {
            // There is no call to TimeLimitedLicense.Check here, only the host binding and the
            // usage-type checks that follow.
            bool require_time_limited_license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID;
            if (require_time_limited_license && (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.HasValue
                || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode))
                throw new global::IxdaVan.AllocationFault();
            switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        DateTime frst_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData
                            .ProtectionDate ?? new DateTime(1, 1, 1);
                        DateTime start_day = DateTime.MinValue;
                        DateTime end_day = DateTime.MaxValue;
                        if (start_day < frst_day)
                            start_day = frst_day;
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null)
                            if (start_day < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                                start_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (start_day < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                start_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                    if (end_day > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                        end_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null)
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                                if (end_day > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    end_day = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                                if (end_day > frst_day.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                    end_day = frst_day.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                        TimeSpan TOLERANCE = new TimeSpan(1, 00, 00, 00);
                        DateTime now;
                        now = DateTime.Now;
                        now = now.ToUniversalTime();
                        // Same window rule as in OpenDataset: up to one day early is accepted at
                        // the start, nothing past the end.
                        if (start_day <= now + TOLERANCE && now <= end_day)
                        {
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                                throw new global::IxdaVan.InvalidSequenceFault();
                            break;
                        }
                        else
                            throw new NotSupportedException();
                    }
                case LicenseUsageType.Subscription:
                    {
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        {
                            TimeSpan days_left;
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue)
                                days_left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                            else
                                throw new NotImplementedException();
                            if (days_left.TotalSeconds <= 0)
                            {
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue)
                                    days_left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                                else
                                    throw new NotImplementedException();
                                if (days_left.TotalSeconds <= 0)
                                    throw new NotImplementedException();
                            }
                        }
                        break;
                    }
                case LicenseUsageType.None:
                    throw new NullReferenceException();
                default:
                    throw new global::IxdaVan.UnimplementedFault();
            }
            IEnumerable<string> all_gpx_files;
            // Only the Any and Table dataset types are listed; any other type returns null without
            // touching the cache.
            switch (datasetType)
            {
                case esriDatasetType.esriDTAny:
                case esriDatasetType.esriDTTable:
                    // Directory.GetFiles returns paths prefixed with m_path, so lower-casing them
                    // yields the same keys that Path.Combine produces elsewhere.
                    all_gpx_files = Directory.GetFiles(m_path).Where(p => GpxUtils.IsGpx(p));
                    break;
                default:
                    return null;
            }

            // With no GPX files, null is returned and stale cache entries are not closed on this
            // call.
            if (all_gpx_files == null || !all_gpx_files.Any())
                return null;

            // Starts with every cached key and strikes out each one still present on disk, so what
            // remains afterwards is files that have disappeared.
            List<string> datasets_to_be_removed = new List<string>(m_datasets.Keys);
            foreach (var full_feature_class_path in all_gpx_files)
            {
                string lower_case_feature_class_path = full_feature_class_path.ToLower();
                if (m_datasets.ContainsKey(lower_case_feature_class_path))
                {
                    // Existing entries are kept as they are; unlike OpenDataset, this pass does
                    // not compare last write times.
                    datasets_to_be_removed.Remove(lower_case_feature_class_path);
                }
                else
                {
                    //open and add
                    OpenAndAdd(lower_case_feature_class_path, full_feature_class_path);
                }
            }
            // Helpers for files no longer in the directory are closed and dropped.
            foreach (var path in datasets_to_be_removed)
            {
                CloseAndRemove(path);
            }

            // The result holds every cached helper, which leaves out files whose helper failed to
            // open.
            return m_datasets.Values.ToEsriArray();
        }

        /// <summary>
        /// Returns a new native type object on every call, whatever the dataset type or name.
        /// </summary>
        public INativeType get_NativeType(esriDatasetType datasetType, string localName)
        {
            return new GpxDatasetNativeType();
        }

        /// <summary>
        /// Always false, and set_Metadata below ignores what it is given.
        /// </summary>
        public bool CanEditMetadata
        {
            get { return false; }
        }

        /// <summary>
        /// Builds read-only XML metadata from the cached helper for one class; localName is split
        /// on ':' with the first part as the file name and the last part as the class name, so a
        /// name without a colon uses the whole string for both.
        /// </summary>
        public IPropertySet get_Metadata(string localName)
        {
            string[] split = localName.Split(new char[] { ':' });
            string select = split.First();
            string name = split.Last();
            string full_feature_class_path = Path.Combine(this.m_path, select).ToLower();
            // The file must already be cached, through OpenDataset or get_DatasetNames; otherwise
            // KeyNotFoundException is thrown.
            GpxPlugInDatasetHelper helper = m_datasets[full_feature_class_path];
            int class_id = helper.get_ClassIndex(name);
            IEnvelope extent = helper.GetClassExtent(class_id);
            string description = split.Length == 1 ? "" : "";
            string keywords = helper.Keywords;
            string keywords_xml = string.IsNullOrWhiteSpace(keywords) ? string.Empty : string.Concat("", keywords, "");
            XmlPropertySetClass prop;
            prop = new XmlPropertySetClass();
            // Extent bounds are formatted with the invariant culture so the decimal separator does
            // not depend on the user's locale.
            prop.SetXml("<metadata xml:lang=\"en\">" +
                "<Esri><CreaDate></CreaDate><CreaTime></CreaTime><ArcGISFormat>1.0</ArcGISFormat><SyncOnce>TRUE</SyncOnce><ModDate></ModDate><ModTime></ModTime></Esri>" +
                "<dataIdInfo><idCitation><resTitle>" + name +
                "</resTitle></idCitation>" +
                Convert.ToString(extent.XMin, CultureInfo.InvariantCulture) + "" +
                Convert.ToString(extent.XMax, CultureInfo.InvariantCulture) + "" +
                Convert.ToString(extent.YMin, CultureInfo.InvariantCulture) + "" +
                Convert.ToString(extent.YMax, CultureInfo.InvariantCulture) + "" +
                helper.Version + "" +
                keywords_xml + "" +
                description +
                "</dataIdInfo></metadata>");
            return prop;
        }

        public void set_Metadata(string localName, IPropertySet Metadata)
        {

        }

        public void AddLicenseRef()
        {

        }

        /// <summary>
        /// Checks license 
        /// </summary>
        public void CheckExtensionLicense()
        {
            bool require_time_limited_license = true;
            if (require_time_limited_license && !SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true))
                throw new COMException(SoldeVik.IxdaVan.ArcGIS.Commands.ArcCmdRes.SoldeVik_NotLicensed, -2147220959);
        }

        public void ReleaseLicenseRef()
        {

        }

        /// <summary>
        /// Moves the existing helper to the new key without reopening it; a missing old key throws
        /// KeyNotFoundException and an already-cached new key makes Add throw ArgumentException.
        /// </summary>
        public void OnRename(string oldName, string newName)
        {
            // The old entry is looked up and removed before the new key is built, so both names go
            // through the same combine-and-lower step.
            string lower_cased_for = Path.Combine(this.m_path, oldName).ToLower();
            GpxPlugInDatasetHelper helper = m_datasets[lower_cased_for];
            m_datasets.Remove(lower_cased_for);
            lower_cased_for = Path.Combine(this.m_path, newName).ToLower();
            m_datasets.Add(lower_cased_for, helper);
        }

        /// <summary>
        /// Closes and drops the helper for a deleted file; a name that is not cached throws
        /// KeyNotFoundException from CloseAndRemove.
        /// </summary>
        public void OnDelete(string dataset)
        {
            string lower_cased_dataset = Path.Combine(this.m_path, dataset).ToLower();
            CloseAndRemove(lower_cased_dataset);
        }

        /// <summary>
        /// Creates a helper for the file and caches it; any construction error is logged and
        /// swallowed, leaving the key absent.
        /// </summary>
        private void OpenAndAdd(string lower_cased_feature_class_path, string full_feature_class_path)
        {
            try
            {
                var helper = new GpxPlugInDatasetHelper(full_feature_class_path, this);
                // Dictionary.Add throws if the key already exists, so callers remove or check the
                // key before calling.
                m_datasets.Add(lower_cased_feature_class_path, helper);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
            }
        }

        /// <summary>
        /// Closes the helper before dropping it so the file is released; the key must exist or the
        /// indexer throws before anything is removed.
        /// </summary>
        private void CloseAndRemove(string lower_cased_feature_class_path)
        {
            m_datasets[lower_cased_feature_class_path].Close();
            m_datasets.Remove(lower_cased_feature_class_path);
        }
    }
}
