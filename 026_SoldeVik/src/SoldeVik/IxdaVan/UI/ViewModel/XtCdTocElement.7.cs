/*
 * Holds part of a tree view model for layer elements. It loads child elements off the UI thread
 * and fills the observable child list on the model's dispatcher, and it flattens group layers into
 * their leaf elements. To apply a changed data source, it first checks the time-limited license:
 * the host binding, then either the date window or the remaining subscription days. It then takes
 * the first selected element's data source as the reference and asks _ioProvider which TOC
 * elements it applies to. SearchAll searches those elements, grouped by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Collections;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using static SoldeVik.Common.Licensing.License;
using ObriNo.Licensing.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, global::IxdaVan.IDispatcherHolder
    {
        #region Methods

        private async Task LoadModelAsync()
        {
            // Children are built on a thread-pool thread, and the collection is changed only on
            // ModelDispatcher, because a bound UI collection must be changed on its owning thread.
            var children = await Task.Run<IEnumerable<XtCdTocElement>>(LoadChildrenDelayed);

            // BeginInvoke queues the update without waiting, so the task returned by
            // LoadModelAsync can complete before the children appear. The element and the children
            // are passed in as arguments instead of being captured.
            ModelDispatcher.BeginInvoke((Action<XtCdTocElement, IEnumerable<XtCdTocElement>>)((tocElement, children2) =>
            {
                // The view's source collection is assumed to be an ObservableCollection; otherwise
                // list is null and Clear throws. Clearing first makes a repeated load replace the
                // children rather than append to them.
                var list = tocElement.Children.SourceCollection as ObservableCollection<XtCdTocElement>;
                list.Clear();

                foreach (var child in children2)
                {
                    list.Add(child);
                }

                // Subscribing after the list is filled means the subscription covers the new
                // children.
                tocElement.SubscribeOnChildrenEvents();
            }), new object[2] { this, children });
        }

        /// <summary>
        /// Lazily yields non-group elements depth-first; group layers themselves are never yielded,
        /// only their descendants. For example, [A, G{B, H{C}}, D] yields A, B, C, D.
        /// </summary>
        private static IEnumerable<XtCdTocElement> FlattenElements(IEnumerable<XtCdTocElement> elements)
        {
            foreach (XtCdTocElement child in elements)
            {
                if (child.IsGroupLayer)
                {
                    foreach (XtCdTocElement item in FlattenElements(child.SourceChildren))
                    {
                        yield return item;
                    }

                    continue;
                }

                yield return child;
            }
        }

        #endregion

        #region IToElement members

        /// <summary>
        /// Applies the modified data sources to all layers.
        /// </summary>
        public async Task ApplyDataSource(XtCdTocControlVM tocControl)
        {
            // For a host-bound license, a missing or different host ID stops the operation before
            // any layer is touched.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!TimeLimitedLicense.Lic.HostID.HasValue
                    || TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode)
                {
                    throw new global::IxdaVan.ConversionError();
                }
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    // The valid window starts at the latest of the protection, creation and
                    // activation dates. It ends at the earliest of activation plus the activation
                    // limit, the expiration date (when used), and protection plus the day limit.
                    // For example, with protection at day 0, a day limit of 30 and nothing else
                    // set, the window runs from day 0 to day 30.
                    var protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue
                        ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1);
                    var startDate = DateTime.MinValue;
                    var endDate = DateTime.MaxValue;

                    // Because startDate begins at MinValue, a missing protection date (year 1)
                    // never moves the start.
                    if (startDate < protectionDate)
                    {
                        startDate = protectionDate;
                    }

                    if (TimeLimitedLicense.Lic.CreationDate.HasValue
                        && startDate < TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        startDate = TimeLimitedLicense.Lic.CreationDate.Value;
                    }

                    if (TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (startDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            startDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }

                        // A zero or negative limit is ignored, so that rule leaves the end
                        // unchanged.
                        if (TimeLimitedLicense.Lic.ActivationLimit.HasValue
                            && TimeLimitedLicense.Lic.ActivationLimit.Value > 0
                            && endDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                        {
                            endDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }

                    if (TimeLimitedLicense.Lic.ExpirationDate.HasValue
                        && TimeLimitedLicense.Lic.UseExpirationDate
                        && endDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                    {
                        endDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                    }

                    if (TimeLimitedLicense.Lic.DayLimit.HasValue
                        && TimeLimitedLicense.Lic.DayLimit.Value > 0
                        && endDate > protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                    {
                        endDate = protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                    }

                    // The one-day tolerance applies only to the start, so a start up to a day
                    // ahead of UTC now still passes; the end gets no tolerance.
                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();

                    if (!(startDate <= now + tolerance) || !(now <= endDate))
                    {
                        throw new global::IxdaVan.NullAccessError();
                    }

                    if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                    {
                        throw new SystemException();
                    }

                    break;
                }
                case LicenseUsageType.Subscription:
                    // A subscription fails only when its regular days are used up and its extra
                    // days are missing or used up. A missing DaysLeftByUsageType passes.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue
                        && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0d)
                    {
                        if (!TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.HasValue
                            || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d)
                        {
                            throw new global::IxdaVan.RuntimeFault();
                        }
                    }

                    break;
                // A None usage type and any unlisted usage type both throw, so only the three
                // handled types reach the search.
                case LicenseUsageType.None:
                    throw new MemberAccessException();
                default:
                    throw new SystemException();
            }

            // First() throws if nothing is selected; a null first element returns silently through
            // the null reference data source.
            var selectedLayer = tocControl.SelectedElements.First();

            var referenceDataSource = selectedLayer != null
                    ? selectedLayer.DataSource
                    : null;

                if (referenceDataSource == null) return;

                // Returns without searching when the provider gives null or an empty sequence.
                var elements = _ioProvider.ApplyTo(tocControl.TocElements.OfType<XtCdTocElement>(), selectedLayer);
                if (elements == null || !elements.Any()) return;

            // The original data source from the selected layer's change history is passed
            // alongside the new reference.
            var searchParameters = new XtDataSourceSearchParameters
            {
                ReferenceDataSource = referenceDataSource,
                OriginalDataSource = selectedLayer.ChangesHistory.OriginalDataSource
            };

            await SearchAll(elements, true, searchParameters);
        }

        public static async Task SearchAll(
            IEnumerable<XtCdTocElement> modelItems,
            bool isCancellable,
            XtDataSourceSearchParameters searchParameters)
        {
            // Elements with the same Name form one group, and every search in a group gets the
            // SearchTask sequence of all its members, itself included. That Select is lazy, so it
            // reads SearchTask each time it is enumerated.
            var grouped = modelItems.GroupBy(x => x.Name);
            await Task.WhenAll(grouped.Select(a => Task.WhenAll(a.Select(
                x => x.Search(isCancellable, searchParameters, a.Select(ee => ee.SearchTask))))));
        }

        #endregion
    }
}
