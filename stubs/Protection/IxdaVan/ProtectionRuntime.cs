// Stand-in for the protection runtime that ResourceLoader.Instance hands out (called by part 026):
// native memory from the process heap, and the activation service, which always refuses.
using System;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    internal sealed class ProtectionRuntime
    {
        internal IntPtr Allocate(int size)
        {
            return Marshal.AllocHGlobal(size);
        }

        internal void Free(IntPtr pointer)
        {
            Marshal.FreeHGlobal(pointer);
        }

        internal ActivationService GetActivationService()
        {
            return new ActivationService();
        }
    }
}
