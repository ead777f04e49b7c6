/*
 * Two COM event providers, each holding its connection point container through a weak reference
 * and, in Init, looking up the connection point for one fixed sink interface ID and starting an
 * empty list of sink helpers. The constructor only stores the container, so the connection point
 * and helper list stay null until Init runs. Dispose runs Finalize and then suppresses the
 * finalizer.
 */
namespace IxdaVan {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    internal sealed partial class _ICatalogTabEvents_EventProvider : _ICatalogTabEvents_Event, IDisposable {
        /// <summary>
        /// Weak reference, so this provider does not by itself keep the COM container alive.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        private void Init() {
            IConnectionPoint tmpConnectionPoint = null;
            // If the container has been collected, Target is null and the FindConnectionPoint call
            // below throws.
            Guid iidSink = new Guid("b0f029bf-aa85-4684-92b8-765cfefef1ac");
            ((IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref iidSink, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        public _ICatalogTabEvents_EventProvider(object container) {
            // The cast throws InvalidCastException when the container does not implement
            // IConnectionPointContainer.
            this.m_wkConnectionPointContainer = new WeakReference(((IConnectionPointContainer)(container)), false);
        }
        public void Dispose() {
            this.Finalize();
            // Suppressing after the explicit Finalize keeps the garbage collector from running it
            // again.
            System.GC.SuppressFinalize(this);
        }
    }
    internal sealed partial class _IGxMapApplicationEvents_EventProvider : _IGxMapApplicationEvents_Event, IDisposable {
        private WeakReference m_wkConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        private void Init() {
            IConnectionPoint tmpConnectionPoint = null;
            // Same lookup as the catalog tab provider, using this interface's own sink ID.
            Guid iidSink = new Guid("7f6bb534-2c39-4bdc-91ad-e088c14d1736");
            ((IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref iidSink, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        public _IGxMapApplicationEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new WeakReference(((IConnectionPointContainer)(container)), false);
        }
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
