/*
 * Relays events from a COM connection point for ArcMap's IDocumentEvents interface into ordinary
 * .NET events. WireEvents casts the object held in arqg to IConnectionPointContainer, advises a
 * nested sink on the IDocumentEvents connection point, and stores the cookie and connection point.
 * Each sink callback forwards to one private Raise method, which reads the matching handler field
 * once and invokes it with arqg. Handlers are attached and removed through lock-free accessors, so
 * subscribers may come and go on any thread while callbacks arrive.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;

namespace IxdaVan
{
    internal sealed class DocumentEventBridge : ComEventBridgeBase<IMxDocument>
    {
        /// <summary>
        /// Backing delegate for NewDocument; NonSerialized keeps subscribers out of any serialized
        /// form of the bridge, and the same holds for every handler field below.
        /// </summary>
        [NonSerialized]
        private ItemCallback newDocumentHandlers;
        /// <summary>
        /// The add and remove accessors read the field, build the combined or reduced delegate, and
        /// publish it only if the field still holds what was read; a racing thread's change makes
        /// CompareExchange fail and the loop retries, so no subscription is lost. The other event
        /// accessors follow the same pattern.
        /// </summary>
        public event ItemCallback NewDocument { add { ItemCallback recipientSink, newSink; do { recipientSink = newDocumentHandlers; newSink = (ItemCallback)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref newDocumentHandlers, newSink, recipientSink) != recipientSink); } remove { ItemCallback nextevtHndlr, evtHndlr; do { evtHndlr = newDocumentHandlers; nextevtHndlr = (ItemCallback)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref newDocumentHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemPredicate beforeCloseDocumentHandlers;
        public event ItemPredicate BeforeCloseDocument { add { ItemPredicate recipientSink, newSink; do { recipientSink = beforeCloseDocumentHandlers; newSink = (ItemPredicate)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref beforeCloseDocumentHandlers, newSink, recipientSink) != recipientSink); } remove { ItemPredicate nextevtHndlr, evtHndlr; do { evtHndlr = beforeCloseDocumentHandlers; nextevtHndlr = (ItemPredicate)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref beforeCloseDocumentHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemNotifier closeDocumentHandlers;
        public event ItemNotifier CloseDocument { add { ItemNotifier recipientSink, newSink; do { recipientSink = closeDocumentHandlers; newSink = (ItemNotifier)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref closeDocumentHandlers, newSink, recipientSink) != recipientSink); } remove { ItemNotifier nextevtHndlr, evtHndlr; do { evtHndlr = closeDocumentHandlers; nextevtHndlr = (ItemNotifier)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref closeDocumentHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemHandler activeViewChangedHandlers;
        public event ItemHandler ActiveViewChanged { add { ItemHandler recipientSink, newSink; do { recipientSink = activeViewChangedHandlers; newSink = (ItemHandler)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref activeViewChangedHandlers, newSink, recipientSink) != recipientSink); } remove { ItemHandler nextevtHndlr, evtHndlr; do { evtHndlr = activeViewChangedHandlers; nextevtHndlr = (ItemHandler)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref activeViewChangedHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemRaiser selectionChangedHandlers;
        public event ItemRaiser SelectionChanged { add { ItemRaiser recipientSink, newSink; do { recipientSink = selectionChangedHandlers; newSink = (ItemRaiser)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref selectionChangedHandlers, newSink, recipientSink) != recipientSink); } remove { ItemRaiser nextevtHndlr, evtHndlr; do { evtHndlr = selectionChangedHandlers; nextevtHndlr = (ItemRaiser)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref selectionChangedHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemRangePredicate activeItemChangingHandlers;
        public event ItemRangePredicate ActiveItemChanging { add { ItemRangePredicate recipientSink, newSink; do { recipientSink = activeItemChangingHandlers; newSink = (ItemRangePredicate)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref activeItemChangingHandlers, newSink, recipientSink) != recipientSink); } remove { ItemRangePredicate nextevtHndlr, evtHndlr; do { evtHndlr = activeItemChangingHandlers; nextevtHndlr = (ItemRangePredicate)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref activeItemChangingHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }
        [NonSerialized]
        private ItemTrigger viewReplacedHandlers;
        /// <summary>
        /// Guards the paired writes of adviseCookie and documentEventsConnectionPoint in
        /// WireEvents.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Stays null until Advise succeeds, which distinguishes "never advised" from any cookie
        /// value.
        /// </summary>
        private int? adviseCookie;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint documentEventsConnectionPoint;
        public event ItemTrigger ViewReplaced { add { ItemTrigger recipientSink, newSink; do { recipientSink = viewReplacedHandlers; newSink = (ItemTrigger)Delegate.Combine(recipientSink, value); } while (System.Threading.Interlocked.CompareExchange(ref viewReplacedHandlers, newSink, recipientSink) != recipientSink); } remove { ItemTrigger nextevtHndlr, evtHndlr; do { evtHndlr = viewReplacedHandlers; nextevtHndlr = (ItemTrigger)Delegate.Remove(evtHndlr, value); } while (System.Threading.Interlocked.CompareExchange(ref viewReplacedHandlers, nextevtHndlr, evtHndlr) != evtHndlr); } }

        public DocumentEventBridge()
        {
        }

        /// <summary>
        /// Passes the document to the inherited aflq method; the parameterless constructor does
        /// not.
        /// </summary>
        public DocumentEventBridge(IMxDocument document)
        {
            aflq(document);
        }

        /// <summary>
        /// Does nothing if arqg does not implement IConnectionPointContainer or no connection point
        /// exists for the IDocumentEvents GUID; only COM and other runtime failures reach the catch
        /// block.
        /// </summary>
        protected override void WireEvents()
        {
            try
            {
                var connectionPointContainer = this.arqg as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
                if (connectionPointContainer != null)
                {
                    var iidDocEvents = typeof(ESRI.ArcGIS.ArcMapUI.IDocumentEvents).GUID;
                    System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint;
                    connectionPointContainer.FindConnectionPoint(ref iidDocEvents, out connectionPoint);
                    if (connectionPoint != null)
                    {
                        lock (this.syncRoot)
                        {
                            // The sink keeps a strong reference to this bridge, so the bridge
                            // stays reachable as long as the connection point holds the sink.
                            var sink = new DocumentEventSink(this);
                            int cookie;
                            connectionPoint.Advise(sink, out cookie);
                            this.adviseCookie = cookie;
                            this.documentEventsConnectionPoint = connectionPoint;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and then rethrows the original exception with its stack, so
                // callers still see the failure.
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "WireEvents");
                throw;
            }
        }

        /// <summary>
        /// Returns false when nobody subscribes. With several subscribers the multicast call
        /// returns only the last handler's result.
        /// </summary>
        private bool RaiseActiveItemChanging(int first, int second)
        {
            // The field is read into a local once so a concurrent remove between the null check
            // and the call cannot cause a null invocation; every Raise method does the same.
            ItemRangePredicate d = this.activeItemChangingHandlers;
            return d == null ? false : d(this.arqg, first, second);
        }

        private void RaiseActiveViewChanged()
        {
            ItemHandler c = this.activeViewChangedHandlers;
            if (c != null)
                c(this.arqg);
        }

        private void RaiseViewReplaced()
        {
            ItemTrigger c = this.viewReplacedHandlers;
            if (c != null)
                c(this.arqg);
        }

        private void RaiseSelectionChanged()
        {
            ItemRaiser c = this.selectionChangedHandlers;
            if (c != null)
                c(this.arqg);
        }

        private void RaiseCloseDocument()
        {
            ItemNotifier d = this.closeDocumentHandlers;
            if (d != null)
                d(this.arqg);
        }

        /// <summary>
        /// Combines the answers of all subscribers with OR, returning false when there are none.
        /// </summary>
        private bool RaiseBeforeCloseDocument()
        {
            var handlers = beforeCloseDocumentHandlers;
            if (handlers == null)
                return false;

            try
            {
                var result = false;
                // Each handler is invoked on its own so one handler's exception does not stop the
                // others.
                Delegate[] invocationList = handlers.GetInvocationList();

                for (int index = 0; index < invocationList.Length; index++)
                {
                    Delegate handler = invocationList[index];
                    try
                    {
                        // Because || short-circuits, once a handler returns true the later ones
                        // are not invoked: with handlers returning false, true, and anything, the
                        // third is never called and the result is true. A handler that throws, or
                        // returns a non-bool, is skipped and leaves result unchanged.
                        result = result || (bool)handler.DynamicInvoke(new object[] { this.arqg });
                    }
                    catch
                    {
                    }
                }
                return result;
            }
            catch
            {
                // Reached only if building the invocation list or the loop itself throws; it falls
                // back to a plain multicast call, whose result is the last handler's answer and
                // whose exceptions propagate.
                return handlers(this.arqg);
            }
        }

        private void RaiseNewDocument()
        {
            ItemCallback c = this.newDocumentHandlers;
            if (c != null)
                c(this.arqg);
        }

        /// <summary>
        /// Object handed to Advise; each member just forwards to one Raise method on the owner, so
        /// the pairing between interface members and .NET events is defined here.
        /// </summary>
        private sealed class DocumentEventSink : INativeToolHandle
        {
            private readonly DocumentEventBridge owner;

            public DocumentEventSink(DocumentEventBridge owner)
            {
                this.owner = owner;
            }

            public void __n79fdf1cabc032d79402501d6()
            {
                this.owner.RaiseNewDocument();
            }

            /// <summary>
            /// The bool from RaiseBeforeCloseDocument is returned to the COM caller unchanged.
            /// </summary>
            public bool IsReady()
            {
                return this.owner.RaiseBeforeCloseDocument();
            }

            public void Release()
            {
                this.owner.RaiseCloseDocument();
            }

            public void Reset()
            {
                this.owner.RaiseActiveViewChanged();
            }

            public void Activate()
            {
                this.owner.RaiseSelectionChanged();
            }

            /// <summary>
            /// Passes both integers through untouched and returns the subscribers' answer to the
            /// caller.
            /// </summary>
            public bool TrySetRange(int first, int second)
            {
                return this.owner.RaiseActiveItemChanging(first, second);
            }

            public void __nacfed174ab0c127d2c66675f()
            {
                this.owner.RaiseViewReplaced();
            }
        }
    }
}
