namespace IxdaVan {
    using System.Runtime.InteropServices;
    // The other half of the event providers in Interop.IxdaVan.cs: the Finalize that their Dispose calls.
    // It lets go of the connection point that Init found.
    internal sealed partial class _ICatalogTabEvents_EventProvider {
        public void Finalize() {
            if (this.m_ConnectionPoint != null) {
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
            }
        }
    }
    internal sealed partial class _IGxMapApplicationEvents_EventProvider {
        public void Finalize() {
            if (this.m_ConnectionPoint != null) {
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
            }
        }
    }
}
