/*
 * Relays the eleven events of an ArcGIS active view through this object's own events, and passes
 * the view (EventSource) as the sender to every subscriber. A source is set in one of two ways: a
 * constructor or ChangeEventSource takes an IActiveViewEvents_Event directly, or an IDocument
 * whose IMxDocument.ActiveView supplies it. The overrides WireEvents and UnwireEvents attach and
 * detach one private forwarder per source event on whatever EventSource currently holds. Each
 * forwarder reads its backing delegate field once and invokes it only when it is non-null.
 * Subscribing and unsubscribing to the public events uses lock-free compare-exchange loops, so
 * concurrent add and remove calls on the same event do not lose each other's changes.
 */
using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>
    /// Provides a semantic-based API for active view events.
    /// </summary>
    public sealed class ActiveViewEventManager : EventManager<IActiveViewEvents_Event>
    {
        #region Events
        /// <summary>
        /// Backing delegate for AfterDraw, null while nobody is subscribed. [NonSerialized] keeps
        /// the subscriber list out of binary serialization, so a deserialized instance starts with
        /// no AfterDraw subscribers.
        /// </summary>
        [NonSerialized]
        private AfterDrawEventHandler _afterDraw;
        /// <summary>
        /// Occurs after the <see cref="IActiveView"/> object draw a layer or layers to the screen.
        /// </summary>
        public event AfterDrawEventHandler AfterDraw
        {
            // Lock-free add. Snapshot the field, build a new combined delegate, and publish it
            // only if the field still holds the snapshot. Otherwise another thread changed it in
            // between, so the loop retries with a fresh snapshot.
            add
            {
                AfterDrawEventHandler temp;
                AfterDrawEventHandler copy;
                do
                {
                    // Delegates are immutable, so temp stays a stable copy even if the field is
                    // replaced while this iteration runs.
                    temp = _afterDraw;
                    // Combine returns value itself when temp is null (first subscriber), and
                    // returns temp unchanged when value is null. Adding the same handler twice
                    // puts it in the list twice, so it is then invoked twice.
                    copy = (AfterDrawEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<AfterDrawEventHandler>(ref _afterDraw, copy, temp) != (object)temp);
            }
            // Lock-free remove, with the same snapshot-and-retry loop as add. The casts to object
            // in the loop condition force a reference comparison, so the retry depends on object
            // identity and not on delegate equality.
            remove
            {
                AfterDrawEventHandler temp;
                AfterDrawEventHandler copy;
                do
                {
                    temp = _afterDraw;
                    // Remove drops the last matching occurrence from the invocation list. It
                    // returns temp unchanged if value is not subscribed, and returns null when the
                    // only handler is removed, which lets the forwarder skip raising.
                    copy = (AfterDrawEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<AfterDrawEventHandler>(ref _afterDraw, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for AfterItemDraw; not serialized and null when empty, like the
        /// AfterDraw field.
        /// </summary>
        [NonSerialized]
        private AfterItemDrawEventHandler _afterItemDraw;
        /// <summary>
        /// Occurs after a <see cref="IActiveView"/> object draw a layer to the screen.
        /// </summary>
        public event AfterItemDrawEventHandler AfterItemDraw
        {
            // Same compare-and-swap add loop as AfterDraw; Combine of a null field yields value
            // alone.
            add
            {
                AfterItemDrawEventHandler temp;
                AfterItemDrawEventHandler copy;
                do
                {
                    temp = _afterItemDraw;
                    copy = (AfterItemDrawEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<AfterItemDrawEventHandler>(ref _afterItemDraw, copy, temp) != (object)temp);
            }
            // Same compare-and-swap remove loop; unsubscribing a handler that was never added
            // leaves the list unchanged.
            remove
            {
                AfterItemDrawEventHandler temp;
                AfterItemDrawEventHandler copy;
                do
                {
                    temp = _afterItemDraw;
                    copy = (AfterItemDrawEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<AfterItemDrawEventHandler>(ref _afterItemDraw, copy, temp) != (object)temp);
            }
        }
        
        /// <summary>
        /// Backing delegate for ContentsChanged; cleared to null once its last handler is removed.
        /// </summary>
        [NonSerialized]
        private ContentsChangedEventHandler _contentsChanged;
        /// <summary>
        /// Occurs after a <see cref="IActiveView"/> object`s TOC contents has changed.
        /// </summary>
        public event ContentsChangedEventHandler ContentsChanged
        {
            // Retries until no other thread has replaced _contentsChanged between the read and the
            // exchange.
            add
            {
                ContentsChangedEventHandler temp;
                ContentsChangedEventHandler copy;
                do
                {
                    temp = _contentsChanged;
                    copy = (ContentsChangedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ContentsChangedEventHandler>(ref _contentsChanged, copy, temp) != (object)temp);
            }
            // Removal publishes the shortened list atomically, so a concurrent add on this event
            // cannot be lost.
            remove
            {
                ContentsChangedEventHandler temp;
                ContentsChangedEventHandler copy;
                do
                {
                    temp = _contentsChanged;
                    copy = (ContentsChangedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ContentsChangedEventHandler>(ref _contentsChanged, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for ContentsCleared, excluded from serialization.
        /// </summary>
        [NonSerialized]
        private ContentsClearedEventHandler _contentsCleared;
        /// <summary>
        /// Occurs after all <see cref="ILayer"/> objects are removed.
        /// </summary>
        public event ContentsClearedEventHandler ContentsCleared
        {
            // Same atomic add pattern; duplicate subscriptions are kept as separate entries.
            add
            {
                ContentsClearedEventHandler temp;
                ContentsClearedEventHandler copy;
                do
                {
                    temp = _contentsCleared;
                    copy = (ContentsClearedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ContentsClearedEventHandler>(ref _contentsCleared, copy, temp) != (object)temp);
            }
            // Same atomic remove pattern; removes one occurrence per call.
            remove
            {
                ContentsClearedEventHandler temp;
                ContentsClearedEventHandler copy;
                do
                {
                    temp = _contentsCleared;
                    copy = (ContentsClearedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ContentsClearedEventHandler>(ref _contentsCleared, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for FocusMapChanged.
        /// </summary>
        [NonSerialized]
        private FocusMapChangedEventHandler _focusMapChanged;
        /// <summary>
        /// Occurs after the focus <see cref="IMap"/> object reference has changed.
        /// </summary>
        public event FocusMapChangedEventHandler FocusMapChanged
        {
            // Atomic add; on contention CompareExchange returns the newer value, the test fails
            // and the loop reruns.
            add
            {
                FocusMapChangedEventHandler temp;
                FocusMapChangedEventHandler copy;
                do
                {
                    temp = _focusMapChanged;
                    copy = (FocusMapChangedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<FocusMapChangedEventHandler>(ref _focusMapChanged, copy, temp) != (object)temp);
            }
            // Atomic remove for FocusMapChanged.
            remove
            {
                FocusMapChangedEventHandler temp;
                FocusMapChangedEventHandler copy;
                do
                {
                    temp = _focusMapChanged;
                    copy = (FocusMapChangedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<FocusMapChangedEventHandler>(ref _focusMapChanged, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for ItemAdded; its handlers receive the added item as a plain object.
        /// </summary>
        [NonSerialized]
        private ItemAddedEventHandler _itemAdded;
        /// <summary>
        /// Occurs after an item is added to a <see cref="IActiveView"/> object.
        /// </summary>
        public event ItemAddedEventHandler ItemAdded
        {
            // Atomic add for ItemAdded.
            add
            {
                ItemAddedEventHandler temp;
                ItemAddedEventHandler copy;
                do
                {
                    temp = _itemAdded;
                    copy = (ItemAddedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemAddedEventHandler>(ref _itemAdded, copy, temp) != (object)temp);
            }
            // Atomic remove for ItemAdded.
            remove
            {
                ItemAddedEventHandler temp;
                ItemAddedEventHandler copy;
                do
                {
                    temp = _itemAdded;
                    copy = (ItemAddedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemAddedEventHandler>(ref _itemAdded, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for ItemDeleted.
        /// </summary>
        [NonSerialized]
        private ItemDeletedEventHandler _itemDeleted;
        /// <summary>
        /// Occurs after an item is deleted from a <see cref="IActiveView"/> object.
        /// </summary>
        public event ItemDeletedEventHandler ItemDeleted
        {
            // Atomic add for ItemDeleted.
            add
            {
                ItemDeletedEventHandler temp;
                ItemDeletedEventHandler copy;
                do
                {
                    temp = _itemDeleted;
                    copy = (ItemDeletedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemDeletedEventHandler>(ref _itemDeleted, copy, temp) != (object)temp);
            }
            // Atomic remove for ItemDeleted.
            remove
            {
                ItemDeletedEventHandler temp;
                ItemDeletedEventHandler copy;
                do
                {
                    temp = _itemDeleted;
                    copy = (ItemDeletedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemDeletedEventHandler>(ref _itemDeleted, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for ItemReordered; its handlers receive the item and its old position.
        /// </summary>
        [NonSerialized]
        private ItemReorderedEventHandler _itemReordered;
        /// <summary>
        /// Occurs after an item in a <see cref="IActiveView"/> object has been reorded.
        /// </summary>
        public event ItemReorderedEventHandler ItemReordered
        {
            // Atomic add for ItemReordered.
            add
            {
                ItemReorderedEventHandler temp;
                ItemReorderedEventHandler copy;
                do
                {
                    temp = _itemReordered;
                    copy = (ItemReorderedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemReorderedEventHandler>(ref _itemReordered, copy, temp) != (object)temp);
            }
            // Atomic remove for ItemReordered.
            remove
            {
                ItemReorderedEventHandler temp;
                ItemReorderedEventHandler copy;
                do
                {
                    temp = _itemReordered;
                    copy = (ItemReorderedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ItemReorderedEventHandler>(ref _itemReordered, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for SelectionChanged; its handlers receive only the sender.
        /// </summary>
        [NonSerialized]
        private SelectionChangedEventHandler _selectionChanged;
        /// <summary>
        /// Occurs after selected <see cref="IFeature"/> objects in a <see cref="IActiveView"/> object has changed.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            // Atomic add for SelectionChanged.
            add
            {
                SelectionChangedEventHandler temp;
                SelectionChangedEventHandler copy;
                do
                {
                    temp = _selectionChanged;
                    copy = (SelectionChangedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<SelectionChangedEventHandler>(ref _selectionChanged, copy, temp) != (object)temp);
            }
            // Atomic remove for SelectionChanged.
            remove
            {
                SelectionChangedEventHandler temp;
                SelectionChangedEventHandler copy;
                do
                {
                    temp = _selectionChanged;
                    copy = (SelectionChangedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<SelectionChangedEventHandler>(ref _selectionChanged, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for SpatialReferenceChanged.
        /// </summary>
        [NonSerialized]
        private SpatialReferenceChangedEventHandler _spatialReferenceChanged;
        /// <summary>
        /// Occurs after the <see cref="ISpatialReference"/> object in an <see cref="IActiveView"/> object has changed.
        /// </summary>
        public event SpatialReferenceChangedEventHandler SpatialReferenceChanged
        {
            // Atomic add for SpatialReferenceChanged.
            add
            {
                SpatialReferenceChangedEventHandler temp;
                SpatialReferenceChangedEventHandler copy;
                do
                {
                    temp = _spatialReferenceChanged;
                    copy = (SpatialReferenceChangedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<SpatialReferenceChangedEventHandler>(ref _spatialReferenceChanged, copy, temp) != (object)temp);
            }
            // Atomic remove for SpatialReferenceChanged.
            remove
            {
                SpatialReferenceChangedEventHandler temp;
                SpatialReferenceChangedEventHandler copy;
                do
                {
                    temp = _spatialReferenceChanged;
                    copy = (SpatialReferenceChangedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<SpatialReferenceChangedEventHandler>(ref _spatialReferenceChanged, copy, temp) != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for ViewRefreshed, the event with the widest signature (view, phase,
        /// data, envelope).
        /// </summary>
        [NonSerialized]
        private ViewRefreshedEventHandler _viewRefreshed;
        /// <summary>
        /// Occurs after an <see cref="IActiveView"/> object has been refreshed.
        /// </summary>
        public event ViewRefreshedEventHandler ViewRefreshed
        {
            // Atomic add for ViewRefreshed.
            add
            {
                ViewRefreshedEventHandler temp;
                ViewRefreshedEventHandler copy;
                do
                {
                    temp = _viewRefreshed;
                    copy = (ViewRefreshedEventHandler)Delegate.Combine(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ViewRefreshedEventHandler>(ref _viewRefreshed, copy, temp) != (object)temp);
            }
            // Atomic remove for ViewRefreshed.
            remove
            {
                ViewRefreshedEventHandler temp;
                ViewRefreshedEventHandler copy;
                do
                {
                    temp = _viewRefreshed;
                    copy = (ViewRefreshedEventHandler)Delegate.Remove(temp, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange<ViewRefreshedEventHandler>(ref _viewRefreshed, copy, temp) != (object)temp);
            }
        }
        #endregion

        #region Constructors
        /// <overloads>Initiales a new instance of the <see cref="ActiveViewEventManager"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveViewEventManager"/> class.
        /// </summary>
        public ActiveViewEventManager()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveViewEventManager"/> class.
        /// </summary>
        /// <param name="document">An <see cref="IDocument"/> object references whose active view will be used as the event source.</param>
        public ActiveViewEventManager(IDocument document)
        {
            // A null document throws, and Resources.ParamMXDocument is used as the exception's
            // parameter name. The base constructor runs implicitly before this check.
            if (document == null)
                throw new ArgumentNullException(Resources.ParamMXDocument);
            // Resolves to the IDocument overload below. If the document is not an IMxDocument, no
            // source is assigned, so the manager raises nothing until a source is set later.
            ChangeEventSource(document);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveViewEventManager"/> class.
        /// </summary>
        /// <param name="eventSource">The object that implements <see cref="IActiveViewEvents_Event"/> to be used as the event source.</param>
        public ActiveViewEventManager(IActiveViewEvents_Event eventSource)
        {
            // A null source throws, with Resources.ParamActiveViewEvents as the parameter name.
            if (eventSource == null)
                throw new ArgumentNullException(Resources.ParamActiveViewEvents);
            // Calls the base overload directly because the argument is already the event interface
            // and needs no lookup through a document.
            base.ChangeEventSource(eventSource);
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Changes the event source.
        /// </summary>
        /// <param name="document">An <see cref="IDocument"/> object references whose active view will be used as the event source.</param>
        /// <exception cref="ArgumentNullException">Raised when <paramref name="document"/> is not set.</exception>
        public void ChangeEventSource(IDocument document)
        {
            // Validates before the cast, so null is reported as an error rather than treated like
            // a non-ArcMap document.
            if (document == null)
                throw new ArgumentNullException(Resources.ParamMXDocument);

            // The as-cast gives null for documents that are not IMxDocument, and that case is
            // silently ignored. The current source stays as it was.
            var mxDoc = document as IMxDocument;
            // ActiveView as IActiveViewEvents_Event may itself be null, and that null is handed to
            // the base as the new source. WireEvents then attaches nothing.
            if (mxDoc != null)
                base.ChangeEventSource(mxDoc.ActiveView as IActiveViewEvents_Event);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Hooks the view's events to the forwarders below; nothing is wired without a source.
        /// </summary>
        protected override void WireEvents()
        {
            // Reads EventSource once, so all eleven subscriptions go to the same object.
            IActiveViewEvents_Event source = EventSource;
            // With no source there is nothing to attach, so the manager stays silent.
            if (source == null)
                return;
            // Each += registers a method-group delegate on this instance. UnwireEvents removes the
            // same method groups, and delegate equality (same target and method) lets -= find
            // them.
            source.AfterDraw += eventSource_AfterDraw;
            source.AfterItemDraw += eventSource_AfterItemDraw;
            source.ContentsChanged += eventSource_ContentsChanged;
            source.ContentsCleared += eventSource_ContentsCleared;
            source.FocusMapChanged += eventSource_FocusMapChanged;
            source.ItemAdded += eventSource_ItemAdded;
            source.ItemDeleted += eventSource_ItemDeleted;
            source.ItemReordered += eventSource_ItemReordered;
            source.SelectionChanged += eventSource_SelectionChanged;
            source.SpatialReferenceChanged += eventSource_SpatialReferenceChanged;
            source.ViewRefreshed += eventSource_ViewRefreshed;
        }

        /// <summary>
        /// Detaches the forwarders from the object EventSource holds at call time. If EventSource
        /// already points to a different view, the previous view keeps its references to these
        /// forwarders and keeps calling them.
        /// </summary>
        protected override void UnwireEvents()
        {
            // Same single read as in WireEvents, so all removals target one object.
            IActiveViewEvents_Event source = EventSource;
            if (source == null)
                return;
            // The removals mirror the eleven subscriptions in WireEvents one for one. An event
            // added there without a matching line here would stay attached after unwiring.
            source.AfterDraw -= eventSource_AfterDraw;
            source.AfterItemDraw -= eventSource_AfterItemDraw;
            source.ContentsChanged -= eventSource_ContentsChanged;
            source.ContentsCleared -= eventSource_ContentsCleared;
            source.FocusMapChanged -= eventSource_FocusMapChanged;
            source.ItemAdded -= eventSource_ItemAdded;
            source.ItemDeleted -= eventSource_ItemDeleted;
            source.ItemReordered -= eventSource_ItemReordered;
            source.SelectionChanged -= eventSource_SelectionChanged;
            source.SpatialReferenceChanged -= eventSource_SpatialReferenceChanged;
            source.ViewRefreshed -= eventSource_ViewRefreshed;
        }

        /// <summary>
        /// Copies the field into a local before the null test, so an unsubscribe on another thread
        /// between the test and the call cannot turn it into a null invocation. The arguments pass
        /// through unchanged, with EventSource as the sender instead of this manager.
        /// </summary>
        private void eventSource_ViewRefreshed(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            var handler = _viewRefreshed;
            if (handler != null)
                handler(EventSource, view, phase, data, envelope);
        }

        /// <summary>
        /// Forwards a parameterless source event as a call with just the sender.
        /// </summary>
        private void eventSource_SpatialReferenceChanged()
        {
            var handler = _spatialReferenceChanged;
            if (handler != null)
                handler(EventSource);
        }

        /// <summary>
        /// Forwards a selection change as a call with just the sender, using the same local-copy
        /// guard.
        /// </summary>
        private void eventSource_SelectionChanged()
        {
            var handler = _selectionChanged;
            if (handler != null)
                handler(EventSource);
        }

        /// <summary>
        /// Passes the item and oldPos through unchanged. For example, moving an item from position
        /// 3 reaches subscribers as (EventSource, item, 3).
        /// </summary>
        private void eventSource_ItemReordered(object item, int oldPos)
        {
            var handler = _itemReordered;
            if (handler != null)
                handler(EventSource, item, oldPos);
        }

        /// <summary>
        /// Forwards the deleted item unchanged; if nobody has subscribed to ItemDeleted, the call
        /// does nothing.
        /// </summary>
        private void eventSource_ItemDeleted(object item)
        {
            var handler = _itemDeleted;
            if (handler != null)
                handler(EventSource, item);
        }

        /// <summary>
        /// Forwards the added item unchanged, behind the same null guard.
        /// </summary>
        private void eventSource_ItemAdded(object item)
        {
            var handler = _itemAdded;
            if (handler != null)
                handler(EventSource, item);
        }

        /// <summary>
        /// Raises FocusMapChanged with only the sender.
        /// </summary>
        private void eventSource_FocusMapChanged()
        {
            var handler = _focusMapChanged;
            if (handler != null)
                handler(EventSource);
        }

        /// <summary>
        /// Raises ContentsCleared with only the sender.
        /// </summary>
        private void eventSource_ContentsCleared()
        {
            var handler = _contentsCleared;
            if (handler != null)
                handler(EventSource);
        }

        /// <summary>
        /// Raises ContentsChanged with only the sender.
        /// </summary>
        private void eventSource_ContentsChanged()
        {
            var handler = _contentsChanged;
            if (handler != null)
                handler(EventSource);
        }

        /// <summary>
        /// Passes the short index, the Display parameter and drawPhase through unchanged, with
        /// EventSource prepended as the sender.
        /// </summary>
        private void eventSource_AfterItemDraw(short index, IDisplay Display, esriDrawPhase drawPhase)
        {
            var handler = _afterItemDraw;
            if (handler != null)
                handler(EventSource, index, Display, drawPhase);
        }

        /// <summary>
        /// Forwards AfterDraw with the display and view draw phase. This is the last of the eleven
        /// forwarders wired above.
        /// </summary>
        private void eventSource_AfterDraw(IDisplay display, esriViewDrawPhase drawPhase)
        {
            var handler = _afterDraw;
            if (handler != null)
                handler(EventSource, display, drawPhase);
        }
        #endregion
    }
}
