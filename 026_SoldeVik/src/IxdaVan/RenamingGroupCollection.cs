/*
 * Keeps a list of dataset groups, one per workspace, and routes renaming work to them. Each
 * dataset is matched to a group by comparing the group's anuv value case-insensitively with that
 * of a group built from the dataset's workspace. Every lookup also stores the chosen group on the
 * dataset's anuo. Bulk operations such as applying a mask, refreshing, sorting, clearing and
 * executing walk the groups in list order. ExecuteRenaming first validates the current license and
 * only then renames the checked datasets group by group, collecting the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SoldeVik.Common.Converters;
using License = SoldeVik.Common.Licensing.License;
using BriteTra.Executors;
using ESRI.ArcGIS.Geodatabase;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    internal class RenamingGroupCollection
    {
        /// <summary>
        /// Backing list for Groups; the constructor sets it, so it is never null unless replaced
        /// through the private setter.
        /// </summary>
        private List<DatasetGroup> groups;



        internal RenamingGroupCollection()
        {
            this.Groups = new List<DatasetGroup>();
        }



        internal List<DatasetGroup> Groups
        {
            get
            {
                return groups;
            }

            private set
            {
                groups = value;
            }
        }

        /// <summary>
        /// False for an empty collection; otherwise true as soon as any group reports errors.
        /// </summary>
        internal bool HasErrors
        {
            get
            {
                return this.Groups.Any(w => w.HasErrors);
            }
        }



        /// <summary>
        /// The lookup goes through GetOrCreateGroup, so even this check adds a new group when no
        /// workspace matches and sets dataset.anuo.
        /// </summary>
        internal bool Contains(RenamingDataset dataset)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }
            DatasetGroup grp = this.GetOrCreateGroup(dataset);
            return grp.qhh(dataset);
        }

        /// <summary>
        /// Null datasets are ignored rather than rejected, unlike Contains.
        /// </summary>
        internal void Add(RenamingDataset dataset)
        {
            if (dataset != null)
            {
                DatasetGroup grp = this.GetOrCreateGroup(dataset);
                grp.Add(dataset);
            }
        }

        internal void AddRange(IEnumerable<RenamingDataset> datasets)
        {
            if (datasets != null)
            {
                foreach (RenamingDataset ds in datasets)
                {
                    this.Add(ds);
                }
            }
        }

        /// <summary>
        /// Like Add, resolves the group through GetOrCreateGroup, so removing from an unknown
        /// workspace first creates an empty group for it.
        /// </summary>
        internal void Remove(RenamingDataset dataset)
        {
            if (dataset != null)
            {
                DatasetGroup grp = this.GetOrCreateGroup(dataset);
                grp.atjs(dataset);
            }
        }

        /// <summary>
        /// The mask context is built once and shared by all groups. maxCntValue is passed by ref,
        /// so each group sees the running value left by the groups before it.
        /// </summary>
        internal void ApplyMask(MaskSettings maskSettings, bool applyToChecked = true)
        {
            if (maskSettings == null)
            {
                throw new ArgumentNullException("maskSettings");
            }
            MaskFactory.MaskContext mk = MaskFactory.qeb(maskSettings.Mask, maskSettings.Counter, maskSettings.Searcher, maskSettings.Case);
            int maxCntValue = 0;

            foreach (DatasetGroup bgrp in this.Groups)
            {
                bgrp.qhh(maskSettings, mk, ref maxCntValue, applyToChecked);
            }
        }

        /// <summary>
        /// datasets must not be null, since its Count is read before any loop. Only datasets
        /// already bound to a group through anuo are processed, and results keep the input order.
        /// The counter value is carried across all of them by ref.
        /// </summary>
        internal List<RenamingDataset> ApplyMaskAndCollect(MaskSettings maskSettings, List<RenamingDataset> datasets, bool applyToChecked = true)
        {
            if (maskSettings == null)
            {
                throw new ArgumentNullException("maskSettings");
            }
            List<RenamingDataset> res = new List<RenamingDataset>(datasets.Count);
            int maxCntValue = 0;
            MaskFactory.MaskContext mk = MaskFactory.qeb(maskSettings.Mask, maskSettings.Counter, maskSettings.Searcher, maskSettings.Case);
            foreach (RenamingDataset ds in datasets)
            {
                if (ds.anuo != null)
                {
                    res.Add(ds.anuo.qhh(maskSettings, mk, ref maxCntValue, ds, applyToChecked));
                }
            }
            return res;
        }

        internal void RefreshAll()
        {
            foreach (DatasetGroup bgrp in this.Groups)
            {
                bgrp.qhh();
            }
        }

        /// <summary>
        /// Throws before any renaming if the license checks fail, so no dataset is touched on an
        /// invalid license.
        /// </summary>
        internal List<RenamingResultInfo> ExecuteRenaming(TrackCancelHelper trackCancel)
        {

            #region License

            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                // A license bound to a host must carry a HostID equal to this machine's code; a
                // missing HostID fails the same way as a mismatch.
                if (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new NotImplementedException();
                }
            }
            LicenseUsageType usageType = License.TimeLimitedLicense.Lic.UsageType;

            switch (usageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    #region Trial and Perpetual

                    // The protection date is the floor for the valid window; without one, it falls
                    // back to the earliest representable date.
                    DateTime minDate;
                    if (License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null)
                    {
                        minDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;
                    }
                    else
                    {
                        minDate = new DateTime(1, 1, 1);
                    }

                    DateTime calcLimitStartDate = DateTime.MinValue;    // Limit Start Date (>= Protection Date)
                    DateTime calcLimitFinishDate = DateTime.MaxValue;   // Limit Full Finish Date (<= Expiration Date)
                    // The start date becomes the latest of the protection, creation and activation
                    // dates that are present.
                    if (calcLimitStartDate < minDate)
                    {
                        calcLimitStartDate = minDate;
                    }
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (calcLimitStartDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            calcLimitStartDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (calcLimitStartDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            calcLimitStartDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        }
                        // The activation limit only counts when positive. For example, 30 days
                        // after activation caps the finish at activation + 30 unless an earlier
                        // cap applies.
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (calcLimitFinishDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    calcLimitFinishDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                    }
                    // The expiration date is ignored unless UseExpirationDate is set.
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (calcLimitFinishDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                calcLimitFinishDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                    }

                    // DayLimit counts from the protection date (minDate), not from activation. The
                    // finish date is the earliest of all applicable caps.
                    if (License.TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (calcLimitFinishDate > minDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                calcLimitFinishDate = minDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                    }

                    TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
                    DateTime dtNow = DateTime.Now;
                    DateTime dtNowUniversal = dtNow.ToUniversalTime();
                    // The start date may be up to one day later than the current UTC time. For
                    // example, a start 12 hours ahead still passes, but one 25 hours ahead throws.
                    // Any time after the finish date throws.
                    if (calcLimitStartDate > dtNowUniversal + oneDay || dtNowUniversal > calcLimitFinishDate)
                    {
                        throw new LicenseExpiredException3();
                    }

                    if (License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                    {
                        throw new LicenseInvalidException();
                    }
                    break;
                #endregion
                case LicenseUsageType.Subscription:
                    #region Subscription
                    // A missing DaysLeftByUsageType passes. Otherwise, when no time is left, a
                    // positive ExtraDaysLeftByUsageType is still required.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        if(License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null
                                || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                            {
                                throw new SystemException();
                            }
                        }
                    }
                    #endregion
                    break;
                case LicenseUsageType.None:
                    throw new MemberAccessException();
                default:
                    #region Fallback
                    throw new UnknownLicenseUsageException();
                    #endregion
            }


            #endregion License

            // The progress range is the number of checked, non-null datasets across all groups, so
            // each one can advance the tracker by one step.
            int cnt = Groups.SelectMany(w => w.anuu).Count(d => d != null && d.IsChecked);
            if (trackCancel != null)
            {
                trackCancel.MinRange = 0;
                trackCancel.MaxRange = cnt;
                trackCancel.StepValue = 1;
            }
            List<RenamingResultInfo> res = new List<RenamingResultInfo>(cnt);

            // Cancellation is checked only between groups; results are appended in group order.
            foreach (DatasetGroup bgrp in this.Groups)
            {
                if (trackCancel != null)
                {
                    trackCancel.VerifyCancellation<OperationCanceledException>();
                }
                res.AddRange(bgrp.qhh(trackCancel));
            }
            return res;
        }

        /// <summary>
        /// Each group sorts on its own; datasets are never reordered across groups.
        /// </summary>
        internal void SortAll<TKey>(Func<RenamingDataset, TKey> keySelector, SortOrder sortOrder)
        {
            foreach (DatasetGroup bw in this.Groups)
            {
                bw.qhh(keySelector, sortOrder);
            }
        }






        /// <summary>
        /// Each group's qhi runs before the list is emptied.
        /// </summary>
        internal void ClearAll()
        {
            foreach (DatasetGroup bgrp in this.Groups)
            {
                bgrp.qhi();
            }
            this.Groups.Clear();
        }



        /// <summary>
        /// A throwaway group is built from the dataset's workspace only to get its anuv for the
        /// case-insensitive match. It is kept only when no existing group matches. Either way, the
        /// dataset's anuo is pointed at the group returned.
        /// </summary>
        private DatasetGroup GetOrCreateGroup(RenamingDataset dataset)
        {
            IWorkspace ws = GetWorkspace(dataset.Dataset);
            DatasetGroup newGrp = new DatasetGroup(ws);

            DatasetGroup grp = this.Groups.FirstOrDefault(w => String.Equals(w.anuv, newGrp.anuv, StringComparison.OrdinalIgnoreCase));
            if (grp == null)
            {
                this.Groups.Add(newGrp);
                dataset.anuo = newGrp;
                return newGrp;
            }
            dataset.anuo = grp;
            return grp;
        }

        /// <summary>
        /// Returns null for a null dataset or when a COMException is thrown while reading the
        /// workspace. A dataset that is itself a workspace is returned as is.
        /// </summary>
        private static IWorkspace GetWorkspace(IDataset dataset)
        {
            try
            {
                if (dataset == null)
                {
                    return null;
                }
                if (dataset is IWorkspace)
                {
                    return dataset as IWorkspace;
                }
                return dataset.Workspace;
            }
            catch (COMException)
            {

            }
            return null;
        }
    }
}
