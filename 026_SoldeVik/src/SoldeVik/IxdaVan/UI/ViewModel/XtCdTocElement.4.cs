/*
 * Keeps a tree of layer elements in step with their data sources, their search state and a
 * licensed change action. Reset and StopSearching walk down through group layers and act only on
 * leaves. Child property changes come back up as paired notifications on the parent, so aggregated
 * values such as FoundItemsCount and FullPath refresh in bindings. Disposal tears this down in a
 * set order: search cancellation first, then child subscriptions, then the children themselves,
 * then the change history. ValidateLicense checks the license time window before it records a
 * statistic and calls Change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using log4net;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.Internal;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.DataSourceData;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.FootPrint;
using SoldeVik.IxdaVan.Core.Logging;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging.FileLog;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;
using System.Windows.Threading;
using SoldeVik.Common.Licensing;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Statistics;
using ObriNo.Licensing.Core;
using IxdaVan;

#pragma warning disable 1591

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// <see cref="XtCdTocElement"/> represents <see cref="XtTwoWayTree"/>'s nodes (items, such as maps, layers, etc...)
    /// </summary>
    public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
    {
        #region Methods
        /// <summary>
        /// Group layers pass the reset to every child and return early, so the group raises no
        /// Children notification itself; its bindings refresh through OnChildElementPropertyChanged
        /// only if it has subscribed to its children.
        /// </summary>
        public void Reset()
        {
            if (IsGroupLayer)
            {
                foreach (XtCdTocElement child in SourceChildren)
                {
                    child.Reset();
                }
                return;
            }
            else if (!SearchInProgress)
            {
                // A leaf with a search in progress keeps its current data source and only raises
                // Children; otherwise it goes back to the history's original source and its path.
                DataSource = ChangesHistory.OriginalDataSource;
                SetFullPath(DataSource.FullPath, true);
                // Clearing the change kind means no alternative-source selection is pending after
                // a reset.
                _changeDatasourceByType = null;
            }
            OnPropertyChanged(nameof(Children));
        }

        /// <summary>
        /// Only leaves own a cancellation source, so a group just forwards the call; the
        /// null-conditional cancel makes a leaf that never searched a no-op.
        /// </summary>
        public void StopSearching()
        {
            if (IsGroupLayer)
            {
                foreach (var child in SourceChildren)
                {
                    child.StopSearching();
                }
            }
            else
            {
                _searchCancellationTokenSource?.Cancel();
            }
        }

        private void DisposeSearchCancellationTokenSource()
        {
            // Null-conditional, so an element that never started a search has nothing to dispose.
            _searchCancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Each call adds one handler per child and UnsubscribeFromChildrenEvents removes one per
        /// call, so calls must be paired or the parent receives duplicate notifications.
        /// </summary>
        private void SubscribeOnChildrenEvents()
        {
            foreach (XtCdTocElement child in SourceChildren)
            {
                child.PropertyChanged += OnChildElementPropertyChanged;
            }
        }

        private void UnsubscribeFromChildrenEvents()
        {
            foreach (XtCdTocElement child in SourceChildren)
            {
                child.PropertyChanged -= OnChildElementPropertyChanged;
            }
        }

        private void DisposeChildren()
        {
            foreach (XtCdTocElement child in SourceChildren)
            {
                child.Dispose();
            }
        }

        /// <summary>
        /// Maps one child property to a pair of parent notifications; for example, a child raising
        /// DataSource makes the parent raise both DataSource and FullPath. Names not listed are
        /// ignored.
        /// </summary>
        private void OnChildElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SearchInProgress))
            {
                OnPropertyChanged(new[] { nameof(SearchInProgress), nameof(FoundItemsCount) });
            }
            else if (e.PropertyName == nameof(FoundItemsCount) || e.PropertyName == nameof(Children))
            {
                OnPropertyChanged(new[] { nameof(FoundItemsCount), nameof(Children) });
            }
            else if (e.PropertyName == nameof(ChangesHistory))
            {
                OnPropertyChanged(new[] { nameof(ChangesHistory), nameof(DataSource) });
            }
            else if (e.PropertyName == nameof(DataSource))
            {
                OnPropertyChanged(new[] { nameof(DataSource), nameof(FullPath) });
            }
        }

        /// <summary>
        /// Applies a source picked from the history; a null source gives a null path through
        /// DataSource?.FullPath. Closes the popup and records the change as AlternativeSource.
        /// </summary>
        private void OnChangesHistoryDataSourceSelected(object sender, XtDataSource dataSource)
        {
            DataSource = dataSource;
            SetFullPath(DataSource?.FullPath, true);
            IsHistoryPopupOpen = false;
            _changeDatasourceByType = ChangeDatasourceByType.AlternativeSource;
        }

        private void OnChangesHistoryAutoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Senders that are not an ICollection are ignored, so FoundItemsCount keeps its last
            // value.
            if (!(sender is ICollection collection))
            {
                return;
            }

            // FoundItemsCount mirrors the collection's size after every change, e.g. three found
            // sources give a count of 3.
            FoundItemsCount = collection.Count;
        }
        #endregion Methods

        #region Implement IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The _disposed flag makes repeat calls no-ops; with disposing false only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // This ensures that any searching that was in progress will be disposed itself
                DisposeSearchCancellationTokenSource();
                // Unsubscribing before the children are disposed means any notifications they
                // raise while disposing are not forwarded to this element.
                UnsubscribeFromChildrenEvents();
                DisposeChildren();
                if (ChangesHistory != null)
                {
                    // The collection handler is removed through the same weak-event manager that
                    // holds it; the selection handler is a plain event and is detached directly
                    // before the history is disposed.
                    CollectionChangedEventManager.RemoveHandler(ChangesHistory.AutoInternal, OnChangesHistoryAutoCollectionChanged);
                    ChangesHistory.DataSourceSelected -= OnChangesHistoryDataSourceSelected;
                    ChangesHistory.Dispose();
                }
            }

            _disposed = true;
        }
        #endregion Implement IDisposable

        #region Implement ITreeModel

        /// <summary>
        /// A null parent means the root and returns this element's Children. Any object that is not
        /// an XtCdTocElement gets an empty sequence. For a tree element its SourceChildren are
        /// returned, with null swapped for an empty sequence.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            IEnumerable children;

            if (parent == null)
            {
                children = Children;
            }
            else
            {
                XtCdTocElement tocElement = parent as XtCdTocElement;


                if (!(parent is XtCdTocElement))
                {
                    children = Enumerable.Empty<XtCdTocElement>();
                }
                else
                {
                    IEnumerable<XtCdTocElement> tmp = tocElement.SourceChildren;

                    if (tmp == null)
                    {
                        tmp = Enumerable.Empty<XtCdTocElement>();
                    }

                    children = tmp;
                }
            }

            return children;
        }

        public bool HasChildren(object parent)
        {
            IEnumerable children = GetChildren(parent);
            // Null-checked because the root case passes Children through as it is; only
            // XtCdTocElement items count as children.
            return children != null && children.OfType<XtCdTocElement>().Any();
        }


        /// <summary>
        /// Blocks the calling thread for six seconds before building anything. It returns empty for
        /// non-group elements or items without sub-items. Otherwise each sub-item that passes
        /// FilterTocItem becomes a new element that shares this element's IO provider, data source
        /// manager and dispatcher.
        /// </summary>
        IEnumerable<XtCdTocElement> LoadChildrenDelayed()
        {
            Thread.Sleep(6000);


            if (!IsGroupLayer)
            {
                return Enumerable.Empty<XtCdTocElement>();
            }

            if ((!TocItem.HasSubItems))
            {
                return Enumerable.Empty<XtCdTocElement>();
            }

            var children = new List<XtCdTocElement>();
            foreach (var subItem in TocItem.SubItems)
            {
                var subTocItem = subItem;
                if (!FilterTocItem(subTocItem))
                    continue;
                children.Add(new XtCdTocElement(subTocItem, _ioProvider, _dataSourceManager,ModelDispatcher));
            }

            return children;
        }



        #endregion Implement ITreeModel


        #region Licensing

        private void ValidateLicense(object state)
        {
            // When the license needs a host ID, a missing ID or one that differs from the machine
            // code throws CastMismatchError before any date check.
            if(TimeLimitedLicense.Lic.NeedHostID) 
            if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
            {
                throw new CastMismatchError(); 
            }
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                // Perpetual and Trial share the window check. The lower bound starts at
                // ProtectionDate, or DateTime.MinValue when it is absent, and is raised to
                // CreationDate and ActivationDate when those are later.
                case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                    DateTime minDate = (TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null ? new DateTime(0001, 1, 1) : TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value);
                    DateTime expirationDate = DateTime.MinValue;
                    DateTime maxDate = DateTime.MaxValue;
                    if (expirationDate < minDate) expirationDate = minDate;
                    if (TimeLimitedLicense.Lic.CreationDate != null && expirationDate < TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        expirationDate = TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (expirationDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            expirationDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }
                        // The upper bound becomes the earliest of: activation plus ActivationLimit
                        // days, ExpirationDate when UseExpirationDate is set, and lower start plus
                        // DayLimit days. Example: protection at day 0, activation at day 9 with a
                        // limit of 30 and no other limits give a window from day 9 to day 39.
                        if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit > 0)
                        {
                            if (maxDate > ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays((int)TimeLimitedLicense.Lic.ActivationLimit))
                            {
                                maxDate = ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays((int)TimeLimitedLicense.Lic.ActivationLimit);
                            }
                        }
                    }
                    if(TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (maxDate > TimeLimitedLicense.Lic.ExpirationDate)
                        {
                            maxDate = (DateTime)TimeLimitedLicense.Lic.ExpirationDate;
                        }
                    }
                    if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit > 0)
                    {
                        if (maxDate > minDate.AddDays((int)TimeLimitedLicense.Lic.DayLimit))
                        {
                            maxDate = minDate.AddDays((int)TimeLimitedLicense.Lic.DayLimit);
                        }
                    }
                    // One day of tolerance applies before the lower bound. A current UTC time up
                    // to a day early still passes; any time past the upper bound throws
                    // AllocationFailure.
                    TimeSpan adjustmentTS = new TimeSpan(1, 0, 0, 0);
                    DateTime currentDate = DateTime.Now.ToUniversalTime();
                    if (expirationDate > currentDate + adjustmentTS || currentDate > maxDate)
                    {
                        throw new AllocationFailure();
                    }
                    if(TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                    {
                        throw new UnsupportedOperation();
                    }
                    break;
                // A subscription with no days-left value passes. Non-positive days left fall back
                // to the extra days; if those are missing or also non-positive,
                // NullReferenceException is thrown.
                case LicenseUsageType.Subscription:
                    if ((TimeLimitedLicense.Lic.DaysLeftByUsageType == null))
                    {
                        break;
                    }
                    TimeSpan dls = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                    if (dls.TotalSeconds <= 0)
                    {
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
                        {
                            throw new NullReferenceException();
                        }
                        dls = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                        if (dls.TotalSeconds <= 0)
                        {
                            throw new NullReferenceException();
                        }
                    }
                    break;
                // None throws NullTargetError, and any value not handled above throws
                // MemberLookupError.
                case LicenseUsageType.None:
                    throw new NullTargetError();
                default:
                    throw new MemberLookupError();
            }
            // Reached only when every check passes; it adds one to the Change statistic under the
            // tool's name before Change runs.
            StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Change, 1);
            Change();
        }

        #endregion Licensing
    }

    #pragma warning restore 1591
}
