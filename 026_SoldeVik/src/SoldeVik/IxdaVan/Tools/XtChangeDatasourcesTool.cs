/*
 * Checks a time-limited license and then replaces the data sources of ArcMap table-of-contents
 * layers and standalone tables. IsTocItemAppropriate decides whether an item, or any item nested
 * under it, is a data layer backed by a dataset name. SetDataSources runs the license checks first
 * and then calls SetDataSource once per replacement, recording a success or failure statistic for
 * each. Afterwards it refreshes the contents view and the map and marks the document dirty.
 * GetTocItemUnderlyingObject unwraps a wrapper into the ArcObjects layer or table that both paths
 * use. FixLinksConfig reads and writes straight through to the shared Configs.Instance settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using IxdaVan;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.Tools.Customization;
using Tuple = System.Tuple;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "Change Datasources")]
    internal sealed class XtChangeDatasourcesTool : XtBaseSimpleTool
    {
        #region Class Functionality

        public XtChangeDatasourcesTool() : base(ToolName.ChangeDatasource)
        {
        }

        /// <summary>
        /// A leaf qualifies when its underlying object is an IDataLayer whose DataSourceName is an
        /// IDatasetName. A group qualifies when any sub-item does, checked recursively through
        /// nested groups. A null item, a group with null or empty SubItems, or an item that is
        /// neither wrapper kind yields false.
        /// </summary>
        public static bool IsTocItemAppropriate(IXtTocItem tocItem)
        {
            if (tocItem == null)
                return false;
            if (tocItem.HasSubItems)
                return tocItem.SubItems != null && tocItem.SubItems.Any(IsTocItemAppropriate);
            return (GetTocItemUnderlyingObject(tocItem) as ESRI.ArcGIS.Carto.IDataLayer)?.DataSourceName is ESRI.ArcGIS.Geodatabase.IDatasetName;
        }

        public static void SetDataSources(IEnumerable<Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>> dataSourceReplacements)
        {
            // A host-bound license needs a stored host ID equal to MachineIdentity.MachineCode. If
            // it is missing or different, the method throws before any data source is touched.
            if (((TimeLimitedLicense) TimeLimitedLicense.Lic).NeedHostID)
            {
                var hostId = ((TimeLimitedLicense) TimeLimitedLicense.Lic).HostID;
                if (hostId == null || hostId.Value != MachineIdentity.MachineCode)
                    throw new InvalidCastFault167();
            }

            switch (((TimeLimitedLicense) TimeLimitedLicense.Lic).UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:

                    // Builds the allowed window from minStrictDate to maxStrictDate. minDate falls
                    // back to year 1 when there is no protection date. The lower bound is then
                    // raised to the latest of the protection, creation and activation dates.
                    var minDate = ((TimeLimitedLicense) TimeLimitedLicense.Lic).ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    var minStrictDate = DateTime.MinValue;
                    var maxStrictDate = DateTime.MaxValue;
                    if (minStrictDate < minDate) minStrictDate = minDate;

                    if (((TimeLimitedLicense) TimeLimitedLicense.Lic).CreationDate != null &&
                        minStrictDate < ((TimeLimitedLicense)TimeLimitedLicense.Lic).CreationDate.Value)
                    {
                        minStrictDate = ((TimeLimitedLicense)TimeLimitedLicense.Lic).CreationDate.Value;
                    }

                    if (((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationDate != null)
                    {
                        if (minStrictDate < ((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationDate.Value)
                            minStrictDate = ((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationDate.Value;

                        if (((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationLimit != null)
                        {
                            if (((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationLimit.Value > 0)
                            {
                                // A positive activation limit caps the upper bound at the
                                // activation day plus that many days. An activation on day D with
                                // a limit of 30 allows use through D+30. A zero or null limit
                                // leaves the bound unchanged.
                                if (maxStrictDate > ((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationDate.Value.AddDays(((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationLimit.Value))
                                {
                                    maxStrictDate = ((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationDate.Value.AddDays(((TimeLimitedLicense) TimeLimitedLicense.Lic).ActivationLimit.Value);
                                }
                            }
                        }
                    }

                    if (((TimeLimitedLicense) TimeLimitedLicense.Lic).ExpirationDate != null)
                    {
                        // The expiration date only caps the window when UseExpirationDate is set.
                        // A stored date alone has no effect.
                        if (((TimeLimitedLicense) TimeLimitedLicense.Lic).UseExpirationDate)
                        {
                            if (maxStrictDate > ((TimeLimitedLicense)TimeLimitedLicense.Lic).ExpirationDate.Value)
                            {
                                maxStrictDate = ((TimeLimitedLicense) TimeLimitedLicense.Lic).ExpirationDate.Value;
                            }
                        }
                    }

                    if (((TimeLimitedLicense) TimeLimitedLicense.Lic).DayLimit != null)
                    {
                        if (((TimeLimitedLicense) TimeLimitedLicense.Lic).DayLimit.Value > 0)
                        {
                            // DayLimit counts from minDate, the protection date or year 1, not
                            // from the raised lower bound. So a later creation or activation date
                            // does not extend this limit.
                            if (maxStrictDate > minDate.AddDays(((TimeLimitedLicense) TimeLimitedLicense.Lic).DayLimit.Value))
                            {
                                maxStrictDate = minDate.AddDays(((TimeLimitedLicense) TimeLimitedLicense.Lic).DayLimit.Value);
                            }
                        }
                    }

                    // The one-day allowance applies only to the lower bound. Current UTC may be up
                    // to 24 hours before minStrictDate and still pass, but any moment past
                    // maxStrictDate fails.
                    var deltaDate = new TimeSpan(1, 0, 0, 0);
                    var realTime = DateTime.Now;
                    var utcTime = realTime.ToUniversalTime();

                    if (minStrictDate > utcTime + deltaDate || utcTime > maxStrictDate)
                    {
                        throw new NotSupportedException();
                    }
                    else if (((TimeLimitedLicense) TimeLimitedLicense.Lic).UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new SystemException();
                    }
                    break;

                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A subscription fails only when DaysLeftByUsageType is set and not positive
                    // and ExtraDaysLeftByUsageType is null or not positive. A null
                    // DaysLeftByUsageType passes without further checks.
                    var value = ((TimeLimitedLicense) TimeLimitedLicense.Lic).DaysLeftByUsageType;
                    if (value != null && value.Value.TotalSeconds <= 0)
                    {
                        value = ((TimeLimitedLicense) TimeLimitedLicense.Lic).ExtraDaysLeftByUsageType;

                        if (value == null || value.Value.TotalSeconds <= 0)
                        {
                            throw new InvalidCastException();
                        }

                    }
                    break;

                // The None usage type and any unlisted type throw, so no replacement runs.
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new Exception();

                default:
                    throw new MemberAccessFault168();
            }


            // The license checks above run even when there is nothing to replace. A null or empty
            // sequence then returns without refreshing the views or dirtying the document.
            if (object.Equals(dataSourceReplacements, null) || !dataSourceReplacements.Any()) 
                return;

            foreach (var value in dataSourceReplacements)
            {
                try
                {
                    // Each replacement sits in its own try block, so one failure is logged and the
                    // loop goes on. RunResult is overwritten on every item, so afterwards it holds
                    // the outcome of the last item only.
                    SetDataSource(value.Item1, value.Item2.Clone(), value.Item3);
                    StatisticsRegistry.SetValue(ToolName.ChangeDatasource, StatisticsPropertyType.RunResult, RunResultType.Success);
                }
                catch (Exception e)
                {
                    StatisticsRegistry.SetValue(ToolName.ChangeDatasource, StatisticsPropertyType.RunResult, RunResultType.Failure);
                    Logger.Error(e, Resources.msg_FailedToSetDataSource);
                }
            }

            // Views are refreshed once, after the whole loop. Without an open document, the
            // replacements stay applied but nothing is redrawn or marked dirty.
            var mxDoc = ArcGisUtils.ArcMapDocument;
            if (mxDoc == null) 
                return;

            // Refreshing the contents view redraws the table of contents with the new sources.
            // Refreshing the active view redraws the map. Marking the document dirty lets ArcMap
            // treat it as modified.
            if (mxDoc.CurrentContentsView != null)
            {
                mxDoc.CurrentContentsView.Refresh(null);
            }
            if (mxDoc.ActiveView != null)
            {
                mxDoc.ActiveView.Refresh();    
            }
            ((IDocumentDirty)mxDoc).SetDirty();
        }

        /// <summary>
        /// Returns silently when either argument is null. The replacement goes through ReplaceName
        /// on whichever ArcObjects type the item unwraps to, a layer or a standalone table.
        /// ChangedDatasources is still incremented when the object is neither type, so it counts
        /// calls that get past the null check rather than actual replacements.
        /// </summary>
        private static void SetDataSource(IXtTocItem tocItem, XtDataSource dataSource, ChangeDatasourceByType? changeDatasourceBy)
        {
            if (tocItem == null || dataSource == null)
                return;

            var replacer = new ESRI.ArcGIS.Carto.DataSourceHelperClass();
            var val = GetTocItemUnderlyingObject(tocItem);

            var layer = val as ESRI.ArcGIS.Carto.ILayer;
            if (layer != null)
            {
                replacer.ReplaceName(layer, dataSource.Name, false);
            }
            else if (val is ESRI.ArcGIS.Carto.IStandaloneTable table)
            {
                replacer.ReplaceName(table, dataSource.Name, false);
            }
            StatisticsRegistry.IncrementValue(ToolName.ChangeDatasource, StatisticsPropertyType.ChangedDatasources, 1);

            // The DatasourceChangedBy statistic is appended only when the caller supplies a
            // reason.
            if (changeDatasourceBy != null)
            {
                StatisticsRegistry.AppendValue(ToolName.ChangeDatasource, StatisticsPropertyType.DatasourceChangedBy, changeDatasourceBy.Value, 1);
            }
        }

        /// <summary>
        /// Only layer and standalone-table wrappers unwrap. Anything else, such as a group, gives
        /// null. That makes IsTocItemAppropriate return false and makes SetDataSource replace
        /// nothing.
        /// </summary>
        public static object GetTocItemUnderlyingObject(IXtTocItem tocItem)
        {
            if (tocItem is IXtLayer layer)
                return layer.OriginalObject;
            if (tocItem is IXtStandaloneTable table)
                return table.OriginalObject;
            return null;
        }

        #endregion

        #region Tool Properties

        [XtCustomizableProperty(null)]
        public FixLinksConfig FixLinks { get; set; }

        /// <summary>
        /// Every property forwards to Configs.Instance.ChangeDatasources.FixLinks. Every instance
        /// of this class therefore reads and writes the same shared values and holds no state of
        /// its own.
        /// </summary>
        public sealed class FixLinksConfig
        {
            [XtCustomizableProperty(PreferableSearchFolder.WorkDirectory, Values = new object[] { PreferableSearchFolder.WorkDirectory, PreferableSearchFolder.AmendedLayerDirectory, PreferableSearchFolder.ArcMapDocumentDirectory }, RegistryKey = "startSearchFolder")]
            public PreferableSearchFolder StartSearchFolder
            {
                get { return Configs.Instance.ChangeDatasources.FixLinks.StartSearchFolder; }
                set { Configs.Instance.ChangeDatasources.FixLinks.StartSearchFolder = value; }
            }

            /// <summary>
            /// The Min of 1 is declared only on the attribute. The setter passes any value,
            /// including zero or a negative number, straight to the configuration.
            /// </summary>
            [XtCustomizableProperty(3, Min = 1, RegistryKey = "foldersNestingDepth")]
            public int FoldersNestingDepth
            {
                get { return Configs.Instance.ChangeDatasources.FixLinks.FoldersNestingDepth; }
                set { Configs.Instance.ChangeDatasources.FixLinks.FoldersNestingDepth = value; }
            }

            [XtCustomizableProperty(true, RegistryKey = "searchInSiblingsFolders")]
            public bool SearchInSiblingsFolders
            {
                get { return Configs.Instance.ChangeDatasources.FixLinks.SearchInSiblingsFolders; }
                set { Configs.Instance.ChangeDatasources.FixLinks.SearchInSiblingsFolders = value; }
            }

            [XtCustomizableProperty(false, RegistryKey = "searchInFoldersConnections")]
            public bool SearchInFoldersConnections
            {
                get { return Configs.Instance.ChangeDatasources.FixLinks.SearchInFoldersConnections; }
                set { Configs.Instance.ChangeDatasources.FixLinks.SearchInFoldersConnections = value; }
            }

            [XtCustomizableProperty(AutoCheckDataSourceType.DisableAutoCompleteButton, Values = new object[] { AutoCheckDataSourceType.EnableAutogenerateButton, AutoCheckDataSourceType.Checked, AutoCheckDataSourceType.DisableAutoCompleteButton }, RegistryKey = "autoCheckDataSource")]
            public AutoCheckDataSourceType AutoCheckDataSource
            {
                get { return Configs.Instance.ChangeDatasources.FixLinks.AutoCheckDataSource; }
                set { Configs.Instance.ChangeDatasources.FixLinks.AutoCheckDataSource = value; }
            }
        }

        #endregion
    }
}
