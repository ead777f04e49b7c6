/*
 * Connects an event source object of type T to event handlers that a subclass hooks up in
 * WireEvents and detaches in UnwireEvents. AssignTarget drops any earlier target, stores the new
 * one and wires its events unless the bridge is suspended. Close suspends the bridge and unwires;
 * Resume lifts the suspension and wires again. Disposing, whether explicitly or through the
 * finalizer, releases the target only once.
 */
using System;

namespace IxdaVan
{
    public abstract class ComEventBridgeBase<T> : IDisposable, INativeSession where T : class
    {
        private bool isDisposed;
        private T target;

        protected abstract void WireEvents();

        protected abstract void UnwireEvents();

        ~ComEventBridgeBase()
        {
            Dispose(false);
        }

        public void AssignTarget(T a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 62348));
            }

            // The previous target's handlers are unwired before it is replaced, so the old object
            // does not keep delivering events after the new one is stored.
            ReleaseTarget();
            Target = a;

            // While suspended, the new target is stored but left unwired; a later Resume wires it.
            if (!IsSuspended)
            {
                WireEvents();
            }
        }

        public virtual void ReleaseTarget()
        {
            // UnwireEvents runs even when no target was ever assigned, so subclass implementations
            // must cope with Target being null.
            UnwireEvents();
            Target = default(T);
        }

        public void Resume()
        {
            // Resume is only valid after Close; a new instance starts unsuspended, so calling
            // Resume first throws.
            if (!IsSuspended)
            {
                throw new InvalidOperationException();
            }

            IsSuspended = false;
            WireEvents();
        }

        public void Close()
        {
            IsSuspended = true;
            UnwireEvents();
        }

        public bool IsSuspended { get; private set; }

        #region IDisposable implementation

        /// <summary>
        /// Dispose the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Gets whether the object has already been disposed.
        /// </summary>
        protected bool IsDisposed
        {
            get { return isDisposed; }
            private set { isDisposed = value; }
        }

        /// <summary>
        /// Dispose of the unmanaged objects.
        /// </summary>
        /// <param name="disposing">Determines whether to dispose of the managed objects or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the target only once.
            if (!IsDisposed)
            {
                ReleaseTarget();
                IsDisposed = true;
            }
        }

        protected T Target
        {
            get { return target; }
            private set { target = value; }
        }
    }
}
