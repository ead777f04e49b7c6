// Stand-in for the protection runtime that ResourceLoader.Instance hands out (called by part 026):
// native memory from the process heap, the activation service, which always refuses, no crypto provider, and a state without error.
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

        internal CryptoMode GetState()
        {
            return CryptoMode.None;
        }

        internal ICryptoProvider CreateCryptoProvider()
        {
            return null;
        }

        internal ActivationService GetActivationService()
        {
            return new ActivationService();
        }
    }
}
