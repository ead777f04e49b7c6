/*
 * Supports a catalog browsing dialog and a listener for catalog change events. Inside
 * SmartGxDialog, ItemTag wraps an IGxObject and caches its type tests lazily. ColumnSorter reads
 * those tags through each ListViewItem's Tag to order the list, pinning some objects to the top or
 * bottom and grouping folders, databases and feature datasets when sorting by name.
 * CatalogEventListener takes the catalog's event interface and builds one list per event kind
 * before calling AttachEvents. Its handlers then record objects while EnableCollecting is true and
 * forward each one to an optional callback; the indexer hands out array copies of a list, and
 * Dispose calls DetachEvents and clears callbacks and lists once.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.SystemUI;
using SoldeVik;
using SoldeVik.Common.UI;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.Common.UI
{
    public partial class SmartGxDialog : Form, IGxObjectFilterCollection, IGuiSettings, IGxDialog
    {
        private enum OpenMode
        {
            Multiple,
            Single
        }

        private enum DialogAction
        {
            Select,
            Browse
        }

        /// <summary>
        /// ColumnKind members get the default values 0 to 4 in declaration order, from Name2 to
        /// DateModified.
        /// </summary>
        private enum ColumnKind
        {
            Name2,
            Select,
            Type,
            Size2,
            DateModified
        }

        /// <summary>
        /// Matches a brace-wrapped GUID with case ignored: eight hex digits, three groups of four
        /// hex digits each followed by a hyphen, then twelve hex digits. The pattern is not
        /// anchored, so it finds such a GUID anywhere inside a longer string, and as a static
        /// compiled Regex it is built once and shared by all dialogs.
        /// </summary>
        private static readonly Regex NamePattern =
            new Regex(@"\{[0-9A-Fa-f]{8}-([0-9A-Fa-f]{4}-){3}[0-9A-Fa-f]{12}\}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Builds a lookup key from the file's Path run through TrimTrailingSeparator; a null file
        /// throws NullReferenceException when Path is read.
        /// </summary>
        private string GetPathKey(IGxFile file)
        {
            return TrimTrailingSeparator(file.Path);
        }

        /// <summary>
        /// Per-item data kept in a ListViewItem's Tag; ColumnSorter casts every Tag to this type,
        /// so each item it sorts must carry one.
        /// </summary>
        private sealed class ItemTag
        {
            private readonly IGxObject catalogObject;

            /// <summary>
            /// These nullable flags stay null until their property is first read, then keep the
            /// type test result so each test runs at most once per wrapped object.
            /// </summary>
            private bool? _isAlwaysTop;

            private bool? cachedIsAlwaysOnBottom;

            private bool? cachedIsFolder;

            private bool? _isDatabase;

            private bool? _isDataset;

            /// <summary>
            /// Size and ModifiedDate are only set from outside and stay null until then;
            /// Nullable.Compare in ColumnSorter orders null before any value.
            /// </summary>
            private long? size;

            private DateTime? modifiedDate;

            private string category;

            /// <summary>
            /// Category is read from the catalog object once here and cannot be changed later
            /// because its setter is private; a null catalogObject throws at this read.
            /// </summary>
            public ItemTag(IGxObject catalogObject)
            {
                this.catalogObject = catalogObject;
                this.Category = this.catalogObject.Category;
            }

            public IGxObject CatalogObject
            {
                get
                {
                    return this.catalogObject;
                }
            }

            public long? Size
            {
                get
                {
                    return this.size;
                }

                set
                {
                    this.size = value;
                }
            }

            public DateTime? ModifiedDate
            {
                get
                {
                    return this.modifiedDate;
                }

                set
                {
                    this.modifiedDate = value;
                }
            }

            public string Category
            {
                get
                {
                    return this.category;
                }

                private set
                {
                    this.category = value;
                }
            }

            /// <summary>
            /// True when the wrapped object implements IGxObjectSortAlwaysOnTop; ColumnSorter uses
            /// this to keep such items first in name order.
            /// </summary>
            public bool IsAlwaysOnTop
            {
                get
                {
                    if (!this._isAlwaysTop.HasValue)
                    {
                        this._isAlwaysTop = this.catalogObject is IGxObjectSortAlwaysOnTop;
                    }

                    return this._isAlwaysTop.Value;
                }
            }

            /// <summary>
            /// True when the wrapped object implements IGxObjectSortAlwaysOnBottom; ColumnSorter
            /// keeps such items last in name order.
            /// </summary>
            public bool IsAlwaysOnBottom
            {
                get
                {
                    if (!this.cachedIsAlwaysOnBottom.HasValue)
                    {
                        this.cachedIsAlwaysOnBottom = this.catalogObject is IGxObjectSortAlwaysOnBottom;
                    }

                    return this.cachedIsAlwaysOnBottom.GetValueOrDefault();
                }
            }

            public bool IsFolder
            {
                get
                {
                    if (!this.cachedIsFolder.HasValue)
                    {
                        this.cachedIsFolder = this.catalogObject is IGxFolder;
                    }

                    return this.cachedIsFolder.Value;
                }
            }

            public bool IsDatabase
            {
                get
                {
                    if (!this._isDatabase.HasValue)
                    {
                        this._isDatabase = this.catalogObject is IGxDatabase;
                    }

                    return this._isDatabase.Value;
                }
            }

            /// <summary>
            /// Unlike the other flags, this one tests not the catalog object itself but what
            /// SmartGxDialog.GetInternalObjectName returns for it, which must be an
            /// IFeatureDatasetName.
            /// </summary>
            public bool IsFeatureDataset
            {
                get
                {
                    if (!this._isDataset.HasValue)
                    {
                        this._isDataset = SmartGxDialog.GetInternalObjectName(this.catalogObject) is IFeatureDatasetName;
                    }

                    return this._isDataset.Value;
                }
            }
        }

        /// <summary>
        /// Orders ListView items for one column and direction. It also implements the non-generic
        /// IComparer, which ListView.ListViewItemSorter expects; that overload casts both
        /// arguments, so anything but a ListViewItem throws InvalidCastException.
        /// </summary>
        private class ColumnSorter : IComparer<ListViewItem>, IComparer
        {
            private readonly SmartGxDialog owner;

            private SortOrder sortOrder;

            /// <summary>
            /// Sign applied to every non-pinned result: 1 for ascending and -1 otherwise, kept in
            /// step with sortOrder by the SortOrder setter.
            /// </summary>
            private int direction;

            private int column;

            public ColumnSorter(SmartGxDialog owner, int column, SortOrder order)
            {
                this.owner = owner;

                this.Column = column;
                this.SortOrder = order;
            }

            public int Column
            {
                get
                {
                    return this.column;
                }

                set
                {
                    this.column = value;
                }
            }

            public SortOrder SortOrder
            {
                get
                {
                    return this.sortOrder;
                }

                set
                {
                    this.sortOrder = value;
                    // Any order other than Ascending, including SortOrder.None, yields -1, so None
                    // sorts the same as Descending.
                    this.direction = this.sortOrder == SortOrder.Ascending ? 1 : -1;
                }
            }

            public int Compare(object x, object y)
            {
                return this.Compare((ListViewItem)x, (ListViewItem)y);
            }

            public int Compare(ListViewItem x, ListViewItem y)
            {
                // The same reference, including two nulls, compares equal before any Tag is read.
                if (ReferenceEquals(x, y))
                {
                    return 0;
                }

                // A null item sorts first when ascending and last when descending: with direction
                // -1, a null x returns 1.
                if (x == null)
                {
                    return -1 * this.direction;
                }

                if (y == null)
                {
                    return 1 * this.direction;
                }

                int i;
                // These two branches compare nullable tag values with Nullable.Compare, where null
                // is less than any value, and then fall through to the name tie-break and the
                // direction sign below.
                if (this.Column == this.owner.typeColumn.Index)
                {
                    i = Nullable.Compare(((ItemTag)x.Tag).Size, ((ItemTag)y.Tag).Size);
                }
                else if (this.Column == this.owner.sizeColumn.Index)
                {
                    i = Nullable.Compare(((ItemTag)x.Tag).ModifiedDate, ((ItemTag)y.Tag).ModifiedDate);
                }
                else
                {
                    var itemX = (ItemTag)x.Tag;

                    var itemY = (ItemTag)y.Tag;

                    // Only the name column applies pinning and type grouping; other columns go
                    // straight to comparing their subitem text.
                    if (this.Column == this.owner.nameColumn.Index)
                    {
                        // When exactly one item is pinned, the result returns at once and skips
                        // the direction sign. When both or neither are pinned to the top, and then
                        // to the bottom, the comparison moves on to type grouping.
                        bool xAlwaysTop = itemX.IsAlwaysOnTop, xAlwaysBottom = itemX.IsAlwaysOnBottom;

                        bool yAlwaysTop = itemY.IsAlwaysOnTop, yAlwaysBottom = itemY.IsAlwaysOnBottom;

                        // these items always appear at the top or at the bottom, regardless of the ascending
                        // state.
                        if (xAlwaysTop ^ yAlwaysTop)
                        {
                            if (!xAlwaysTop)
                            {
                                return 1;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                        else if (xAlwaysBottom ^ yAlwaysBottom)
                        {
                            if (!xAlwaysBottom)
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            // Folders, then databases, then feature datasets come before items
                            // that lack that trait, and unlike pinning these results are
                            // multiplied by direction. Example: ascending, a folder against a file
                            // gives -1 so the folder is first; descending turns it into 1 so the
                            // folder follows the file.
                            bool xFolder = itemX.IsFolder, yFolder = itemY.IsFolder;

                            if (xFolder ^ yFolder)
                            {
                                return ((xFolder ? -1 : 1) * this.direction);
                            }
                            else
                            {
                                bool xDb = itemX.IsDatabase,
                                    yDb = itemY.IsDatabase;
                                if (xDb ^ yDb)
                                {
                                    return ((xDb ? -1 : 1) * this.direction);
                                }
                                else
                                {
                                    bool xDs = itemX.IsFeatureDataset, yDs = itemY.IsFeatureDataset;
                                    if (xDs ^ yDs)
                                    {
                                        return ((xDs ? -1 : 1) * this.direction);
                                    }
                                }
                            }
                        }
                    }

                    // Reached by every column except the two Nullable.Compare ones, and by
                    // name-column pairs that fall in the same group. string.Compare here is
                    // culture-sensitive and case-sensitive, and a column index beyond an item's
                    // subitem count throws.
                    i = string.Compare(x.SubItems[this.Column].Text, y.SubItems[this.Column].Text);
                }

                // in case the explicit column is identical, fall back to the name.
                if (i == 0 && (this.Column != this.owner.nameColumn.Index))
                {
                    i = string.Compare(x.SubItems[this.owner.nameColumn.Index].Text,
                                       y.SubItems[this.owner.nameColumn.Index].Text);
                }

                // The sign is applied last, so the name tie-break is also reversed in descending
                // order.
                return i * this.direction;
            }
        }
    }

    public sealed partial class CatalogEventListener : IDisposable
    {
        // catalog and the interface that has the events we want;
        private readonly IGxCatalog catalog;

        /// <summary>
        /// Set with an as-cast in the constructor, so it is null when the catalog does not
        /// implement IGxCatalogEvents_Event.
        /// </summary>
        private readonly IGxCatalogEvents_Event catalogEvents;

        // event types to listen for;
        private readonly global::IxdaVan.ObjectFilterFlags eventType;

        /// <summary>
        /// Holds one list per event kind, created by CreateEventsContainer; the handlers only
        /// append, so a repeated object is kept as a separate entry, and Dispose clears the
        /// dictionary.
        /// </summary>
        private Dictionary<global::IxdaVan.ObjectFilterFlags, List<IGxObject>> _events;

        // boolean to control whether or not collecting events
        private bool _isEnabled;

        // Action to use an event on an added, changed or deleted object with;
        private Action<IGxObject> onObjectAdded;

        private Action<IGxObject> onObjectChanged;

        private Action<IGxObject> onObjectDeleted;

        private Action<IGxObject> onObjectRefreshed;

        private Action onRefreshAll;

        /// <summary>
        /// Set in Dispose's finally block so that a second Dispose returns at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Turning collecting off stops the handlers from appending to the lists but not from
        /// calling the callbacks; the constructor starts it as true.
        /// </summary>
        public bool EnableCollecting
        {
            get
            {
                return this._isEnabled;
            }

            set
            {
                this._isEnabled = value;
            }
        }

        /// <summary>
        /// Only the four single event kinds that have a list are served; any other value returns a
        /// new empty array rather than null.
        /// </summary>
        public IGxObject[] this[global::IxdaVan.ObjectFilterFlags eventType]
        {
            get
            {
                switch (eventType)
                {
                    case global::IxdaVan.ObjectFilterFlags.ObjectAdded:
                        return this.GetEvents(global::IxdaVan.ObjectFilterFlags.ObjectAdded);
                    case global::IxdaVan.ObjectFilterFlags.ObjectChanged:
                        return this.GetEvents(global::IxdaVan.ObjectFilterFlags.ObjectChanged);
                    case global::IxdaVan.ObjectFilterFlags.ObjectDeleted:
                        return this.GetEvents(global::IxdaVan.ObjectFilterFlags.ObjectDeleted);
                    case global::IxdaVan.ObjectFilterFlags.ObjectRefreshed:
                        return this.GetEvents(global::IxdaVan.ObjectFilterFlags.ObjectRefreshed);
                    default:
                        return Enumerable.Empty<IGxObject>().ToArray();
                }
            }
        }

        /// <summary>
        /// ToArray returns a snapshot, so events recorded later do not change an array already
        /// handed out.
        /// </summary>
        private IGxObject[] GetEvents(global::IxdaVan.ObjectFilterFlags eventType)
        {
            List<IGxObject> result;
            this._events.TryGetValue(eventType, out result);
            return result.ToArray();
        }

        /// <summary>
        /// Each callback is optional: a handler that finds its callback null still records the
        /// object if collecting is on, then returns.
        /// </summary>
        public Action<IGxObject> OnObjectAdded
        {
            get
            {
                return this.onObjectAdded;
            }

            set
            {
                this.onObjectAdded = value;
            }
        }

        public Action<IGxObject> OnObjectChanged
        {
            get
            {
                return this.onObjectChanged;
            }

            set
            {
                this.onObjectChanged = value;
            }
        }

        public Action<IGxObject> OnObjectDeleted
        {
            get
            {
                return this.onObjectDeleted;
            }

            set
            {
                this.onObjectDeleted = value;
            }
        }

        public Action<IGxObject> OnObjectRefreshed
        {
            get
            {
                return this.onObjectRefreshed;
            }

            set
            {
                this.onObjectRefreshed = value;
            }
        }

        public Action OnRefreshAll
        {
            get
            {
                return this.onRefreshAll;
            }

            set
            {
                this.onRefreshAll = value;
            }
        }

        /// <summary>
        /// Creates a new CatalogEventListener.
        /// </summary>
        /// <param name="catalog"><see cref="IGxCatalog"/> to listen for events on.</param>
        /// <param name="eventType">Event types to listen for.</param>
        public CatalogEventListener(IGxCatalog catalog, global::IxdaVan.ObjectFilterFlags eventType)
        {
            this.catalog = catalog;
            this.catalogEvents = catalog as IGxCatalogEvents_Event;

            this.eventType = eventType;

            this.EnableCollecting = true;

            // The lists are created before AttachEvents because the handlers index _events
            // directly and would throw on a null dictionary.
            this.CreateEventsContainer();

            this.AttachEvents();
        }

        private void CreateEventsContainer()
        {
            this._events = new Dictionary<global::IxdaVan.ObjectFilterFlags, List<IGxObject>>
            {
                { global::IxdaVan.ObjectFilterFlags.ObjectAdded, new List<IGxObject>() },
                { global::IxdaVan.ObjectFilterFlags.ObjectChanged, new List<IGxObject>() },
                { global::IxdaVan.ObjectFilterFlags.ObjectDeleted, new List<IGxObject>() },
                { global::IxdaVan.ObjectFilterFlags.ObjectRefreshed, new List<IGxObject>() }
            };
        }

        /// <summary>
        /// The object is recorded before the callback runs, so a callback that reads the indexer
        /// already sees it. The callback is copied into a local before the null test so that a
        /// reset to null between the test and the call cannot cause a failure.
        /// </summary>
        private void HandleObjectAdded(IGxObject item)
        {
            if (this.EnableCollecting)
            {
                this._events[global::IxdaVan.ObjectFilterFlags.ObjectAdded].Add(item);
            }

            var itemAdded = this.OnObjectAdded;
            if (itemAdded == null)
            {
                return;
            }

            itemAdded(item);
        }

        /// <summary>
        /// Follows the same pattern as HandleObjectAdded, using the ObjectChanged list and
        /// callback.
        /// </summary>
        private void HandleObjectChanged(IGxObject item)
        {
            if (this.EnableCollecting)
            {
                this._events[global::IxdaVan.ObjectFilterFlags.ObjectChanged].Add(item);
            }

            var itemChanged = this.OnObjectChanged;
            if (itemChanged == null)
            {
                return;
            }

            itemChanged(item);
        }

        /// <summary>
        /// Follows the same pattern as HandleObjectAdded, using the ObjectDeleted list and
        /// callback.
        /// </summary>
        private void HandleObjectDeleted(IGxObject item)
        {
            if (this.EnableCollecting)
            {
                this._events[global::IxdaVan.ObjectFilterFlags.ObjectDeleted].Add(item);
            }

            var itemDeleted = this.OnObjectDeleted;
            if (itemDeleted == null)
            {
                return;
            }

            itemDeleted(item);
        }

        /// <summary>
        /// Follows the same pattern as HandleObjectAdded, using the ObjectRefreshed list and
        /// callback.
        /// </summary>
        private void HandleObjectRefreshed(IGxObject item)
        {
            if (this.EnableCollecting)
            {
                this._events[global::IxdaVan.ObjectFilterFlags.ObjectRefreshed].Add(item);
            }

            var itemRefresh = this.OnObjectRefreshed;
            if (itemRefresh == null)
            {
                return;
            }

            itemRefresh(item);
        }

        /// <summary>
        /// A refresh-all carries no object and has no list, so it is only forwarded and never
        /// recorded, whatever EnableCollecting says.
        /// </summary>
        private void HandleRefreshAll()
        {
            var itemRefreshAll = this.OnRefreshAll;

            if (itemRefreshAll == null)
            {
                return;
            }

            itemRefreshAll();
        }

        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }

            try
            {
                // Detaching comes first, so no handler runs while the callbacks and lists are
                // being cleared.
                this.DetachEvents();

                this.OnObjectDeleted = null;
                this.OnObjectRefreshed = null;
                this.OnRefreshAll = null;

                this._events.Clear();

                this.OnObjectChanged = null;
                this.OnObjectAdded = null;
            }
            catch (Exception eDispose)
            {
                // Failures are logged through Logger.Error with a message from
                // StringLookup.Decrypt instead of being rethrown; if DetachEvents throws, the
                // clearing steps after it are skipped.
                SoldeVik.IxdaVan.Logging.Logger.Error(eDispose, global::IxdaVan.StringLookup.Decrypt("", 61431));
            }
            finally
            {
                // The finally block marks the listener disposed even after a failure, so Dispose
                // runs its body at most once.
                this._disposed = true;
            }
        }
    }
}
